/*
 * Enables or disables a set of colliders depending on which side a facing observer shows. The
 * state is set in Start and again on each flip-stop message, which Start registers. Both enables
 * the colliders, Front needs the observer to face the camera, and Back needs it to face the
 * background.
 */
using Gnog;
using UnityEngine;
using UnityEngine.UI;

public class EnableCollidersOnFacing : MonoBehaviour {
    [SerializeField]
    private Collider[] colliders = null;
    [SerializeField]
    private GenericFacingControls facingObserver = null;
    [SerializeField]
    private FacingDirection enabledDirection = FacingDirection.Both;

    void MsgGnogStopFlip() {
        CheckEnabled();
    }

    void CheckEnabled() {
        bool enabledState = false;
        if (enabledDirection == FacingDirection.Both) {
            enabledState = true;
        }
        else if (null == facingObserver) {
            // Without facingObserver the colliders are left as they are.
            return;
        }
        else {
            enabledState = (facingObserver.FacingCamera && FacingDirection.Front == enabledDirection)
            || (facingObserver.FacingBackground && FacingDirection.Back == enabledDirection);
        }
        // Null entries in the array are skipped.
        foreach (Collider c in colliders) {
            if (null != c) {
                c.enabled = enabledState;
            }
        }
    }

    void Start() {
        // Destroy is deferred, so the check and the message registration below still run this
        // frame.
        if (null == facingObserver) {
            Destroy(this);
        }
        CheckEnabled();
        Utility.AddSendMessageComponent(gameObject, Events.EvtGnogStopFlip);
    }
}
