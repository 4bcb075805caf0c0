/*
 * Position label frame shapes, implicitly numbered Circle 0, RoundBox 1 and Rect 2.
 */
namespace Cad.CyCore.Text
{
	public enum PositionTextLabelType
	{
		Circle,
		RoundBox,
		Rect


	}



}
