/*
 * Axes, positive and negative, that pg_Enum's masks take.
 */
namespace ProGrids
{
	public enum Axis
	{
		X,
		NegX,
		Y,
		NegY,
		Z,
		NegZ
	}
}
