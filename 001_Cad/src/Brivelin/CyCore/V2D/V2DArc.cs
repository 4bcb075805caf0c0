namespace Brivelin.CyCore.V2D
{
	using Brivelin.CyCore.Hatchures;
	using Brivelin.CyGUI.Drawing;
	using Brivelin.CyMath.Geo2D;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Runtime.Serialization;

	/// <summary>
	/// <c>V2DArc</c> describes a two-dimensional object for drawing 2d arcs.
	/// </summary>
	[Serializable]
	public class V2DArc : V2DPolygon
	{
		#region Constructors and Destructor

		/// <summary>
		/// <c>V2DArc</c> constructor.
		/// </summary>
		public V2DArc (Poly2 poly, HatchFillProperties fillProperties, LineProperties lineProperties, V2DObjectBehaviorFlags behaviorFlags)
		: base (poly, fillProperties, lineProperties, behaviorFlags)
		{ }

		/// <summary>
		/// <c>V2DArc</c> constructor.
		/// </summary>
		public V2DArc (Poly2Ex poly, HatchFillProperties fillProperties, LineProperties lineProperties, V2DObjectBehaviorFlags behaviorFlags)
		: base (poly, fillProperties, lineProperties, behaviorFlags)
		{ }

		/// <summary>
		/// <c>V2DArc</c> constructor with priority for overlapping polygons.
		/// </summary>
		public V2DArc (Poly2Ex poly, HatchFillProperties fillProperties, LineProperties lineProperties, V2DObjectBehaviorFlags behaviorFlags, int priority)
		: base (poly, fillProperties, lineProperties, behaviorFlags, priority)
		{ }

		/// <summary>
		/// <c>V2DArc</c> copy constructor.
		/// </summary>
		public V2DArc (V2DArc source)
		: base (source)
		{ }

		/// <summary>
		/// <c>V2DArc</c> deserialization constructor.
		/// </summary>
		protected V2DArc (SerializationInfo info, StreamingContext context)
		: base (info, context)
		{ }
		#endregion

		#region ICloneable Members

		/// <summary>
		/// <c>V2DArc</c> clone routine.
		/// </summary>
		public override object Clone ()
		{
			return new V2DArc (this);
		}
		#endregion

		#region V2DObject members

		[System.Diagnostics.CodeAnalysis.SuppressMessage ("Microsoft.Design", "CA1059", Justification = "GDI")]
		protected override void Draw (ViewMap2D viewMap, Graphics graphics, Color fillColor, Color lineColor)
		{
			// The brush is built without a rectangle, and where it is transformable it is fitted
			// to the screen bounds afterward.
			Brush brush = fillProperties.CreateBrush (Rectangle.Empty, fillColor, viewMap, lineProperties.Width, graphics.DpiX, graphics.DpiY, false);

			if (brush != null) {
				using (brush) {
					GraphicsPath path = new GraphicsPath ();
					List<Point> pts = new List<Point> ();

					foreach (Poly2 contour in poly.Contours) {
						// Contours with fewer than 3 points are left out of the fill but are still
						// outlined below if they have at least 2 points.
						if (contour.PointCount > 2) {
							Point[] screenPts = new Point[contour.PointCount];
							for (int i = 0; i < contour.PointCount; i++) {
								screenPts[i] = viewMap.ViewManCtoDC (contour.Points[i]);
							}
							path.AddPolygon (screenPts);
							// The screen points of all contours are gathered so that a single
							// brush transform spans the whole arc.
							pts.AddRange (screenPts);
						}
					}

					if (fillProperties.IsTransformableBrush (brush)) {
						Rectangle bounds = DrawUtil.ComputeBounds (pts.ToArray ());
						fillProperties.TransformBrush (brush, bounds);
					}

					graphics.FillPath (brush, path);
				}
			}

			Pen pen = viewMap.CreateScaledPen (lineProperties, graphics, lineColor, null);

			if (pen != null) {
				using (pen) {
					// The outline is drawn after the fill, so it stays visible on top of it.
					foreach (Poly2 contour in poly.Contours) {
						Point[] screenPts = new Point[contour.PointCount];
						for (int i = 0; i < contour.PointCount; i++) {
							screenPts[i] = viewMap.ViewManCtoDC (contour.Points[i]);
						}

						// DrawLines does not close a contour, so the outline is closed only if the
						// contour repeats its first point.
						if (screenPts.Length > 1)
							graphics.DrawLines (pen, screenPts);
					}
				}
			}
		}
		#endregion
	}
}
