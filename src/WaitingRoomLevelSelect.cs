/*
 * Runs a level-select room. Awake lays out a character for each level built into the game and
 * picks an entry path, and Start keeps head controls off, listens for grabs and stops the intro
 * clip once it finishes. Grabbing a character's widget starts FlyToLevel. That routine disables
 * controls, slides the room so the camera lines up with the character, and plays an optional
 * transition sound on an object kept across loads. It then silences the mixer while swooping the
 * room toward the camera, loads the level, makes it active and unloads this scene. Update fades
 * the music in.
 */
using UnityEngine;
using System.Collections;

public class WaitingRoomLevelSelect : MonoBehaviour {
	[System.Serializable]
	public class LevelPerson {
		public string description;
		public GameObject characterObj;
		public Widget personWidget;
		public Transform xfmTarget;
		public AnimationClip intoMouthClip;
		public AnimationClip intoMouthClipVr;
		public AnimationClip outOfMouthClip;
		public AudioClip transitionClip;
		public GameLevel gameLevel;
	}

	[SerializeField]
	CarouselControlsAdvanced carousel;

	[SerializeField]
	GenericFacingControls head;
	
	[SerializeField]
	Transform xfmWaitingRoom;
	[SerializeField]
	Transform xfmCamera;

	[SerializeField]
	LevelPerson[] people;

	[SerializeField]
	Transform xfmFurthestLt;
	[SerializeField]
	Transform xfmFurthestRt;

	[SerializeField]
	Animation animComp;
	[SerializeField]
	AnimationClip introAnim;
	
	[SerializeField]
	AnimationClip returnFromPauseAnim;

	[SerializeField]
	AnimationCurve slideCurve;
	[SerializeField]
	float slideSpeed = 1.0f;
	[SerializeField]
	AnimationCurve swoopCurve;
	[SerializeField]
	float swoopTime = 3.0f;

	[SerializeField]
	AudioSource srcAudio;
	[SerializeField]
	AudioSource srcMusic;
	[SerializeField]
	AnimationCurve musicCurve;
	[SerializeField]
	float musicFadeTime = 4.0f;
	[SerializeField]
	AudioClip selectClip;

	[SerializeField]
	UnityEngine.Audio.AudioMixer amxMixer;
	[SerializeField]
	UnityEngine.Audio.AudioMixerSnapshot amxSilent;

	/// <summary>
	/// Set in Start; Update measures the music fade from it.
	/// </summary>
	float startMusicTime;

	void MsgGrabbedWidget(GameObject obj)
	{
		foreach(LevelPerson person in people)
		{
			// Only the first person whose widget colliderObject matches starts a flight, and the
			// loop returns after it.
			if (obj == person.personWidget.colliderObject)
			{
				StartCoroutine(FlyToLevel(person));
				return;
			}
		}
	}

	LevelPerson PersonFromLevel(GameLevel lvl)
	{
		foreach(LevelPerson lp in people)
		{
			if (lp.gameLevel == lvl) { return lp; }
		}
		
		// Returns null when no person is set up for the level.
		return null;
	}

	bool LevelPresentInBuild(GameLevel lvl)
	{
		// Looks up the BuiltLevels flags under the Meta object on every call; a level missing from
		// the switch counts as absent.
		Meta meh = Object.FindObjectOfType<Meta>();
		BuiltLevels built = meh.gameObject.GetComponentInChildren<BuiltLevels>();

		switch(lvl)
		{
			case GameLevel.Candy:
				return built.candy;
			case GameLevel.Elevator:
				return built.elevator;
			case GameLevel.ForestCabin:
				return built.cabin;
			case GameLevel.ForestLog:
				return built.log;
			case GameLevel.NightBedroom:
				return built.bedroom;
			case GameLevel.Science:
				return built.science;
			case GameLevel.Shuttle:
				return built.shuttle;
			case GameLevel.Synth:
				return built.synth;
			case GameLevel.WaterCoin:
				return built.coin;
			case GameLevel.WaterSub:
				return built.submarine;
			case GameLevel.WaterWhale:
				return built.whale;
			default:
				return false;
		}
	}

