/*
 * Reads Oculus controller input, moves this object to the tracked controller pose, and turns that
 * pose into a cursor position on a fixed plane. Start waits for VR and an OVRTrackedRemote, then
 * caches scene objects. Each Update sets the pose first. If controls are enabled and the remote is
 * active, it passes action-button presses to CursorControls. When not grabbing, it also drives the
 * cursor, flipping, the level-select carousel and pause. Mobile and other platforms use different
 * buttons. When the standalone manager reports OpenVr, the component pumps OVRInput itself in
 * Update and FixedUpdate.
 */
using System.Collections;
using UnityEngine;

public class OculusWandControls : MonoBehaviour, IVrWandImpl {
    /// <summary>
    /// Gates all button and cursor handling in Update, but not the pose update in UpdateWandXfm;
    /// the control-enable and control-disable messages toggle it.
    /// </summary>
    bool controlsEnabled = true;

    private bool _grabbing;
    public bool IsGrabbing { get { return _grabbing; } }

    CursorControls cursorControls = null;
    public GameObject objWandRoot;

    /// <summary>
    /// The pointing plane sits this far along world forward, and the cursor point is clamped to a
    /// wandPlaneMaxW by wandPlaneMaxH rectangle centred on the origin.
    /// </summary>
    [SerializeField] float wandDirPlaneDist = 5;
    [SerializeField] float wandPlaneMaxW = 5;
    [SerializeField] float wandPlaneMaxH = 5;

    private LevelMaster levelMaster = null;
    private LevelSelectCarousel lvlSelCarousel = null;

    /// <summary>
    /// On non-mobile, a thumbstick x beyond this magnitude steps the carousel once.
    /// </summary>
    [SerializeField] float lvlSelCarouselThresh = 0.75f;

    private PauseMenuBase pauseMenuBase = null;
    private bool isLevelSelect = false;
    /// <summary>
    /// Latches after a carousel step so a held stick turns it only once; it clears when both sticks
    /// return within 0.1 of centre.
    /// </summary>
    private bool didTrackpadMove = false;

    // Oculus.
    private bool oculusFlipPressed = false;
    /// <summary>
    /// Assigned only on mobile in Start and read only by the mobile branch of UpdateWandXfm.
    /// </summary>
    private OVRInput.Controller trackedWandController;
    private OVRTrackedRemote trackedRemote;

    // Pause menu code is a bit loose, just run with it.
    private bool waitingOnPauseButton = false;
    /// <summary>
    /// Seconds that mobile button Two must be held; pauseButtonStartTime records the Time.time of
    /// the press.
    /// </summary>
    private float timeBeforeGoPause = 1.0f;
    private float pauseButtonStartTime = 0.0f;

    /// <summary>
    /// Set in Start only when a VrManagerStandalone reports the OpenVr library.
    /// </summary>
    private bool doManualOculusUpdates = false;

    /// <summary>
    /// Disabling stops Update and FixedUpdate, and OnDisable drops the cursor reference; unpausing
    /// runs OnEnable, which looks the cursor up again.
    /// </summary>
    void MsgPause() {
        enabled = false;
    }
    void MsgUnpause() {
        enabled = true;
    }
    void MsgControlsEnabled() {
        controlsEnabled = true;
        GetCursorRef();
    }
    /// <summary>
    /// Clears the grab so full cursor handling resumes once controls return; recentre is ignored.
    /// </summary>
    void MsgControlsDisabled(bool recentre) {
        _grabbing = false;
        controlsEnabled = false;
    }
    void MsgGnogStartFlip(GenericFacingControls sender, bool wasOnFront) { }
    void MsgGnogStopFlip() { }

    void OnDeviceConnected(int i, bool connected) { }

    public void ResetControllerTracking() { }
    public void SetHand(VrHand hand) { }

    /// <summary>
    /// Mobile uses the index trigger; elsewhere any of the four face buttons counts, and the
    /// release check mirrors this.
    /// </summary>
    public bool ActionButtonWasPressed() {
        if(Gnog.Utility.IsMobile()) {
            return OVRInput.GetDown(OVRInput.Button.PrimaryIndexTrigger);
        } else {
            return OVRInput.GetDown(OVRInput.Button.One) ||
                OVRInput.GetDown(OVRInput.Button.Two) ||
                OVRInput.GetDown(OVRInput.Button.Three) ||
                OVRInput.GetDown(OVRInput.Button.Four);
        }

    }
    public bool ActionButtonWasReleased() {
        if(Gnog.Utility.IsMobile()) {
            return OVRInput.GetUp(OVRInput.Button.PrimaryIndexTrigger);
        } else {
            return OVRInput.GetUp(OVRInput.Button.One) ||
                OVRInput.GetUp(OVRInput.Button.Two) ||
                OVRInput.GetUp(OVRInput.Button.Three) ||
                OVRInput.GetUp(OVRInput.Button.Four);
        }
    }

