using UnityEngine;
using UnityEngine.SceneManagement;

using System.Collections;

public class TitleScreenMobile : MonoBehaviour
{
	[SerializeField]
	Animator animComp;

	[SerializeField]
	string strAnimStartButton;

	[SerializeField]
	GameObject objDemoUiText;

	LevelMaster level;
	GameLevel nextLevel;
	AsyncOperation async;

	public void PressStartButton()
	{
		// Controls are disabled first so a second press cannot start another load while the
		// animation plays.
		EventManager.Push( Events.EvtControlsDisabled.ToString(), true );
		SingletonMonoBehaviour< Vibration >.Instance.PlayVibrationType( VibrationType.SMALL_QUICK_HOVER, true );

		animComp.SetTrigger( strAnimStartButton );

		// Level select is the default; the intro replaces it only when its scene is in the build
		// and one of the conditions below holds.
		this.nextLevel = GameLevel.LevelSelectCarousel;
		GameLevel introCreditsLevel = GameLevel.IntroCharacter;
		DemoMeta demo = Object.FindObjectOfType<DemoMeta>();
		if( null != demo && demo.isDemoApp ) introCreditsLevel = GameLevel.IntroCharacterMobile;
		// A negative index means the scene is not in the build settings, and the default stays in
		// place.
		int sceneNumber = SceneUtility.GetBuildIndexByScenePath( Gnog.Utility.GameLevelToLevelName(introCreditsLevel) );
		if( 0 <= sceneNumber )
		{
			// It's included in the build -- look for a reason to load it.

			if( SingletonMonoBehaviour<SaveGameSystem>.Instance.saveSystemEnabled )
			{
				// saveSystem is enabled: only play the intro if it hasn't been played yet.
				if( false == SingletonMonoBehaviour<SaveGameSystem>.Instance.GetBool( "DATA_PLAYED_GARAGE_INTRO" ) )
				{
					this.nextLevel = introCreditsLevel;
				}
			}
			else if( SingletonMonoBehaviour<GnogDebug>.Instance.DEBUG_IS_DEBUG_BUILD )
			{
				this.nextLevel = introCreditsLevel;
			}
			else if( null != demo && demo.isDemoApp )
			{
				this.nextLevel = introCreditsLevel;
			}
		}

		// Loading starts additively straight away so it can overlap the start-button animation;
		// activation waits for AnimStartGameFinished.
		async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync( Gnog.Utility.GameLevelToLevelName(nextLevel), LoadSceneMode.Additive );
	}

	/// <summary>
	/// Called at the end of the start animation, so PressStartButton must already have run or async
	/// is still null.
	/// </summary>
	public void AnimStartGameFinished()
	{
		StartCoroutine( DoGotoNextLevel() );
	}

	IEnumerator DoGotoNextLevel()
	{
		while( false == async.isDone ) yield return null;

		Gnog.Utility.ActivateNextScene( Gnog.Utility.GameLevelToLevelName(nextLevel) );
		// The title scene is unloaded only after the next one is active, so there is always an
		// active scene.
		SceneManager.UnloadSceneAsync( this.gameObject.scene );
	}

	void Start()
	{
		level = GetComponent< LevelMaster >();

		// Free this memory up since it's unlikely to be needed.
		Resources.UnloadUnusedAssets();

		bool isDemo = false;
		Meta m = Object.FindObjectOfType<Meta>();
		if( null != m )
		{
			// If a DemoMeta component exists on Meta, then make sure to keep the "Demo Text" object.
			DemoMeta demo = m.GetComponentInChildren<DemoMeta>();
			if( null != demo && demo.isDemoApp ) isDemo = true;

			GameLevelLeavingToken glt = m.gameObject.GetComponentInChildren<GameLevelLeavingToken>();
			// Only the first GameLevelLeavingToken under Meta is removed here.
			GameObject.Destroy( glt );
		}

		// If this is NOT the demo, then just destroy the demo text:
		if( true == isDemo )
		{
			// OK
		}
		else
		{
			Object.Destroy( objDemoUiText );
		}

		SingletonMonoBehaviour< GameLevelObserver >.Instance.CurrentLevel = GameLevel.TitleScreenMobile;
		// The current level must be set before this event goes out, since listeners may read it.
		EventManager.Push( Events.EvtGnogLevelStarts.ToString(), null );

		EventManager.Push( Events.EvtControlsEnabled.ToString(), null );
	}
}
