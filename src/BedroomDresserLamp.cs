/*
 * Drives a dresser lamp from horizontal drag input while its widget is grabbed. On release it
 * snaps fully on or off. Start binds both interpolators to their animation clips and starts a
 * silent looping sound. volInterpolator then fades that sound in while the lamp is moving and out
 * when it stops. realValue is the target that input accumulates into, and interpolator eases
 * toward it.
 */
using UnityEngine;

public class BedroomDresserLamp : MonoBehaviour
{
    [SerializeField] GameObject affordanceObj;
    [SerializeField] Interpolator interpolator;
    [SerializeField] float moveLerp = 0.01f, startValue = 0.0f;
    [SerializeField] float stickMult = 0.5f;
    [SerializeField] float snapLerp = 0.01f, snapOnThresh = 0.8f;
    public AnimationClip animClip;

    [SerializeField] Interpolator dresserOnInterpolator;
    public AnimationClip dresserOnAnimClip;

    [SerializeField] float topVol = 0.5f;
    [SerializeField] Interpolator volInterpolator;
    [SerializeField] float onLerp = 0.1f, offLerp = 0.1f;
    [SerializeField] AudioClip sndSnapForward, sndSnapBackward;

    bool initialState = true;
    float realValue;
    bool grabbed, playingAudio;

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
    }
    void Release()
    {
        grabbed = false;

        // With snapOnThresh at 0.8, releasing at 0.85 snaps to 1 and releasing at 0.6 snaps to 0.
        // realValue is set to match, so the next drag starts from the snapped end.
        if(interpolator.Value > snapOnThresh)
        {
            interpolator.GoTo(new SmoothingData(1.0f, snapLerp), Smoothing.LowPass);
            realValue = 1.0f;
        }
        else
        {
            interpolator.GoTo(new SmoothingData(0.0f, snapLerp), Smoothing.LowPass);
            realValue = 0.0f;
        }

        StopContinualAudio();
    }

    void UpdateGrabbed()
    {
        float dX = 0.0f;

        // Mouse X is used unless a JoystickControls exists in the scene, in which case the left
        // stick's X axis is used.
        if(null == FindObjectOfType<JoystickControls>())
            dX = Input.GetAxis("mouse x");
        else
            dX = InControl.InputManager.ActiveDevice.LeftStickX.Value;

        float delta = dX * stickMult;

        realValue += delta;
        // Clamping a little inside 0..1 gives exact end values that the equality checks below can
        // use to detect that the lamp has reached a limit.
        realValue = Mathf.Clamp(realValue, 0.001f, 0.999f);

        if(playingAudio)
        {
            // The sound stops when input falls under the 0.05 dead band or the value sits at
            // either clamp limit.
            if(Mathf.Abs(dX) < 0.05f || realValue == 0.001f || realValue == 0.999f)
                StopContinualAudio();
        }
        else
        {
            // The sound starts only when input exceeds the dead band and the value is away from
            // both limits.
            if(Mathf.Abs(dX) > 0.05f && realValue != 0.001f && realValue != 0.999f)
                PlayContinualAudio();
        }

        // Each frame sends a fresh target at moveLerp, so the lamp trails the accumulated input
        // smoothly.
        interpolator.GoTo(new SmoothingData(realValue, moveLerp), Smoothing.LowPass);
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
        initialState = true;
        // Setting Value directly and then a same-value target places the lamp at startValue with
        // no easing.
        interpolator.Value = realValue = startValue;
        interpolator.GoTo(new SmoothingData(startValue, 1.0f), Smoothing.LowPass);
        Gnog.Utility.ConnectWidgetToIca(gameObject.GetComponent<Widget>(), interpolator, animClip);

        Gnog.Utility.ConnectWidgetToIca(gameObject.GetComponent<Widget>(), dresserOnInterpolator, dresserOnAnimClip);

        // The source always plays, starting at zero volume. Update copies volInterpolator into its
        // volume each frame, so fades are done by volume alone.
        GetComponent<AudioSource>().volume = 0.0f;
        GetComponent<AudioSource>().Play();
    }

    void Update()
    {
        float fract = interpolator.Value;
        // Keeps only the fractional part. For example, 1.3 becomes 0.3.
        fract = fract - Mathf.Floor(fract);

        if(initialState)
        {
            // initialState is cleared the first time the fraction enters the 0.25 to 0.75 band,
            // and it is never set again after Start.
            if(fract > 0.25f && fract < 0.75f)
                initialState = false;
        }

        if(grabbed)
            UpdateGrabbed();

        GetComponent<AudioSource>().volume = volInterpolator.Value;
    }
}
