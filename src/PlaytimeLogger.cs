/*
 * Times a level from the level-start event to the end-state event and sends the elapsed seconds as
 * a levelFinished analytics event keyed by the level name. Start adds send-message components for
 * both events to this GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Analytics;

public class PlaytimeLogger : MonoBehaviour 
{
	float levelStartTime;
	string levelName;

	void MsgGnogLevelStarts()
	{
		StartLevel();
	}
	void MsgLevelReachedEndState()
	{
		EndLevel();
	}

	void StartLevel()
	{
		LevelMaster lm = Object.FindObjectOfType<LevelMaster>();
		// Falls back to Unknown when no LevelMaster is found.
		if( null != lm ) levelName = lm.thisLevelName;
		else levelName = "Unknown";

		levelStartTime = Time.time;
	}
	void EndLevel()
	{
		float levelPlaytime = Time.time - levelStartTime;

		AnalyticsResult result = Analytics.CustomEvent( "levelFinished", new Dictionary<string, object>()
		{
			{ levelName, levelPlaytime }
		} );
	}

	void Start()
	{
		Gnog.Utility.AddSendMessageComponent( this.gameObject, Events.EvtGnogLevelStarts );
		Gnog.Utility.AddSendMessageComponent( this.gameObject, Events.EvtLevelReachedEndState );
	}
}
