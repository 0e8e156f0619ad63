/*
 * Holds one inspector flag, useNpData, and no behaviour.
 */
using UnityEngine;
public class Ps4NpBase : MonoBehaviour
{
	public bool useNpData = false;
}
