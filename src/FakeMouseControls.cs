/*
 * Lets the mouse stand in for controller input. A left click moves the cursor to the clicked
 * point. Releasing the button near the left or right screen edge flips every facing object found
 * at start.
 */
using UnityEngine;

public class FakeMouseControls : MonoBehaviour
{
	CursorControls cursor;
	GenericFacingControls[] facing;

	// Use this for initialization
	void Start()
	{
		cursor = FindObjectOfType<CursorControls>();
		facing = FindObjectsOfType<GenericFacingControls>();
	}

	// Update is called once per frame
	void Update()
	{
		if (null == cursor)
		{
			Destroy(gameObject);
			return;
		}

		if (Input.GetMouseButtonDown(0))
		{
			Vector3 v = Vector3.zero;
			// Converts pixels to a screen-centred range of -0.5..0.5; a click in the middle of the
			// screen gives (0, 0).
			v.x = Input.mousePosition.x / Screen.width - 0.5f;
			v.y = Input.mousePosition.y / Screen.height - 0.5f;
			cursor.ForceScreenPosition(v);
		}
		else
		{
			if (Input.GetMouseButtonUp(0))
			{
				float mx = Input.mousePosition.x / Screen.width;

				if (mx < 0.1f)
				{
					foreach (GenericFacingControls g in facing)
					{
						g.Flip(true);
					}
				}
				else if (mx > 0.9f)
				{
					foreach (GenericFacingControls g in facing)
					{
						g.Flip(false);
					}
				}
			}
		}
	}
}
