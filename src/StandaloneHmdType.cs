/*
 * The kind of desktop headset found (VrManagerStandalone.HmdType).
 */
public enum StandaloneHmdType
{
    Unknown,
    Oculus,
    OpenVr
}
