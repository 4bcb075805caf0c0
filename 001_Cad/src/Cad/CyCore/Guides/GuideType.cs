/*
 * Shapes a guide can take; Line is zero, the default.
 */
namespace Cad.CyCore.Guides
{
	public enum GuideType
	{
		Line,
		Rectangle,
		Circle,
		Ellipse,
		Arc
	}
}