    public bool FaceButtonWasPressed() {
        return false;
    }

    public bool PauseWasPressed() {
        if(Gnog.Utility.IsMobile()) {
            return OVRInput.GetDown(OVRInput.Button.Two);
        } else {
            return OVRInput.GetDown(OVRInput.Button.Start);
        }
    }

    /// <summary>
    /// True while any touch-sensitive control is being touched.
    /// </summary>
    public bool IsActive() {
        return (OVRInput.Get(OVRInput.RawTouch.Any));
    }

    private void OculusTrackpadLvlSel() {
        Vector2 primThumb = OVRInput.Get(OVRInput.Axis2D.PrimaryThumbstick);
        Vector2 secThumb = OVRInput.Get(OVRInput.Axis2D.SecondaryThumbstick);
        bool isPositiveDir = false;
        bool shouldChange = false;

        // Mobile DPAD support.
        if(Gnog.Utility.IsMobile()) {
            if(OVRInput.GetDown(OVRInput.Button.DpadLeft)) {
                isPositiveDir = false;
                shouldChange = true;
            } else if(OVRInput.GetDown(OVRInput.Button.DpadRight)) {
                isPositiveDir = true;
                shouldChange = true;
            }
        } else {
            if(didTrackpadMove) {
                // Reset, the stick was centred and hasn't been touched for a while.
                if(0.1f > Mathf.Abs(primThumb.x) && 0.1f > Mathf.Abs(secThumb.x)) {
                    didTrackpadMove = false;
                }
                // Stick is in same position.
                else {
                    return;
                }
            } else {
                // With the default 0.75, primary x of -0.8 steps with isPositiveDir true, and +0.8
                // steps with it false; the primary stick takes precedence over the secondary.
                bool didPrimMove = lvlSelCarouselThresh < Mathf.Abs(primThumb.x);
                bool didSecMove = lvlSelCarouselThresh < Mathf.Abs(secThumb.x);

                if(didPrimMove) {
                    shouldChange = true;
                    isPositiveDir = 0.0 > primThumb.x;
                } else if(didSecMove) {
                    shouldChange = true;
                    isPositiveDir = 0.0 > secThumb.x;
                }
            }
        }

        if(shouldChange) {
            didTrackpadMove = true;
            // The carousel is found on the first step and then reused.
            if(null == lvlSelCarousel) {
                lvlSelCarousel = FindObjectOfType<LevelSelectCarousel>();
            }
            lvlSelCarousel.UiButtonCarouselRotation(isPositiveDir);
        }
    }

    public Vector3 GetThumbpad() {
        if(Gnog.Utility.IsMobile()) {
            Vector2 trackpad = OVRInput.Get(OVRInput.Axis2D.PrimaryTouchpad);
            return new Vector3(trackpad.x, 0, trackpad.y);
        } else {
            // Ok, we have a standard Xbox style gamepad as well, might need to adjust
            // the calculation here to get both thumbsticks.
            Vector2 secondaryStick = OVRInput.Get(OVRInput.Axis2D.SecondaryThumbstick);
            Vector2 primaryStick = OVRInput.Get(OVRInput.Axis2D.PrimaryThumbstick);
            // Picks the more deflected stick. Primary (0.2, 0.1) has sqrMagnitude 0.05 and
            // secondary (0, 0.5) has 0.25, so the result is (0, 0, 0.5), with stick y mapped to z.
            Vector2 stick = (secondaryStick.sqrMagnitude > primaryStick.sqrMagnitude) ? secondaryStick : primaryStick;
            return new Vector3(stick.x, 0, stick.y);
        }
    }

