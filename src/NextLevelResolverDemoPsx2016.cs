using UnityEngine;



using UnityEngine.SceneManagement;

using Gnog;

/// <summary>
/// Resolver used by this demo: the shuttle leads to the thanks screen; others give an empty string.
/// </summary>
public class NextLevelResolverDemoPsx2016 : INextLevelResolver
{
	private void MsgLevelReachedEndState(GameLevel level)
	{
	}
	
	private const string NAME_DEMO_END_LEVEL = "ThanksForPlaying-PSX";
	
	public override string GetNextLevelName(GameLevel currentLevel)
	{
		switch (currentLevel)
		{
			case GameLevel.Shuttle:
			{
				return NAME_DEMO_END_LEVEL;
			}
		}
		
		return string.Empty;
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