	void PlaceAllPeople()
	{
		// Left x minus right x. People are placed from the right marker by adding multiples of the
		// spacing.
		float range = xfmFurthestLt.position.x - xfmFurthestRt.position.x;
		
		int numPeople = 0;
		for(int i=0; i<people.Length; i++)
		{
			if ( LevelPresentInBuild(people[i].gameLevel) )
			{
				numPeople++;
			}
		}
		
		// Fewer people use less of the span. With a 20-unit range, 2 people give range 5 and
		// spacing 2.5, 4 people give 10 and 2.5, and 6 people give 20 and about 3.33.
		if (2 >= numPeople)
		{
			range /= 4;
		}
		else if (5 >= numPeople)
		{
			range /= 2;
		}
		else {}
		
		// With no built levels this float division is non-finite, but the loop below then places
		// no one, so the value goes unused.
		float aroundSize = range / numPeople;
		
		int aroundIndex = 0;
		for(int i=0; i<people.Length; i++)
		{
			bool present = LevelPresentInBuild(people[i].gameLevel);
			// Characters for levels absent from the build are hidden.
			people[i].characterObj.SetActive(present);
			
			if (present)
			{
				Vector3 pos = people[i].characterObj.transform.position;
				// The first present person sits on the right marker and each later one steps by
				// aroundSize, so the last sits at range × (n−1)/n.
				pos.x = xfmFurthestRt.position.x + aroundIndex * aroundSize;
				people[i].characterObj.transform.position = pos;
				aroundIndex += 1;
			}
			else {}
		}
	}

	bool ComingFromLevel()
	{
		// I'm sure there are more robust ways of doing this, but hey.
		
		bool kev = false;
		
		// Only these seven levels count; a previous level of Candy, Elevator, Shuttle or Synth
		// returns false.
		if (	SingletonMonoBehaviour<GameLevelObserver>.Instance.PreviousLevel == GameLevel.ForestCabin ||
				SingletonMonoBehaviour<GameLevelObserver>.Instance.PreviousLevel == GameLevel.ForestLog ||
				SingletonMonoBehaviour<GameLevelObserver>.Instance.PreviousLevel == GameLevel.NightBedroom ||
				SingletonMonoBehaviour<GameLevelObserver>.Instance.PreviousLevel == GameLevel.Science ||
				SingletonMonoBehaviour<GameLevelObserver>.Instance.PreviousLevel == GameLevel.WaterCoin ||
				SingletonMonoBehaviour<GameLevelObserver>.Instance.PreviousLevel == GameLevel.WaterSub ||
				SingletonMonoBehaviour<GameLevelObserver>.Instance.PreviousLevel == GameLevel.WaterWhale 	)
		{
			kev = true;
		}
		
		return kev;
	}

