/*
 * Drives a VR wand's on-screen model from whichever tracking component fits the running headset,
 * and exposes its buttons to other scripts. Start looks for a standalone VR manager first and a
 * mobile one otherwise, removes the controller components meant for the other headset, and caches
 * the remaining one behind IVrWandImpl. Every frame, Update tilts the trigger pivot by the trigger
 * value and eases the eye pivot toward a thumbpad offset from a cached base position.
 */
using UnityEngine;
using System.Collections;

public class GenericVrWandControls : MonoBehaviour
{
    public Transform xfmTriggerPivot;
    public Transform xfmEyePivot;

    public Vector3 thumbDisplacement;

    [SerializeField]
    private float thumbLerp = 0.2f;

    public float maxTriggerRot = -20.0f;

    /// <summary>
    /// Null until Start caches an implementation; every query below returns false while it is null.
    /// </summary>
    IVrWandImpl wandControls;
	
    //cache off the base position of the eyepivot so that we can correctly
    //offset it during world shifts.
    Vector3 posThumbBase;

    /// <summary>
    /// Call this again after anything moves the eye pivot's rest position, because the thumbpad
    /// offset is always added to this cached base.
    /// </summary>
    public void RecalculateEye()
    {
        if(xfmEyePivot)
        {
            posThumbBase = xfmEyePivot.localPosition;
        }
    }

    void MobileStartup()
    {
        Debug.Log("[GNOG] Tracking mobile VR wand controls.");

        wandControls = GetComponent<OculusWandControls>();

        Destroy(GetComponent<ViveWandControls>());
        Destroy(GetComponent<ViveSwipeDetector>());
    }

    void StandaloneStartup(VrManagerStandalone vrStdMgr)
    {
        //Sort out the different tracking mechanisms.
        switch (vrStdMgr.HmdType)
        {
            case StandaloneHmdType.Oculus:
                Debug.Log("[GNOG] Searching for Oculus wand controls.");

                Destroy(GetComponent<ViveWandControls>());
                Destroy(GetComponent<ViveSwipeDetector>());
                break;

            case StandaloneHmdType.OpenVr:
                Debug.Log("[GNOG] Searching for OpenVR wand controls.");

				Destroy(GetComponent<OculusWandControls>());
                break;
        }

        //Bear in mind that we're trying to standardise behaviour from different tracking mechanisms
        //so we put them through an interface and cache it off.
        //if we're not Oculus or OpenVR then there's not much the Gnog gam can do to support any other tracking.
        if(vrStdMgr.HmdType == StandaloneHmdType.Oculus ||
                vrStdMgr.HmdType == StandaloneHmdType.OpenVr)
        {
            // Only Oculus or OpenVR reach this line; any other headset type leaves the field null,
            // and Start then removes this component.
            wandControls = GetComponent<IVrWandImpl>();
        }
    }

    public bool ActionButtonPressed()
    {
        if(wandControls != null)
        {
            return wandControls.ActionButtonWasPressed();
        }
        else
        {
            return false;
        }
    }

    public bool ActionButtonReleased()
    {
        if (wandControls != null)
        {
            return wandControls.ActionButtonWasReleased();
        }
        else
        {
            return false;
        }
    }

    public bool FaceButtonPressed()
    {
        if(wandControls == null)
            return false;

        return wandControls.FaceButtonWasPressed();
    }
    
    public bool PausePressed()
    {
        if (wandControls != null)
        {
            return wandControls.PauseWasPressed();
        }
        else
        {
            return false;
        }
    }

    void UpdateDiegeticModel()
    {
        if (wandControls == null || null == xfmTriggerPivot || null == xfmEyePivot)
        {
            return;
        }

        float fTrigger = wandControls.GetTrigger();
        // Scales the trigger by maxTriggerRot about the local x axis: with the default -20, a
        // trigger of 0.5 gives -10 degrees.
        float triggerAngle = fTrigger * maxTriggerRot;
        xfmTriggerPivot.localRotation = Quaternion.AngleAxis(triggerAngle, Vector3.right);
        Vector3 vThumb = wandControls.GetThumbpad();
        // Each thumbpad axis is scaled by its own displacement axis, so a thumbpad of (1, 0, 0)
        // with displacement (0.01, 0.02, 0) lands at base plus (0.01, 0, 0).
        Vector3 thumbPos = posThumbBase + new Vector3(vThumb.x * thumbDisplacement.x, vThumb.y * thumbDisplacement.y, vThumb.z * thumbDisplacement.z);
        // Moves a fixed fraction of the remaining gap each frame (0.2 by default), so the pivot
        // eases in and its speed depends on frame rate.
        xfmEyePivot.localPosition = Vector3.Lerp(xfmEyePivot.localPosition, thumbPos, thumbLerp);
    }

    IEnumerator Start()
    {
        // A standalone manager takes precedence; the mobile path is only tried when none exists.
        VrManagerStandalone vrStdMgr = FindObjectOfType<VrManagerStandalone>();
        if(vrStdMgr)
        {
            StandaloneStartup(vrStdMgr);
        }
        else
        {
            VrManagerMobile vrMobileMgr = FindObjectOfType<VrManagerMobile>();
            if (vrMobileMgr)
            {
                MobileStartup();
            }
        }
        
        if(wandControls == null)
        {
            Debug.LogError("[GNOG] Spawned VR wand could not find Oculus or Vive component!");
            Destroy(this);
            yield break;
        }

        RecalculateEye();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateDiegeticModel();
    }
}
