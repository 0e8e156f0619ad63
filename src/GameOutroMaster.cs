/*
 * Plays the game's ending sequence on the level carousel. PrepareOutro must run first: it removes
 * the level-select music objects, fills bigList with the four ending tiers and starts the
 * initialisation clips. It also indexes the carousel boxes and freezes the tier clips flagged
 * pauseAtStart. PlayFurbelow then runs DoEndingFurbelow, which saves that the game was finished,
 * rotates the carousel to zero and plays each tier in turn. It then hands control back, awards an
 * achievement and fades audio as the credit interpolators pass thresholds, and finally loads a
 * start scene chosen by platform. DoingFurbelow stays true throughout that coroutine.
 */
using System.Collections;
using System.Collections.Generic;

using System;
using System.Linq;

using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Gnog;

using InControl;

public class GameOutroMaster : MonoBehaviour
{
    /// <summary>
    /// One clip on an Animation component. reversed plays it backward from its end, pauseAtStart
    /// freezes it during PrepareOutro, and a positive delayBeforeFired defers its start by that
    /// many seconds.
    /// </summary>
    [System.Serializable]
    public class Anim {
        public Animation animComp;
        public AnimationClip animClip;
        public bool reversed;
        public bool pauseAtStart;
        public float delayBeforeFired;
    }
    /// <summary>
    /// One carousel entry built by GetListOfAllLevels from a child of xfmLevelRoot; description is
    /// that child's name.
    /// </summary>
    [System.Serializable]
    public class CarouselLevel {
        public string description;
        public LevelSelectBox lvlBox;

        public Interpolator boxOpenInterpolator;
    }

    [SerializeField]
    private List<GameObject> lvlSelMusic = new List<GameObject>();

    /// <summary>
    /// Fraction of the remaining rotation covered each frame in RotateToBedroom; 0.2 closes 20% of
    /// the gap per frame.
    /// </summary>
    [SerializeField]
    private float carouselRotateLerp = 0.2f;

    [SerializeField]
    private Transform xfmLevelRoot;
    public List<CarouselLevel> levels = new List<CarouselLevel>();  // SERIALIZED /////////////////////////////////
    private Dictionary<GameLevel, LevelSelectBox> mapLevelToLevelBox = new Dictionary<GameLevel, LevelSelectBox>();
    private Dictionary<GameLevel, int> mapLevelToLevelIndex = new Dictionary<GameLevel, int>();

    [SerializeField]
    private List<Anim> initialisationAnimations = new List<Anim>();
    public List<Anim> endingAnims1 = new List<Anim>();
    [SerializeField]
    private List<Anim> endingAnims2 = new List<Anim>();
    [SerializeField]
    private List<Anim> endingAnims3 = new List<Anim>();
    [SerializeField]
    private List<Anim> endingAnims4 = new List<Anim>();
    /// <summary>
    /// Ending tiers in play order, filled by MakeBigList with endingAnims1 through endingAnims4.
    /// </summary>
    List<List<Anim>> bigList = new List<List<Anim>>();

    bool m_doingFurbelow;
    public bool DoingFurbelow {
        get { return m_doingFurbelow; }
        private set { m_doingFurbelow = value; }
    }

    public Interpolator startCreditsInterp;
    public Interpolator creditsFadeAudio;
    public Interpolator creditsCompletelyFinished;
    public Transform xfmMitarixCredits;
    [SerializeField]
    private Vector3 mobileMitarixCreditsPos;
    public Transform xfmEvvidorCredits;
    [SerializeField]
    private Vector3 mobileEvvidorCreditsPos;
    [SerializeField]
    private AudioMixerSnapshot snpEndingFadedOut; 
    [SerializeField]
    private float endFadeTime = 5;

    float angleBetweenBoxes;

