/*
 * Holds inspector data for a widget made of several collider-and-clip elements plus animation
 * parameter names, with no runtime behaviour here.
 */
using UnityEngine;

public class MultiWidget : MonoBehaviour
{
	public WidgetType widgetType;
	public MultiElement[] elements;
	public Animation animationCmp;
	public string hoverAnimParamName = string.Empty;
	public string grabAnimParamName = string.Empty;

	void Start () 
	{
	}

	[System.Serializable]
	public class MultiElement
	{
		public Collider collider;
		public AnimationClip animClip;
	}
}
