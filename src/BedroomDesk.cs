/*
 * Blends the desk's clip to full weight immediately whenever a flip starts.
 */
using UnityEngine;

public class BedroomDesk : MonoBehaviour
{
    [SerializeField] Animation animationComponent;
    [SerializeField] AnimationClip animClip;

    void MsgGnogStartFlip(FlipFacingInfo info)
    {
        animationComponent.Blend(animClip.name, 1.0f, 0.0f);
    }
}
