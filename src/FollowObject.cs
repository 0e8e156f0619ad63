/*
 * Eases this object's world position after target (its parent when none is set). smoothTime is the
 * seconds to close the gap, momentumValue the share of last frame's motion kept; the cursor's
 * followers use these to trail it smoothly, and touch sets both near 0 to stay under the finger.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour
{
    public Transform target;
    public float smoothTime = 0.1f;
    public float momentumValue = 0.2f;

    Vector3 motion = Vector3.zero;

    void LateUpdate()
    {
        Transform goal = target ? target : transform.parent;
        if (!goal)
        {
            return;
        }
        float t = (0f >= smoothTime) ? 1f : Mathf.Clamp01(Time.deltaTime / smoothTime);
        float momentum = Mathf.Clamp(momentumValue, 0f, 0.95f);
        Vector3 step = (goal.position - transform.position) * t;
        motion = step * (1f - momentum) + motion * momentum;
        transform.position += motion;
    }
}
