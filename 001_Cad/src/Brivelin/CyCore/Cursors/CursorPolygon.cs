/*
 * Draws the rubber-band preview for polygon drawing. The tool's points plus the pointer form a
 * polyline, which is drawn with the lengths of its last segments and an XOR cross at the pointer.
 * In 3D the same points are filled as a polygon that faces the camera, but only when the cursor is
 * constructed with show3D. If the tool also implements IRestrictedAreaTool, the pointer point is
 * moved back so the bounding box stays within MaxWidth and MaxHeight. The result is then stored in
 * the tool's RestrictedPoly.
 */
using System.Drawing;

using Brivelin.CyCore.Tools;
using Brivelin.CyMath;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyUtil;
using Line2 = Brivelin.CyMath.Geo2D.Line2;

namespace Brivelin.CyCore.Cursors
{
	/// <summary>
	/// Cursor spezifisch für Polygonzeichnung
	/// </summary>
	public class CursorPolygon : Cursor
	{
        //--- Constructor ---
        // ---------------------------------------------------------
		public CursorPolygon(Tool tool)
			: this(tool, false)
		{
		}
		public CursorPolygon(Tool tool, bool show3D)
			: base(tool)
		{
			if (show3D)
			{
				CreateDefaultCursor3D();
			}
			else
			{
				// With the draw flags cleared, DrawCursor3D is not set, so Draw3D clears its
				// geometry and returns without drawing.
				drawFlags = CursorDrawingFlags.None;
			}
		}

