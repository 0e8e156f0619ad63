/*
 * Marks a PlayStation VR setup; GnogVrManager removes it on the Android and standalone platforms.
 */
using UnityEngine;

public class VrManagerPsvr : MonoBehaviour
{
}
