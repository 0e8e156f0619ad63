/*
 * Manages a zit that is switched on and off by messages. Enabling waits until
 * gnahFacingInterpolator comes within 0.25 of 2 and then a random delay before showing the lit
 * materials. Disabling shows the unlit ones at once. While enabled, a grab sends MsgClickZit to
 * the constellations object and briefly pops the zit up. While disabled, a grab sends
 * MsgDenyClickZit instead.
 */
using UnityEngine;
using System.Collections;

public class BedroomZit : MonoBehaviour
{
	[SerializeField] Transform mouseCursorXfm;
    [SerializeField] Interpolator gnahFacingInterpolator;
	public GameObject constellations;

	public Material offFaceMaterial;
	public Material offSideMaterial;
	public Material onFaceMaterial;
	public Material onSideMaterial;

	TKTapRecognizer tkTapRec;
    bool zitEnabled = false, waitingForFacing;

    void MsgEnableZit()
    {
        zitEnabled = true;
        // Enabling only sets a flag, and Update triggers the material change once the facing
        // condition holds.
        waitingForFacing = true;
    }
    void MsgDisableZit()
    {
        zitEnabled = false;
        SetZitMaterial();
    }

	void MsgGrabbedWidget(GameObject obj)
	{
        if(obj == gameObject)
        {
            if(zitEnabled)
                StartCoroutine(ClickZit());
            else
                constellations.SendMessage("MsgDenyClickZit");
        }
	}

    void MsgReleasedWidget()
	{
	}

	void GetEssentials()
	{
	}

	IEnumerator ClickZit()
	{
		constellations.SendMessage("MsgClickZit");
		
		// For 0.1 seconds the collider is off and the zit sits at local y 0.33, which gives a
		// press effect and blocks repeat clicks. Then both are restored.
		gameObject.GetComponent<SphereCollider>().enabled = false;
		Vector3 basepos = gameObject.transform.localPosition;
		Vector3 pos = basepos;
		pos.y = 0.33f;
		gameObject.transform.localPosition = pos;
		yield return new WaitForSeconds(0.1f);
		gameObject.GetComponent<SphereCollider>().enabled = true;
		gameObject.transform.localPosition = basepos;
	}

	void SetZitMaterial()
	{
		Renderer[] mrs = gameObject.GetComponentsInChildren<Renderer>();
		foreach(Renderer mr in mrs)
		{
			if(zitEnabled)
			{
				// Each child renderer named "side" gets a side material, and every other renderer
				// gets a face material.
				if(mr.transform.name == "side")
					mr.material = onSideMaterial;
				else
					mr.material = onFaceMaterial;
			}
			else
			{
				if(mr.transform.name == "side")
					mr.material = offSideMaterial;
				else
					mr.material = offFaceMaterial;
			}
		}
	}

	void OnEnable()
	{
		// Each enable starts the zit unlit, whatever state it had before.
		zitEnabled = false;
		SetZitMaterial();
		GetEssentials();
	}

    void Update()
    {
        if(waitingForFacing)
        {
            float value = gnahFacingInterpolator.Value;
            // With a value of 1.8 the difference is 0.2, so the light-up starts. With a value of
            // 1.7 it does not.
            if(Mathf.Abs(2.0f - value) < 0.25f)
            {
                waitingForFacing = false;
                StartCoroutine(LightUp());
            }
        }
    }

    IEnumerator LightUp()
    {
        // The delay before lighting is random, between 0.1 and 1.5 seconds.
        float time = Random.Range(0.1f, 1.5f);
        yield return new WaitForSeconds(time);

        SetZitMaterial();
    }
}
