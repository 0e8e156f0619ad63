/*
 * Sends the interpolator toward 1 when the chosen collider enters this object's trigger, and back
 * toward 0 when it leaves, both with a smoothing value of 1. Start removes the component if either
 * reference is missing.
 */
using UnityEngine;


public class FireInterpolatorOnColliderIntersect : MonoBehaviour
{
    public Collider otherCollider;

    public Interpolator interpolator;

    void Start()
    {
        if (null == otherCollider || null == interpolator)
        {
            Debug.LogWarning(name + " does not have collider or interpolator for logic!");
            GameObject.Destroy(this);
            return;
        }
    }

    bool colliding = false;

    void OnTriggerEnter(Collider other)
    {
        if (other == otherCollider)
        {
            interpolator.GoTo(new SmoothingData(1f, 1f), Smoothing.LowPass);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other == otherCollider)
        {
            interpolator.GoTo(new SmoothingData(0f, 1f), Smoothing.LowPass);
        }
    }
}
