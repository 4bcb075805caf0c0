/*
 * Defines a plain enum with three cases: ChangeSize, Move and StartTool.
 */
namespace Cad.CyCore
{
	public enum ButtonAction
	{
		ChangeSize,
		Move,
		StartTool
	}
}
