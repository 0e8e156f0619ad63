/*
 * Destroys its own component as soon as Awake runs, leaving the GameObject in place.
 */
using UnityEngine;
using States;
using Sub.Gnog;

public class AndroidMeta : MonoBehaviour
{
	public bool isOculusGoBuild = false;

	[SerializeField]
	private int targetFrameRate = 60;

	public int aaMobile = 4;
	public int aaOculus = 4;

	void Awake()
	{
		Destroy( this );
	}
}
