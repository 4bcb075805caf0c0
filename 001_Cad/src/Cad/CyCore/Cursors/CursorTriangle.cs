/*
 * Draws the 2D rubber-band preview for the triangle tool and a small crosshair at the cursor. It
 * also draws a 3D preview of a polygon tool's points plus the cursor. Draw rebuilds the preview
 * triangle from the tool's state and the mouse position, writes it back into the tool's triangle,
 * and labels the lengths of the last edges. The tool's Count says how many inputs are fixed, and
 * Type selects how the third corner is placed.
 */
using Cad.CyCore.Tools;
using Cad.CyMath;
using Cad.CyUtil;
using Cad.CyMath.Geo3D;
using Cad.CyVisu.Collections;
using System;
using System.Drawing;
using Cad.MiveTro;

namespace Cad.CyCore.Cursors
{
	public class CursorTriangle : Cursor
	{
		public CursorTriangle(Tool tool)
			: this(tool, false)
		{
		}

		/// <summary>
		/// With show3D false the draw flags are cleared, so Draw3D finds no DrawCursor3D flag and
		/// draws nothing.
		/// </summary>
		public CursorTriangle(Tool tool, bool show3D)
			: base(tool)
		{
			if (show3D)
			{
				this.CreateDefaultCursor3D();
			}
			else
			{
				this.drawFlags = CursorDrawingFlags.None;
			}
		}

		public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
		{
			Point point2 = viewMap.WCtoDC(point);
			ToolTriangle toolTriangle = this.Tool as ToolTriangle;
			if (toolTriangle != null && toolTriangle.Count > 0)
			{
				this.Lines3D.Clear();
				Triangle3 triangle = new Triangle3(toolTriangle.Triangle);
				Vector3 vector = new Vector3(point);
				if (toolTriangle.Count == 1)
				{
					if (toolTriangle.Type == TriangleType.Isoceles)
					{
						triangle.p1 = new Vector3(toolTriangle.StartPoint);
						Line3 line = new Line3(toolTriangle.Triangle.p1, vector);
						triangle.p2 = new Vector3(vector);
						// Bases shorter than 1E-05 are skipped, which avoids a degenerate
						// direction; the tool's triangle is not updated in that case.
						if (line.Length < 1E-05)
						{
							return;
						}
						line.SwapDirection(true);
						// The apex lies L/2·√3 from the base midpoint, the height of an
						// equilateral triangle over base L; for L = 2 that is about 1.732.
						double num = line.Length / 2.0 * Cad.CyMath.Util.Sqrt(3f);
						Vector3 linePoint = line.CreateCollinearPoint(line.Length / 2.0);
						// The apex goes to the side of the base on which the mouse lies relative
						// to the start point.
						Line3 line2 = line.CreateParallel((vector.y < toolTriangle.StartPoint.y) ? (0.0 - num) : num);
						triangle.p3 = line2.PerpendicularPoint(linePoint);
						this.Lines3DAddLine(line);
					}
					else
					{
						triangle.p1 = new Vector3(toolTriangle.StartPoint);
						triangle.p2 = new Vector3(toolTriangle.CurrentPoint);
						toolTriangle.Triangle.p2 = triangle.p2;
						Line3 line3 = new Line3(triangle.p1, triangle.p2);
						if (line3.Length < 1E-05)
						{
							return;
						}
						this.Lines3DAddLine(line3);
					}
				}
				else if (toolTriangle.Count == 2)
				{
					// With two points fixed, the mouse only picks the side of the base; the
					// distance of the apex from the base midpoint stays L/2·√3.
					if (toolTriangle.Type == TriangleType.Isoceles)
					{
						Line3 line = new Line3(triangle.p1, triangle.p2);
						if (line.Length < 1E-05)
						{
							return;
						}
						double num2 = line.Length / 2.0 * Cad.CyMath.Util.Sqrt(3f);
						Vector3 vector2 = line.CreateCollinearPoint(line.Length / 2.0);
						line.PerpendicularPoint(vector);
						// A 10-unit line through the mouse, parallel to the base; the foot of the
						// perpendicular from the base midpoint onto it gives the direction from
						// the midpoint toward the mouse's side.
						Line3 line4 = new Line3(vector, line.GetDirection(), 10.0);
						Vector3 vector3 = line4.PerpendicularPoint(vector2);
						Line3 line5 = new Line3(vector2, vector3);
						if (line5.Length < 1E-05)
						{
							return;
						}
						vector3 = line5.CreateCollinearPoint(num2);
						triangle.p3 = vector3;
						this.Lines3DAddPoly(triangle.CreatePolygon());
					}
					else
					{
						Line3 line6 = new Line3(triangle.p1, triangle.p2);
						if (line6.Length < 1E-05)
						{
							return;
						}
						Vector3 linePoint2 = line6.CreateCollinearPoint(line6.Length / 2.0);
						// Here the apex is the foot of that perpendicular itself, so it sits over
						// the base midpoint at the mouse's distance from the base.
						line6.PerpendicularPoint(vector);
						Line3 line7 = new Line3(vector, line6.GetDirection(), 10.0);
						Vector3 vector4 = line7.PerpendicularPoint(linePoint2);
						triangle.p3 = vector4;
						this.Lines3DAddPoly(triangle.CreatePolygon());
					}
				}
				else if (toolTriangle.Count == 3)
				{
					// The base comes from the tool's stored triangle; the apex side is chosen by
					// comparing the mouse y with p1.y.
					Line3 line8 = new Line3(toolTriangle.Triangle.p1, toolTriangle.Triangle.p2);
					triangle.p2 = new Vector3(vector);
					if (line8.Length < 1E-05)
					{
						return;
					}
					line8.SwapDirection(true);
					double num3 = line8.Length / 2.0 * Cad.CyMath.Util.Sqrt(3f);
					Vector3 vector5 = line8.CreateCollinearPoint(line8.Length / 2.0);
					Line3 line9 = line8.CreateParallel((vector.y < triangle.p1.y) ? (0.0 - num3) : num3);
					Vector3 vector6 = line9.PerpendicularPoint(vector5);
					triangle.p3 = vector6;
					this.Lines3DAddPoly(triangle.CreatePolygon());
				}
				// Storing the preview back into the tool lets the tool take over exactly the shape
				// that was shown.
				toolTriangle.Triangle.CopyValuesFrom(triangle);
				base.Draw(graphics, viewMap, new Vector3());
				if (this.lines3D.Count > 0)
				{
					// One line gets one label at index 0; with more lines the last two are
					// labelled, e.g. three lines give indices 1 and 2.
					int index = (this.lines3D.Count == 1) ? 0 : (this.lines3D.Count - 2);
					base.DrawLineLength(viewMap as ViewMap2D, graphics, this.lines3D[index]);
					if (this.lines3D.Count > 1)
					{
						base.DrawLineLength(viewMap as ViewMap2D, graphics, this.lines3D[this.lines3D.Count - 1]);
					}
				}
			}
			// The crosshair spans 10 device pixels each way from the cursor and is drawn even when
			// there is no triangle preview.
			using (GdiXorDrawing gdiXorDrawing = new GdiXorDrawing(graphics, this.lineWidth, this.lineColor))
			{
				Point point3 = new Point(point2.X, point2.Y - 10);
				Point point4 = new Point(point2.X, point2.Y + 10);
				gdiXorDrawing.DrawLine(point3, point4);
				point3.X = point2.X - 10;
				point3.Y = point2.Y;
				point4.X = point2.X + 10;
				point4.Y = point2.Y;
				gdiXorDrawing.DrawLine(point3, point4);
			}
		}

