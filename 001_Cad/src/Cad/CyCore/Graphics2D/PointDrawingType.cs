namespace Cad.CyCore.Graphics2D
{
	/// <summary>
	/// How a point is drawn: as a dot or as a cross.
	/// </summary>
	public enum PointDrawingType
	{
		Point,
		Cross
	}
}
