/*
 * Awards the lab secret once the chalkboard has moved far enough during a single grab. Grab and
 * release messages toggle grabbed, and each grab resets cumulative to zero. While grabbed,
 * LateUpdate averages the per-frame change of chalkboardInterp over the last ten frames. It adds
 * that average to cumulative until the total exceeds movementForAchievement.
 */
using UnityEngine;

public class AchievementWatcherLabSecret : MonoBehaviour {
	[SerializeField]
	GameObject chalkboardObj;

	/// <summary>
	/// Needs INTERP_CHALKBOARD
	/// </summary>
	[SerializeField]
	Interpolator chalkboardInterp;

	[SerializeField]
	float movementForAchievement = 10.0f;

	/// <summary>
	/// Holds the last ten absolute per-frame changes, index 0 newest; it is created in Start and is
	/// not cleared by Grab, so a new grab starts with the old history.
	/// </summary>
	float[] valBuffer;

	bool done;
	bool grabbed;
	float prevVal;
	float cumulative;

	[SerializeField]
	Destroyables destroyType = Destroyables.Component;

	/// <summary>
	/// Only a grab of chalkboardObj starts tracking; grabs of any other widget are ignored.
	/// </summary>
	void MsgGrabbedWidget(GameObject obj) {
		if (obj == chalkboardObj) {
			Grab();
		}
	}

	void MsgReleasedWidget() {
		if (grabbed) {
			Release();
		}
	}

	void Grab() {
		grabbed = true;
		cumulative = 0.0f;
		prevVal = chalkboardInterp.Value;
	}

	void Release() {
		grabbed = false;
	}

	void AwardAchievement() {
		done = true;
		SingletonMonoBehaviour<GnogAchievements>.Instance.AwardAchievement("ACHIEVEMENT_ID_LAB_SECRET");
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
		valBuffer = new float[10];
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
	}

	void LateUpdate() {
		if (grabbed && !done) {
			float val = chalkboardInterp.Value;
			float diff = Mathf.Abs(val - prevVal);
			float average = 0.0f;
			// Shifts entries 0 to 8 up one slot, dropping index 9, and sums the shifted values,
			// then adds the new diff, so the average spans ten frames. Example: a buffer of all
			// 0.5 and a diff of 1.5 gives (9 × 0.5 + 1.5) / 10 = 0.6 added to cumulative.
			for (int i = 8; 0 <= i; --i) {
				valBuffer[i + 1] = valBuffer[i];
				average += valBuffer[i + 1];
			}
			valBuffer[0] = diff;
			average += diff;
			average /= 10.0f;
			cumulative += average;
			if (cumulative > movementForAchievement) {
				AwardAchievement();
			}
			else {
				// prevVal is updated only when no award happens; the first grabbed frame is
				// measured against the value taken when the grab began.
				prevVal = val;
			}
		}
		else {

		}
	}

	#endregion
}
