/*
 * Axis and snap-unit helpers: masks that zero or keep vector components by axis, and a lookup
 * giving the world length of one snap unit.
 */
using UnityEngine;

namespace ProGrids
{
	public static class pg_Enum
	{
		/**
		 * Similar to UnityEngine.Vector3.Set, but operates with the enum pg_Axis as input, rather than 3 floats.
		 * <example>
		 *	variable = pg_Enum.InverseAxisMask(new Vector3(2, 2, 2), Axis.X);
		 *	// variable is (0f, 2f, 2f);
		 * </example>
		 */
		public static Vector3 InverseAxisMask(Vector3 v, Axis axis)
		{
			switch(axis)
			{
				case Axis.X:
				case Axis.NegX:
					return Vector3.Scale(v, new Vector3(0f, 1f, 1f));
				case Axis.Y:
				case Axis.NegY:
					return Vector3.Scale(v, new Vector3(1f, 0f, 1f));
				case Axis.Z:
				case Axis.NegZ:
					return Vector3.Scale(v, new Vector3(1f, 1f, 0f));
				// Axis values not listed here return v unmasked.
				default:
					return v;
			}
		}

		/**
		 * Similar to UnityEngine.Vector3.Set, but operates with the enum pg_Axis as input, rather than 3 floats.
		 */
		public static Vector3 AxisMask(Vector3 v, Axis axis)
		{
			// Keeps only the component on the given axis, and treats negative axes like positive
			// ones, so (2,3,4) with Axis.Y gives (0,3,0); any other value returns v unchanged.
			switch(axis)
			{
				case Axis.X:
				case Axis.NegX:
					return Vector3.Scale(v, new Vector3(1f, 0f, 0f));
				case Axis.Y:
				case Axis.NegY:
					return Vector3.Scale(v, new Vector3(0f, 1f, 0f));
				case Axis.Z:
				case Axis.NegZ:
					return Vector3.Scale(v, new Vector3(0f, 0f, 1f));
				default:
					return v;
			}
		}

		public static float SnapUnitValue(SnapUnit su)
		{
			// Units not matched below fall through to 1f, the same as Meter.
			switch(su)
			{
				case SnapUnit.Meter:
					return 1f;
				case SnapUnit.Centimeter:
					return .01f;
				case SnapUnit.Millimeter:
					return .001f;
				case SnapUnit.Inch:
					return 0.025399987f;
				case SnapUnit.Foot:
					return .3048f;
				case SnapUnit.Yard:
					return .9144f;
				case SnapUnit.Parsec:
					return 5f;
			}

			return 1f;
		}
	}
}
