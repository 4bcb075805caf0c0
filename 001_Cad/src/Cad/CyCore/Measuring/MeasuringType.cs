namespace Cad.CyCore.Measuring
{
	/// <summary>
	/// Enumeration of available single measuring types supported by the MeasuringData class.
	/// </summary>
	public enum MeasuringType
	{
		/// <summary>
		/// Measure the distance between one or more points and multiple other objects.
		/// </summary>
		Distance,
		/// <summary>
		/// Measure the distance of two line segments.
		/// </summary>
		LinePoint,
		/// <summary>
		/// Measure the distance between points of two polygons. The first selected polygon is handled as
		/// source polygon.
		/// </summary>
		Polygon,
		/// <summary>
		/// Measure the angle between two line segments.
		/// </summary>
		Angle
	}
}
