/*
 * The Vive wand's place among the IVrWandImpl components. No SteamVR controller input reaches it
 * here, so it reports no buttons pressed and its trigger and trackpad at rest.
 */
using UnityEngine;

public class ViveWandControls : MonoBehaviour, IVrWandImpl
{
    public bool ActionButtonWasPressed()
    {
        return false;
    }

    public bool ActionButtonWasReleased()
    {
        return false;
    }

    public bool FaceButtonWasPressed()
    {
        return false;
    }

    public bool PauseWasPressed()
    {
        return false;
    }

    public float GetTrigger()
    {
        return 0f;
    }

    public Vector3 GetThumbpad()
    {
        return Vector3.zero;
    }
}
