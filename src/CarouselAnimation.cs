/*
 * A scripted carousel turn, set up in the inspector and played with
 * CarouselControlsAdvanced.DoSpecialAnimation: it turns the carousel steps positions in the
 * direction of cause (the side whose button caused it) over duration seconds.
 */
using UnityEngine;

public class CarouselAnimation : MonoBehaviour
{
    public enum CauseType
    {
        Left,
        Right
    }

    public CauseType cause = CauseType.Left;
    public int steps = 1;
    public float duration = 1.0f;
}
