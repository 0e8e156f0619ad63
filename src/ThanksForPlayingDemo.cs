/*
 * Runs the demo's end screen. Start clears PlayerPrefs and fades the logo in, then Update polls
 * for input while the prompt is showing. Confirming with selection 0 fades the logo out, marks
 * Meta for a full-wipe restart and loads build index 0. The animating and showingPrompt flags make
 * input be ignored during fades.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ThanksForPlayingDemo : MonoBehaviour 
{
    [SerializeField] GameObject musicObj;
    [SerializeField] GameObject logoQuad;
    Renderer logoRenderer;

    [SerializeField] GameObject trailerQuad;
    [SerializeField] Text txtRestart;
    [SerializeField] Text txtTrailer;
    [SerializeField] GameObject trailerObj;
    [SerializeField] Color clrSelected;
    [SerializeField] Color clrUnselected;
    [SerializeField] AnimationClip clipUp;
    [SerializeField] AnimationClip clipDn;

    /// <summary>
    /// 0 restarts and 1 only hides the prompt; any other value logs an error.
    /// </summary>
    int selection;
    [SerializeField] float startFadeInTime = 2.0f;
    [SerializeField] float fadeToTrailerTime = 4.0f;
    [SerializeField] float restartFadeOutTime = 2.0f;
    bool animating;
    bool showingPrompt;

    void UpdatePrompt()
    {
        if( animating )
        {
            return;
        }

        if( Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space) || JoystickControls.ActionButton.WasReleased)
        {
            if( 0 == selection )
            {
                // Cleared before the coroutine starts, so later presses cannot start a second
                // restart.
                showingPrompt = false;
                StartCoroutine(DoRestart());
            }
            else if( 1 == selection )
            {
                showingPrompt = false;
            }
            else
            {
                Debug.LogError("Wrong selection thing.");
            }
        }
    }
    
    IEnumerator DoRestart()
    {
        float startTime = Time.time;
        // Alpha falls linearly: with restartFadeOutTime 2, at 0.5 seconds along is 0.25 and alpha
        // is 0.75. The loop exits without writing a final value, so alpha ends near 0 but not at
        // it.
        while( Time.time - startTime < restartFadeOutTime)
        {
            float along = (Time.time - startTime) / restartFadeOutTime;
            Color clr = logoRenderer.material.color;
            clr.a = 1.0f - along;
            logoRenderer.material.color = clr;
            yield return null;
        }
        
        yield return null;

        Meta meta = GameObject.FindObjectOfType<Meta>();
        if( null != meta )
        {
            meta.restartReason = Meta.RestartReason.FullWipe;
        } 

        // The restart reason is set before scene 0 loads; if no Meta exists, the load still
        // happens.
        Application.LoadLevel(0);
    }

	IEnumerator Start () 
    {
        // Clear out any existing playerprefs.
        PlayerPrefs.DeleteAll();

        animating = true;
        trailerQuad.SetActive(false);
        logoRenderer = logoQuad.GetComponent<Renderer>();
        float startTime = Time.time;
        while( Time.time - startTime < startFadeInTime)
        {
            // Same linear ramp as DoRestart, from alpha 0 up toward 1 over startFadeInTime.
            float along = (Time.time - startTime) / startFadeInTime;
            Color clr = logoRenderer.material.color;
            clr.a = along;
            logoRenderer.material.color = clr;
            yield return null;
        }

        animating = false;
        showingPrompt = true;
	}
	
	// Update is called once per frame
	void Update () 
    {
	    if( showingPrompt )
        {
            UpdatePrompt();
        }
	}
}
