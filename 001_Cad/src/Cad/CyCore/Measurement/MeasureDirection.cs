/*
 * Axis filter for measuring; All is zero, the default value.
 */
namespace Cad.CyCore.Measurement
{
	public enum MeasureDirection
	{
		All,
		Horizontal,
		Vertical
	}
}
