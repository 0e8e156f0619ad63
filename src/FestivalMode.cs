/*
 * Sends the game back to a chosen level after a stretch with no input. Tracking starts when the
 * controls-enabled message reaches MsgControlsEnabled. Update then refreshes lastInputTime while
 * buttons or the left stick are active. Once input has stopped for longer than inactiveSeconds, it
 * starts ResetAfterInactivity, which loads levelToReset. The reset flag and the cleared
 * cursor-control flag stop a second reset from starting before the load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using InControl;
using Gnog;

public class FestivalMode : MonoBehaviour {
    public float inactiveSeconds = 5 * 60;
    public bool wipeAllData = true;

    public bool doFestivalMode;
    public bool resetWhenInactive;
    public GameLevel levelToReset;

    private bool gotCursorControl;
    private bool activityDetected;
    private float lastInputTime;
    private bool reset;

    void MsgControlsEnabled() {
        gotCursorControl = true;
        lastInputTime = Time.time;
        reset = false;
    }

    void SetupFestivalMode() {
    }

    /// <summary>
    /// Any button press counts as activity, as does a left-stick axis beyond 0.01 in either
    /// direction.
    /// </summary>
    bool ActivityWasDetected() {
        return InputManager.ActiveDevice.AnyButton.WasPressed ||
            0.01f < Mathf.Abs(InputManager.ActiveDevice.LeftStickX) ||
            0.01f < Mathf.Abs(InputManager.ActiveDevice.LeftStickY);
    }

    IEnumerator ResetAfterInactivity() {
        reset = true;
        gotCursorControl = false;
        yield return null;
        Application.LoadLevel(Utility.GameLevelToLevelName(levelToReset));
        yield return null;
        yield break;
    }

    void Start() {
        if(doFestivalMode) { SetupFestivalMode(); } 
        else { Destroy(this); }
        Utility.AddSendMessageComponent(gameObject, Events.EvtControlsEnabled);
    }

    void Update() {
        if(!gotCursorControl) { return; }

        if(activityDetected) {
            if(ActivityWasDetected()) {
                lastInputTime = Time.time;
            } else {
                activityDetected = false;
            }
        } else {
            if(ActivityWasDetected()) {
                activityDetected = true;
                lastInputTime = Time.time;
            } else {
                // With the default 5*60 = 300 seconds, the reset starts on the first frame more
                // than 300 seconds after the last detected input.
                if(!reset && Time.time - lastInputTime > inactiveSeconds) {
                    StartCoroutine(ResetAfterInactivity());
                }
            }
        }
    }
}
