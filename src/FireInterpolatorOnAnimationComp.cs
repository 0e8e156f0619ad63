using UnityEngine;

//wait until all animations are at the right place, then respond
//more efficient than raising an event every update!
public class FireInterpolatorOnAnimationComp : MonoBehaviour {
    public AnimationComponentFrame[] animations;
    [SerializeField] //go
    private Interpolator resultInterpolator;
    [SerializeField] //if we turn on or off, we want different interpolation styles
    private float onLerp = 1f;
    [SerializeField]
    private float offLerp = 1f;
    [SerializeField] //whether we destroy ourselves once we've sent the enable event
    private bool destroyWhenActivated;
    [SerializeField] //whether we destroy ourselves once we've sent the disable event
    private bool destroyWhenDeactivated;
    [SerializeField] //start the switch as on
    //note - this isn't really the same as having already switched on, because it won't 
    //send the events that switching on does - is this a problem?
    private bool startSwitchOn;
    [SerializeField] //leave the result interpolator as it is at start instead of zeroing it
    private bool startWithoutZeroingInterp;
    //internal
    private bool hasSwitchedOn = false;

    [SerializeField] //name of audiotag to sound when switching on
    private string onAudioTag = "and switch on";
    [SerializeField] //name of audiotag to sound when switching off
    private string offAudioTag = "and switch off";

    //you need to have a zero frame and max frame animation (or are they the same thing now? stupid)
    //for each of the animations, or the animations are going to be very stupid

    //get the state of each animation
    private bool CheckAllAnimations() {
        foreach (var e in animations) {
            // Each entry's OnFrame must hold; an empty array counts as all matched and switches
            // on.
            if (!e.OnFrame()) {
                return false;
            }
        }
        return true;
    }

    //what to do
    void DoSystemCheck() {
        var gotThemAll = CheckAllAnimations();

        if (hasSwitchedOn) {
            if (!gotThemAll) {
                SwitchOff();
            }
        } else {
            if (gotThemAll) {
                SwitchOn();
            }
        }
    }

    //turn everything off
    private void SwitchOff() {
        hasSwitchedOn = false;
        resultInterpolator.GoTo(new SmoothingData(0f, offLerp, 0f), Smoothing.LowPass);
        gameObject.SendMessage("MsgPlayOneSound", offAudioTag, SendMessageOptions.DontRequireReceiver);
        if (destroyWhenDeactivated) {
            // Destroys on deactivation too, so a component with this option set switches off at
            // most once.
            Destroy(this);
        }
    }

    //turn it all on
    private void SwitchOn() {
        hasSwitchedOn = true;
        resultInterpolator.GoTo(new SmoothingData(1f, onLerp, 0f), Smoothing.LowPass);
        gameObject.SendMessage("MsgPlayOneSound", onAudioTag, SendMessageOptions.DontRequireReceiver);
        if (destroyWhenActivated) {
            Destroy(this);
        }
    }

    private void Awake() {
        //make sure there's an interpolator property for us to put the result in
        if (null == resultInterpolator) {
            resultInterpolator = gameObject.AddComponent<Interpolator>();
            resultInterpolator.description = "All animations fired";
        }
    }

    private void Start() {
        if (!startWithoutZeroingInterp) {
            //make sure we're definitely starting with 0 & stuff
            resultInterpolator.Value = 0f;
            resultInterpolator.GoTo(new SmoothingData(0f, 1f, 0f), Smoothing.LowPass);
        }

        //sigh...
        foreach (var e in animations) {
            // Must run before the first DoSystemCheck so the frame checks have their values.
            e.CalculateValues();
        }

        // Sets the on state without playing a sound or moving the interpolator, so a mismatch at
        // start leads to SwitchOff.
        hasSwitchedOn = startSwitchOn;
        DoSystemCheck();
    }

    private void Update() {
        DoSystemCheck();
    }
}
