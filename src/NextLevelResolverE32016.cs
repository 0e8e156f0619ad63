using UnityEngine;



using Gnog;

using UnityEngine.SceneManagement;

/// <summary>
/// Goes back to the waiting room until the bedroom, the shuttle and either candy or synth have each
/// reached their end state.
/// </summary>
public class NextLevelResolverE32016 : INextLevelResolver
{
    private bool finishedBedroom;
    private bool finishedShuttle;
    private bool finishedThird;

    private void MsgLevelReachedEndState(GameLevel level)
    {
        switch(level)
        {
            case GameLevel.NightBedroom:{ finishedBedroom = true; break; }    
            case GameLevel.Shuttle:     { finishedShuttle = true; break; }    
            // Candy and Synth count as the same third requirement.
            case GameLevel.Candy:
            case GameLevel.Synth:       { finishedThird = true; break; }    
            default:                    { break; }
          }
    }

    public override string GetNextLevelName(GameLevel currentLevel)
    {
        // waiting room
        return finishedBedroom && finishedShuttle && finishedThird ? "ThanksForPlaying" : "levelSelect-waitingRoom";
    }

    // Used to instantiate when added to a gameobject in the editor,
    // but also used way more directly in LevelMaster via adding this
    // component to a childless existing node.
    void Awake()
    {
        if (enabled == false)
        {
            Destroy(this);
            return;
        }
    }

    // Use this for initialization
    void Start()
    {
        Utility.AddSendMessageComponent(gameObject, Events.EvtLevelReachedEndState);
    }
}
