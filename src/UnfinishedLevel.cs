/*
 * Draws dbgString in dbgStyle inside a box centered horizontally, offset pixels from the top or
 * bottom edge. For example, on a 1920-wide screen, text 300 wide starts at x = 810.
 */
using UnityEngine;
using InControl;

	public class UnfinishedLevel : MonoBehaviour
	{
		private bool showDebugString = true;

	public bool debugShowSwipeRects = false;

	

		public UnfinishedLevel()
		{
		}

	public GUIStyle dbgStyle;

	public string dbgString = "Alpha Build (Space to advance)";

	public bool top = true;

	public int offset = 20;

	private Rect dbgRect;
	/// <summary>
	/// The box position is fixed when the component is enabled, so resizing the screen afterward
	/// does not move it.
	/// </summary>
	void OnEnable()
	{
		GUIContent cont = new GUIContent();

		cont.text = dbgString;

		Vector2 size = dbgStyle.CalcSize(cont);

		if (top)
			dbgRect = new Rect((Screen.width/2) - size.x/2, offset, size.x, size.y);
		else
			dbgRect = new Rect((Screen.width/2) - size.x/2, Screen.height - size.y - offset, size.x, size.y);

	}
		void OnGUI()
		{
			if (showDebugString)
			{

				GUI.Box(dbgRect, dbgString, dbgStyle);

		}
	}
}
