/*
 * Marks a mobile VR setup: GnogVrManager removes it on other platforms, and GenericVrWandControls
 * sets a wand up for mobile when one exists.
 */
using UnityEngine;

public class VrManagerMobile : MonoBehaviour
{
}
