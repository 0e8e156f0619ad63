using UnityEngine;

//------------------------------------------------------------------//
// Class definition for a UV filtering object, meant to scroll
// its render.
public class UvScrollObserver : MonoBehaviour
{
	public Interpolator interpolator;

	public Vector2 scrollMult = Vector2.one;

	public Material scrollingMaterial;

	private Vector2 matOffset;

	private void OnEnable()
	{
		// The starting offset is the base; the interpolator value adds on top rather than
		// accumulating.
		matOffset = scrollingMaterial.mainTextureOffset;
	}

	private void Update()
	{		
		// e.g. value 0.5 with scrollMult (2, 0) shifts the offset 1 along U.
		scrollingMaterial.mainTextureOffset = matOffset + (interpolator.Value * scrollMult);
	}

	private void OnDisable()
	{
	}
}
