/*
 * Provides the standard GDI cursor for drawing tools. After the base Draw, it maps the point to
 * pixels and, by CursorType, draws rubber lines from the tool's existing points, a rectangle from
 * a single corner, or only a crosswire. The tool's type decides which points are used. cursorType
 * and cursorCrossWireAlways can be changed through the two properties between draws.
 */
using System.Drawing;
using Cad.CyCore.Tools;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyCore.Cursors;

namespace Cad.CyCore.Cursors
{
	public class CursorStandard : Cursor
	{
		public enum CursorType
		{
			None,
			CrossWire,
			RubberLine,
			RubberArrow,
			Rectangle
		}

		protected CursorStandard.CursorType cursorType = CursorType.None;

		/// <summary>
		/// When true, rubber-line and rectangle modes also get a crosswire.
		/// </summary>
		protected bool cursorCrossWireAlways = true;

		/// <summary>
		/// Pixel half-lengths of the crosswire arms, X for the horizontal arm and Y for the
		/// vertical one.
		/// </summary>
		public Point CrossWireSize { get; set; } = new Point(10, 10);

		public CursorStandard(Tool tool, CursorStandard.CursorType cursorType) : base(tool)
		{
			this.cursorType = cursorType;
		}

		public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
		{
			base.Draw(graphics, viewMap, point);
			Point cursorPoint = viewMap.WCtoDC(point);
			using (GdiXorDrawing xorDrawing = new GdiXorDrawing(graphics, lineWidth, lineColor))
			{
				bool drawCrossWire = cursorCrossWireAlways;
				switch (this.cursorType)
				{
					// These checks are not exclusive: each matching tool type adds its own lines.
					// The N-point case draws its polyline and then a segment from the last point
					// to the cursor.
					case CursorType.RubberLine:
					case CursorType.RubberArrow:
					{
						ToolTwoPoints twoPointsTool = Tool as ToolTwoPoints;
						if (twoPointsTool != null && twoPointsTool.Count > 0)
						{
							Point startPoint = viewMap.WCtoDC(twoPointsTool.StartPoint);
							xorDrawing.DrawLine(startPoint, cursorPoint);
						}
						ToolNPoints nPointsTool = Tool as ToolNPoints;
						if (nPointsTool != null && nPointsTool.Count > 0)
						{
							// With points A, B and C this draws A-B, B-C and then C to the cursor.
							for (int i = 0; i < nPointsTool.Count; i++)
							{
								if (i == nPointsTool.Count - 1)
								{
									Point pointPix = viewMap.WCtoDC(nPointsTool.Points[i]);
									xorDrawing.DrawLine(pointPix, cursorPoint);
								}
								else
								{
									Point pointPix = viewMap.WCtoDC(nPointsTool.Points[i]);
									Point nextPointPix = viewMap.WCtoDC(nPointsTool.Points[i + 1]);
									xorDrawing.DrawLine(pointPix, nextPointPix);
								}
							}
						}

						ToolRotate rotateTool = Tool as ToolRotate;
						if (rotateTool != null && rotateTool.StartPoint != null)
						{
							Point rotateStart = viewMap.WCtoDC(rotateTool.StartPoint);
							xorDrawing.DrawLine(rotateStart, cursorPoint);
						}

						ToolRotateInViewPlane rotateInViewPlaneTool = Tool as ToolRotateInViewPlane;
						if (rotateInViewPlaneTool != null && rotateInViewPlaneTool.StartPoint2D != null)
						{
							ViewMap2D vmap = viewMap as ViewMap2D;
							if (vmap != null)
							{
								Point rotateStart2D = vmap.ViewManCtoDC(rotateInViewPlaneTool.StartPoint2D);
								xorDrawing.DrawLine(rotateStart2D, cursorPoint);
							}
						}
						break;
					}
					case CursorType.Rectangle:
					{
						ToolNPoints nPointsTool = Tool as ToolNPoints;
						// The rectangle appears only while exactly one corner is set.
						if (nPointsTool != null && nPointsTool.Count == 1)
						{
							Point cornerPoint = viewMap.WCtoDC(nPointsTool.StartPoint);
							xorDrawing.DrawRectangle(cornerPoint, cursorPoint);
						}
						break;
					}
					case CursorType.CrossWire:
						drawCrossWire = true;
						break;
					// None returns here, so no crosswire is drawn even when cursorCrossWireAlways
					// is true.
					default:
						return;
				}
				if (drawCrossWire)
				{
					// With the default size and the cursor at (100, 50), the vertical arm runs
					// from (100, 40) to (100, 60) and the horizontal arm from (90, 50) to (110,
					// 50).
					Point crossStart = new Point(cursorPoint.X, cursorPoint.Y - CrossWireSize.Y);
					Point crossEnd = new Point(cursorPoint.X, cursorPoint.Y + CrossWireSize.Y);
					xorDrawing.DrawLine(crossStart, crossEnd);
					crossStart.X = cursorPoint.X - CrossWireSize.X;
					crossStart.Y = cursorPoint.Y;
					crossEnd.X = cursorPoint.X + CrossWireSize.X;
					crossEnd.Y = cursorPoint.Y;
					xorDrawing.DrawLine(crossStart, crossEnd);
				}
			}
		}

		public CursorStandard.CursorType TypeOfCursor
		{
			get
			{
				return cursorType;
			}
			set
			{
				cursorType = value;
			}
		}

		public bool DrawCrossWireAlways
		{
			get
			{
				return cursorCrossWireAlways;
			}
			set
			{
				cursorCrossWireAlways = value;
			}
		}
	}
}
