/*
 * Each frame, writes the interpolator's Value into the colour alpha of the shared material of
 * every child mesh renderer found at Awake that has _Color. Renderers added after Awake are never
 * updated. Other objects that share those materials change as well.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GlowingObjectFromInterpolator : MonoBehaviour
{
    [SerializeField]
    private Interpolator interpolator = null;

    private List<MeshRenderer> renderlist = new List<MeshRenderer>();

    void Awake()
    {
        MeshRenderer[] rList = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer r in rList)
        {
            if (r.sharedMaterial.HasProperty("_Color"))
                renderlist.Add(r);
        }
    }

    void Update()
    {
        foreach (MeshRenderer r in renderlist)
        {
            Color newColor = r.sharedMaterial.color;
            newColor.a = interpolator.Value;
            r.sharedMaterial.color = newColor;
        }
    }
}
