/*
 * Singleton that tracks the current and previous game levels. When the level-reached-end-state
 * message arrives, it attaches a leaving token marked Finish for that level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using InControl;
using Gnog;

public class GameLevelObserver : SingletonMonoBehaviour<GameLevelObserver> {
    public GameLevel PreviousLevel { get; private set; }
    private GameLevel _currentLevel;
    public GameLevel CurrentLevel {
        get { return _currentLevel; }
        // Every assignment shifts the old value into PreviousLevel, so setting the same level
        // twice makes both equal.
        set {
            PreviousLevel = _currentLevel;
            _currentLevel = value;
        }
    }

    void MsgLevelReachedEndState(GameLevel level) {
        GameLevelLeavingToken token = gameObject.AddComponent<GameLevelLeavingToken>();
        token.level = level;
        token.reason = GameLevelLeavingToken.LeavingReason.Finish;
    }

    void Awake() {
        PreviousLevel = CurrentLevel = GameLevel.None;

        Utility.AddSendMessageComponent(gameObject, Events.EvtLevelReachedEndState);
    }
}
