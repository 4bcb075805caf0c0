/*
 * Defines a plain enum with three cases: None, Intersection and Enclosure.
 */
namespace Cad.CyCore
{
	public enum BoundsIntersectionType
	{
		None,
		Intersection,
		Enclosure
	}
}
