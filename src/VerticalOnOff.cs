using UnityEngine;

//------------------------------------------------------------------//
// When the widget is clicked, drives an analog vertical animation.
// Mouse dragging the widget thereafter will wrap the animation back
// to the beginning and then drive the alternate direction animation.
//
// OPERATION: Tap and drag the widget up or down, and then release, to
// start the desired widget animation.
public class VerticalOnOff : WidgetControlBase
{
	// Inspector properties
	[SerializeField] private GameObject affordanceObj;
	[SerializeField] private float onLerp = 0.1f;
	[SerializeField] private float offLerp = 0.1f;
	[SerializeField] private float startValue = 1;
	[SerializeField] private float stickMult = 1;
	[SerializeField] private float thresh = 0.5f;

	[SerializeField] private string onAudioTag = "vert on";
	[SerializeField] private string offAudioTag = "vert off";

	private JoystickControls joyControls;

	private bool grabbed = false;
	private bool isOn = false;
	private float prevy = 0;

	// Methods
	private void MsgGrabbedWidget(GameObject obj)
	{
		if (obj == affordanceObj)
		{
			if (null == joyControls)
			{
				joyControls = GameObject.FindObjectOfType<JoystickControls>();
			}
			Grab();
		}
	}

	private void MsgReleasedWidget()
	{
		if (grabbed)
		{
			Release();
		}
	}

    public override bool ConnectsToIca()
    {
        return true;
    }

    void Grab()
	{
		grabbed = true;
		// Starts the mouse baseline at the grab so the first frame does not jump.
		prevy = Input.mousePosition.y;
	}

	void Release()
	{
		grabbed = false;
	}

	public void TurnOn()
	{
		isOn = true;
		interpolator.GoTo(new SmoothingData(1, onLerp), Smoothing.LowPass);

		// Audio
		gameObject.SendMessage("MsgPlayOneSound", onAudioTag, SendMessageOptions.DontRequireReceiver);
	}
	public void TurnOff()
	{
		isOn = false;
		interpolator.GoTo(new SmoothingData(0, offLerp), Smoothing.LowPass);

		// Audio
		gameObject.SendMessage("MsgPlayOneSound", offAudioTag, SendMessageOptions.DontRequireReceiver);
	}

	public bool IsOn()
	{
		return isOn;
	}

	//--------------------------------------------------------//
	// AWAKE
	private void Awake () 
	{
		#region MonoBehaviour Component References
        if (null == widget)
		{
			widget = Gnog.Utility.GetComponentOnSelf<Widget>(this, true);
		}
		#endregion
		ConnectToIca(null);
		Gnog.Utility.AddSendMessageComponent (this.gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent (this.gameObject, Events.EvtReleasedWidget);
	}

	// Use this for initialization
	private void Start()
	{
		interpolator.Value = startValue;
		// Only a start value of exactly 1 counts as on.
		isOn = (1 == startValue);
	}
	
	// Update is called once per frame
	private void Update()
	{
		if (grabbed)
		{
			float diffy = 0;
			// Without joystick controls, mouse motion in pixels per frame is the input, so thresh
			// is in pixels here but stick units below.
			if (null == joyControls)
			{
				float y = Input.mousePosition.y;
				diffy = (y - prevy);
				prevy = y;
			}
			else
			{
				diffy = InControl.InputManager.ActiveDevice.LeftStickY.Value * stickMult;
			}

			// Upward motion past thresh turns on, downward past -thresh turns off; each fires only
			// once per state change.
			if (false == isOn && thresh < diffy)
			{
				TurnOn();
			}
			else if (true == isOn && -thresh > diffy)
			{
				TurnOff();
			}
		}
	}
}
