/*
 * Tool contract that bounds input by a maximum width and height, a settable restricting polygon
 * and an AllowSwap switch.
 */
using Cad.CyMath;
using Cad.CyMath.Geo3D;

namespace Cad.CyCore.Tools
{
	public interface IRestrictedAreaTool
	{
		#region Public Properties

		double MaxWidth { get; }

		double MaxHeight { get; }

		Poly3 RestrictedPoly { get; set; }

		bool AllowSwap { get; }

		#endregion
	}
}
