/*
 * Drives a buoy that can be dragged up and down between bottom and top markers, with its position
 * kept as a 0..1 fraction, rawPos, lerped between botXfm and topXfm. While grabbed, the input mode
 * reported by CursorControls moves rawPos, and the shown buoy eases toward it through fuzzyPos.
 * Otherwise the gravity term moves it, or it is held at the water level. Each frame rawPos is
 * compared with the mid marker's fraction to set onTarget, which InPosition reports. Grab must run
 * before UpdateGrabbed, since it finds the cursor and wand and seeds the last-position fields.
 */
using UnityEngine;
using InControl;
using Gnog;

public class SubBuoy : MonoBehaviour
{

    [SerializeField]
    GameObject affordanceObj;
    [SerializeField]
    Transform buoyXfm;
    [SerializeField]
    Transform[] componentParts;

    [SerializeField]
    SubWaterController waterController;

    [SerializeField] Transform botXfm;
    [SerializeField] Transform midXfm;
    [SerializeField] Transform topXfm;

    /// <summary>
    /// Fraction of the bottom-to-top distance at which the mid marker lies; computed once in Awake.
    /// </summary>
    float midPoint;

    public Interpolator onTargetInterpolator;
    [SerializeField]
    string grabAudioTag;

    [SerializeField]
    float waterOffset = -0.1f;

    bool onTarget;
    [SerializeField]
    float dragMult = 0.1f;
    [SerializeField]
    float mouseMult = 1f;
    [SerializeField]
    float eyeGazeExtraMouseMult = 1f;
    [SerializeField]
    float touchMult = 1f;
    [SerializeField]
    float vrMult = 1f;
    [SerializeField]
    float tactileMult = 1f;
    [SerializeField]
    float gravity = 1.1f;

    [SerializeField]
    float midBuffer = 0.05f;

    bool grabbed;

    float rawPos;
    float fuzzyPos;
    /// <summary>
    /// Per-frame step added to rawPos while idle; cleared on release and when the water level is
    /// hit.
    /// </summary>
    float speed;

    Vector3 hierarchyScale;

    CursorControls cursor;
    /// <summary>
    /// Converts touch movement in pixels into a fraction of screen width.
    /// </summary>
    float touchScreenFactor;
    Vector3 lastPosition;
    GenericVrWandControls vrWandControls;
    bool isTactileVrWand;
    /// <summary>
    /// Last wand forward direction in pointer mode, or last wand position for the tactile wand; the
    /// change from it drives dragging.
    /// </summary>
    Vector3 lastVrDir;

    public float dragLerp=0.1f;
    float prevy;
    void MsgGrabbedWidget(GameObject obj)
    {
        if (obj == affordanceObj)
        {
            Grab();
        }
    }

    void MsgReleasedWidget()
    {
        if (grabbed)
        {
            Release();
        }
    }

    void Grab()
    {
        grabbed = true;
        if (0f > rawPos)
        {
            rawPos = 0f;
        }

        // Hack
        if (null == cursor){

        cursor = FindObjectOfType<CursorControls>();
        }

        if (Utility.GetVrEnabled())
        {
            // Takes the first wand that is either an active tracked remote or a tactile wand
            // already tracking this buoy's affordance, and records which kind it is.
            var vrWandControlsArray = FindObjectsOfType<GenericVrWandControls>();
            if (0 < vrWandControlsArray.Length)
            {
                // Search through for the active one
                foreach (var vrWand in vrWandControlsArray)
                {
                    var trackedRemote = vrWand.GetComponent<OVRTrackedRemote>();
                    var tactileVrControls = vrWand.GetComponent<TactileVrControls>();
                    if (trackedRemote && trackedRemote.isActive)
                    {
                        vrWandControls = vrWand;
                        isTactileVrWand = false;
                        break;
                    }
                    else if (tactileVrControls && tactileVrControls.TrackedObject == affordanceObj)
                    {
                        vrWandControls = vrWand;
                        isTactileVrWand = true;
                        break;
                    }
                }
            }

            // Seeds lastVrDir in the form UpdateGrabbed reads for this mode, so the first grabbed
            // frame sees no jump.
            if (null == vrWandControls)
            {
                // No wand holds this buoy, so there is no wand direction to start from.
            }
            else if (cursor.Mode == CursorControls.InputMode.Pointer)
            {
                lastVrDir = vrWandControls.transform.forward;
                
            }
            else
            {
                // Only tracks the vertical for the tactile wand
                lastVrDir = vrWandControls.transform.position;
            }
            
        }
        // Starting fuzzyPos at rawPos keeps the shown buoy from jumping when the grab begins. The
        // mouse fields likewise give zero movement on the first frame.
        fuzzyPos = rawPos;
        // On a 1920-pixel-wide screen, a 96-pixel touch drag with touchMult 1 moves rawPos by
        // 0.05.
        touchScreenFactor = 1f / Screen.width;
        lastPosition = Input.mousePosition;
        prevy = Input.mousePosition.y;
    }

    void Release()
    {
        grabbed = false;

         // A tactile wand is tied to this grab, so it is forgotten on release.
         if (isTactileVrWand)
        {
            vrWandControls = null;
        }

        speed = 0f;

    }

