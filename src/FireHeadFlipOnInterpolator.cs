using UnityEngine;
using System.Collections;

//this is literally the only way to make the heads flip automatically i can think of. 
public class FireHeadFlipOnInterpolator : LogicResponse {
    public enum FlipDirection {
        Random,
        CW,
        CCW
    }

    [SerializeField]
    private float threshold = 0.1f;
    [SerializeField]
    private bool fireAboveThreshold = true;
    [SerializeField]
    private GenericFacingControls headToFlip;
    [SerializeField]
    private FlipDirection flipDirection;
    [SerializeField]
    private Interpolator interpolator;
    [SerializeField]
    private float delayBeforeFlip = 1f;
    [SerializeField]
    private float delayAfterFlip;
    [SerializeField] //look at this face to enable the flip
    private FacingDirection sideAllowingFlip = FacingDirection.Both;
    [SerializeField] //if the head isn't facing the right direction
    private bool ignoreIfFacingWrongWay;
    [SerializeField] //if the head isn't facing the right direction
    private bool destroyIfFacingWrongWay;
    [SerializeField] //animation to play while flipping over
    private Animation animationComp;
    [SerializeField] //animation to play while flipping over
    private AnimationClip beforeFlipAnimClip;
    [SerializeField] //set of animation clips to play while flipping over
    private AnimationClip[] otherBeforeFlipAnimClips;
    [SerializeField] //set of animation clips to play while flipping over, each with its own blend weight and time
    private BlendedAnimation[] blendedBeforeAnims;
    [SerializeField] //animation to play just after flipping over, before re-enabling controls
    private AnimationClip afterFlipAnimClip;
    [SerializeField] //animation to play just after flipping over, before re-enabling controls
    private AnimationClip[] otherAfterFlipAnimClips;
    [SerializeField] //allow the controls after flipping over
    private bool enableControlsWhenFinished = true;
    [SerializeField] //set of components that are formerly dormant, that get enabled after we finish
    private MonoBehaviour[] enableComponentsOnFire;
    [SerializeField] //whether to remove this or something else after we've fired once
    private bool destroyWhenFiredOnce = true;
    [SerializeField] //allow us to clean up unnecessary components after they've done whatever
    private Destroyables destroyType;

    private bool haveFired;
    private bool animating;

    public override void TriggerOn() {
        // Starts a flip without checking haveFired or animating, so calling it during a flip runs
        // a second coroutine alongside the first.
        StartCoroutine(Fire());
    }

    public override void TriggerOff() {
        Reset();
    }

    //listen out on the state of the interpolator
    private void DoInterpolatorUpdate() {
        // After firing, the value must cross back over the threshold before another flip can fire.
        if (haveFired) { //waiting for the reset
            if (ReadyToReset()) {
                Reset();
            }
        } else { //waiting for the fire
            if (ReadyToFire()) {
                StartCoroutine(Fire());
            }
        }
    }

    //see if we're above the threshold - decide direction
    private bool ReadyToFire() {
        if (fireAboveThreshold) {
            // Strict comparisons mean a value exactly at the threshold neither fires nor resets.
            return threshold < interpolator.Value;
        } else {
            return threshold > interpolator.Value;
        }
    }

    //see if we're below the threshold - decide direction
    private bool ReadyToReset() {
        if (fireAboveThreshold) {
            return threshold > interpolator.Value;
        } else {
            return threshold < interpolator.Value;
        }
    }

    private void ReEnableControls(CursorFading cursorFade) {
        EventManager.Push(Events.EvtControlsEnabled.ToString(), null);
        if (cursorFade) {
            cursorFade.WakeFast();
        }
    }

