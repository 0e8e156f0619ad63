/*
 * Extension helpers for transform arrays, vector sums and camera visibility.
 */
using UnityEngine;

namespace ProGrids
{
	public static class PGExtensions
	{
		public static bool Contains(this Transform[] t_arr, Transform t)
		{
			for(int i = 0; i < t_arr.Length; i++)
				if(t_arr[i] == t)
					return true;
			return false;
		}
		public static float Sum(this Vector3 v)
		{
			return v[0]+v[1]+v[2];
		}

		public static bool InFrustum(this Camera cam, Vector3 point)
		{
			Vector3 viewportPoint = cam.WorldToViewportPoint(point);
			// Viewport x and y within 0..1 and z at least 0 mean the point projects onto the
			// screen in front of the camera.
			return 
				viewportPoint.x >= 0 &&
				viewportPoint.x <= 1 && 
				viewportPoint.y >= 0 &&
				viewportPoint.y <= 1 &&
				viewportPoint.z >= 0;
		}
	}
}
