/*
 * Draws the rubber-band preview for circle drawing in 2D views. The tool's circle type, its picked
 * points and the pointer give a center and radius. The circle is built with the view transform's Z
 * axis as its normal, discretized into a polyline and drawn together with a small XOR cross at the
 * pointer. GetCursorHull calls Draw without Graphics only to refresh that polyline for a point,
 * and it returns the polyline's bounding rectangle as a polygon.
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
	/// Cursor spezifisch für Kreiszeichnung
	/// </summary>
	public class CursorCircle : Cursor, ISnapableCursor
	{
		//--- Constructor ---
		// ---------------------------------------------------------
		public CursorCircle(Tool Tool)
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

			Vector3 center = new Vector3();
			double radius = 0.0;

			// When the tool has no picked points, nothing further is drawn, not even the cross.
			Lines3DClear();

			ToolCircle tool = Tool as ToolCircle;
			if (tool != null && tool.Count > 0)
			{
				// If the view manager is not a ViewMan2D, the identity matrix supplies the
				// circle's normal.
				Matrix4 toolCoord = new Matrix4();
				toolCoord.InitIdentity();
				ViewMan2D viewMan2D = map2d.ViewMan as ViewMan2D;
				if (viewMan2D != null)
					toolCoord = viewMan2D.Transform;

				switch (tool.Type)
				{
					case ToolCircle.CircleType.TwoPointsRadius:
						{
							// The first point is the center. For example, a first point (0,0,0)
							// and a pointer at (3,4,0) give radius 5.
							radius = tool.Points[0].GetDistanceTo(point);
							center = tool.Points[0];
						}
						break;
					case ToolCircle.CircleType.ThreePoints:
						{
							// With only one picked point, a three-point circle is previewed as a
							// diameter circle from that point to the pointer.
							if (tool.Count == 1)
								goto case ToolCircle.CircleType.TwoPointsDiameter;

							// The circumcircle is found in view-local 2D coordinates. If no center
							// is returned, the center stays at the origin with radius 0.
							Vector2 p0 = map2d.WCtoViewManC(tool.Points[0]);
							Vector2 p1 = map2d.WCtoViewManC(tool.Points[1]);
							Vector2 p2 = map2d.WCtoViewManC(point);
							Vector2 vMC = ToolCircle.GetCenterFromThreePoints(p0, p1, p2);
							if (vMC != null)
							{
								radius = vMC.GetDistanceTo(p2);
								center = map2d.ViewManCtoWC(vMC);
							}
						}
						break;
					case ToolCircle.CircleType.TwoPointsDiameter:
						{
							// For example, (0,0) and (6,8) give center (3,4) and radius 5.
							radius = tool.Points[0].GetDistanceTo(point) / 2;
							center = tool.Points[0].MidPoint(point);
						}
						break;
					case ToolCircle.CircleType.TwoPointsRectangle:
						{
							center = tool.Points[0].MidPoint(point);

							Vector2 p0 = map2d.WCtoViewManC(tool.Points[0]);
							Vector2 p1 = map2d.WCtoViewManC(point);

							// The radius is half the shorter side of the view-aligned rectangle
							// the two points span. Sides of 6 and 4 give radius 2, so the circle
							// fits inside the rectangle.
							double vertical = (Util.Abs(p1.y - p0.y)) / 2.0;
							double horizontal = (Util.Abs(p1.x - p0.x)) / 2.0;

							radius = vertical;
							if (horizontal < vertical)
							{
								radius = horizontal;
							}
						}
						break;
				}

				// The circle is built before the null-graphics check, because GetCursorHull passes
				// null only to refresh egr.
				egr = new Circle3(center, radius, toolCoord.ZAxis).Discretize();

				if (graphics == null)
					return;

				Lines3DAddPoly(egr);

				base.Draw(graphics, viewMap, Vector3.zeroVector);

				// The XOR cross spans 10 pixels on each side of the pointer.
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
			if (!(viewMap.ViewMan is ViewMan2D) || egr == null || egr.PointCount == 0)
				return null;
			Draw(null, viewMap, point);
			return new Poly3(new Poly2(this.egr, Util.AxisType.Z).GetBBox().CreatePolygon());
		}

		//--- Datenkomponenten ---
		// ---------------------------------------------------------
		private Poly3 egr = null;
	}
}
