/*
 * Ends the current level when it is triggered by TriggerOn, by the interpolator rising above
 * threshold, or by debug shortcuts, with handling for AR and for a demo app. Start picks the AR or
 * regular final animation and clip, depending on whether the AR session is running. Fire starts a
 * coroutine that disables controls, records the level as finished, chooses the next scene, waits
 * out the chosen clip and then swaps scenes. In a demo app the next scene becomes the mobile title
 * screen, its load waits until after the clip, and a running AR session is finished once loading
 * completes. The firing flag, set when the coroutine starts, stops any entry point from starting a
 * second run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


using LvlScene = UnityEngine.SceneManagement.Scene;
using SceneMgt = UnityEngine.SceneManagement.SceneManager;



public class FireLevelEndingOnInterpolatorMobile : LogicResponse
{
    public Interpolator interpolator;
    public float threshold = 0.9f;

    [SerializeField]
    Animation finalAnimComp;
    [SerializeField]
    AnimationClip finalAnimClip;
    [SerializeField]
    Animation finalAnimCompAr;
    [SerializeField]
    AnimationClip finalAnimClipAr;
    /// <summary>
    /// Chosen once in Start; the coroutine and the debug shortcut use only these two fields, never
    /// the serialized pairs directly.
    /// </summary>
    Animation actualFinalAnimComp;
    AnimationClip actualFinalAnimClip;

    [SerializeField]
    List<AnimCompAndClip> otherEndingAnims = new List<AnimCompAndClip>();


    LevelMaster levelMaster;


    bool firing = false;
    bool earlyOut = false;

    GnogDebug debug;
    bool DBG_squareToWin = false;
    float DBG_shortcutTime = 5f;


    public override void TriggerOn()
    {
        if (false == firing)
        {
            Fire();
        }
    }

    public override void TriggerOff()
    {
    }


    void MsgLevelEarlyOutroFade()
    {
        earlyOut = true;
    }

    void DoInterpolatorUpdate()
    {
        // The test is strictly greater, so with the default 0.9 a value of exactly 0.9 does not
        // fire.
        if (threshold < interpolator.Value)
        {
            if (false == firing)
            {
                Fire();
            }
        }
    }

    void Fire(bool doShortcut = false, bool doFinish = false)
    {
        // If there is no LevelMaster, nothing starts and firing stays false, so the next Update
        // tries again.
        levelMaster = UnityEngine.Object.FindObjectOfType<LevelMaster>();
        if (null == levelMaster)
        {
            return;
        }
        StartCoroutine(FireNextLevel(doShortcut, doFinish));
    }

    IEnumerator FireNextLevel(bool doShortcut, bool doFinish)
    {
        // Set first, so TriggerOn, the interpolator poll and the debug shortcut stop starting more
        // coroutines while this one runs.
        firing = true;

        LvlScene lvlScene = levelMaster.gameObject.scene;


        EventManager.Push(Events.EvtLevelReachedEndState.ToString(), new object[] { levelMaster.thisLevel });

        // disable controls
        EventManager.Push(Events.EvtControlsDisabled.ToString(), new object[] { true });



        // save that the level is finished


        SaveGameSystem.Instance.SetFinishedLevel(levelMaster.thisLevel, true);





        // which level to go?
        string thisLevelName = Gnog.Utility.GameLevelToLevelName(levelMaster.thisLevel);
        string nextLevelName = string.Empty;


        // The next scene name is chosen in this order. First comes a resolver object, falling back
        // to the BuiltLevels level select if it returns empty. If there is no resolver and
        // nextLevel is NotSet, the LevelMaster's nextLevelName is used, or the carousel, with its
        // AR variant while AR runs, when that name is empty. Otherwise the scene mapped from
        // nextLevel is used.
        INextLevelResolver nameResolver = FindObjectOfType<INextLevelResolver>();

        if (nameResolver)
        {
            nextLevelName = nameResolver.GetNextLevelName(levelMaster.thisLevel);

            if ( string.Empty == nextLevelName)
            {
                var levelAsset = FindObjectOfType<BuiltLevels>();
                nextLevelName = BuiltLevels.LevelSelectName(levelAsset.levelSelect);
            }
        }
        else if (levelMaster.nextLevel == GameLevel.NotSet)
        {
            if (string.Empty == levelMaster.nextLevelName)
            {
                var levelProg = FindObjectOfType<LevelProgression>();

                if (levelProg)
                {
                    // figure out if this thing is completing the game
                    if ( doFinish || levelProg.FinishingLevelFinishesGame(levelMaster.thisLevel))
                    {
                        var overToken = FindObjectOfType<GameLevelLeavingToken>();
                        overToken.finishesGame = true;
                    }

                    nextLevelName = "levelSelect-carousel";


                    if ( SingletonMonoBehaviour<IosArMeta>.Instance.IsArKitRunning )
                    {
                        nextLevelName = "levelSelect-carousel-ar";
                    }
                }
                else
                {
                    Debug.LogError("Could not find level progression component!");
                }
            }
            else
            {
                nextLevelName = levelMaster.nextLevelName;
            }


        }
        else
        {
            nextLevelName = Gnog.Utility.GameLevelToLevelName(levelMaster.nextLevel);
        }




        // end of game demo shortcut
        DemoMeta demoMeta = FindObjectOfType<DemoMeta>();
        // A demo app replaces whatever name was chosen above with the mobile title scene, and
        // defers its load until after the final clip and one extra frame.
        bool doingDemo = false;

        if (demoMeta && demoMeta.isDemoApp)
        {
            doingDemo = true;
            // reload title
            nextLevelName = Gnog.Utility.GameLevelToLevelName(GameLevel.TitleScreenMobile);
        }


        // start loading the new scene
        AsyncOperation async = null;
        // Outside a demo, loading starts now so it overlaps the final clip wait.
        if (!doingDemo)
        {
            async = Gnog.Utility.LoadSceneAsync(nextLevelName);
        }

        // late animations
        if (doShortcut)
        {
            // Only the debug shortcut passes doShortcut, so these extra ending animations blend in
            // only in that case.
            foreach( var animComp in otherEndingAnims)
            {
                animComp.animationComp.Blend(animComp.animationClip.name, animComp.targetWeight, animComp.fadeLength);
            }
        }
        
        if (null != actualFinalAnimClip)
        {
            float startTime = Time.time;
            // Waits out the chosen clip's length in game time. For example, a 3 s clip holds for
            // about 3 s unless the early-outro message sets earlyOut first.
            while (Time.time - startTime < actualFinalAnimClip.length)
            {
                if (earlyOut)
                {
                    break;
                }

                yield return null;
            }

        }

        // more delay now that title screen fades back up
        //  help fix ar init hiccup
        yield return null;

        if (doingDemo)
        {
            async = Gnog.Utility.LoadSceneAsync(nextLevelName);
        }


        // wait for that scene to do its thang
        while (!async.isDone)
        {
            yield return null;
        }


        // finish ar session so that we can restart later
        if (doingDemo &&
            SingletonMonoBehaviour<IosArMeta>.Instance.IsArKitSupported &&
            SingletonMonoBehaviour<IosArMeta>.Instance.IsArKitRunning)
        {
            SingletonMonoBehaviour<IosArMeta>.Instance.FinishArSession();
        }


        // The new scene is activated first. Then LevelMaster's object is deactivated and the scene
        // captured at the start is unloaded.
        Gnog.Utility.ActivateNextScene(nextLevelName);

        // disable the game object just in case no other scripts do it automatically
        levelMaster.gameObject.SetActive(false);

        SceneMgt.UnloadSceneAsync(lvlScene);


        // destroy the trigger to this script
        Destroy(this.gameObject);

        yield break;
    }

    void Start()
    {
        if (null == interpolator)
        {
            Debug.LogWarning("FireLevelEndingOnInterpolator could not find interpolator!");
        }

        debug = FindObjectOfType<GnogDebug>();
        if (debug)
        {
            DBG_squareToWin = debug.DEBUG_SQUARE_WINS_GAME;
        }


        // Both fields read the AR running flag only here, so a later change in AR state does not
        // switch them.
        actualFinalAnimComp = (SingletonMonoBehaviour<IosArMeta>.Instance.IsArKitRunning) ? (finalAnimCompAr) : (finalAnimComp);
        actualFinalAnimClip = (SingletonMonoBehaviour<IosArMeta>.Instance.IsArKitRunning) ? (finalAnimClipAr) : (finalAnimClip);

        // Passes this object and the early-outro event to a utility; the matching
        // MsgLevelEarlyOutroFade handler sets earlyOut.
        Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtLevelEarlyOutroFade);
    }

    void Update()
    {
        // Runs even while firing; DoInterpolatorUpdate and the shortcut check each test firing
        // themselves.
        if (interpolator)
        {
            DoInterpolatorUpdate();
        }

        // debug stuff
        if (debug && debug.DEBUG_IS_DEBUG_BUILD)
        {
            // Shortcuts run only in a flagged debug build. The third action button finishes the
            // game when square-to-win is set, and records this level as the fake last level. On
            // PlayStation or standalone, the fourth action button or Space wins just the level; on
            // mobile, five or more touches do the same.
            bool isShortcut = false;
            bool finish = false;


            if (InControl.InputManager.ActiveDevice.Action3.WasPressed &&
                DBG_squareToWin)
            {
                isShortcut = true;
                finish = true;

                var levelMaster = FindObjectOfType<LevelMaster>();
                if (levelMaster)
                {
                    debug.DEBUG_FAKE_LAST_LEVEL = levelMaster.thisLevel;
                }
            }
            if ( Gnog.Utility.IsPlayStation() || Gnog.Utility.IsStandalone())
            {
                if ( InControl.InputManager.ActiveDevice.Action4.WasPressed ||
                     Input.GetKeyDown(KeyCode.Space))
                {
                    isShortcut = true;
                }
            }
            else if (Gnog.Utility.IsMobile())
            {
                if (!firing && 5 <= Gnog.Utility.GetTouchCount())
                {
                    isShortcut = true;
                }
            }
            if (isShortcut && !firing)
            {
                // Every shortcut also needs DEBUG_TRIANGLE_WINS_LEVELS. The chosen final clip is
                // snapped to full weight with no fade before firing.
                if ( debug.DEBUG_TRIANGLE_WINS_LEVELS )
                {

                    actualFinalAnimComp.Blend(actualFinalAnimClip.name, 1.0f, 0.0f);

                    Fire(true, finish);
                }
            }
        }
    }
}
