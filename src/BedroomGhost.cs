/*
 * When a flip starts, controls are disabled for 0.75 seconds. The ghost animation then plays to
 * its end, after which controls are re-enabled and both the ghost and this object are destroyed.
 */
using UnityEngine;
using System.Collections;

public class BedroomGhost : MonoBehaviour
{
    [SerializeField] Animation ghostAnimation;
    [SerializeField] AudioClip sndGhost;

    void MsgGnogStartFlip(FlipFacingInfo info)
    {
        StartCoroutine(PlayGhost());
    }

    IEnumerator PlayGhost()
    {
        EventManager.Push(Events.EvtControlsDisabled.ToString(), true);
        yield return new WaitForSeconds(0.75f);

        ghostAnimation.enabled = true;
        ghostAnimation.Play();
        // Polling isPlaying each frame keeps controls disabled until the clip finishes.
        while(ghostAnimation.isPlaying)
            yield return null;

        EventManager.Push(Events.EvtControlsEnabled.ToString(), null);
        Destroy(ghostAnimation.gameObject);
        Destroy(gameObject);
    }

    void Awake()
    {
        ghostAnimation.enabled = false;
    }
}
