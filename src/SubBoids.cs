/*
 * Plays the object's Animation when Space is pressed; the animating flag, cleared only once
 * playback stops, ignores further presses until then.
 */
using System.Collections;
using UnityEngine;

public class SubBoids : MonoBehaviour
{
    bool animating;


    IEnumerator DoAnimation()
    {
        animating = true;
        GetComponent<Animation>().Play();
        while (GetComponent<Animation>().isPlaying)
        {
            yield return null;
        }
        animating = false;
        yield break;
        
    }

    void Update () {
		if ((  Input.GetKeyDown(KeyCode.Space)) && !animating) {

            StartCoroutine(DoAnimation());

		}
	}

}
