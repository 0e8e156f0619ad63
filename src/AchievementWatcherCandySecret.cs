/*
 * Waits for any chocolate-tap interpolator to pass 0.1, then opens a window of secondsBeforeFail
 * seconds. The chocolate win interpolator must pass 0.1 within it to award the candy secret.
 * startedWatching keeps Update from starting that window twice. If the window runs out while the
 * watcher still exists, FailedAchievement removes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchievementWatcherCandySecret : MonoBehaviour {
	/// <summary>
	/// The chocair watcher.
	/// </summary>
	[SerializeField]
	Interpolator chocoWinInterp;

	[SerializeField]
	private List<Interpolator> chocolateTaps = new List<Interpolator>();

	[SerializeField]
	private float secondsBeforeFail = 8.0f;

	[SerializeField]
	private Destroyables destroyType = Destroyables.Component;

	bool startedWatching;

	#region coroutines

	/// <summary>
	/// startTime is sampled once and each pass yields one frame, so with the default 8 the win
	/// check runs every frame until 8 seconds after the first tap; an award ends it.
	/// </summary>
	IEnumerator WatchForWin() {
		float startTime = Time.time;
		startedWatching = true;
		while (Time.time - startTime < secondsBeforeFail) {
			if (0.1f < chocoWinInterp.Value) {
				AwardAchievement();
				yield break;
			}
			yield return null;
		}
		FailedAchievement();
	}

	#endregion


	void AwardAchievement() {
		SingletonMonoBehaviour<GnogAchievements>.Instance.AwardAchievement("ACHIEVEMENT_ID_CANDY_SECRET");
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
	}

	void Update() {
		if (startedWatching) {
			return;
		}
		// break stops a second tapped interpolator in the same frame from starting a second
		// coroutine before startedWatching is read again.
		foreach (Interpolator itor in chocolateTaps) {
			if (0.1f < itor.Value) {
				StartCoroutine(WatchForWin());
				break;
			}
		}
	}

	#endregion
}