		public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
		{
			ViewMap3D viewMap3D = viewMap as ViewMap3D;
			if (viewMap3D != null && this.visuObject != null)
			{
				this.visuObject.Lines3D.Clear();
				this.visuFaces.ClearGeometry();
				if (base.drawFlags.AnyFlagsSet(CursorDrawingFlags.DrawCursor3D))
				{
					// Only a polygon tool produces a 3D preview here; the cursor point is appended
					// directly, and the normal is turned toward the camera, with unit Z as the
					// fallback.
					ToolPolygon toolPolygon = this.Tool as ToolPolygon;
					if (toolPolygon != null && toolPolygon.Poly.PointCount > 0)
					{
						Poly3 poly = (Poly3)toolPolygon.Poly.Clone();
						poly.Points.Add(point);
						Vector3 vector = null;
						if (poly.PointCount >= 3)
						{
							Plane polygonPlane = poly.GetPolygonPlane();
							if (polygonPlane != null)
							{
								vector = polygonPlane.Normal;
								if (viewMap3D.Camera.Direction.DotProduct(vector) > 0.0)
								{
									vector.Invert();
								}
							}
						}
						this.DrawPolygon3D(poly, vector ?? Vector3.unitZ, null);
					}
					viewMap3D.AddVisuObject(this.visuObject);
					this.DrawCrosswire3D(point, null);
				}
			}
		}
	}
}
