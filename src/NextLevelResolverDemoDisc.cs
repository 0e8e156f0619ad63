using UnityEngine;



using Gnog;

using UnityEngine.SceneManagement;

/// <summary>
/// Demo-disc routing: the bedroom leads to the demo ending, and any level not listed returns an
/// empty string.
/// </summary>
public class NextLevelResolverDemoDisc : INextLevelResolver
{
    private void MsgLevelReachedEndState(GameLevel level)
    {
    }

    private const string NAME_DEMO_END_LEVEL = "PsvrDemoDiscEnding";

    public override string GetNextLevelName(GameLevel currentLevel)
    {
        switch (currentLevel)
        {
            case GameLevel.NightBedroom:
            {
                return NAME_DEMO_END_LEVEL;
            }
            case GameLevel.IntroCharacter:
            {
                // here to solve the bootstrap loading issues some playtesters see the 
                // load video /PS VR logo
                return Utility.GameLevelToLevelName(GameLevel.NightBedroom);
            }
        }

        return string.Empty;
    }

    // Used to instantiate when added to a gameobject in the editor,
    // but also used way more directly in LevelMaster via adding this
    // component to a childless existing node.
    void Awake()
    {
        // A disabled component removes itself, so a resolver added disabled never registers for
        // end-state messages.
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
