using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class ContrastFilter : PostEffectsBase
{
	/// <summary>
	/// The body is empty, so nothing is written to destination.
	/// </summary>
	void OnRenderImage( RenderTexture source, RenderTexture destination)
	{
	}
}
