/*
 * Calls Grab when a grab message names the collider object of the Widget that Start finds on this
 * same GameObject.
 */
using UnityEngine;

public class SubWhaleLamp : MonoBehaviour
{
    Widget widget;

    void MsgGrabbedWidget(GameObject obj)
    {
        if (obj == widget.colliderObject)
        {
            Grab();
        }
    }

    void MsgReleasedWidget()
    {

    }

    void Grab()
    {

    }

    void Start()
    {
        widget = gameObject.GetComponent<Widget>();
    }

}
