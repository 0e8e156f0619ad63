using UnityEngine;

public class MultiPivot : MonoBehaviour 
{
	public GameObject[] objects;

	void Awake()
	{
		// basically just set all objects to be child of this
		foreach( GameObject go in objects )
		{
			// Children move with this pivot from then on; world position is kept because setting
			// parent preserves it.
			go.transform.parent = this.transform;
		}
	}

}
