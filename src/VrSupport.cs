/*
 * Empty component; all behaviour comes from SingletonMonoBehaviour<VrSupport>.
 */
using UnityEngine;

public class VrSupport : SingletonMonoBehaviour<VrSupport>
{
}
