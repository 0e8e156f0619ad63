/*
 * Every frame, overwrites the CameraFade colour on the main camera with forcedColour, if Awake
 * found such a component.
 */
using UnityEngine;


public class MenuForceCameraFade : MonoBehaviour
{
	[SerializeField]
	private Color forcedColour;
	
	private CameraFade camFade;
	
	private void Awake()
	{
		if (Camera.main && Camera.main.gameObject)
		{
			camFade = Camera.main.gameObject.GetComponent<CameraFade>();
		}
	}
	
	private void Update()
	{
		if (camFade)
		{
			camFade.colour = forcedColour;
		}
	}
}
