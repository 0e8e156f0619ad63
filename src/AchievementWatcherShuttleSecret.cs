/*
 * Awards the shuttle secret when the spin object's collider stays grabbed for longer than spinTime
 * seconds in one hold. Grab and release messages, from send-message components added in Start,
 * toggle grabbed. Each grab restarts the timer from Time.time, and Update compares the time held
 * with spinTime.
 */
using UnityEngine;

public class AchievementWatcherShuttleSecret : MonoBehaviour {
	[SerializeField]
	GameObject spinObjCollider;

	[SerializeField]
	float spinTime = 20.0f;

	[SerializeField]
	Destroyables destroyType = Destroyables.Component;

	bool done;
	bool grabbed;
	float startTime;

	void MsgGrabbedWidget(GameObject obj) {
		if (obj == spinObjCollider) {
			Grab();
		}
	}

	/// <summary>
	/// Any release ends a hold in progress, whichever widget was let go.
	/// </summary>
	void MsgReleasedWidget() {
		if (grabbed) {
			Release();
		}
	}

	void Grab() {
		grabbed = true;
		// Restarting here means letting go and grabbing again begins a new count instead of
		// resuming; with the default 20, the award comes on the first frame more than 20 seconds
		// after this grab.
		startTime = Time.time;
	}

	void Release() {
		grabbed = false;
	}

	void AwardAchievement() {
		done = true;
		Debug.Log("Award achievement ACHIEVEMENT_ID_SHUTTLE_SECRET");
		SingletonMonoBehaviour<GnogAchievements>.Instance.AwardAchievement("ACHIEVEMENT_ID_SHUTTLE_SECRET");
		DestroySelf();
	}

	void FailedAchievement() {
		done = true;
		Debug.Log("Failed achievement ACHIEVEMENT_ID_SHUTTLE_SECRET");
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
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
	}

	void Update() {
		if (done) {
			return;
		}
		if (grabbed) {
			if (Time.time - startTime > spinTime) {
				AwardAchievement();
			}
		}
		else {
		}
	}

	#endregion
}