    /// <summary>
    /// Debug jump ahead. It stops the pending delayed-blend coroutines and sets every clip's
    /// normalized speed to 1.1. Clips with a delay are blended in at once, since their waiting
    /// coroutines no longer run. After 3 seconds it blends in the last clip of the last non-empty
    /// tier.
    /// </summary>
    private IEnumerator SkipToLastAnim(List<Coroutine> animWaiters) {
        foreach(Coroutine animWaiter in animWaiters){
            StopCoroutine(animWaiter);
        }
        // At least one tier must hold a clip; otherwise this stays -1 and bigList[-1] throws.
        int lastTierInd = -1;
        // find the last tier that has any animations
        for(int i=0; i<bigList.Count; i++) {
            if(0 < bigList[i].Count){
                lastTierInd = i;
            }
        } 
        // That final clip is held back from the loops below and only blended after the 3-second
        // wait.
        int lastAnimInd = bigList[lastTierInd].Count-1;
        float speed = 1.1f;
        for(int i=0; i<lastTierInd; i++) {
            for(int j=0; j<bigList[i].Count; j++) {
                var animComp = bigList[i][j].animComp;
                var animCli = bigList[i][j].animClip;
                animComp[animCli.name].normalizedSpeed = speed;
                print("accelerate " + animComp.name + " with " + animCli.name);

                // Checks this clip's own delay, as the last-tier loop below does.
                if(0 < bigList[i][j].delayBeforeFired){ // if the previous tier has a callback for this anim set, then this anim must have already played, so stop it
                    animComp.Blend(animCli.name, 1.0f, 0);
                }      
            }
        }
        for(int i=0; i<lastAnimInd; i++) {
            var animComp = bigList[lastTierInd][i].animComp;
            var animCli = bigList[lastTierInd][i].animClip;
            animComp[animCli.name].normalizedSpeed = speed;
            if(0 < bigList[lastTierInd][i].delayBeforeFired){ // if the previous tier has a callback for this anim set, then this anim must have already played, so stop it
                animComp.Blend(animCli.name, 1.0f, 0);
            }
        }
        yield return new WaitForSeconds(3.0f);
        var aComp = bigList[lastTierInd][lastAnimInd].animComp;
        var aClip = bigList[lastTierInd][lastAnimInd].animClip;
        aComp.Blend(aClip.name, 1.0f, 0);

        Debug.Log("Finished skipping to end");
    }

    void MakeBigList() {
        bigList.Add(endingAnims1);
        bigList.Add(endingAnims2);
        bigList.Add(endingAnims3);
        bigList.Add(endingAnims4);
    }

    /// <summary>
    /// Rebuilds levels from the direct children of xfmLevelRoot that carry a LevelSelectBox, in
    /// hierarchy order, and maps each box's level to the box and to its index. The maps are not
    /// cleared, so Dictionary.Add throws if two boxes share a level or the method runs again.
    /// </summary>
    void GetListOfAllLevels() {
        levels.Clear();
        int levelsAdded = 0;
        foreach(Transform boxBase in xfmLevelRoot) {
            LevelSelectBox lvlBox = boxBase.gameObject.GetComponent<LevelSelectBox>();
            if(lvlBox) {
                CarouselLevel lvlObj = new CarouselLevel();
                lvlObj.description = boxBase.name;
                lvlObj.lvlBox = lvlBox;

                mapLevelToLevelBox.Add(lvlObj.lvlBox.level, lvlObj.lvlBox);
                mapLevelToLevelIndex.Add(lvlObj.lvlBox.level, levelsAdded);
                levels.Add(lvlObj);
                levelsAdded += 1;
            }
        }
        // Spaces the boxes evenly around the circle; 8 boxes give 45 degrees. With no boxes the
        // float division yields infinity rather than throwing.
        angleBetweenBoxes = 360f / levels.Count;
    }

