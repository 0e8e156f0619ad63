// Stand-in for MoreMountains.NiceVibrations (a stand-in, not the library). There is no iOS haptic engine here, so
// the calls do nothing.
namespace MoreMountains.NiceVibrations
{
    // The game only declares a field of this type and names no value.
    public enum HapticTypes
    {
    }

    public static class MMVibrationManager
    {
        public static void iOSInitializeHaptics()
        {
        }

        public static void iOSReleaseHaptics()
        {
        }
    }
}
