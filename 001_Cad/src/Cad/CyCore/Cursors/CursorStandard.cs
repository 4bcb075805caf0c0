using System.Drawing;
using Cad.CyCore.Tools;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyCore.Cursors;

namespace Cad.CyCore.Cursors
{
	/// <summary>
	/// The general XOR cursor. Depending on its CursorType it draws rubber lines or a rectangle
	/// from the tool's points, with an optional crosswire.
	/// </summary>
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

		protected bool cursorCrossWireAlways = true;

		public Point CrossWireSize { get; set; } = new Point(10, 10);

		public CursorStandard(Tool tool, CursorStandard.CursorType cursorType) : base(tool)
		{
			this.cursorType = cursorType;
		}

		public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
		{
			base.Draw(graphics, viewMap, point);
			Point cursorPoint = viewMap.WCtoDC(point);
			using (GdiXorDrawing gdixord = new GdiXorDrawing(graphics, lineWidth, lineColor))
			{
				CursorType csty = this.cursorType;
				// A crosswire is drawn for every type except None when cursorCrossWireAlways is
				// set. CrossWire forces it on.
				bool drawCrossWire = cursorCrossWireAlways;
				switch (csty)
				{
					case CursorType.RubberLine:
					case CursorType.RubberArrow:
					{
						// The casts are not exclusive, so every matching tool type adds its own
						// lines.
						ToolTwoPoints tooltwop = Tool as ToolTwoPoints;
						if (tooltwop != null && tooltwop.Count > 0)
						{
							Point startPoint = viewMap.WCtoDC(tooltwop.StartPoint);
							gdixord.DrawLine(startPoint, cursorPoint);
						}
						ToolNPoints toolnp = Tool as ToolNPoints;
						if (toolnp != null && toolnp.Count > 0)
						{
							// This draws the polyline through the placed points. The last point
							// connects to the cursor instead of to a following point.
							for (int i = 0; i < toolnp.Count; i++)
							{
								if (i == toolnp.Count - 1)
								{
									Point pointPix = viewMap.WCtoDC(toolnp.Points[i]);
									gdixord.DrawLine(pointPix, cursorPoint);
								}
								else
								{
									Point pointPix = viewMap.WCtoDC(toolnp.Points[i]);
									Point nextPointPix = viewMap.WCtoDC(toolnp.Points[i + 1]);
									gdixord.DrawLine(pointPix, nextPointPix);
								}
							}
						}

						ToolRotate toolra = Tool as ToolRotate;
						if (toolra != null && toolra.StartPoint != null)
						{
							Point rotateStart = viewMap.WCtoDC(toolra.StartPoint);
							gdixord.DrawLine(rotateStart, cursorPoint);
						}

						ToolRotateInViewPlane torp = Tool as ToolRotateInViewPlane;
						if (torp != null && torp.StartPoint2D != null)
						{
							ViewMap2D vmap = viewMap as ViewMap2D;
							if (vmap != null)
							{
								Point rotateStart2D = vmap.ViewManCtoDC(torp.StartPoint2D);
								gdixord.DrawLine(rotateStart2D, cursorPoint);
							}
						}
						break;
					}
					case CursorType.Rectangle:
					{
						ToolNPoints toolnp = Tool as ToolNPoints;
						// The rectangle is drawn only while exactly one corner has been placed.
						if (toolnp != null && toolnp.Count == 1)
						{
							Point cornerPoint = viewMap.WCtoDC(toolnp.StartPoint);
							gdixord.DrawRectangle(cornerPoint, cursorPoint);
						}
						break;
					}
					case CursorType.CrossWire:
						drawCrossWire = true;
						break;
					default:
						// None returns here, so no crosswire is drawn for it, whatever
						// cursorCrossWireAlways says.
						return;
				}
				if (drawCrossWire)
				{
					Point crossStart = new Point(cursorPoint.X, cursorPoint.Y - CrossWireSize.Y);
					Point crossEnd = new Point(cursorPoint.X, cursorPoint.Y + CrossWireSize.Y);
					gdixord.DrawLine(crossStart, crossEnd);
					crossStart.X = cursorPoint.X - CrossWireSize.X;
					crossStart.Y = cursorPoint.Y;
					crossEnd.X = cursorPoint.X + CrossWireSize.X;
					crossEnd.Y = cursorPoint.Y;
					gdixord.DrawLine(crossStart, crossEnd);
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
