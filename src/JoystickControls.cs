/*
 * Turns gamepad input into cursor movement, action-button presses and flips of the facing heads
 * gathered at Start. This runs each frame while controls are enabled. The left stick's squared
 * deflection picks between two states. In the resting state the last input is replayed and shrunk
 * by the acceleration interpolator's value. In the active state the deflection is shaped by a
 * response curve and scaled. Leaving rest switches the cursor to continuous mode and ramps the
 * interpolator up, and returning to rest ramps it down, instantly if recent deflection averaged
 * high. Start must find a CursorControls or the component removes itself.
 */
using UnityEngine;

using InControl;

public class JoystickControls : MonoBehaviour
{
	/// <summary>
	/// Compared with the squared deflection x*x+y*y, not its length, so 0.05 corresponds to a stick
	/// length of about 0.22.
	/// </summary>
	public float stickRestThresh = 0.05f;
	/// <summary>
	/// When the stick comes to rest, the average of the ten latest squared deflections is compared
	/// with this; above it the interpolator is sent to 0 with a lerp of 1 instead of decelLerp.
	/// </summary>
	public float quickStopThreshold = 1.0f;
	/// <summary>
	/// A trigger flips heads only on the frame its value rises past this while the previous frame's
	/// value was below it.
	/// </summary>
	public float flipTriggerThresh = 0.75f;
	public float accelLerp = 0.01f;
	public float decelLerp = 0.05f;
	public float lStickMult = 0.3f;
	[SerializeField] private float vrSlowdown = 0.5f;
	private bool _grabbing;
	public bool isGrabbing { get { return _grabbing; } }
	private CursorControls cursorControls;
	private CarouselControlsAdvanced carousel;
	/// <summary>
	/// Ten most recent squared deflections, newest at index 0, shifted once per CheckStickInput
	/// call.
	/// </summary>
	float[] jsqList = new float[10];
	private float prevRtrigger;
	private float prevLtrigger;
	public Interpolator accelInterpolator;
	private Vector3 v3speed;
	private Vector3 recentreStartPos;
	private Vector3 recentreDestPos;
	public AnimationCurve responseSteepExp;
	GameObject activeObject;
	float buttonPressStartTime;
	bool atRest;
	/// <summary>
	/// Last shaped input; while resting it is output again and multiplied by the interpolator value
	/// each frame, so motion tails off.
	/// </summary>
	Vector3 prevInput;
	
	private bool controlsEnabled = true;
	
	static JoystickControls m_instance;
	
	#region INTERFACE PROPERTIES
	/// <summary>
	/// Swaps Action1 and Action2 under the Japanese layout; the first read of either property
	/// decides the layout from the system language.
	/// </summary>
	public static InputControl ActionButton
	{
		get
		{
			DetermineActionButton();
			if(japanActionButton)
			{
				return InputManager.ActiveDevice.Action2;
			}
			else
			{
				return InputManager.ActiveDevice.Action1;
			}
		}
	}
	/// <summary>
	/// Always the opposite face button to ActionButton, so the two never map to the same control.
	/// </summary>
	public static InputControl CancelButton
	{
		get
		{
			DetermineActionButton();
			if(japanActionButton)
			{
				return InputManager.ActiveDevice.Action1;
			}
			else
			{
				return InputManager.ActiveDevice.Action2;
			}
		}
	}
	#endregion

