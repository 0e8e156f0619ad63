/*
 * On Start, removes one GlobalFog found in the scene, if any, then removes itself.
 */
using UnityEngine;
using System;

public class Ps4GlobalFog : MonoBehaviour
{
	void Start()
	{
		GlobalFog gf = UnityEngine.Object.FindObjectOfType<GlobalFog>();
		if( null != gf )
		{
			Destroy( gf );
			Destroy( this );
		}
		Destroy( this );
	}
}
