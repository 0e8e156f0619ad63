/*
 * Writes offset to a material's _MainTex texture offset every frame, in edit mode too, and takes
 * the renderer's material when none is assigned. With resetBeforeAfter set, the offset starts at
 * zero and is written back to zero on disable.
 */
using UnityEngine;

[ExecuteInEditMode]
public class OffsetUVs : MonoBehaviour
{
    public Material mat;
    public Vector2 offset;
	[SerializeField]
	private bool resetBeforeAfter = true;

	void CheckNullMaterial()
	{
		if (null == mat) 
		{
			Renderer rend = this.gameObject.GetComponent<Renderer>();
			if (rend)
			{
				// In play mode .material gives a per-renderer instance, while sharedMaterial in
				// the editor avoids creating instances.
				mat = Application.isPlaying ? rend.material : rend.sharedMaterial;
			}
		}
	}

	
	void Awake ()
	{
		if( resetBeforeAfter )
			offset = new Vector2(0,0);

		CheckNullMaterial();
	}
	void Start ()
	{
       if (Application.isPlaying)
       {
           var r = this.gameObject.GetComponent<Renderer>();
           if (r)
           {
               if (r.sharedMaterial != this.mat)
               {
                   this.mat = r.sharedMaterial;
               }
           }
       }
   }

	void Update ()
	{
		mat.SetTextureOffset("_MainTex", offset);
	}

	void OnDisable()
	{
		if( resetBeforeAfter )
			mat.SetTextureOffset("_MainTex", Vector2.zero);
	}
}
