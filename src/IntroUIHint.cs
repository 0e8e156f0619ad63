/*
 * At Start, removes the hint objects that do not fit the platform and input device, then removes
 * itself. On mobile it removes only the VR wand hints and this component. On PlayStation and
 * standalone the helpers prune the lists and then destroy the whole GameObject. Any other platform
 * keeps all hints.
 */
using System.Collections.Generic;
using UnityEngine;

public class IntroUiHint : MonoBehaviour
{
    [SerializeField] List<GameObject> objJoysticks = new List<GameObject>();
    [SerializeField] List<GameObject> objVrWand = new List<GameObject>();
    [SerializeField] List<GameObject> objMouse = new List<GameObject>();
    [SerializeField] List<GameObject> objTouch = new List<GameObject>();
    /// <summary>
    /// With VR on, keeps the joystick and VR wand hints; without VR, keeps the joystick and mouse
    /// hints.
    /// </summary>
    void PlayStationStartup()
    {
        if (Gnog.Utility.GetVrEnabled())
        {
            foreach(GameObject o in objMouse)
            {
                Destroy(o);
            }
            foreach (GameObject o in objTouch)
            {
                Destroy(o);
            }
        }
        else
        {
            foreach (GameObject o in objTouch)
            {
                Destroy(o);
            }
            foreach (GameObject o in objVrWand)
            {
                Destroy(o);
            }
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// True when any connected joystick name contains "Controller"; the match is case-sensitive.
    /// </summary>
    bool ControllerConnected()
    {
        string[] joyStickNames = Input.GetJoystickNames();
        foreach(string name in joyStickNames)
        {
            if(name.Contains("Controller"))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// With VR on, keeps only the VR wand hints. Otherwise it keeps joystick hints when a
    /// controller is detected and mouse hints when none is.
    /// </summary>
    void StandaloneStartup()
    {
        if (Gnog.Utility.GetVrEnabled())
        {
            foreach (GameObject o in objJoysticks)
            {
                Destroy(o);
            }
            foreach (GameObject o in objMouse)
            {
                Destroy(o);
            }
            foreach (GameObject o in objTouch)
            {
                Destroy(o);
            }
        }
        else
        {
            foreach (GameObject o in objTouch)
            {
                Destroy(o);
            }
            foreach (GameObject o in objVrWand)
            {
                Destroy(o);
            }
            if (ControllerConnected())
            {
                foreach (GameObject o in objMouse)
                {
                    Destroy(o);
                }
            }
            else
            {
                foreach (GameObject o in objJoysticks)
                {
                    Destroy(o);
                }
            }
        }
        Destroy(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        switch (Gnog.Utility.GetPlatformType())
        {
            case PlatformType.Mobile:
                foreach (GameObject o in objVrWand)
                {
                    Destroy(o);
                }
                // Only this component is destroyed here, not its GameObject as in the other
                // branches.
                Destroy(this);
                break;
            case PlatformType.PlayStation:
                PlayStationStartup();
                break;
            case PlatformType.Standalone:
                StandaloneStartup();
                break;
            default:
                break;
        }
    }
}
