/*
 * Makes a paired widget control's interpolator drain to zero after the widget is released. Grab
 * and release arrive as messages that Start registers. A release either starts the countdown at
 * once or arms a wait that Update checks each frame, and Update then steps the countdown. The
 * countdown lasts interpolator.Value * timeToZero seconds, so a fuller value takes longer, and
 * grabbing again stops it where it is. A second interpolator, isCountingDown, reads 1 while
 * counting and 0 otherwise, and the widget's collider can be switched off for that span.
 */
using Gnog;
using UnityEngine;
using UnityEngine.Timeline;

public class CountdownOnRelease : WidgetControlBase {
    [SerializeField]
    private float timeToZero = -1;
    [SerializeField]
    private WidgetControlBase pairedComponent;
    [SerializeField]
    private float delayAfterRelease = 0;
    [SerializeField]
    private Interpolator isCountingDown = null;
    [SerializeField]
    private bool disableColliderDuringCountdown = false;
    bool grabbed = false;
    bool waitingToCountDown = false;
    float startWaitTime;
    float startCountdownTime;
    float endCountdownTime;
    float startInterpValue;
    bool countingDown = false;

    void MsgGrabbedWidget(GameObject obj) {
        // Only a grab of this widget's own collider counts; grabs reported for other objects are
        // ignored.
        if (enabled && obj == widget.colliderObject) {
            Grab();
        }
    }
    void MsgReleasedWidget() {
        if (enabled && grabbed) {
            Release();
        }
    }

    public override bool ConnectsToIca() {
        return true;
    }

    void Grab() {
        grabbed = true;
        if (countingDown) { StopCountdown(); }
    }

    void Release() {
        grabbed = false;
        if (0 > timeToZero) {
            return;
        }
        if (delayAfterRelease <= 0) {
            StartCountdown();
        }
        else {
            waitingToCountDown = true;
            startWaitTime = Time.time;
        }
    }

    void StartCountdown() {
        waitingToCountDown = false;
        countingDown = true;
        startCountdownTime = Time.time;
        // The duration scales with the current value, so Value 0.5 with timeToZero 4 ends 2
        // seconds later. At Value 0 the span is zero, so perc becomes NaN or infinity, fails the 1
        // > perc test, and the countdown ends at once.
        endCountdownTime = Time.time + interpolator.Value * timeToZero;
        startInterpValue = interpolator.Value;
        isCountingDown.Value = 1;
        if (disableColliderDuringCountdown) {
            widget.colliderObject.GetComponent<Collider>().enabled = false;
        }
    }

    void UpdateCountdown() {
        // The target falls linearly from startInterpValue to 0, so a start of 0.8 at perc 0.25
        // aims at 0.6.
        float perc = (Time.time - startCountdownTime) / (endCountdownTime - startCountdownTime);
        if (1 > perc) {
            interpolator.GoTo(new SmoothingData(startInterpValue - (perc * startInterpValue), 1.0f, 0.0f), Smoothing.LowPass);
        }
        else {
            interpolator.GoTo(new SmoothingData(0, 1.0f, 0.0f), Smoothing.LowPass);
            StopCountdown();
        }
    }

    void StopCountdown() {
        countingDown = false;
        waitingToCountDown = false;
        isCountingDown.Value = 0;
        if (disableColliderDuringCountdown) {
            widget.colliderObject.GetComponent<Collider>().enabled = true;
        }
    }

    void Start() {
        if (null == pairedComponent) {
            pairedComponent = Utility.GetComponentOnSelf<WidgetControlBase>(this, true);
        }
        if (null == widget) {
            widget = pairedComponent.widget;
        }
        if (null == isCountingDown) {
            isCountingDown = gameObject.AddComponent<Interpolator>();
            isCountingDown.description = name + "IsCountingDown";
        }
        interpolator = pairedComponent.interpolator;

        Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
        Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
    }

    void Update() {
        if (waitingToCountDown && Time.time - startWaitTime > delayAfterRelease) {
            StartCountdown();
        }
        if (countingDown) {
            UpdateCountdown();
        }
    }
}
