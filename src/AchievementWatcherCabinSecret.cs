/*
 * Each frame, checks two sets of interpolators and settles the cabin secret once. If any
 * failed-recipe interpolator rises above zero, the attempt fails. If every succeed-recipe
 * interpolator reaches 0.1 first, the award goes through the GnogAchievements singleton. Both
 * outcomes set done, then remove the watcher as destroyType selects.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementWatcherCabinSecret : MonoBehaviour {
	/// <summary>
	/// The failed recipe interpolators.
	/// </summary>
	[SerializeField]
	List<Interpolator> failedRecipeInterps = new List<Interpolator>();

	/// <summary>
	/// The succeed recipe interps.
	/// </summary>
	[SerializeField]
	List<Interpolator> succeedRecipeInterps = new List<Interpolator>();

	[SerializeField]
	Destroyables destroyType = Destroyables.Component;

	bool done;

	void AwardAchievement() {
		done = true;
		SingletonMonoBehaviour<GnogAchievements>.Instance.AwardAchievement("ACHIEVEMENT_ID_CABIN_SECRET");
		DestroySelf();
	}

	void FailedAchievement() {
		done = true;
		DestroySelf();
	}

	void DestroySelf() {
		// Unity carries out Destroy at the end of the frame, so the rest of the current Update
		// still runs; None keeps the component alive and relies on done to stop any further
		// checks.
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
		// Failure is tested before success, so a frame that meets both conditions counts as a
		// failure; an empty succeed list awards on the first frame without a failure.
		foreach (Interpolator itor in failedRecipeInterps) {
			if (0.0f < itor.Value) {
				FailedAchievement();
				return;
			}
		}

		foreach (Interpolator itor in succeedRecipeInterps) {
			if (0.1f > itor.Value) {
				return;
			}
		}
		AwardAchievement();
	}

	#endregion
}
