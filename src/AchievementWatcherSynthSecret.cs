/*
 * Awards the synth secret once every watched interpolator has exceeded threshold at least once.
 * They may do so in any order and need not be above it at the same time. Start copies the
 * serialized list into remainingInterpolators. Each Update removes the entries above threshold and
 * awards when none remain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementWatcherSynthSecret : MonoBehaviour {
	/// <summary>
	/// The interpolators that all have to pass the threshold.
	/// </summary>
	[SerializeField]
	List<Interpolator> watchedInterpolators = new List<Interpolator>();

	[SerializeField]
	float threshold = 0.9f;

	[SerializeField]
	Destroyables destroyType = Destroyables.Component;

	bool done;
	/// <summary>
	/// Working copy that only shrinks; watchedInterpolators itself stays unchanged.
	/// </summary>
	List<Interpolator> remainingInterpolators = new List<Interpolator>();
	List<Interpolator> deleted = new List<Interpolator>();

	void AwardAchievement() {
		done = true;
		Debug.Log("Award achievement ACHIEVEMENT_ID_SYNTH_SECRET");
		SingletonMonoBehaviour<GnogAchievements>.Instance.AwardAchievement("ACHIEVEMENT_ID_SYNTH_SECRET");
		DestroySelf();
	}

	void FailedAchievement() {
		done = true;
		Debug.Log("Failed achievement ACHIEVEMENT_ID_SYNTH_SECRET");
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

	void Start() {
		foreach (Interpolator itor in watchedInterpolators) {
			remainingInterpolators.Add(itor);
		}
	}

	void Update() {
		if (done) {
			return;
		}
		// Matches are gathered first and removed afterward because removing from a List inside its
		// foreach throws InvalidOperationException. Example: values 0.95, 0.5 and 0.92 against 0.9
		// remove two entries this frame and leave one.
		deleted.Clear();
		foreach (Interpolator itor in remainingInterpolators) {
			if (threshold < itor.Value) {
				deleted.Add(itor);
			}
		}
		foreach (Interpolator itor in deleted) {
			remainingInterpolators.Remove(itor);
		}
		// An empty watched list awards on the first Update.
		if (0 == remainingInterpolators.Count) {
			AwardAchievement();
		}
	}

	#endregion
}
