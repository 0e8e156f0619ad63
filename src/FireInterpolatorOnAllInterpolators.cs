using UnityEngine;
using System.Diagnostics; //sigh, conditional compilation...

//wait until all animations have reached 1, then respond
//this time we're doing it for interpolators because they're always floats to start with, whereas animations can be many things
public class FireInterpolatorOnAllInterpolators : LogicResponse {
    [System.Serializable]
    public class InterpolatorSetting {
        public Interpolator interpolator;
        public float targetValue;
        public float targetThresh = 0.1f;
    }
    public InterpolatorSetting[] interpolators;
    [SerializeField] //if we turn on or off, we want different interpolation styles
    private float onLerp = 1f;
    [SerializeField]
    private float offLerp = 1f;
    public Interpolator resultInterpolator;
    [SerializeField] //whether we destroy ourselves once we've sent the enable event
    private bool destroyWhenActivated;
    [SerializeField] //make it so the interpolator only fires once - interpolators aren't nearly as stable as switches
    //although perhaps this could be an option instead, if the table offers smoothing
    private bool fireOnceWhenWidgetPressed;
    [SerializeField] //the delay between grabbing and firing the interpolator
    private float delayAfterGrab;
    [SerializeField] //make it so the interpolator only fires once - interpolators aren't nearly as stable as switches
    private bool fireOnceWhenWidgetReleased;
    [SerializeField] //the delay between grabbing and firing the interpolator
    private float delayAfterRelease;
    [SerializeField] //who do we watch for grabbing?
    //make this null and you can grab anything
    private Widget watchedWidget;
    [SerializeField] //reset the thingumijig to 0 whenever something's grabbed
    private bool resetToZeroWhenSomethingGrabbed;
    //internal
    private bool hasSwitchedOn = false;

    //fire if
    private bool waitingOnRelease;

    [SerializeField] //name of audiotag to sound when switching on
    private string onAudioTag = "and switch on";
    [SerializeField] //name of audiotag to sound when switching off
    private string offAudioTag = "and switch off";

    //get the state of each animation
    public override void TriggerOn() {
        SwitchOn();
    }

    //turn off
    public override void TriggerOff() {
        SwitchOff();
    }

    //check one widget
    private void MsgGrabbedWidget(GameObject obj) {
        // A null watchedWidget accepts any grabbed object.
        if (fireOnceWhenWidgetPressed && ((null == watchedWidget) || (watchedWidget.colliderObject == obj))) {
            if (delayAfterGrab == 0f) {
                DoInterpolatorUpdate();
            } else {
                // Invoke looks the method up by name, so renaming DoInterpolatorUpdate breaks the
                // delayed call without a compile error.
                Invoke("DoInterpolatorUpdate", delayAfterGrab);
            }
        }
        if (fireOnceWhenWidgetReleased) {
            if ((null == watchedWidget) || (watchedWidget.colliderObject == obj)) {
                waitingOnRelease = true;
            }
            if (resetToZeroWhenSomethingGrabbed) {
                // Resets on any grab when the release mode is set, even for objects that are not
                // the watched widget.
                SwitchOff();
            }
        }
    }

    //check one widget
    private void MsgReleasedWidget() {
        if (fireOnceWhenWidgetReleased && waitingOnRelease) {
            if (delayAfterRelease == 0f) {
                DoInterpolatorUpdate();
            } else {
                Invoke("DoInterpolatorUpdate", delayAfterRelease);
            }
        }
        // Cleared on every release, so only a release that follows a matching grab fires.
        waitingOnRelease = false;
    }

    //check every interpolator
    [Conditional("UNITY_EDITOR")]
    private void ReportValues() {
        foreach (var e in interpolators) {
            var check = (e.targetThresh > Mathf.Abs(e.interpolator.Value - e.targetValue));
            var blob = Mathf.Abs(e.interpolator.Value - e.targetValue);
        }
    }

	//what to do
	void DoInterpolatorUpdate() {
		// In the widget modes the flag is synced to the result value first: it is cleared once the
		// value drops below 1 and set once it rises above 0.
		if (fireOnceWhenWidgetPressed || fireOnceWhenWidgetReleased) {
			if (hasSwitchedOn) {
				if (1f > resultInterpolator.Value) {
					hasSwitchedOn = false;
				}
			} else {
				if (0f < resultInterpolator.Value) {
					hasSwitchedOn = true;
                }
            }
        }

        var gotThemAll = CheckInterpolators();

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

    //check
    private bool CheckInterpolators() {
        foreach (var e in interpolators) {
            // Every entry must be within its threshold of its target; for example a target of 1
            // with a threshold of 0.1 accepts values from 0.9 to 1.1. An empty array counts as all
            // matched.
            if (e.targetThresh < Mathf.Abs(e.interpolator.Value - e.targetValue)) {
                return false;
            }
        }
        return true;
    }

    //turn everything off
    private void SwitchOff() {
        hasSwitchedOn = false;
        // Eases the result to 0 at offLerp. The sound is optional through DontRequireReceiver.
        resultInterpolator.GoTo(new SmoothingData(0f, offLerp, 0f), Smoothing.LowPass);
        gameObject.SendMessage("MsgPlayOneSound", offAudioTag, SendMessageOptions.DontRequireReceiver);
    }

    //turn it all on
    private void SwitchOn() {
        hasSwitchedOn = true;
        resultInterpolator.GoTo(new SmoothingData(1f, onLerp, 0f), Smoothing.LowPass);
        gameObject.SendMessage("MsgPlayOneSound", onAudioTag, SendMessageOptions.DontRequireReceiver);
        if (destroyWhenActivated) {
            // Destroyed after the sound is sent, so the switch-on completes before removal.
            Destroy(this);
        }
    }

    private void Awake() {
        //make sure there's an interpolator property for us to put the result in
        if (null == resultInterpolator) {
            // An interpolator added at runtime is always created here, so Start can rely on one
            // being present.
            resultInterpolator = gameObject.AddComponent<Interpolator>();
            resultInterpolator.description = "All animations fired";
        }
    }

    private void Start() {
        //make sure we're definitely starting with 0 & stuff
        resultInterpolator.Value = 0f;
        resultInterpolator.GoTo(new SmoothingData(0f, 1f, 0f), Smoothing.LowPass);

        if (fireOnceWhenWidgetPressed || fireOnceWhenWidgetReleased) {
            // Both listeners are needed in either widget mode, since grabs also arm release
            // firing.
            Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
            Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
        }
    }

    private void Update() {
        if (fireOnceWhenWidgetPressed || fireOnceWhenWidgetReleased) {
            // In the widget modes checks run only on grab or release, never every frame.
            return;
        }
        // With no entries, Update never switches on, though an empty check would pass.
        if (0 >= interpolators.Length) {
            return;
        }
        DoInterpolatorUpdate();
    }
}