    public void PrepareOutro() {
        int tiersLength = initialisationAnimations.Count;
        foreach(GameObject lvlSelStuff in lvlSelMusic) { Destroy(lvlSelStuff); }
        MakeBigList();
        for(int i=0; i<tiersLength; i++) {
            var animComp = initialisationAnimations[i].animComp;
            var animClip = initialisationAnimations[i].animClip;

            // A reversed clip gets speed -1 and normalized time 1, so it plays from its end back
            // to its start.
            animComp[animClip.name].speed = (initialisationAnimations[i].reversed == true ? -1 : 1);
            animComp[animClip.name].normalizedTime = (initialisationAnimations[i].reversed == true ? 1 : 0);
            animComp.Play(animClip.name);
        }
        GetListOfAllLevels();
        for(int i=0; i<bigList.Count; i++) {
            for(int j=0; j<bigList[i].Count; j++) {
                if(bigList[i][j].pauseAtStart){
                    var animComp = bigList[i][j].animComp;
                    var animClip = bigList[i][j].animClip;

                    // Speed 0 holds the clip on its start frame (its end frame if reversed) until
                    // DoEndingFurbelow gives it a real speed.
                    animComp[animClip.name].speed = 0;
                    animComp[animClip.name].normalizedTime = (bigList[i][j].reversed == true ? 1 : 0);
                    animComp.Play(animClip.name);
                }
            }
        }
    }

    public void PlayFurbelow() {
        StartCoroutine(DoEndingFurbelow());
    }

    /// <summary>
    /// The Coroutine returned for this is kept in animWaiters, so SkipToLastAnim can stop it before
    /// it blends.
    /// </summary>
    IEnumerator BlendAnimationWithDelay(Animation animComp, AnimationClip animClip, float delay) {
        yield return new WaitForSeconds(delay);
        animComp.Blend(animClip.name, 1, 0);
    }

    /// <summary>
    /// Yields each frame until this object's scene is the active scene and the object is active in
    /// the hierarchy.
    /// </summary>
    IEnumerator WaitForSceneLoaded() {
        while(SceneManager.GetActiveScene() != gameObject.scene || !gameObject.activeInHierarchy) {
            yield return null;
        }
        yield break;
    }

    /// <summary>
    /// Eases the carousel toward a y rotation of 0 by lerping a fixed fraction each frame. It snaps
    /// exactly once the remaining angle is under 0.001 degrees.
    /// </summary>
    IEnumerator RotateToBedroom() {
        float currAngle = xfmLevelRoot.localEulerAngles.y;
        int destAngle = 0;

        Quaternion destRotation = Quaternion.AngleAxis(destAngle, Vector3.up);
        while(true) {
            xfmLevelRoot.localRotation = Quaternion.Lerp(xfmLevelRoot.localRotation, destRotation, carouselRotateLerp);
            yield return null;

            if(0.001f > Quaternion.Angle(xfmLevelRoot.localRotation, destRotation)) {
                xfmLevelRoot.localRotation = destRotation;
                break;
            }
        }
        yield return null;
        yield break;
    }

