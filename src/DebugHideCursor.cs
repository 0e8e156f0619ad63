using UnityEngine;

public class DebugHideCursor : MonoBehaviour
{
	[SerializeField] MeshRenderer cursorRenderer;
	public bool startEnabled = true;

	// Use this for initialization
	void Start()
	{
		if (!startEnabled)
		{
			cursorRenderer.enabled = false;
		}
	}

	// Update is called once per frame
	void Update()
	{
		// The C key toggles the cursor mesh on and off at runtime.
		if (Input.GetKeyDown(KeyCode.C))
		{
			cursorRenderer.enabled = !cursorRenderer.enabled;
		}
	}
}
