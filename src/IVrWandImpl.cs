/*
 * One VR wand's buttons and axes, whatever SDK tracks it. GenericVrWandControls reads the wand on
 * its object through this (OculusWandControls, TactileVrControls, ViveWandControls).
 */
using UnityEngine;

public interface IVrWandImpl
{
    bool ActionButtonWasPressed();
    bool ActionButtonWasReleased();
    bool FaceButtonWasPressed();
    bool PauseWasPressed();
    float GetTrigger();
    Vector3 GetThumbpad();
}
