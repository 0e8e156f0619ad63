using UnityEngine;
using System.Collections;

public class BedroomNose : MonoBehaviour
{
    public Camera gnahCam;
    public LayerMask noseClickMask;
    public AudioClip sndGnahSniffIn, sndGnahSniffOut;

    public float noseScale = 1.5f;
    public float returnTime = 0.75f;
    
    IEnumerator DoSniffleAnimation()
    {
        InputMutex.Any = false;

        // The enlargement multiplies the current scale, but the return always tweens to
        // Vector3.one.
        transform.localScale *= noseScale;
        GetComponent<AudioSource>().PlayOneShot(sndGnahSniffIn);
        
        bool onNose = true;
        // The loop ends when the button is released, when the ray hits another object, or when it
        // hits nothing within 1000 units.
        while(Input.GetMouseButton(0) && onNose)
        {
            Ray ray = gnahCam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if(Physics.Raycast(ray, out hit, 1000.0f, noseClickMask))
            {
                onNose = (gameObject == hit.transform.gameObject);
            }
            else
            {
                onNose = false;
            }

            yield return null;
        }

        GetComponent<AudioSource>().PlayOneShot(sndGnahSniffOut);
        iTween.ScaleTo(this.gameObject, iTween.Hash(
            "scale", Vector3.one,
            "time", returnTime,
            "easetype", iTween.EaseType.easeOutElastic));

        // Input is restored as soon as the tween is started, not when it finishes.
        InputMutex.Any = true;
    }
    

	void Start()
	{
	
	}
	
	void Update()
	{
	    // Only the frame the button goes down can begin a sniffle, and only when the first hit is
	    // this object.
	    if(Input.GetMouseButtonDown(0))
        {
            Ray ray = gnahCam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if(Physics.Raycast(ray, out hit, 1000.0f, noseClickMask))
            {
                if(gameObject == hit.transform.gameObject)
                {
                    StartCoroutine(DoSniffleAnimation());
                }
            }
        }
	}
}
