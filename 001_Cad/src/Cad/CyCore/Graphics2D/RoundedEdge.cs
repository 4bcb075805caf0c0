/*
 * Names the four rectangle corners that can be rounded, starting top left.
 */
namespace Cad.CyCore.Graphics2D
{
	public enum RoundedEdge
	{
		TopLeft,
		BottomLeft,
		BottomRight,
		TopRight
	}
}
