/*
 * While grabbed, flips a two-state switch from the left stick each frame: pushing down past
 * dnThresh while up plays the down clip, pushing up past upThresh while down plays the up clip.
 * Grabs are refused while any clip plays, and the state starts from startUp.
 */
using UnityEngine;
using InControl;
using Galverel = Gnog;

public class SwitchUpDownAnimation : WidgetControlBase 
{
	[SerializeField] Animation animationCtrl;
	[SerializeField] AnimationClip upAnimation;
	[SerializeField] AnimationClip dnAnimation;

	[SerializeField] private float upThresh = 0.5f;
	[SerializeField] private float dnThresh = 0.5f;
	[SerializeField] private float upSpeed = 1.0f;
	[SerializeField] private float dnSpeed = 1.0f;

	[SerializeField] private bool startUp = false;

	private bool grabbed = false;
	private bool isUp;

	void MsgGrabbedWidget(GameObject obj)
	{
		// don't allow input while playing some anim
		if(animationCtrl.isPlaying)
		{
			return;
		}

		if (obj == widget.colliderObject)
		{
			Grab();
		}
	}

	void MsgReleasedWidget()
	{
		if (grabbed)
		{
			Release();
		}
	}

	public override bool ConnectsToIca()
	{
		return false;
	}

	void Grab()
	{
		grabbed = true;
	}

	void Release()
	{
		grabbed = false;
	}

	void FlipUp()
	{
		isUp = true;
		animationCtrl.enabled = true;
		// The clip's speed is set before playing, so 2 plays it twice as fast.
		animationCtrl[upAnimation.name].speed = upSpeed;
		animationCtrl.Play(upAnimation.name);
	}

	void FlipDown()
	{
		isUp = false;
		animationCtrl.enabled = true;
		animationCtrl[dnAnimation.name].speed = dnSpeed;
		animationCtrl.Play(dnAnimation.name);
	}

	void Awake()
	{
		Galverel.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
		Galverel.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
	}

	void Start()
	{
		isUp = startUp;
	}

	void Update()
	{
		if (grabbed)
		{
			float y = InputManager.ActiveDevice.LeftStickY.Value;
			if (isUp)
			{
				// Thresholds are magnitudes; with dnThresh 0.5 the stick must go below -0.5.
				if(-dnThresh > y)
				{
					FlipDown();
				}
			}
			else
			{
				if(upThresh < y)
				{
					FlipUp();
				}
			}
		}
	}
}