		//"Overrides"
		// ---------------------------------------------------------
		//--- Draw ---
		// ---------------------------------------------------------
		public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
		{
			Point dc = viewMap.WCtoDC(point);

			ToolPolygon tool = Tool as ToolPolygon;
			if (tool != null && tool.Poly.PointCount > 0)
			{
				Lines3D.Clear();

				IRestrictedAreaTool restrictedTool = tool as IRestrictedAreaTool;

				// Both are copies, so appending and clamping the pointer leave the tool's polygon
				// and the caller's point unchanged.
				Poly3 poly = new Poly3(tool.Poly);
				Vector3 p = new Vector3(point);

				if (restrictedTool != null)
				{
					// With fewer than two tool points, only the first segment is clamped here.
					if (tool.Poly.Points.Count < 2)
					{
						Vector3 secondP3D = poly.Points.Count == 1 ? tool.CurrentPoint
																   : poly.Points[1];
						Line3 line3D = new Line3(poly.Points[0], secondP3D);
						BBox3 bBox = line3D.GetBBox();

						// If the segment is more than 1e-05 wider than MaxWidth, the pointer moves
						// back in x by the excess and follows the segment's slope in y. For
						// example, width 12 with MaxWidth 10 moves x 2 units toward the first
						// point.
						if (bBox.Width > restrictedTool.MaxWidth + 1e-05)
						{
							double test = bBox.Width - restrictedTool.MaxWidth;
							if (line3D.p1.x > line3D.p2.x) test = -test;

							p.x -= test;
							p.y -= test * line3D.Slope;

							line3D.p2.CopyValuesFrom(p);
							bBox = line3D.GetBBox();
						}

						// If the segment is still deeper than MaxHeight, y moves back by the
						// excess. The new x is where the segment's line meets a horizontal line at
						// that y, built between x = ±100000.
						if (bBox.Depth > restrictedTool.MaxHeight)
						{
							double test = bBox.Depth - restrictedTool.MaxHeight;
							if (line3D.p1.y < line3D.p2.y) test = -test;

							p.y += test;

							Line3 canditate = new Line3(new Vector3(-100000.0, p.y, p.z), new Vector3(100000.0, p.y, p.z));
							IntersectionResult intResult = line3D.Intersection(canditate);
							if (intResult.IsIntersecting)
							{
								p.x = intResult.Intersection3.x;
							}
						}

						// RestrictedPoly is created from the copy on first use. While its point
						// count matches the copy, its last point follows the clamped pointer;
						// otherwise the clamped point is appended.
						if (restrictedTool.RestrictedPoly == null)
						{
							restrictedTool.RestrictedPoly = new Poly3(poly);
						}
						else if (restrictedTool.RestrictedPoly.PointCount == poly.PointCount)
						{
							restrictedTool.RestrictedPoly.Points[restrictedTool.RestrictedPoly.Points.Count - 1].CopyValuesFrom(p);
						}
						else
						{
							restrictedTool.RestrictedPoly.Points.Add(p);
						}
					}
					else
					{
						// With two or more points, CheckRestrictions clamps and draws the polygon.
						// The return skips the normal drawing and the XOR cross.
						poly.Points.Add(p);
						CheckRestrictions(poly, graphics, viewMap, restrictedTool);
						return;
					}
				}

				poly.Points.Add(p);
				Lines3DAddPoly(poly);

				base.Draw(graphics, viewMap, new Vector3());

				if (lines3D.Count > 0)
				{
					// The labels show the length of the second-to-last collected line, or of the
					// only line, and then the length of the last line.
					DrawLineLength(viewMap as ViewMap2D, graphics, lines3D[lines3D.Count == 1 ? 0 : lines3D.Count - 2]);
				}
				if (lines3D.Count > 1)
				{
					DrawLineLength(viewMap as ViewMap2D, graphics, lines3D[lines3D.Count - 1]);
				}
			}

			// The cross is drawn even when the tool has no points yet.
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
		void CheckRestrictions(Poly3 line3D, Graphics graphics, IViewMapGeo viewMap, IRestrictedAreaTool restrictedTool)
		{
			BBox3 bBox = line3D.GetBBox();

			// p is the polygon's own last point object, so shifting p changes line3D. That is why
			// the bounding box is recomputed after the width step.
			Vector3 p = line3D.Points[line3D.PointCount - 1];
			Line3 differenceLine = new Line3(line3D.Points[0], line3D.Points[line3D.PointCount - 1]);
			// If the last point lies right of the first, the direction for the width step comes
			// from the last two points instead.
			if (differenceLine.p1.x < differenceLine.p2.x)
			{
				//wir sind auf dem Rückweg, spannen eine neue Differenzlinie auf
				differenceLine = new Line3(line3D.Points[line3D.PointCount - 2], line3D.Points[line3D.PointCount - 1]);
			}

			if (bBox.Width > restrictedTool.MaxWidth)
			{
				double test = bBox.Width - restrictedTool.MaxWidth;

				// The sign makes the shift move the last point back toward the rest of the
				// polygon.
				if (differenceLine.p1.x > differenceLine.p2.x) test = -test;

				p.x -= test;

				bBox = line3D.GetBBox();
			}

			if (bBox.Depth > restrictedTool.MaxHeight)
			{
				double test = bBox.Depth - restrictedTool.MaxHeight;

				// The depth step always uses the line from the first point to the last point for
				// its direction.
				differenceLine = new Line3(line3D.Points[0], line3D.Points[line3D.PointCount - 1]);
				if (differenceLine.p1.y < differenceLine.p2.y) test = -test;

				p.y += test;
			}

			// Expects RestrictedPoly to exist, as it is created while the first segment is drawn.
			restrictedTool.RestrictedPoly.CopyValuesFrom(line3D);

			bBox = line3D.GetBBox();

			Lines3DAddPoly(line3D);

			// The last line's length is labelled first, then the second-to-last line's.
			if (lines3D.Count > 0)
			{
				DrawLineLength(viewMap as ViewMap2D, graphics, lines3D[lines3D.Count - 1]);
			}
			if (lines3D.Count > 1)
			{
				DrawLineLength(viewMap as ViewMap2D, graphics, lines3D[lines3D.Count - 2]);
			}

			base.Draw(graphics, viewMap, new Vector3());
		}
		
		//--- Draw3D ---
		// ---------------------------------------------------------
		public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
		{
			ViewMap3D viewMap3D = viewMap as ViewMap3D;
			if(viewMap3D == null)
				return;

			if (visuObject == null)
				return;
			visuObject.Lines3D.Clear();
			// The faces are cleared before the flag check, so a cursor without 3D drawing shows no
			// leftover faces.
			visuFaces.ClearGeometry();

			if(!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D))
				return;

			ToolPolygon tool3D = tool as ToolPolygon;
			if (tool3D != null && tool3D.Poly.PointCount > 0)
			{
				// The tool's polygon is cloned, so adding the pointer does not change it.
				Poly3 polygon = (Poly3)tool3D.Poly.Clone();
				polygon.Points.Add(point);

				Vector3 normalVec = null;
				// A plane normal needs at least three points. The normal is inverted when it
				// points along the camera direction, so the filled face turns toward the viewer.
				// Without a plane, unitZ is used.
				if (polygon.PointCount >= 3)
				{
					Plane plane = polygon.GetPolygonPlane();
					if (plane != null)
					{
						normalVec = plane.Normal;

						if (viewMap3D.Camera.Direction.DotProduct(normalVec) > 0.0)
						{
							normalVec.Invert();
						}
					}
				}

				DrawPolygon3D(polygon, normalVec ?? Vector3.unitZ);
			}

			viewMap3D.AddVisuObject(visuObject);
			// The crosswire is drawn after the node is added to the view, so it is drawn only when
			// the early returns above were passed.
			DrawCrosswire3D(point);
		}
	}
}
