/*
 * On Start, calls Swap only when enabled on a mobile platform, then removes itself either way.
 */
using UnityEngine;

public class MobileSwapMaterials : MonoBehaviour
{

	[SerializeField]
	Material normalMaterial;
	[SerializeField]
	Material specialMaterial;

	Renderer render;

	void Swap()
	{
	}
	// Use this for initialization
	void Start ()
	{
		if (this.enabled)
		{
			if (Gnog.Utility.IsMobile())
			{
				Swap();
			}
		}
		Destroy(this);
	}
}
