/*
 * Cleans up a level when it reaches its end state and again when it may be unloaded, destroying
 * the components and objects listed for each phase. At the end state it can also run an audio
 * sequence. After an optional delay it moves chosen sources to a song mixer group, hands each one
 * off for timed deletion and moves to the song snapshot, then after another delay moves to the
 * total fade snapshot. Awake passes both events to Gnog.Utility.AddSendMessageComponent for this
 * object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;

public class EndOfLevel : MonoBehaviour {

    	//
    	// exposed
    	//

    	[SerializeField]
        private float delayBeforeTransitionToTotalFade = 10.0f;
        
        [SerializeField]
        private float delayBeforeTransitionToSong = 0.0f;
        [SerializeField]
        private float transitionToSongAmx = 0.0f;
        [SerializeField]
        private AudioMixerGroup amxGroupDuringSong;
        [SerializeField]
        private AudioMixerSnapshot amxSnapshotDuringSong;
	    [SerializeField]
	    private float handoffTime = 1.0f;

	    [SerializeField]
        private float transitionToTotalFadeAmx = 0.0f;
        
        [SerializeField]
        private AudioMixerSnapshot amxSnapshotTotalFade;
	
	    [SerializeField]
	    private AudioSource[] srcsToHandoff;

	    //
	    // vars
	    //

	    public Component[] compsDestroyedAtEnd;
	    public GameObject[] objsDestroyedAtEnd;

	    public Component[] compsDestroyedAtUnload;
	    public GameObject[] objsDestroyedAtUnload;

	    bool doingEnding = false;
	    
        //
        // messages
        //

        void MsgLevelReachedEndState ()
        {
            foreach (var c in this.compsDestroyedAtEnd) {
                Destroy (c);
            }
            foreach (var o in this.objsDestroyedAtEnd) {
                Destroy (o);
            }
            
            // The audio sequence runs only if the fade transition time is positive, and only once,
            // because the coroutine sets doingEnding in its first step, which StartCoroutine runs
            // at once.
            if ((0.0f < this.transitionToTotalFadeAmx) && (false == this.doingEnding)) {
                this.StartCoroutine (this.DoEndAudioTransition ());
            }
        }

	    void MsgLevelCanBeDestroyed ()
	    {
		    foreach (var c in this.compsDestroyedAtUnload) {
			    Destroy (c);
		    }
		    foreach (var o in this.objsDestroyedAtUnload) {
			    Destroy (o);
		    }
	    }

	    //
	    // work
	    //

	    IEnumerator DoEndAudioTransition ()
        {
			this.doingEnding = true;

            // Zero or negative delays skip the wait entirely instead of waiting a frame.
            if (0.0f < this.delayBeforeTransitionToSong) {
                yield return new WaitForSeconds (this.delayBeforeTransitionToSong);
            }

		    foreach (var src in this.srcsToHandoff) {
			    src.outputAudioMixerGroup = this.amxGroupDuringSong;
			    var ho = src.gameObject.AddComponent<HandoffThing> ();
			    // -1 means "use the clip's length": a 12 second clip gives 13 seconds before
			    // deletion. Any other value, including 0, is used as given.
			    if (-1.0f == this.handoffTime) {
				    ho.timeBeforeDeletion = src.clip.length + 1.0f;
			    }
			    else {
				    ho.timeBeforeDeletion = this.handoffTime;
			    }
			    ho.Handoff ();
            }
            // AudioMixerSnapshot.TransitionTo blends to the snapshot over the given number of
            // seconds, and 0 switches at once.
            this.amxSnapshotDuringSong.TransitionTo (this.transitionToSongAmx);
            if (0.0f < this.delayBeforeTransitionToTotalFade) {
                yield return new WaitForSeconds (this.delayBeforeTransitionToTotalFade);
            }
            this.amxSnapshotTotalFade.TransitionTo (this.transitionToTotalFadeAmx);
        }

        //
        // Monobehaviour methods
        //

        void Awake ()
        {
            Gnog.Utility.AddSendMessageComponent (this.gameObject, Events.EvtLevelReachedEndState);
	        Gnog.Utility.AddSendMessageComponent (this.gameObject, Events.EvtLevelCanBeDestroyed);
	    }

}
