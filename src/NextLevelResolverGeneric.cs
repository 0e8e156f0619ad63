using UnityEngine;



using Gnog;

using UnityEngine.SceneManagement;

/// <summary>
/// Maps one source level to one destination; any other level gives an empty string.
/// </summary>
public class NextLevelResolverGeneric : INextLevelResolver
{
	[SerializeField]
	private GameLevel srcLevel;
	
	[SerializeField]
	private GameLevel destLevel;
	
	public override string GetNextLevelName(GameLevel currentLevel)
	{
		if (currentLevel == srcLevel)
		{
			return Utility.GameLevelToLevelName(destLevel);
		}
		else
		{
			return string.Empty;
		}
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
