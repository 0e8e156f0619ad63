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
            // This acts on GetComponent and not on myCollider.
            GetComponent<Collider>().enabled = true;
            return;
        }
        // Each flip stop re-evaluates this, and the collider is off while the head faces neither
        // way.
        GetComponent<Collider>().enabled = (facingObserver.FacingCamera && FacingDirection.Front == enabledDirection)
            || (facingObserver.FacingBackground && FacingDirection.Back == enabledDirection);
    }

    void Start() {
        if (null == myCollider) {
            myCollider = GetComponent<Collider>();
        }
        if (null == facingObserver) {
            // The destroy is deferred, so CheckEnabled still runs and will throw if facingObserver
            // is null.
            Destroy(this);
        }
        CheckEnabled();
    }
}
