/*
 * An IAchievement whose members other than the id getter throw NotSupportedException; at runtime
 * it only counts Left Arrow presses in ltFlips.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AchievementSoManyFlips : MonoBehaviour, IAchievement
{
	private int ltFlips = 0;
	private int rtFlips = 0;
	[SerializeField] private int numFlipsEitherSide = 3;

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
		get { return "SO MANY FLIPS"; }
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

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			// Counts one per key press, not per held frame, since GetKeyDown is true only on the
			// frame the key goes down.
			ltFlips++;
		}
	}
}
