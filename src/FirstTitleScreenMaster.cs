/*
 * On the first button press from the active device, this starts a one-way transition out of the
 * title screen. It blends in the title clip and every extra clip, moves the mixer to the end
 * snapshot over the clip's length, and starts the ambient fade. It keeps that fade's object alive
 * across the level load, waits one clip length, then loads nextLevel.
 */
using UnityEngine;
using System.Collections;
using InControl;
using UnityEngine.Audio;
using Gnog;

public class FirstTitleScreenMaster : MonoBehaviour
{
	public GameLevel nextLevel;
	public Animation animComp;
	public AnimationClip animClip;
	public AnimCompAndClip[] clips;
	public AudioMixerSnapshot amxEndSnapshot;
	public FadeOutAudio fadeAmbient;
	
	/// <summary>
	/// Set on the first press and never cleared, so later presses cannot start a second transition.
	/// </summary>
	bool animating = false;
	
	IEnumerator GoToNextScene()
	{
		animating = true;
		//Starting the animation
		animComp.Blend(animClip.name, 1f, 0f);
		
		for (int i = 0; i < clips.Length; i++)
		{
			clips[i].animationComp.Blend(clips[i].animationClip.name, 1f, 0f);	
		}

		amxEndSnapshot.TransitionTo(animClip.length);
		
		fadeAmbient.enabled = true;

		// Keeps the fading ambient object alive after Application.LoadLevel, so the fade can go on
		// into the next scene.
		DontDestroyOnLoad(fadeAmbient.gameObject);
		
		HandoffThing ht = fadeAmbient.gameObject.AddComponent<HandoffThing>();

		// Twice the clip length gives the handoff object one more clip length of life after the
		// load, which happens one clip length in.
		ht.timeBeforeDeletion = animClip.length * 2;
		
		ht.Handoff();

		float startTime = Time.time;
		
		
		while ((Time.time - startTime) < animClip.length)
		{

			yield return null;
		}
		
		
		Application.LoadLevel(Utility.GameLevelToLevelName(nextLevel));
	}
	
	void Update ()
	{
		if (InputManager.ActiveDevice.AnyButton.WasPressed)
		{
			if (!animating)
			{
				StartCoroutine(GoToNextScene());
			}
		}
	}
}
