namespace Cad.CyCore.Grids
{
	/// <summary>
	/// Describes the orientation of a GridData object.
	/// </summary>
	public enum GridOrientation
	{
		/// <summary>
		/// Pattern is a third orientation, besides Vertical and Horizontal.
		/// </summary>
		Vertical, Horizontal, Pattern
	}
}
