/*
 * Runs a rotating level-select carousel: it gathers the level boxes under one root, spaces them
 * evenly around the vertical axis, turns to neighbouring boxes on input, and flies into a level
 * once that box's widget is opened far enough. Start picks one of several intro coroutines (first
 * visit, repeat visit, demo, or return from a finished or quit level) from save data and any
 * leaving token left by the level. Each intro path except the game-ending one finishes by pushing
 * the level-start event, clearing `animating` and re-enabling controls, and `animating` is what
 * gates all input in Update. LevelSelectBox reports that its animations are done through the
 * public Notify methods, which set flags that the coroutines poll. Entering a level runs a sphere
 * wipe on a shared transition material while the next scene loads asynchronously, then activates
 * that scene and unloads this one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Gnog;
using InControl;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class LevelSelectCarousel : MonoBehaviour {
  [ System.Serializable ]
  public class CarouselLevel {
    public string description;
    public LevelSelectBox lvlBox;
    public Interpolator boxOpenInterpolator;
  }

  [ SerializeField ]
  private AnimationClip introAnimClip;
  [ SerializeField ]
  private AnimationClip nthIntroAnimClip;
  [ SerializeField ]
  private AnimationClip finishLevelIntroAnimClip;
  [ SerializeField ]
  private AnimationClip quitLevelIntroAnimClip;

  [ SerializeField ]
  private Camera sceneCam;
  [ SerializeField ]
  private Color introCameraColour;
  [ SerializeField ]
  private string strGameOutroObjPath;
  [ SerializeField ]
  private Vector3 posGameOutroInstance;
  [ SerializeField ]
  private Animation animCompGridVr;
  [ SerializeField ]
  private GameObject objUiHint;
  [ SerializeField ]
  private GameObject objUiHintMobile;
  [ SerializeField ]
  private AudioClip[] swooshHeadClips;
  /// <summary>
  /// Shuffle bag: it is refilled from swooshHeadClips and shuffled only when empty, so each clip
  /// plays once per round before any clip repeats.
  /// </summary>
  private List<AudioClip> swooshBucket = new List<AudioClip>();
  [ SerializeField ]
  private AudioSource srcSwoosh;
  [ SerializeField ]
  private AudioClip sndGoToLevel;
  [ SerializeField ]
  private AudioClip sndReturnFromLevel;
  [ SerializeField ]
  private float returnFromLvlVol = 1f;
  /// <summary>
  /// Rerouted to amxGlobalMusic and eased to zero volume by FadeOutLvlSelAudio when a level is
  /// entered; lerpToFadeOut is the low-pass smoothing factor used for that fade.
  /// </summary>
  [ SerializeField ]
  private AudioSource[] srcsToFadeOut;
  [ SerializeField ]
  private AudioMixerGroup amxGlobalMusic;
  [ SerializeField ]
  private float lerpToFadeOut = 0.05f;
  [ SerializeField ]
  private Transform xfmLevelRoot;
  [ SerializeField ]
  private Transform xfmWidgetRoot;
  /// <summary>
  /// When set, the carousel is left facing the last box unlocked after a level is finished, instead
  /// of turning back to the finished level.
  /// </summary>
  [ SerializeField ]
  private bool stayOnLastLevelUnlocked = false;

  [ SerializeField ]
  private GameObject transitionSphereObj;
  [ SerializeField ]
  private float transitionSphereDuration = 2f;
  [ SerializeField ]
  private float transitionSphereDurationVr = 2f;
  [ SerializeField ]
  private float transitionDurationAr = 1f;
  [ SerializeField ]
  private AnimationCurve transitionCurve;
  [ SerializeField ]
  private AnimationCurve transitionCurveVr;
  [ SerializeField ]
  private float returnWipeDuration = 2f;
  [ SerializeField ]
  private float returnWipeDurationVr = 2f;
  [ SerializeField ]
  private AnimationCurve returnWipeCurve;
  [ SerializeField ]
  private AnimationCurve returnWipeCurveVr;
  [ SerializeField ]
  private AnimationClip audioAnimClip;

  /// <summary>
  /// Created in Start to drive audioAnimClip through an InterpolatorControlledAnimation.
  /// DoWipeAnimation writes the wipe progress into it every frame, so the clip follows the outgoing
  /// wipe.
  /// </summary>
  private Interpolator wipeAnimInterpolator;
  private Animation animComp;
  private GameOutroMaster gameOutro;
  
  public List<CarouselLevel> levels = new List<CarouselLevel>();
    
  /// <summary>
  /// While true, Update ignores all input. Start sets it, and so do pause, rotation and flying;
  /// each intro's tail and each finished rotation clear it.
  /// </summary>
  private bool animating = false;
  /// <summary>
  /// Set to 360 / levels.Count. Box i faces the camera when the root is rotated to -i *
  /// angleBetweenBoxes, e.g. 9 boxes give 40 degrees, and index 2 gives -80 degrees.
  /// </summary>
  private float angleBetweenBoxes;
  [ SerializeField ]
  private float carouselRotateLerp = 0.2f;

  /// <summary>
  /// Index into levels of the highlighted box. It starts at 0, so the first child box of
  /// xfmLevelRoot is current on a fresh start.
  /// </summary>
  private int currLevelIndex;

  /// <summary>
  /// Both maps are filled only by GetListOfAllLevels. Dictionary.Add throws if two boxes carry the
  /// same GameLevel.
  /// </summary>
  private Dictionary<GameLevel, LevelSelectBox> mapLevelToLevelBox = new Dictionary<GameLevel, LevelSelectBox>();
  private Dictionary<GameLevel, int> mapLevelToLevelIndex = new Dictionary<GameLevel, int>();
  /// <summary>
  /// These flags are set by the Notify callbacks and polled by coroutines. Waiting code resets a
  /// flag to false before starting the matching animation, so an older notification cannot end the
  /// wait early.
  /// </summary>
  private bool lvlSelIntroFinished = false;
  private bool lvlStartAnimFinished = false;
  private bool lvlUnlockAnimFinished = false;
  private LevelProgression progress;

  /// <summary>
  /// Read from the transition material in Start, because both wipes zero wobble and rim range when
  /// they end; DoWipeAnimation writes these saved values back before the outgoing wipe.
  /// </summary>
  private float savedWobbleMag;
  private float savedWobbleRange;

  private PauseMenuBase pauseMenuBase;
  private GnogDebug debug;
  /// <summary>
  /// UI button taps that arrived while a rotation or intro was running. HasTappedLeft/Right report
  /// them, and every caller that acts on a tap clears both.
  /// </summary>
  private bool didTapRight = false;
  private bool didTapLeft = false;
  private bool fadeToLevelFinished = false;

  /// <summary>
  /// Shader property IDs, cached in Awake so that the per-frame material writes avoid string
  /// lookups.
  /// </summary>
  private int prop_WipeVal;
  private int prop_WobbleMag;
  private int prop_RimRange;

  /// <summary>
  /// Receives the message from the send-message component that Start adds for EvtPause, and blocks
  /// input while paused.
  /// </summary>
  private void MsgPause() {
    animating = true;
  }

  /// <summary>
  /// Only releases input once an intro has finished, so unpausing during an intro cannot start a
  /// rotation partway through it.
  /// </summary>
  private void MsgUnpause() {
    if (lvlSelIntroFinished) {
      animating = false;
    }
  }

  // Event messages from Level Select box
  public void NotifyLvlSelIntroAnimFinished() {
    lvlSelIntroFinished = true;
  }
  public void NotifyLevelOpened( GameLevel lvl ) {
  }
  public void NotifyLevelStartAnimFinished() {
    lvlStartAnimFinished = true;
  }
  public void NotifyUnlockAnimFinished() {
    lvlUnlockAnimFinished = true;
  }
  public void FadeToLevelFinished() {
    fadeToLevelFinished = true;
  }

  /// <summary>
  /// Steps one box with wrap-around. With 9 levels, going left from index 0 gives 8, and going
  /// right from index 8 gives 0.
  /// </summary>
  private void GoToNextLevelIndex( bool left) {
    if( left ) {
      if(currLevelIndex == 0 ) {
	currLevelIndex = levels.Count - 1;
      } else {
	currLevelIndex--;
      }
    } else {
      if( levels.Count - 1 == currLevelIndex ) {
	currLevelIndex= 0;
      } else {
	currLevelIndex++;
      }
    }
  }

  // Randomizes
  AudioClip GetNextSwooshClip() {
    if( 0 >= swooshBucket.Count ) {
      for( int i = 0; i < swooshHeadClips.Length; i++ ) {
	swooshBucket.Add( swooshHeadClips[ i ] );
      }
      TypedUtility<AudioClip>.FisherYatesShuffle( swooshBucket );
    }

    AudioClip ret = swooshBucket[ 0 ];
    swooshBucket.RemoveAt( 0 );
    return ret;
  }

  /// <summary>
  /// True for a D-pad left press, the left arrow key, the scroll wheel moving up (positive axis) or
  /// a pending UI tap. The flag is not cleared here; callers clear it.
  /// </summary>
  private bool HasTappedLeft() {
    return InputManager.ActiveDevice.DPadLeft.WasPressed ||
      Input.GetKeyDown( KeyCode.LeftArrow ) ||
      0 < Input.GetAxis( "Mouse ScrollWheel" ) ||
      didTapLeft;
  }

  /// <summary>
  /// Mirror of HasTappedLeft: D-pad right, the right arrow key, the scroll wheel moving down
  /// (negative axis), or a pending UI tap.
  /// </summary>
  private bool HasTappedRight() {
    return InputManager.ActiveDevice.DPadRight.WasPressed ||
      Input.GetKeyDown( KeyCode.RightArrow ) ||
      0 > Input.GetAxis( "Mouse ScrollWheel" ) ||
      didTapRight;
  }

  /// <summary>
  /// Finds LevelProgression lazily, then reports whether the current box's level is in its unlocked
  /// list.
  /// </summary>
  private bool CheckLevelUnlocked() {
    if( null == progress ) {
      progress = FindObjectOfType<LevelProgression>();
    }
    return progress.unlockedLevels.Contains( levels[ currLevelIndex ].lvlBox.level );  
  }

  /// <summary>
  /// Destroys the cursor object, if one exists, before loading the AR carousel scene in single
  /// mode.
  /// </summary>
  public void GoToArLvlSel() {
    CursorControls ccMaster = FindObjectOfType<CursorControls>();
    if( ccMaster ) {
      Destroy( ccMaster.gameObject );
    }
    SceneManager.LoadScene( "levelSelect-carousel-ar" );
  }

  /**********************************************************************************/
  /* Searches the children of the level root to get all Levels linearly. */
  private void GetListOfAllLevels() {
    // Only direct children of xfmWidgetRoot that carry a Widget are candidates for a box's open
    // interpolator.
    List<Widget> widgets = new List<Widget>();
    foreach( Transform child in xfmWidgetRoot ) {
      GameObject go = child.gameObject;
      Widget w = go.GetComponent<Widget>();
      if( w ) {
	widgets.Add( w );
      }
    }

    levels.Clear();

    // i counts only children that carry a LevelSelectBox, so the index stored in
    // mapLevelToLevelIndex always equals that box's position in levels, and the carousel order is
    // the child order of xfmLevelRoot.
    int i = 0;
    foreach( Transform child in xfmLevelRoot ) {
      GameObject go = child.gameObject;
      LevelSelectBox lvlSel = go.GetComponent<LevelSelectBox>();
      if( lvlSel ) {
	CarouselLevel cl = new CarouselLevel();
	cl.description =  child.name;
	cl.lvlBox = lvlSel;
	cl.boxOpenInterpolator = null;
	foreach( Widget w in widgets ) {
	  // IsChildOf is also true when the collider is on the box child itself; the first match wins.
	  if( w.colliderObject.transform.IsChildOf( child ) ) {
	    cl.boxOpenInterpolator = w.GetComponent<Interpolator>();
	    break;
	  }
	}
	mapLevelToLevelBox.Add( cl.lvlBox.level, cl.lvlBox );
	mapLevelToLevelIndex.Add( cl.lvlBox.level, i );
	levels.Add( cl );
	i++;
      }
    }
  }

  /*************************************************************************************/
  /**********  Visually shows which levels have been unlocked and won.  ****************/
  /*************************************************************************************/
  /* Checks the save system to see which levels are unlocked,
     and makes them appear unlocked. */
  private void VisuallyUnlockLevels() {
    // Only these levels get their visual state restored here; a box whose level is not in this
    // array is left as it is.
    GameLevel[] levelsToVisuallyUnlock = {
      GameLevel.Candy,
      GameLevel.Elevator,
      GameLevel.ForestCabin,
      GameLevel.ForestLog,
      GameLevel.NightBedroom,
      GameLevel.Science,
      GameLevel.Shuttle,
      GameLevel.Synth,
      GameLevel.WaterSub
    };

    // In a demo build the list is cut down to the single demo level.
    DemoMeta dm = FindObjectOfType<DemoMeta>();
    // We are in demo mode.  Only show the level we will be going to once the user unlocks it.
    if( dm &&
      dm.isDemoApp ) {
      levelsToVisuallyUnlock = new GameLevel[] { dm.demoLevel };
    }

    foreach( GameLevel lvl in levelsToVisuallyUnlock ) {
      // With the save system on, a box starts unlocked only if progress lists its level, and plays
      // the won loop if the level is completed. With it off, every listed box starts unlocked
      // whatever the progress says.
      if( SaveGameSystem.Instance.saveSystemEnabled ) {
	if( progress.unlockedLevels.Contains( lvl ) &&
	  mapLevelToLevelBox.ContainsKey( lvl ) ) {
	  bool shouldStartUnlock = true;
	  // Legacy
	  // Night Bedroom will always automatically be unlocked in the save game system.  This
	  // is for the first time player experience.
	  if( GameLevel.NightBedroom == lvl ) {
	    // NightBedroom is shown already unlocked only after the first-time intro has played,
	    // because that intro plays its unlock animation itself.
	    shouldStartUnlock = SaveGameSystem.Instance.GetBool( "DATA_PLAYED_LVLSEL_INTRO" );
	  }
	  if( shouldStartUnlock && mapLevelToLevelBox.ContainsKey( lvl ) ) {
	    mapLevelToLevelBox[ lvl ].StartUnlocked();
	  }
	}
	if( progress.completedLevels.Contains( lvl ) &&
	  mapLevelToLevelBox.ContainsKey( lvl ) ) {
	  mapLevelToLevelBox[ lvl ].PlayLevelWonItemLoop();
	}
      } else {
	if( mapLevelToLevelBox.ContainsKey( lvl ) ) {
	  mapLevelToLevelBox[ lvl ].StartUnlocked();
	}
      }
    }
  }

  /*************************************************************************************/
  /*****  Turns the carousel to face the currLevelBox reference to a certain level  ****/
  /*************************************************************************************/
  private void FaceCorrectLevel( GameLevel level ) {
    // Snaps the carousel with no animation and makes the level current. Example: index 3 with 40
    // degrees between boxes gives a rotation of -120 degrees. Throws KeyNotFoundException if the
    // level has no box.
    currLevelIndex = mapLevelToLevelIndex[ level ];
    float destAngle = currLevelIndex * -angleBetweenBoxes;
    Quaternion destRotation = Quaternion.AngleAxis( destAngle, Vector3.up );
    xfmLevelRoot.localRotation = destRotation;
  }

  /*************************************************************************************/
  /*****  Determines which intro to play based on settings in Save System.  ************/
  /*************************************************************************************/
  private void StartCorrectIntro() {
    // The flag is written at the end of DoFirstTimeIntro, so only the very first visit takes the
    // first-time branch.
    bool hasPlayedLvlSelIntro = SaveGameSystem.Instance.GetBool( "DATA_PLAYED_LVLSEL_INTRO" );

    if( hasPlayedLvlSelIntro ) {
      StartCoroutine( DoNthTimeIntro() );
    } else {
      StartCoroutine( DoFirstTimeIntro() );
    }
  }

  /*************************************************************************************/
  /**** Determines if the player is coming back from a level or starting a new one.  ***/
  /*************************************************************************************/
  private void DetermineIntro() {
    // Requires a Meta object in the scene. The leaving token, if any, is a child of Meta and says
    // which level was left and why.
    Meta meta = FindObjectOfType<Meta>();
    GameLevelLeavingToken gameLevelLeavingToken =
      meta.gameObject.GetComponentInChildren<GameLevelLeavingToken>();

    // Controls disabled
    EventManager.Push( Events.EvtControlsDisabled.ToString(), true );

    // Controls are re-enabled by AllLevelIntroFinishedAndCursorPresent at the tail of whichever
    // intro coroutine runs below.
    bool doDemo = false;

    // Demo checks
    DemoMeta dm = FindObjectOfType<DemoMeta>();
    if( dm &&
      dm.isDemoApp ) {
      // Demo builds ignore any leaving token, so they always take the demo intro.
      doDemo = true;
      // Don't want to use returning from Character stuff
      Destroy( gameLevelLeavingToken );
    }

    // Demo mode
    if( doDemo ) {
      StartCoroutine( DoNthTimeIntro( doDemo ) );
      // Returning from level, doing the second+ time.
    } else if( gameLevelLeavingToken &&
      gameLevelLeavingToken.level != GameLevel.IntroCharacter ) {
      switch( gameLevelLeavingToken.reason ) {
      case GameLevelLeavingToken.LeavingReason.Finish:
      case GameLevelLeavingToken.LeavingReason.Quit:
	StartCoroutine( DoReturnFromLevelWipe( gameLevelLeavingToken.level, gameLevelLeavingToken ) );
	break;
      // An Unknown reason logs and returns before the outro cleanup and before CurrentLevel is
      // assigned, and no intro coroutine is started.
      case GameLevelLeavingToken.LeavingReason.Unknown:
	Debug.LogError( "[GNOG ERROR] LevelSelectCarousel starts with Unknown return-from-level reason." );
	return;
      }
      Destroy( gameLevelLeavingToken );
      // Starting fresh
    } else {
      StartCorrectIntro();
    }

    // Object.Destroy is deferred to the end of the frame, so the token destroyed above still
    // evaluates true here and finishesGame can still be read. GameOutroMaster is kept only when
    // returning from the game's final level.
    if( gameLevelLeavingToken && gameLevelLeavingToken.finishesGame ) {
	
    } else {
      RemoveGameEndOutroStuff();
    }
    GameLevelObserver.Instance.CurrentLevel = GameLevel.LevelSelectCarousel;
  }

  /*************************************************************************************/
  /********  Fades out the level select audio.  ****************************************/
  /*************************************************************************************/
  private void FadeOutLvlSelAudio() {
    // Each source is moved to the global music group and given an Interpolator that starts at its
    // current volume and low-pass eases to 0. The object then gets a HandoffThing with an 8 second
    // deletion time.
    foreach( AudioSource src in srcsToFadeOut ) {
      src.outputAudioMixerGroup = amxGlobalMusic;
      GameObject tempAudioObj = src.gameObject;
      DriveAudioVolumeWithInterpolator driveVol =
	tempAudioObj.AddComponent<DriveAudioVolumeWithInterpolator>();
      Interpolator interp = tempAudioObj.AddComponent<Interpolator>();
      interp.Value = src.volume;
      driveVol.interpolator = interp;
      driveVol.srcAudio = src;
      interp.GoTo( new SmoothingData( 0, lerpToFadeOut, 0 ), Smoothing.LowPass );
      HandoffThing handOffAudio = tempAudioObj.AddComponent<HandoffThing>();
      handOffAudio.timeBeforeDeletion = 8.0f;
      handOffAudio.Handoff();
    }
  }

  // Finished Level Achivement
  void FinishedLevelAchivement( GameLevel level ) {
    string achId = string.Empty;
    switch( level ) {
    case GameLevel.Candy: {
	achId = "ACHIEVEMENT_ID_FINISHED_CANDY";
      }
      break;
    case GameLevel.Elevator: {
	achId = "ACHIEVEMENT_ID_FINISHED_ELEVATOR";
      }
      break;
    case GameLevel.ForestCabin: {
	achId = "ACHIEVEMENT_ID_FINISHED_CABIN";
      }
      break;
    case GameLevel.ForestLog: {
	achId = "ACHIEVEMENT_ID_FINISHED_LOG";
      }
      break;
    case GameLevel.NightBedroom: {
	achId = "ACHIEVEMENT_ID_FINISHED_BEDROOM";
      }
      break;
    case GameLevel.Science: {
	achId = "ACHIEVEMENT_ID_FINISHED_LAB";
      }
      break;
    case GameLevel.Shuttle: {
	achId = "ACHIEVEMENT_ID_FINISHED_SHUTTLE";
      }
      break;
    case GameLevel.Synth: {
	achId = "ACHIEVEMENT_ID_FINISHED_SYNTH";
      }
      break;
    case GameLevel.WaterSub: {
	achId = "ACHIEVEMENT_ID_FINISHED_SUBMARINE";
      }
      break;
    default: {
      }
      break;
    }

    GnogAchievements.Instance.AwardAchievement( achId );
  }

  /// <summary>
  /// Finds PauseMenuBase lazily, so one must exist in the loaded scenes.
  /// </summary>
  private bool PauseMenuIsPaused() {
    if( null == pauseMenuBase ) {
      pauseMenuBase = FindObjectOfType<PauseMenuBase>();
    }
    return pauseMenuBase.IsPaused();
  }
  
  /*************************************************************************************/
  /*****************************  CALLED FROM UI  **************************************/
  /*************************************************************************************/
  public void UiButtonCarouselRotation( bool left ) {
    if( false == animating ) {
      StartCoroutine( DoCarouselRotation( left ) );
    } else {
      if( left ) {
	didTapLeft = true;
      } else {
	didTapRight= true;
      }
    }
  }

  /// <summary>
  /// Waits until this object's scene is the active scene and this object is active in the
  /// hierarchy, then waits one more frame before applying the saved unlock and win state to the
  /// boxes. Every intro path runs it.
  /// </summary>
  private IEnumerator WaitForSceneLoaded() {
    while( SceneManager.GetActiveScene() != this.gameObject.scene || 
      false == this.gameObject.activeInHierarchy ) {
      yield return null;
    }

    yield return null;


    VisuallyUnlockLevels();

  }

  /// <summary>
  /// The intro clip is first started at speed 0 to hold its opening pose while loading finishes,
  /// then restarted at speed 1 and waited on.
  /// </summary>
  private IEnumerator DoFirstTimeIntro() {
    if (sceneCam) {
      sceneCam.GetComponent<CameraFade>().colour = introCameraColour;
    }

    // Wait for the LevelSelect scene to be finished
    yield return StartCoroutine( WaitForSceneLoaded() );

    if( introAnimClip ) {
      animComp[ introAnimClip.name ].speed = 0f;
      animComp.Play( introAnimClip.name );
    }
    
    // The starting box stays unhighlighted while the intro plays and is highlighted once the intro
    // ends.
    levels[ currLevelIndex ].lvlBox.Unhighlight();


    // Wait for the LevelSelect scene to be finished
    while( SceneManager.GetActiveScene() != this.gameObject.scene || 
      false == this.gameObject.activeInHierarchy ) {
      yield return null;
    }

    yield return null;

    if( introAnimClip ) {
      animComp[ introAnimClip.name ].speed = 1f;
      animComp.Play( introAnimClip.name );
      while( animComp.IsPlaying( introAnimClip.name ) ) {
	yield return null;
      }
    }

    lvlSelIntroFinished = true;
    levels[currLevelIndex].lvlBox.Highlight();
   
    // After a half-second pause the current box plays its unlock animation, and this waits for
    // NotifyUnlockAnimFinished.
    yield return new WaitForSeconds( 0.5f );

    // Play the unlocking animation for the first level.
    lvlUnlockAnimFinished = false;
    levels[ currLevelIndex ].lvlBox.PlayUnlockedAnimation();
    while( false == lvlUnlockAnimFinished ) {
      yield return null;
    }


    // Set before the unlock is recorded, so the next visit takes DoNthTimeIntro and
    // VisuallyUnlockLevels shows NightBedroom as unlocked.
    SaveGameSystem.Instance.SetBool( "DATA_PLAYED_LVLSEL_INTRO", true );
    // Unlock the first level
    GameLevel lvl = levels[ currLevelIndex ].lvlBox.level;
    if( false == progress.unlockedLevels.Contains( lvl ) ) {
      progress.unlockedLevels.Add( lvl );
    }

    // Same tail as every normal intro: announce that the level-select play starts, free input, and
    // re-enable controls.
    EventManager.Push( Events.EvtGnogLevelStarts.ToString(), null );
    animating = false;
    
    AllLevelIntroFinishedAndCursorPresent();
  }

  /// <summary>
  /// Same flow as the first-time intro but with no unlock animation. In demo mode the carousel is
  /// snapped to the demo level before loading finishes.
  /// </summary>
  private IEnumerator DoNthTimeIntro( bool doDemo = false ) {
    if (sceneCam) {
      sceneCam.GetComponent<CameraFade>().colour = introCameraColour;
    }

    // Demo mode
    if( doDemo ) {
      DemoMeta dm = FindObjectOfType<DemoMeta>();
      FaceCorrectLevel( dm.demoLevel );
    }

    // Wait for the LevelSelect scene to be finished
    yield return StartCoroutine( WaitForSceneLoaded() );

    if( nthIntroAnimClip ) {
      animComp.Play( nthIntroAnimClip.name );
      while( animComp.IsPlaying( nthIntroAnimClip.name ) ) {
	yield return null;
      }
    }

    lvlSelIntroFinished = true;
    levels[ currLevelIndex ].lvlBox.Highlight();
    // Unlock the first level
    GameLevel lvl = levels[ currLevelIndex ].lvlBox.level;
    if( false == progress.unlockedLevels.Contains( lvl ) ) {
      progress.unlockedLevels.Add( lvl );
    }

    EventManager.Push( Events.EvtGnogLevelStarts.ToString(), null );
    animating = false;
    
    AllLevelIntroFinishedAndCursorPresent();
  }

  /// <summary>
  /// Plays the wipe that brings the player back from a level. The carousel is snapped to that
  /// level's box, the game-ending outro is set up if needed, the sphere is uncovered, and control
  /// then passes to the Finish or Quit coroutine.
  /// </summary>
  private IEnumerator DoReturnFromLevelWipe( GameLevel level, GameLevelLeavingToken leavingToken ) {
    LevelSelectBox lvlBox = null;
    if( mapLevelToLevelBox.ContainsKey( level ) ) {
      lvlBox = mapLevelToLevelBox[ level ];
      FaceCorrectLevel( level );
    } else {
      Debug.LogError( "Could not find " + level + " in mapLevelToLevelBox!" );
    }

    // Garage has to be in here
    if( leavingToken.finishesGame ) {
      GameObject garageOutroPrefab = (GameObject)Resources.Load( strGameOutroObjPath );
      GameObject thisGarageObjInstance =
	Instantiate( garageOutroPrefab, posGameOutroInstance, Quaternion.identity, transform );
      thisGarageObjInstance.name = garageOutroPrefab.name;
      GarageOutro go = thisGarageObjInstance.GetComponent<GarageOutro>();
      foreach( FireAnimationOnInterpolator fi in go.buttonFireAnims ) {
	fi.allClips[ 0 ].animationComp = animCompGridVr;
      }
      if( 4 <= go.allButtonFireAnim.allClips.Length ) {
	go.allButtonFireAnim.allClips[ 3 ].animationComp = animCompGridVr;
      }
      if( 5 <= go.allButtonFireAnim.allClips.Length ) {
	go.allButtonFireAnim.allClips[ 4 ].animationComp = GetComponent<Animation>();
      }
      go.animComp.animations[ 0 ].animComp = GetComponent<Animation>();
      go.animComp.animations[ 0 ].CalculateValues();


      gameOutro.endingAnims1[ 1 ].animComp = go.animIntroGnog;
      gameOutro.endingAnims1[ 2 ].animComp = go.animIntroGnog;

      gameOutro.endingAnims1[ 3 ].animComp = go.animBgGnogs;
      gameOutro.endingAnims1[ 4 ].animComp = go.animGarageHead;
      gameOutro.endingAnims1[ 5 ].animComp = go.animIntroGnog;
      gameOutro.startCreditsInterp = go.startCreditsInterp;
      gameOutro.creditsFadeAudio = go.creditsFadeAudio;
      gameOutro.creditsCompletelyFinished = go.creditsComplete;
      gameOutro.xfmMitarixCredits = go.xfmSam; 
      gameOutro.xfmEvvidorCredits = go.xfmEvvidor;

      Destroy( this.objUiHint );
      Destroy( this.objUiHintMobile );

      // GameOutroMaster was disabled in Awake and is enabled only on this path.
      gameOutro.enabled = true;
      gameOutro.PrepareOutro();
    } 

    // The sphere material takes the box's colours and stencil value and starts fully covered (wipe
    // 1), before the scene wait, so the first visible frame is already covered.
    Material tempMat = transitionSphereObj.GetComponent<Renderer>().material;
    tempMat.SetColor( "_Color", lvlBox.levelTransitionBorderColour );
    tempMat.SetColor( "_InnerColour", lvlBox.levelTransitionInsideColour );
    tempMat.SetFloat( "_StencilRef", (float)lvlBox.levelStencilValue );
    tempMat.SetFloat( prop_WipeVal, 1f );

    yield return StartCoroutine( WaitForSceneLoaded() );

    lvlBox.SetUpForReturn();

    // The wipe runs from 1 down to 0 as 1 - curve(t). Example: with a 2 second duration, at 0.5
    // seconds t is 0.25 and the wipe value is 1 - curve(0.25).
    float startTime = Time.time;
    float currTime = startTime;
    float duration = Utility.GetVrEnabled() ? returnWipeDurationVr : returnWipeDuration;

    srcSwoosh.PlayOneShot( sndReturnFromLevel, returnFromLvlVol );

    while( currTime - startTime < duration ) {
      float along = ( currTime - startTime ) / duration;
      if( Utility.GetVrEnabled() ) {
	along = 1 - returnWipeCurveVr.Evaluate( along );
      } else {
	along = 1 - returnWipeCurve.Evaluate( along );
      }
      tempMat.SetFloat( prop_WipeVal, along );
      yield return null;
      currTime = Time.time;
    }
    // The loop stops before t reaches 1, so the end values are written explicitly; wobble and rim
    // range are zeroed here and restored by DoWipeAnimation.
    tempMat.SetFloat( prop_WipeVal, 0f );
    tempMat.SetFloat( prop_WobbleMag, 0f );
    tempMat.SetFloat( prop_RimRange, 0f );

    // The box is closed only after its own transition animation reports that it has finished.
    while( false == lvlBox.IsTransitionFinished() ) {
      yield return null;
    }
    lvlBox.CloseBox();

    lvlSelIntroFinished = true;
    
    yield return new WaitForSeconds( 0.25f );

    // Achievements queued while in the level are awarded a quarter second after the box closes,
    // and the queue is then emptied.
    foreach( string achid in GnogAchievements.Instance.delayedCheevosToLvlSel ) {
      GnogAchievements.Instance.AwardAchievement( achid );
    }
    GnogAchievements.Instance.delayedCheevosToLvlSel.Clear();

    switch( leavingToken.reason ) {
      case GameLevelLeavingToken.LeavingReason.Finish:
	 // Game-ending finish: the level is added to completedLevels without a containment check, the
	 // win animation plays, and after 2 seconds the outro takes over. This path does not clear
	 // animating or push controls enabled.
	 if( leavingToken.finishesGame ) {
	   FinishedLevelAchivement( level );
	  progress.completedLevels.Add( level );
	  lvlBox.PlayReturnWinAnimation();
	  yield return new WaitForSeconds( 2.0f );
	gameOutro.PlayFurbelow();
	 } else {
	  StartCoroutine( DoReturnFromLevelFinished( level ) );
	 }
	  break;
      case GameLevelLeavingToken.LeavingReason.Quit:
      default:
        StartCoroutine( DoReturnFromLevelQuit( level ) );
  	break;
    }

    yield return null;
  }

  /// <summary>
  /// Handles a normal finished level: record completion, play the win capsule, unlock sequels with
  /// a visible turn to each one, then settle the carousel and hand control back.
  /// </summary>
  private IEnumerator DoReturnFromLevelFinished( GameLevel level ) {
    // True only the first time this level is completed. A repeat finish skips the win animation,
    // the capsule wait and the visual unlocks.
    bool finishedANewLevel = false;
    // Already finished a level, be it currently or previous runthrough
    if( !progress.completedLevels.Contains( level ) ) {
      finishedANewLevel = true;
      progress.completedLevels.Add( level );
    }

    FinishedLevelAchivement( level );

    // Get the box of the finished level
    LevelSelectBox lvlBox = mapLevelToLevelBox[ level ];

    // Start the animation whenever we are ready
    if( finishedANewLevel ) {
      lvlBox.PlayReturnWinAnimation();
    }

    int numCompleteLvls = progress.completedLevels.Count;

    // Award achievements for levels played
    foreach( string achid in GnogAchievements.Instance.delayedCheevosToLvlSel ) {
      GnogAchievements.Instance.AwardAchievement( achid );
    }
    GnogAchievements.Instance.delayedCheevosToLvlSel.Clear();

    // Play the return from level animation
    if( finishLevelIntroAnimClip ) {
      animComp.Play( finishLevelIntroAnimClip.name );
      while( animComp.IsPlaying( finishLevelIntroAnimClip.name ) ) {
	yield return null;
      }
    }

    // Wait for the level select spitter to finish dropping the win capsule
    while( false == lvlBox.IsLevelWinSpitAnimFinished() ) {
      if( false == finishedANewLevel ) {
	break;
      }
      yield return null;
    }

    yield return null;

    float currAngle = 0;
    int index = -1;
    float destAngle = 0f;
    Quaternion destRotation = Quaternion.identity;

    // Unlock all levels - both the logic and visually
    List<GameLevel> levelsToBeUnlocked = new List<GameLevel>();
    // Only the Sequels unlock type unlocks anything here. Sequels already unlocked are skipped, so
    // levelsToBeUnlocked holds only new ones.
    switch( progress.unlockingType ) {
      case LevelProgression.UnlockTypes.Sequels: {
	GameLevel[] lvls = progress.GetSequelsFromLevel( level );
        if( null != lvls ) {
	  foreach( GameLevel lvlUlk in lvls ) {
	    if( false == progress.unlockedLevels.Contains( lvlUlk ) ) {
	      progress.unlockedLevels.Add( lvlUlk );
	      levelsToBeUnlocked.Add( lvlUlk );
            }
	  }
	}
      }
      break;
      default:
      break;
    }

    // Unlock visually
    if( finishedANewLevel && 0 < levelsToBeUnlocked.Count ) {
      levels[ currLevelIndex ].lvlBox.Unhighlight();
      yield return new WaitForSeconds( 1f );

      GameLevel lastLevelUnlocked = GameLevel.None;

      for( int i = 0; i < levelsToBeUnlocked.Count; i++ ) {
	currAngle = xfmLevelRoot.localEulerAngles.y;
	index = mapLevelToLevelIndex[ levelsToBeUnlocked[ i ] ];
	destAngle = index * -angleBetweenBoxes;
	destRotation = Quaternion.AngleAxis( destAngle, Vector3.up );
	while( true ) {
	  xfmLevelRoot.localRotation = Quaternion.Lerp( xfmLevelRoot.localRotation,
	    destRotation,
	    carouselRotateLerp );
	  yield return null;
          if( 0.001f > Quaternion.Angle( xfmLevelRoot.localRotation, destRotation ) ) {
	    xfmLevelRoot.localRotation = destRotation;
	    break;
	  }
	}

	mapLevelToLevelBox[ levelsToBeUnlocked[ i ]].Highlight();
	yield return new WaitForSeconds( 0.5f );

	// Play the unlocking animation for the first level.
	lvlUnlockAnimFinished = false;
	mapLevelToLevelBox[ levelsToBeUnlocked[ i ] ].PlayUnlockedAnimation();
	while( false == lvlUnlockAnimFinished ) {
	  yield return null;
	}

	lastLevelUnlocked = levelsToBeUnlocked[ i ];
      }

      // Stays on last level unlcoked at the end
      if( stayOnLastLevelUnlocked ) {
	for( int i = 0; i < levels.Count; i++ ) {
	  if( levels[ i ].lvlBox.level == lastLevelUnlocked ) {
	    currLevelIndex = i;
	    break;
	  }
	}
      } else {
	mapLevelToLevelBox[ lastLevelUnlocked ].Unhighlight();
	yield return new WaitForSeconds( 0.5f );
      }
      // Awarded once the unlocked list holds 9 or more levels after a first-time finish.
      if( finishedANewLevel &&
	9 <= progress.unlockedLevels.Count ) {
	GnogAchievements.Instance.AwardAchievement( "ACHIEVEMENT_ID_UNBOXED_EVERYTHING" );
      }
    }


    // Stays on last level unlcoked at the end
    if( stayOnLastLevelUnlocked ) {

    } else {
      // Rotate back to finished level at the end
      currAngle = xfmLevelRoot.localEulerAngles.y;
      // Turns back to the finished level with the same per-frame lerp and 0.001 degree snap, then
      // makes it current and highlights it.
      index = mapLevelToLevelIndex[ level ];
      destAngle = index * -angleBetweenBoxes;
      destRotation = Quaternion.AngleAxis( destAngle, Vector3.up );
      while( true ) {
	xfmLevelRoot.localRotation = Quaternion.Lerp( xfmLevelRoot.localRotation,
	  destRotation,
	  carouselRotateLerp );
	yield return null;
	if( 0.001f > Quaternion.Angle( xfmLevelRoot.localRotation, destRotation ) ) {
	  xfmLevelRoot.localRotation = destRotation;
	  break;
	}
      }

      // Highlight
      currLevelIndex = mapLevelToLevelIndex[ level ];
      levels[ currLevelIndex].lvlBox.Highlight();
    }

    EventManager.Push( Events.EvtGnogLevelStarts.ToString(), null );
    animating = false;

    AllLevelIntroFinishedAndCursorPresent();
  }

  /// <summary>
  /// Quit return: play the quit clip, highlight the box of the level that was left, and hand
  /// control back.
  /// </summary>
  private IEnumerator DoReturnFromLevelQuit( GameLevel level ) {
    // Play the return from level animation
    if( quitLevelIntroAnimClip ) {
      animComp.Play( quitLevelIntroAnimClip.name );
      while( animComp.IsPlaying( quitLevelIntroAnimClip.name ) ) {
	yield return null;
      }
    }

    currLevelIndex = mapLevelToLevelIndex[ level ];
    levels[ currLevelIndex ].lvlBox.Highlight();

    EventManager.Push( Events.EvtGnogLevelStarts.ToString(), null );
    animating = false;

    AllLevelIntroFinishedAndCursorPresent();
  }

  /// <summary>
  /// Turns one box left or right. The outgoing box's facing controls are flipped back at random and
  /// disabled, and the incoming box is highlighted and its facing controls enabled before the turn
  /// begins.
  /// </summary>
  private IEnumerator DoCarouselRotation( bool left ) {
    // Don't let someone scroll if the pause menu is being paused on the TV
    if( PauseMenuIsPaused() ) {
      yield break;
    }

    animating = true;

    srcSwoosh.PlayOneShot( GetNextSwooshClip() );

    // Every SimpleUpDown in the loaded scenes receives MsgResetWidget before the turn.
    SimpleUpDown[] list = FindObjectsOfType<SimpleUpDown>();
    foreach( SimpleUpDown sud in list ) {
      sud.gameObject.SendMessage( "MsgResetWidget" );
    }   

    GenericFacingControls flip =
      levels[ currLevelIndex ].lvlBox.gameObject.GetComponentInChildren<GenericFacingControls>();
    if( flip ) {
      if( flip.FacingBackground ) {
	// Random.value is in [0, 1], so each flip direction has about even odds.
	flip.Flip( 0.5f > Random.value, true );
      }            
      flip.Disabled = true;
    }

    levels[ currLevelIndex ].lvlBox.Unhighlight();
    GoToNextLevelIndex( left );

    levels[ currLevelIndex ].lvlBox.Highlight();
    flip =
      levels[ currLevelIndex ].lvlBox.gameObject.GetComponentInChildren<GenericFacingControls>();
    if( flip ) {
      flip.Disabled = false;
    }

    EventManager.Push( Events.EvtLvlSelCarouselStartsRotating.ToString(), null );

    // Quaternion.Lerp takes the shorter arc, so wrapping from index 8 (-320, the same as 40
    // degrees) to index 0 turns 40 degrees instead of 320.
    float destAngle = currLevelIndex * -angleBetweenBoxes;
    Quaternion destRotation = Quaternion.AngleAxis( destAngle, Vector3.up );
    while( true ) {
      xfmLevelRoot.localRotation = Quaternion.Lerp( xfmLevelRoot.localRotation,
	destRotation,
	carouselRotateLerp );

      yield return null;

      // Allow them to change when they want
      if( HasTappedLeft() ) {
	if( false == PauseMenuIsPaused() ) {
	  didTapLeft = didTapRight = false;
	  StartCoroutine( DoCarouselRotation( true  ) );
	  yield break;
	}
      }
      if( HasTappedRight() ) {
	if( false == PauseMenuIsPaused() ) {
	  didTapLeft = didTapRight = false;
	  StartCoroutine( DoCarouselRotation( false ) );
	  yield break;
	}
      }

      if( 0.001f > Quaternion.Angle( xfmLevelRoot.localRotation, destRotation ) ) {
	xfmLevelRoot.localRotation = destRotation;
	break;
      }
    }

    animating = false;
  }

  /// <summary>
  /// The outgoing wipe runs 0 to 1 along the chosen curve with wobble restored, mirroring each
  /// value into wipeAnimInterpolator, then writes the final values 1 and zero wobble because the
  /// loop stops short of t = 1.
  /// </summary>
  private IEnumerator DoWipeAnimation( LevelSelectBox lvlBox ) {
    FadeOutLvlSelAudio();

    Material tempMat = transitionSphereObj.GetComponent<Renderer>().material;
    tempMat.SetColor( "_Color", lvlBox.levelTransitionBorderColour );
    tempMat.SetColor( "_InnerColour", lvlBox.levelTransitionInsideColour );
    tempMat.SetFloat( "_StencilRef", (float)lvlBox.levelStencilValue );
    tempMat.SetFloat( prop_WobbleMag, savedWobbleMag );
    tempMat.SetFloat( prop_RimRange, savedWobbleRange );

    float startTime = Time.time;
    float currTime = startTime;
    float along = 0f;
    float duration = Utility.GetVrEnabled() ? transitionSphereDurationVr : transitionSphereDuration;
    while( currTime - startTime < duration ) {
      along = ( currTime - startTime ) / duration;
      if( Utility.GetVrEnabled() ) {
	along = transitionCurveVr.Evaluate( along );
      } else {
	along = transitionCurve.Evaluate( along );
      }
      tempMat.SetFloat( prop_WipeVal, along );
      wipeAnimInterpolator.Value = along;
      yield return null;
      currTime = Time.time;
    }

    tempMat.SetFloat( prop_WipeVal, 1f );
    tempMat.SetFloat( prop_WobbleMag, 0f );
    tempMat.SetFloat( prop_RimRange, 0f );

    yield break;
  }

  /// <summary>
  /// Enters a level. It locks input, removes the cursor, tells the hint UIs, waits for the box's
  /// selected animation, starts loading the next scene, runs the wipe and the box transition, hands
  /// off particles, clears the carousel, and switches scenes once loading is done.
  /// </summary>
  private IEnumerator FlyToLevel( CarouselLevel level ) {
    animating = true;
    LevelSelectBox lvlBox = level.lvlBox;
    // Controls disabled
    EventManager.Push( Events.EvtControlsDisabled.ToString(), true );

    srcSwoosh.PlayOneShot( sndGoToLevel );

    CursorControls cursor = FindObjectOfType<CursorControls>();
    Destroy( cursor );

    SceneManager.UnloadSceneAsync( "Cursor" );

    yield return null;

    LvlSelHintUi hintUi = FindObjectOfType<LvlSelHintUi>();
    LvlSelVrHintUi hintVrUi = FindObjectOfType<LvlSelVrHintUi>();
    LvlSelMobileUi mobileUi = FindObjectOfType<LvlSelMobileUi>();
    if( hintUi ) {
      hintUi.GoingToLevel();
    }
    if( hintVrUi ) {
      hintVrUi.GoingToLevel();
    }
    if( mobileUi ) {
      mobileUi.GoingToLevel();
    }
    SceneManager.LoadSceneAsync( "SaveLoadIcon", LoadSceneMode.Additive );

    lvlBox.PlaySelectedAnimation();
    lvlStartAnimFinished = false;
    while( false == lvlStartAnimFinished ) {
      yield return null;
    }

    LevelMaster levelMaster = FindObjectOfType<LevelMaster>();
    string thisLevelName = Utility.GameLevelToLevelName( levelMaster.thisLevel );

    string nextLevelName = Utility.GameLevelToLevelName( level.lvlBox.level );
    // VR builds that are not mobile load a separate scene variant: a level name N becomes N-vr.
    if( Utility.GetVrEnabled() && false == Utility.IsMobile() ) {
      nextLevelName = nextLevelName + "-vr";
    }

    // Loading starts before the wipe so that it overlaps the wipe and transition animations.
    AsyncOperation levelAsync = Utility.LoadSceneAsync( nextLevelName, null );

    // The box's stencil mask object gets a HandoffThing with a 5 second deletion time before the
    // boxes are destroyed below.
    StencilMask mask = lvlBox.gameObject.GetComponentInChildren<StencilMask>();
    HandoffThing handoff = null;
    if( mask ) {
      GameObject stencilObj = mask.gameObject;
      handoff = stencilObj.AddComponent<HandoffThing>();
      handoff.timeBeforeDeletion = 5.0f;
      handoff.Handoff();
    }

    yield return StartCoroutine( DoWipeAnimation( lvlBox ) );

    lvlBox.PlayTransitionAnimation();
    while( false == lvlBox.IsTransitionFinished() ) {
      yield return null;
    }

    // Particle explosion to use for scene transition
    ParticleSystem[] particleObjs = lvlBox.GetComponentsInChildren<ParticleSystem>();
    foreach( ParticleSystem ps in particleObjs ) {
      handoff = ps.gameObject.AddComponent<HandoffThing>();
      handoff.waitForParticleDecay = true;
      handoff.Handoff();
    }
    // These should save very little RAM and a lot of CPU
    foreach( CarouselLevel cl in levels ) {
      Destroy( cl.lvlBox.gameObject );
    }
    // Modify the particle effect so it looks like it retained information
    // but does not LOOK like its visuals are in the StencilBuffer test.
    foreach( ParticleSystem ps in particleObjs ) {
      // Don't let light stencil effect culling
      Destroy( ps.gameObject.GetComponent<StencilObject>() );
      // Make the particle effect non-culling. 
      // StencilTest("Always")
      ParticleSystemRenderer renderer = (ParticleSystemRenderer)ps.gameObject.GetComponent<Renderer>();
      // CompareFunction.Always lets the particles draw regardless of the stencil buffer, and
      // zeroing the rate over time stops new emission while existing particles run out.
      renderer.material.SetInt( "_StencilComp", (int)UnityEngine.Rendering.CompareFunction.Always );
      // Stop emitting new particles.
      ParticleSystem.EmissionModule eModule = ps.emission;
      ParticleSystem.MinMaxCurve temp = eModule.rateOverTime;
      temp.constantMin = 0;
      temp.constantMax = 0; // rate over time
      eModule.rateOverTime = temp;
    }

    while( false == levelAsync.isDone ) {
      yield return null;
    }

    // Give a frame for level to initalize the scene before jumping into it
    yield return null;

    // The save/load icon loaded at the start of this coroutine is told to end once the next level
    // is ready.
    SaveLoadInstantaneous load = FindObjectOfType<SaveLoadInstantaneous>();
    if( load ) {
      load.ended = true;
    }

    Scene nextLevelScene = SceneManager.GetSceneByName( nextLevelName );

    // The next scene is activated before this scene is unloaded, so there is always an active
    // scene.
    Utility.ActivateNextScene( nextLevelName );

    SceneManager.UnloadSceneAsync( this.gameObject.scene );

    yield break;
  }

  // Removes the components for the gamer outro
  private void RemoveGameEndOutroStuff() {
    Destroy( gameObject.GetComponent<GameOutroMaster>() );
  }

  // Enables the current level box's facing controls and re-enables controls
  private void AllLevelIntroFinishedAndCursorPresent() {
    // Turn of GenericFacingControl that are of other lvl boxes
    GenericFacingControls[] gfcs = GetComponentsInChildren<GenericFacingControls>();
    for( int i = 0, iMax = gfcs.Length ; i < iMax ; ++i ) {
      gfcs[ i ].Disabled = true;
    }

    GenericFacingControls flip =
      levels[ currLevelIndex ].lvlBox.gameObject.GetComponentInChildren<GenericFacingControls>();
    if( flip ) {
      flip.Disabled = false;
    }

    Resources.UnloadUnusedAssets();

    // Controls enabled
    EventManager.Push( Events.EvtControlsEnabled.ToString(), null );
  }
  
  /*************************************************************************************/
  /**************************  Unity Callbacks  ****************************************/
  /*************************************************************************************/
  void Awake() {
    gameOutro = GetComponent<GameOutroMaster>();
    if( gameOutro ) {
      gameOutro.enabled = false;
    }
    prop_WipeVal = Shader.PropertyToID( "_WipeVal" );
    prop_WobbleMag = Shader.PropertyToID( "_WobbleMag" );
    prop_RimRange = Shader.PropertyToID( "_RimRange" );
  }

  /// <summary>
  /// Order matters: levels must be gathered before angleBetweenBoxes is computed, and both must
  /// exist before DetermineIntro, since FaceCorrectLevel uses them. With no boxes the float
  /// division gives infinity instead of throwing.
  /// </summary>
  IEnumerator Start () {
    animating = true;

    lvlSelIntroFinished = false;

    wipeAnimInterpolator = gameObject.AddComponent<Interpolator>();
    wipeAnimInterpolator.description = "Wipe anim";
    InterpolatorControlledAnimation ica = gameObject.AddComponent< InterpolatorControlledAnimation >();
    ica.animComp = GetComponent<Animation>();
    ica.animClip = this.audioAnimClip;
    ica.interpolator = wipeAnimInterpolator;


    GetListOfAllLevels();
    angleBetweenBoxes = 360f / levels.Count;

    // Renderer.material returns this renderer's own material instance, so the wobble values saved
    // here are the ones the wipes later overwrite and restore.
    Material tempMat = transitionSphereObj.GetComponent<Renderer>().material;
    this.savedWobbleMag = tempMat.GetFloat( prop_WobbleMag );
    this.savedWobbleRange = tempMat.GetFloat( prop_RimRange );

    animComp = GetComponent<Animation>();
    progress = FindObjectOfType<LevelProgression>();

    // Handles all logic of can run another intro.
    DetermineIntro();

    yield return null;

    // The pause and unpause message components are added one frame after the intro starts, and
    // they deliver MsgPause and MsgUnpause.
    Utility.AddSendMessageComponent( this.gameObject, Events.EvtPause );
    Utility.AddSendMessageComponent( this.gameObject, Events.EvtUnpause );
  }

  /// <summary>
  /// Handles input only while idle. Taps start rotations, debug builds can fly into the current
  /// level from a button press or a many-finger touch, and any box whose open interpolator passes
  /// 0.95 starts FlyToLevel.
  /// </summary>
  void Update() {
    if( animating ) {
      return;
    }

    if( HasTappedLeft() ) {
      didTapLeft = didTapRight = false;
      StartCoroutine( DoCarouselRotation( true  ) );
    }
    if( HasTappedRight() ) {
      didTapLeft = didTapRight = false;
      StartCoroutine( DoCarouselRotation( false ) );
    }

    bool debugWin = false;
    if( Utility.IsMobile() ) {
      int touchCount = Utility.GetTouchCount();
      if( 5 <= touchCount ) { // Because touch 1 - 4 can be boxes
	debug = FindObjectOfType<GnogDebug>();
	if( debug &&
	  debug.DEBUG_IS_DEBUG_BUILD ) {
	  debugWin = true;
	}
      }
    } else {
      // On desktop, Action4 or Space flies into the current level only when GnogDebug marks a
      // debug build with triangle wins enabled.
      if( InputManager.ActiveDevice.Action4.WasPressed ||
	Input.GetKeyDown( KeyCode.Space ) ) {
	debug = FindObjectOfType<GnogDebug>();
	if( null != debug &&
	  debug.DEBUG_IS_DEBUG_BUILD &&
	  debug.DEBUG_TRIANGLE_WINS_LEVELS ) {
	  debugWin = true;
	}
      }
    }

    if( debugWin ) {
      StartCoroutine( FlyToLevel( levels[ currLevelIndex ] ) );
    }

    // Opening a box's widget past 0.95 enters that level; FlyToLevel sets animating, so Update
    // stops scanning from the next frame on.
    for( int i = 0, iMax = levels.Count ; i < iMax ; ++i ) {
      if( levels[ i ].boxOpenInterpolator &&
	null != levels[ i ].boxOpenInterpolator &&
	0.95 < levels[ i ].boxOpenInterpolator.Value ) {
	StartCoroutine( FlyToLevel( levels[ i ] ) );
      }
    }
  }
}
