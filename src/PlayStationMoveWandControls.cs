/*
 * Declares a component with an empty constructor and no behaviour.
 */
using UnityEngine;

public class PlayStationMoveWandControls : MonoBehaviour
{
	public PlayStationMoveWandControls()
	{

	}
}
