/*
 * Runs the AR button on mobile. Pressing the button either toggles a running AR session off or
 * starts a yes/no prompt. The prompt offers to leave AR when in the AR level select, to switch
 * into AR from the title screen or level select, or to recentre anywhere else. After a yes,
 * DoFindArPivot can load the AR level select, then raycasts each frame from the screen centre
 * against detected planes to place and fade a marker, until the user confirms and the camera
 * manager saves the pose. Button handlers and coroutines work together only through the shared
 * bool flags, which the coroutines poll each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Gnog;

public class MobileArLaunchListener : MonoBehaviour {
	/// <summary>
	/// Every visible change goes through this animator, using the parameter names held in the str*
	/// fields below; some are bools set with SetBool, others are triggers.
	/// </summary>
	[SerializeField] Animator animComp = null;

	public ToggleSpriteSwap arButtonSpriteSwap;

	[SerializeField] Text firstPromptText = null;
	/// <summary>
	/// Localisation keys. DoLeaveAr uses the leave key, and DoStartArPrompt picks switch or
	/// recentre for the first prompt and always uses the move key for the second.
	/// </summary>
	[SerializeField] string firstPromptLocStringLeave = null;
	[SerializeField] string firstPromptLocStringRecentre = null;
	[SerializeField] string firstPromptLocStringSwitch = null;

	[SerializeField] Text secondPromptText = null;
	[SerializeField] string secondPromptLocStringMove = null;

	[SerializeField] string strIsVisible=null;
	[SerializeField] string strEnabled=null;
	[SerializeField] string strStartPause=null;
	[SerializeField] string strEndPause=null;

	[SerializeField] string strPromptStartAr=null;
	[SerializeField] string strFindAnchor=null;
	[SerializeField] string strHavePotentialAnchor=null;
	[SerializeField] string strTrgCancelAnchor=null;
	[SerializeField] string strTrgFinishAnchor=null;
	[SerializeField] string strTrgCancelAr=null;
	[SerializeField] string strTrgLeaveAr=null;
	[SerializeField] string strTrgLeaveArEnd=null;

	[SerializeField] string strShowHelpButton=null;
	[SerializeField] string strShowHelpPage=null;

	public GameObject pfbArSetupAnim;
	public GameObject pfbArShowPos;

	public string strArSetupAnimPath = "Assets/Prefabs/Meta/ArSetupAnimation.prefab";
	public string strArShowPos = "Assets/Prefabs/Meta/GnogArPlacement.prefab";
	
	[SerializeField] Transform xfmArSetupAnimParent = null;

	/// <summary>
	/// Outside the editor the search loop overwrites this from AnchorManager.HasAnchored, but in
	/// the editor that branch is empty, so the serialized value decides whether a plane counts as
	/// found.
	/// </summary>
	[SerializeField] bool anchorIsSuggested = false;

	/// <summary>
	/// Set by the pause messages; while true, SignalPressArButton does nothing.
	/// </summary>
	bool paused = false;
	/// <summary>
	/// Tracks whether the button is in its on state; FakePressMainButton clears it whenever the
	/// sprite is toggled back.
	/// </summary>
	bool started = false;

	bool findingPivot = false;

	/// <summary>
	/// Set before the AR level select scene loads and cleared by OnLevelWasLoaded, so DoFindArPivot
	/// waits until that scene exists.
	/// </summary>
	bool waitingForArLvlSel = false;

	/// <summary>
	/// These flags form the handshake between the Signal* button handlers and the coroutines that
	/// poll them each frame.
	/// </summary>
	bool answeredStartAr = false;
	bool responseStartAr = false;
	bool userAcceptedAnchor = false;
	bool cancelSetAnchor = false;
	bool beganPromptToAcceptAnchor = false;

	LevelMaster curLevelMaster = null;
	
	/// <summary>
	/// Kept so SignalAbortArNoCamera can stop the running search.
	/// </summary>
	IEnumerator findArCoroutine;

	GameObject objArShowPos;
	List<AnimateMaterialColour> objArShowPosComps = new List<AnimateMaterialColour>();

	GameObject objArSetupAnim;

	/// <summary>
	/// Moves toward 1 while the centre ray hits a plane and toward 0 otherwise; its value sets the
	/// marker's alpha and the inverse alpha of the setup animation.
	/// </summary>
	Interpolator arUiInterp;
	float arUiLerp = 0.1f;
	/// <summary>
	/// SignalConfirmAnchor only accepts a confirm while this is true, so the saved pose always
	/// comes from a real ray hit.
	/// </summary>
	bool amPointingAtFrame = false;

	GameLevel m_arRequestLevel;

	public GameLevel ArRequestLevel {
		get {
			return m_arRequestLevel;
		}
		private set {
			m_arRequestLevel = value;
		}
	}


	#region MESSAGES
	void MsgPause() {
		paused = true;
	}

	void MsgUnpause() {
		paused = false;
	}

	/// <summary>
	/// The recentre argument is ignored; the button is only disabled.
	/// </summary>
	void MsgControlsDisabled( bool recentre ) {
		animComp.SetBool(strEnabled,false);
	}

	void MsgControlsEnabled() {
		// The button is enabled only where ShouldShowArButton allows it, so messages elsewhere
		// leave it hidden.
		if (ShouldShowArButton()) {
			animComp.SetBool(strEnabled,true);
			animComp.SetBool(strIsVisible,true);
		}
	}
	#endregion


	#region BUTTON INTERACTION
	/// <summary>
	/// Acts as a toggle. If AR is running it cancels an anchor search or turns AR off; otherwise it
	/// chooses which prompt to start from the current LevelMaster's level.
	/// </summary>
	public void SignalPressArButton() {
		if (paused) {
			return;
		}
		curLevelMaster = FindObjectOfType<LevelMaster>();
		ArRequestLevel = curLevelMaster.thisLevel;
		if (started) {
			//stop
			paused = false;
			started = false;
			if (findingPivot) {
				//cut off searching for pivot
				findingPivot = false;
				animComp.SetTrigger(strTrgCancelAnchor);
				StartCoroutine( CancelArSetupReturnToStandard() );
			}
			else {
				//tell Ar to stop
				SignalSwitchToArNo();
				DoneAnchor();
				//reset first prompt
				arButtonSpriteSwap.FakeClick();
			}
		}
		else {
			started = true;
			if (curLevelMaster) {
				switch (curLevelMaster.thisLevel) {
					// Already in AR, so the press offers to leave.
					case GameLevel.ArLvlSelCarousel:
						StartCoroutine( DoLeaveAr() );
						break;

					// From these menus a yes loads the AR level select (startingAr true).
					case GameLevel.TitleScreenMobile:
					case GameLevel.LevelSelectCarousel:
						StartCoroutine( DoStartArPrompt(true) );
						break;

					// In any other level a yes recentres in place without loading a scene.
					default:
						StartCoroutine( DoStartArPrompt(false) );
						break;
				}
			}
		}
	}

	/// <summary>
	/// Stops the search and plays both leave triggers so the UI drops back to the non-AR state,
	/// then toggles the button back.
	/// </summary>
	public void SignalAbortArNoCamera() {
		StopCoroutine(findArCoroutine);
		findingPivot = false;
		paused = false;
		started = false;

		animComp.SetBool(strPromptStartAr, false);
		animComp.SetTrigger(strTrgLeaveAr);
		animComp.SetTrigger(strTrgLeaveArEnd);			

		animComp.SetBool(strShowHelpButton, false);
		animComp.SetBool(strFindAnchor, false);

		animComp.SetBool(strEnabled, true);
		FakePressMainButton();
	}

	public void SignalSwitchToArYes() {
		answeredStartAr = true;
		responseStartAr = true;
	}

	/// <summary>
	/// Unlike the yes path, this also resets started and the button sprite.
	/// </summary>
	public void SignalSwitchToArNo() {
		answeredStartAr = true;
		responseStartAr = false;
		FakePressMainButton();
	}

	/// <summary>
	/// Setting userAcceptedAnchor ends the loop in DoFindArPivot on its next frame.
	/// </summary>
	public void SignalConfirmAnchor() {
		if (amPointingAtFrame) {
			userAcceptedAnchor = true;
			animComp.SetTrigger(strTrgFinishAnchor);
			IosArMeta.Instance.IsUserAnchorApproved = true;
		}
	}

	/// <summary>
	/// Clearing both flags makes the search loop poll AnchorManager again, after all planes are
	/// removed and detection starts over.
	/// </summary>
	public void SignalCancelAnchor() {
		animComp.SetBool(strHavePotentialAnchor,false);
		anchorIsSuggested = false;
		beganPromptToAcceptAnchor = false;
		IosArMeta.Instance.AnchorManager.RemoveAllPlanesAndStartOver();
	}

	public void SignalPressHelpButton() {
		animComp.SetBool(strShowHelpPage,true);
	}

	public void SignalPressEndHelpButton() {
		animComp.SetBool(strShowHelpPage,false);
	}
	#endregion


	/// <summary>
	/// Keeps started in step with the sprite so the next press is read as a start.
	/// </summary>
	void FakePressMainButton() {
		started = false;
		arButtonSpriteSwap.FakeClick();
	}


	/// <summary>
	/// Returns false while a mobile outro is busy. It returns true only when a LevelMaster coexists
	/// with a level select, AR level select or mobile title screen, and, if saving is on, the
	/// garage intro flag has been saved.
	/// </summary>
	bool ShouldShowArButton() {
		//check busy
		if (Gnog.Utility.IsMobile()) {
			GameOutroMaster outro = FindObjectOfType<GameOutroMaster>();
			if (outro && outro.DoingFurbelow) {
				return false;
			}
		}

		//check allowed
		if (FindObjectOfType<LevelMaster>()) {
			LevelSelectCarousel lvlSel = FindObjectOfType<LevelSelectCarousel>();
			LevelSelectCarouselAr lvlSelAr = FindObjectOfType<LevelSelectCarouselAr>();

			TitleScreenMobile mainMenu = FindObjectOfType<TitleScreenMobile>();

			if (lvlSel || lvlSelAr || mainMenu) {
				if (SaveGameSystem.Instance.saveSystemEnabled) {
					if (SaveGameSystem.Instance.GetBool("DATA_PLAYED_GARAGE_INTRO")) {
						return true;
					}
					else {
						return false;
					}
				}
				
				return true;
			}
		}		
		return false;
	}

	/// <summary>
	/// Destroys only the marker; callers destroy the setup animation and interpolator themselves.
	/// </summary>
	void DoneAnchor() {
		findingPivot = false;

		animComp.SetBool(strPromptStartAr, false);
		animComp.SetBool(strFindAnchor, false);
		animComp.SetBool(strShowHelpButton, false);
		animComp.SetBool(strHavePotentialAnchor, false);

		if (null != objArShowPos) {
			GameObject.Destroy(objArShowPos);
		}	
	}

	
	/// <summary>
	/// Uses startingAr false so no scene is loaded, and stores the handle so the search can be
	/// aborted.
	/// </summary>
	public void RestartArInLvlSel() {
		arButtonSpriteSwap.FakeClick();
		findArCoroutine = DoFindArPivot(false);
		StartCoroutine( findArCoroutine );
	}


	/// <summary>
	/// Needs objArShowPos to exist already. Faders go only on the marker's direct children, and the
	/// interpolator starts at 0, so the marker starts invisible and the setup image starts opaque.
	/// </summary>
	void SetupFadingArInterfaces() {
		//add "fade in" components to show position object
		objArShowPosComps.Clear();
		foreach (Transform child in objArShowPos.transform) {
			AnimateMaterialColour fader = child.gameObject.AddComponent<AnimateMaterialColour>();

			fader.colour = Color.white;
			
			objArShowPosComps.Add(fader);
		}
		arUiInterp = gameObject.AddComponent<Interpolator>();
		arUiInterp.description = "Animating AR UI";
		arUiInterp.Value = 0.0f;
	}

	public void ResetUi() {
		animComp.SetBool(strIsVisible,false);
		animComp.SetBool(strEnabled,false);

		animComp.ResetTrigger(strStartPause);
		animComp.ResetTrigger(strEndPause);

		animComp.SetBool(strPromptStartAr,false);
		animComp.SetBool(strFindAnchor,false);
		animComp.SetBool(strHavePotentialAnchor,false);
		animComp.SetBool(strShowHelpButton,false);
		animComp.SetBool(strShowHelpPage,false);

		animComp.ResetTrigger(strTrgCancelAnchor);
		animComp.ResetTrigger(strTrgFinishAnchor);
		animComp.ResetTrigger(strTrgCancelAr);
		animComp.ResetTrigger(strTrgLeaveAr);
		animComp.ResetTrigger(strTrgLeaveArEnd);
	}

	
	/// <summary>
	/// Fills the prompt texts only when both have a GnogTextLanguage, shows the prompt, then waits
	/// frame by frame for SignalSwitchToArYes or No. A yes chains into DoFindArPivot; a no hides
	/// the prompt.
	/// </summary>
	IEnumerator DoStartArPrompt(bool startingAr) {

		GnogTextLanguage txt1 = firstPromptText.GetComponent<GnogTextLanguage>();
		GnogTextLanguage txt2 = secondPromptText.GetComponent<GnogTextLanguage>();
		if (txt1 && txt2) {
			if (startingAr) {
				txt1.localisationString = firstPromptLocStringSwitch;
				txt1.SetText();
			}
			else {
				txt1.localisationString = firstPromptLocStringRecentre;
				txt1.SetText();
			}
			txt2.localisationString = secondPromptLocStringMove;
			txt2.SetText();
		}

		animComp.SetBool(strPromptStartAr, true);

		// Cleared before waiting so an answer left over from an earlier prompt cannot pass
		// straight through.
		answeredStartAr=false;
		responseStartAr=false;
		
		while(!answeredStartAr) {
			yield return null;
		}

		if (responseStartAr) {
			animComp.SetBool(strFindAnchor, true);
		}
		else {
			animComp.SetBool(strPromptStartAr, false);
			findingPivot = false;
			yield break;
		}

		findArCoroutine = DoFindArPivot(startingAr);
		StartCoroutine(findArCoroutine);
	}


	/// <summary>
	/// Either loads the AR level select and waits for it, or fakes a yes and shows the search UI at
	/// once. After a one-second pause it builds the marker and setup animation, then loops until
	/// the user confirms or a cancel arrives.
	/// </summary>
	IEnumerator DoFindArPivot(bool startingAr) {
		findingPivot = true;
		cancelSetAnchor = false;
		if (startingAr) {
			LevelMaster lvlMstr = FindObjectOfType<LevelMaster>();
			string prevLvl = Utility.GameLevelToLevelName(lvlMstr.thisLevel);

			// LoadScene in Single mode replaces the current scenes; OnLevelWasLoaded clears the
			// wait flag once it finishes.
			waitingForArLvlSel = true;
			SceneManager.LoadScene("levelSelect-carousel-ar", LoadSceneMode.Single);
			SceneManager.UnloadSceneAsync(prevLvl);
		}
		else {
			answeredStartAr = true;
			responseStartAr = true;
			animComp.SetBool(strFindAnchor, true);
			animComp.SetBool(strPromptStartAr, true);
			animComp.SetBool(strIsVisible, true);
			animComp.SetBool(strEnabled, true);
		}

		if (startingAr) {
			while (waitingForArLvlSel) {
				yield return null;
			}
		}
		// Gives CancelArSetupReturnToStandard a window to abort before any objects are created.
		yield return new WaitForSeconds( 1.0f );
		if (cancelSetAnchor) {
			yield break;
		}


		Camera mainCam = Camera.main;
		animComp.SetBool(strShowHelpButton, true);

		//SETUP ARKIT
		objArSetupAnim = GameObject.Instantiate (pfbArSetupAnim, xfmArSetupAnimParent) as GameObject;
		Image imgUiSetupAnim = objArSetupAnim.GetComponent<Image>();

		// Created inactive and parented to the camera with unit local scale; its world pose is set
		// every frame the ray hits.
		objArShowPos = (GameObject) GameObject.Instantiate (pfbArShowPos, Vector3.zero, Quaternion.identity);
		objArShowPos.SetActive(false);
		objArShowPos.transform.SetParent(mainCam.transform);
		objArShowPos.transform.localScale = Vector3.one;

		SetupFadingArInterfaces();

		Vector3 endArPosition = Vector3.zero;
		Quaternion endArQuat = Quaternion.identity;

		GnogArCameraManager camManager = FindObjectOfType<GnogArCameraManager>();
		
		//check plane setup
		int layerMask = 1 << IosArMeta.Instance.AnchorManager.planeLayer;

		// Reset here so flags from an earlier attempt cannot end or skip this loop.
		amPointingAtFrame = false;
		userAcceptedAnchor = false;
		cancelSetAnchor = false;
		beganPromptToAcceptAnchor = false;

		while(!userAcceptedAnchor) {
			// Cancel path: tear down everything this coroutine created and leave without saving a
			// pose.
			if (cancelSetAnchor) {
				GameObject.Destroy(objArSetupAnim);
				GameObject.Destroy(objArShowPos);
				GameObject.Destroy(arUiInterp);
				DoneAnchor();
				yield break;
			}



			// Once the accept prompt has begun, the suggestion is not polled again until
			// SignalCancelAnchor clears it.
			if(beganPromptToAcceptAnchor) {
			}
			else {
				if (Application.isEditor) {
				}
				else {
					anchorIsSuggested = (IosArMeta.Instance.AnchorManager != null) 
											&& (IosArMeta.Instance.AnchorManager.HasAnchored);
				}

				if (anchorIsSuggested) {
					beganPromptToAcceptAnchor = true;
					animComp.SetBool(strHavePotentialAnchor,true);
				}
			}



			if (anchorIsSuggested) {
				//cast a ray from the middle of the view
				Ray ray = mainCam.ScreenPointToRay(new Vector3(0.5f*Screen.width,0.5f*Screen.height,0.0f));
				RaycastHit hit;
				if(Physics.Raycast(ray,out hit,float.MaxValue,layerMask)) {
					objArShowPos.SetActive(true);

					// The interpolator target is changed only on transitions, not every frame.
					if (!amPointingAtFrame) {
						amPointingAtFrame = true;
						arUiInterp.GoTo(new SmoothingData(1.0f,arUiLerp),Smoothing.LowPass);
					}

					endArPosition = hit.point;
					endArQuat = Quaternion.identity;

					// faceDir works out to minus the horizontal part of the camera-to-hit vector.
					// For a hit at (0,-1,2) from the origin, cross is (-2,0,0) and faceDir is
					// (0,0,-2), so the marker faces +z, away from the camera, and stays upright.
					Vector3 toCam = endArPosition - mainCam.transform.position;
					Vector3 cross = Vector3.Cross(toCam,Vector3.up);
					Vector3 faceDir = Vector3.Cross(cross,Vector3.up);
					endArQuat = Quaternion.LookRotation(-faceDir,Vector3.up);
					
					objArShowPos.transform.position = endArPosition;
					objArShowPos.transform.rotation = endArQuat;
					
					// The candidate pose is pushed to IosArMeta every frame, before it is
					// confirmed.
					IosArMeta.Instance.SetTransform(endArPosition,endArQuat);
				}
				else {
					objArShowPos.SetActive(false);
					if (amPointingAtFrame) {
						amPointingAtFrame = false;
						arUiInterp.GoTo(new SmoothingData(0.0f,arUiLerp),Smoothing.LowPass);
					}
				}

				//update fading components
				foreach (AnimateMaterialColour comp in objArShowPosComps) {
					Color thisCol = comp.colour;
					thisCol.a = arUiInterp.Value;
					comp.colour = thisCol;
				}

				Color setupCol = imgUiSetupAnim.color;
				setupCol.a = 1-arUiInterp.Value;
				imgUiSetupAnim.color = setupCol;
			}

			yield return null;
		}

		//confirmed AR position
		camManager.PutSceneRootAtThisPoint(endArPosition);
		camManager.Rotation = endArQuat;
		camManager.SaveArCamSetup();

		GameObject.Destroy(objArSetupAnim);
		GameObject.Destroy(objArShowPos);
		GameObject.Destroy(arUiInterp);

		FakePressMainButton();
		DoneAnchor();
	}

	
	/// <summary>
	/// Shows the leave prompt and waits for an answer, then ends the pause either way. On a yes it
	/// ends ARKit, loads the standard level select additively, activates it and unloads the old
	/// scene.
	/// </summary>
	IEnumerator DoLeaveAr() {
		// Captured before loading so the unload targets the AR scene, not the newly loaded one.
		Scene lvlScene = Camera.main.gameObject.scene;
				
		GnogTextLanguage txt = firstPromptText.GetComponent<GnogTextLanguage>();
		if (txt) {
			txt.localisationString = firstPromptLocStringLeave;
			txt.SetText();
		}

		animComp.SetBool(strPromptStartAr, true);

		answeredStartAr=false;
		responseStartAr=false;
		
		while(!answeredStartAr) {
			yield return null;
		}

		MobilePauseMenuListener listen = FindObjectOfType<MobilePauseMenuListener>();
		if (listen) {
			// False skips the end-pause trigger and only re-enables the pause button.
			listen.SignalPauseEnd(false);
		}


		PauseMenuBase pauseBase = FindObjectOfType<PauseMenuBase>();
		pauseBase.Unpause();

		if (responseStartAr) {
			string strLvl = "levelSelect-carousel";

			animComp.SetBool(strEnabled,false);
			animComp.SetBool(strPromptStartAr,false);
			animComp.SetTrigger(strTrgLeaveAr);

			GameLevelObserver observer = SingletonMonoBehaviour<Meta>.Instance.GetComponentInChildren<GameLevelObserver>();
			// Records the exit as a Quit to NightBedroom for GameLevelObserver.
			GameLevelLeavingToken leaveToken = observer.gameObject.AddComponent<GameLevelLeavingToken>();
			leaveToken.level = GameLevel.NightBedroom;
			leaveToken.reason = GameLevelLeavingToken.LeavingReason.Quit;

			FakePressMainButton();

			if (SingletonMonoBehaviour<IosArMeta>.Instance.IsArKitRunning) {
				SingletonMonoBehaviour<IosArMeta>.Instance.FinishArSession();
			}

			AsyncOperation async = SceneManager.LoadSceneAsync(strLvl,LoadSceneMode.Additive);
			while (!async.isDone) {
				yield return null;
			}
			
			animComp.SetTrigger(strTrgLeaveArEnd);

			Utility.ActivateNextScene(strLvl);
			SceneManager.UnloadSceneAsync(lvlScene);
		}
		else {
			animComp.SetBool(strPromptStartAr,false);
		}
	}

	/// <summary>
	/// Setting cancelSetAnchor makes a running DoFindArPivot exit at its next check. Then it
	/// returns from the AR level select by loading the standard one additively and unloading the AR
	/// scene by name.
	/// </summary>
	IEnumerator CancelArSetupReturnToStandard() {
		paused = false;
		started = false;

		cancelSetAnchor = true;
		GameObject.Destroy(objArSetupAnim);
		GameObject.Destroy(objArShowPos);
		GameObject.Destroy(arUiInterp);
		DoneAnchor();

		SignalSwitchToArNo ();
		
		animComp.SetTrigger(strTrgCancelAnchor);
		
		arButtonSpriteSwap.FakeClick();

		if (IosArMeta.Instance) {
			IosArMeta.Instance.FinishArSession();
		}
		
		AsyncOperation async = SceneManager.LoadSceneAsync("levelSelect-carousel",LoadSceneMode.Additive);
		while (!async.isDone) {
			yield return null;
		}
		Gnog.Utility.ActivateNextScene("levelSelect-carousel");
		SceneManager.UnloadSceneAsync("levelSelect-carousel-ar");
	}

	void Start() {
		// These let the Msg* methods above receive the pause and controls events.
		Gnog.Utility.AddSendMessageComponent(gameObject,Events.EvtPause);
		Gnog.Utility.AddSendMessageComponent(gameObject,Events.EvtUnpause);

		Gnog.Utility.AddSendMessageComponent(gameObject,Events.EvtControlsDisabled);
		Gnog.Utility.AddSendMessageComponent(gameObject,Events.EvtControlsEnabled);
	}

	/// <summary>
	/// Releases the wait in DoFindArPivot once a scene finishes loading.
	/// </summary>
	void OnLevelWasLoaded() {
		waitingForArLvlSel = false;
	}
}
