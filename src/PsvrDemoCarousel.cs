/*
 * Runs a carousel of heads, where a coroutine spawns one every two seconds under its own root,
 * driven upward and spun by PsvrDemoCarouselHead. Update destroys roots once they climb above a
 * world height of 5. Each head copies the public speed and flip fields at its own Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PsvrDemoCarousel : MonoBehaviour
{
	public float rotSpeed = 1f;
	public float riseSpeed = 0.1f;
	public float minFlipTime = 2f;
	public float maxFlipTime = 5f;
	public float flipLerp = 0.1f;

	public List<GameObject> headBucket = new List<GameObject>();

	List<GameObject> activeHeads = new List<GameObject>();
	List<GameObject> destroyedHeads = new List<GameObject>();

	void SpawnNewHead()
	{
		GameObject go = new GameObject( "HeadRoot" );
		// The head sits 3 units forward of its root, so the root's 45-degree turns (0 to 315,
		// since the integer Range max is exclusive) place it on a circle of radius 3.
		GameObject headSpawner = Object.Instantiate( headBucket[ Random.Range(0, headBucket.Count) ], 3f*Vector3.forward, Quaternion.identity );
		headSpawner.transform.SetParent( go.transform );
		headSpawner.SetActive( true );

		go.transform.Rotate( 0f, (Random.Range(0, 8) * 45f), 0f );
		go.transform.position = 5f*Vector3.down;
		go.transform.SetParent( this.transform );
		go.AddComponent<PsvrDemoCarouselHead>();
		activeHeads.Add( go );
	}
	IEnumerator	Start()
	{
		float rate = 2f;
		while( true )
		{
			yield return new WaitForSeconds(rate);
			SpawnNewHead();
		}
	}

	void Update ()
	{
		// Removal goes through a second list because activeHeads cannot be changed while it is
		// being enumerated.
		this.destroyedHeads.Clear();
		foreach( GameObject h in this.activeHeads )
			if( 5f < h.transform.position.y )
				this.destroyedHeads.Add( h );

		if( 0 < this.destroyedHeads.Count )
			foreach( GameObject d in this.destroyedHeads )
			{
				this.activeHeads.Remove( d );
				Object.Destroy( d );
			}
	}
}
