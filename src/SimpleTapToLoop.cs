/*
 * Plays one animation whose speed follows the inherited interpolator. Each tap on the widget's
 * collider eases the animation from stopped to full speed, or back again. Awake starts the clip at
 * speed 0, and Update copies the interpolator value into the speed every frame.
 */
using UnityEngine;

// Widget that starts or stops a looping animation on tap
public class SimpleTapToLoop : WidgetControlBase
{
	// animation state
	private AnimationState animState;
	private bool looping;

	// interpolation lerps
	public float accelLerp = 0.1f;
	public float decelLerp = 0.1f;

	// audio
	[SerializeField] private string tapSoundName = "tap";

	#region Messages
	private void MsgGrabbedWidget(GameObject obj)
	{
		if(obj == widget.colliderObject)
		{
			Tap();
		}
	}
	private void MsgReleasedWidget()
	{
	}
	#endregion

	// interaction type
	public override bool ConnectsToIca()
	{
		return false;
	}

	// TAP "BUTTON" ////////////////////////////////////////////////////
	private void Tap()
	{
		// start/end loop
		if(looping)
		{
			interpolator.GoTo(new SmoothingData(0.0f, decelLerp), Smoothing.LowPass);
		}
		else 
		{
			interpolator.GoTo(new SmoothingData(1.0f, accelLerp), Smoothing.LowPass);
		}
		// Toggled after the target is chosen, so the first tap accelerates toward 1.
		looping = !looping;

		// audio
		gameObject.SendMessage("MsgPlayOneSound", tapSoundName, SendMessageOptions.DontRequireReceiver);
	}

	// AWAKE //////////////////////////////////////////////////////////
	private void Awake()
	{
		if(null == widget)
		{
			widget = Gnog.Utility.GetComponentOnSelf<Widget>(this);
		}

		if(null == interpolator)
		{
			interpolator = gameObject.AddComponent<Interpolator>();
			interpolator.description = "Simple tap to loop";
		}

		animState = widget.animationCmp[animClip.name];
		// The clip is blended in but frozen until the first tap raises the interpolator.
		animState.speed = 0.0f;
		widget.animationCmp.Blend(animClip.name, 1.0f, 0.001f);

		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
	}

	private void Update()
	{
		// Example: with the value eased to 0.5, the clip plays at half speed.
		animState.speed = interpolator.Value;
	}

	private void OnDestroy()
	{
		Destroy(interpolator);
	}
}
