/*
 * A MonoBehaviour with no fields or methods.
 */
using UnityEngine;

public class Ps4ControllerModel : MonoBehaviour
{
}
