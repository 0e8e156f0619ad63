/*
 * Writes to the material's _Value how closely gnogFacing's forward matches world forward, mapped
 * to 0–1.
 */
using UnityEngine;

public class BackgroundFromFacing : MonoBehaviour {
	[SerializeField]
	Transform gnogFacing;

	void Update () {
		float alignment = Vector3.Dot(gnogFacing.forward, Vector3.forward);
		alignment = (alignment + 1.0f) * 0.5f; // shift range to 0-1
		
		GetComponent<Renderer>().material.SetFloat("_Value", alignment);
	}
}
