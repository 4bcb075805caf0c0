/*
 * Where arrows go on a line; None is zero, the default.
 */
namespace Cad.CyCore.Graphics2D
{
	public enum LineArrowType
	{
		None,
		AtStart,
		AtEnd,
		Both
	}
}
