using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class ContrastFilter : PostEffectsBase
{
	/// <summary>
	/// Copies the image through unchanged.
	/// </summary>
	void OnRenderImage( RenderTexture source, RenderTexture destination)
	{
		Graphics.Blit(source, destination);
	}
}