    /// <summary>
    /// Returns the strongest of the four analog triggers, so either hand or a pad trigger gives the
    /// value.
    /// </summary>
    public float GetTrigger() {
        float triggerAmount = OVRInput.Get(OVRInput.Axis1D.PrimaryIndexTrigger);
        float sideAmount = OVRInput.Get(OVRInput.Axis1D.PrimaryHandTrigger);
        // For some reason index is used with the gamepad, but this does not do
    // any harm with the index controllers, so leave it here.
        float triggerAmountSec = OVRInput.Get(OVRInput.Axis1D.SecondaryIndexTrigger);
        // This is here for the Xbox triggers. Works with the controllers too.
        float sideAmountSec = OVRInput.Get(OVRInput.Axis1D.SecondaryHandTrigger);
        // Again, we could do + but it turns into a touch Xboxy.
        return Mathf.Max(triggerAmount, sideAmount, triggerAmountSec, sideAmountSec);
    }

    /// <summary>
    /// Runs every frame, even with controls disabled. Mobile reads the controller cached in Start;
    /// other platforms read the Active controller.
    /// </summary>
    private void UpdateWandXfm() {
        Vector3 wandPos = Vector3.zero;
        Quaternion wandRot = Quaternion.identity;

        if(Gnog.Utility.IsMobile()) {
            wandPos = OVRInput.GetLocalControllerPosition(trackedWandController);
            wandRot = OVRInput.GetLocalControllerRotation(trackedWandController);
        } else {
            wandPos = OVRInput.GetLocalControllerPosition(OVRInput.Controller.Active);
            wandRot = OVRInput.GetLocalControllerRotation(OVRInput.Controller.Active);
        }

        transform.position = wandPos;
        transform.localRotation = wandRot;
    }

    private void UpdateCursorPosition() {
        if(cursorControls) {
            // Check where the wand is pointing in world space, and work out
            // which part of the plane we are pointing at. That part of the
            // UI to highlight.

            Plane controlsPlane = new Plane(Vector3.back, wandDirPlaneDist * Vector3.forward);
            // With the default distance of 5, the plane is z = 5 facing back, and the ray leaves
            // the wand along its forward.
            Ray pointing = new Ray(transform.position, transform.forward);
            float enter = 0.0f;
            controlsPlane.Raycast(pointing, out enter);
            Vector3 pointPos = pointing.GetPoint(enter);

            // With the default width of 5, x is clamped to ±2.5, so a hit at x 3.1 becomes 2.5; z
            // is left at the plane distance.
            pointPos.x = Mathf.Clamp(pointPos.x, -0.5f * wandPlaneMaxW, 0.5f * wandPlaneMaxW);
            pointPos.y = Mathf.Clamp(pointPos.y, -0.5f * wandPlaneMaxH, 0.5f * wandPlaneMaxH);

            cursorControls.PlayerInput = pointPos;
        }
    }

    /// <summary>
    /// Does nothing while a cursor is cached; each fresh lookup switches the found cursor to
    /// Pointer mode.
    /// </summary>
    private void GetCursorRef() {
        if(cursorControls) { return; }
        cursorControls = FindObjectOfType<CursorControls>();
        if(cursorControls) {
            cursorControls.SetMode(CursorControls.InputMode.Pointer);
        }
    }

    /// <summary>
    /// Press is tested before release, so at most one of them reaches the cursor per frame.
    /// </summary>
    private void CheckActionButton() {
        if(ActionButtonWasPressed()) {
            GetCursorRef();
            if(cursorControls) {
                cursorControls.PressActionButton();
            }
        } else if(ActionButtonWasReleased()) {
            GetCursorRef();
            if(cursorControls) {
                cursorControls.ReleaseActionButton();
            }
        }
    }

    /// <summary>
    /// Mobile uses a touchpad click; elsewhere any hand or index trigger on either side starts a
    /// flip.
    /// </summary>
    private bool FlipWasPressed() {
        if(Gnog.Utility.IsMobile()) {
            return OVRInput.GetDown(OVRInput.Button.PrimaryTouchpad);
        } else {
            return OVRInput.GetDown(OVRInput.Button.PrimaryHandTrigger) ||
                OVRInput.GetDown(OVRInput.Button.PrimaryIndexTrigger) ||
                OVRInput.GetDown(OVRInput.Button.SecondaryHandTrigger) ||
                OVRInput.GetDown(OVRInput.Button.SecondaryIndexTrigger);
        }
    }

