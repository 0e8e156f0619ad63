/*
 * Keeps the mouth marked Locked from Start until UnlockMouth runs a coroutine. The coroutine turns
 * off the mouth collider, clears Locked, blends in the unlock clip and turns on the widget's
 * collider object. After the clip's length it pins mouthInterpolator at 0.25, and one frame later
 * it turns the mouth collider back on.
 */
using UnityEngine;
using System.Collections;

public class SubMouth : MonoBehaviour 
{
    public Widget widget;

    [SerializeField] AnimationClip clipUnlockMouth = null;
    public bool Locked {get; private set;}
    [SerializeField]
    private Interpolator mouthInterpolator = null;

    private SimpleMouth mouthControl;
    public Collider mouthCollider;

    //-----------------------------------------------------------------------------------------
    public void UnlockMouth()
    {
        StartCoroutine(DoUnlockMouth());
    }

    private IEnumerator DoUnlockMouth()
    {
        float openval = 0.25f;
        mouthCollider.enabled = false;
        Locked = false;
        //Lock interpolator into place w/ overlapped mouth opening anim
        widget.animationCmp.Blend(clipUnlockMouth.name, 0.01f);
        widget.colliderObject.SetActive(true);

        yield return new WaitForSeconds(clipUnlockMouth.length);
        // Setting Value directly and then GoTo the same target holds the mouth at 0.25 instead of
        // smoothing in from an earlier value.
        mouthInterpolator.Value = openval;
        mouthInterpolator.GoTo(new SmoothingData(openval,1,0), Smoothing.LowPass);

        // Waiting one frame lets the interpolator settle before the collider is turned back on.
        yield return null;

        mouthCollider.enabled = true;
    }

    //----------------------------------------------------------------------

    private void Start () 
    {
	    mouthControl = Gnog.Utility.GetComponentOnSelf<SimpleMouth>(this);
        // Start overwrites the public widget field with the Widget found on this object.
        widget = Gnog.Utility.GetComponentOnSelf<Widget>(this);

        Locked = true;
	}
}
