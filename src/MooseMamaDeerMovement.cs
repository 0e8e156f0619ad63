/*
 * Gates a chain of segments so that each later segment unlocks only while the one before it has
 * its interpolator near 1, plus an optional second interpolator near a target. Start unlocks
 * segment 0 and locks the rest. After that, Update re-checks each neighbouring pair every frame
 * and toggles the next segment's lock and widget collider. EvaluateRange and its helpers blend
 * clips when an unlocked neighbour sits at the shared end.
 */
using System.Collections.Generic;
using UnityEngine;

public class MooseMamaDeerMovement : MonoBehaviour
{
	[SerializeField]
	private Animation mamaAnimComp;
	[SerializeField]
	private List<MamaSegment> mamaSegments = new List<MamaSegment>();	// ordered array -- index == order in the chain

	/// <summary>
	/// Parallel to mamaSegments by index; true means the segment is locked and its widget collider
	/// disabled.
	/// </summary>
	private bool[] lockedSegments;

	#region Private

	private void EvaluateRange( int segNum )
	{
		MamaSegment segment = this.mamaSegments[ segNum ];
		bool inRange = false;

		// In range means the unlocked previous segment is near its end (1) or the unlocked next
		// segment is near its start (0). For example, a margin of 0.05 with the previous Value at
		// 0.97 gives 0.03, so the segment is in range.
		if( 0 < segNum && !this.lockedSegments[segNum-1] )
		{
			MamaSegment prev = this.mamaSegments[ segNum-1 ];
			inRange |= prev.segmentEndMargin > Mathf.Abs(1f - prev.segmentInterpolator.Value);
		}
		if( this.mamaSegments.Count-1 > segNum && !this.lockedSegments[segNum+1] )
		{
			MamaSegment next = this.mamaSegments[ segNum+1 ];
			inRange |= next.segmentEndMargin > Mathf.Abs(0f - next.segmentInterpolator.Value);
		}

		// Clips fire only when the result changes; prevWasInRange starts false, so the first
		// in-range result counts as entering.
		if( segment.prevWasInRange != inRange )
		{
			if( inRange ) EnterRange( segNum );
			else LeaveRange( segNum );
		}
		segment.prevWasInRange = inRange;
	}

	private void EnterRange( int segNum )
	{
		MamaSegment segment = this.mamaSegments[ segNum ];
		foreach( AnimCompAndClip acc in segment.deerInRangeAnims )
		{
			float weight = acc.targetWeight;
			// A targetWeight of 0 is treated as full weight 1, so these lists cannot blend a clip
			// down to zero.
			if( weight == 0f ) weight = 1f;
			acc.animationComp.Blend( acc.animationClip.name, weight, acc.fadeLength );
		}
	}
	private void LeaveRange( int segNum )
	{
		MamaSegment segment = this.mamaSegments[ segNum ];
		foreach( AnimCompAndClip acc in segment.deerLeaveRangeAnims )
		{
			float weight = acc.targetWeight;
			if( weight == 0f ) weight = 1f;
			acc.animationComp.Blend( acc.animationClip.name, weight, acc.fadeLength );
		}
	}

	private void EvaluateConditional( int segNum )
	{
	}

	private void ConditionalBecomesTrue( int segNum )
	{
	}
	private void ConditionalBecomesFalse( int segNum )
	{
	}

	private void UnlockSegment( int segNum )
	{
print( "Unlocking segment " + segNum );

		MamaSegment segment = this.mamaSegments[ segNum ];
		// segmentWidget is optional; without one, only the lock flag changes.
		if( null != segment.segmentWidget )
		{
			segment.segmentWidget.colliderObject.GetComponent<Collider>().enabled = true;
		}
		this.lockedSegments[ segNum ] = false;
	}
	private void LockSegment( int segNum )
	{
print( "Locking segment " + segNum );

		MamaSegment segment = this.mamaSegments[ segNum ];
		if( null != segment.segmentWidget )
		{
			segment.segmentWidget.colliderObject.GetComponent<Collider>().enabled = false;
		}
		this.lockedSegments[ segNum ] = true;
	}
	#endregion Private


	#region Monobehaviour
	void Start ()
	{
		this.lockedSegments = new bool[ this.mamaSegments.Count ];
		UnlockSegment( 0 );
		for( int i=1; i < this.lockedSegments.Length; ++i )
		{
			LockSegment( i );
		}
	}
	
	void Update ()
	{
		// Stops one short of the end because iteration i decides the lock of segment i+1.
		for( int i=0; i < this.mamaSegments.Count-1; ++i )
		{
			MamaSegment seg = this.mamaSegments[i];
			// With no interpolator, segment i+1 keeps the locked state that Start gave it.
			if( null == seg.segmentInterpolator ) continue;

			LockInterps prev = seg.unlockPrev;
			LockInterps next = seg.unlockNext;
			bool nextWasLocked = this.lockedSegments[i+1];
			// Locked while farther than segmentEndMargin from 1: with a margin of 0.05, Value 0.9
			// gives 0.1 and locks, while Value 0.97 gives 0.03 and unlocks.
			bool shouldBeLocked = seg.segmentEndMargin < Mathf.Abs( 1.0f - seg.segmentInterpolator.Value );
			if( null != next.interp )
			{
				// A non-null unlockNext interpolator adds a second condition: it must also be
				// within targetMargin of targetValue.
				shouldBeLocked |= next.targetMargin < Mathf.Abs( next.interp.Value - next.targetValue );
			}

			if( nextWasLocked  != shouldBeLocked )
			{
				// Transitioned!
				if( shouldBeLocked )
				{
					LockSegment( i+1 );
				}
				else
				{
					string msg = "Unlocking " + (i+1) + ", diff to end is " + Mathf.Abs( 1.0f - seg.segmentInterpolator.Value );
					if( null != next.interp )
						msg += ", next margin is " + next.targetMargin + ", next diff is " + Mathf.Abs( next.interp.Value - next.targetValue );
					msg += ". next was locked " + nextWasLocked + ", next should be locked " + shouldBeLocked;
print( msg );
					UnlockSegment( i+1 );
				}
			}
		}
	}

	[System.Serializable]
	public class MamaSegment
	{
		public Widget	segmentWidget;
		public Interpolator	segmentInterpolator;
		public LockInterps unlockPrev;
		public LockInterps unlockNext;
		/// <summary>
		/// How close to 1 segmentInterpolator must be before the next segment unlocks;
		/// EvaluateRange also uses it as the neighbour's in-range distance.
		/// </summary>
		public float segmentEndMargin = 0.05f;

		public List< AnimCompAndClip > deerInRangeAnims = new List< AnimCompAndClip >();
		public List< AnimCompAndClip > deerLeaveRangeAnims = new List< AnimCompAndClip >();

		/// <summary>
		/// Runtime-only edge-detection state for EvaluateRange, kept out of serialization.
		/// </summary>
		[System.NonSerialized]
		public bool				prevWasInRange;
	}

	/// <summary>
	/// Update reads interp, targetValue and targetMargin from unlockNext; a null interp drops the
	/// extra condition.
	/// </summary>
	[System.Serializable]
	public class LockInterps
	{
		public Interpolator	interp;
		public float		targetValue;
		public float		targetMargin;
		public List<AnimCompAndClip> unlockAnims = new List<AnimCompAndClip>();
		public List<AnimCompAndClip> lockAnims = new List<AnimCompAndClip>();
	}
	#endregion Monobehaviour
}
