/*
 * Turns a hanging lamp from horizontal drag input while its widget is grabbed. On release it snaps
 * to an on or off end value. lastSnap records the current end and changes only when a drag goes
 * past onThresh or offThresh. Start binds two interpolators to animation clips and starts a silent
 * looping sound. volInterpolator then fades that sound in while the lamp swings and out when it
 * stops.
 */
using UnityEngine;

public class BedroomHangingLamp : MonoBehaviour
{
    [SerializeField] GameObject animatingObj, affordanceObj;
    [SerializeField] Transform affordancePt;
    [SerializeField] Interpolator interpolator;
    [SerializeField] float moveLerp = 0.01f, startValue = 1.0f;
    [SerializeField] float stickMult = 1.0f;
    [SerializeField] float onThresh = 0.95f, onRewindLerp = 0.1f;
    [SerializeField] float offThresh = 0.05f, offRewindLerp = 0.1f;
    public AnimationClip animClip;

    public Interpolator lampOnInterpolator;
    public AnimationClip lampOnAnimClip;

    [SerializeField] float topVol = 0.5f;
    [SerializeField] Interpolator volInterpolator;
    [SerializeField] float onLerp = 0.1f, offLerp = 0.1f;
    [SerializeField] AudioClip sndSnapBackward;

    bool grabbed;
    float realValue, lastSnap;
    bool playingAudio;

    void MsgGrabbedWidget(GameObject obj)
    {
        if(obj == affordanceObj)
            Grab();
    }
    void MsgReleasedWidget()
    {
        if(grabbed)
            Release();
    }

    void Grab()
    {
        grabbed = true;
        // Picking up the current interpolated value makes a new drag continue from where the lamp
        // visibly is.
        realValue = interpolator.Value;
    }
    void UpdateGrabbed()
    {
        float dX = 0.0f;

        if(null == FindObjectOfType<JoystickControls>())
            dX = Input.GetAxis("mouse x");
        else
            dX = InControl.InputManager.ActiveDevice.LeftStickX.Value;

        float delta = dX * stickMult;

        // Input adds straight into the clamped target, so with stickMult 1 a full stick deflection
        // moves the target by 1 per frame.
        realValue = Mathf.Clamp(realValue + delta, 0.0f, 1.0f);
        interpolator.GoTo(new SmoothingData(realValue, moveLerp), Smoothing.LowPass);

        if(playingAudio)
        {
            // Both the start and stop tests use the interpolated value, so sound stops within 0.05
            // of either end or when input is under the dead band.
            if(interpolator.Value < 0.05f || interpolator.Value > 0.95f || Mathf.Abs(dX) < 0.05f)
                StopContinualAudio();
        }
        else
        {
            if(interpolator.Value > 0.05f && interpolator.Value < 0.95f && Mathf.Abs(dX) > 0.05f)
                PlayContinualAudio();
        }
    }
    void Release()
    {
        grabbed = false;

        // lastSnap only flips when the drag passes the far threshold. From 0, releasing at 0.97
        // switches it to 1, while releasing at 0.6 keeps 0 and the lamp rewinds to 0.
        if(lastSnap == 0.0f)
        {
            if(realValue > onThresh)
                lastSnap = 1.0f;
        }
        else if(lastSnap == 1.0f)
        {
            if(realValue < offThresh)
                lastSnap = 0.0f;
        }

        StopContinualAudio();

        // The rewind speed is chosen by the destination: offRewindLerp toward 0 and onRewindLerp
        // toward 1.
        interpolator.GoTo(new SmoothingData(lastSnap, lastSnap == 0.0f ? offRewindLerp : onRewindLerp),
            Smoothing.LowPass);
    }

    void PlayContinualAudio()
    {
        playingAudio = true;
        volInterpolator.GoTo(new SmoothingData(topVol, onLerp), Smoothing.LowPass);
    }
    void StopContinualAudio()
    {
        playingAudio = false;
        volInterpolator.GoTo(new SmoothingData(0.0f, offLerp), Smoothing.LowPass);
    }

    void Start()
    {
        // Seeding all three from startValue makes the lamp start at rest in the state that
        // startValue gives.
        interpolator.Value = realValue = lastSnap = startValue;
        Gnog.Utility.ConnectWidgetToIca(gameObject.GetComponent<Widget>(), interpolator, animClip);

        Gnog.Utility.ConnectWidgetToIca(gameObject.GetComponent<Widget>(), lampOnInterpolator, lampOnAnimClip);

        // The sound starts silent and plays continuously, and Update sets its volume from
        // volInterpolator.
        GetComponent<AudioSource>().volume = 0.0f;
        GetComponent<AudioSource>().Play();
    }

    void Update()
    {
        if(grabbed)
            UpdateGrabbed();

        GetComponent<AudioSource>().volume = volInterpolator.Value;
    }
}
