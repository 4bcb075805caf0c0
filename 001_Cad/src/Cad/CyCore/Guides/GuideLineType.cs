/*
 * Kinds of guide line; Vertical is zero, the default value.
 */
namespace Cad.CyCore.Guides
{
	public enum GuideLineType
	{
		Vertical,
		Horizontal,
		UserDefined,
		Perpendicular,
		Angular,
		Parallel,
		Central,
		ParallelDistance
	}
}
