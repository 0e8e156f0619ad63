/*
 * A MonoBehaviour with no members and no behaviour.
 */
using UnityEngine;

public class MooseMaster : MonoBehaviour
{
}
