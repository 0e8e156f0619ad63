/*
 * Each frame writes one minus the input interpolator's value to the result interpolator, so 0.25
 * becomes 0.75; the component removes itself in Awake if either interpolator is unassigned.
 */
using UnityEngine;

public class FlipInterpolator : MonoBehaviour {

	// exposed

	[SerializeField]
	private Interpolator inputInterpolator;

	[SerializeField]
	private Interpolator resultInterpolator;

	// Awake

	void Awake ()
	{
		if ((null == this.inputInterpolator) || (null == this.resultInterpolator)) {
			Debug.LogError ("No input or result interpolator on "+this.name);
			Destroy (this);
			return;
		}
	}
	
	// update

	void Update () {
		this.resultInterpolator.Value = 1.0f - this.inputInterpolator.Value;
	}
}
