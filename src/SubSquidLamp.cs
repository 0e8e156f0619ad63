/*
 * While the lamp widget is grabbed, left-stick X adds up into realValue, which is clamped to
 * ±maxval and eased into the lamp interpolator. Every frame, the interpolator's magnitude is
 * compared with deadzone, and jarlocked works as a latch: rising above deadzone eases the jar
 * interpolator toward 1, and falling below it eases it back to 0. Awake ties both interpolators to
 * their clips through the widget and adds the grab and release messengers.
 */
using UnityEngine;
using InControl;

public class SubSquidLamp : MonoBehaviour 
{
    private Widget widget;
    private bool grabbed = false;

    [SerializeField] Interpolator interpolator = null;
    public AnimationClip lampRotationClip;
    [SerializeField] float xmult = 1f, animLerp = 0.05f;
    [SerializeField] float maxval = 10f;
    /// <summary>
    /// Not reset on release, so the lamp resumes from its last position on the next grab.
    /// </summary>
    private float realValue = 0f;
    [SerializeField] float deadzone = 5, onLerp = 0.05f, offLerp = 0.05f;
    
    [SerializeField] Interpolator jarInterpolator = null;
    public AnimationClip jarOpenClip;
    /// <summary>
    /// The latch means UnlockJar and LockJar run once per crossing, not on every frame.
    /// </summary>
    private bool jarlocked = true; 
    //---------------------------------------------------------------------
    // GNOG MANAGEMENT
    //---------------------------------------------------------------------
    private void MsgGrabbedWidget(GameObject obj)
    {
        if(obj == widget.colliderObject)
        {
            Grab();
        }
    }

    //---------------------------------------------------------------------
    private void MsgReleasedWidget()
    {
        if(grabbed)
        {
            Release();
        }
    }

    //---------------------------------------------------------------------
    private void Grab()
    {
        grabbed = true;
    }

    //---------------------------------------------------------------------
    private void Release()
    {
        grabbed = false;
    }
    //---------------------------------------------------------------------
    private void UnlockJar()
    {
        jarlocked = false;
        jarInterpolator.GoTo(new SmoothingData(1f, onLerp), Smoothing.LowPass);
    } 
    //---------------------------------------------------------------------
    private void LockJar()
    {
        jarlocked = true;
        jarInterpolator.GoTo(new SmoothingData(0f, offLerp), Smoothing.LowPass);
    }

    //---------------------------------------------------------------------
    // UNITY METHODS
    //---------------------------------------------------------------------
	void Awake () 
    {
        widget = Gnog.Utility.GetComponentOnSelf<Widget>(this);
        Gnog.Utility.ConnectWidgetToIca(widget, interpolator, lampRotationClip);
        Gnog.Utility.ConnectWidgetToIca(widget, jarInterpolator, jarOpenClip);

        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
	}

    //---------------------------------------------------------------------
    private void Update () 
    {
        if(grabbed)
        {
            float newValue = InputManager.ActiveDevice.LeftStickX.Value;
            // The sum grows per frame with no time scaling. With stick 0.5 and xmult 1, it rises
            // 0.5 per frame and reaches the default maxval of 10 after 20 frames.
            realValue += newValue * xmult;

            //clamp -maxval to maxval
            realValue = Mathf.Clamp(realValue, -maxval, maxval);
            interpolator.GoTo(new SmoothingData(realValue, animLerp), Smoothing.LowPass);
        }

        if(jarlocked)
        {
            // Uses the smoothed lamp value, not realValue, so the jar opens once the lamp itself
            // passes deadzone (5 by default), in either direction.
            if(Mathf.Abs(interpolator.Value) > deadzone)
            {
                UnlockJar();
            }
        }
        else
        {
            // A value exactly equal to deadzone keeps the jar in its current state.
            if(Mathf.Abs(interpolator.Value) < deadzone)
            {
                LockJar();
            }
        }
    }
}
