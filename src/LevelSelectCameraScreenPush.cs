/*
 * Scrolls a level-select view sideways while the cursor sits in a band near the left or right edge
 * of the screen. Each frame it reads the cursor's screen position, nudges a target point and
 * clamps it. It then eases the moved transform toward the negated target.
 */
using UnityEngine;

public class LevelSelectCameraScreenPush : MonoBehaviour
{
    public Transform xfmToMove;
    public float minX;
    public float maxX;
    public float minY;
    public float maxY;
    public float xwiggle = 5;
    public float ywiggle = 2.5f;
    public float sidebarPercentage = 0.1f;
    public float sidebarSpeed = 1;
    public float moveLerp = 0.1f;
    public Transform xfmBasePosition;
    public CursorControls cursorControls;

    private float sidebarSize;
    private Vector3 targetPos;


    void MsgGnogLevelStarts()
    {
        if (null == cursorControls)
        {
            cursorControls = FindObjectOfType<CursorControls>();
        }
    }

    /// <summary>
    /// Resets the scroll target so the moved object holds its current position.
    /// </summary>
    public void SetTargetPos()
    {
        // targetPos holds the negation of the wanted position, because Update moves toward
        // -targetPos.
        targetPos = -xfmToMove.position;
    }

    void Awake()
    {
        if (!xfmToMove)
        {
            xfmToMove = transform;
        }

        // add send message components
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGnogLevelStarts);
    }

	void OnEnable ()
    {
        cursorControls = FindObjectOfType<CursorControls>();
        targetPos = transform.parent.position;
    }

    void Update()
    {
        if (null == cursorControls)
        {
            cursorControls = FindObjectOfType<CursorControls>();
            return;
        }

        Vector2 posScreen = cursorControls.GetScreenPosition();
        // A NaN x means no position is available this frame, so the view is left as it is.
        if (float.IsNaN(posScreen.x))
            return;

        // check for the sidebar
        bool doLerp = false;
        // The edges sit at ±(0.25 − sidebarPercentage/2). With 0.1 that is ±0.2, so an x below
        // −0.2 or above 0.2 scrolls.
        if (-0.25f + sidebarPercentage * 0.5f > posScreen.x)
        {
            targetPos -= sidebarSpeed * Time.deltaTime * Vector3.right;
            doLerp = true;
        }
        else if (0.25f - sidebarPercentage * 0.5f < posScreen.x)
        {
            targetPos += sidebarSpeed * Time.deltaTime * Vector3.right;
            doLerp = true;
        }

        if (doLerp)
        {
            // Clamping runs only while scrolling, so a target set elsewhere outside the range is
            // kept until the cursor next reaches an edge.
            targetPos.x = Mathf.Clamp(targetPos.x, minX, maxX);
            targetPos.y = Mathf.Clamp(targetPos.y, minY, maxY);
        }
        // With moveLerp at 0.1, the transform covers a tenth of the remaining gap each frame.
        xfmToMove.position = Vector3.Lerp(xfmToMove.position, -targetPos, moveLerp);
    }
}