    //do the head flip
    private IEnumerator Fire() {
        //we've fired
        haveFired = true;
        // While animating is set, Update skips polling, so no second flip starts mid-sequence.
        animating = true;

        //see if the head's in the right position to do the flip at all
        bool facingCorrect = ((sideAllowingFlip == FacingDirection.Both) || //we can always flip
            (headToFlip.FacingBackground && sideAllowingFlip == FacingDirection.Back) || //facing background, can flip
            (headToFlip.FacingCamera && sideAllowingFlip == FacingDirection.Front)); //facing camera, can flip

        // When neither option is set, a wrong-facing head still goes on; the facing is checked
        // again after the delay.
        if (!facingCorrect) {
            if (destroyIfFacingWrongWay) {
                DestroyMe();
                yield break;
            } else if (ignoreIfFacingWrongWay) {
                //don't do anything else - leave. this one at least can come back round
                animating = false;
                yield break;
            }
        }

        // Controls stay disabled until the end of the coroutine. A destroy or early exit after
        // this line skips re-enabling them.
        EventManager.Push(Events.EvtControlsDisabled.ToString(), new object[] { true }); //true at the end tells the controls to fade the cursor

        var cursorFade = GameObject.FindObjectOfType<CursorFading>();

        if (cursorFade) {
            cursorFade.RestFast();
        }

        //play any animations we've got
        if (null != beforeFlipAnimClip) {
            // Blend to weight 1 over zero seconds starts the clip at full weight at once.
            animationComp.Blend(beforeFlipAnimClip.name, 1f, 0f);
        }

        foreach (var e in otherBeforeFlipAnimClips) {
            animationComp.Blend(e.name, 1f, 0f);
        }

        foreach (var e in blendedBeforeAnims) {
            e.animComp.Blend(e.animClip.name, e.blendWeight, e.blendTime);
        }

        float delay = 0f;
        if (null == beforeFlipAnimClip) {
            // Clamped so a negative delay acts as zero.
            delay = Mathf.Max(delayBeforeFlip, 0);
        } else {
            // The wait is the longest of the delay and all clip lengths; for example, a 1 s delay
            // with a 2.5 s clip waits 2.5 s.
            delay = Mathf.Max(beforeFlipAnimClip.length, delayBeforeFlip);
        }

        foreach (var e in otherBeforeFlipAnimClips) {
            delay = Mathf.Max(delay, e.length);
        }

        foreach (var e in blendedBeforeAnims) {
            delay = Mathf.Max(delay, e.animClip.length);
        }

        //wait for...
        yield return new WaitForSeconds(delay);

        //check it's still in the right position outside of the delay
        facingCorrect = ((sideAllowingFlip == FacingDirection.Both) ||
            (headToFlip.FacingBackground && sideAllowingFlip == FacingDirection.Back) ||
            (headToFlip.FacingCamera && sideAllowingFlip == FacingDirection.Front));

        // If the head turned during the delay, the flip is skipped but the after-flip steps still
        // run.
        if (facingCorrect == true) {
            switch (flipDirection) {
                case FlipDirection.CW:
                    headToFlip.Flip(true, true);
                    break;
                case FlipDirection.CCW:
                    headToFlip.Flip(false, true);
                    break;
                case FlipDirection.Random:
                    // Random.value is in [0, 1], so each direction has about an even chance.
                    headToFlip.Flip(0.5f > Random.value, true);
                    break;
            }

            //we're now waiting for the head to finish flipping
            while (headToFlip.Flipping) {
                yield return null;
            }
        }

        //play an animation afterwards, if we have one
        if (null == afterFlipAnimClip) {
            // Without an after clip, only delayAfterFlip is waited and the other after clips are
            // not played.
            yield return new WaitForSeconds(delayAfterFlip);
        } else {
            float afterAnimDelay = afterFlipAnimClip.length;

            animationComp.Blend(afterFlipAnimClip.name, 1f, 0f);

            foreach (var e in otherAfterFlipAnimClips) {
                // Waits for the longest of the after clips.
                afterAnimDelay = Mathf.Max(afterAnimDelay, e.length);
                animationComp.Blend(e.name, 1f, 0f);
            }

            yield return new WaitForSeconds(afterAnimDelay);
        }

        //enable any components as necessary
        foreach (var e in enableComponentsOnFire) {
            if (null != e) {
                e.enabled = true;
            }
        }

        if (enableControlsWhenFinished) {
            ReEnableControls(cursorFade);
        }

        if (destroyWhenFiredOnce) {
            // Destroy is deferred to the end of the frame, so animating is still cleared below.
            DestroyMe();
        }
        animating = false;
    }

    private void DestroyMe() {
        switch (destroyType) {
            case Destroyables.Component:
                Destroy(this);
                break;
            case Destroyables.GameObject:
                Destroy(gameObject);
                break;
            case Destroyables.None:
                //skip this and leave the mest alone
                break;
        }

    }

    //reinitialize
    private void Reset() {
        haveFired = false;
    }

    private void Update() {
        //interpolator might not be assigned yet
        if (interpolator && !animating) {
            // A null interpolator disables polling; the flip can then start only through
            // TriggerOn.
            DoInterpolatorUpdate();
        }
    }
}
