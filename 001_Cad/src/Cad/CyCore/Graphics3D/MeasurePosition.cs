/*
 * Part of a 3D measure: left arrow, right arrow or line.
 */
namespace Cad.CyCore.Graphics3D
{
	public enum MeasurePosition
	{
		LeftArrow,
		RightArrow,
		Line
	}
}
