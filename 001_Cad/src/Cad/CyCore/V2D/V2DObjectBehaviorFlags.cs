using System;
namespace Cad.CyCore.V2D
{
	/// <summary>
	/// Behavior of a V2D object
	/// </summary>
	[Flags]
	public enum V2DObjectBehaviorFlags : uint
	{
		/// <summary>
		/// None of the behavior flags is set.
		/// </summary>
		None = 0x0000,

		/// <summary>
		/// The V2D object is drawn.
		/// </summary>
		Visible = 0x0001,

		/// <summary>
		/// The V2D object is hit by the hit test.
		/// </summary>
		Selectable = 0x0002,

		/// <summary>
		/// The V2D object is used by snap routines.
		/// </summary>
		Snapable = 0x0004,

		/// <summary>
		/// The V2D object is not limited e.g. a vertical line.
		/// </summary>
		Infinite = 0x0008,

		/// <summary>
		/// The V2D object is drawn only, when it is selected.
		/// </summary>
		DrawSelectedOnly = 0x0010,

		/// <summary>
		/// The V2D object is used only as technical reference object 
		/// e.g. as bisector. By rule it is not visible.
		/// </summary>
		SupportObject = 0x0020,

	  /// <summary>
	  /// The V2D object is drawn only, when it is highlighted.
	  /// </summary>
	  DrawHighlightedOnly = 0x0040,

	  /// <summary>
	  /// This object is always drawn in normal color
	  /// </summary>
	  DrawAlwaysNormal = 0x0080,

    /// <summary>
    /// This object is always used in drawing mode "paleUse".
    /// </summary>
    DrawAsMeasure = 0x0100

  }


}