    IEnumerator DoEndingFurbelow() {
        DoingFurbelow = true;
        // The finished-once flag is saved before any ending animation plays.
        SingletonMonoBehaviour<SaveGameSystem>.Instance.SetBool("DATA_FINISHED_GAME_ONCE", true);

        List<Coroutine> animWaiters = new List<Coroutine>();
        GnogDebug debug = FindObjectOfType<GnogDebug>();

        yield return StartCoroutine(RotateToBedroom());

        // Tiers run one after another. Clips with zero delay blend in at once and the others get a
        // waiting coroutine; the poll below then waits until no clip of the tier is playing. A
        // clip still waiting on its delay is not playing yet, so it does not hold the tier open.
        for(int i=0; i<bigList.Count; i++) {
            for(int j=0; j<bigList[i].Count; j++) {
                var animComp = bigList[i][j].animComp;
                var animClip = bigList[i][j].animClip;

                animComp[animClip.name].speed = (bigList[i][j].reversed == true ? -1 : 1);
                animComp[animClip.name].normalizedTime = (bigList[i][j].reversed == true ? 1 : 0);
                if(bigList[i][j].delayBeforeFired == 0){
                    // Fade this animation in
                    animComp.Blend(animClip.name, 1, 0);
                } else {
                    animWaiters.Add(StartCoroutine(BlendAnimationWithDelay(animComp, animClip, bigList[i][j].delayBeforeFired)));
                }
            }
            bool allFinished = false;
            int tierLength = bigList[i].Count;
            while(true) {
                allFinished = true;
                for(int j=0; j<tierLength; j++) {
                    var animComp = bigList[i][j].animComp;
                    var animClip = bigList[i][j].animClip;
                    if(animComp.IsPlaying(animClip.name)) {
                        allFinished = false;
                        break;
                    }
                }
                if(allFinished) { break; }
                // Skip all to end
                if(debug && debug.DEBUG_IS_DEBUG_BUILD) {
                    // After SkipToLastAnim the break only ends this tier's wait, so any later
                    // tiers still start in the normal way.
                    if(InputManager.ActiveDevice.Action4.WasPressed) {
                        yield return StartCoroutine(SkipToLastAnim(animWaiters));
                        break;
                    }
                }
                yield return null;
            }
        }

        // Tidy up the mobile ui
        if(Utility.IsMobile()) {
            LvlSelMobileUi mobileUi = FindObjectOfType<LvlSelMobileUi>();
            if(mobileUi) {
                Destroy(mobileUi.gameObject);
            }
        }

        // Give player controls and allow them to see the credits
        CursorSpawner spawn = FindObjectOfType<CursorSpawner>();
        // The cursor is spawned first, and the controls-enabled event is pushed one frame later.
        if(spawn) {
            spawn.ForceSpawn();
            yield return null;

            EventManager.Push(Events.EvtControlsEnabled.ToString(), null);
        }

        // Use the alternate credit positions on 4:3 screens
        if(0.01f > Mathf.Abs(((float)Screen.width / Screen.height) - (4f/3f))) {
            xfmMitarixCredits.localPosition = mobileMitarixCreditsPos;
            xfmEvvidorCredits.localPosition = mobileEvvidorCreditsPos;
        }


        bool awarded = false;
        bool creditsFading = false;
        // Polls the credit interpolators each frame. The achievement is awarded once
        // startCreditsInterp passes 0.9, and the faded snapshot transition starts once
        // creditsFadeAudio passes 0.5. The loop ends once creditsCompletelyFinished passes 0.9; if
        // that interpolator is null, the loop never ends.
        while(true) {
            if(!awarded && 0.9f < startCreditsInterp.Value) {
                awarded = true;
                SingletonMonoBehaviour<GnogAchievements>.Instance.AwardAchievement("ACHIEVEMENT_ID_FINISHED_GAME");
            }
            yield return null;

            // Smoothly transition to silence
            if(!creditsFading && 0.5f < creditsFadeAudio.Value) {
                creditsFading = true;
                snpEndingFadedOut.TransitionTo(endFadeTime);
            }
            if(null != creditsCompletelyFinished && 0.9f < creditsCompletelyFinished.Value) {
                break;
            }
        }

        PauseMenuBase pause = FindObjectOfType<PauseMenuBase>();
        if(pause) {
            pause.ResetAllUi();
        }
        // Boot that whole mess back to the start
        yield return null;

        DoingFurbelow = false;

        // Mobile loads the standard title screen with VR enabled and the logos scene otherwise. A
        // platform type not listed here loads nothing.
        switch(Utility.GetPlatformType()) {
            case PlatformType.Mobile:
                if(Utility.GetVrEnabled()) {
                    SceneManager.LoadScene("titleScreen-standard");
                } else {
                    SceneManager.LoadScene("companyLogos");
                }
                break;
            case PlatformType.PlayStation:
            case PlatformType.Standalone:
                SceneManager.LoadScene("companyLogos");
                break;
        }
        yield break;
    }
}
