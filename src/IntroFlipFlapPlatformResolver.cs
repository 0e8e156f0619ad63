/*
 * After a delay of `introDelay` seconds, keeps only the instructional flap objects that match the
 * platform and VR state and destroys the rest. It also sets the animator bools so that exactly one
 * of ios, joystick and mouse is true. On mobile and PlayStation the component destroys its own
 * GameObject once setup is done, so no later switching happens. On standalone it stays alive, and
 * Update swaps between the joystick and mouse hints whenever the other kind of input is used. Each
 * Destroy helper removes a whole list at once, and the Switch and Setup methods combine them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using InControl;

public class IntroFlipFlapPlatformResolver : MonoBehaviour
{
    /// <summary>
    /// Animator bool parameter names; SwitchToIos, SwitchToJoystick and SwitchToMouse each set one
    /// of them true and the other two false.
    /// </summary>
    const string ANIM_BOOL_IOS = "ios";
    const string ANIM_BOOL_JOYSTICK = "joystick";
    const string ANIM_BOOL_MOUSE = "mouse";
    [SerializeField] Animator animFlap;
    /// <summary>
    /// Records which hint is showing so Update only watches for the other input. It starts false,
    /// so Update first looks for mouse movement.
    /// </summary>
    bool usingMouse;
    /// <summary>
    /// Seconds Start waits before resolving the platform. Update already runs during this wait, so
    /// mouse movement can switch the animator before any flaps are destroyed.
    /// </summary>
    [SerializeField] float introDelay = 1;
    /// <summary>
    /// One list of flap objects per input kind; whichever lists survive Start stay visible.
    /// </summary>
    [SerializeField] List<GameObject> mouseFlaps = new List<GameObject>();
    [SerializeField] List<GameObject> vrFlaps = new List<GameObject>();
    [SerializeField] List<GameObject> viveFlaps = new List<GameObject>();
    [SerializeField] List<GameObject> joystickFlaps = new List<GameObject>();
    [SerializeField] List<GameObject> mobileFlaps = new List<GameObject>();
    [SerializeField] List<GameObject> oculusGoFlaps = new List<GameObject>();

    void DestroyPc()
    {
        foreach (var pcFlap in mouseFlaps)
        {
            Destroy(pcFlap);
        }
    }
    void DestroyVr()
    {
        foreach (var vrFlap in vrFlaps)
        {
            Destroy(vrFlap);
        }
    }
    void DestroyVive()
    {
        foreach (var viveFLap in viveFlaps)
        {
            Destroy(viveFLap);
        }
    }
    void DestroyJoysticks()
    {
        foreach (var joystickFlap in joystickFlaps)
        {
            Destroy(joystickFlap);
        }
    }
    void DestroyMobile()
    {
        foreach (var mobileFlap in mobileFlaps)
        {
            Destroy(mobileFlap);
        }
    }
    void DestroyOculusGo()
    {
        foreach (var oculusGoFlap in oculusGoFlaps)
        {
            Destroy(oculusGoFlap);
        }
    }


    void DetectCurrentInput()
    {

    }

    /// <summary>
    /// Keeps only the mobile flaps. usingMouse is left unchanged.
    /// </summary>
    void SwitchToIos()
    {
        DestroyOculusGo();
        DestroyPc();
        DestroyJoysticks();
        DestroyVr();
        DestroyVive();
        animFlap.SetBool(ANIM_BOOL_IOS, true);
        animFlap.SetBool(ANIM_BOOL_JOYSTICK, false);
        animFlap.SetBool(ANIM_BOOL_MOUSE, false);
    }

    /// <summary>
    /// Mobile flaps always go. With VR on, mouse and joystick flaps go and the headset type picks
    /// the surviving list: Oculus keeps vrFlaps, OpenVr keeps viveFlaps, and Unknown or a missing
    /// VrManagerStandalone keeps both. Without VR, both headset lists go and the joystick hint is
    /// shown first. The GameObject is not destroyed here, so Update keeps switching hints.
    /// </summary>
    void SetupStandalone()
    {
        DestroyMobile();
        if (Gnog.Utility.GetVrEnabled())
        {
            DestroyPc();
            DestroyJoysticks();
            VrManagerStandalone vrManagerStandalone = FindObjectOfType<VrManagerStandalone>();
            if (vrManagerStandalone)
            {
                switch (vrManagerStandalone.HmdType)
                {
                    case StandaloneHmdType.Oculus:
                        DestroyVive();
                        break;
                    case StandaloneHmdType.Unknown:
                        break;
                    case StandaloneHmdType.OpenVr:
                        DestroyVr();
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            DestroyVive();
            DestroyVr();
            SwitchToJoystick();
        }
    }

    void SwitchToJoystick()
    {
        usingMouse = false;
        animFlap.SetBool(ANIM_BOOL_IOS, false);
        animFlap.SetBool(ANIM_BOOL_JOYSTICK, true);
        animFlap.SetBool(ANIM_BOOL_MOUSE, false);
    }

    void SwitchToMouse()
    {
        usingMouse = true;
        animFlap.SetBool(ANIM_BOOL_IOS, false);
        animFlap.SetBool(ANIM_BOOL_JOYSTICK, false);
        animFlap.SetBool(ANIM_BOOL_MOUSE, true);
    }

    /// <summary>
    /// Keeps the vr, vive and Oculus Go lists; the animator bools are left as they were.
    /// </summary>
    void SwitchToOculusGo()
    {
        DestroyMobile();
        DestroyPc();
        DestroyJoysticks();
    }

    void SwitchToOculusRift()
    {
        DestroyMobile();
        DestroyJoysticks();
    }

    void SwitchToVive()
    {
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(introDelay);
        switch (Gnog.Utility.GetPlatformType())
        {
            case PlatformType.Mobile:
                if (Gnog.Utility.GetVrEnabled())
                {
                    SwitchToOculusGo();
                }
                else
                {
                    SwitchToIos();
                }
                // Destroying the object also stops Update, so mobile and PlayStation hints stay
                // fixed after this point.
                Destroy(gameObject);
                break;
            case PlatformType.PlayStation:
                DestroyPc();
                DestroyMobile();
                SwitchToJoystick();
                Destroy(gameObject);
                break;
            case PlatformType.Standalone:
                SetupStandalone();
                break;
            // Any other platform keeps every list and this object.
            default:
                break;
        }
        yield break;
    }

    void Update()
    {
        if (usingMouse)
        {
            // Either InControl stick reporting a change switches back to the joystick hint.
            if (InputManager.ActiveDevice.LeftStick.HasChanged || InputManager.ActiveDevice.RightStick.HasChanged)
            {
                SwitchToJoystick();
            }
        }
        else
        {
            // Any nonzero mouse axis reading in either direction switches to the mouse hint.
            if (0f < Mathf.Abs(Input.GetAxis("mouse x")) || 0f < Mathf.Abs(Input.GetAxis("mouse y")))
            {
                SwitchToMouse();
            }
        }
    }
}
