/*
 * Hides the system mouse pointer. Hide() hides it at once; while this component is enabled, the
 * pointer shows again as soon as the mouse moves, and the component then switches itself off.
 */
using UnityEngine;

public class HideMouseCursor : MonoBehaviour
{
    bool hidden;
    Vector3 hiddenAt;

    public void Hide()
    {
        Cursor.visible = false;
        hidden = true;
        hiddenAt = Input.mousePosition;
    }

    void Update()
    {
        if (hidden && hiddenAt != Input.mousePosition)
        {
            hidden = false;
            Cursor.visible = true;
            enabled = false;
        }
    }
}
