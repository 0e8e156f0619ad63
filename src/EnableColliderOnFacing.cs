using Gnog;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enables the collider only while the head faces the chosen side.
/// </summary>
public class EnableColliderOnFacing : MonoBehaviour {
    [SerializeField]
    private Collider myCollider = null;
    [SerializeField]
    private GenericFacingControls facingObserver = null;
    [SerializeField]
    private FacingDirection enabledDirection = FacingDirection.Both;

    void MsgGnogStopFlip() {
        CheckEnabled();
    }

    void CheckEnabled() {
        if (enabledDirection == FacingDirection.Both) {
            // This acts on myCollider.
            myCollider.enabled = true;
            return;
        }
        // Without facingObserver the collider is left as it is.
        if (null == facingObserver) {
            return;
        }
        // Each flip stop re-evaluates this, and the collider is off while the head faces neither
        // way.
        myCollider.enabled = (facingObserver.FacingCamera && FacingDirection.Front == enabledDirection)
            || (facingObserver.FacingBackground && FacingDirection.Back == enabledDirection);
    }

    void Start() {
        if (null == myCollider) {
            myCollider = GetComponent<Collider>();
        }
        if (null == facingObserver) {
            // The destroy is deferred, so CheckEnabled still runs this once.
            Destroy(this);
        }
        CheckEnabled();
    }
}