	private static bool haveDeterminedActionButton = false;
	private static bool japanActionButton;
	GenericFacingControls[] facingHeads;
	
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
	}
	private void MsgControlsDisabled(bool recentre)
	{
		_grabbing = false;
		controlsEnabled = false;
	}
	private void MsgGnogStartFlip(GenericFacingControls sender, bool wasOnFront)
	{
	}
	private void MsgGnogStopFlip()
	{
	}
	#endregion
	
	/// <summary>
	/// Until DetermineActionButton has run once, a value set here is replaced by the
	/// system-language check on the first button read.
	/// </summary>
	public static void SetJapaneseControls(bool b)
	{
		japanActionButton = b;
	}
	
	private static void DetermineActionButton()
	{
		//only have to do this once
		if(haveDeterminedActionButton)
		{
			return;
		}
		
		// Set before the check so every later read returns at once and keeps any value from
		// SetJapaneseControls.
		haveDeterminedActionButton = true;
		
		//now go:
		if (GnogLocalisation.GetSystemLanguage() == GnogLanguages.Japanese)
		{
			japanActionButton = true;
		}
		else
		{
			japanActionButton = false;
		}
	}

	/// <summary>
	/// Plain mean over all ten slots, so the zeros written at Start pull the average down for the
	/// first frames.
	/// </summary>
	float GetJsqAverage()
	{
		float ret = 0;
		for(int i = 0; i < jsqList.Length; i++)
		{
			ret += jsqList[i];
		}
		return ret / jsqList.Length;
	}

	/// <summary>
	/// Moves each entry one slot toward the end, dropping index 9, then writes v at index 0:
	/// [a,b,...,j] becomes [v,a,...,i].
	/// </summary>
	void StoreLatestJsq(float v)
	{
		for(int i = jsqList.Length - 1; i >= 1; i--)
		{
			jsqList[i] = jsqList[i-1];
		}
		jsqList[0] = v;
	}
	
	void CheckStickInput()
	{	
		Vector3 input = Vector3.zero;
		
		float x = InputManager.ActiveDevice.LeftStick.X;
		float y = InputManager.ActiveDevice.LeftStick.Y;
		
		// Squared length avoids a square root; x=0.3, y=0.4 gives 0.25, above the default rest
		// threshold.
		float jsq = x*x + y*y;
		StoreLatestJsq(jsq);
		if(atRest)
		{
			if(stickRestThresh < jsq)
			{
				//go from mouse mode to stick control mode
				atRest = false;
				//if cursor not in arcade mode, do the accel interpolator stuff and change cursor mode.
				if(CursorControls.InputMode.Continuous != cursorControls.Mode)
                {
                    accelInterpolator.Value = 0;
					accelInterpolator.GoTo(new SmoothingData(1, accelLerp),Smoothing.LowPass);

					cursorControls.SetMode(CursorControls.InputMode.Continuous);
                }
			}
			else
			{
				input = prevInput;
				prevInput = prevInput *  accelInterpolator.Value;
			}
		}
		else
		{
			//if the stick input isn't large enough to pass the threshold
			if(stickRestThresh > jsq)
			{
				atRest = true;
				// A hard stop after sustained full deflection, a slow glide after gentle use.
				if(GetJsqAverage() > quickStopThreshold)
				{
					accelInterpolator.GoTo(new SmoothingData(0, 1, 0),Smoothing.LowPass);
				}
				else
				{
					accelInterpolator.GoTo(new SmoothingData(0, decelLerp, 0),Smoothing.LowPass);
				}
			}
			else
			{
				float stickslow = 1.0f;
				if(Gnog.Utility.GetVrEnabled()) //vr takes more attention to detail
					stickslow = vrSlowdown;
				
				Vector3 rawInput = x*Vector3.right + y*Vector3.up;
				
				//the steepness of the curve becomes important
				input = rawInput.normalized;
				
				// The normalised direction is scaled by the curve at the raw magnitude; a
				// magnitude of 0.5 with a curve value of 0.25 and lStickMult 0.3 gives length
				// 0.075 outside VR.
				input = input * responseSteepExp.Evaluate(rawInput.magnitude);
				prevInput = input = input * stickslow * lStickMult;
			}
		}

		// In any other mode the computed input is dropped; the stick reclaims the cursor only
		// after resting and being pushed past the threshold again.
		if(cursorControls.Mode == CursorControls.InputMode.Continuous)
		{
			cursorControls.PlayerInput = input;
		}
	}

	bool ActionButtonWasPressed()
	{
		return ActionButton.WasPressed;
	}

	bool ActionButtonWasReleased()
	{
		return ActionButton.WasReleased;
	}
	
	void GetAllHeads()
	{
		if(null == facingHeads)
		{
			facingHeads = GameObject.FindObjectsOfType<GenericFacingControls>();
		}
	}
	
	void CheckFlipInput()
	{
		//flipping things around
		float ltrig = InputManager.ActiveDevice.LeftTrigger.Value;
		float rtrig = InputManager.ActiveDevice.RightTrigger.Value;
		// Left is tested first, so if both sides fire in one frame only the left flip happens;
		// heads already flipping are skipped.
		if((ltrig > flipTriggerThresh && prevLtrigger < flipTriggerThresh) || InputManager.ActiveDevice.LeftBumper.WasPressed)
		{
			foreach(GenericFacingControls head in facingHeads)
			{
				if(!head.Flipping)
				{
					head.Flip(true, false);
				}
			}
		}
		else if((rtrig > flipTriggerThresh && prevRtrigger < flipTriggerThresh) || InputManager.ActiveDevice.RightBumper.WasPressed)
		{
			foreach(GenericFacingControls head in facingHeads)
			{
				if(!head.Flipping)
				{
					head.Flip(false, false);
				}
			}
		}
		// Stored after the tests so the next frame can detect a threshold crossing rather than a
		// held trigger.
		prevLtrigger = ltrig;
		prevRtrigger = rtrig;
	}
	
	void CheckActionButton()
	{
		if(ActionButtonWasPressed())
		{
			cursorControls.PressActionButton();
		}
		//note that 'released' in this class really means 'pressed up'
		else if(ActionButtonWasReleased())
		{
			cursorControls.ReleaseActionButton();
		}
	}

	private void Awake()
	{
		LevelMaster lm = GameObject.FindObjectOfType<LevelMaster>();
		
		//special boost for the level menu
		if(null != lm && lm.thisLevel == GameLevel.LevelSelectCarousel)
		{
			// The default 0.3 becomes 0.375 in the carousel level.
			lStickMult *= 1.25f;
		}

		// Registers this object so the controls-disabled and controls-enabled events arrive as
		// messages.
		Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtControlsDisabled);
		Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtControlsEnabled);
	}
	
	void Start()
	{
		cursorControls = GameObject.FindObjectOfType<CursorControls>();
		if(null == cursorControls)
		{
			// Every later check dereferences cursorControls, so the component is removed instead.
			Destroy(this);
			return;
		}
		
		//jsq thingy
		for(int i = 0; i < jsqList.Length; i++)
		{
			jsqList[i] = 0;
		}

		m_instance = this;

		//register the facing heads
		GetAllHeads();
	}
	
	// Update is called once per frame
	private void Update()
	{
		// The action button is read even during a grab; stick and flip input wait until _grabbing
		// is cleared.
		if(controlsEnabled)
		{
			CheckActionButton();
			if(!_grabbing)
			{
				CheckStickInput();
				CheckFlipInput();
			}
		}
	}
}
