/*
 * Requires the SimpleTapOnOff entries to be switched on in array order, and lights the matching
 * result Interpolator for each step. Each Update, CheckPrevious compares every Tapped flag with
 * last frame's snapshot and acts on the lowest changed index only. Switching on the next entry
 * advances lastTapped, and switching off the latest entry steps back. Anything else calls Fail,
 * which calls Tap on each still-tapped entry and sends all interpolators to 0.
 */
using UnityEngine;

public class SimpleTapOnOffSequence : MonoBehaviour {
	public SimpleTapOnOff[] tapSequence;
	public Interpolator[] resultInterpolators;

	public bool destroyWhenSequenceComplete = true;

	int lastTapped = -1;
	bool[] previousTapped;

	void CheckPrevious() {		
		bool[] newTapped = new bool[tapSequence.Length];
		int tappedIndex = -1;
		for( int i = 0; i < tapSequence.Length; i++ ) {
			newTapped[i] = tapSequence[i].Tapped;
			// Only the first change is handled. Later changes in the same frame still go into the
			// new snapshot, so they are not seen again.
			if(	tappedIndex == -1 && tapSequence[i].Tapped != previousTapped[i] ) {
				tappedIndex = i;
			}
		}

		previousTapped = newTapped;

		if( -1 != tappedIndex ) {
			if( tapSequence[tappedIndex].Tapped ) {
				if( -1 == lastTapped  && 0 == tappedIndex ) {
					lastTapped = 0;
					resultInterpolators[lastTapped].GoTo( new SmoothingData( 1, 1, 0 ), Smoothing.LowPass );
				} else if( tappedIndex-lastTapped == 1 ) {
					lastTapped = tappedIndex;
					resultInterpolators[lastTapped].GoTo( new SmoothingData( 1, 1, 0 ), Smoothing.LowPass );
					
					if( tapSequence.Length -1 == lastTapped ) {
						Succeed();
					}
				}
				else {
					Fail();
				}
			} else {
				if( lastTapped == tappedIndex ) {
					resultInterpolators[tappedIndex].GoTo( new SmoothingData( 0, 1, 0 ), Smoothing.LowPass );
					if( 0 == lastTapped ) {
						lastTapped = -1;
					} else {
						lastTapped--;
					}
				} else {
					Fail();
				}
			}
		}

	}

	void Fail() {
		print( "Fail " + Time.time );
		lastTapped = -1;
		for( int i = 0; i < resultInterpolators.Length; i++ ) {
			if( tapSequence[i].Tapped ) {
				tapSequence[i].Tap();
			}
			resultInterpolators[i].GoTo( new SmoothingData( 0, 1, 0 ), Smoothing.LowPass );
			previousTapped[i] = false;
		}
	}

	void Succeed() {
		print( "Succeed " + Time.time );

		if( destroyWhenSequenceComplete ) {
			Destroy( this );
		}
	}

	// Use this for initialization
	void Start () {
		if( tapSequence.Length != resultInterpolators.Length ) {
			Debug.LogError( "Tap sequence and result interpolators must be of the same length!" );
			enabled = false;
			Destroy( this );
			return;
		}

		previousTapped = new bool[tapSequence.Length];
		for( int i = 0; i < previousTapped.Length; i++ ) {
			previousTapped[i] = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		CheckPrevious();
	}
}
