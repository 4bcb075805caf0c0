namespace Cad.CyCore.Graphics2D
{
	/// <summary>
	/// How a point is drawn: as a dot, as a cross or as a filled circle.
	/// </summary>
	public enum PointDrawingType
	{
		Point,
		Cross,
		Circle
	}
}
