/*
 * Declares a component with no members, so it has no runtime effect.
 */
using UnityEngine;

using States;
using Sub.Gnog;

public class DualShockShakeToActivate : MonoBehaviour
{
}
