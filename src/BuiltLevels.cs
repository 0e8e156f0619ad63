/*
 * Holds inspector flags for a set of levels together with a level-select choice, and turns that
 * choice into a scene-name string.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ArabicSupport;
using InControl;



public class BuiltLevels : MonoBehaviour {
    public enum LevelSelectOption {
        None = 0,
        WaitingRoom,
        Carousel,
    }
    public LevelSelectOption levelSelect;
    public bool lvlSel;
    public bool candy;
    public bool elevator;
    public bool cabin;
    public bool deer;
    public bool log;
    public bool bedroom;
    public bool science;
    public bool shuttle;
    public bool synth;
    public bool	coin;
    public bool submarine;
    public bool whale;
    public bool flowr;

    /// <summary>
    /// None gives an empty string. So does any value outside the three defined members, since it
    /// falls past the switch; casting 5 to the enum, for example, returns empty.
    /// </summary>
    public static string LevelSelectName(LevelSelectOption opt) {
        switch(opt) {
            case LevelSelectOption.None:
                return string.Empty;
            case LevelSelectOption.WaitingRoom:
                return "levelSelect-waitingRoom";
            case LevelSelectOption.Carousel:
                return "levelSelect-carousel";
        }
        return string.Empty;
    }
}
