/*
 * Turns left-stick X input into periscope rotation while the affordance object is grabbed and this
 * component is enabled. On each grabbed frame, a stick deflection past joystickThreshold nudges
 * the interpolator target and fades the looping audio toward topVol; a smaller deflection fades it
 * to 0. Every frame, the fractional part of the interpolator value becomes a Z rotation for both
 * the periscope and the chimney, and the audio volume follows volInterpolator.
 */
using UnityEngine;
using InControl;

public class SubPeriscopeController : MonoBehaviour 
{
    //Components
    [SerializeField] GameObject affordanceObj = null;
    [SerializeField] Transform periscopeXfm = null;
    [SerializeField] Transform chimneyXfm = null;
    [SerializeField] Interpolator interpolator = null;
    private AudioSource srcAudio;
    [SerializeField] Interpolator volInterpolator = null;

    [SerializeField] float inputMult  = 0.1f;
    [SerializeField] float smoothLerp = 0.05f;
    [SerializeField] float joystickThreshold = 0.05f;
    [SerializeField] float topVol = 0.5f;
    [SerializeField] float onLerp = 0.1f, offLerp = 0.1f;
    

    private bool grabbed = false, audioRunning = false;
    //---------------------------------------------------------------------
    // GNOG MANAGEMENT
    //---------------------------------------------------------------------
    private void MsgGrabbedWidget(GameObject obj)
    {
        // SendMessage still reaches disabled components, so enabled is checked; SubPeriscope keeps
        // this disabled until unlock.
        if(enabled && obj == affordanceObj)
        {
            Grab();
        }
    }

    //---------------------------------------------------------------------
    private void MsgReleasedWidget()
    {
        // The grabbed check ensures a release without a matching grab does not touch the audio.
        if(enabled && grabbed)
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

        OffAudio();
    }

    private void UpdateGrabbed()
    {
        float realVal = interpolator.Value;

        float newVal = InputManager.ActiveDevice.LeftStickX.Value;

        if(joystickThreshold < Mathf.Abs(newVal))
        {
            // The target is built from the current smoothed value, not the last target. For
            // example, a value of 0.3 with stick 0.8 and inputMult 0.1 gives a target of 0.38.
            realVal += newVal * inputMult;
            interpolator.GoTo(new SmoothingData(realVal, smoothLerp), Smoothing.LowPass);
            // audioRunning keeps the fade from being restarted on every frame of continuous input.
            if(!audioRunning)
            {
                RunAudio();
            }
        }
        else if(audioRunning)
        {
            OffAudio();
        }
    }

    private void RunAudio()
    {
        audioRunning = true;
        volInterpolator.GoTo(new SmoothingData(topVol, onLerp), Smoothing.LowPass);
    }

    private void OffAudio()
    {
        audioRunning = false;
        volInterpolator.GoTo(new SmoothingData(0f, offLerp), Smoothing.LowPass);
    }

    void Start()
    {
        srcAudio = gameObject.GetComponent<AudioSource>();
        // The source loops silently from Start, and Update drives its volume from volInterpolator.
        srcAudio.volume = 0f;
        srcAudio.Play();
    }

    //---------------------------------------------------------------------
    // UNITY METHODS
    //---------------------------------------------------------------------
    private void Update()
    {
        if(grabbed)
        {
            UpdateGrabbed();
        }

        //Convert the current "realVal" to apply to the mechanics
        float normRot = interpolator.Value - (int)interpolator.Value;

        //Rotate Stem of Periscope
        periscopeXfm.localRotation = Quaternion.Euler(0,0,normRot * 360f);
   
        // normRot strips whole turns from the interpolator value. The cast truncates toward zero,
        // so -1.25 gives -0.25, which is -90°, the same direction as 0.75.
        chimneyXfm.localRotation = Quaternion.Euler(0,0,normRot * 360f);

        // Applied every frame, so fades also continue after release.
        srcAudio.volume = volInterpolator.Value;
    }
}
