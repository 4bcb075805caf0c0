/*
 * Contract for objects carrying a position label, with its name, number and two visibility
 * switches, plus read-only text position, angle and visibility for placing it.
 */
using Cad.CyMath;

namespace Cad.CyCore.Text
{
	public interface IAutoPositionTextProvider
	{
		#region Public Properties

		string PosName { get; set; }

		int PosNumber { get; set; }

		bool ShowPositionText { get; set; }

		bool SupportPosText { get; set; }

		#endregion

		#region Public Methods

		Vector3 GetTextPosition();

		double PositionTextAngle { get; }

		bool PositionTextVisible { get; }

		#endregion
	}
}
