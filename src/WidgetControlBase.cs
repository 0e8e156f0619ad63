/*
 * Shared base for widget controls. It holds the widget, an optional clip and the interpolator.
 * ConnectToIca adds an InterpolatorControlledAnimation on the widget's animation object, linking
 * the clip to this interpolator. Subclasses report through ConnectsToIca whether they use that
 * link.
 */
using UnityEngine;

public abstract class WidgetControlBase : MonoBehaviour
{
    public Widget widget;
    public AnimationClip animClip;
    public Interpolator interpolator;
    [System.NonSerialized]
    public InterpolatorControlledAnimation ica;

    public void ConnectToIca(AnimationClip clip = null)
    {
        // bail out if there's no animation at all.
        if (null == clip && null == animClip) return;

        // use the function parameter if available, animClip if it's not.
        var selectedClip = (null == clip) ? animClip : clip;

        // ensure only one ICA component per ControlBase per AnimationClip.
        var icas = widget.animationCmp.gameObject.GetComponents<InterpolatorControlledAnimation>();
        foreach (var ica in icas)
        {
            // A match needs both the interpolator and the clip, so the same interpolator with a
            // different clip gets its own component.
            if (ica.interpolator == interpolator && ica.animClip == selectedClip)
            {
                return;
            }
        }

        // The loop variable hides the ica field, so the field is only set here, on a new
        // component. After an early return it keeps its earlier value.
        ica = widget.animationCmp.gameObject.AddComponent<InterpolatorControlledAnimation>();
        ica.animClip = selectedClip;
        ica.interpolator = interpolator;
    }

    public abstract bool ConnectsToIca();
}
