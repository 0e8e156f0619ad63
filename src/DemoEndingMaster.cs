/*
 * Runs a demo's closing screen. AnimTunnelToTextMiddle removes the tunnel particles, and
 * AnimTunnelToTextEnds must be called before any input is read. Once idling, Update polls for buy
 * or cancel input. A press starts DoEnd, which sets the matching Animator bool and waits for the
 * idle state to be left and for the buy or quit state to play through. It then either resets
 * progress and save data and reloads the first scene, or only logs the chosen exit. The finished
 * flag is set as DoEnd begins, so Update stops polling and only one ending runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using InControl;

public class DemoEndingMaster : MonoBehaviour {
    private const string ANIM_PARAM_BUY = "doBuy";
    private const string ANIM_PARAM_QUIT = "doQuit";
    private const string ANIM_STATE_IDLE_NAME = "psvrDemoIdle";
    private const string ANIM_STATE_BUY_NAME = "psvrDemoBuy";
    private const string ANIM_STATE_QUIT_NAME = "psvrDemoQuit";
    [SerializeField]
    private Animator animComp;
    [SerializeField]
    private bool allowBuyingGame;
    [SerializeField]
    private List<ParticleSystem> tunnelParticles = new List<ParticleSystem>();

    private bool idling;
    private bool finished;

    [SerializeField]
    private bool doResetGame = true;

    /// <summary>
    /// Resets progression and schedules every leaving token for removal after 0.1 seconds. It then
    /// deletes saved game data and loads build index 0.
    /// </summary>
    void ResetGame() {
        LevelProgression progress = FindObjectOfType<LevelProgression>();
        progress.ResetProgressionToDefault();

        GameLevelLeavingToken [] leavingComps = FindObjectsOfType<GameLevelLeavingToken>();
        foreach(GameLevelLeavingToken comp in leavingComps) {
            Destroy(comp, 0.1f);
        }

        SingletonMonoBehaviour<SaveGameSystem>.Instance.DeleteGameData();
        SceneManager.LoadScene(0);
    }

    System.Collections.IEnumerator DoIntro() {
        yield return null;
    }

    System.Collections.IEnumerator DoEnd(bool doBuy) {
        finished = true;
        if(doBuy) { animComp.SetBool(ANIM_PARAM_BUY, true); }
        else { animComp.SetBool(ANIM_PARAM_QUIT, true); }

        // Waits until the Animator has left the idle state, so the next loop measures the new buy
        // or quit state rather than idle.
        AnimatorStateInfo animState = animComp.GetCurrentAnimatorStateInfo(0);
        while(animState.IsName(ANIM_STATE_IDLE_NAME)) {
            animState = animComp.GetCurrentAnimatorStateInfo(0);
            yield return null;
        }

        float startTime = Time.time;
        string stateName = doBuy ? ANIM_STATE_BUY_NAME : ANIM_STATE_QUIT_NAME;

        animState = animComp.GetCurrentAnimatorStateInfo(0);
        // Keeps waiting until the target state is current and its length in seconds has passed
        // since idle was left. For example, a 2-second state holds this loop for at least 2
        // seconds.
        while(!animState.IsName(stateName) || Time.time - startTime < animState.length) {
            animState = animComp.GetCurrentAnimatorStateInfo(0);
            yield return null;
        }
        yield return null;

        if(doResetGame) {
            ResetGame();
        } else {
            Debug.Log("GNOG FALLBACK: " + (doBuy ? "Exit and purchase game." : "Exit to launcher."));
        }
    }

    public void AnimTunnelToTextMiddle() {
        if(0 < tunnelParticles.Count) {
            // Removal runs over a copy because removing from tunnelParticles while enumerating it
            // would throw.
            List<ParticleSystem> copy = new List<ParticleSystem>();
            foreach(ParticleSystem particle in tunnelParticles) { copy.Add(particle); }

            foreach(ParticleSystem particle in copy) {
                tunnelParticles.Remove(particle);
                Destroy(particle.gameObject);
            }
        }
    }

    public void AnimTunnelToTextEnds() {
        idling = true;
    }

    void CheckControls() {
        // Buy is checked before cancel. If both are pressed in the same frame, buy is taken.
        if(allowBuyingGame && JoystickControls.ActionButton.WasPressed) { StartCoroutine(DoEnd(true)); }
        else if(JoystickControls.CancelButton.WasPressed) { StartCoroutine(DoEnd(false)); }
    }

    void Update() {
        if(finished) { return; }

        if(idling) {
            CheckControls();
        }
    }
}
