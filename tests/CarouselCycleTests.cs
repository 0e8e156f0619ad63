/*
 * Carousel turns: an interpolator past its threshold plays a carousel animation or cycles the
 * carousel one position, and each finished turn is reported.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds a ring and a driver in code and watches the EvtCarouselStopsRotating reports.
/// </summary>
public class CarouselCycleTests : GameTest
{
    /// <summary>
    /// This counts the MsgResetAfterCycle messages that reach the driver object.
    /// </summary>
    class ResetListener : MonoBehaviour
    {
        public int resets;
        void MsgResetAfterCycle() { resets++; }
    }

    [Fact]
    public void InterpolatorsPastTheirThresholdTurnTheCarouselAndEachTurnIsReported()
    {
        List<int> stops = new List<int>();
        // Each stop is recorded by the position carried in its CarouselCycleInfo.
        EventManager.Register(Events.EvtCarouselStopsRotating.ToString(), args => stops.Add(((CarouselCycleInfo)args[0]).position));
        GameObject ring = new GameObject("Carousel");
        CarouselControlsAdvanced carousel = ring.AddComponent<CarouselControlsAdvanced>();
        CarouselAnimation twoRight = ring.AddComponent<CarouselAnimation>();
        twoRight.cause = CarouselAnimation.CauseType.Right;
        twoRight.steps = 2;

        GameObject driver = new GameObject("Driver");
        Interpolator value = driver.AddComponent<Interpolator>();
        ResetListener listener = driver.AddComponent<ResetListener>();
        FireCycleOnInterpolator special = driver.AddComponent<FireCycleOnInterpolator>();
        special.interpolator = value;
        special.cycleAnimation = twoRight;
        FireCycleDirectionOnInterpolator oneLeft = driver.AddComponent<FireCycleDirectionOnInterpolator>();
        oneLeft.interpolator = value;
        // The direction variant starts disabled, so only the animation-firing component reacts to
        // the first crossing.
        oneLeft.enabled = false;
        Frame();

        // 0.95 is past the threshold. After 1.2 s the two-step right animation has reported
        // position 2 and turned the ring 180 degrees, 90 per step.
        value.Value = 0.95f;
        Run(1.2f);
        Assert.Equal(new[] { 2 }, stops);
        Assert.Equal(180f, ring.transform.localEulerAngles.y, 1);
        // The firing component is destroyed after firing; Unity's bool conversion of a destroyed
        // object is false.
        Assert.False(special);

        // The direction variant cycles one position, then asks the interpolator's object to reset.
        value.Value = 0f;
        oneLeft.enabled = true;
        Frame();
        value.Value = 0.95f;
        Run(1.2f);
        Assert.Equal(new[] { 2, 3 }, stops);
        // The direction variant reports position 3 and sends exactly one reset, and the carousel
        // is no longer rotating.
        Assert.Equal(1, listener.resets);
        Assert.False(carousel.Rotating);
    }
}
