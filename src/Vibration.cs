/*
 * Turns a VibrationType into a timed rumble on the active InControl device. PlayVibrationType maps
 * each type to an intensity, duration and curve. It then starts a static coroutine that writes the
 * level once or every frame and ends by writing zero. Each write both pushes a
 * controller-vibration event and vibrates the device directly. Unless forced, nothing plays when
 * no CursorControls exists or the player is using the mouse. The iOS haptics library is set up in
 * Awake and released in OnDisable.
 */
using System.Collections;
using UnityEngine;
using InControl;
using MoreMountains.NiceVibrations;


public class Vibration : SingletonMonoBehaviour<Vibration>
{
    [SerializeField] private HapticTypes iosHapticHoverVibration;
    /// <summary>
    /// The hover pairs give a fixed level for a set time; the other fields below are peak levels
    /// scaled by a curve, with their durations given at the call sites.
    /// </summary>
    private float smallQuickHoverIntensity = 0.3f;
    private float smallQuickHoverDuration = 0.2f;

    private float heavyQuickHoverIntensity = 0.5f;
    private float heavyQuickHoverDuration = 0.2f;

    private float linearDownHalfSecHeavyIntensity = 1.0f;

    private float linearDown1SecIntensity = 0.75f;

    private float linearDown3SecIntensity = 0.50f;

    private float normalCurve1SecIntensity = 0.50f;

    private float normalCurve1SecHeavyIntensity = 1.0f;

    private float normalCurve3SecIntensity = 0.50f;

    private float swoopRumble3SecIntensity = 0.75f;

    private float swoopRumble5SecIntensity = 0.75f;

    private float swoopRumble7SecIntensity = 0.75f;

    /// <summary>
    /// Shared by the static coroutines; Unity's null check also treats a destroyed cursor as null,
    /// so a lost cursor is looked up again.
    /// </summary>
    static CursorControls cursor = null;
    // The force of the call being played, handed on to the coroutine it starts.
    bool forced = false;
    public void PlayVibrationType(VibrationType type, bool force = false)
    {
        // Read when a coroutine starts, which copies it as an argument, so a later call cannot
        // change a rumble that is already running.
        forced = force;
        if (null == cursor)
        {
            cursor = FindObjectOfType<CursorControls>();
        }
        // Without force, nothing plays when no cursor exists or the player is on mouse; the
        // coroutines repeat the same checks unless forced.
        if(!force)
        {
            if (!cursor)
            {
                return;
            }

            if (cursor.ControlType == ControlType.Mouse)
                return;
        }
        
        switch (type)
        {
            // Heavy hover uses the heavy hover intensity and duration.
            case VibrationType.HEAVY_QUICK_HOVER:
                PlaySmallVibration(heavyQuickHoverIntensity, heavyQuickHoverDuration);
                break;

            case VibrationType.SMALL_QUICK_HOVER:
                PlaySmallVibration(smallQuickHoverIntensity, smallQuickHoverDuration);
                break;
                
            case VibrationType.LINEAR_DOWN_HALFSEC_HEAVY:
                PlayVibrationOnCurve(linearDownHalfSecHeavyIntensity, 0.50f, AnimationCurves.LinearDown);
                break;

            case VibrationType.LINEAR_DOWN_1SEC:
                PlayVibrationOnCurve(linearDown1SecIntensity, 1.00f, AnimationCurves.LinearDown);
                break;

            case VibrationType.LINEAR_DOWN_3SEC:
                PlayVibrationOnCurve(linearDown3SecIntensity, 3.00f, AnimationCurves.LinearDown);
                break;

            case VibrationType.NORMAL_RUMBLE_1SEC:
                PlayVibrationOnCurve(normalCurve1SecIntensity, 1.00f, AnimationCurves.NormalCurve);
                break;

            case VibrationType.NORMAL_RUMBLE_1SEC_HEAVY:
                PlayVibrationOnCurve(normalCurve1SecHeavyIntensity, 1.00f, AnimationCurves.NormalCurve);
                break;

            case VibrationType.NORMAL_RUMBLE_3SEC:
                PlayVibrationOnCurve(normalCurve3SecIntensity, 3.00f, AnimationCurves.NormalCurve);
                break;

            case VibrationType.SWOOP_RUMBLE_3SEC:
                PlayVibrationOnCurve(swoopRumble3SecIntensity, 3.00f, AnimationCurves.NormalCurve);
                break;

            case VibrationType.SWOOP_RUMBLE_5SEC:
				PlayVibrationOnCurve(swoopRumble5SecIntensity, 5.00f, AnimationCurves.NormalCurve);
				break;

			// Plays for 7 seconds.
			case VibrationType.SWOOP_RUMBLE_7SEC:
				PlayVibrationOnCurve(swoopRumble7SecIntensity, 7.00f, AnimationCurves.NormalCurve);
				break;

        }

    }
    
    void PlaySmallVibration(float intensity, float duration)
    {
        StartCoroutine(_Vibration(intensity, duration, forced));
    }

    void PlayVibrationOnCurve(float intensity, float duration, AnimationCurve curve)
    {
        StartCoroutine(_VibrationOnCurve(intensity, duration, curve, forced));
    }

    static void SetVibration(float intensity)
    {
        StandaloneVibration(intensity);
    }

    static void IosVibration(float intensity)
    {
    }

    static void StandaloneVibration(float intensity)
    {
        // Listeners get the same intensity through the event system before the active device is
        // vibrated.
        EventManager.Push(Events.EvtSetControllerVibration.ToString(), new object[]{intensity});
        InputManager.ActiveDevice.Vibrate(intensity);
    }

    static IEnumerator _Vibration(float intensity = 0.0f, float duration = 1.0f, bool force = false)
    {
        if (null == cursor)
        {
            cursor = FindObjectOfType<CursorControls>();
        }
        if (!force && !cursor)
        {
            yield break;
        }

        if (!force && cursor.ControlType == ControlType.Mouse)
        {
            yield break;
        }

        SetVibration(intensity);
        // Calls can overlap; each writes the device directly, so the latest write sets the level
        // and any call that finishes writes zero.
        yield return new WaitForSeconds(duration);
        SetVibration(0.0f);
        yield break;
    }

    static IEnumerator _VibrationOnCurve(float intensity, float duration, AnimationCurve curve, bool force)
    {

        if (null == cursor)
        {
            cursor = FindObjectOfType<CursorControls>();
        }
        if (!force && !cursor)
        {
            yield break;
        }

        if (!force && cursor.ControlType == ControlType.Mouse)
        {
            yield break;
        }

        float along = 0.0f;
        float elapsed = 0.0f;

        float val = 0.0f;

        while (elapsed < duration)
        {
            // Progress through the curve from 0 toward 1: a 1 s rumble that is 0.5 s in plays the
            // intensity times the curve's value at 0.5.
            along = (elapsed / duration);
            val = curve.Evaluate(along);
            SetVibration(intensity * val);
            yield return null;
            // Time is advanced after the yield, so the first frame always samples the curve at 0,
            // and the loop can end before sampling exactly 1.
            elapsed += Time.deltaTime;
        }

        // The last frame may leave a non-zero level, so the rumble is stopped explicitly.
        SetVibration(0.0f);
        yield break;
    }

    void Awake()
    {
        MMVibrationManager.iOSInitializeHaptics();
    }

    void OnDisable()
    {

        MMVibrationManager.iOSReleaseHaptics();
    }
}
