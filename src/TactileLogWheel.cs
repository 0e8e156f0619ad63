// Assets/HolographicAcademy/TactileLogWheel.cs
using UnityEngine;
using System.Collections;

//------------------------------------------------------------------//
// Class definition for a wheel for the mech 1 CAP.
public class TactileLogWheel : WidgetControlBase
{
	// Widget component references
	[SerializeField] private Transform xfmCentrePoint;
	/// <summary>
	/// Transform whose position is the hub the wand direction is measured from; only its XY offset
	/// to the wand counts.
	/// </summary>
	[SerializeField] private Transform xfmWidgetCentre;

	private float distToZero;
	/// <summary>
	/// Target for the interpolator, as a fraction of a full turn from 0 to just under 1, set only
	/// while grabbed and kept after release.
	/// </summary>
	private float destVal;
	/// <summary>
	/// Last wand angle that passed the jump filter, in degrees from 0 to 360.
	/// </summary>
	private float prevAngle;
	
	[SerializeField] private bool slamWheel = false;

	[SerializeField] private VibrationType slamVibrationType;

	[SerializeField] private bool recheckGrabWhenEnabled;

	[SerializeField] private float lerpToDest = 0.25f;
	[SerializeField] private float angleThresh = 20;
	[SerializeField] private string grabAudioTag = "grab";

	private CursorControls cursor;
	private bool grabbed = false;
	private bool levelStarted = false;
	private bool doneSlamVibration = false;
	private bool firstGrabbedUpdate = false;

	private GenericVrWandControls vrWandControls = null;
	private bool isTactileVrWand = false;

	// Methods
	private void MsgControlsEnabled()
	{
		levelStarted = true;
		// Picks up the cursor here if Start found none; Update does nothing at all until a
		// CursorControls exists.
		if (null == cursor)
		{
			cursor = GameObject.FindObjectOfType<CursorControls>();
		}
	}

	private void MsgGrabbedWidget(GameObject obj)
	{
		if (false == enabled)
		{
			return;
		}

		if(obj == widget.colliderObject)
		{
			Grab();
		}
	}

	private void MsgReleasedWidget()
	{
		if (false == enabled)
		{
			return;
		}
		
		if (true == grabbed)
		{
			Release();
		}
	}

	public override bool ConnectsToIca()
	{
		return false;
	}

	private void Grab()
	{
		grabbed = true;
		// Lets the first grabbed frame skip the jump filter, since prevAngle still holds the angle
		// from the previous grab.
		firstGrabbedUpdate = true;

		gameObject.SendMessage("MsgPlayOneSound", grabAudioTag, SendMessageOptions.DontRequireReceiver);

        // The wand is searched for only in VR and only while none is held. A wand whose
        // TactileVrControls tracks this widget's collider wins at once and ends the loop;
        // otherwise the first active OVR remote found is kept as a fallback.
        if (Gnog.Utility.GetVrEnabled() && null == vrWandControls)
		{
			GenericVrWandControls[] wands = GameObject.FindObjectsOfType<GenericVrWandControls>();
			if (0 < wands.Length)
			{
				foreach (GenericVrWandControls wand in wands)
				{
					OVRTrackedRemote ovrRemote = wand.GetComponent<OVRTrackedRemote>();
					TactileVrControls tactileVr = wand.GetComponent<TactileVrControls>();

					if (tactileVr && tactileVr.TrackedObject == widget.colliderObject)
					{
						vrWandControls = wand;
						isTactileVrWand = true;
						break;
					}
					else if (null == vrWandControls && ovrRemote && ovrRemote.isActive)
					{
						vrWandControls = wand;
						isTactileVrWand = false;
					}
				}
			}
		}
	}

	private void Release()
	{
		grabbed = false;

		// Only a tactile wand is dropped on release, so the next grab searches again; a plain
		// remote is kept and reused.
		if (true == isTactileVrWand)
		{
			vrWandControls = null;
		}
	}

	private void UpdateIdle()
	{
	}

	private void UpdateGrabbed()
	{
		// With no wand, destVal is left alone and the wheel holds its value.
		if (null == vrWandControls)
		{
			return;
		}
		Vector3 toWand = vrWandControls.transform.position - xfmCentrePoint.position;
		// Flattening to the XY plane before normalizing makes depth have no effect on the angle.
		toWand.z = 0;
		toWand.Normalize();

		float trigAngle = Vector3.Angle(Vector3.up, toWand);
		Vector3 cross = Vector3.Cross(Vector3.up, toWand);
		// Vector3.Angle gives only 0 to 180, so the sign of the cross product picks the side. A
		// wand straight right of centre gives a cross z below 0 and keeps 90; straight left gives
		// z above 0 and becomes 360 - 90 = 270, so the angle runs clockwise from up.
		if (0 < cross.z)
		{
			trigAngle = 360 - trigAngle;
		}

		// This is a form of low-pass filtering. If the change in position is above a certain
		// threshold it is presumed to be an error and is omitted.
		if (firstGrabbedUpdate || angleThresh > Mathf.Abs(Mathf.DeltaAngle(prevAngle, trigAngle)))
		{
			// For example, 270 degrees gives 0.75.
			destVal = trigAngle/360;
			prevAngle = trigAngle;
			firstGrabbedUpdate = false;
		}
	}

	private IEnumerator SlamWheel()
	{
		// Sets the flag before playing slamVibrationType.
		doneSlamVibration = true;
		Vibration.Instance.PlayVibrationType(slamVibrationType, false);
		yield return null;
	}

	//---------------------------------------------------------//
	// AWAKE
	private void Awake () 
	{
#region MonoBehaviour Component References
		if (null == widget)
		{
			widget = Gnog.Utility.GetComponentOnSelf<Widget>(this, true);
		}

		if (null == interpolator)
		{
			// A new interpolator starts at 0, which is a turn angle of straight up.
			interpolator = gameObject.AddComponent<Interpolator>();
			interpolator.description = "Simple wheel";
			interpolator.Value = 0;
		}
		#endregion

		if (null != animClip)
		{
			ConnectToIca(null);
		}

		// Attach the listener component
		Gnog.Utility.AddSendMessageComponent (this.gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent (this.gameObject, Events.EvtReleasedWidget);
		Gnog.Utility.AddSendMessageComponent (this.gameObject, Events.EvtControlsEnabled);
	}

	// Use this for initialization
	private void Start ()
	{
		cursor = GameObject.FindObjectOfType<CursorControls>();
	}

	// Update is called once per frame
	private void Update()
	{
		if (null == cursor)
		{
			return;
		}
		if (true == grabbed)
		{
			UpdateGrabbed();
		}
		else
		{
			UpdateIdle();
		}

		// Runs every frame, idle or grabbed, so the interpolator keeps easing toward the last
		// destVal at rate lerpToDest.
		interpolator.GoTo(new SmoothingData(destVal, lerpToDest), s => Smoothing.LowPass(s));
	}

	private void OnEnable()
	{
		if (recheckGrabWhenEnabled)
		{
			CursorControls cursorControls = FindObjectOfType<CursorControls>();
			// When re-enabled while the cursor is still on this collider, the grab resumes without
			// a new grab event.
			if (cursorControls && cursorControls.GetActiveObject() == widget.colliderObject)
			{
				Grab();
			}
		}
	}

	private void OnDestroy()
	{
		// If the wheel is destroyed mid-grab, the cursor's action button is released here, since
		// no release event will reach this component.
		if (true == grabbed)
		{
			CursorControls cursorControls = FindObjectOfType<CursorControls>();
			if (cursorControls)
			{
				cursorControls.ReleaseActionButton();
			}
		}
	}
}
