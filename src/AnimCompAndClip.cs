/*
 * Inspector data pairing an Animation with one of its clips and the weight and fade time to
 * blend it in with (callers do animationComp.Blend(animationClip.name, targetWeight, fadeLength)).
 */
using UnityEngine;

[System.Serializable]
public class AnimCompAndClip
{
    public Animation animationComp;
    public AnimationClip animationClip;
    public float targetWeight = 1.0f;
    public float fadeLength = 0.3f;
}
