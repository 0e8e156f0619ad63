using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Copies this object's local transform onto otherObjects, either at once or, with doDelay, object
/// i receiving the pose from about (i+1) * timeDelay ago.
/// </summary>
public class MirrorLocalTransforms : MonoBehaviour
{
	[SerializeField]
	private Transform[]	otherObjects;
	[SerializeField]
	private bool	mirrorPosition = true;
	[SerializeField]
	private bool	mirrorRotation = true;
	[SerializeField]
	private bool	mirrorScale = true;

	[SerializeField]
	private bool	doDelay = false;
	[SerializeField][Range(0.015f, 2f)]
	private float	timeDelay = 0.015f;
	private float startTime;
	
	
	// Enables scheduling a simulated update in the past
	public class SavedState
	{
		public Vector3 pos;
		public Quaternion rot;
		public Vector3 sca;
		public float time;

		public SavedState( Vector3 p, Quaternion q, Vector3 s, float t )
		{
			this.pos = p;
			this.rot = q;
			this.sca = s;
			this.time = t;
		}
	}

	// sequence of mirror transforms to be applied on historical data
	private List<SavedState> bufferStates = new List<SavedState>();

	void ApplyTransform( Transform xfm )
	{
		if( mirrorPosition ) xfm.localPosition = this.transform.localPosition;
		if( mirrorRotation ) xfm.localRotation = this.transform.localRotation;
		if( mirrorScale ) xfm.localScale = this.transform.localScale;
	}

	void ApplyTransform( SavedState s, Transform xfm )
	{
		if( mirrorPosition ) xfm.localPosition = s.pos;
		if( mirrorRotation ) xfm.localRotation = s.rot;
		if( mirrorScale ) xfm.localScale = s.sca;
	}

	void UpdateImmediate()
	{
		foreach( Transform xfm in otherObjects )
			ApplyTransform( xfm );
	}

	/// <summary>
	/// Newest state is inserted at index 0, so ages grow with the index.
	/// </summary>
	void UpdateDelay()
	{
		bufferStates.Insert( 0, new SavedState( transform.localPosition, transform.localRotation, transform.localScale, Time.time ) );

		SavedState stateFirst =	bufferStates[0];
		SavedState stateSecond = bufferStates[0];

		float timeForFirst = Time.time;
		float timeForSecond = Time.time;

		int bufIndex = 1;

		for( int j = 0; j < bufferStates.Count; j++ )
		{
			if( 0 < j )
			{
				stateFirst = bufferStates[j-1];
				stateSecond = bufferStates[j];

				timeForFirst = Time.time - stateFirst.time;
				timeForSecond = Time.time - stateSecond.time;

				// since buffer is filled with newest ones at the front
				// we will increment the iterator until we find a second buffer member older than we want
				// then set state to previous element which will be pretty close to the time we want
				// it'll be off by one frame or whatever Time.deltaTime reps
				while( timeForFirst < bufIndex * timeDelay && timeForSecond > bufIndex * timeDelay )
				{
					ApplyTransform( stateFirst, otherObjects[bufIndex-1] );

					bufIndex++;
					// Once every object has a pose, entries from j onward are older than any
					// target and are dropped to keep the buffer short.
					if( bufIndex > otherObjects.Length )
					{
						// now we've used the data peel it off so it doesn't impact performance
						bufferStates.RemoveRange( j, bufferStates.Count - j );
						break;
					}
				}
			}
		}
	}

	#region MonoBehaviour

	void Start()
	{
		startTime = Time.time;
	}

	void Update()
	{
		if( doDelay )
			UpdateDelay();
		else
			UpdateImmediate();
	}
		
	#endregion MonoBehaviour

}
