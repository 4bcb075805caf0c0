using System;
namespace Cad.CyCore.V2D
{
	/// <summary>
	/// Flags, indicating how the V2DObject has to be drawn
	/// </summary>
	[Flags]
	public enum V2DObjectDrawingFlags
	{
		/// <summary>
		/// No special flags are set.
		/// </summary>
		None = 0x0000,

		/// <summary>
		/// The V2DObject has to be drawn in "Pale" mode.
		/// </summary>
		Pale = 0x0001,

		/// <summary>
		/// The V2DObject has to be drawn in "Highlighted" mode.
		/// </summary>
		Highlighted = 0x0002
	}
}
