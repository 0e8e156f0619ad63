/*
 * Logs a message when the grabbed widget is this object's snapping affordance; releasing does
 * nothing.
 */
using UnityEngine;

public class GenericObjectController : MonoBehaviour
{
	public Animation animatedObject;
	public GameObject snappingAffordance;
	void MsgGrabbedWidget(GameObject obj)
	{
		if (obj == snappingAffordance)
		{
			print("grabbed generic object on " + gameObject.name);
		}
	}

	void MsgReleasedWidget()
	{
	}
}
