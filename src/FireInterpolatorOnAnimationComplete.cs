using UnityEngine;

//wait until a specific animation is finished playing, then set off an interpolator
public class FireInterpolatorOnAnimationComplete : MonoBehaviour {
    [SerializeField]
    private Animation animComp;
    public AnimationClip animClip;
    [SerializeField] //go
    private Interpolator resultInterpolator;
    [SerializeField] //if we turn on or off, we want different interpolation styles
    private float onLerp = 1f;
    [SerializeField]
    private float offLerp = 1f;
    [SerializeField] //whether we destroy ourselves once we've sent the enable event
    private Destroyables destroyOnActivated;
    [SerializeField] //start the switch as on
    //note - this isn't really the same as having already switched on, because it won't 
    //send the events that switching on does - is this a problem?
    private bool startSwitchOn;
    [SerializeField] //leave the result interpolator as it is at start instead of zeroing it
    private bool startWithoutZeroingInterp;
    //internal
    private bool hasSwitchedOn;

    //check for being at the correct animation
    private bool hasStartedAnimation;
    private AnimationState animState;

    [SerializeField] //name of audiotag to sound when switching on
    private string onAudioTag = "and switch on";
    [SerializeField] //name of audiotag to sound when switching off
    private string offAudioTag = "and switch off";

    //check to see if this anim is playing or not
    private bool CheckAnimation() {
        if (hasStartedAnimation) {
            // Complete once the clip's normalized time reaches 1 or it stops playing. It must be
            // seen playing first, so a clip that never starts never counts.
            if ((1 <= animState.normalizedTime) || (!animComp.IsPlaying(animClip.name))) {
                return true;
            }
            return false;
        } else {
            if (animComp.IsPlaying(animClip.name)) {
                hasStartedAnimation = true;
            }
            return false;
        }
    }

    //what to do
    void DoSystemCheck() {
        var gotAnimation = CheckAnimation();

        // Once on, it never switches off; offLerp and offAudioTag are not used here.
        if (hasSwitchedOn) {
        } else {
            if (gotAnimation) {
                SwitchOn();
            }
        }
    }

    //turn it all on
    private void SwitchOn() {
        hasSwitchedOn = true;
        resultInterpolator.GoTo(new SmoothingData(1f, onLerp, 0f), Smoothing.LowPass);
        gameObject.SendMessage("MsgPlayOneSound", onAudioTag, SendMessageOptions.DontRequireReceiver);
        switch (destroyOnActivated) {
            case Destroyables.Component:
                Destroy(this);
                break;
            case Destroyables.GameObject:
                // Destroying the game object also removes the result interpolator when it lives on
                // the same object.
                Destroy(gameObject);
                break;
            case Destroyables.None:
                //don't destry anything - result should be updated in update
                break;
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
        animState = animComp[animClip.name];

        // Starting on means this component never switches on and never plays its sound.
        hasSwitchedOn = startSwitchOn;
        DoSystemCheck();
    }

    private void Update() {
        DoSystemCheck();
    }
}
