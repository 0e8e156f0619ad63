/*
 * The SDK that drives a desktop headset (VrManagerStandalone.VrLibrary).
 */
public enum StandaloneVrLibrary
{
    Unknown,
    Oculus,
    OpenVr
}
