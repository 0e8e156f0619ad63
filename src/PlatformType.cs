/*
 * The platform family the game was built for, as returned by Gnog.Utility.GetPlatformType.
 */
public enum PlatformType
{
    None,
    Mobile,
    PlayStation,
    Standalone
}
