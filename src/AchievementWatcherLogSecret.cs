/*
 * Each frame, fails the log secret as soon as the bad branch interpolator rises above zero. It
 * awards the secret once every good branch interpolator has reached 0.1. Both outcomes set done,
 * log the result and remove the watcher as destroyType selects.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementWatcherLogSecret : MonoBehaviour {
	/// <summary>
	/// The bad branch interpolator.
	/// </summary>
	[SerializeField]
	Interpolator badBranchInterp;

	/// <summary>
	/// The good branch interpolators.
	/// </summary>
	[SerializeField]
	List<Interpolator> goodBranchInterp = new List<Interpolator>();

	[SerializeField]
	Destroyables destroyType = Destroyables.Component;

	bool done;

	void AwardAchievement() {
		done = true;
		Debug.Log("Award achievement ACHIEVEMENT_ID_LOG_SECRET");
		SingletonMonoBehaviour<GnogAchievements>.Instance.AwardAchievement("ACHIEVEMENT_ID_LOG_SECRET");
		DestroySelf();
	}

	void FailedAchievement() {
		done = true;
		Debug.Log("Failed achievement ACHIEVEMENT_ID_LOG_SECRET");
		DestroySelf();
	}

	void DestroySelf() {
		switch (destroyType) {
		case Destroyables.Component:
			Destroy(this);
			break;

		case Destroyables.GameObject:
			Destroy(gameObject);
			break;

		case Destroyables.None:
			break;
		}
	}

	#region MonoBehaviour

	void Update() {
		if (done) {
			return;
		}

		// The bad branch is tested first, so a frame meeting both conditions fails; any good
		// branch still below 0.1 ends this frame's check.
		if (0.0f < badBranchInterp.Value) {
			FailedAchievement();
			return;
		}

		foreach (Interpolator itor in goodBranchInterp) {
			if (0.1f > itor.Value) {
				return;
			}
		}
		AwardAchievement();
	}

	#endregion
}
