/*
 * Keeps a selected flag that the select and deselect message handlers switch on and off.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugMenuBackItem : MonoBehaviour
{
    private bool itemSelected;

    private void MsgSelect()
    {
        itemSelected = true;
    }

    private void MsgDeselect()
    {
        itemSelected = false;
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
