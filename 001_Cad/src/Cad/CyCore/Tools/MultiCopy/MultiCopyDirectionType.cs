/*
 * Multi-copy directions: the four fixed ones are numbered 0 to 3, and DirectionAngle is 4.
 */
namespace Cad.CyCore.Tools.MultiCopy
{
	public enum MultiCopyDirectionType
	{
		Direction0,
		Direction90,
		Direction180,
		Direction270,
		DirectionAngle,
	}
}
