/*
 * Symbols that can mark a measure's margin; Slash is the default.
 */
namespace Cad.CyCore.Measurement
{
	public enum MarginStyle
	{
		Slash,
		Circle,
		Arrow,
		ArrowClosed,
	}
}
