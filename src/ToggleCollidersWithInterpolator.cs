/*
 * Enables the collider whose slot holds the Interpolator's value and disables the rest, splitting
 * the range from 0 to 1 into equal slots.
 */
using UnityEngine;

public class ToggleCollidersWithInterpolator : MonoBehaviour {
	public Collider[] colliders;
	public Interpolator interpolator;

	float denom;

	// Use this for initialization
	void Start () {
		if( 0 >= colliders.Length ) {
			print( "Cannot have no colliders in this component" );
			Destroy( this );
			return;
		}
		denom = 1.0f/colliders.Length;

		if( null == interpolator ) {
			interpolator = gameObject.AddComponent<Interpolator>();
			interpolator.description = "Toggle colliders";
		}

	}
	
	// Update is called once per frame
	void Update () {
		// Four colliders give a denom of 0.25, so a value of 0.6 gives index 2. At 1.0 the index
		// equals the count, so no collider is enabled.
		int indexOn = (int)(interpolator.Value/denom);
		for( int i = 0; i < colliders.Length; i++ ) {
			colliders[i].enabled = (i==indexOn);
		}
	}
}
