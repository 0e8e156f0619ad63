/*
 * Interpolator logic, enabling, disabling and destroying on an interpolator, and timing.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class InterpolatorLogicTests : GameTest
{
    /// <summary>A component set up as the inspector would (name, value pairs) before its object wakes.</summary>
    internal static T Make<T>(params object[] fields) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        // The object stays inactive while the component is added and its fields are set. Unity
        // therefore holds back the component's Awake until SetActive(true) below, and by then
        // every field is filled in.
        go.SetActive(false);
        T c = go.AddComponent<T>();
        // fields alternates name and value: index i holds a field name cast to string and i + 1
        // holds its value. An odd count makes fields[i + 1] run past the end and throw.
        for (int i = 0; i < fields.Length; i += 2) MetaPrefab.Set(c, (string)fields[i], fields[i + 1]);
        go.SetActive(true);
        return c;
    }

    /// <summary>
    /// Calls Frame n times; n of zero or less runs no frame.
    /// </summary>
    static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

    [Fact]
    public void CombinatorsDriveTheirResultsFromTheirInputs()
    {
        // a and b are the inputs; and, sum, inverse and inside are results, each driven by a
        // different component below.
        Interpolator a = Interp(0), b = Interp(0), and = Interp(0), sum = Interp(0), inverse = Interp(0), inside = Interp(0);
        Make<InterpolatorSwitchAND>("ifInterpolators", new[] { a, b }, "thenInterpolator", and, "onLerp", 1f, "offLerp", 1f);
        // The sum is expected to be 0.5 × a + 2 × b: a = 1, b = 0 gives 0.5, and a = 1, b = 1
        // gives 2.5.
        Make<SumOfInterpolators>("resultInterpolator", sum, "input", new[]
        {
            new SumOfInterpolators.InputInterpolator { interpolator = a, multiplier = 0.5f },
            new SumOfInterpolators.InputInterpolator { interpolator = b, multiplier = 2f },
        });
        Make<InvertInterpolator>("sourceInterpolator", a, "resultInterpolator", inverse);
        // ball is a default 1×1×1 box. At x = 5 it lies clear of the trigger's box at the origin;
        // at x = 0.5 their extents, 0..1 and −0.5..0.5, overlap.
        Collider ball = new GameObject("Ball").AddComponent<BoxCollider>();
        ball.transform.position = new Vector3(5, 0, 0);
        FireInterpolatorOnColliderIntersect trigger = Make<FireInterpolatorOnColliderIntersect>("otherCollider", ball, "interpolator", inside);
        // The trigger's own collider is added after Make has woken the component, and is marked as
        // a trigger.
        trigger.gameObject.AddComponent<BoxCollider>().isTrigger = true;

        a.Value = 1;
        Frames(2);
        // With only a at 1 the AND stays 0, and inverse, 1 − a, is 0.
        Assert.Equal(0f, and.Value);
        Assert.Equal(0.5f, sum.Value);
        Assert.Equal(0f, inverse.Value);
        Assert.Equal(0f, inside.Value);

        b.Value = 1;
        ball.transform.position = new Vector3(0.5f, 0, 0);
        Frames(2);
        // Both inputs at 1 switch the AND on, and the ball now overlapping the trigger sets inside
        // to 1.
        Assert.Equal(1f, and.Value);
        Assert.Equal(2.5f, sum.Value);
        Assert.Equal(1f, inside.Value);

        ball.transform.position = new Vector3(5, 0, 0);
        a.Value = 0.4f;
        Frames(2);
        // a = 0.4 drops the AND back to 0, and inverse gives 1 − 0.4 = 0.6, compared to four
        // decimals. The ball moved away sets inside back to 0.
        Assert.Equal(0f, and.Value);
        Assert.Equal(0.6f, inverse.Value, 4);
        Assert.Equal(0f, inside.Value);

        // A FlipInterpolator given an input but no result interpolator is expected to log this
        // error as soon as Make wakes it.
        Make<FlipInterpolator>("inputInterpolator", a);
        Assert.Contains("Error: No input or result interpolator on FlipInterpolator", logs);
    }

    [Fact]
    public void WatchSwitchKeepsItsStateInsideTheHysteresisBandAndHonoursFlipAtStart()
    {
        Interpolator watched = Interp(0.5f), control = Interp(0), flippedControl = Interp(0);
        // Unflipped, the control goes on at 0.8 and off at 0.2. The starting 0.5 lies between
        // them, so the control stays 0.
        Make<InterpolatorWatchSwitch>("watchedInterpolator", watched, "controlInterpolator", control,
            "onValue", 0.8f, "offValue", 0.2f, "onLerp", 1f, "offLerp", 1f);
        // Flipped: on below 0.2, off above 0.8; a value of 0.5 at start is off.
        Make<InterpolatorWatchSwitch>("watchedInterpolator", watched, "controlInterpolator", flippedControl, "flip", true,
            "onValue", 0.2f, "offValue", 0.8f, "onLerp", 1f, "offLerp", 1f);
        Frames(2);
        Assert.Equal(0f, control.Value);
        Assert.Equal(0f, flippedControl.Value);

        // Trace: 0.9 passes onValue, giving 1; 0.5 is inside the band, so it stays 1; 0.1 passes
        // offValue, giving 0; 0.5 again stays 0.
        float[] seen = new float[4];
        float[] values = { 0.9f, 0.5f, 0.1f, 0.5f };
        for (int k = 0; k < values.Length; k++)
        {
            watched.Value = values[k];
            Frames(2);
            seen[k] = control.Value;
        }
        Assert.Equal(new[] { 1f, 1f, 0f, 0f }, seen);
        // The flipped switch ends on: its last crossing was 0.1, below its own onValue of 0.2, and
        // the final 0.5 sits inside its band.
        Assert.Equal(1f, flippedControl.Value);
    }

    [Fact]
    public void EnableAndDestroyFollowTheInterpolatorWithHysteresisAndTheirDestroyablesChoice()
    {
        Interpolator i = Interp(0);
        GameObject lamp = new GameObject("Lamp");
        lamp.SetActive(false);
        // Both components switch on at 0.9 and off at 0.1, and keep their last state between the
        // two.
        EnableGameObjectsOnInterpolator enabler = Make<EnableGameObjectsOnInterpolator>("gameObjects", new[] { lamp }, "interpolator", i,
            "onThresh", 0.9f, "offThresh", 0.1f, "destroyType", Destroyables.None, "destroyAfterDeactivated", true);
        Collider box = new GameObject("Box").AddComponent<BoxCollider>();
        Make<EnableColliderOnInterpolator>("mainCollider", box, "interpolator", i, "onThresh", 0.9f, "offThresh", 0.1f);
        // At 0, after one frame, the lamp stays inactive and the box collider, enabled when added,
        // has been turned off.
        Frame();
        Assert.False(lamp.activeSelf);
        Assert.False(box.enabled);

        i.Value = 1;
        Frame();
        Assert.True(lamp.activeSelf);
        Assert.True(box.enabled);
        // 0.5 is inside the 0.1–0.9 band, so both stay on.
        i.Value = 0.5f;
        Frame();
        Assert.True(lamp.activeSelf);
        Assert.True(box.enabled);
        i.Value = 0;
        Frame();
        Assert.False(lamp.activeSelf);
        Assert.False(box.enabled);
        // destroyAfterDeactivated is set, but with destroyType None the enabler itself survives
        // switching off.
        Assert.True(enabler != null);

        // Destroy the listed components past the threshold; None leaves this component in place.
        Collider victim = new GameObject("Victim").AddComponent<BoxCollider>();
        // i is still 0 here; raising it to 1 below fires both destroyers in the same frame.
        DestroyComponentsOnInterpolator killer = Make<DestroyComponentsOnInterpolator>("components", new Component[] { victim },
            "interpolator", i, "destroySelfWhenDone", Destroyables.None);
        // This one destroys lamp and, with Destroyables.GameObject, its own object. removerObject
        // is kept in a local so that object can be checked afterwards.
        DestroyGameObjectsOnInterpolator remover = Make<DestroyGameObjectsOnInterpolator>("gameObjects", new[] { lamp },
            "interpolator", i, "destroyWhenDone", Destroyables.GameObject);
        GameObject removerObject = remover.gameObject;
        i.Value = 1;
        Frame();
        // These checks use Unity's overloaded ==, so a destroyed object compares equal to null.
        Assert.True(victim == null);
        Assert.True(killer != null);
        Assert.True(lamp == null);
        Assert.True(removerObject == null);
    }

    [Fact]
    public void TimersRunTheirTargetsAndSendMessagesAtRandomIntervals()
    {
        Interpolator watched = Interp(0), result = Interp(0), clock = Interp(0), loop = Interp(0);
        // With duration 1 the result follows watched up to 1, then falls back to 0 once a second
        // has passed.
        Make<FireTimedInterpolator>("watchedInterpolator", watched, "resultInterpolator", result, "duration", 1f);
        Make<TimeEngine>("interpolator", clock, "mult", 2f, "lerp", 1f);
        Make<AnimationTimeEngine>("interpolator", loop, "lerp", 1f, "animLength", 1f);
        GameObject target = new GameObject("Target");
        // DoThing is sent to target with the argument "hi" at intervals between minTime and
        // maxTime. Receiver is added afterwards and only has to exist by the time the calls
        // arrive.
        Make<DoIntermittentAction>("targetObject", target, "actionName", "DoThing", "actionArgumentStr", "hi",
            "minTime", 0.5f, "maxTime", 1f);
        Receiver receiver = target.AddComponent<Receiver>();

        Frame();
        watched.Value = 1;
        Frames(2);
        Assert.Equal(1f, result.Value);
        // After 0.5 s the result is still 1; a further 0.6 s takes it past the 1 s duration.
        Run(0.5f);
        Assert.Equal(1f, result.Value);
        Run(0.6f);
        Assert.Equal(0f, result.Value);

        // With mult 2 the clock is expected near twice Time.time, at most 0.1 behind it.
        Assert.InRange(clock.Value, 2 * Time.time - 0.1f, 2 * Time.time);
        Run(4f);
        // 5.15 s in, the looping time has wrapped five times.
        Assert.InRange(loop.Value, 0.13f, 0.151f);
        // About five seconds at one call per 0.5–1 s allows between 5 and 10 calls.
        Assert.InRange(receiver.heard.Count, 5, 10);
        Assert.All(receiver.heard, arg => Assert.Equal("hi", arg));
    }

    class Receiver : MonoBehaviour
    {
        /// <summary>
        /// Records each argument DoThing receives, in arrival order.
        /// </summary>
        public readonly List<string> heard = new List<string>();
        void DoThing(string arg) { heard.Add(arg); }
    }
}
