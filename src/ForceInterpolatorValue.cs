/*
 * Captures the interpolator's value in Awake and writes the value field back every frame, which
 * pins the interpolator; editing the field changes the pinned value.
 */
using UnityEngine;

public class ForceInterpolatorValue : MonoBehaviour {

    public Interpolator interpolator;
	public float value;

	void Awake()
	{
		if (null == this.interpolator)
		{
			Debug.LogError("Component requires interpolator.");
			Destroy(this);
			return;
		}
		this.value = this.interpolator.Value;
	}

	void Update () {
	    this.interpolator.Value = this.value;
	}
}
