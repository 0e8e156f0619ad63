/*
 * Singleton that reports achievements to whichever platform Social.Active refers to. When
 * doAchievements is true, Start waits half a second and asks the active platform to authenticate
 * the local user. ProcessAuthentication logs the result and starts DoWaitForAchievements on
 * success. The level watchers call AwardAchievement, which reports full progress for an id only
 * while doAchievements is true. delayedCheevosToLvlSel holds ids that a watcher queued instead of
 * awarding.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.SocialPlatforms;

// This is used because it has id and achievedDescription vars editable.
public class GnogAchievementDescription : IAchievementDescription {
	string m_achievedDescription;
	string m_id;
	string m_unachievedDescription;

	/// <summary>
	/// achievedDescription, id and unachievedDescription are the only members with setters; hidden,
	/// points, image and title return the fixed values false, 0, null and null.
	/// </summary>
	public string achievedDescription {
		get {
			return m_achievedDescription;
		}
		set {
			m_achievedDescription = value;
		}
	}

	public bool hidden {
		get {
			return false;
		}
	}

	public string id {
		get {
			return m_id;
		}
		set {
			m_id = value;
		}
	}

	public Texture2D image {
		get {
			return null;
		}
	}

	public int points {
		get {
			return 0;
		}
	}

	public string title {
		get {
			return null;
		}
	}

	public string unachievedDescription {
		get {
			return m_unachievedDescription;
		}
		set {
			m_unachievedDescription = value;
		}
	}
}


public class GnogAchievements: SingletonMonoBehaviour<GnogAchievements> {

	//////////////////////////////////////////////////////////////////////
    // DEFINITIONS
    // The const strings specify how achievements work

    // Completed level achievements
	public const string ACHIEVEMENT_ID_FINISHED_BEDROOM = "ACHIEVEMENT_ID_FINISHED_BEDROOM";
	public const string ACHIEVEMENT_ID_FINISHED_CABIN = "ACHIEVEMENT_ID_FINISHED_CABIN";
	public const string ACHIEVEMENT_ID_FINISHED_CANDY = "ACHIEVEMENT_ID_FINISHED_CANDY";
	public const string ACHIEVEMENT_ID_FINISHED_ELEVATOR = "ACHIEVEMENT_ID_FINISHED_ELEVATOR";
	public const string ACHIEVEMENT_ID_FINISHED_LAB = "ACHIEVEMENT_ID_FINISHED_LAB";
	public const string ACHIEVEMENT_ID_FINISHED_LOG = "ACHIEVEMENT_ID_FINISHED_LOG";
	public const string ACHIEVEMENT_ID_FINISHED_SHUTTLE = "ACHIEVEMENT_ID_FINISHED_SHUTTLE";
	public const string ACHIEVEMENT_ID_FINISHED_SUBMARINE = "ACHIEVEMENT_ID_FINISHED_SUBMARINE";
	public const string ACHIEVEMENT_ID_FINISHED_SYNTH = "ACHIEVEMENT_ID_FINISHED_SYNTH";

	// Secret achievements
	public const string ACHIEVEMENT_ID_BEDROOM_SECRET = "ACHIEVEMENT_ID_BEDROOM_SECRET";
	/// <summary>
	/// The watcher scripts pass these same ids as string literals, not through these constants, so
	/// a changed value must be changed there as well.
	/// </summary>
	public const string ACHIEVEMENT_ID_CABIN_SECRET = "ACHIEVEMENT_ID_CABIN_SECRET";
	public const string ACHIEVEMENT_ID_CANDY_SECRET = "ACHIEVEMENT_ID_CANDY_SECRET";
	public const string ACHIEVEMENT_ID_ELEVATOR_SECRET = "ACHIEVEMENT_ID_ELEVATOR_SECRET";
	public const string ACHIEVEMENT_ID_LAB_SECRET = "ACHIEVEMENT_ID_LAB_SECRET";
	public const string ACHIEVEMENT_ID_LOG_SECRET = "ACHIEVEMENT_ID_LOG_SECRET";
	public const string ACHIEVEMENT_ID_SHUTTLE_SECRET = "ACHIEVEMENT_ID_SHUTTLE_SECRET";
	public const string ACHIEVEMENT_ID_SUBMARINE_SECRET = "ACHIEVEMENT_ID_SUBMARINE_SECRET";
	public const string ACHIEVEMENT_ID_SYNTH_SECRET = "ACHIEVEMENT_ID_SYNTH_SECRET";

	// Completion achievements
	public const string ACHIEVEMENT_ID_UNBOXED_EVERYTHING = "ACHIEVEMENT_ID_UNBOXED_EVERYTHING";
	public const string ACHIEVEMENT_ID_FINISHED_GAME = "ACHIEVEMENT_ID_FINISHED_GAME";


	/// <summary>
	/// Prefix on every log line this class writes.
	/// </summary>
	const string STR_DEBUG_TEXT_PREFIX = "[GNOG] ";

	// This is here so we can disable the achievement system for debugging
	// The game has to be recompiled, because otherwise there are too many places to check
	// for this bool, some in IEnumerators
	public bool doAchievements = false;

	/// <summary>
	/// When achievemnts are awarded by the test level, they get delayed for one more level switch.
	/// </summary>
	public List<string> delayedCheevosToLvlSel = new List<string>();

	// Awards earned before the local user is authenticated, reported once authentication succeeds.
	List<string> pendingAwards = new List<string>();

	/// <summary>
	/// Callback given to Social.Active.Authenticate; on success it reports awards held while
	/// unauthenticated, and on failure it only logs, leaving them held.
	/// </summary>
	void ProcessAuthentication(bool success) {
	    if (success)  {
	    	Debug.Log(STR_DEBUG_TEXT_PREFIX + "Achievement system authenticated.");
	    	foreach (string pendingId in pendingAwards) {
	    		Social.Active.ReportProgress(pendingId, 100.0, CallbackReportProgress);
	    	}
	    	pendingAwards.Clear();
	        StartCoroutine(DoWaitForAchievements());
	    }
	    else {
    		Debug.Log(STR_DEBUG_TEXT_PREFIX + "Achievement system failed to authenticate.");
	    }
	}

	/// <summary>
	/// Reads descriptions.Length directly, so it expects a non-null array; an empty one is logged
	/// as an error.
	/// </summary>
	void ProcessLoadedAchievementDescriptions(IAchievementDescription[] descriptions) {
	    if (descriptions.Length == 0) {
	    	Debug.LogError(STR_DEBUG_TEXT_PREFIX + "Error: no descriptions found");
	    }
	    else {

	    }
	}

	/// <summary>
	/// Reports 100.0, which Unity's social API treats as fully completed, with
	/// CallbackReportProgress as the result callback; while doAchievements is false, awards are
	/// dropped rather than queued, so they are never sent later.
	/// </summary>
	public void AwardAchievement(string id) {
		if (doAchievements) {
	    	print(STR_DEBUG_TEXT_PREFIX + "Earned achievement: " + id + ".");

		    if (!Social.localUser.authenticated) {
		    	if (!pendingAwards.Contains(id)) {
		    		pendingAwards.Add(id);
		    	}
		    	return;
		    }

		    Social.Active.ReportProgress(id, 100.0, CallbackReportProgress);
		}
	}

	IEnumerator DoWaitForAchievements() {
		yield break;
	}

	void CallbackReportProgress(bool b) {
		
	}

	/// <summary>
	/// Declared as IEnumerator so Unity runs Start as a coroutine, which allows the half-second
	/// wait; with doAchievements false it logs and exits before authenticating.
	/// </summary>
	IEnumerator Start() {
		if (!doAchievements) {
	    	Debug.Log(STR_DEBUG_TEXT_PREFIX + "Achievement system disabled.");
			yield break;
		}
		else {
	    	Debug.Log(STR_DEBUG_TEXT_PREFIX + "Achievement system initialising.");
		}

	    // Any award reported during this wait is held until authentication succeeds.
	    yield return new WaitForSeconds(0.5f);
	    
	    // Authenticate and register a ProcessAuthentication callback
	    // This call needs to be made before we can proceed to other calls in the Social API
	    Social.Active.Authenticate(Social.localUser, ProcessAuthentication);
	}

	void Update() {
		
	}

	/// <summary>
	/// Calls the base OnDestroy so the singleton base class still runs its own handling.
	/// </summary>
	public override void OnDestroy () {
		base.OnDestroy();
	}
}
