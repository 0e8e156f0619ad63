/*
 * Turns an object between facing the camera and facing away by driving its rotation from an
 * interpolator value, with a quarter turn per unit. Near 2 counts as facing the camera; near 0 or
 * 4 counts as facing the background. Flip picks a target from the current facing and direction,
 * clears both facing flags, and pushes a start-flip event carrying a FlipFacingInfo. Update
 * applies the rotation and folds values above 4 back. CheckArrival then restores the facing flags
 * and pushes stop and arrival events.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlipFacingInfo
{
	public FlipFacingInfo(GenericFacingControls s, bool b)
	{
		sender = s;
		wasOnFront = b;
	}
	public GenericFacingControls sender;
	public bool wasOnFront;
}

public class GenericFacingControls : MonoBehaviour
{
	[SerializeField] bool checkArrival = true, emitFlipStop = true, doStartFlip = true;
	public bool emitFlipStart = true;

	[SerializeField] float flipLerp = 0.2f, arrivalThreshold = 0.1f;

	public bool Flipping { get; private set; }

	public bool FacingCamera { get; private set; }

	public bool FacingBackground { get; private set; }

	public bool IsInFocus { get { return isInFocus; } set { isInFocus = value; } }
	bool isInFocus = true;

	public bool Disabled { get { return _flipDisabled; } set { _flipDisabled = value; } }
	bool _flipDisabled = false;

	public float FlipAlong
	{
		get
		{
			// Example: a flip from 4 toward 6 at value 5 gives 1 / 2 = 0.5.
			return Mathf.Abs(interpolator.Value - flipStartVal) / Mathf.Abs(flipStopVal - flipStartVal);
		}
	}

	Transform xfm;
	public Interpolator interpolator;

	bool flippingToFace = false;
	bool grabbing;

	bool hasEmittedFlipStop;
	float targetValue;

	float flipStartVal;
	float flipStopVal;

	void MsgControlsDisabled(bool recentre)
	{
	}

	void MsgControlsEnabled()
	{
	}

	void MsgGrabbedWidget(GameObject obj)
	{
		grabbing = true;
	}

	void MsgReleasedWidget()
	{
		grabbing = false;
	}

	public void Flip(bool leftButton = true, bool forceFlip = false)
	{
		if (!forceFlip)
		{
			if (Disabled || grabbing || !IsInFocus)
			{
				return;
			}
		}

		float currentVal = interpolator.Value;
		targetValue = 0;

		if (FacingBackground)
		{
			if (leftButton)
			{
				// From the background, the value is first reset to 4 or 0, both giving the same
				// rotation. A left flip then runs 4 toward 6 and a right flip 0 toward 2.
				interpolator.Value = 4.0F;
				targetValue = 6;
			}
			else
			{
				interpolator.Value = 0;
				targetValue = 2;
			}
		}
		else if (FacingCamera)
		{
			if (leftButton)
			{
				targetValue = 0;
			}
			else
			{
				targetValue = 4;
			}
		}
		else
		{
			if (leftButton)
			{
				// Mid-flip, the side of 2 the value is on decides whether the new target is the
				// nearer background value or 2.
				if (2 < currentVal)
				{
					targetValue = 2;
				}
				else
				{
					targetValue = 0;
				}
			}
			else
			{
				if (2 < currentVal)
				{
					targetValue = 4;
				}
				else
				{
					targetValue = 2;
				}
			}
		}

		// A flip that starts from the background, or a mid-flip turn aimed at 2, must end facing the
		// camera; every other flip ends facing the background.
		flippingToFace = FacingBackground || 2 == targetValue;

		flipStartVal = interpolator.Value;
		flipStopVal = targetValue;

		bool wasOnFront = FacingCamera;
		Flipping = true;
		hasEmittedFlipStop = false;
		FacingBackground = FacingCamera = false;
		interpolator.GoTo(new SmoothingData(targetValue, flipLerp), Smoothing.LowPass);

		if (emitFlipStart && IsInFocus)
		{
			EventManager.Push(Events.EvtGnogStartFlip.ToString(), new FlipFacingInfo(this, wasOnFront));
		}
	}

	void CheckArrival()
	{
		if (flippingToFace)
		{
			if (arrivalThreshold > Mathf.Abs(2 - interpolator.Value))
			{
				Arrive(true);
				// hasEmittedFlipStop is reset by Flip, so each flip pushes at most one
				// stop/arrival pair.
				if (emitFlipStop && !hasEmittedFlipStop)
				{
					hasEmittedFlipStop = true;
					EventManager.Push(Events.EvtGnogStopFlip.ToString(), null);
					EventManager.Push(Events.EvtGnogArrivesFace.ToString(), (gameObject.GetComponent<GenericFacingControls>()));
				}
			}
		}
		else
		{
			// Because of the fold in Update, a background arrival counts only near 0 from below 2
			// or near 4 from above 2.
			if (arrivalThreshold > Mathf.Abs(interpolator.Value) && 2 > interpolator.Value
				|| arrivalThreshold > Mathf.Abs(4 - interpolator.Value) && 2 < interpolator.Value)
			{
				Arrive(false);
				if (emitFlipStop && !hasEmittedFlipStop)
				{
					hasEmittedFlipStop = true;
					EventManager.Push(Events.EvtGnogStopFlip.ToString(), null);
					EventManager.Push(Events.EvtGnogArrivesBack.ToString(), (gameObject.GetComponent<GenericFacingControls>()));
				}
			}
		}
	}

	void Arrive(bool arriveFront)
	{
		Flipping = false;
		FacingCamera = arriveFront;
		FacingBackground = !arriveFront;
	}

	// Use this for initialization
	void Awake()
	{
		if (null == xfm)
		{
			xfm = transform;
		}

		if (null == interpolator)
		{
			interpolator = gameObject.AddComponent<Interpolator>();
			interpolator.description = gameObject.name + " facing interpolator";
		}

		FacingCamera = true;
		Flipping = false;

		if (doStartFlip)
		{
			// Starting at 2 with target 2 matches the FacingCamera state set above.
			interpolator.Value = 2;
			interpolator.GoTo(new SmoothingData(2, 1), Smoothing.LowPass);
		}

		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsEnabled);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsDisabled);
	}

	// Update is called once per frame
	void Update()
	{
		// Example: 4.3 is folded to 3.7 and retargeted at 2, so a flip aimed at 6 ends facing the
		// camera.
		if (4 < interpolator.Value)
		{
			interpolator.Value = 4 - (interpolator.Value - 4);
			interpolator.GoTo(new SmoothingData(2, flipLerp), Smoothing.LowPass);
		}

		if (interpolator.Interpolating)
		{
			// Example: value 2 gives 360 degrees, the unrotated pose, while 0 and 4 give 180 and
			// 540 degrees, the same half turn.
			xfm.localRotation = Quaternion.AngleAxis((interpolator.Value + 2) * 90, Vector3.down);
		}

		if (checkArrival && Flipping)
		{
			CheckArrival();
		}
	}
}
