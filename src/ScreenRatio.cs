/*
 * Screen aspect ratios told apart by Gnog.Utility.GetRatio.
 */
public enum ScreenRatio
{
    Ratio4_3,
    Ratio16_9,
    Ratio16_10,
    Unknown
}
