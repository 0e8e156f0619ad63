/*
 * When the level-start message arrives, sets the diver camera's near clip plane to 0.087 if ARKit
 * is running, then removes this component so the setting is applied once.
 */
using UnityEngine;

public class SubmarineAr : MonoBehaviour 
{
    [SerializeField] Transform xfmDiverCam = null;

    private void MsgGnogLevelStarts()
    {
        if(IosArMeta.Instance && IosArMeta.Instance.IsArKitRunning){
            Camera c = xfmDiverCam.GetComponent<Camera>();
            c.nearClipPlane = 0.087f;
        }
        Destroy(this);
    }

	private void Start () 
    {
        // Adds the messenger that delivers MsgGnogLevelStarts to this object.
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGnogLevelStarts);
	}
}
