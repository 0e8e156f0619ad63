/*
 * Moves an interpolator toward onValue when the widget's collider is grabbed and back toward zero
 * on release, playing a tagged sound each way. In Start, a widget or interpolator not set in the
 * inspector is taken from this object.
 */
using UnityEngine;

public class WidgetBumpOnOffInterp : MonoBehaviour
{
    [SerializeField]
    private Widget widget;
    [SerializeField]
    private Interpolator interpolator;

    [SerializeField] private string onAudioTag = "Bump on";
    [SerializeField] private string offAudioTag = "Bump off";
    [SerializeField] private float onValue = 0.1f;          // Target of the bump.
    [SerializeField] private float onLerp = 0.1f;           // Lerp going to the bump target.
    [SerializeField] private float offLerp = 0.1f;          // Lerp returning to off.

    /// <summary>
    /// Records that a grab reached Bump, so a release only unbumps after a matching grab.
    /// </summary>
    private bool bumped = false;

    void MsgGrabbedWidget(GameObject obj)
    {
        if (obj == this.widget.colliderObject)
        {
            this.Bump();
        }
    }

    void MsgReleasedWidget()
    {
        if (this.bumped)
        {
            this.Unbump();
        }
    }

    /// <summary>
    /// Each move is a low-pass toward its target at its own rate: onLerp on the way up and offLerp
    /// on the way back.
    /// </summary>
    void Bump()
    {
        this.bumped = true;
        this.interpolator.GoTo(new SmoothingData(this.onValue, this.onLerp, 0f), Smoothing.LowPass);
        this.gameObject.SendMessage("MsgPlayOneSound", this.onAudioTag, SendMessageOptions.DontRequireReceiver);
    }

    void Unbump()
    {
        this.bumped = false;
        this.interpolator.GoTo(new SmoothingData(Mathf.Max(0, 0f), this.offLerp, 0f), Smoothing.LowPass);
        this.gameObject.SendMessage("MsgPlayOneSound", this.offAudioTag, SendMessageOptions.DontRequireReceiver);
    }

    void Start()
    {
        if (null == this.widget)
        {
            this.widget = Gnog.Utility.GetComponentOnSelf<Widget>(this, true);
        }
        if (null == this.interpolator)
        {
            this.interpolator = Gnog.Utility.GetComponentOnSelf<Interpolator>(this, true);
        }
    }
}
