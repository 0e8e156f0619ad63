using UnityEngine;

public class ObjectTrackCameraForVr : MonoBehaviour {
    Transform xfmCamera;

	// Use this for initialization
	void Start () {
        // Camera.main throws if no camera is tagged MainCamera.
        xfmCamera = Camera.main.transform;
	}
	
	// Update is called once per frame
	void Update () {

        //allow prefabs to be baked without having access to start(); (e.g. training video)
        if (null == xfmCamera)
        {
            xfmCamera = Camera.main.transform;
            return;
        }

        transform.position = xfmCamera.position;
	}
}
