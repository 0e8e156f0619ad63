using UnityEngine;

/// <summary>
/// Runs in edit mode too, so changes to the shared material show in the editor.
/// </summary>
[ExecuteInEditMode]
public class OffsetUvBinary : MonoBehaviour
{
	[SerializeField]
	private Material mat;
	
	[SerializeField]
	private Vector2 offset;

	[SerializeField]
	private float threshold;

	private Vector2 baseOffset = Vector2.zero;

	public float watchValue;

	void Awake () 
	{
	}

	/// <summary>
	/// Show/hide the texture offset based on the passed in value.
	/// watchValue has to be public to get serialized from the editor.
	/// </summary>
	void Update () 
	{
		// The offset applies only strictly above threshold; equal values show the base offset.
		if( watchValue > threshold )
		{
			mat.SetTextureOffset("_MainTex", offset);
		}
		else
		{
			mat.SetTextureOffset("_MainTex", baseOffset);
		}
	}

	/// <summary>
	/// Resets the shared material so the offset does not remain after the component is disabled.
	/// </summary>
	void OnDisable()
	{
		mat.SetTextureOffset("_MainTex", Vector2.zero);
	}
}
