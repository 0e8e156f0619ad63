/*
 * An IAchievement whose only working member is the id getter; pressing B reports the achievement
 * fully complete to Social once and logs the result when the callback arrives.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AchievementBedroomSecret : MonoBehaviour, IAchievement
{
	private const string ACHIEVEMENT_ID = "BEDROOM_SECRET";

	private bool resolved = false;

	public bool completed
	{
		get { throw new NotSupportedException(); }
	}

	public bool hidden
	{
		get { throw new NotSupportedException(); }
	}

	public string id
	{
		get { return ACHIEVEMENT_ID; }
		set { throw new NotSupportedException(); }
	}

	public DateTime lastReportedDate
	{
		get { throw new NotSupportedException(); }
	}

	public double percentCompleted
	{
		get { throw new NotSupportedException(); }
		set { throw new NotSupportedException(); }
	}

	public void ReportProgress(Action<bool> callback)
	{
		throw new NotSupportedException();
	}

	private void FinishedReporting(bool success)
	{
		print("Reported '" + id + "' achievement, result was " + success + ".");
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.B) && !resolved)
		{
			Social.ReportProgress(id, 100, FinishedReporting);
			// Set right after the report, so later B presses never report again, whether or not
			// the report succeeded.
			resolved = true;
		}
	}
}
