/*
 * While the widget's collider is held, a value grows by holdMult per second, clamped to minValue
 * and maxValue, and the interpolator eases toward it. Value reads the interpolator. Release stops
 * the growth and leaves the interpolator where it is.
 */
using UnityEngine;

public class HoldActionButton : WidgetControlBase {

	#region private vars

	[SerializeField] float minValue = 0f;
	private bool grabbed;
	private float realValue;

	#endregion
	
	#region serialized vars
	
	[SerializeField] float animLerp = 0.01f;
	[SerializeField] float holdMult = 1f;
	[SerializeField] float maxValue = 1f;
	
	#endregion	
	
	public float Value {
		get{ return interpolator.Value; }
	}
	
	#region gnog messages
	
	void MsgGrabbedWidget(GameObject obj) {
		if( obj == widget.colliderObject ) {
			grabbed = true;
			// Counting restarts from the interpolator's current value, so a new grab continues
			// from where the widget is.
			realValue = interpolator.Value;
		}
	}
	
	void MsgReleasedWidget() {
		if( grabbed ) {
			grabbed = false;
		}
	}

	#endregion

	public override bool ConnectsToIca() { return false; }
	
	void UpdateGrabbed() {
		// Example: with holdMult 1 from 0.4 and maxValue 1, the value reaches 0.9 after 0.5 s held
		// and clamps at 1 after 1 s; a negative holdMult lowers it toward minValue.
		realValue += Time.deltaTime*holdMult;
		realValue = Mathf.Clamp(realValue, minValue, maxValue);
		interpolator.GoTo(new SmoothingData(realValue, animLerp, 0f), Smoothing.LowPass);
	}

	void Awake () {
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
	}
	
	void Start () {
		if(null == widget) {
			widget = Gnog.Utility.GetComponentOnSelf<Widget>(this,true);
		}
	}
	
	void Update () {
		if( grabbed ) {
			UpdateGrabbed();
		}
	}
}
