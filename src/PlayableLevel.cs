/*
 * The levels a player can pick, by their short names; Gnog.Utility.PlayableLevelToGameLevel maps
 * them to GameLevel.
 */
public enum PlayableLevel
{
    Cabin,
    Candy,
    Elevator,
    Log,
    Science,
    Shuttle,
    Submarine,
    Synth,
    ArBedroom,
    ArSynth,
    ArFlowr
}
