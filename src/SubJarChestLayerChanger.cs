/*
 * Puts each active transform under the jar or chest, the root included, onto one layer read from
 * layerMask, and skips any whose name contains "CursorDist".
 */
using UnityEngine;

public class SubJarChestLayerChanger : MonoBehaviour 
{
    [SerializeField]
    private GameObject jarObj;

    [SerializeField]
    private GameObject chestObj;

    [SerializeField]
    private LayerMask layerMask;

    public void ChangeJarMask()
    {
        Transform[] children = jarObj.GetComponentsInChildren<Transform>();
        foreach (Transform child in children) 
        {
            if (!child.name.Contains("CursorDist")) 
            {
                // The layer index is the base-2 log of the mask value, so the mask should have a
                // single bit set; for example, value 256 gives Log 8 and layer 8.
                child.gameObject.layer = Mathf.RoundToInt(Mathf.Log(layerMask.value, 2));
            }
            
        }
    }

    public void ChangeChestMask()
    {
        Transform[] children = chestObj.GetComponentsInChildren<Transform>();
        foreach (Transform child in children) 
        {
            if (!child.name.Contains("CursorDist")) 
            {
                child.gameObject.layer = Mathf.RoundToInt(Mathf.Log(layerMask.value, 2));
            }
            
        }
    }
}
