/*
 * Base for components that act on the Widget on their own object. GetWidget fills widget from
 * this object and removes the component when there is none.
 */
using UnityEngine;

public abstract class ActorBase : MonoBehaviour
{
    public Widget widget;

    protected void GetWidget()
    {
        if (null == widget)
        {
            widget = Gnog.Utility.GetComponentOnSelf<Widget>(this);
        }
    }
}
