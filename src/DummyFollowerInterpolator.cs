/*
 * Copies one interpolator's value into another every frame, and creates the target on this
 * GameObject when none is assigned.
 */
using UnityEngine;

public class DummyFollowerInterpolator : MonoBehaviour {
    public Interpolator otherInterpolator;
    public Interpolator dummyInterpolator;

    void Start() {
        // Without a source there is nothing to copy, so the component removes itself.
        if (null == otherInterpolator) {
            Debug.LogError("Dummy cannot follow nothing!");
            Destroy(this);
            return;
        }
        if (null == dummyInterpolator) {
            dummyInterpolator = gameObject.AddComponent<Interpolator>();
            dummyInterpolator.description = "Dummy follower interpolator";
        }
    }

    void Update() {
        dummyInterpolator.Value = otherInterpolator.Value;
    }
}