	IEnumerator FlyToLevel(LevelPerson person)
	{
		yield return null;
		
		EventManager.Push( Events.EvtControlsDisabled.ToString(), new object[] {true} );
		
		Destroy(Object.FindObjectOfType<LevelSelectCameraScreenPush>());

		CursorControls cursor = Object.FindObjectOfType<CursorControls>();
		// This same cursor is handed to the scene load further down.
		cursor.gameObject.SetActive(false);
		
		yield return null;
		
		srcAudio.PlayOneShot(selectClip);
		
		Vector3 cameraSlideStart = xfmCamera.position; 
		Vector3 cameraSlideStop = xfmCamera.position;
		cameraSlideStop.x = person.xfmTarget.position.x;
		
		Vector3 roomSlideStart = xfmWaitingRoom.position; 
		// The room moves by the negative of the camera's x offset, so the camera stays still while
		// the chosen person slides in front of it.
		Vector3 roomSlideStop = roomSlideStart - (cameraSlideStop - cameraSlideStart);
		
		float startTime = Time.time;
		float slideDist = Mathf.Abs(cameraSlideStart.x - cameraSlideStop.x);
		// Duration scales with distance: 6 units at slideSpeed 2 takes 3 seconds, and zero
		// distance skips the loop.
		float slideTime = slideDist / slideSpeed;
		
		while(Time.time - startTime < slideTime)
		{
			// along runs from 0 to just under 1 and is remapped through slideCurve.
			float along = (Time.time-startTime) / slideTime;
			float curveAlong = slideCurve.Evaluate(along);
			
			xfmWaitingRoom.position = Vector3.Lerp(roomSlideStart, roomSlideStop, curveAlong);
			
			yield return null;
		}
		
		yield return null; // make sure transform updates even if of low or no delta
		// Snaps to the exact stop, since the last loop frame ends with along below 1.
		xfmWaitingRoom.position = roomSlideStop;
		
		if ( person.transitionClip )
		{
			GameObject handoffAudioHold = new GameObject("Handoff audio");
			// The holder is kept across scene loads so the transition clip can keep playing.
			// HandoffThing gets twice the clip length as timeBeforeDeletion.
			DontDestroyOnLoad(handoffAudioHold);
			HandoffThing handoff = handoffAudioHold.AddComponent<HandoffThing>();
			handoff.timeBeforeDeletion = person.transitionClip.length * 2.0f;
			handoff.Handoff();
			
			// Put new sounds in. Really, this doesn't have to be a new game object.
			AudioSource otherAudio = handoffAudioHold.AddComponent<AudioSource>();
			otherAudio.clip = person.transitionClip;
			otherAudio.Play();
		}
		
		// The mixer moves to the silent snapshot over the same span as the swoop.
		amxSilent.TransitionTo(swoopTime);
		
		// Loads SaveLoadIcon additively without waiting for it.
		UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("SaveLoadIcon", UnityEngine.SceneManagement.LoadSceneMode.Additive);
		if (person.intoMouthClip)
		{
			animComp.Blend(person.intoMouthClip.name, 1.0f, 0.0f);
		}
		
		Vector3 roomSwoopStart = roomSlideStop;
		// Adds the full offset from the target to the camera, so the target reaches the camera
		// position when swoopCurve reaches 1.
		Vector3 roomSwoopStop = roomSwoopStart + (xfmCamera.position - person.xfmTarget.position);
		
		startTime = Time.time;
		while(Time.time - startTime < swoopTime)
		{
			float along = (Time.time-startTime) / swoopTime;
			float curveAlong = swoopCurve.Evaluate(along);
			
			xfmWaitingRoom.position = Vector3.Lerp(roomSwoopStart, roomSwoopStop, curveAlong);
			
			yield return null;
		}
		
		yield return null; // make sure transform updates even if of low or no delta
		
		LevelMaster levelMaster = Object.FindObjectOfType<LevelMaster>();
		string thisLevelName = Gnog.Utility.GameLevelToLevelName(levelMaster.thisLevel);
		
		string nextLevelName = Gnog.Utility.GameLevelToLevelName(person.gameLevel);
		AsyncOperation async = Gnog.Utility.LoadSceneAsync(nextLevelName, cursor);
		// Polls each frame until the load reports done.
		while (!async.isDone)
		{
			yield return null;
		}
		// We need the next scene to be active otherwise the event system from our UI doesn't find it even if it's destroyed.
		yield return null;
		
		SaveLoadInstantaneous load = Object.FindObjectOfType<SaveLoadInstantaneous>();
		// Any SaveLoadInstantaneous found is marked ended; if none is found, this step is skipped.
		if (load) { load.ended = true; }
		
		UnityEngine.SceneManagement.Scene nextLevelScene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(nextLevelName);
		UnityEngine.SceneManagement.SceneManager.SetActiveScene(nextLevelScene);
		
		Gnog.Utility.ActivateNextScene(nextLevelName);
		
		// Unloads the scene holding this object, after the next scene has been made active.
		UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(gameObject.scene);
		
		yield return null;
	}

	void Awake()
	{
		PlaceAllPeople();
		
		Meta meta = Object.FindObjectOfType<Meta>();
		// There are three entry paths. A restart for level select plays returnFromPauseAnim, and
		// arriving from one of ComingFromLevel's levels turns the carousel intro off. Anything
		// else turns the intro on and sets the animation to play automatically.
		if ( meta && (meta.restartReason == Meta.RestartReason.GoToLevelSelect) )
		{
			animComp.Play(returnFromPauseAnim.name);
		}
		else if ( ComingFromLevel() )
		{
			carousel.doIntroAnim = false;
		}
		else
		{
			carousel.doIntroAnim = true;
			animComp.playAutomatically = true;
		}
	}
	
	IEnumerator Start () {
		startMusicTime = Time.time;
		
		// The serialized head is replaced by whichever GenericFacingControls FindObjectOfType
		// returns.
		head = Object.FindObjectOfType<GenericFacingControls>();
		head.Disabled = true;
		
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
	
		yield return null;
		
		// Waits until introAnim's normalizedTime reaches 1, one full play, before stopping it.
		while(1.0f > animComp[introAnim.name].normalizedTime)
		{
			yield return null;
		}
		
		animComp.Stop(introAnim.name);
	}
	
	void Update () {
		// Disabled is set again every frame, so head controls stay off while this room runs.
		if (head) { head.Disabled = true; }
		
		// For musicFadeTime seconds after Start, the volume follows musicCurve: 2 seconds into a
		// 4-second fade samples the curve at 0.5. Afterwards the volume stays at its last set
		// value.
		if ( Time.time - startMusicTime < musicFadeTime )
		{
			float along = (Time.time - startMusicTime) / musicFadeTime;
			along = musicCurve.Evaluate(along);
			srcMusic.volume = along;
		}
	}
}
