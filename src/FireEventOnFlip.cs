/*
 * Pushes a configured event through EventManager when a watched head starts a flip or arrives at
 * its face or back. Awake finds the head, falling back to a GenericFacingControls on the same
 * object, and destroys this component if there is none or the head lacks the "Gnog" tag. Start
 * subscribes only to the flip events the chosen flipType needs. Those events arrive as the Msg
 * handlers, which ignore other senders and call FireEvent when the type matches.
 */
using UnityEngine;

//sends out an event when it detects you've had a head flip
public class FireEventOnFlip : MonoBehaviour {
    /// <summary>
    /// Start types fire as a flip begins, filtered by which side was showing. Stop types fire when
    /// the head lands on its face, its back, or either.
    /// </summary>
    public enum FlipType {
        StartFromFace,
        StartFromBack,
        StartFromBoth,
        StopAtFace,
        StopAtBack,
        StopAtBoth
    }
    public GenericFacingControls watchedHead;
    public FlipType flipType;
    public Events eventType;
    public string eventArg;
    [SerializeField] //whether to kill itself after firing
    private bool doOnce;

    /// <summary>
    /// Stop types have no case here, so they never fire on a flip start. StartFromBoth fires
    /// whichever side the flip left.
    /// </summary>
    private void MsgGnogStartFlip(FlipFacingInfo info) {
        if (info.sender == watchedHead) {
            switch (flipType) {
                case FlipType.StartFromFace:
                    if (info.wasOnFront) {
                        FireEvent();
                    }
                    break;
                case FlipType.StartFromBack:
                    if (!info.wasOnFront) {
                        FireEvent();
                    }
                    break;
                case FlipType.StartFromBoth:
                    FireEvent();
                    break;
            }
        }
    }
    /// <summary>
    /// Only StopAtBack and StopAtBoth respond, so a StopAtFace listener ignores back arrivals even
    /// if it is subscribed.
    /// </summary>
    private void MsgGnogArrivesBack(GenericFacingControls sender) {
        if (sender == watchedHead) {
            switch (flipType) {
                case FlipType.StopAtBack:
                case FlipType.StopAtBoth:
                    FireEvent();
                    break;
            }
        }
    }
    private void MsgGnogArrivesFace(GenericFacingControls sender) {
        if (sender == watchedHead) {
            switch (flipType) {
                case FlipType.StopAtFace:
                case FlipType.StopAtBoth:
                    FireEvent();
                    break;
            }
        }
    }

    private void FireEvent() {
        // The event name is the enum's name, and eventArg is passed along when one is set.
        EventManager.Push(eventType.ToString(), string.IsNullOrEmpty(eventArg) ? null : new object[] { eventArg });

        // Once destroyed, the handlers stop receiving messages, so later flips push nothing.
        if (doOnce) {
            Destroy(this);
        }
    }

    //make sure we're attached to a head we can manipulate
    private void Awake() {
        if (null == watchedHead) {
            watchedHead = gameObject.GetComponent<GenericFacingControls>();
            if (null == watchedHead) {
                Debug.LogError("FireAnimationOnFlip needs a watchedHead, or to be on an object with a GenericFacingControls component!");
                Destroy(this);
                return;
            }
        }
        // This runs after the fallback, so the head must carry the tag whether it was assigned or
        // found.
        if ("Gnog" != watchedHead.gameObject.tag) {
            Debug.LogError("FireAnimationOnFlip needs a watchedHead with the proper GNOGGIN tag!");
            Destroy(this);
            return;
        }
    }

    private void Start() {
        bool f1 = false,
             f2 = false,
             f3 = false;

        // f1, f2 and f3 select the flip-start, face-arrival and back-arrival subscriptions. For
        // example, StopAtBoth sets f2 and f3, so both arrival messages reach this object but flip
        // starts never do.
        switch (flipType) {
            case FlipType.StartFromFace:
                f1 = true;
                break;
            case FlipType.StartFromBack:
                f1 = true;
                break;
            case FlipType.StartFromBoth:
                f1 = true;
                break;
            case FlipType.StopAtFace:
                f2 = true;
                break;
            case FlipType.StopAtBack:
                f3 = true;
                break;
            case FlipType.StopAtBoth:
                f2 = true;
                f3 = true;
                break;
        }

        if (f1) {
            Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGnogStartFlip);
        }
        if (f2) {
            Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGnogArrivesFace);
        }
        if (f3) {
            Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGnogArrivesBack);
        }
    }
}
