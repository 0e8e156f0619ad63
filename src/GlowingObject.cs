/*
 * At Awake, collects the child mesh renderers whose shared material has a _Color property, then
 * sets that colour's alpha to glowAmount every frame. Because sharedMaterial is written, every
 * object using the same material changes too.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GlowingObject : MonoBehaviour 
{   
    [Range(0.0f, 1.0f)]
    public float glowAmount = 0.0f;

	private List<MeshRenderer> renderlist = new List<MeshRenderer>();

	void Awake () 
    {
		MeshRenderer[] rList = gameObject.GetComponentsInChildren<MeshRenderer> ();
		foreach (MeshRenderer r in rList) 
        {
			if (r.sharedMaterial.HasProperty("_Color"))
				renderlist.Add (r);
		}
	}

	void Update () 
    {
		foreach (MeshRenderer r in renderlist) 
        {
			Color newColor = r.sharedMaterial.color;
			newColor.a = glowAmount;
			r.sharedMaterial.color = newColor;
		}
	}
}
