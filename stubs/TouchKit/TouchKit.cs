// Stand-in for TouchKit (a stand-in, not the library): TouchKit, TKAbstractGestureRecognizer, TKSwipeRecognizer,
// TKSwipeDirection and TKTapRecognizer. Registered recognizers read UnityEngine.Input.touches at the start of
// every engine frame.
using System;
using System.Collections.Generic;
using UnityEngine;

[Flags]
public enum TKSwipeDirection
{
    Left = 1,
    Right = 2,
    Horizontal = Left | Right
}

public class TouchKit
{
    private static readonly List<TKAbstractGestureRecognizer> recognizers = new List<TKAbstractGestureRecognizer>();

    static TouchKit()
    {
        EngineLoop.FrameStarted += ProcessTouches;
        EngineLoop.Resetting += removeAllGestureRecognizers;
    }

    public static void addGestureRecognizer(TKAbstractGestureRecognizer recognizer)
    {
        if (null != recognizer && !recognizers.Contains(recognizer))
        {
            recognizers.Add(recognizer);
        }
    }

    public static void removeGestureRecognizer(TKAbstractGestureRecognizer recognizer)
    {
        recognizers.Remove(recognizer);
    }

    public static void removeAllGestureRecognizers()
    {
        recognizers.Clear();
    }

    private static void ProcessTouches()
    {
        if (0 == recognizers.Count)
        {
            return;
        }
        Touch[] touches = Input.touches;
        // A copy, so a handler may add or remove recognizers.
        foreach (TKAbstractGestureRecognizer recognizer in recognizers.ToArray())
        {
            recognizer.ProcessTouches(touches);
        }
    }

    // Centimetres to screen pixels, at the screen's dpi or 160 dpi when it is unknown.
    internal static float CmToPixels(float cm)
    {
        float dpi = (Screen.dpi > 0f) ? Screen.dpi : 160f;
        return cm / 2.54f * dpi;
    }
}

public abstract class TKAbstractGestureRecognizer
{
    internal virtual void ProcessTouches(Touch[] touches)
    {
    }
}

// Only named as a field type by the game; it recognises nothing here.
public class TKTapRecognizer : TKAbstractGestureRecognizer
{
}

/// <summary>
/// Recognises a single-finger swipe: the finger must travel at least minDistanceCm along x in an allowed
/// direction, and must not stray more than allowedVarianceCm along y from where it started.
/// </summary>
public class TKSwipeRecognizer : TKAbstractGestureRecognizer
{
    private readonly TKSwipeDirection swipesToDetect;
    private readonly float minDistanceCm;
    private readonly float allowedVarianceCm;

    private bool tracking;
    private int fingerId;
    private Vector2 startPosition;

    public event Action<TKSwipeRecognizer> gestureRecognizedEvent;

    public TKSwipeDirection completedSwipeDirection;

    public TKSwipeRecognizer(TKSwipeDirection direction, float minDistanceCm, float allowedVarianceCm)
    {
        swipesToDetect = direction;
        this.minDistanceCm = minDistanceCm;
        this.allowedVarianceCm = allowedVarianceCm;
    }

    internal override void ProcessTouches(Touch[] touches)
    {
        // A finger that is gone without ending cancels the swipe.
        if (tracking && !Array.Exists(touches, t => t.fingerId == fingerId))
        {
            tracking = false;
        }
        foreach (Touch touch in touches)
        {
            if (!tracking)
            {
                if (TouchPhase.Began == touch.phase)
                {
                    tracking = true;
                    fingerId = touch.fingerId;
                    startPosition = touch.position;
                }
                continue;
            }
            if (touch.fingerId != fingerId)
            {
                continue;
            }

            if (Math.Abs(touch.position.y - startPosition.y) > TouchKit.CmToPixels(allowedVarianceCm)
                || TouchPhase.Canceled == touch.phase)
            {
                tracking = false;
                continue;
            }
            if (TouchPhase.Ended != touch.phase)
            {
                continue;
            }

            tracking = false;
            float dx = touch.position.x - startPosition.x;
            if (Math.Abs(dx) < TouchKit.CmToPixels(minDistanceCm))
            {
                continue;
            }
            TKSwipeDirection direction = (dx < 0f) ? TKSwipeDirection.Left : TKSwipeDirection.Right;
            if (0 == (swipesToDetect & direction))
            {
                continue;
            }
            completedSwipeDirection = direction;
            if (null != gestureRecognizedEvent)
            {
                gestureRecognizedEvent(this);
            }
        }
    }
}
