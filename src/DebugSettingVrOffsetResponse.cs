/*
 * Shows a yes or no marker for whether the first DbgOffsetVrPositionSetting found is active.
 * Toggle flips that state, swaps the markers and, if a setting was found, enables or disables it
 * along with its first two children.
 */
using UnityEngine;

public class DebugSettingVrOffsetResponse : MonoBehaviour
{
    [SerializeField]
    private GameObject yesObj;

    [SerializeField]
    private GameObject noObj;

    DbgOffsetVrPositionSetting dbgComponent;
    bool itemSelected;
    bool isActive;

    //
    // Message receivers.
    //

    void MsgSelect()
    {
        itemSelected = true;
    }

    void MsgDeselect()
    {
        itemSelected = false;
    }

    void Toggle()
    {
        // The yes/no markers flip even when no setting was found; only the component changes are
        // skipped.
        if (isActive)
        {
            isActive = false;
            yesObj.SetActive(false);
            noObj.SetActive(true);
            if (dbgComponent)
            {
                dbgComponent.enabled = false;
                // GetChild throws unless the setting's transform has at least two children, so
                // indices 0 and 1 must exist.
                dbgComponent.transform.GetChild(0).gameObject.SetActive(false);
                dbgComponent.transform.GetChild(1).gameObject.SetActive(false);
            }
        }
        else
        {
            isActive = true;
            yesObj.SetActive(true);
            noObj.SetActive(false);
            if (dbgComponent)
            {
                dbgComponent.enabled = true;
                dbgComponent.transform.GetChild(0).gameObject.SetActive(true);
                dbgComponent.transform.GetChild(1).gameObject.SetActive(true);
            }
        }
    }

    void Start()
    {
        // FindObjectsOfTypeAll also returns inactive objects, so a setting that starts disabled
        // can still be found and later turned on.
        DbgOffsetVrPositionSetting[] dbgSettings = Resources.FindObjectsOfTypeAll<DbgOffsetVrPositionSetting>();
        if (0 < dbgSettings.Length)
        {
            dbgComponent = dbgSettings[0];
        }
        if (null == dbgComponent)
        {
            isActive = false;
        }
        else
        {
            // Counts as active only when both the object is active in the hierarchy and the
            // component is enabled; a disabled component on an active object shows no.
            isActive = dbgComponent.gameObject.activeInHierarchy && dbgComponent.enabled;
        }

        if (isActive)
        {
            yesObj.SetActive(true);
            noObj.SetActive(false);
        }
        else
        {
            yesObj.SetActive(false);
            noObj.SetActive(true);
        }
    }

    //
    // Unity functions.
    //

    void Update()
    {
        if (!itemSelected)
        {
            return;
        }
    }
}