    private void CheckFlipInput() {
        if(FlipWasPressed()) {
            // Every GenericFacingControls not already flipping is flipped, and each picks its
            // direction with its own 50/50 roll.
            GenericFacingControls[] flippers = FindObjectsOfType<GenericFacingControls>();
            foreach(GenericFacingControls flip in flippers) {
                if(!flip.Flipping) {
                    flip.Flip((0.5f > Random.value), false);
                }
            }
        }
    }

    private void CheckLvlSelTrackpad() {
        OculusTrackpadLvlSel();
    }

    /// <summary>
    /// On mobile, pressing Two starts a timer. Holding it past timeBeforeGoPause pauses while held
    /// and clears the wait, so the later release does nothing. Releasing earlier pauses. Other
    /// platforms pause on Start down.
    /// </summary>
    private void CheckPauseButton() {
        if(Gnog.Utility.IsMobile()) {
            if(OVRInput.GetDown(OVRInput.Button.Two)) {
                waitingOnPauseButton = true;
                pauseButtonStartTime = Time.time;
            }
            if(OVRInput.Get(OVRInput.Button.Two) && waitingOnPauseButton && timeBeforeGoPause < Time.time - pauseButtonStartTime) {
                waitingOnPauseButton = false;
                StartPausing();
            }
            // A release acts only when the hold has not already paused: a short press pauses.
            if(OVRInput.GetUp(OVRInput.Button.Two) && waitingOnPauseButton) {
                waitingOnPauseButton = false;
                if(timeBeforeGoPause < Time.time - pauseButtonStartTime) {
                    OVRManager.PlatformUIConfirmQuit();
                } else {
                    StartPausing();
                }

            }
        } else if(PauseWasPressed()) {
            StartPausing();
        }
    }

    /// <summary>
    /// The pause menu is looked up on first use and then reused.
    /// </summary>
    private void StartPausing() {
        if(null == pauseMenuBase) {
            pauseMenuBase = FindObjectOfType<PauseMenuBase>();
        }
        pauseMenuBase.PauseButtonClicked();
    }

    /// <summary>
    /// Registers for the control enable and disable events, which arrive as the Msg methods above.
    /// </summary>
    void Awake() {
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsDisabled);
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsEnabled);
    }
    void OnEnable() {
        GetCursorRef();
    }

    /// <summary>
    /// Polls for VR once a second, then waits frame by frame for an OVRTrackedRemote on this
    /// object. Update skips all input until trackedRemote is set.
    /// </summary>
    IEnumerator Start() {
        while(!Gnog.Utility.GetVrPresent()) {
            yield return new WaitForSeconds(1);
        }

        GetCursorRef();
        ResetControllerTracking();

        trackedRemote = GetComponent<OVRTrackedRemote>();

        while(null == trackedRemote) {
            yield return null;
            trackedRemote = GetComponent<OVRTrackedRemote>();
        }

        if(Gnog.Utility.IsMobile()) {
            trackedWandController = trackedRemote.m_controller;
        }

        levelMaster = FindObjectOfType<LevelMaster>();
        // A LevelMaster must exist here; the carousel input runs only when its level is the
        // level-select carousel.
        if(GameLevel.LevelSelectCarousel == levelMaster.thisLevel) {
            isLevelSelect = true;
        }

        VrManagerStandalone mgr = FindObjectOfType<VrManagerStandalone>();

        if(mgr) {
            doManualOculusUpdates = StandaloneVrLibrary.OpenVr == mgr.VrLibrary;
        }


        // Looks the cursor up again, since it may have appeared during the waits.
        GetCursorRef();

        yield break;
    }

    /// <summary>
    /// The pose is set first so the cursor ray uses this frame's transform. The action button is
    /// still checked while grabbing.
    /// </summary>
    void Update() {
        UpdateWandXfm();

        if(controlsEnabled && null != trackedRemote && trackedRemote.isActive) {
            CheckActionButton();
            if(!_grabbing) {
                UpdateCursorPosition();
                CheckFlipInput();

                if(isLevelSelect) {
                    CheckLvlSelTrackpad();
                }

                CheckPauseButton();
            }
        }

        // OVRInput is pumped after this frame's input has been read.
        if(doManualOculusUpdates) {
            OVRInput.Update();
        }
    }

    /// <summary>
    /// Dropping the reference makes the next GetCursorRef find the cursor again and reapply Pointer
    /// mode.
    /// </summary>
    void OnDisable() {
        cursorControls = null;
    }

    void FixedUpdate() {
        if(doManualOculusUpdates) {
            OVRInput.FixedUpdate();
        }
    }
}
