/*
 * Fails the elevator secret as soon as any spotted interpolator rises above 0.1 during play. If
 * none has, it queues the achievement when the level end state arrives. Start adds a send-message
 * component for EvtLevelReachedEndState, the event paired with the MsgLevelReachedEndState
 * handler. The award is not reported directly; its id goes into
 * GnogAchievements.delayedCheevosToLvlSel.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementWatcherElevatorSecret : MonoBehaviour {
	/// <summary>
	/// The interpolators to watch that don't change during the for the entirety of the super game level.
	/// </summary>
	[SerializeField]
	List<Interpolator> spottedInterpolators = new List<Interpolator>();

	[SerializeField]
	Destroyables destroyType = Destroyables.Component;

	bool awarding;

	/// <summary>
	/// Rechecks every interpolator at the end state, so a value above 0.1 reached on the last frame
	/// still fails.
	/// </summary>
	void MsgLevelReachedEndState() {
		foreach (Interpolator itor in spottedInterpolators) {
			if (0.1f < itor.Value) {
				FailedAchievement();
				return;
			}
		}
		AwardAchievement();
	}

	void AwardAchievement() {
		SingletonMonoBehaviour<GnogAchievements>.Instance.delayedCheevosToLvlSel.Add("ACHIEVEMENT_ID_ELEVATOR_SECRET");
		DestroySelf();
	}

	void FailedAchievement() {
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
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtLevelReachedEndState);
	}

	void Update() {
		if (awarding) {
			return;
		}
		// Runs every frame so a failure is caught the moment an interpolator moves, not only at
		// the end state.
		foreach (Interpolator itor in spottedInterpolators) {
			if (null != itor && 0.1f < itor.Value) {
				FailedAchievement();
				return;
			}
		}
	}

	#endregion
}
