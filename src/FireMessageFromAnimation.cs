/*
 * Pushes a named event with null arguments, taking either an Events value or a raw string.
 */
using UnityEngine;

public class FireMessageFromAnimation : MonoBehaviour
{
    public void FireMessage(Events evt)
    {
        EventManager.Push(evt.ToString(), null);
    }


    public void FireCustomMessage(string msg)
    {
        EventManager.Push(msg, null);
    }
}
