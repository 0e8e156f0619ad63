/*
 * Drives the cursor from the mouse. A five-sample buffer of squared per-frame movement decides
 * whether the mouse is resting. Waking it switches the cursor to discrete mode, after which the
 * mouse position is fed as player input. Left clicks press and release the cursor's action button:
 * held normally, or alternating on each click in eye-gaze toggle mode. A right click, or a
 * control-click on macOS, flips each facing head in a random direction. Control and flip messages
 * switch button and hover checking off and on, and Backspace toggles cursor confinement regardless
 * of control state.
 */
using System.Collections.Generic;

using UnityEngine;

public class MouseControls : MonoBehaviour {

	[SerializeField] GameObject[] visibleElements;
	bool _grabbing;
	CursorControls cursorControls;
	[SerializeField] Camera mainCam;
	
	private Vector3 v3speed;
	private Vector3 prevVelocity;
	private Vector3 recentreStartPos;
	private Vector3 recentreDestPos;
	
	[SerializeField] HoverParams hoverParams;
	float nextHoverCheck;
	GameObject hoveredObject;
	Vector3 lastMousePos;
	GameObject activeObject;
	bool actionPressed;
	bool tapResolved;
	[SerializeField] float lStickMult = 0.5f;
	[SerializeField] float tapDelay = 0.1f;
	float buttonPressStartTime;
	[SerializeField] Sounds sounds;
	List<AudioClip> tapSounds = new List<AudioClip>();
	
	//for determining wether or not the mouse is moving
	float[] mouseBucket = new float[5];
	bool movementDetected;
	bool atRest;
	/// <summary>
	/// Compared with squared pixel movement, so 10 means just over 3 pixels in one frame.
	/// </summary>
	[SerializeField] float mouseEnableSensitivity = 10.0f;
	
	/// <summary>
	/// Taken from the eye-gaze setting at Start; one click latches the action button, and the next
	/// click or a widget release unlatches it.
	/// </summary>
	bool toggleClicking;
	bool toggleOn;
	
	
	private bool controlsEnabled = true;
	
	private bool checkingButtons = true;
	private bool checkingHover = true;

#region INTERFACE PROPERTIES
	public GameObject HoveredObject
	{
		get{ return hoveredObject;}
	}
#endregion
	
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
		checkingHover = true;
	}
	/// <summary>
	/// Closes any grab with a released event and announces an unhover for any hovered object before
	/// checks stop.
	/// </summary>
	private void MsgControlsDisabled(bool recentre)
	{
		_grabbing = false;
		controlsEnabled = false;
		checkingButtons = checkingHover = false;
		prevVelocity = Vector3.zero;
		if(null != activeObject)
		{
			ReleaseActiveObject();
		}
		if(null != hoveredObject)
		{
			EventManager.Push(Events.EvtUnhoverWidget.ToString(), false);
			hoveredObject = null;
		}
	}
	
	/// <summary>
	/// Clearing the latch makes the next toggle click press again rather than release.
	/// </summary>
	void MsgReleasedWidget()
	{
		if(toggleClicking)
		{
			toggleOn = false;
		}
		_grabbing = false;
	}

	private void MsgGnogStartFlip(GenericFacingControls sender, bool wasOnFront)
	{
		//Deactivate these checks during the stop flip...
		checkingButtons = false;
		checkingHover = false;
		hoveredObject = null;
		movementDetected = false;
	}
	private void MsgGnogStopFlip()
	{
		checkingButtons = true;
		checkingHover = true;
	}
