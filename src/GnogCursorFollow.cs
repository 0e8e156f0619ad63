/*
 * Publishes the cursor's screen position, remapped to -1..1, as X and Y for the look components.
 * It falls back to the centre when VR is enabled or when the cursor transform, camera or
 * CursorControls reference is missing. The CursorControls reference is only looked up when a
 * controls-enabled message arrives.
 */
using UnityEngine;

public class GnogCursorFollow : MonoBehaviour
{
	private float _xval;
	public float X { get { return _xval; } }

	private float _yval;
	public float Y { get { return _yval; } }

	CursorControls cursorControls;
	bool grabbing;

	public Transform cursorXfm;
	public Camera cursorCam;

	void MsgControlsEnabled()
	{
		if (!cursorControls)
		{
			cursorControls = FindObjectOfType<CursorControls>();
		}
	}

	void MsgGrabbedWidget(GameObject obj)
	{
		if (!enabled)
		{
			return;
		}

		grabbing = true;
	}

	void MsgReleasedWidget()
	{
		if (!enabled)
		{
			return;
		}

		grabbing = false;
	}

	// Use this for initialization
	void Start()
	{
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsEnabled);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
	}

	// Update is called once per frame
	void Update()
	{
		bool vrSuccess = Gnog.Utility.GetVrEnabled();

		if (!vrSuccess && cursorXfm && cursorCam && cursorControls)
		{
			_xval = cursorControls.ScreenPos.x;
			_yval = cursorControls.ScreenPos.y;
		}
		else
		{
			_xval = 0.5F;
			_yval = 0.5F;
		}

		//map to range [-1, 1]
		_xval = _xval * 2 - 1;
		_yval = _yval * 2 - 1;
	}
}
