/*
 * Watches five branch taps. On the frame a tap's interpolator first reaches 1, it runs an eat
 * routine if that branch's worm interpolator is exactly 1 and the worm is uneaten, and a miss
 * routine otherwise. The miss routine suspends the branch's enable components and worm idle until
 * the fail clip stops, then resets the tap and restores them. The eat routine marks the branch
 * eaten for good and destroys its animation components. Both routines wait one frame first.
 */
using UnityEngine;
using System.Collections;

public class LogBirdWormController : MonoBehaviour {
	[System.Serializable]
	public class BranchAndWorm
	{
		public GameObject branch;
		public FireAnimationOnInterpolator fireFailAnimComp;
		public FireAnimationOnInterpolator fireSuccessAnimComp; // no longer interpolator-controlled, but whatever
		public IdleAnimation wormIdle;
		public AnimationClip wormIdleAnim;
		public Interpolator wormIsOut;
		public AnimationClip animFail;
		public AnimationClip animSuccess;
	}
	
	[SerializeField]
	Animation animComp;
	[SerializeField]
	BranchAndWorm[] branchesAndWorms;
	
	/// <summary>
	/// Indexed the same as branchesAndWorms, filled in Start from each branch's TapOneShot.
	/// </summary>
	TapOneShot[] taps;
	
	bool[] prevWasTapped;
	bool[] branchWormHasBeenEaten;
	
	void CheckForNewTap()
	{
		for(int i=0; i<taps.Length; i++)
		{
			if ( !prevWasTapped[i] )
			{
				if (taps[i].interpolator.Value == 1.0f)
				{
					if ( branchWormHasBeenEaten[i] || branchesAndWorms[i].wormIsOut.Value != 1.0f )
					{
						StartCoroutine(MissMealAtBranch(i));
					}
					else
					{
						StartCoroutine(EatAtBranch(i));
					}
					
					// Only the first newly tapped branch in index order is handled this frame.
					break; // while theoretically you could drag two fingers across both branches in a row, I think it's cool if that doesn't even take effect
				}
			}
		}
		
		// Runs after the check for every branch, so a tap held at 1 fires once. A tap passed over
		// by the break is also marked here and will not fire later while held.
		for(int i=0; i<prevWasTapped.Length; i++)
		{
			prevWasTapped[i] = (1.0f == taps[i].interpolator.Value);
		}
	}
	
	IEnumerator MissMealAtBranch(int ind)
	{
		yield return null;
		
		if ( branchWormHasBeenEaten[ind] ) { yield break; } // it can theoretically happen if you eat a branch and tap the dead branch at the same time
		
		EnableComponentOnInterpolator[] disableInters = branchesAndWorms[ind].fireFailAnimComp.gameObject.GetComponents<EnableComponentOnInterpolator>();
		foreach(EnableComponentOnInterpolator eozi in disableInters) { eozi.enabled = false; }
		
		if ( branchesAndWorms[ind].wormIdle )
		{
			branchesAndWorms[ind].wormIdle.enabled = false; // turn off, complete motion, cool
		}
		
		string animName = branchesAndWorms[ind].animFail.name;
		// Polls each frame until the fail clip stops; if it is not playing, this passes at once.
		while ( animComp.IsPlaying(animName) )
		{
			yield return null;
		}
		
		// Sent by SendMessage with DontRequireReceiver, so nothing fails when no component handles
		// MsgReset.
		taps[ind].SendMessage("MsgReset", null, SendMessageOptions.DontRequireReceiver);
		
		EnableComponentOnInterpolator[] enableInters = branchesAndWorms[ind].fireFailAnimComp.gameObject.GetComponents<EnableComponentOnInterpolator>();
		foreach(EnableComponentOnInterpolator eozi in enableInters) { eozi.enabled = true; }
		if ( branchesAndWorms[ind].wormIdle ) { branchesAndWorms[ind].wormIdle.enabled = true; }
	}
	
	IEnumerator EatAtBranch(int ind)
	{
		yield return null;
		
		// Set after the one-frame wait; from then on, taps on this branch go to MissMealAtBranch.
		branchWormHasBeenEaten[ind] = true;
		
		// Destroy active animation components
		EnableComponentOnInterpolator[] comps = branchesAndWorms[ind].fireFailAnimComp.GetComponents<EnableComponentOnInterpolator>();
		// Unlike the miss path, these components are destroyed, so later misses on this branch
		// find none to toggle.
		foreach(EnableComponentOnInterpolator eozi in comps) { Destroy(eozi); }
		
		branchesAndWorms[ind].fireFailAnimComp.enabled = false;
		
		// Turn off worm idle animation
		branchesAndWorms[ind].wormIdle.enabled = false;
		
		animComp.Stop(branchesAndWorms[ind].wormIdleAnim.name);
		Destroy(branchesAndWorms[ind].wormIdle);
		
		// Wait for the success animation to finish
		string animName = branchesAndWorms[ind].animSuccess.name;
		while ( animComp.IsPlaying(animName) )
		{
			yield return null;
		}
		
		// The fail and success firing components are removed only once the success clip has
		// stopped.
		Destroy(branchesAndWorms[ind].fireFailAnimComp);
		
		Destroy(branchesAndWorms[ind].fireSuccessAnimComp);
		
		taps[ind].SendMessage("MsgReset", null, SendMessageOptions.DontRequireReceiver);
		
		yield return null;
	}
	
	void Start () {
		
		// Sized at five, so branchesAndWorms needs at least five entries, or filling taps below
		// throws.
		prevWasTapped = new bool[5];
		branchWormHasBeenEaten = new bool[5];
		for(int i=0; i<prevWasTapped.Length; i++)
		{
			prevWasTapped[i] = false;
			branchWormHasBeenEaten[i] = false;
		}
		
		taps = new TapOneShot[5];
		for(int i=0; i<taps.Length; i++)
		{
			taps[i] = branchesAndWorms[i].branch.GetComponent<TapOneShot>();
		}
	}
	
	void Update () {
		
		CheckForNewTap();
	}
}
