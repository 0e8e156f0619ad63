/*
 * The single on-screen cursor. Each input controller puts the cursor in its own mode with SetMode
 * and feeds PlayerInput in that mode's terms: Discrete (mouse) and Touch give pixel positions,
 * Continuous (stick) gives a velocity, Pointer (aimed wand) gives a world point and Tactile (touching
 * wand) gives the wand's world position. The cursor eases its screen position toward the input
 * (smoothTime, flowMomentum), finds the Interactive collider under it with a ray from the main
 * camera, and pushes EvtHoverWidget (the Widgets on that collider object) and EvtUnhoverWidget as
 * that changes. The action button grabs the hovered object (EvtGrabbedWidget with the object) until
 * it is released (EvtReleasedWidget). While grabbing, the cursor holds still on the grabbed object.
 */
using System.Collections.Generic;
using UnityEngine;

public class CursorControls : MonoBehaviour
{
    public enum InputMode
    {
        Unknown,
        Continuous,
        Discrete,
        Pointer,
        Tactile,
        Touch
    }

    // Seconds to close the gap to the input; 0 puts the cursor straight on it.
    public float smoothTime = 0.05f;
    // Share of last frame's motion that carries over into this frame's.
    public float flowMomentum = 0.2f;
    // Screen heights per second for a stick input of length 1.
    public float continuousSpeed = 3.0f;
    // Distance from the camera used when the cursor has no depth of its own yet.
    public float cursorDepth = 10.0f;
    public float hoverDistance = 1000.0f;
    public LayerMask hoverLayers = ~0;

    InputMode mode = InputMode.Unknown;
    Vector3 playerInput;
    Vector2 targetPos = new Vector2(0.5f, 0.5f);
    Vector2 screenPos = new Vector2(0.5f, 0.5f);
    Vector2 flow = Vector2.zero;
    Vector3 worldPoint;
    bool haveWorldPoint;

    GameObject hoveredObject;
    GameObject activeObject;
    bool grabbing;
    bool controlsEnabled = true;
    bool announced;

    #region Properties
    public InputMode Mode
    {
        get { return mode; }
    }

    public ControlType ControlType
    {
        get
        {
            switch (mode)
            {
                case InputMode.Continuous:
                    return ControlType.Gamepad;
                case InputMode.Pointer:
                case InputMode.Tactile:
                    return ControlType.VrWand;
                case InputMode.Touch:
                    return ControlType.Touch;
                default:
                    return ControlType.Mouse;
            }
        }
    }

    /// <summary>
    /// The latest input, read in the current mode's terms. It is ignored while grabbing or in
    /// Unknown mode.
    /// </summary>
    public Vector3 PlayerInput
    {
        get { return playerInput; }
        set
        {
            playerInput = value;
            if (grabbing)
            {
                return;
            }
            switch (mode)
            {
                case InputMode.Discrete:
                case InputMode.Touch:
                    targetPos = new Vector2(Mathf.Clamp01(value.x / Screen.width), Mathf.Clamp01(value.y / Screen.height));
                    break;

                case InputMode.Continuous:
                    // x is scaled by the aspect so both axes move at the same pixel speed.
                    float step = continuousSpeed * Time.deltaTime;
                    targetPos.x = Mathf.Clamp01(targetPos.x + value.x * step * Screen.height / Screen.width);
                    targetPos.y = Mathf.Clamp01(targetPos.y + value.y * step);
                    break;

                case InputMode.Pointer:
                case InputMode.Tactile:
                    worldPoint = value;
                    haveWorldPoint = true;
                    Camera cam = Camera.main;
                    if (cam)
                    {
                        Vector3 vp = cam.WorldToViewportPoint(value);
                        targetPos = new Vector2(vp.x, vp.y);
                    }
                    break;

                default:
                    return;
            }
            // Without smoothing the cursor sits on the input at once, so a press in the same frame
            // finds what is under it.
            if (0f >= smoothTime)
            {
                screenPos = targetPos;
                flow = Vector2.zero;
            }
        }
    }

