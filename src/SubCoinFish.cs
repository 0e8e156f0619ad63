/*
 * Turns a stick gesture on the grabbed fish into pumps. Pulling the stick down pumps and pushing
 * it up releases, steering the interpolator to 1 or 0. The first pump plays a sound and blends in
 * the done-loop clip. It also unlocks the fish by enabling the coin mouth collider.
 */
using UnityEngine;
using InControl;
using Gnog;

public class SubCoinFish : MonoBehaviour
{

    [SerializeField]
    Interpolator interpolator;
    [SerializeField]
    Animation animComp;
    [SerializeField]
    AnimationClip animClip, doneLoopClip;
    [SerializeField]
    Collider coinMouthCollider;

    [SerializeField]
    float animLerp = 0.1f;

    /// <summary>
    /// Starts locked with the mouth collider off; Unlock runs on the first pump only.
    /// </summary>
    bool locked = true;
    Widget widget;
    /// <summary>
    /// playing is never cleared, so the sound and clip blend happen on the first pump only.
    /// </summary>
    bool playing, grabbed, pumped;

    [SerializeField]
    string playAnimTag = "big anim sound";

    void MsgGrabbedWidget(GameObject obj)
    {
        // Only a grab on this fish's own widget collider counts.
        if (obj == widget.colliderObject)
        {
            grabbed = true;
        }
    }

    void MsgReleasedWidget()
    {
        if (grabbed)
        {
            grabbed = false;

        }
    }

    void Pump()
    {
        pumped = true;
        interpolator.GoTo(new SmoothingData(1f, animLerp), Smoothing.LowPass);
        if (!playing)
        {
            playing = true;
            gameObject.SendMessage("MsgPlayOneSound", playAnimTag, SendMessageOptions.DontRequireReceiver);
            animComp.Blend(doneLoopClip.name, 1f, 0.01f);

        }
        if (locked)
        {
            Unlock();
        }
    }

    void Unpump()
    {
        pumped = false;
        
        interpolator.GoTo(new SmoothingData(0f, animLerp), Smoothing.LowPass);
    }

    void Unlock()
    {
        locked = false;
        coinMouthCollider.enabled = true;
    }

    void Awake()
    {
        coinMouthCollider.enabled = false;
        widget = Utility.GetComponentOnSelf<Widget>(this, true);
        Utility.ConnectWidgetToIca(gameObject.GetComponent<Widget>(), interpolator, animClip);

        Utility.AddSendMessageComponent(gameObject, Events.EvtHoverWidget);
        Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
        Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
    }

    void Update()
    {
        if (grabbed)
        {
            float yInput = InputManager.ActiveDevice.LeftStickY.Value;
            if (pumped)
            {
                // The ±0.5 thresholds leave a dead band. At -0.7 it pumps, back at 0 it stays
                // pumped, and only above 0.5 does it unpump.
                if (0.5f < yInput)
                {
                    Unpump();
                }

            }
            else
            {
                if (-0.5f > yInput)
                {
                    Pump();
                }


            }

        }
    }


}
