/*
 * Data-only component recording which level is being left, the reason, and whether leaving
 * finishes the game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLevelLeavingToken : MonoBehaviour {
    public enum LeavingReason {
        Unknown = 0,
        Quit,
        Finish,
    }
    public GameLevel level;
    public LeavingReason reason;
    public bool finishesGame;
}
