/*
 * The rumble presets Vibration.PlayVibrationType maps to an intensity, a duration and a curve.
 */
public enum VibrationType
{
    SMALL_QUICK_HOVER,
    HEAVY_QUICK_HOVER,
    LINEAR_DOWN_HALFSEC_HEAVY,
    LINEAR_DOWN_1SEC,
    LINEAR_DOWN_3SEC,
    NORMAL_RUMBLE_1SEC,
    NORMAL_RUMBLE_1SEC_HEAVY,
    NORMAL_RUMBLE_3SEC,
    SWOOP_RUMBLE_3SEC,
    SWOOP_RUMBLE_5SEC,
    SWOOP_RUMBLE_7SEC
}
