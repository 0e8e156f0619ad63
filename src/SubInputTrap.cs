/*
 * Opens or closes a trap on MsgOpenTrap and MsgCloseTrap by steering its interpolator to 1 or 0.
 */
using UnityEngine;

public class SubInputTrap : MonoBehaviour
{
    [SerializeField]
    float animLerp=0.1f;

    [SerializeField]
    Interpolator interpolator;

    void MsgOpenTrap()
    {
        interpolator.GoTo(new SmoothingData(1f, animLerp), Smoothing.LowPass);

    }

    void MsgCloseTrap()
    {
        interpolator.GoTo(new SmoothingData(0f, animLerp), Smoothing.LowPass);

    }
}
