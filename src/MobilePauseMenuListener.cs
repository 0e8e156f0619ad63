/*
 * Drives the pause button's animator. Messages registered in Start start the pause animation or
 * hide and show the button, and SignalPauseEnd re-enables it. A scene-change handler swaps the
 * toggle's on sprite between the title-screen sprite and the one captured in Awake.
 */
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Gnog;

public class MobilePauseMenuListener : MonoBehaviour {
	[SerializeField] Animator animComp = null;
	[SerializeField] string strIsVisible=null;
	[SerializeField] string strEnabled=null;
	[SerializeField] string strStartPause=null;
	[SerializeField] string strEndPause=null;

	public ToggleSpriteSwap pauseToggle;
	public Sprite sprTitleScreenButton;
	Sprite sprOtherScreenButton;

	void MsgPause() {
		animComp.SetTrigger(strStartPause);
	}

	void MsgControlsDisabled( bool recentre ) {
		animComp.SetBool(strEnabled,false);
	}

	/// <summary>
	/// Stays hidden while a mobile outro is busy, or on the standalone title screen while eye gaze
	/// is on.
	/// </summary>
	void MsgControlsEnabled() {
		if (Gnog.Utility.IsMobile()) {
			//check busy
			GameOutroMaster outro = FindObjectOfType<GameOutroMaster>();
			if (outro && outro.DoingFurbelow) {
				return;
			}
		}
		else if (Gnog.Utility.IsStandalone()) {
			//never allow the pause while we're using the gaze-cam
			if (SceneManager.GetSceneByName("titleScreen-standard") == SceneManager.GetActiveScene()) {
				StandaloneMeta sm = FindObjectOfType<StandaloneMeta>();
				if (sm && sm.EyeGazeEnabled) {
					return;
				}
			}
		}

		animComp.SetBool(strIsVisible,true);
		animComp.SetBool(strEnabled,true);
	}


	/// <summary>
	/// MobileArLaunchListener passes false, skipping the end trigger but still enabling the button.
	/// </summary>
	public void SignalPauseEnd(bool fromWithinPause=true) {
		if (fromWithinPause) {
			animComp.SetTrigger(strEndPause);
		}

		animComp.SetBool(strEnabled,true);
	}


	void ActiveSceneChanged( Scene s1, Scene s2) {
		if (SceneManager.GetSceneByName("titleScreen-mobile")==SceneManager.GetActiveScene()) {
			pauseToggle.onSprite = sprTitleScreenButton;
			pauseToggle.UpdateValue(false);
		}
		else {
			pauseToggle.onSprite = sprOtherScreenButton;
			pauseToggle.UpdateValue(false);
		}
	}

	public void ResetUi() {
		animComp.SetBool(strIsVisible,false);
		animComp.SetBool(strEnabled,false);
		animComp.ResetTrigger(strEndPause);
		animComp.ResetTrigger(strStartPause);
	}

	/// <summary>
	/// Saves the inspector sprite before any scene change swaps it, so other scenes can get it
	/// back; OnDestroy removes the subscription.
	/// </summary>
	void Awake() {
		sprOtherScreenButton = pauseToggle.onSprite;
		
		SceneManager.activeSceneChanged += ActiveSceneChanged;
	}

	// Use this for initialization
	void Start () {

		Gnog.Utility.AddSendMessageComponent(gameObject,Events.EvtGnogLevelStarts);
		Gnog.Utility.AddSendMessageComponent(gameObject,Events.EvtPause);
		Gnog.Utility.AddSendMessageComponent(gameObject,Events.EvtControlsDisabled);
		Gnog.Utility.AddSendMessageComponent(gameObject,Events.EvtControlsEnabled);
	}

	void OnDestroy() {
		SceneManager.activeSceneChanged -= ActiveSceneChanged;
	}
}
