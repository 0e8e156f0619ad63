/*
 * Plays a stroke sound when MsgPump names this object. It uses the empty-stroke clip while the
 * water controller's lerpAmount is below -0.18 and the normal stroke otherwise.
 */
using UnityEngine;

public class SubPump : MonoBehaviour 
{
    private SubWaterController waterController;

    [SerializeField] SoundEffectBasic sfxEmptyStroke = null;
    [SerializeField] SoundEffectBasic sfxStroke = null;
    private AudioSource srcAudio;

	private void MsgPump(GameObject obj)
    {
		// Reacts only to pump events for this object, and only when it has an AudioSource.
		if (obj == gameObject && srcAudio)
		{
            if(-0.18f > waterController.lerpAmount)
            {
                srcAudio.PlayOneShot(sfxEmptyStroke.snd, sfxEmptyStroke.vol);
            }
            else
            {
			    srcAudio.PlayOneShot(sfxStroke.snd, sfxStroke.vol);
            }
		}
	}

    void Start()
    {
        // Takes the first SubWaterController found in the scene, so one must exist before any pump
        // message arrives.
        waterController = GameObject.FindObjectOfType<SubWaterController>();
        srcAudio = GetComponent<AudioSource>();
    }
}
