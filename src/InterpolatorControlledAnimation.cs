/*
 * The "ICA": scrubs one clip of an Animation by an Interpolator. Each frame the clip's state is
 * enabled at full weight with speed 0 and its normalized time set to the interpolator's value,
 * clamped to 0..1. Several can sit on one Animation, one per clip. Disabling the component
 * releases the clip, so another ICA on the same Animation takes over without a blend.
 */
using UnityEngine;

public class InterpolatorControlledAnimation : MonoBehaviour
{
    /// <summary>
    /// Defaults to the Animation on this object.
    /// </summary>
    public Animation animComp;
    public AnimationClip animClip;
    public Interpolator interpolator;

    private AnimationState GetState()
    {
        if (null == animComp)
        {
            animComp = GetComponent<Animation>();
        }
        if (null == animComp || null == animClip)
        {
            return null;
        }

        // A clip the Animation does not hold yet is added under its own name.
        AnimationState state = animComp[animClip.name];
        if (null == state)
        {
            animComp.AddClip(animClip, animClip.name);
            state = animComp[animClip.name];
        }
        return state;
    }

    private void LateUpdate()
    {
        if (null == interpolator)
        {
            return;
        }

        AnimationState state = GetState();
        if (null == state)
        {
            return;
        }

        state.enabled = true;
        state.weight = 1.0f;
        state.speed = 0.0f;
        state.normalizedTime = Mathf.Clamp01(interpolator.Value);
    }

    private void OnDisable()
    {
        AnimationState state = GetState();
        if (null != state)
        {
            state.enabled = false;
        }
    }
}