    /// <summary>
    /// Viewport position, 0..1 on both axes.
    /// </summary>
    public Vector2 ScreenPos
    {
        get { return screenPos; }
    }

    public GameObject HoveredObject
    {
        get { return hoveredObject; }
    }

    public bool Grabbing
    {
        get { return grabbing; }
    }

    public bool ControlsEnabled
    {
        get { return controlsEnabled; }
    }
    #endregion

    #region Public methods
    public void SetMode(InputMode newMode)
    {
        if (newMode == mode)
        {
            return;
        }
        mode = newMode;
        // A new mode starts from where the cursor is, without the old mode's motion.
        targetPos = screenPos;
        flow = Vector2.zero;
        haveWorldPoint = false;
    }

    /// <summary>
    /// Screen position centred on 0, -0.5..0.5 on both axes (the same terms as ForceScreenPosition).
    /// </summary>
    public Vector2 GetScreenPosition()
    {
        return new Vector2(screenPos.x - 0.5f, screenPos.y - 0.5f);
    }

    /// <summary>
    /// Puts the cursor at once at pos, given centred on 0 (-0.5..0.5 on both axes).
    /// </summary>
    public void ForceScreenPosition(Vector3 pos)
    {
        targetPos = screenPos = new Vector2(Mathf.Clamp01(pos.x + 0.5f), Mathf.Clamp01(pos.y + 0.5f));
        flow = Vector2.zero;
        haveWorldPoint = false;
        if (controlsEnabled && !grabbing)
        {
            UpdateHover();
        }
    }

    /// <summary>
    /// The grabbed object, or null when nothing is grabbed.
    /// </summary>
    public GameObject GetActiveObject()
    {
        return activeObject;
    }

    /// <summary>
    /// Grabs the object under the cursor, if any. Nothing happens while controls are off or another
    /// input holds the InputMutex.
    /// </summary>
    public void PressActionButton()
    {
        if (!controlsEnabled || !InputMutex.Any || grabbing)
        {
            return;
        }
        UpdateHover();
        if (null == hoveredObject)
        {
            return;
        }
        grabbing = true;
        activeObject = hoveredObject;
        EventManager.Push(Events.EvtGrabbedWidget.ToString(), (System.Object)activeObject);
    }

    public void ReleaseActionButton()
    {
        ReleaseGrab();
    }

    /// <summary>
    /// Drops a grab that a widget ends by itself (a tap), while the button may still be held; the
    /// next grab needs a new press.
    /// </summary>
    public void ForceTapRelease()
    {
        ReleaseGrab();
    }
    #endregion

    #region Events
    void MsgControlsEnabled()
    {
        controlsEnabled = true;
    }

    void MsgControlsDisabled(bool recentre)
    {
        controlsEnabled = false;
        ReleaseGrab();
        if (null != hoveredObject)
        {
            hoveredObject = null;
            gameObject.SendMessage("MsgStopHovering", null, SendMessageOptions.DontRequireReceiver);
            EventManager.Push(Events.EvtUnhoverWidget.ToString(), false);
        }
        if (recentre)
        {
            targetPos = screenPos = new Vector2(0.5f, 0.5f);
            flow = Vector2.zero;
            haveWorldPoint = false;
        }
    }

    /// <summary>
    /// A release pushed from elsewhere also ends this cursor's grab.
    /// </summary>
    void MsgReleasedWidget()
    {
        grabbing = false;
        activeObject = null;
    }
    #endregion

    void ReleaseGrab()
    {
        if (!grabbing)
        {
            return;
        }
        // State is cleared before the push, so a receiver that releases again finds nothing held.
        grabbing = false;
        activeObject = null;
        EventManager.Push(Events.EvtReleasedWidget.ToString(), null);
    }

