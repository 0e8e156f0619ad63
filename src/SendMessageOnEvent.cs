/*
 * Bridges a global event to a message: while registered, pushing eventName sends message to this
 * GameObject, with the event's first argument if it has one. Disabling the component mutes it
 * without deregistering. One set up with a message registers in Awake, and it deregisters in
 * OnDestroy. Gnog.Utility adds it from code and calls Deregister and Register after setting
 * eventName and message; a second Register without a Deregister in between does nothing.
 */
using UnityEngine;

public class SendMessageOnEvent : MonoBehaviour
{
    public Events eventName;
    public string message = string.Empty;

    private string registeredName = null;

    public void Register()
    {
        if (null != registeredName)
        {
            return;
        }
        registeredName = eventName.ToString();
        EventManager.Register(registeredName, OnEvent);
    }

    public void Deregister()
    {
        if (null == registeredName)
        {
            return;
        }
        EventManager.Deregister(registeredName, OnEvent);
        registeredName = null;
    }

    private void OnEvent(params object[] args)
    {
        // A component destroyed without OnDestroy (never activated) must not reach its object.
        if (!this || !isActiveAndEnabled || string.IsNullOrEmpty(message))
        {
            return;
        }
        object arg = (null != args && 0 < args.Length) ? args[0] : null;
        gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
    }

    private void Awake()
    {
        // Added from code, it has no message yet and waits for an explicit Register.
        if (!string.IsNullOrEmpty(message))
        {
            Register();
        }
    }

    private void OnDestroy()
    {
        Deregister();
    }
}
