/*
 * Cursor for ToolIntersectionPoint. Besides the standard crosswire, it draws the current snap line
 * in red and the first chosen intersection line in green, both stretched across the visible area.
 * It draws the parent tool's cursor at the stored intersection point instead of the mouse point.
 * All 2D drawing happens only in the tool's current view map. The three properties hold the lines
 * and the point between draws, and Draw3D and Clear3D forward to the parent cursor on the same
 * condition.
 */
using System.Drawing;
using Cad.CyCore.Cursors;
using Cad.CyCore.Tools.PointConstruction;
using Cad.CyMath;
using Cad.CyMath.Geo2D;

namespace Cad.CyCore.Cursors.PointConstruction
{
	public class CursorIntersectionPoint: CursorStandard
	{
		/// <summary>
		/// This line and firstintline are used as view coordinates and go straight to ViewManCtoDC.
		/// </summary>
		private Line2 curline;
		private Line2 firstintline;
		/// <summary>
		/// Null until set; the parent cursor is drawn only while it is set and the tool holds at
		/// least one point.
		/// </summary>
		private Vector3 intpoint;

		public CursorIntersectionPoint(Tools.Tool tool, CursorType cursorType): base(tool, cursorType)
		{
			this.cursorCrossWireAlways = true; 
		}

		public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
		{
			base.Draw(graphics, viewMap, point);
			if (this.curline != null || this.firstintline != null)
			{
				// This checks CurrentViewMap, where the other point-construction cursors in this
				// folder check StartViewMap.
				if (viewMap == tool.CurrentViewMap)
				{
					ViewMap2D v2 = viewMap as ViewMap2D;
					if (v2 == null || v2.ViewForm == null) { return; }

					// Berechne den Abstand von der linken oberen Ecke des
					// Zeichenbereiches zur unteren rechten Ecke des Zeichenbereiches. Dieser Abstand
					// wird in den Viewkoordinaten des 2D-Ansichts angegeben und dient im weiteren
					// als Abstand für die Startpunkte der Cursoren
					Rectangle clientRect = v2.ViewForm.ClientRectangle;
					Vector2 topLeft = v2.DCtoViewManC(new Point(clientRect.Left, clientRect.Top));
					Vector2 bottomRight = v2.DCtoViewManC(new Point(clientRect.Right, clientRect.Bottom));
					// This is the visible diagonal in view units; each line runs that far both
					// ways from its first point, so a 30 by 40 area gives 50.
					double viewDiagonal = topLeft.GetDistanceTo(bottomRight);

					if (this.curline != null)
					{
						Vector2 lineStart = new Vector2(this.curline.p1);
						Vector2 lineEnd = new Vector2(this.curline.p2);
						Vector2 direction = lineEnd.SubtractNormalized(lineStart);
						Vector2 farPoint = lineStart.AddedToPoint(viewDiagonal, direction);
						Vector2 farPointInverted = lineStart.AddedToPoint(viewDiagonal, direction.Inverted());

						Point pixStart = v2.ViewManCtoDC(farPoint);
						Point pixEnd = v2.ViewManCtoDC(farPointInverted);
						using (var gdixorSnap = new GdiXorDrawing(graphics, 1, GdiXorDrawing.RGB(255, 0, 0)))
						{
							gdixorSnap.DrawLine(pixStart, pixEnd);
						}
					}

					if (this.firstintline != null)
					{
						Vector2 lineStart = new Vector2(this.firstintline.p1);
						Vector2 lineEnd = new Vector2(this.firstintline.p2);
						Vector2 direction = lineEnd.SubtractNormalized(lineStart);
						Vector2 farPoint = lineStart.AddedToPoint(viewDiagonal, direction);
						Vector2 farPointInverted = lineStart.AddedToPoint(viewDiagonal, direction.Inverted());

						Point pixStart = v2.ViewManCtoDC(farPoint);
						Point pixEnd = v2.ViewManCtoDC(farPointInverted);
						using (var gdixorCp = new GdiXorDrawing(graphics, 1, GdiXorDrawing.RGB(0, 255, 0)))
						{
							gdixorCp.DrawLine(pixStart, pixEnd);
						}
					}

					if (this.intpoint != null)
					{
						ToolIntersectionPoint intersectionTool = this.tool as ToolIntersectionPoint;
						if (intersectionTool != null && intersectionTool.Count > 0)
						{
							// The parent cursor gets intpoint, not the mouse point, so its preview
							// sits on the intersection.
							intersectionTool.ParentTool.Cursor.Draw(graphics, viewMap, this.intpoint);
						}
					}
				}
			}
		}

		public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
		{
			base.Draw3D(viewMap, point);
			// Same condition as in Draw, but without the view map check.
			if (this.intpoint != null)
			{
				ToolIntersectionPoint intersectionTool = this.tool as ToolIntersectionPoint;
				if (intersectionTool != null && intersectionTool.Count > 0)
				{
					intersectionTool.ParentTool.Cursor.Draw3D(viewMap, this.intpoint);
				}
			}
		}

		public override void Clear3D(IViewMapGeo viewMap)
		{
			base.Clear3D(viewMap);
			if (this.intpoint != null)
			{
				ToolIntersectionPoint intersectionTool = this.tool as ToolIntersectionPoint;
				if (intersectionTool != null && intersectionTool.Count > 0)
				{
					intersectionTool.ParentTool.Cursor.Clear3D(viewMap);
				}
			}
		}

		public Line2 CurrentSnapLine
		{
			get
			{
				return curline;
			}
			set
			{
				curline = value;
			}
		}

		public Line2 FirstIntersectionLine
		{
			get
			{
				return firstintline;
			}
			set
			{
				firstintline = value;
			}
		}

		public Vector3 IntersectionPoint
		{
			get
			{
				return intpoint;
			}
			set
			{
				intpoint = value;
			}
		}
	}
}