#endregion
	
	void UpdateNormal()
	{
		// Starting at -1 lets an all-zero buffer yield 0, below any positive sensitivity.
		float maxMouseVelocity = -1;
		foreach(float val in mouseBucket)
		{
			maxMouseVelocity = Mathf.Max (maxMouseVelocity, val);
		}
		
		// One sensitivity serves both directions, so a maximum exactly equal to it changes neither
		// state.
		if(atRest)
		{
			//test if the mouse is moving or not
			if(mouseEnableSensitivity < maxMouseVelocity)
			{
				atRest = false;
				if(Gnog.Utility.IsStandalone())
					MoveMouseToCursorPos();
				
				lastMousePos = Input.mousePosition;
				
				// Only a waking mouse sets discrete mode; while another mode is set, the mouse
				// position is not passed on.
				cursorControls.SetMode(CursorControls.InputMode.Discrete);
			}
		}
		else
		{
			//test if the mouse is at rest
			if(mouseEnableSensitivity > maxMouseVelocity)
			{
				atRest = true;
				
				// Zeroing means waking needs a new frame whose own movement exceeds the
				// sensitivity.
				for(int i = 0; i < mouseBucket.Length; i++)
				{
					mouseBucket[i] = 0.0f;
				}
			}
		}
		
		if(!atRest)
		{
			movementDetected = true;
		}
		if(cursorControls.Mode == CursorControls.InputMode.Discrete)
		{
			cursorControls.PlayerInput = Input.mousePosition;
		}
		
		// Measured after the state checks, so this frame's movement counts only from the next
		// frame; moving 3 px right and 2 px up gives 13, above the default 10.
		float velocity = Vector3.SqrMagnitude(lastMousePos - Input.mousePosition);
		lastMousePos = Input.mousePosition;
		int cap = mouseBucket.Length;
		// Shifts toward index 0, discarding the oldest sample, then appends the newest at the end.
		for(int i = 0; i < cap - 1; i++)
		{
			mouseBucket[i] = mouseBucket[i+1];
		}
		mouseBucket[cap-1] = velocity;
	}
	
	bool MagicMouseRightClickWasPressed()
	{
		//when running on Mac, a left click with control held down acts as a right click.
		return (Gnog.Utility.IsMacOs() && Input.GetMouseButtonDown(0) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)));
	}
	
	void CheckButtons()
	{
		bool rightClick = Input.GetMouseButtonDown(1);
		if(rightClick || MagicMouseRightClickWasPressed())
		{
			GenericFacingControls[] heads = GameObject.FindObjectsOfType<GenericFacingControls>();
			foreach(GenericFacingControls head in heads)
			{
				if(!head.Flipping)
				{
					// Each head draws its own random direction, so heads may turn different ways.
					head.Flip(Random.value > 0.5f, false);
				}
			}
		}
		else if(Input.GetMouseButtonDown(0))
		{
			// In toggle mode a click with nothing hovered does nothing, and mouse-up is ignored.
			if(toggleClicking)
			{
				if(toggleOn)
				{
					toggleOn = false;
					cursorControls.ReleaseActionButton();
				}
				else if(null != cursorControls.HoveredObject)
				{
					toggleOn = true;
					cursorControls.PressActionButton();
				}
			
			}
			else
			{
				cursorControls.PressActionButton();
			}
		}
		else if(Input.GetMouseButtonUp(0))
		{
			if(!toggleClicking)
			{
				cursorControls.ReleaseActionButton();
			}
		}
		
	}
	
	void FailGrab()
	{
		print ("We ain't found shit! " + Time.time);
	}
	
	void GrabActiveObject()
	{
		_grabbing = true;
		EventManager.Push(Events.EvtGrabbedWidget.ToString(), (System.Object)activeObject);
	}
	void ReleaseActiveObject()
	{
		_grabbing = false;
		EventManager.Push(Events.EvtReleasedWidget.ToString(), null);
	}

	void Start() {
		cursorControls = GameObject.FindObjectOfType<CursorControls>();
		// Replaces any camera set in the inspector.
		mainCam = Camera.main;
		
		lastMousePos = Input.mousePosition;
		
		for(int i = 0; i < mouseBucket.Length; i++)
		{
			mouseBucket[i] = 0.0f;
		}
		
		//toggle clicking for eye gaze mode:
		StandaloneMeta sm = GameObject.FindObjectOfType<StandaloneMeta>();
		// Without a StandaloneMeta, toggle clicking stays off.
		if(null != sm)
		{
			toggleClicking = sm.EyeGazeEnabled;
		}

		Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtControlsDisabled);
		Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtControlsEnabled);
		Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtReleasedWidget);
	}

	void Update()
	{
		if(controlsEnabled)
		{
			if(checkingButtons)
			{
				CheckButtons();
			}
			// Tracking pauses during a grab, but buttons are still checked, so a mouse-up still
			// reaches ReleaseActionButton.
			if(!_grabbing)
			{
				UpdateNormal();
			}
		}


		if(Input.GetKeyDown(KeyCode.Backspace))
		{
			// Locked and Confined both go to None, and None goes to Confined; the cursor is shown
			// only when free.
			switch(Cursor.lockState)
			{
				case CursorLockMode.Confined:
				case CursorLockMode.Locked:
					Cursor.lockState = CursorLockMode.None;
					break;
				case CursorLockMode.None:
					Cursor.lockState = CursorLockMode.Confined;
					break;
			}
			Cursor.visible = (Cursor.lockState == CursorLockMode.None);

		}
	}
	
#region Helpers
	
	void MoveMouseToCursorPos()
	{
	}
#endregion
	
#region PUBLIC CLASSES
	[System.Serializable]
	public class HoverParams
	{
		public float hoverInterval = 0.1f;
	}
	[System.Serializable]
	public class SnapOnGrab
	{
		public Interpolator snapGrabInterpolator;
		public float snapGrabLerp = 0.1f;
		public float snapGrabUnlerp = 0.4f;
	}
	[System.Serializable]
	public class Sounds
	{
		public AudioSource srcSfx;
		public bool doGrabSounds = true;
	}
#endregion
	
}
