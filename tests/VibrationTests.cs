/*
 * Vibration on the active device (the rumble presets and the components that call them) and the audio
 * fade of a scene transition.
 */
using System.Collections.Generic;
using InControl;
using UnityEngine;
using Xunit;

public class VibrationTests : GameTest
{
    /// <summary>
    /// The device's current intensity is what the assertions treat as the value the motors last
    /// received; every check below reads it.
    /// </summary>
    static float Rumble { get { return InputManager.ActiveDevice.VibrationIntensity; } }

    /// <summary>Boots the host (Meta holds Vibration) with a cursor in the given mode.</summary>
    static CursorControls Boot(CursorControls.InputMode mode)
    {
        // Boot and the 0.2 second run come before the cursor exists, so the booted host is running
        // when the cursor's mode is first set.
        MetaPrefab.Boot();
        Run(0.2f);
        CursorControls cursor = new GameObject("Cursor").AddComponent<CursorControls>();
        // The mode decides whether unforced presets reach the device: in Discrete mode an unforced
        // preset pushes nothing.
        cursor.SetMode(mode);
        return cursor;
    }

    [Fact]
    public void PresetRunsItsCurveOnTheDeviceAndSkipsTheMouseUnlessForced()
    {
        CursorControls cursor = Boot(CursorControls.InputMode.Discrete);
        List<float> pushed = new List<float>();
        // Each vibration event's first argument is recorded as a float, so the last event can be
        // compared with the device's value.
        EventManager.Register(Events.EvtSetControllerVibration.ToString(), args => pushed.Add((float)args[0]));

        Vibration.Instance.PlayVibrationType(VibrationType.LINEAR_DOWN_1SEC);
        Run(0.5f);
        Assert.Empty(pushed);

        // The second argument forces the preset despite Discrete mode; halfway through the
        // one-second falling curve the intensity must lie between 0.33 and 0.42.
        Vibration.Instance.PlayVibrationType(VibrationType.LINEAR_DOWN_1SEC, true);
        Run(0.5f);
        Assert.InRange(Rumble, 0.33f, 0.42f);
        Assert.Equal(Rumble, pushed[pushed.Count - 1]);

        // In Continuous mode an unforced preset plays: at 1.5 of 3 seconds it holds 0.45 to 0.5,
        // and after 3.1 seconds in all it is back to 0.
        cursor.SetMode(CursorControls.InputMode.Continuous);
        Vibration.Instance.PlayVibrationType(VibrationType.NORMAL_RUMBLE_3SEC);
        Run(1.5f);
        Assert.InRange(Rumble, 0.45f, 0.5f);
        Run(1.6f);
        Assert.Equal(0f, Rumble);
    }

    [Fact]
    public void HoverInterpolatorEnableAndAnimationComponentsVibrate()
    {
        CursorControls cursor = Boot(CursorControls.InputMode.Continuous);
        GameObject box = new GameObject("Box");
        Widget widget = box.AddComponent<Widget>();
        box.AddComponent<VibrateOnHover>();
        Gnog.Utility.AddSendMessageComponent(box, Events.EvtHoverWidget);
        Interpolator lever = new GameObject("Lever").AddComponent<Interpolator>();
        // The named field is set so this vibrator watches this lever; at 0.95 it rumbles 0.3 on
        // the next frame.
        MetaPrefab.Set(lever.gameObject.AddComponent<VibrateOnInterpolator>(), "interpolator", lever);
        GameObject shot = new GameObject("Shot");
        // Created inactive, so its one-shot fires at the moment it is enabled, with no frame in
        // between.
        shot.SetActive(false);
        shot.AddComponent<VibrateOneShotOnEnabled>();
        VibrationAnimationComponent anim = new GameObject("Anim").AddComponent<VibrationAnimationComponent>();
        cursor.gameObject.AddComponent<JoystickVibrateOnHover>();
        // One frame lets the components start; none of them rumbles yet.
        Frame();
        Assert.Equal(0f, Rumble);

        // The hover event carries the hovered widgets as a list; the 0.3 rumble is in place at
        // once and gone after 0.3 seconds.
        EventManager.Push(Events.EvtHoverWidget.ToString(), (object)new List<Widget> { widget });
        Assert.Equal(0.3f, Rumble);
        Run(0.3f);
        Assert.Equal(0f, Rumble);

        lever.Value = 0.95f;
        Frame();
        Assert.Equal(0.3f, Rumble);
        Run(0.3f);

        shot.SetActive(true);
        Assert.Equal(0.3f, Rumble);
        Run(0.3f);

        // A small motor of 0.6 reads as 0.3 (to four places); adding a large motor of 0.8 then
        // reads as 0.8.
        anim.smallMotor = 0.6f;
        Frame();
        Assert.Equal(0.3f, Rumble, 4);
        anim.largeMotor = 0.8f;
        Frame();
        Assert.Equal(0.8f, Rumble);

        // The cursor's own hover component gives 0.2 rather than the widget's 0.3.
        cursor.SendMessage("MsgStartHovering", box);
        Assert.Equal(0.2f, Rumble);
        Run(0.3f);
        Assert.Equal(0f, Rumble);
    }

    [Fact]
    public void TransitionAudioFadesItsSourceToSilenceThenRemovesIt()
    {
        GameObject music = new GameObject("Music");
        AudioSource source = music.AddComponent<AudioSource>();
        source.volume = 0.8f;
        music.AddComponent<TransitionAudio>();

        // A two-second fade from 0.8: after 1 second the volume is near half (0.35 to 0.45), and
        // after 2.1 seconds it is 0.
        music.SendMessage("MsgFadeAudio", 2f);
        Run(1f);
        Assert.InRange(source.volume, 0.35f, 0.45f);
        Run(1.1f);
        Assert.Equal(0f, source.volume);
        // Unity's bool conversion is false for a destroyed object, so this checks that the music
        // object is gone.
        Assert.False(music);
    }
}
