/*
 * Ends the current level when it is triggered by TriggerOn, by the interpolator rising above
 * threshold, or by debug shortcut input. Fire looks up the scene's LevelMaster and starts a
 * coroutine that records the level as finished and picks the next scene name. The coroutine then
 * starts loading that scene, waits out the final animation clip, swaps scenes and destroys this
 * object. The firing flag, set when the coroutine starts, stops any entry point from starting a
 * second run. An early-outro message sets earlyOut, which cuts the clip wait short.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


using LvlScene = UnityEngine.SceneManagement.Scene;
using SceneMgt = UnityEngine.SceneManagement.SceneManager;



public class FireLevelEndingOnInterpolator : LogicResponse
{
    public Interpolator interpolator;
    public float threshold = 0.9f;

    public Animation finalAnimComp;
    public AnimationClip finalAnimClip;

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
        // Looked up on every call. If there is no LevelMaster, nothing starts and firing stays
        // false, so Update tries again on the next frame.
        levelMaster = UnityEngine.Object.FindObjectOfType<LevelMaster>();
        if (null == levelMaster)
        {
            return;
        }
        StartCoroutine(FireNextLevel(doShortcut, doFinish));
    }

    IEnumerator FireNextLevel(bool doShortcut, bool doFinish)
    {
        // Set first, so Update, TriggerOn and the debug shortcut stop starting more coroutines
        // while this one runs.
        firing = true;

        LvlScene lvlScene = levelMaster.gameObject.scene;


        EventManager.Push(Events.EvtLevelReachedEndState.ToString(), new object[] { levelMaster.thisLevel });



        // save that the level is finished


        SaveGameSystem.Instance.SetFinishedLevel(levelMaster.thisLevel, true);





        // which level to go?
        string thisLevelName = Gnog.Utility.GameLevelToLevelName(levelMaster.thisLevel);
        string nextLevelName = string.Empty;


        // The next scene name is chosen in this order. First comes a resolver object in the scene,
        // falling back to the BuiltLevels level select if it returns empty. If there is no
        // resolver and nextLevel is NotSet, the LevelMaster's nextLevelName is used, or the level
        // select carousel when that name is empty. Otherwise the scene mapped from nextLevel is
        // used.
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


                    // Comparing as UnityEngine.Object uses Unity's equality, which also treats a
                    // destroyed singleton as null.
                    if ((UnityEngine.Object)null != SingletonMonoBehaviour<IosArMeta>.Instance &&
                        SingletonMonoBehaviour<IosArMeta>.Instance.IsArKitRunning)
                    {
                        nextLevelName = "levelSelect-carousel-ar";
                    }


                    // VR: UPdate scene name so we return to correct scene after level
                    if (Gnog.Utility.GetVrEnabled() && ! Gnog.Utility.IsMobile())
                        nextLevelName = nextLevelName + "-vr";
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



        // start loading the new scene
        AsyncOperation async = null;

        // Requested before the final clip wait, so loading can overlap the animation.
        async = Gnog.Utility.LoadSceneAsync(nextLevelName);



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

        if (null != finalAnimClip)
        {
            float startTime = Time.time;
            // Waits out the clip's length in game time rather than polling the Animation. For
            // example, a 3 s clip holds for about 3 s unless earlyOut is set first.
            while (Time.time - startTime < finalAnimClip.length)
            {
                if (earlyOut)
                {
                    break;
                }

                yield return null;
            }

        }



        // wait for that scene to do its thang
        while (!async.isDone)
        {
            yield return null;
        }


        SceneMgt.UnloadSceneAsync(lvlScene);

        // disable the game object just in case no other scripts do it automatically
        levelMaster.gameObject.SetActive(false);


        Gnog.Utility.ActivateNextScene(nextLevelName);



        // destroy the trigger to this script
        Destroy(this.gameObject);

        yield break;
    }


    protected void Awake()
    {
        if (null == finalAnimClip ||
            null == finalAnimComp )
        {
            return;
        }
    }

    void Start()
    {
        if (null == interpolator)
        {
            Debug.LogWarning("[GNOG] FireLevelEndingOnInterpolator could not find interpolator!");
        }

        debug = FindObjectOfType<GnogDebug>();
        if (debug)
        {
            DBG_squareToWin = debug.DEBUG_SQUARE_WINS_GAME;
        }

        // Passes this object and the early-outro event to a utility; the matching
        // MsgLevelEarlyOutroFade handler sets earlyOut.
        Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtLevelEarlyOutroFade);
    }

    void Update()
    {

        // Skips polling and shortcuts once a run has begun.
        if (firing) return;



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
                // Every shortcut also needs DEBUG_TRIANGLE_WINS_LEVELS. The final clip is snapped
                // to full weight with no fade before firing.
                if ( debug.DEBUG_TRIANGLE_WINS_LEVELS )
                {

                    finalAnimComp.Blend(finalAnimClip.name, 1.0f, 0.0f);

                    Fire(true, finish);
                }
            }
        }
    }
}
