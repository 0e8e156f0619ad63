/*
 * Drives a bump interpolator when the sibling Widget's collider is grabbed and released. A grab
 * moves it toward 1 with a low-pass and plays the on sound; a release, after an optional delay,
 * moves it back toward 0 and plays the off sound. Awake removes the component if the Widget has no
 * animation and creates an interpolator if none is assigned, and Start connects that interpolator
 * to the widget through bumpClip.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class WidgetBump : MonoBehaviour
{
    [SerializeField] bool destroyInterpOnDeath = true;
    [SerializeField] string onAudioTag = "bump on";
    [SerializeField] string offAudioTag = "bump off";

    // Configuration.
    public AnimationClip bumpClip;
    public Interpolator bumpInterpolator;
    [SerializeField] private float delayBeforeBumpOff;
    [SerializeField] private bool destroyOnBump;

    public float bumpLerp = 0.1f;
    Widget widget;
    bool grabbed = false;

    /// <summary>
    /// Only grabs of this widget's collider react, and stopping coroutines cancels any pending
    /// delayed release. With destroyOnBump the component removes itself after the first bump,
    /// leaving the interpolator heading to 1.
    /// </summary>
    void MsgGrabbedWidget(GameObject obj)
    {
        if (this.enabled)
        {
            if (obj == this.widget.colliderObject)
            {
                this.StopAllCoroutines();
                this.grabbed = true;
                this.bumpInterpolator.GoTo(new SmoothingData(1f, this.bumpLerp, 0f), Smoothing.LowPass);
                this.gameObject.SendMessage("MsgPlayOneSound", this.onAudioTag, SendMessageOptions.DontRequireReceiver);

                if (this.destroyOnBump)
                {
                    Destroy(this);
                }
            }
        }
    }

    /// <summary>
    /// Ignored unless a grab was seen; the message carries no object, so any release after a grab
    /// starts the return.
    /// </summary>
    void MsgReleasedWidget()
    {
        if (this.enabled)
        {
            if (this.grabbed)
            {
                this.StartCoroutine(this.Release());
            }
        }
    }

    IEnumerator Release()
    {
        if (0 < this.delayBeforeBumpOff)
        {
            yield return new WaitForSeconds(this.delayBeforeBumpOff);
        }
        this.grabbed = false;
        this.bumpInterpolator.GoTo(new SmoothingData(0f, this.bumpLerp, 0f), Smoothing.LowPass);
        this.gameObject.SendMessage("MsgPlayOneSound", this.offAudioTag, SendMessageOptions.DontRequireReceiver);
    }

    void Awake()
    {
        if (null == this.widget)
        {
            this.widget = Gnog.Utility.GetComponentOnSelf<Widget>(this, true);
        }
        if (null == this.widget.animationCmp)
        {
            Destroy(this);
            return;
        }
        Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtGrabbedWidget);
        Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtReleasedWidget);

        if (null == this.bumpInterpolator)
        {
            this.bumpInterpolator = this.gameObject.AddComponent<Interpolator>();
            this.bumpInterpolator.description = "Bump interpolator";
        }
    }

    void Start()
    {
        if (this.bumpClip)
        {
            Gnog.Utility.ConnectWidgetToIca(this.widget, this.bumpInterpolator, this.bumpClip);
        }
    }

    /// <summary>
    /// The interpolator is kept when destroyOnBump is set, so the bumped state outlasts this
    /// component.
    /// </summary>
    void OnDestroy()
    {
        if (false == this.destroyOnBump)
        {
            if (this.destroyInterpOnDeath)
            {
                Destroy(this.bumpInterpolator);
            }
        }
    }
}
