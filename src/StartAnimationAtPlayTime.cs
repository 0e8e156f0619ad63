/*
 * Starts the object's default Animation clip partway in, at startTime seconds clamped to the clip
 * length. It also seeks the optional AudioSource to the same offset, so sound and animation stay
 * in step.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartAnimationAtPlayTime : MonoBehaviour
{
    [SerializeField]
    float startTime = 1.0f;
    [SerializeField] AudioSource srcAudio;

    void Start()
    {
        if (null != GetComponent<Animation>())
        {
            string animationName = GetComponent<Animation>().clip.name;
			startTime=Mathf.Clamp(startTime,0,GetComponent<Animation>().clip.length);
			GetComponent<Animation>()[animationName].time=startTime;

			if (null != srcAudio) {
				srcAudio.time = startTime;
			}
        }
				

    }

}
