/*
 * Tap widgets, buttons and holds, clicked and held through the cursor (WidgetScene).
 */
using UnityEngine;
using Xunit;

public class TapWidgetTests : GameTest
{
    [Fact]
    public void ATapTogglesSimpleTapPushesEvtTapAndUntapsByItself()
    {
        CursorControls cursor = WidgetScene.Cursor();
        Widget widget = WidgetScene.Make("Tap");
        AnimationClip press = Clip("press", 0.2f, widget.animationCmp);
        SimpleTap tap = widget.gameObject.AddComponent<SimpleTap>();
        tap.tapButtonClip = press;
        tap.interpolator = WidgetScene.Interp(widget.gameObject);
        MetaPrefab.Set(tap, "timeBeforeReturn", 1f);
        // A counter that steps on each tap of this widget, as the scene wires it.
        Interpolator count = new GameObject("Count").AddComponent<Interpolator>();
        IncrementInterpolatorOnTap counter = widget.gameObject.AddComponent<IncrementInterpolatorOnTap>();
        MetaPrefab.Set(counter, "watchedWidget", tap);
        MetaPrefab.Set(counter, "incrementedInterpolator", count);
        int taps = 0;
        EventManager.Register(Events.EvtTap.ToString(), args => taps++);
        widget.gameObject.SetActive(true);

        WidgetScene.Point(widget);
        WidgetScene.Press();
        WidgetScene.Frames(2);
        Assert.Equal(1f, tap.interpolator.Value);
        Assert.Equal(1, taps);
        Assert.Equal(1f, count.Value);
        Assert.True(widget.animationCmp.IsPlaying("press"));
        // The tap lets go of the cursor by itself while the button is still down.
        Assert.Null(cursor.GetActiveObject());
        WidgetScene.Release();

        // The automatic untap comes back to 0 a second later and counts as a tap.
        Run(1.1f);
        Assert.Equal(0f, tap.interpolator.Value);
        Assert.Equal(2, taps);

        // Tapping on, then off again by hand, leaves it off with no untap left to come.
        WidgetScene.Click();
        Assert.Equal(1f, tap.interpolator.Value);
        WidgetScene.Click();
        Assert.Equal(0f, tap.interpolator.Value);
        Run(1.5f);
        Assert.Equal(0f, tap.interpolator.Value);
        Assert.Equal(4, taps);
        Assert.Equal(4f, count.Value);
    }

    [Fact]
    public void AButtonTogglesOnClicksAndAHoldRisesWhileHeldThenCountsDown()
    {
        WidgetScene.Cursor();
        Widget button = WidgetScene.Make("Button", -2f);
        SimpleButton simple = button.gameObject.AddComponent<SimpleButton>();
        MetaPrefab.Set(simple, "pressOnClip", Clip("on", 0.2f, button.animationCmp));
        MetaPrefab.Set(simple, "releaseOffClip", Clip("off", 0.2f, button.animationCmp));
        MetaPrefab.Set(simple, "onLerp", 1f);
        MetaPrefab.Set(simple, "offLerp", 1f);
        button.gameObject.SetActive(true);
        Widget hold = WidgetScene.Make("Hold", 2f);
        HoldActionButton holdButton = hold.gameObject.AddComponent<HoldActionButton>();
        holdButton.interpolator = WidgetScene.Interp(hold.gameObject);
        MetaPrefab.Set(holdButton, "animLerp", 1f);
        CountdownOnRelease countdown = hold.gameObject.AddComponent<CountdownOnRelease>();
        MetaPrefab.Set(countdown, "pairedComponent", holdButton);
        MetaPrefab.Set(countdown, "timeToZero", 2f);
        hold.gameObject.SetActive(true);

        WidgetScene.Point(button);
        WidgetScene.Click();
        Assert.True(simple.Tapped);
        Assert.Equal(1f, simple.interpolator.Value);
        Assert.True(button.animationCmp.IsPlaying("on"));
        WidgetScene.Click();
        Assert.False(simple.Tapped);
        Assert.Equal(0f, simple.interpolator.Value);

        WidgetScene.Point(hold);
        WidgetScene.Press();
        Run(0.5f);
        Assert.Equal(0.5f, holdButton.Value, 1);
        WidgetScene.Release();
        // Released at 0.5 with two seconds from full: it is back at 0 a second later.
        Run(0.5f);
        Assert.InRange(holdButton.Value, 0.2f, 0.35f);
        Run(0.6f);
        Assert.Equal(0f, holdButton.Value);
    }

    static SimpleButton Button(string name, float x)
    {
        Widget widget = WidgetScene.Make(name, x);
        SimpleButton button = widget.gameObject.AddComponent<SimpleButton>();
        MetaPrefab.Set(button, "pressOnClip", Clip("on", 0.2f, widget.animationCmp));
        MetaPrefab.Set(button, "releaseOffClip", Clip("off", 0.2f, widget.animationCmp));
        widget.gameObject.SetActive(true);
        return button;
    }

    static void Click(Component widget)
    {
        WidgetScene.Point(widget.GetComponent<Widget>());
        WidgetScene.Click();
    }

    [Fact]
    public void AnExclusiveButtonUntapsWhenItsOtherIsTappedAndATapSequenceLightsInOrderOrResets()
    {
        WidgetScene.Cursor();
        SimpleButton one = Button("One", -3.5f), other = Button("Other", -2f);
        ExclusiveButtonWatcher watcher = one.gameObject.AddComponent<ExclusiveButtonWatcher>();
        watcher.thisButton = one;
        watcher.otherButtons = new[] { other };
        SimpleTapOnOffSequence sequence = new GameObject("Sequence").AddComponent<SimpleTapOnOffSequence>();
        sequence.tapSequence = new SimpleTapOnOff[3];
        sequence.resultInterpolators = new Interpolator[3];
        for (int i = 0; i < 3; i++)
        {
            Widget widget = WidgetScene.Make("Step" + i, 1.5f * i);
            sequence.tapSequence[i] = widget.gameObject.AddComponent<SimpleTapOnOff>();
            sequence.resultInterpolators[i] = new GameObject("Result" + i).AddComponent<Interpolator>();
            widget.gameObject.SetActive(true);
        }

        // Tapping the other button while this one is on turns this one off.
        Click(one);
        Assert.True(one.Tapped);
        Click(other);
        Assert.True(other.Tapped);
        Assert.False(one.Tapped);

        // Out of order: the tapped steps are untapped and every result goes back to 0.
        Click(sequence.tapSequence[0]);
        Assert.Equal(1f, sequence.resultInterpolators[0].Value);
        Click(sequence.tapSequence[2]);
        WidgetScene.Frames(2);
        Assert.All(sequence.tapSequence, t => Assert.False(t.Tapped));
        Assert.All(sequence.resultInterpolators, r => Assert.Equal(0f, r.Value));

        // Un-tapping the latest step steps back and darkens its result only.
        Click(sequence.tapSequence[0]);
        Click(sequence.tapSequence[1]);
        Click(sequence.tapSequence[1]);
        Assert.Equal(1f, sequence.resultInterpolators[0].Value);
        Assert.Equal(0f, sequence.resultInterpolators[1].Value);
        Click(sequence.tapSequence[0]);

        // In order: each result lights and the finished sequence removes itself.
        foreach (SimpleTapOnOff step in sequence.tapSequence)
        {
            Click(step);
        }
        Assert.All(sequence.resultInterpolators, r => Assert.Equal(1f, r.Value));
        Assert.True(sequence == null);
    }
}