    void UpdateHover()
    {
        GameObject found = FindHoveredObject();
        if (found == hoveredObject)
        {
            return;
        }
        if (null != hoveredObject)
        {
            hoveredObject = null;
            gameObject.SendMessage("MsgStopHovering", null, SendMessageOptions.DontRequireReceiver);
            EventManager.Push(Events.EvtUnhoverWidget.ToString(), true);
        }
        if (null != found)
        {
            hoveredObject = found;
            gameObject.SendMessage("MsgStartHovering", found, SendMessageOptions.DontRequireReceiver);
            EventManager.Push(Events.EvtHoverWidget.ToString(), (System.Object)WidgetsOn(found));
        }
    }

    GameObject FindHoveredObject()
    {
        if (InputMode.Tactile == mode)
        {
            return FindTouchedObject();
        }

        Camera cam = Camera.main;
        if (!cam)
        {
            return null;
        }
        Ray ray = cam.ScreenPointToRay(new Vector3(screenPos.x * Screen.width, screenPos.y * Screen.height, 0f));
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, hoverDistance, hoverLayers) &&
            hit.collider.gameObject.CompareTag(GlobalStrings.TAG_INTERACTIVE))
        {
            return hit.collider.gameObject;
        }
        return null;
    }

    /// <summary>
    /// A touching wand hovers what it touches: the Interactive object tracked by the wand that fed
    /// the latest input.
    /// </summary>
    GameObject FindTouchedObject()
    {
        if (!haveWorldPoint)
        {
            return null;
        }
        TactileVrControls nearest = null;
        float nearestSq = float.MaxValue;
        foreach (TactileVrControls wand in FindObjectsOfType<TactileVrControls>())
        {
            float sq = (wand.transform.position - worldPoint).sqrMagnitude;
            if (sq < nearestSq)
            {
                nearestSq = sq;
                nearest = wand;
            }
        }
        if (nearest && nearest.TrackedObject && nearest.TrackedObject.CompareTag(GlobalStrings.TAG_INTERACTIVE))
        {
            return nearest.TrackedObject;
        }
        return null;
    }

    static List<Widget> WidgetsOn(GameObject obj)
    {
        List<Widget> list = new List<Widget>();
        foreach (Widget w in FindObjectsOfType<Widget>())
        {
            GameObject colliderObj = w.colliderObject ? w.colliderObject : w.gameObject;
            if (colliderObj == obj)
            {
                list.Add(w);
            }
        }
        return list;
    }

    void MoveCursor()
    {
        float t = (0f >= smoothTime) ? 1f : Mathf.Clamp01(Time.deltaTime / smoothTime);
        float momentum = Mathf.Clamp(flowMomentum, 0f, 0.95f);
        Vector2 step = (targetPos - screenPos) * t;
        flow = step * (1f - momentum) + flow * momentum;
        screenPos = new Vector2(Mathf.Clamp01(screenPos.x + flow.x), Mathf.Clamp01(screenPos.y + flow.y));

        if (haveWorldPoint)
        {
            transform.position = worldPoint;
            return;
        }
        Camera cam = Camera.main;
        if (cam)
        {
            // The cursor keeps its distance in front of the camera.
            float depth = Vector3.Dot(transform.position - cam.transform.position, cam.transform.forward);
            if (depth <= cam.nearClipPlane)
            {
                depth = cursorDepth;
            }
            transform.position = cam.ViewportToWorldPoint(new Vector3(screenPos.x, screenPos.y, depth));
        }
    }

    void Awake()
    {
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsEnabled);
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsDisabled);
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
    }

    void Start()
    {
        // The ray must not stop on the cursor itself.
        if (0 != gameObject.layer)
        {
            hoverLayers = hoverLayers & ~(1 << gameObject.layer);
        }
        announced = true;
        EventManager.Push(Events.EvtCursorSpawned.ToString(), null);
    }

    void Update()
    {
        if (!grabbing)
        {
            MoveCursor();
            if (controlsEnabled)
            {
                UpdateHover();
            }
        }
    }

    void OnDestroy()
    {
        if (announced)
        {
            EventManager.Push(Events.EvtCursorDestroyed.ToString(), null);
        }
    }
}
