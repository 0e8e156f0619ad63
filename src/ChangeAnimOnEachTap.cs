/*
 * Cycles the clip a watched SimpleTap plays through a list, advancing on each tap of that button.
 * When onlyOnTapOn is set, only taps that leave its interpolator at exactly 1 advance it. Start
 * sets the first clip, so the list must not be empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChangeAnimOnEachTap : MonoBehaviour {
	
	#region private vars
	
	[SerializeField] SimpleTap watchedTap;
	int currInd;

	#endregion
	
	#region serialized vars

	[SerializeField] List<AnimationClip> animList = new List<AnimationClip>();
	[SerializeField] bool onlyOnTapOn = true;
	
	#endregion

	#region gnog messages

	void MsgTap(SimpleTap tap) {
		if( tap == watchedTap ) {
			if( !onlyOnTapOn || watchedTap.interpolator.Value == 1f ) {
				// Wraps around: with three clips the index goes 1, 2, 0, 1.
				currInd = (currInd+1)%animList.Count;
				watchedTap.tapButtonClip = animList[currInd];
			}
		}
	}

	#endregion
	
	void Start () {
		watchedTap.tapButtonClip = animList[0];
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtTap);
	}
	

}
