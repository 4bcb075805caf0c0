/*
 * Draws a 2D rotation preview for ToolRotateInViewPlane in the view map where the rotation
 * started. It shows the outlines of the objects being rotated, turned about StartPoint2D by the
 * tool's current angle. It also draws a crosswire at the cursor, a line from the center to the
 * cursor, a line of equal length along the tool's base axis, and an arc between the two. Outline
 * edges are gathered once from each object's 2D polygon, then rotated and mapped to pixels on
 * every draw.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Cad.CyCore.Tools;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo3D;
using Cad.CyCore.Cursors;

namespace Cad.CyCore.Cursors
{
	public class CursorRotateInViewPlane : CursorStandard
	{
		private readonly Line2List outlineLines = new Line2List();

		public CursorRotateInViewPlane(Tools.Tool tool) : base(tool, CursorType.None)
		{
		}

		public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
		{
			if (graphics == null || viewMap == null || point == null)
				{
					return;
				}

			// Only the start view map draws the preview.
			if (viewMap != tool.StartViewMap)
			{
				return;
			}

			using (var xorDrawing = new GdiXorDrawing(graphics, lineWidth, lineColor))
			{
				var cursorPoint = viewMap.WCtoDC(point);
				var viewMap2D = viewMap as ViewMap2D;
				if (viewMap2D == null)
				{
					return;
				}

				var viewMan2D = viewMap2D.ViewMan2D;
				if (viewMan2D == null)
				{
					return;
				}

				var rotateTool = tool as ToolRotateInViewPlane;
				if (rotateTool != null)
				{
					if (rotateTool.StartPoint2D == null)
					{
						return;
					}

					var center = new Vector3(rotateTool.StartPoint2D);
					var angle = rotateTool.CalculateAngle(point);
					// In top and plan views the angle's sign is flipped before the matrix is
					// built.
					if (rotateTool.StartViewMap.ViewMan is ViewManTopView || rotateTool.StartViewMap.ViewMan is ViewManPlan)
					{
						angle = -angle;
					}

					// The matrix rotates about the Z axis and is shifted by the inverted center
					// before and by the center after, so the outline turns around StartPoint2D
					// rather than the origin.
					var rotation = new Matrix4();
					rotation.InitAxisRotated(new Vector3(0.0, 0, 1.0), angle);
					rotation.PreTranslate(center.Inverted());
					rotation.PostTranslate(center);

					// Filled on the first draw and never cleared in this class, so later draws
					// reuse the same edges.
					if (outlineLines.Count == 0)
					{
						foreach (var transformable in rotateTool.TransformableObjects)
						{
							var poly = ((BaseObject)transformable).GetPoly2D(viewMan2D);
							if (poly != null)
							{
								for (var i = 0; i < poly.PointCount; i++)
								{
									// Wrapping to index 0 closes each polygon: four points give
									// edges 0-1, 1-2, 2-3 and 3-0.
									var next = i + 1;
									if (next >= poly.PointCount)
									{
										next = 0;
									}

									var p1 = poly.Points[i];
									var p2 = poly.Points[next];
									outlineLines.Add(new Line2(p1.x, p1.y, p2.x, p2.y));
								}
							}
						}
					}

					var pixelLines = new LinePixList();
					foreach (var line in outlineLines)
					{
						var start = new Vector2(line.p1);
						var end = new Vector2(line.p2);
						start.Transform(rotation);
						end.Transform(rotation);
						var startPix = viewMap2D.ViewManCtoDC(start);
						var endPix = viewMap2D.ViewManCtoDC(end);
						var pixLine = new LinePix(startPix.X, startPix.Y, endPix.X, endPix.Y);
						// Edges that map to an equal pixel line, as when two objects share a side,
						// are drawn once.
						var exists = false;
						foreach (var existing in pixelLines)
						{
							exists = existing.Equals(pixLine);
							if (exists)
							{
								break;
							}
						}

						if (!exists)
						{
							pixelLines.Add(pixLine);
						}
					}

					foreach (var pixelLine in pixelLines)
					{
						xorDrawing.DrawLine(pixelLine.p1, pixelLine.p2);
					}

					var crossStart = new Point(cursorPoint.X, cursorPoint.Y - 10);
					var crossEnd = new Point(cursorPoint.X, cursorPoint.Y + 10);
					xorDrawing.DrawLine(crossStart, crossEnd);
					crossStart.X = cursorPoint.X - 10;
					crossStart.Y = cursorPoint.Y;
					crossEnd.X = cursorPoint.X + 10;
					crossEnd.Y = cursorPoint.Y;
					xorDrawing.DrawLine(crossStart, crossEnd);

					// The radius is the cursor's distance from the center. The base-axis line has
					// that length and the arc uses 0.75 of it, so 8 units gives an arc circle of
					// radius 6.
					var center2D = new Vector2(rotateTool.StartPoint2D);
					var cursor2D = viewMap2D.WCtoViewManC(point);
					var centerPix = viewMap2D.ViewManCtoDC(rotateTool.StartPoint2D);
					xorDrawing.DrawLine(centerPix, cursorPoint);
					var radius = center2D.GetDistanceTo(cursor2D);
					var axisPix = viewMap2D.ViewManCtoDC(center2D + rotateTool.BaseAxis2D * radius);
					xorDrawing.DrawLine(axisPix, centerPix);

					var arcCircle = new Circle2(center2D, radius * 0.75d);
					arcCircle.GetCorners(out var corner1, out var corner2);
					var corner1Pix = viewMap2D.ViewManCtoDC(corner1);
					var corner2Pix = viewMap2D.ViewManCtoDC(corner2);
					var arcEnd = cursorPoint;
					var arcStart = axisPix;
					xorDrawing.DrawArc(corner1Pix, corner2Pix, arcStart, arcEnd);
				}
			}
		}

		/// <summary>
		/// This cursor has no 3D preview.
		/// </summary>
		public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
		{
		}
	}
}
