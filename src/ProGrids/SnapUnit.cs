/*
 * Units a grid snap can be measured in; pg_Enum.SnapUnitValue gives each one's length in metres.
 */
namespace ProGrids
{
	public enum SnapUnit
	{
		Meter,
		Centimeter,
		Millimeter,
		Inch,
		Foot,
		Yard,
		Parsec
	}
}
