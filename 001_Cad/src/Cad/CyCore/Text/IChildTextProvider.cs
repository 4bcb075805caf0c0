/*
 * Automatic text source keyed by child text index, which supplies the text, position, angle and
 * horizontal and vertical alignment for each index.
 */
using Cad.CyGUI.Drawing;
using Cad.CyMath;

namespace Cad.CyCore.Text
{
	public interface IChildTextProvider
	{
		#region Public Methods

		string GetAutoText(int childTextIndex);

		Vector3 GetAutoPosition(int childTextIndex);

		double GetAutoAngle(int childTextIndex);

		HAlignment GetAutoHAlign(int childTextIndex);

		VAlignment GetAutoVAlign(int childTextIndex);

		#endregion
	}
}
