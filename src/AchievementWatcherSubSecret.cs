/*
 * Awards the submarine secret on the first frame the diver interpolator reaches diverThreshold,
 * 0.99 by default. Update has no failing condition. done keeps the award from repeating when
 * destroyType is None.
 */
using UnityEngine;

public class AchievementWatcherSubSecret : MonoBehaviour {
	/// <summary>
	/// The interpolator looking at the diver position.
	/// </summary>
	[SerializeField]
	Interpolator diverInterpolator;

	[SerializeField]
	float diverThreshold = 0.99f;

	[SerializeField]
	Destroyables destroyType = Destroyables.Component;

	bool done;

	void AwardAchievement() {
		done = true;
		SingletonMonoBehaviour<GnogAchievements>.Instance.AwardAchievement("ACHIEVEMENT_ID_SUBMARINE_SECRET");
		DestroySelf();
	}

	void FailedAchievement() {
		done = true;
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

		// Uses <=, so a value exactly equal to the threshold counts.
		if (diverThreshold <= diverInterpolator.Value) {
			AwardAchievement();
		}
	}

	#endregion
}
