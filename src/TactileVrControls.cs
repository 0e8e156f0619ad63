/*
 * Drives one hand's VR wand. Each frame it copies the controller pose onto this transform. It
 * reads trigger, thumb, face and pause input through delegates that Awake binds to either the
 * Oculus or the OpenVR methods, and passes the results to the cursor, the facing-flip objects, the
 * level-select carousel and the pause menu. Trigger enter and exit keep trackedCollider and
 * TrackedObject pointing at the object the wand touches, and an action press reaches the cursor
 * only while something is tracked and the other wand is not grabbing. A polling coroutine moves
 * the wand between idle and active, and controlsWanted stores enable and disable messages that
 * arrive while idle so that GoActive can apply them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// The IVrWandImpl queries return per-frame flags or delegate results, so their answers depend on
/// which HMD branch Awake bound.
/// </summary>
public class TactileVrControls : MonoBehaviour, IVrWandImpl {
   #region Anim Strings
   const string ANIM_TRG_APPEAR = "trgAppear";
   const string ANIM_TRG_DISAPPEAR = "trgDisappear";
   const string ANIM_BOOL_IDLE = "isIdle";
   #endregion
   #region Private fields
   /// <summary>
   /// Set true only by MsgGrabbedWidget. Cleared by MsgReleasedWidget and DisableThisControl. While
   /// true, Update skips thumb, flip, carousel and pause input.
   /// </summary>
   bool _grabbing = false;
   [SerializeField] Collider colliderSphere;
   [SerializeField] GameObject objClaw;
   [SerializeField] GameObject objLaser;
   [SerializeField] GameObject objIndicator;
   [SerializeField] Transform xfmSimpleRoot;
   [SerializeField] Transform xfmOculusRoot;
   public Transform xfmOculusEye;
   public Transform xfmOculusTrigger;
   public float maxTriggerRot;
   public Vector3 thumbDisplacement = Vector3.zero;

   CursorControls cursorControls = null;

   /// <summary>
   /// controlsEnabled is the gate Update checks now. controlsWanted is the last requested state,
   /// which GoActive uses to decide whether to enable or silently disable.
   /// </summary>
   bool controlsEnabled = true;
   bool controlsWanted = true;

   #region Idle polling
   Vector3 prevTrackedPosition = Vector3.zero;
   /// <summary>
   /// Despite the name, this holds the Time.time of the first inactive poll while active, which is
   /// when the stillness countdown starts.
   /// </summary>
   float timeBecameIdle = -1f;
   bool activeThisFrame = false;
   bool isNotMoving = false;
   /// <summary>
   /// Axis values above these count as a press. Release compares against the same
   /// triggerPressThreshold, so with 0.75 a trigger at 0.76 presses and at 0.74 releases.
   /// </summary>
   [SerializeField]
   float triggerPressThreshold = 0.75f,
       thumbPressThreshold = 0.75f,
       lvlSelCarouselThresh = 0.75f;

   /// <summary>
   /// With an interval of 0.5 and an immobile time of 5, the first inactive poll starts the timer
   /// and GoIdle fires on the first later poll where more than 5 seconds have passed, roughly 5.5
   /// seconds after it.
   /// </summary>
   [SerializeField]
   float checkIdleInterval = 0.5f,
       immobileTimeBeforeIdle = 5f,
       idleDistThreshSq = 0.01f;
   #endregion

   #region Vibration
   /// <summary>
   /// Multiplies the requested intensity, so intensity 1 gives an Oculus amplitude of 0.75.
   /// </summary>
   [SerializeField] float oculusVibrationFactor = 0.75f;
   #endregion

   /// <summary>
   /// Filled lazily by GetOtherTactileWand and used to keep both wands from acting while one is
   /// grabbing.
   /// </summary>
   TactileVrControls otherTactileWand = null;
   Animator animComp;
   GameObject m_trackedObject;
   Collider trackedCollider;
   VrHand m_hand;
   /// <summary>
   /// Starts true, so Update only moves the wand until the idle poll first sees activity and calls
   /// GoActive.
   /// </summary>
   bool m_isIdle = true;
   #endregion

   #region Public fields
   public bool IsGrabbing {
      get {
         return _grabbing;
      }

      private set {
         _grabbing = value;
      }
   }
   #endregion

   #region Properties
   public GameObject TrackedObject {
      get {
         return m_trackedObject;
      }

      private set {
         m_trackedObject = value;
      }
   }

   public VrHand Hand {
      get {
         return m_hand;
      }

      private set {
         m_hand = value;
      }
   }

   public bool IsIdle {
      get {
         return m_isIdle;
      }

      private set {
         m_isIdle = value;
      }
   }
   #endregion

   #region Event responses

   /// <summary>
   /// Turning the sphere collider off stops new objects from being tracked while paused. The laser
   /// shows on the right hand, or on both hands when the library is OpenVr.
   /// </summary>
   void MsgPause() {
      colliderSphere.enabled = false;
      objClaw.SetActive(false);
      objIndicator.SetActive(false);
      objLaser.SetActive(vrManager.VrLibrary == StandaloneVrLibrary.OpenVr || VrHand.Right == Hand);
   }

   void MsgUnpause() {
      colliderSphere.enabled = true;
      objClaw.SetActive(true);
      objIndicator.SetActive(true);
      objLaser.SetActive(false);
   }

   /// <summary>
   /// Accepts the grab only if obj is the object this wand is tracking and the other wand is not
   /// already grabbing. When both wands track the same object, whichever handles the message second
   /// declines.
   /// </summary>
   void MsgGrabbedWidget(GameObject obj) {
      GetOtherTactileWand();
      if ((otherTactileWand && otherTactileWand.IsGrabbing) ||
         obj != TrackedObject) {
         return;
      }

      IsGrabbing = true;
   }

   /// <summary>
   /// Does nothing unless this wand was grabbing. It then drops its tracked object and forces the
   /// cursor's tap to release.
   /// </summary>
   void MsgReleasedWidget() {
      if (IsGrabbing) {
         IsGrabbing = false;
         trackedCollider = null;
         TrackedObject = null;
         GetCursorRef();
         if (cursorControls) {
            cursorControls.ForceTapRelease();
         }
      }
   }

   /// <summary>
   /// Goes through the bound delegate. Both implementations return early while idle.
   /// </summary>
   void MsgSetControllerVibration(float intensity) {
      d_SetVibration(intensity);
   }

   /// <summary>
   /// Only recorded while idle; GoActive re-enables the controls when the wand wakes.
   /// </summary>
   void MsgControlsEnabled() {
      controlsWanted = true;
      if (IsIdle) {
         return;
      }
      EnableThisControl();
   }

   /// <summary>
   /// Only recorded while idle; GoActive keeps the controls disabled when the wand wakes. recentre is
   /// not used here.
   /// </summary>
   void MsgControlsDisabled(bool recentre) {
      controlsWanted = false;
      if (IsIdle) {
         return;
      }
      DisableThisControl();
   }

   /// <summary>
   /// Dropping the tracked object here means no action press reaches the cursor until a new trigger
   /// enter tags an object.
   /// </summary>
   void MsgGnogStartFlip(GenericFacingControls sender, bool wasOnFront) {
      trackedCollider = null;
      TrackedObject = null;
   }

   void MsgGnogStopFlip() {
   }
   #endregion

   #region Device/state change refreshes
   void OnDeviceConnected(int i, bool connected) {
   }

   public void ResetControllerTracking() {
   }

   /// <summary>
   /// Searches the scene only until a CursorControls is found. Switching it to Tactile mode happens
   /// once, at the moment it is first found.
   /// </summary>
   void GetCursorRef() {
      if (cursorControls) {
         return;
      }
      cursorControls = FindObjectOfType<CursorControls>();
      if (cursorControls) {
         cursorControls.SetMode(CursorControls.InputMode.Tactile);
      }
   }

   /// <summary>
   /// Plays the appear animation and makes sure the cursor reference exists, so the cursor is in
   /// Tactile mode before input is sent to it.
   /// </summary>
   void EnableThisControl(bool triggerAnim = true) {
      controlsEnabled = true;
      if (triggerAnim) {
         if (null == animComp) {
            animComp = GetComponent<Animator>();
            if (null == animComp) {
               Debug.LogError("[GNOG] On enabling, VR wand cannot find Animator component.");
            }
         }
         animComp.SetTrigger(ANIM_TRG_APPEAR);
      }
      GetCursorRef();
   }

   /// <summary>
   /// Clears grab and tracking as well as the gate, so a later enable starts with no stale target.
   /// GoActive passes false when waking into a disabled state, so no disappear animation plays.
   /// </summary>
   void DisableThisControl(bool triggerAnim = true) {
      IsGrabbing = false;
      controlsEnabled = false;
      trackedCollider = null;
      TrackedObject = null;
      if (triggerAnim) {
         if (null == animComp) {
            animComp = GetComponent<Animator>();
            if (null == animComp) {
               Debug.LogError("[GNOG] On disabling, VR wand cannot find Animator component.");
            }
         }
         animComp.SetTrigger(ANIM_TRG_DISAPPEAR);
      }
   }

   /// <summary>
   /// Reads the one-frame trigger edges set earlier in Update and cleared in LateUpdate. A press
   /// needs a tracked collider and object. A release is forwarded only while this wand is grabbing.
   /// Both are ignored while the other wand grabs.
   /// </summary>
   void CheckActionButton() {
      if (ActionButtonWasPressed()) {
         GetOtherTactileWand();
         if (otherTactileWand && otherTactileWand.IsGrabbing) {
            return;
         }
         GetCursorRef();
         if (cursorControls &&

            null != trackedCollider &&
            null != TrackedObject) {
            cursorControls.PressActionButton();
         }
      }
      else if (ActionButtonWasReleased()) {
         GetOtherTactileWand();
         if (otherTactileWand && otherTactileWand.IsGrabbing) {
            return;
         }
         GetCursorRef();
         if (cursorControls) {
            if (IsGrabbing) {
               cursorControls.ReleaseActionButton();
            }
         }
      }
   }

   /// <summary>
   /// flipDirection comes from the thumb checks or SetFlipDirection. Left flips with true and Right
   /// with false. Objects already mid-flip are skipped.
   /// </summary>
   void CheckFlipInput() {
      if (flipDirection != VrHand.Unknown) {
         GenericFacingControls[] gfcList = FindObjectsOfType<GenericFacingControls>();
         foreach (GenericFacingControls gfc in gfcList) {
            if (!gfc.Flipping) {
               gfc.Flip(VrHand.Left == flipDirection, false);
            }
         }
      }
      // Reset every call, whether or not a flip happened, so a request lasts for a single frame.
      flipDirection = VrHand.Unknown;
   }

   /// <summary>
   /// The pause menu is found lazily on the first pause press.
   /// </summary>
   void CheckPauseButton() {
      if (d_PausePressed()) {
         if (!pauseMenuBase) {
            pauseMenuBase = FindObjectOfType<PauseMenuBase>();
         }
         pauseMenuBase.PauseButtonClicked();
      }
   }

   /// <summary>
   /// Drives the on-model trigger animation from the raw axis; for Oculus this is the larger of the
   /// index and grip values.
   /// </summary>
   void UpdateDiegeticModel() {
      animComp.SetFloat("vrTrigger", d_Trigger());
   }
   #endregion

   #region Unity Hook Methods

   VrManagerStandalone vrManager;
   LevelMaster levelMaster = null;
   LevelSelectCarousel lvlSelCarousel = null;
   PauseMenuBase pauseMenuBase = null;
   bool isLevelSelect = false;
   bool didTrackpadMove = false;
   /// <summary>
   /// havePressedTrigger and haveReleasedTrigger are edges that last one frame. isTriggerPressed is
   /// the latched state that stops a held trigger from re-firing the press.
   /// </summary>
   bool havePressedTrigger = false;
   bool haveReleasedTrigger = false;
   bool isTriggerPressed = false;
   bool havePressedThumb = false;
   /// <summary>
   /// Unknown means no flip has been requested this frame.
   /// </summary>
   VrHand flipDirection = VrHand.Unknown;

   /// <summary>
   /// Unity Input Manager names used only by the OpenVR methods. SetHand chooses them.
   /// </summary>
   string strTrigger;
   string strThumbPress;
   string strPause;
   string strThumbX;
   string strThumbY;
   #region Delegate handles
   /// <summary>
   /// Bound once in Awake according to HmdType, and every per-frame input read goes through these.
   /// </summary>
   TactileVrControls.UpdateWandXfm d_UpdateWandXfm;
   TactileVrControls.CheckTriggerPress d_CheckTriggerPress;
   TactileVrControls.CheckTriggerRelease d_CheckTriggerRelease;
   TactileVrControls.CheckFaceButtonPressed d_FaceButtonPressed;
   TactileVrControls.PausePressed d_PausePressed;
   TactileVrControls.CheckIsActive d_IsActive;
   TactileVrControls.CheckThumbInput d_CheckThumb;
   TactileVrControls.Thumbpad d_Thumbpad;
   TactileVrControls.Trigger d_Trigger;
   TactileVrControls.CheckLvlSel d_CheckLvlSel;
   TactileVrControls.SetVibration d_SetVibration;
   #endregion

   delegate void UpdateWandXfm();
   delegate void CheckTriggerPress();
   delegate void CheckTriggerRelease();
   delegate bool CheckFaceButtonPressed();
   delegate bool PausePressed();
   delegate bool CheckIsActive();
   delegate void CheckThumbInput();
   delegate Vector3 Thumbpad();
   delegate float Trigger();
   delegate void CheckLvlSel();
   delegate void SetVibration(float intensity);

   /// <summary>
   /// Uses += on fields that start empty, so each delegate ends up holding exactly one method for
   /// the chosen headset.
   /// </summary>
   private void Awake() {
      vrManager = FindObjectOfType<VrManagerStandalone>();
      switch (vrManager.HmdType) {
         case StandaloneHmdType.Oculus:
            d_UpdateWandXfm += OculusUpdateWandXfm;
            d_CheckTriggerPress += OculusCheckTriggerPressed;
            d_CheckTriggerRelease += OculusCheckTriggerReleased;
            d_FaceButtonPressed += OculusFaceButtonPressed;
            d_PausePressed += OculusPauseWasPressed;
            d_IsActive += OculusCheckActive;
            d_Thumbpad += OculusGetThumbpad;
            d_CheckThumb += OculusCheckThumb;
            d_Trigger += OculusGetTrigger;
            d_CheckLvlSel += OculusTrackpadLvlSel;
            d_SetVibration += OculusSetVibration;
            break;
         case StandaloneHmdType.OpenVr:
            d_UpdateWandXfm += OpenVrUpdateWandXfm;
            d_CheckTriggerPress += OpenVrCheckTriggerPressed;
            d_CheckTriggerRelease += OpenVrCheckTriggerReleased;
            d_FaceButtonPressed += OpenVrFaceButtonWasPressed;
            d_PausePressed += OpenVrPauseWasPressed;
            d_IsActive += OpenVrCheckActive;
            d_Thumbpad += OpenVrGetThumbpad;
            d_CheckThumb += OpenVrCheckThumb;
            d_Trigger += OpenVrGetTrigger;
            d_CheckLvlSel += OpenVrTrackpadLvlSel;
            d_SetVibration += OpenVrSetVibration;
            break;
      }

      #region Event subscription
      Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsDisabled);
      Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsEnabled);
      Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
      Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
      Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtSetControllerVibration);
      Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtPause);
      Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtUnpause);
      #endregion
   }

   /// <summary>
   /// Runs as a coroutine. It waits one second when the utility reports no VR, then waits frame by
   /// frame until SetHand gives this wand a hand, since setup and visuals depend on which hand it
   /// is.
   /// </summary>
   IEnumerator Start() {
      #region Pin down refs
      animComp = GetComponent<Animator>();
      #endregion

      #region Wait for VR system, if SteamVR/other
      if (!Gnog.Utility.GetVrPresent()) {
         yield return new WaitForSeconds(1.0f);
      }
      #endregion

      #region Wait until we've tagged this hand's position
      while (Hand == VrHand.Unknown) {
         yield return null;
      }
      #endregion

      #region Conditionally toggle visuals
      PauseMenu pause = FindObjectOfType<PauseMenu>();
      TitleScreenMenu title = FindObjectOfType<TitleScreenMenu>();
      // When a pause or title menu is in the scene, the claw and indicator are hidden and the
      // right hand shows a laser instead.
      objClaw.SetActive(!pause && !title);
      objIndicator.SetActive(!pause && !title);
      objLaser.SetActive((pause || title) && VrHand.Right == Hand);
      #endregion

      ResetControllerTracking();

      #region Specific setup methods
      // Each setup method destroys the other headset's model root, so only one model stays in the
      // hierarchy.
      switch (vrManager.HmdType) {
         case StandaloneHmdType.Oculus:
            OculusSetup();
            break;

         case StandaloneHmdType.OpenVr:
            OpenVrSetup();
            break;
      }
      #endregion

      #region Disable if not level start
      levelMaster = FindObjectOfType<LevelMaster>();
      if (levelMaster) {
         if (levelMaster.thisLevel == GameLevel.LevelSelectCarousel) {
            isLevelSelect = true;
         }

         // The appear animation plays here only once the level has started or on the basic title
         // screen. Otherwise the wand waits for GoActive or an enable message.
         if (levelMaster.LevelHasStarted || levelMaster.thisLevel == GameLevel.TitleScreenBasic) {
            EnableThisControl();
         }
      }
      #endregion

      #region Start idle polling
      // Started last so that the first IsActive poll reads the hand that has already been set.
      StartCoroutine(DoPollForIdle());
      #endregion
   }

   /// <summary>
   /// The pose update runs before the early exits, so the model keeps following the controller even
   /// while idle or before a hand is assigned.
   /// </summary>
   private void Update() {
      d_UpdateWandXfm();

      #region Early exits
      if (IsIdle) {
         return;
      }

      if (Hand == VrHand.Unknown) {
         return;
      }
      #endregion

      #region Check input
      // The press and release checks must run before CheckActionButton, which reads the edges they
      // set.
      d_CheckTriggerPress();
      d_CheckTriggerRelease();

      #region Mouse emulation
      if (cursorControls) {
         // The cursor receives the wand's world position as its pointer input each frame.
         cursorControls.PlayerInput = transform.position;
      }
      #endregion

      if (controlsEnabled) {
         CheckActionButton();

         // While grabbing, only the action button is processed. Thumb, flip, carousel and pause
         // input are ignored.
         if (!IsGrabbing) {
            d_CheckThumb();
            if (isLevelSelect) {
               d_CheckLvlSel();
            }
            else {
               CheckFlipInput();
            }
            CheckPauseButton();
         }
      }
      #endregion

      #region Handle null references in the case that loss of tracking caused an OnExit event to be missed
      // The or-chain stops at a null collider before TrackedObject is touched, and it also drops
      // targets whose collider was disabled or whose object was deactivated.
      if (null == trackedCollider ||
         !trackedCollider.enabled ||
         !TrackedObject.activeInHierarchy) {
         trackedCollider = null;
         TrackedObject = null;
      }
      #endregion

      UpdateDiegeticModel();
   }

   private void LateUpdate() {
      // Clearing here, after all Update calls, makes each edge visible for exactly one frame to
      // CheckActionButton and to callers of ActionButtonWasPressed or ActionButtonWasReleased.
      havePressedTrigger = haveReleasedTrigger = false;
   }
   #endregion

   #region Trigger methods

   /// <summary>
   /// Only objects tagged Decorative or Interactive are tracked. The most recent one entered
   /// replaces any earlier one, unless the other wand is grabbing.
   /// </summary>
   void OnTriggerEnter(Collider other) {
      if (Hand == VrHand.Unknown) {
         return;
      }
      GetOtherTactileWand();
      if ("Decorative" == other.gameObject.tag ||
         "Interactive" == other.gameObject.tag) {
         if (!otherTactileWand || !otherTactileWand.IsGrabbing) {
            trackedCollider = other;
            TrackedObject = other.gameObject;
         }
      }
   }

   void OnTriggerExit(Collider other) {
      if (Hand == VrHand.Unknown) {
         return;
      }
      if ("Decorative" == other.gameObject.tag ||
          "Interactive" == other.gameObject.tag) {
         // Clears only when the object leaving is the current target, so leaving an older overlap
         // keeps the newer one.
         if (TrackedObject == other.gameObject) {
            trackedCollider = null;
            TrackedObject = null;
         }
      }
   }
   #endregion

   /// <summary>
   /// Regaining focus forces the wand active, without waiting for the idle poll.
   /// </summary>
   private void OnApplicationFocus(bool hasFocus) {
      // Losing focus does nothing here. Going idle still depends on the poll.
      if (hasFocus) {
         GoActive();
      }
   }

   #region Specific methods
   /// <summary>
   /// Takes effect on the next Update, and only if controls are enabled, nothing is grabbed and the
   /// scene is not level select.
   /// </summary>
   public void SetFlipDirection(VrHand dir) {
      flipDirection = dir;
   }

   /// <summary>
   /// Takes the first other instance found. If there is none, the field stays null and the search
   /// repeats on every call.
   /// </summary>
   void GetOtherTactileWand() {
      if (null == otherTactileWand) {
         TactileVrControls[] vrTactileControlsList = FindObjectsOfType<TactileVrControls>();
         foreach (TactileVrControls tvc in vrTactileControlsList) {
            if (tvc != this) {
               otherTactileWand = tvc;
               break;
            }
         }
      }
   }

   #region Oculus-specific methods
   /// <summary>
   /// Runs after the hand is known. The right hand reuses the left-hand model by negating the
   /// root's x scale and the thumb offset's x. The pivots are then copied into
   /// GenericVrWandControls and the eye is recalculated.
   /// </summary>
   void OculusSetup() {
      #region Activate root, disable other root
      xfmOculusRoot.gameObject.SetActive(true);
      Destroy(xfmSimpleRoot.gameObject);
      #endregion

      #region Mirror scale x-axis if this hand is right
      if (VrHand.Right == Hand) {
         Vector3 flipScale = xfmOculusRoot.localScale;
         flipScale.x *= -1f;
         xfmOculusRoot.localScale = flipScale;
         thumbDisplacement.x *= -1f;
      }
      #endregion

      #region Set params
      GenericVrWandControls gvwc = GetComponent<GenericVrWandControls>();
      gvwc.xfmEyePivot = xfmOculusEye;
      gvwc.xfmTriggerPivot = xfmOculusTrigger;
      gvwc.maxTriggerRot = maxTriggerRot;
      gvwc.thumbDisplacement = thumbDisplacement;
      gvwc.RecalculateEye();
      #endregion
   }

   void OculusUpdateWandXfm() {
      // Any hand other than Left, including Unknown, reads the right Touch controller.
      OVRInput.Controller oc = Hand == VrHand.Left ?
         OVRInput.Controller.LTouch : OVRInput.Controller.RTouch;

      Vector3 pos = Vector3.zero;
      pos = OVRInput.GetLocalControllerPosition(oc);
      // Position is written in world space while rotation is written locally.
      transform.position = pos;

      Quaternion rot = Quaternion.identity;
      rot = OVRInput.GetLocalControllerRotation(oc);
      transform.localRotation = rot;
   }

   /// <summary>
   /// Latches a press when either the grip or the index trigger exceeds the threshold. Unknown
   /// reads None on both axes.
   /// </summary>
   void OculusCheckTriggerPressed() {
      if (isTriggerPressed) {
         return;
      }

      OVRInput.RawAxis1D rawA = OVRInput.RawAxis1D.LHandTrigger;
      OVRInput.RawAxis1D rawB = OVRInput.RawAxis1D.LIndexTrigger;
      switch (Hand) {
         case VrHand.Left:
            break;

         case VrHand.Right:
            rawA = OVRInput.RawAxis1D.RHandTrigger;
            rawB = OVRInput.RawAxis1D.RIndexTrigger;
            break;

         case VrHand.Unknown:
            rawB = OVRInput.RawAxis1D.None;
            rawA = OVRInput.RawAxis1D.None;
            break;
      }

      if (triggerPressThreshold < OVRInput.Get(rawA, OVRInput.Controller.Active) ||
         triggerPressThreshold < OVRInput.Get(rawB, OVRInput.Controller.Active)) {
         havePressedTrigger = true;
         isTriggerPressed = true;
      }
   }

   void OculusCheckTriggerReleased() {
      if (isTriggerPressed) {
         OVRInput.RawAxis1D rawA = OVRInput.RawAxis1D.LHandTrigger;
         OVRInput.RawAxis1D rawB = OVRInput.RawAxis1D.LIndexTrigger;
         switch (Hand) {
            case VrHand.Left:
               break;

            case VrHand.Right:
               rawA = OVRInput.RawAxis1D.RHandTrigger;
               rawB = OVRInput.RawAxis1D.RIndexTrigger;
               break;

            case VrHand.Unknown:
               rawB = OVRInput.RawAxis1D.None;
               rawA = OVRInput.RawAxis1D.None;
               break;
         }

         // Release needs both axes below the threshold. For example, index 0.8 with grip 0.2
         // presses. The index must then fall below 0.75 while the grip also stays below it.
         if (triggerPressThreshold > OVRInput.Get(rawA, OVRInput.Controller.Active) &&
            triggerPressThreshold > OVRInput.Get(rawB, OVRInput.Controller.Active)) {
            haveReleasedTrigger = true;
            isTriggerPressed = false;
         }
      }
   }

   /// <summary>
   /// Either face button of the wand's own hand counts. Unknown never does.
   /// </summary>
   bool OculusFaceButtonPressed() {
      switch (Hand) {
         case VrHand.Left:
            return
               OVRInput.GetDown(OVRInput.RawButton.Y, OVRInput.Controller.Active) ||
               OVRInput.GetDown(OVRInput.RawButton.X, OVRInput.Controller.Active);

         case VrHand.Right:
            return
               OVRInput.GetDown(OVRInput.RawButton.A, OVRInput.Controller.Active) ||
               OVRInput.GetDown(OVRInput.RawButton.B, OVRInput.Controller.Active);

         case VrHand.Unknown:
            return false;
      }

      return false;
   }

   bool OculusPauseWasPressed() {
      return OVRInput.GetDown(OVRInput.Button.Start, OVRInput.Controller.Active);
   }

   /// <summary>
   /// Any capacitive touch on the trigger, thumb rest, stick, touchpad or face buttons counts as
   /// activity, so a resting thumb keeps the wand awake.
   /// </summary>
   bool OculusCheckActive() {
      switch (Hand) {
         case VrHand.Left:
            return
               OVRInput.Get(OVRInput.RawTouch.LIndexTrigger, OVRInput.Controller.Active) ||
               OVRInput.Get(OVRInput.RawTouch.LThumbRest, OVRInput.Controller.Active) ||
               OVRInput.Get(OVRInput.RawTouch.LThumbstick, OVRInput.Controller.Active) ||
               OVRInput.Get(OVRInput.RawTouch.LTouchpad, OVRInput.Controller.Active) ||
               OVRInput.Get(OVRInput.RawTouch.X, OVRInput.Controller.Active) ||
               OVRInput.Get(OVRInput.RawTouch.Y, OVRInput.Controller.Active);

         case VrHand.Right:
            return
               OVRInput.Get(OVRInput.RawTouch.RIndexTrigger, OVRInput.Controller.Active) ||
               OVRInput.Get(OVRInput.RawTouch.RThumbRest, OVRInput.Controller.Active) ||
               OVRInput.Get(OVRInput.RawTouch.RThumbstick, OVRInput.Controller.Active) ||
               OVRInput.Get(OVRInput.RawTouch.RTouchpad, OVRInput.Controller.Active) ||
               OVRInput.Get(OVRInput.RawTouch.A, OVRInput.Controller.Active) ||
               OVRInput.Get(OVRInput.RawTouch.B, OVRInput.Controller.Active);

         case VrHand.Unknown:
            return false;
      }

      return false;
   }

   /// <summary>
   /// Edge detection on the stick's x. At x = -0.8 a Left flip is requested once. Holding it there
   /// does nothing more until |x| drops below 0.75 and re-arms.
   /// </summary>
   void OculusCheckThumb() {
      Vector2 thumbpad = Vector2.zero;
      switch (Hand) {
         case VrHand.Left:
            thumbpad = OVRInput.Get(OVRInput.RawAxis2D.LThumbstick, OVRInput.Controller.Active);
            break;

         case VrHand.Right:
            thumbpad = OVRInput.Get(OVRInput.RawAxis2D.RThumbstick, OVRInput.Controller.Active);
            break;
      }

      if (havePressedThumb) {
         if (thumbPressThreshold > Mathf.Abs(thumbpad.x)) {
            havePressedThumb = false;
         }
      }
      else {
         if (-thumbPressThreshold > thumbpad.x) {
            havePressedThumb = true;
            flipDirection = VrHand.Left;
         }
         else if (thumbPressThreshold < thumbpad.x) {
            havePressedThumb = true;
            flipDirection = VrHand.Right;
         }
      }
   }

   /// <summary>
   /// The stick's Vector2 becomes (x, y, 0), whereas OpenVrGetThumbpad places the pad's y in z.
   /// </summary>
   Vector3 OculusGetThumbpad() {
      switch (Hand) {
         case VrHand.Left:
            return OVRInput.Get(OVRInput.RawAxis2D.LThumbstick, OVRInput.Controller.Active);

         case VrHand.Right:
            return OVRInput.Get(OVRInput.RawAxis2D.RThumbstick, OVRInput.Controller.Active);
      }
      return Vector2.zero;
   }

   /// <summary>
   /// Taking the larger axis matches the press rule, which accepts either the grip or the index
   /// trigger.
   /// </summary>
   float OculusGetTrigger() {
      switch (Hand) {
         case VrHand.Left:
            float trgL = OVRInput.Get(OVRInput.RawAxis1D.LIndexTrigger, OVRInput.Controller.Active);
            float grpL = OVRInput.Get(OVRInput.RawAxis1D.LHandTrigger, OVRInput.Controller.Active);
            return Mathf.Max(trgL, grpL);

         case VrHand.Right:
            float trgR = OVRInput.Get(OVRInput.RawAxis1D.RIndexTrigger, OVRInput.Controller.Active);
            float grpR = OVRInput.Get(OVRInput.RawAxis1D.RHandTrigger, OVRInput.Controller.Active);
            return Mathf.Max(trgR, grpR);
      }
      return 0f;
   }

   /// <summary>
   /// Unlike the flip check, re-arming needs |x| below 0.1. With a threshold of 0.75, x = 0.9
   /// rotates the carousel once with isLeft false, and no further rotation happens until the stick
   /// nearly centres.
   /// </summary>
   void OculusTrackpadLvlSel() {
      Vector2 thumbpad = Vector2.zero;
      switch (Hand) {
         case VrHand.Left:
            thumbpad = OVRInput.Get(OVRInput.RawAxis2D.LThumbstick, OVRInput.Controller.Active);
            break;

         case VrHand.Right:
            thumbpad = OVRInput.Get(OVRInput.RawAxis2D.RThumbstick, OVRInput.Controller.Active);
            break;
      }

      bool isLeft = false;
      bool isPress = false;
      if (didTrackpadMove) {
         if (0.1f > Mathf.Abs(thumbpad.x)) {
            didTrackpadMove = false;
         }
      }
      else {
         if (lvlSelCarouselThresh < Mathf.Abs(thumbpad.x)) {
            isPress = true;
            isLeft = (0f > thumbpad.x);
         }
      }

      if (isPress) {
         didTrackpadMove = true;
         if (null == lvlSelCarousel) {
            lvlSelCarousel = FindObjectOfType<LevelSelectCarousel>();
         }
         lvlSelCarousel.UiButtonCarouselRotation(isLeft);
      }
   }

   /// <summary>
   /// Frequency is fixed at 1 and amplitude is intensity times oculusVibrationFactor, sent to this
   /// hand's Touch controller.
   /// </summary>
   void OculusSetVibration(float intensity) {
      if (IsIdle) {
         return;
      }
      switch (Hand) {
         case VrHand.Left:
            OVRInput.SetControllerVibration(1f, oculusVibrationFactor * intensity, OVRInput.Controller.LTouch);
            break;

         case VrHand.Right:
            OVRInput.SetControllerVibration(1f, oculusVibrationFactor * intensity, OVRInput.Controller.RTouch);
            break;
      }
   }
   #endregion


   #region SteamVR-specific methods

   /// <summary>
   /// Keeps the simple model and destroys the Oculus root.
   /// </summary>
   void OpenVrSetup() {
      xfmSimpleRoot.gameObject.SetActive(true);
      Destroy(xfmOculusRoot.gameObject);
   }

   void OpenVrUpdateWandXfm() {
      Vector3 pos = Vector3.zero;
      // Left uses the LeftHand node; any other hand value uses RightHand.
      pos = UnityEngine.XR.InputTracking.GetLocalPosition(Hand == VrHand.Left ?
         UnityEngine.XR.XRNode.LeftHand : UnityEngine.XR.XRNode.RightHand);
      transform.position = pos;

      Quaternion rot = Quaternion.identity;
      rot = UnityEngine.XR.InputTracking.GetLocalRotation(Hand == VrHand.Left ?
         UnityEngine.XR.XRNode.LeftHand : UnityEngine.XR.XRNode.RightHand);

      transform.localRotation = rot;
   }

   /// <summary>
   /// Same latch as the Oculus version, but with the single named trigger axis.
   /// </summary>
   void OpenVrCheckTriggerPressed() {
      if (isTriggerPressed) {
         return;
      }

      float a = Input.GetAxis(strTrigger);
      if (triggerPressThreshold < a) {
         havePressedTrigger = true;
         isTriggerPressed = true;
      }
   }

   void OpenVrCheckTriggerReleased() {
      if (isTriggerPressed) {
         float a = Input.GetAxis(strTrigger);
         if (triggerPressThreshold > a) {
            haveReleasedTrigger = true;
            isTriggerPressed = false;
         }
      }
   }

   bool OpenVrFaceButtonWasPressed() {
      return Input.GetButtonDown(strThumbPress);
   }

   bool OpenVrPauseWasPressed() {
      return Input.GetButtonDown(strPause);
   }

   /// <summary>
   /// Always true, so after the first poll wakes it, an OpenVR wand never goes idle through
   /// polling.
   /// </summary>
   bool OpenVrCheckActive() {
      return
         true;
   }

   void OpenVrCheckThumb() {
      if (Input.GetButtonDown(strThumbPress)) {
         havePressedThumb = true;
         // The pad click carries no direction here, so the flip side is chosen at random, roughly
         // half and half.
         flipDirection = Random.value > 0.5f ? VrHand.Left : VrHand.Right;
      }
   }

   Vector3 OpenVrGetThumbpad() {
      return new Vector3(
         Input.GetAxis(strThumbX),
         0f,
         Input.GetAxis(strThumbY)
      );
   }

   float OpenVrGetTrigger() {
      return Input.GetAxis(strTrigger);
   }

   /// <summary>
   /// Each pad click rotates the carousel once with isLeft false.
   /// </summary>
   void OpenVrTrackpadLvlSel() {
      if (Input.GetButtonDown(strThumbPress)) {
         if (null == lvlSelCarousel) {
            lvlSelCarousel = FindObjectOfType<LevelSelectCarousel>();
         }
         lvlSelCarousel.UiButtonCarouselRotation(false);
      }
   }

   void OpenVrSetVibration(float intensity) {
      if (IsIdle) {
         return;
      }
   }
   #endregion

   #endregion

   #region IVrWandImpl
   /// <summary>
   /// Must be called for Start to continue past its wait loop. It also forwards the hand to any
   /// ViveSwipeDetector and picks the Input Manager names, using the -WMR set when the manager
   /// reports PossiblyWMR.
   /// </summary>
   public void SetHand(VrHand h) {
      Hand = h;

      ViveSwipeDetector vsd = GetComponent<ViveSwipeDetector>();
      if (vsd) {
         vsd.SetHand(Hand);
      }

      if (vrManager.PossiblyWMR) {
         strTrigger = Hand == VrHand.Left ? "GnogVrTriggerL-WMR" : "GnogVrTriggerR-WMR";
         strThumbPress = Hand == VrHand.Left ? "GnogVrThumbPressL-WMR" : "GnogVrThumbPressR-WMR";
         strPause = Hand == VrHand.Left ? "GnogVrPauseL-WMR" : "GnogVrPauseR-WMR";
         strThumbX = Hand == VrHand.Left ? "GnogVrThumbpadLX-WMR" : "GnogVrThumbpadRX-WMR";
         strThumbY = Hand == VrHand.Left ? "GnogVrThumbpadLY-WMR" : "GnogVrThumbpadRY-WMR";
      }
      else {
         strTrigger = Hand == VrHand.Left ? "GnogVrTriggerL" : "GnogVrTriggerR";
         strThumbPress = Hand == VrHand.Left ? "GnogVrThumbPressL" : "GnogVrThumbPressR";
         strPause = Hand == VrHand.Left ? "GnogVrPauseL" : "GnogVrPauseR";
         strThumbX = Hand == VrHand.Left ? "GnogVrThumbpadLX" : "GnogVrThumbpadRX";
         strThumbY = Hand == VrHand.Left ? "GnogVrThumbpadLY" : "GnogVrThumbpadRY";
      }
   }

   /// <summary>
   /// True only in the frame the trigger latched a press.
   /// </summary>
   public bool ActionButtonWasPressed() {
      return havePressedTrigger;
   }

   /// <summary>
   /// True only in the frame the latched trigger was released.
   /// </summary>
   public bool ActionButtonWasReleased() {
      return haveReleasedTrigger;
   }

   public bool FaceButtonWasPressed() {
      return d_FaceButtonPressed();
   }

   public bool PauseWasPressed() {
      return d_PausePressed();
   }

   public bool IsActive() {
      return d_IsActive();
   }

   public Vector3 GetThumbpad() {
      return d_Thumbpad();
   }

   public float GetTrigger() {
      return d_Trigger();
   }
   #endregion

   #region Idle polling implementation

   /// <summary>
   /// Loops until the coroutine is stopped. Idle plus activity calls GoActive. Active with no
   /// activity starts the stillness timer. During stillness, activity cancels the timer, and
   /// staying still past immobileTimeBeforeIdle calls GoIdle.
   /// </summary>
   IEnumerator DoPollForIdle() {
      bool checking = true;
      activeThisFrame = false;
      while (checking) {
         #region Get actvity state
         activeThisFrame = IsActive();
         #endregion

         #region Update state
         if (IsIdle) {
            if (activeThisFrame) {
               GoActive();
            }
         }
         else if (isNotMoving) {
            if (activeThisFrame) {
               isNotMoving = false;
            }
            else if (Time.time - timeBecameIdle > immobileTimeBeforeIdle) {
               GoIdle();
            }
         }
         else if (!activeThisFrame) {
            isNotMoving = true;
            timeBecameIdle = Time.time;
         }
         #endregion

         prevTrackedPosition = transform.position;
         yield return new WaitForSeconds(checkIdleInterval);
      }
      yield break;
   }

   /// <summary>
   /// Disables controls with the disappear animation but leaves controlsWanted alone, so waking
   /// restores whatever was last requested.
   /// </summary>
   void GoIdle() {
      DisableThisControl();
      IsIdle = true;
      if (null == animComp) {
         animComp = GetComponent<Animator>();
      }
      if (null == animComp) {
         Debug.LogError("[GNOG] On Idle, VR wand cannot find Animator component.");
      }
      else {
         animComp.SetBool(ANIM_BOOL_IDLE, true);
      }
   }

   /// <summary>
   /// Clears idle first so the enable and disable messages that follow act immediately. It then
   /// enables with the appear animation, or disables silently when the last message asked for the
   /// controls to be off.
   /// </summary>
   void GoActive() {
      IsIdle = false;
      if (controlsWanted) {
         EnableThisControl();
      }
      else {
         DisableThisControl(false);
      }
      if (null == animComp) {
         animComp = GetComponent<Animator>();
      }
      if (null == animComp) {
         Debug.LogError("[GNOG] On Active, VR wand cannot find Animator component.");
      }
      else {
         animComp.SetBool(ANIM_BOOL_IDLE, false);
      }
   }

   #endregion
}
