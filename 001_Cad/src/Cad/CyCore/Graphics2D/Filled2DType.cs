/*
 * Kinds of filled 2D shape; None is zero, the default.
 */
namespace Cad.CyCore.Graphics2D
{
	public enum Filled2DType
	{
		None,
		Rect,
		Poly,
		Circle,
		Ellipse,
		Arc,
		Triangle
	}
}
