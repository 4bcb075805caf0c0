/*
 * Draws the rubber-band preview for ellipse drawing in 2D views. The tool's ellipse type, its
 * picked points and the pointer give the center, both radii and, for three points, a rotation. The
 * ellipse is built with the view transform's Z axis as normal, discretized into egs and drawn with
 * an optional diameter line and a small XOR cross. GetCursorHull calls Draw without Graphics to
 * refresh egs for a point and returns egs's bounding rectangle as a polygon.
 */
using System;
using System.Drawing;

using Brivelin.CyCore.Tools;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyUtil;

namespace Brivelin.CyCore.Cursors
{
	/// <summary>
	/// Cursor spezifisch für Ellipsenzeichnung
	/// </summary>
	public class CursorEllipse : Cursor, ISnapableCursor
	{
		//--- Constructor ---
		// ---------------------------------------------------------
		public CursorEllipse(Tool Tool)
			: base(Tool)
		{
		}

        //"Overrides"
        // ---------------------------------------------------------
		// ---------------------------------------------------------
		//--- Draw ---
		// ---------------------------------------------------------
		public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
		{
			ViewMap2D map2d = viewMap as ViewMap2D;
			if (map2d == null)
				return;

			Point dc = viewMap.WCtoDC(point);

			// When the tool has no picked points, nothing further is drawn, not even the cross.
			Lines3DClear();

			ToolEllipse tool = Tool as ToolEllipse;
			if (tool != null && tool.Count > 0)
			{
				// If the view manager is not a ViewMan2D, the identity matrix supplies the ellipse
				// normal.
				Matrix4 toolCoord = new Matrix4();
				toolCoord.InitIdentity();
				ViewMan2D viewMan2D = map2d.ViewMan as ViewMan2D;
				if (viewMan2D != null)
					toolCoord = viewMan2D.Transform;

				double aRadius;
				double bRadius;

				switch (tool.Type)
				{
					case ToolEllipse.EllipseType.TwoPointsRadius:
						{
							// The ellipse is centered on the first point. In view-local
							// coordinates the horizontal offset to the pointer becomes bRadius and
							// the vertical offset becomes aRadius, so a first point (0,0) and a
							// pointer (3,2) give b=3 and a=2.
							Vector2 p0 = map2d.WCtoViewManC(tool.Points[0]);
							Vector2 p1 = map2d.WCtoViewManC(point);
							bRadius = Util.Abs(p1.x - p0.x);
							aRadius = Util.Abs(p1.y - p0.y);
							egs = new Ellipse3(tool.Points[0], bRadius, aRadius, toolCoord.ZAxis).Discretize();
							Lines3DAddPoly(egs);
						}
						break;
					case ToolEllipse.EllipseType.ThreePoints:
						{
							// Two picked points mark the ends of one axis. The center is their
							// midpoint, the rotation is the direction from the first point to the
							// second, and bRadius is half their distance. The pointer's distance
							// from the center becomes aRadius.
							if (tool.Count > 1)
							{
								Vector3 a = tool.Points[0];
								Vector3 b = tool.Points[1];
								Vector3 c = point;
								double rotation = (b - a).Angle;
								Vector3 ellCenter = a.MidPoint(b);
								bRadius = (b - ellCenter).Length;
								aRadius = (c - ellCenter).Length;
								egs = new Ellipse3(tool.Points[0].MidPoint(tool.Points[1]), bRadius, aRadius, toolCoord.ZAxis, rotation).Discretize();
								Lines3DAddPoly(egs);
							}
							else
							{
								// With one picked point only a line to the pointer is shown, and
								// egs keeps its previous value.
								Lines3DAddLine(new Line3(tool.Points[0], point));
							}
						}
						break;
					case ToolEllipse.EllipseType.TwoPointsDiameter:
						{
							Vector2 p0 = map2d.WCtoViewManC(tool.Points[0]);
							Vector2 p1 = map2d.WCtoViewManC(point);
							// The radii are half the extents of the box the two points span. For
							// example, (0,0) and (4,2) give center (2,1), b=2 and a=1.
							Vector2 center = p0.MidPoint(p1);
							bRadius = Util.Abs(p1.x - center.x);
							aRadius = Util.Abs(p1.y - center.y);
							Vector3 ellCenter = tool.Points[0].MidPoint(point);
							egs = new Ellipse3(ellCenter, bRadius, aRadius, toolCoord.ZAxis).Discretize();
							Lines3DAddPoly(egs);
						}
						break;
				}

				if (graphics == null)
					return;

				// The diameter line from the first point to the pointer is added only when drawing
				// to a Graphics, not when the hull is being refreshed.
				if (tool.WithDiameter)
				{
					Lines3DAddLine(new Line3(tool.Points[0], point));
				}

				base.Draw(graphics, viewMap, Vector3.zeroVector);

				using (GdiXorDrawing gdi = new GdiXorDrawing(graphics, lineWidth, lineColor))
				{
					Point p1 = new Point(dc.X, dc.Y - 10);
					Point p2 = new Point(dc.X, dc.Y + 10);
					gdi.DrawLine(p1, p2);

					p1.X = dc.X - 10;
					p1.Y = dc.Y;
					p2.X = dc.X + 10;
					p2.Y = dc.Y;
					gdi.DrawLine(p1, p2);
				}
			}
		}
		//--- GetCursorHull ---
		// ---------------------------------------------------------
		public IGeo3D GetCursorHull(Vector3 point, ViewMapGeo viewMap)
		{
			// A drawn, non-empty polyline is required first. The hull is the axis-aligned box of
			// that polyline projected along Z.
			if (!(viewMap.ViewMan is ViewMan2D) || egs == null || egs.PointCount == 0)
				return null;
			Draw(null, viewMap, point);
			return new Poly3(new Poly2(this.egs, Util.AxisType.Z).GetBBox().CreatePolygon());
		}

        //--- Datenkomponenten ---
        // ---------------------------------------------------------
        private Poly3 egs = null;
	}
}
