/*
 * Shapes a child text label can take, numbered 0 to 4 explicitly.
 */
namespace Cad.CyCore.Text
{
	public enum ChildTextLabelType
	{
		PlainText = 0,
		BaseLine = 1,
		RoundBoxItemText = 2,
		RoundBox = 3,
		Rect = 4


	}
}
