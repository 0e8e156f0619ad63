using UnityEngine;

//------------------------------------------------------------------//
// When grabbed, drives continuous a stick driven animation. Moving the
// stick up and down increments or decrements the visual state.
public class VerticalContinuous : WidgetControlBase
{
	[SerializeField] private float followLerp = 0.05f;
	[SerializeField] private float offLerp = 0.05f;
	[SerializeField] private float stickMult = 1;
	[SerializeField] private bool normalize = false;

	// Control state
	private bool grabbed = false;
	private float currentValue = 0;
	private float currentLerp = 0;

	// Methods
	private void MsgGrabbedWidget(GameObject obj)
	{
		if (obj == widget.colliderObject)
		{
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
		// Held and released widgets ease at their own rates; the release rate only applies on the
		// next grab.
		currentLerp = followLerp;
	}

	void UpdateGrabbed()
	{
		float inputY = InControl.InputManager.ActiveDevice.LeftStickY.Value;
		float mult = inputY * stickMult;

		// Adds per frame with no deltaTime, so speed follows frame rate.
		currentValue += mult;

		if (normalize)
		{
			// Wraps into 0 to 1, e.g. -0.25 becomes 0.75 and 1.25 becomes 0.25.
			if (0 > currentValue)
			{
				currentValue = 1 + (currentValue - (int)currentValue);
			}
			else if (1 < currentValue)
			{
				currentValue = (currentValue - (int)currentValue);
			}
		}

		interpolator.GoTo(new SmoothingData(currentValue, currentLerp), Smoothing.LowPass);
	}

	void Release()
	{
		grabbed = false;
		currentLerp = offLerp;
	}

	private void Awake () 
	{
		// Attach the listener component
		Gnog.Utility.AddSendMessageComponent (this.gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent (this.gameObject, Events.EvtReleasedWidget);
	}
	
	// Use this for initialization
	private void Start ()
	{
		// Replaces any inspector widget reference with the one on this object.
		widget = gameObject.GetComponent<Widget>();

		ConnectToIca(animClip);
	}
	
	// Update is called once per frame
	private void Update ()
	{
		if (grabbed)
		{
			UpdateGrabbed();
		}
	}
}
