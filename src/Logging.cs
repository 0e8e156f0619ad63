/*
 * Logs an error prefixed with the loaded level's name.
 */
using UnityEngine;

public class Logging {
	public static void LogError(string err)
	{
		Debug.LogError(Application.loadedLevelName + ": " + err);
	}
}
