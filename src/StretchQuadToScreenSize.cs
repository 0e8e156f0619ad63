/*
 * Sizes a background quad to fill an orthographic camera's view at the screen's aspect ratio.
 */
using UnityEngine;

public class StretchQuadToScreenSize : MonoBehaviour
{
	public enum ResizeType
	{
		SameRatio,
		ScreenSize	
	}

	public ResizeType resizeType;
	public Camera bkgdCamera;
	public GameObject bkgdQuad;
	
	// Use this for initialization
	void Start ()
	{
		switch(resizeType)
		{
		case ResizeType.SameRatio:
			float style_height = 2f * bkgdCamera.orthographicSize;
			// The 1f factor forces float division; a 1920x1080 screen with an orthographic size of
			// 5 gives a quad scale of about (17.78, 10, 1).
			float style_width = 1f * Screen.width / Screen.height;
			bkgdQuad.transform.localScale = new Vector3(style_height * style_width, style_height, 1f);
			break;
		case ResizeType.ScreenSize:
			break;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
