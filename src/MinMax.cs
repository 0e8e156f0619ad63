/*
 * A serializable pair of float bounds, with no check that min is not greater than max.
 */
using UnityEngine;

	[System.Serializable]
	public class MinMax
	{
		public float min, max;
	}