    void UpdateIdle()
    {
        // The water level is the controller's lerpAmount shifted by waterOffset, e.g. 0.6 - 0.1 =
        // 0.5.
        float waterLevel =waterController.lerpAmount + waterOffset;
        if (rawPos > waterLevel)
        {

            // Gravity scaled by frame time pulls speed down, and speed is added to rawPos. If that
            // carries rawPos below the water level, it is pinned there and speed is cleared.
            speed -= gravity * Time.deltaTime;
            rawPos += speed;

            if (rawPos < waterLevel)
            {
                rawPos = waterLevel;
                speed = 0;
            }
        }
        else if (rawPos < waterLevel)
        {
            rawPos = waterLevel;
        }




    }

    void UpdateGrabbed()
    {
        float frameMovement = 0f;

        switch (cursor.Mode)
        {

            case (CursorControls.InputMode.Continuous):

                // Stick deflection is used as a per-frame step, so 1.0 with dragMult 0.1 moves a
                // tenth of the full range each frame.
                frameMovement = InputManager.ActiveDevice.LeftStickY.Value * dragMult;


                break;
            case (CursorControls.InputMode.Discrete):

                var mousey = Input.mousePosition.y;
                frameMovement = (mousey - prevy) * mouseMult;
                prevy = mousey;

                break;
            case (CursorControls.InputMode.Touch):

                frameMovement = (Input.mousePosition.y - lastPosition.y) * touchMult * touchScreenFactor;

                break;
            case CursorControls.InputMode.Pointer:

                        // Get the change in rotation since the last frame and factor
                        if (null == vrWandControls) break;
                        Vector3 vrDir = vrWandControls.transform.forward;
                        // The sign flip makes raising the wand's aim raise the buoy; only the
                        // vertical part of the direction change counts.
                        Vector3 vrDirDiff = lastVrDir - vrDir;

                        // Only using the vertical element for slider
                        var vrFrameMovement = -(vrDirDiff).y ;
                        frameMovement = vrFrameMovement * vrMult;
                        lastVrDir = vrDir;

                    break;
                    

            case CursorControls.InputMode.Tactile:
             if (null == vrWandControls) break;
             Vector3 vrPos = vrWandControls.transform.position;
                        // For the tactile wand, vertical hand movement in world units moves the
                        // buoy directly.
                        Vector3 vrPosDiff = vrPos - lastVrDir;
                        var vrFrameMovement1 = vrPosDiff.y;
                        frameMovement = vrFrameMovement1 * tactileMult;
                        lastVrDir = vrPos;

                        break;
            
            default:

                break;
        }

        rawPos += frameMovement;
        // While held, the buoy cannot go below the controller's lerpAmount or past the top marker.
        rawPos = Mathf.Clamp(rawPos, waterController.lerpAmount, 1f);

    }

    void ReachTarget()
    {

        onTarget = true;
        // With strength 1, LowPass reaches the target value in a single step.
        onTargetInterpolator.GoTo(new SmoothingData(1f, 1f), Smoothing.LowPass);

    }

    void LeaveTarget()
    {
        onTarget = false;
        onTargetInterpolator.GoTo(new SmoothingData(0f, 1f), Smoothing.LowPass);

    }

    // Public

    public bool InPosition()
    {
        return onTarget;
    }

    #region MonoBehaviour implementation
    void Awake()
    {

        // Reparenting the parts under buoyXfm makes them follow the buoy when its position is set.
        foreach (Transform part in componentParts)
        {

            part.parent = buoyXfm;
        }

        fuzzyPos = rawPos = 0f;

        // With markers in a line at heights 0, 0.8 and 2, midPoint is 0.8 / 2 = 0.4.
        midPoint = (midXfm.position - botXfm.position).magnitude / (topXfm.position - botXfm.position).magnitude;


        // Registers this object for the grabbed and released widget events answered by
        // MsgGrabbedWidget and MsgReleasedWidget.
        Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
        Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);

    }

    void Start()
    {
        if (Utility.IsStandalone())
        {
            var stand = FindObjectOfType<StandaloneMeta>();
            if (stand && stand.EyeGazeEnabled)
            {
                // The extra mouse factor applies only in standalone builds with eye gaze enabled,
                // and only once.
                mouseMult *= eyeGazeExtraMouseMult;
            }
        }
    }

    void Update()
    {
        // If we are currently grabbed, respond to grabbing and hovering
        // Otherwise, behave normally
        if (grabbed)
        {
                UpdateGrabbed();

                // With dragLerp 0.1, the shown buoy covers 10% of its remaining gap to rawPos each
                // frame.
                fuzzyPos = Mathf.Lerp(fuzzyPos, rawPos, dragLerp);
                buoyXfm.position = Vector3.Lerp(botXfm.position, topXfm.position, fuzzyPos);

        }
        else
        {
            UpdateIdle();
            buoyXfm.position = Vector3.Lerp(botXfm.position, topXfm.position, rawPos);
        }

        // The test uses rawPos, not the eased display. With midPoint 0.4 and midBuffer 0.05, the
        // buoy is on target for rawPos between 0.35 and 0.45. At exactly 0.05 away it neither
        // enters nor leaves.
        if (onTarget)
        {
            if (midBuffer < Mathf.Abs(rawPos - midPoint))
            {
                LeaveTarget();
            }
        }
        else
        {
            if (midBuffer > Mathf.Abs(rawPos - midPoint))
            {
                ReachTarget();
            }
        }
        
        // Recorded every frame, grabbed or not, so touch movement is always measured from the
        // previous frame.
        lastPosition = Input.mousePosition;
    }
    #endregion

}
