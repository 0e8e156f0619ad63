using System.Collections;
using UnityEngine;

// This script moves the head in/out when the vr mode is enabled or disabled.
// We need this because the in-world WaRT on-screen interface positions are
// defined from the perspective of the head, like the quad being a child of the
// camera object.
public class VrCameraOffsetPosition : MonoBehaviour
{
    [HideInInspector] public float offset = -1f;
    public bool doVrOffset;

    private Camera cam;
    private Vector3 startPosition;

    void MsgVrEnabled()
    {
        StartCoroutine(this.OffsetAfterGoodTracking());
    }
    void MsgVrDisabled()
    {
        this.UndoOffset();
    }
    void MsgResetVrPos()
    {
        this.ApplyOffset();
    }

    void ApplyOffset()
    {
        if (!Gnog.Utility.GetVrEnabled())
        {
            return;
        }
        if (null == this.cam)
        {
            this.cam = Camera.main;
        }
        if (this.cam)
        {
            // Pushes the rig along local forward by offset, which is -1 by default and so moves it
            // back. The camera's tracked drift from the rig's start position is also cancelled.
            // For example, a start at z 0 and a camera at z 0.2 give z -1.2.
            Vector3 pos = (doVrOffset ? offset * Vector3.forward : Vector3.zero);

            // We add in "startPosition - camera.localPosition" which is basically a 
            // backup option in case for some reason our tracking fails, then the camera
            // may not be able to sit where it needs do. Further if WaRT wavers from EyesPosition
            // for some reason, then this can account for that.
            pos += (this.startPosition - this.cam.transform.localPosition);
            this.transform.localPosition = pos;
        }
    }

    IEnumerator OffsetAfterGoodTracking()
    {
        // Waits one frame after VR is enabled so tracking can update the camera first.
        yield return null;
        this.ApplyOffset();
    }

    void UndoOffset()
    {
        if (null == this.cam)
        {
            this.cam = Camera.main;
        }
        // Both the camera and the rig are zeroed, not restored to startPosition.
        this.cam.transform.localPosition = Vector3.zero;
        this.transform.localPosition = Vector3.zero;
    }

    void Awake()
    {
        this.startPosition = this.transform.localPosition;
        Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtVrEnabled);
        Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtVrDisabled);
        Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtResetVrPos);
    }

    void Start()
    {
        this.ApplyOffset();
    }

    void OnEnable()
    {
        this.ApplyOffset();
    }
}
