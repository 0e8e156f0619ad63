/*
 * Turns touch input, read through Unity's mouse-button input, into cursor control. Outside AR
 * mode, a press not over UI makes the cursor follow the finger until it lifts. In AR mode the
 * cursor is instead parented one unit in front of the main camera. A tap not over UI presses the
 * cursor's action button and lifting releases it. A horizontal swipe flips the facing heads left
 * or right unless controls are disabled or the cursor is grabbing. Start sets everything up: it
 * finds the cursor, puts it in touch mode at screen centre and registers the swipe recognizer.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.EventSystems;

public class TouchControls : SingletonMonoBehaviour<TouchControls>
{
	bool m_grabbing;
	public bool IsGrabbing
	{
		get{ return m_grabbing; }
		private set{ m_grabbing = value; }
	}
	CursorControls cursorControls;
	
	private Vector3 v3speed;
	private Vector3 recentreStartPos;
	private Vector3 recentreDestPos;
	float buttonPressStartTime;
	bool followingFinger;
	
	/// <summary>
	/// Both values are passed to the recognizer once in SetupTouchGestures; later changes have no
	/// effect.
	/// </summary>
	public float swipeDistCm = 0.5f;
	public float swipeVarCm = 0.1f;
	
	private bool controlsEnabled = true;
	private bool checkingButtons = true;

	bool isArMode = true;
	
	TKSwipeRecognizer tkSwipeRec;

	#region EVENTS
	private void MsgPause()
	{
		enabled = false;
	}
	private void MsgUnpause()
	{
		enabled = true;
	}
	private void MsgControlsEnabled()
	{
		controlsEnabled = true;
		checkingButtons = true;
	}
	/// <summary>
	/// Recentring puts the cursor at half the screen size, e.g. (960, 540, 0) on a 1920x1080
	/// screen.
	/// </summary>
	private void MsgControlsDisabled(bool recentre)
	{
		IsGrabbing = false;
		controlsEnabled = false;
		checkingButtons = false;
		if(recentre)
		{
			cursorControls.PlayerInput = 0.5f*new Vector3(Screen.width, Screen.height, 0.0f);
		}

	}
	
	void MsgGnogStartFlip(FlipFacingInfo info)
	{
		checkingButtons = false;
	}
	void MsgGnogStopFlip()
	{
		checkingButtons = true;
	}
	
	#endregion
	
	/// <summary>
	/// Removes the recognizer from TouchKit's list so its handler, which reads this object's
	/// fields, is no longer invoked.
	/// </summary>
	public override void OnDestroy()
	{
		TouchKit.removeGestureRecognizer(tkSwipeRec);
		base.OnDestroy();
	}

	void SetupTouchGestures()
	{
		//avoid the same recognizer getting registered twice
		if (null != tkSwipeRec)
			return;

		// Clears every registered recognizer, including any added elsewhere, before adding this
		// one.
		TouchKit.removeAllGestureRecognizers();
		//TKSwipeRecognizer
		tkSwipeRec = new TKSwipeRecognizer( TKSwipeDirection.Horizontal, swipeDistCm, swipeVarCm );
		tkSwipeRec.gestureRecognizedEvent += ( r ) =>
		{
			if (false == controlsEnabled)
				return;
				
			if (cursorControls.Grabbing)
				return;

			if ( r.completedSwipeDirection == TKSwipeDirection.Left )
			{
				SendFlip(true);
				return;
			}
			if ( r.completedSwipeDirection == TKSwipeDirection.Right )
			{
				SendFlip(false);
				return;
			}
		};
		TouchKit.addGestureRecognizer( tkSwipeRec );
	}

	/// <summary>
	/// Raycasts all UI at Input.mousePosition, the value every caller passes; any hit at all counts
	/// as over UI.
	/// </summary>
	bool IsOverUi(Vector2 pos)
	{
		// check touch on mobile devices
		
		PointerEventData pointerData = new PointerEventData(EventSystem.current) 
		{
			position = Input.mousePosition
		};
		
		
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointerData, results );

		if( results.Count > 0 )
			return true;

		return false;
	}
	
	void PressFinger()
	{
		if (IsOverUi(Input.mousePosition))
		{
			return;
		}
		
		followingFinger = true;
	}
	
	void ReleaseFinger()
	{
		followingFinger = false;
	}
	/// <summary>
	/// Heads already flipping are not skipped here; Flip is called on every head found at that
	/// moment.
	/// </summary>
	void SendFlip(bool left)
	{
		GenericFacingControls[] heads = GameObject.FindObjectsOfType<GenericFacingControls>();
		foreach(GenericFacingControls head in heads)
		{
			head.Flip(left, false);
		}
	}
	private void Start()
	{
		// AR mode needs ARKit to be both supported and running when Start runs.
		if (SingletonMonoBehaviour<IosArMeta>.Instance.IsArKitSupported && SingletonMonoBehaviour<IosArMeta>.Instance.IsArKitRunning)
		{
			isArMode = true;
		}
		else
		{
			isArMode = false;
		}
		cursorControls = GameObject.FindObjectOfType<CursorControls>();
		if (null == cursorControls)
		{
			// Returning here also skips gesture and message registration.
			Debug.LogError("TouchControls can't find the cursor!");
			return;
		}
		// Zeroes cursor momentum and smoothing so it tracks the finger directly.
		cursorControls.flowMomentum = cursorControls.smoothTime = 0;
		cursorControls.SetMode(CursorControls.InputMode.Touch);
		cursorControls.PlayerInput = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f);

		if (isArMode)
		{
			//move cursor in front of camera in AR mode
			Vector3 cursorScale = cursorControls.transform.localScale;
			cursorControls.transform.SetParent(Camera.main.transform);
			cursorControls.transform.localPosition = Vector3.forward;
			cursorControls.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
			cursorControls.transform.localScale = cursorScale;
		}
		else
		{

			//touch needs a hair *less* smoothing to be comfortable...
			FollowObject[] followControls = cursorControls.GetComponentsInChildren<FollowObject>();
			for(int i = 0; i < followControls.Length; i++)
			{
				// Both values are set to 0.01 on every FollowObject under the cursor.
				followControls[i].momentumValue = followControls[i].smoothTime = 0.01f;
			}
		}
		
		SetupTouchGestures();
		
		//additional send messages
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsDisabled);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsEnabled);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGnogStartFlip);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGnogStopFlip);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtPause);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtUnpause);
		
	}
	
	void Update ()
	{
		if(!controlsEnabled)
		{
			return;
		}
		
		if(!IsGrabbing)
		{
			if (isArMode == false)
			{
				// Press is tested before release, so a tap that starts and ends in one frame
				// leaves following off.
				if(Input.GetMouseButtonDown(0))
				{
					PressFinger();
				}
				if(Input.GetMouseButtonUp(0))
				{
					ReleaseFinger();
				}
				
				if(followingFinger)
				{
					
					cursorControls.PlayerInput = Input.mousePosition;
				}
			}
		}
		
		// A tap over UI returns without pressing, but its lift is not checked against UI and still
		// calls ReleaseActionButton.
		if(checkingButtons)
		{
			bool leftClick = Input.GetMouseButtonDown(0);
			if(leftClick)
			{
				if (IsOverUi(Input.mousePosition))
				{
					return;
				}
				cursorControls.PressActionButton();
			}
			else if(Input.GetMouseButtonUp(0))
			{
				cursorControls.ReleaseActionButton();
			}
		}
	}
}
