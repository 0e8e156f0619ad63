/*
 * On each widget grab message, whichever object it names, finds and caches the cursor controls. It
 * then enables one of two control components by input mode: the joystick one for continuous input,
 * the mouse one for discrete or touch input, and neither for pointer input. When no cursor
 * controls exist, both components stay as they are.
 */
using UnityEngine;
using Gnog;

public class EnableWidgetPerInput : MonoBehaviour {
	
	#region serialized vars
	
	[SerializeField] MonoBehaviour joystickWidget;
	[SerializeField] MonoBehaviour mouseWidget;
	private CursorControls cursor;
	
	#endregion
	
	void MsgGrabbedWidget(GameObject obj) {
		if( null == cursor ) {
			cursor = FindObjectOfType<CursorControls>();
		}
		if( null != cursor ) {
			switch( cursor.Mode ) {
			case CursorControls.InputMode.Continuous:
				joystickWidget.enabled = true;
				mouseWidget.enabled = false;
				break;
			case CursorControls.InputMode.Discrete:
			case CursorControls.InputMode.Touch:
				joystickWidget.enabled = false;
				mouseWidget.enabled = true;
				break;
			case CursorControls.InputMode.Pointer:
				joystickWidget.enabled = false;
				mouseWidget.enabled = false;
				break;
			}
		}
	}
	
	void Start () {
		Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
	}
}
