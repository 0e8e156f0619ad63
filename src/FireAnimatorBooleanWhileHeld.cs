/*
 * Sets an Animator bool true while one particular widget is held and false when it is released,
 * with optional destruction of the component or its object at either step. Grab and release arrive
 * as messages, enabled by the send-message components added in Start.
 */
using UnityEngine;

public class FireAnimatorBooleanWhileHeld : MonoBehaviour
{
    [SerializeField]
    private Animator anim;
    [SerializeField]
    private string animBoolName = string.Empty;

    [SerializeField]
    private Widget widget;

    [SerializeField]
    private Destroyables destroyWhenGrabbed;
    [SerializeField]
    private Destroyables destroyWhenReleased;

    bool currentlyActive;
    float prevVal;

    void MsgGrabbedWidget(GameObject grabObj)
    {
        // Grabs of any other object are ignored.
        if (grabObj == widget.colliderObject)
        {
            TurnOn();

        }
    }
    void MsgReleasedWidget()
    {
        // The release message names no widget, so this flag keeps a release that follows some
        // other object's grab from clearing the bool.
        if (currentlyActive)
        {
            TurnOff();
        }
    }

    void TurnOn()
    {
        currentlyActive = true;
        anim.SetBool(animBoolName, true);
        // Destroying on grab means release never reaches TurnOff, which leaves the bool true.
        switch (destroyWhenGrabbed)
        {
        case Destroyables.Component:
            Destroy(this);
            break;
        case Destroyables.GameObject:
            Destroy(this.gameObject);
            break;
        }
    }

    void TurnOff()
    {
        currentlyActive = false;
        anim.SetBool(animBoolName, false);

        switch (destroyWhenReleased)
        {
        case Destroyables.Component:
            Destroy(this);
            break;
        case Destroyables.GameObject:
            Destroy(this.gameObject);
            break;
        }
    }

    void Start()
    {
        currentlyActive = false;

        // use new component-based messaging to allow us to use events without extending this Mono Behaviour from the base MessageReceiver class
        Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtGrabbedWidget);
        Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtReleasedWidget);
    }


}
