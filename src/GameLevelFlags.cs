/*
 * One bit per playable level scene, so sets of levels fit in one value.
 */
[System.Flags]
public enum GameLevelFlags
{
    None = 0,
    NightBedroom = 1 << 0,
    WaterSub = 1 << 1,
    WaterCoin = 1 << 2,
    WaterWhale = 1 << 3,
    Synth = 1 << 4,
    Elevator = 1 << 5,
    ForestLog = 1 << 6,
    ForestCabin = 1 << 7,
    ForestDeer = 1 << 8,
    Candy = 1 << 9,
    Shuttle = 1 << 10
}
