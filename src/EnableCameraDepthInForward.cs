/*
 * At start, switches the attached camera to a depth texture, but only if it had no depth texture
 * mode, leaving other modes unchanged.
 */
using UnityEngine;

// Helper script to turn on depth in forward rendering

[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour {

	void Start () {
		Set();
	}

	void Set()
	{
		if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
			GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
	}

}
