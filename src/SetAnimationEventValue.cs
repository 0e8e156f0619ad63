/*
 * Holds an integer that SetValue overwrites; it reads -1 until set.
 */
using UnityEngine;

public class SetAnimationEventValue : MonoBehaviour {
	public int value = -1;

	public void SetValue( int val ) {
		value = val;
	}
}
