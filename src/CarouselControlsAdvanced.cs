/*
 * A carousel of evenly spaced positions turning about its local up axis. Cycle turns it one
 * position left or right, ignored while it is already turning; DoSpecialAnimation plays a
 * CarouselAnimation, interrupting any turn. Rotating is true until the turn has ended. Each turn
 * that notifies pushes EvtCarouselStopsRotating with a CarouselCycleInfo when it ends. With
 * doIntroAnim set before Start, introAnimation plays once at start.
 */
using System.Collections;
using UnityEngine;

public class CarouselControlsAdvanced : MonoBehaviour
{
    /// <summary>
    /// Defaults to this object's transform.
    /// </summary>
    public Transform xfmCarousel;
    public int positions = 4;
    public float cycleTime = 1.0f;
    public bool doIntroAnim = false;
    public CarouselAnimation introAnimation;

    private int currentPosition = 0;
    private float currentAngle = 0.0f;
    private float targetAngle = 0.0f;
    private Quaternion baseRotation;
    private Coroutine turn;

    public bool Rotating { get; private set; }

    public void Cycle(bool left)
    {
        if (Rotating)
        {
            return;
        }
        StartTurn(left ? 1 : -1, cycleTime, true);
    }

    public void DoSpecialAnimation(CarouselAnimation anim, bool notify)
    {
        if (null == anim)
        {
            return;
        }
        int steps = (CarouselAnimation.CauseType.Left == anim.cause) ? anim.steps : -anim.steps;
        StartTurn(steps, anim.duration, notify);
    }

    private void StartTurn(int steps, float duration, bool notify)
    {
        if (null != turn)
        {
            StopCoroutine(turn);
        }
        Rotating = true;
        turn = StartCoroutine(DoTurn(steps, duration, notify));
    }

    private IEnumerator DoTurn(int steps, float duration, bool notify)
    {
        currentPosition = ((currentPosition + steps) % positions + positions) % positions;

        // An interrupted turn starts from wherever the carousel stands now, and its target still
        // counts, so the positions stay in step.
        float fromAngle = currentAngle;
        targetAngle += steps * 360.0f / positions;

        float startTime = Time.time;
        float along = 0.0f;
        while (along < 1.0f)
        {
            along = (0 < duration) ? Mathf.Clamp01((Time.time - startTime) / duration) : 1.0f;
            SetAngle(Mathf.Lerp(fromAngle, targetAngle, Mathf.SmoothStep(0.0f, 1.0f, along)));
            if (along < 1.0f)
            {
                yield return null;
            }
        }

        turn = null;
        Rotating = false;
        if (notify)
        {
            CarouselCycleInfo info = new CarouselCycleInfo();
            info.position = currentPosition;
            EventManager.Push(Events.EvtCarouselStopsRotating.ToString(), info);
        }
    }

    private void SetAngle(float angle)
    {
        currentAngle = angle;
        xfmCarousel.localRotation = baseRotation * Quaternion.AngleAxis(angle, Vector3.up);
    }

    private void Awake()
    {
        if (null == xfmCarousel)
        {
            xfmCarousel = transform;
        }
        baseRotation = xfmCarousel.localRotation;
    }

    private void Start()
    {
        if (doIntroAnim && introAnimation)
        {
            DoSpecialAnimation(introAnimation, false);
        }
    }
}
