/*
 * When the start-flip message arrives, sends the interpolator toward targetValue with fireLerp
 * smoothing. By default it then removes this component, so it fires only once. Start passes this
 * object and that event to a utility.
 */
using UnityEngine;


public class FireInterpolatorOnFlip : MonoBehaviour
{
    public Interpolator interpolator;

    [SerializeField]
    private float targetValue = 1f;

    [SerializeField]
    private float fireLerp = 0.1f;

    [SerializeField]
    bool destroyWhenFired = true;


    void MsgGnogStartFlip(FlipFacingInfo info)
    {
        Fire();
    }

    void Fire()
    {
        interpolator.GoTo(new SmoothingData(targetValue, fireLerp), Smoothing.LowPass);

        if (destroyWhenFired)
        {
            Destroy(this);
        }
    }

    void Start()
    {
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGnogStartFlip);
    }
}
