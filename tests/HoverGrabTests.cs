/*
 * Hover and bump feedback, and what watches and routes grabs, through the cursor (WidgetScene).
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Tests drive the cursor through WidgetScene's Point, Press, Release and Frames, then read the
/// interpolators and animations that the widget components drive.
/// </summary>
public class HoverGrabTests : GameTest
{
    /// <summary>
    /// Moves the mouse to (100, 100) and runs 30 frames; the tests use this as leaving the widget.
    /// </summary>
    static void PointAway()
    {
        EngineInput.mousePosition = new Vector3(100f, 100f, 0f);
        WidgetScene.Frames(30);
    }

    [Fact]
    public void HoveringPlaysTheHoverFeedbackGrabbingBumpsAndLeavingUndoesBoth()
    {
        WidgetScene.Cursor();
        new GameObject("Vibration").AddComponent<Vibration>();
        Widget widget = WidgetScene.Make("Widget");
        WidgetHoverOnOff hoverAnim = widget.gameObject.AddComponent<WidgetHoverOnOff>();
        // The hover clip lasts 3 s and the unhover clip 1 s, and the widget's animation component
        // holds both.
        hoverAnim.hoverClip = Clip("hover", 3f, widget.animationCmp);
        hoverAnim.unhoverClip = Clip("unhover", 1f, widget.animationCmp);
        WidgetHoverOnOffInterp hoverInterp = widget.gameObject.AddComponent<WidgetHoverOnOffInterp>();
        Interpolator hovered = WidgetScene.Interp(widget.gameObject);
        MetaPrefab.Set(hoverInterp, "interpolator", hovered);
        // onValue 0.5 is the hover target, and lerps of 1 let the interpolator reach it by the
        // time Point returns.
        MetaPrefab.Set(hoverInterp, "onValue", 0.5f);
        MetaPrefab.Set(hoverInterp, "onLerp", 1f);
        MetaPrefab.Set(hoverInterp, "offLerp", 1f);
        WidgetBump bump = widget.gameObject.AddComponent<WidgetBump>();
        bump.bumpLerp = 1f;
        widget.gameObject.SetActive(true);

        WidgetScene.Point(widget);
        Assert.Equal(0.5f, hovered.Value);
        Assert.False(widget.animationCmp.IsPlaying("unhover"));
        // Pressing brings the bump interpolator to 1 within one frame, and releasing brings it
        // back to 0 the frame after.
        WidgetScene.Press();
        WidgetScene.Frames(1);
        Assert.Equal(1f, bump.bumpInterpolator.Value);
        WidgetScene.Release();
        WidgetScene.Frames(1);
        Assert.Equal(0f, bump.bumpInterpolator.Value);

        // Hovered again and left at once: the hover clip plays out before the unhover clip starts.
        PointAway();
        WidgetScene.Point(widget);
        Assert.Equal(0.5f, hovered.Value);
        PointAway();
        Assert.Equal(0f, hovered.Value);
        Assert.True(widget.animationCmp.IsPlaying("hover"));
        Assert.False(widget.animationCmp.IsPlaying("unhover"));
        // After 90 more frames the hover clip must have ended and the unhover clip must be
        // playing.
        WidgetScene.Frames(90);
        Assert.False(widget.animationCmp.IsPlaying("hover"));
        Assert.True(widget.animationCmp.IsPlaying("unhover"));
    }

    [Fact]
    public void ReactToHoverEasesToItsValueWhenTheCursorLeaves()
    {
        WidgetScene.Cursor();
        Widget widget = WidgetScene.Make("Widget");
        ReactToHover react = widget.gameObject.AddComponent<ReactToHover>();
        react.interpolator = WidgetScene.Interp(widget.gameObject);
        MetaPrefab.Set(react, "animLerp", 1f);
        // gotoVal 0.7 is where the interpolator eases once the cursor leaves, and animLerp 1 lets
        // it arrive within PointAway's 30 frames.
        MetaPrefab.Set(react, "gotoVal", 0.7f);
        widget.gameObject.SetActive(true);

        WidgetScene.Point(widget);
        Assert.Equal(0f, react.interpolator.Value);                    // hovering changes nothing
        PointAway();
        // The value is compared to three decimal places.
        Assert.Equal(0.7f, react.interpolator.Value, 3);
    }

    [Fact]
    public void AWatcherFollowsTheGrabAnInterpolatorRetagsTheWidgetAndAnotherForcesARelease()
    {
        CursorControls cursor = WidgetScene.Cursor();
        Interpolator gate = new GameObject("Gate").AddComponent<Interpolator>();
        // The gate starts at 1, so the widget begins grabbable.
        gate.Value = 1f;
        Interpolator force = new GameObject("Force").AddComponent<Interpolator>();
        Widget widget = WidgetScene.Make("Widget");
        WatchWidgetIsGrabbed watch = widget.gameObject.AddComponent<WatchWidgetIsGrabbed>();
        watch.onLerp = watch.offLerp = 1f;
        widget.gameObject.AddComponent<SwitchWidgetTypeOnInterpolator>().interpolator = gate;
        MetaPrefab.Set(widget.gameObject.AddComponent<ForceReleaseOnInterpolator>(), "interpolator", force);
        widget.gameObject.SetActive(true);

        WidgetScene.Point(widget);
        WidgetScene.Press();
        WidgetScene.Frames(1);
        // One frame after the press, the watcher reads 1 and the cursor holds the widget.
        Assert.Equal(1f, watch.interpolator.Value);
        Assert.Equal(widget.gameObject, cursor.GetActiveObject());

        // Forced off while the button is still held.
        force.Value = 1f;
        // Two frames after the force interpolator rises, the cursor holds nothing and the watcher
        // is back at 0 while the button is still down.
        WidgetScene.Frames(2);
        Assert.Null(cursor.GetActiveObject());
        Assert.Equal(0f, watch.interpolator.Value);
        // The release is still sent so that the next press starts from a released button.
        WidgetScene.Release();

        // Decorative below the gate's threshold: it can't be grabbed; back above it, it can.
        gate.Value = 0f;
        WidgetScene.Frames(1);
        // With the gate at 0, SwitchWidgetTypeOnInterpolator has retagged the widget as
        // Decorative.
        Assert.Equal("Decorative", widget.tag);
        WidgetScene.Press();
        // The check comes right after the press, with no frame in between, and the cursor must
        // hold nothing.
        Assert.Null(cursor.GetActiveObject());
        WidgetScene.Release();
        gate.Value = 1f;
        WidgetScene.Frames(1);
        // Back above the threshold, the widget carries the interactive tag again.
        Assert.Equal(GlobalStrings.TAG_INTERACTIVE, widget.tag);
        WidgetScene.Press();
        WidgetScene.Frames(1);
        Assert.Equal(1f, watch.interpolator.Value);
        WidgetScene.Release();
        WidgetScene.Frames(1);
        // One frame after release, the watcher has eased back to 0.
        Assert.Equal(0f, watch.interpolator.Value);
    }
}
