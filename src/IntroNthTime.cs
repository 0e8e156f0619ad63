using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Intro for repeat visits: starts loading the next level, plays a short clip, and swaps scenes
/// once both finish.
/// </summary>
public class IntroNthTime : MonoBehaviour
{
    [SerializeField] Animation animComp;
    [SerializeField] AnimationClip animClip;

    bool doingSwitch;

    IEnumerator DoSwitch()
    {
        // doingSwitch is set here but never read in the code shown.
        doingSwitch = true;
        CursorControls cursor = FindObjectOfType<CursorControls>();
        LevelMaster levelMaster = FindObjectOfType<LevelMaster>();
        string nextLevelName = Gnog.Utility.GameLevelToLevelName(levelMaster.nextLevel);
        //tell master gameLevel observer (singleton) what "thisLevel" is b.e there's...
        SingletonMonoBehaviour<GameLevelObserver>.Instance.CurrentLevel = levelMaster.nextLevel;
        //game master is not requiring the next scene input at start, and is rather tracking current level via the observer
        AsyncOperation async = Gnog.Utility.LoadSceneAsync(nextLevelName, cursor);
        animComp.Blend(animClip.name, 1, 0);
        while (animComp.IsPlaying(animClip.name))
        {
            yield return null;
        }
        // Activation waits for both the clip and the load, whichever takes longer.
        while (!async.isDone)
        {
            yield return null;
        }
        string thisLevelName = Gnog.Utility.GameLevelToLevelName(levelMaster.thisLevel);
        Gnog.Utility.ActivateNextScene(nextLevelName);
        SceneManager.UnloadSceneAsync(gameObject.scene);
    }

    IEnumerator Start()
    {
        AnimationClip introAnim = animComp.clip;
        while (animComp.IsPlaying(introAnim.name))
        {
            yield return null;
        }
        yield return StartCoroutine(DoSwitch());
    }

    // Update is called once per frame
    void Update()
    {

    }
}
