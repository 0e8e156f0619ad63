/*
 * Loops an animation between two markers until ended is set, then lets it finish and unloads its
 * own scene. FirstMarker records the normalized time only once, and each SecondMarker call jumps
 * back to that time while ended is false.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SaveLoadInstantaneous : MonoBehaviour
{
	[SerializeField] private float fadeInTime = 0.5f;
	[SerializeField] private float fadeOutTime = 0.5f;
	[SerializeField] private UnityEngine.UI.Image image;
	[SerializeField] private AnimationClip animClip;
	private Animation animComp;
	private AnimationState animState;
	public bool ended = false;
	private bool hitFirstMarker = false;
	private float markerTime;


	public void FirstMarker() {
		if (hitFirstMarker) {
			return;
		}

		hitFirstMarker = true;
		markerTime = animState.normalizedTime;
	}


	public void SecondMarker() {
		if (ended) {
			return;
		}
		
		// If FirstMarker has not fired yet, markerTime is still 0 and playback jumps to the start.
		animState.normalizedTime = markerTime;
	}


	IEnumerator Start()
	{
		animComp = gameObject.GetComponent<Animation>();

		// animClip must be a clip on this object's Animation component, or animState is null and
		// the marker calls fail.
		animState = animComp[animClip.name];
		
		while(!ended) {
			yield return null;
		}
		
		while (animComp.isPlaying) {
			yield return null;
		}

		SceneManager.UnloadSceneAsync(gameObject.scene);
	}
}
