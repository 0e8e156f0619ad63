/*
 * Debug switches, set in the inspector. DEBUG_IS_DEBUG_BUILD enables the others:
 * DEBUG_TRIANGLE_WINS_LEVELS lets a button finish the current level or skip the intro,
 * DEBUG_SQUARE_WINS_GAME lets a button finish the game, and DEBUG_FAKE_LAST_LEVEL records the
 * level a debug win was faked in. The empty namespace Gnog.Debug is the one two widget scripts
 * import.
 */
public class GnogDebug : SingletonMonoBehaviour<GnogDebug>
{
    public bool DEBUG_IS_DEBUG_BUILD = false;
    public bool DEBUG_TRIANGLE_WINS_LEVELS = false;
    public bool DEBUG_SQUARE_WINS_GAME = false;
    public GameLevel DEBUG_FAKE_LAST_LEVEL = GameLevel.None;
}

namespace Gnog.Debug
{
}
