/*
 * Cursor for ToolConstraintLinePoint. On top of the standard crosswire, it draws the current snap
 * line in red and the tool's constraint line in green, each stretched across the visible area of
 * the start view. Once a constraint line exists, it also draws the parent tool's cursor. Draw3D
 * and Clear3D forward to the parent cursor under the same condition, and CurrentSnapLine holds the
 * snap line between draws.
 */
using System.Drawing;
using Cad.CyCore.Cursors;
using Cad.CyCore.Tools.PointConstruction;
using Cad.CyMath;
using Cad.CyMath.Geo2D;

namespace Cad.CyCore.Cursors.PointConstruction
{
	public class CursorConstraintLinePoint: CursorStandard
	{
		/// <summary>
		/// Used as view coordinates: its points go straight to ViewManCtoDC without WCtoViewManC.
		/// </summary>
		private Line2 curline;

		public CursorConstraintLinePoint(Tools.Tool tool, CursorType cursorType) : base(tool, cursorType)
		{
			this.cursorCrossWireAlways = true;
		}

		public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
		{
			base.Draw(graphics, viewMap, point);
			ToolConstraintLinePoint tool = this.tool as ToolConstraintLinePoint;
			if (tool == null) { return;}
			if (this.curline != null || tool.ConstraintLine != null)
			{
				ViewMap2D v2 = viewMap as ViewMap2D;
				// Non-2D maps, or maps without a form, draw nothing more here, not even the parent
				// cursor.
				if (v2 == null || v2.ViewForm == null) { return; }

				// Berechne den Abstand von der linken oberen Ecke des
				// Zeichenbereiches zur unteren rechten Ecke des Zeichenbereiches. Dieser Abstand
				// wird in den Viewkoordinaten des 2D-Ansichts angegeben und dient im weiteren
				// als Abstand für die Startpunkte der Cursoren
				Rectangle clientRect = v2.ViewForm.ClientRectangle;
				Vector2 topLeft = v2.DCtoViewManC(new Point(clientRect.Left, clientRect.Top));
				Vector2 bottomRight = v2.DCtoViewManC(new Point(clientRect.Right, clientRect.Bottom));
				// This is the visible diagonal in view units; extending a line that far both ways
				// from its start makes it span the window, so a 30 by 40 area gives 50.
				double viewDiagonal = topLeft.GetDistanceTo(bottomRight);

				if (this.curline != null && viewMap == tool.StartViewMap)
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

				if (tool.ConstraintLine != null)
				{
					if (viewMap == tool.StartViewMap)
					{
						// ConstraintLine is in world coordinates, so it is mapped to view
						// coordinates first.
						Vector2 lineStart = v2.WCtoViewManC(tool.ConstraintLine.p1);
						Vector2 lineEnd = v2.WCtoViewManC(tool.ConstraintLine.p2);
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
					// The parent cursor is drawn in every 2D map with a form, not only the start
					// view.
					tool.ParentTool.Cursor.Draw(graphics, viewMap, point);
				}
			}
		}

		public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
		{
			base.Draw3D(viewMap, point);
			ToolConstraintLinePoint tool = this.tool as ToolConstraintLinePoint;
			if (tool == null) { return; }
			if (tool.ConstraintLine != null)
			{
				// Keeps the parent's 3D preview in step with the 2D rule.
				tool.ParentTool.Cursor.Draw3D(viewMap, point);
			}
		}

		public override void Clear3D(IViewMapGeo viewMap)
		{
			base.Clear3D(viewMap);
			ToolConstraintLinePoint tool = this.tool as ToolConstraintLinePoint;
			if (tool == null) { return; }
			if (tool.ConstraintLine != null)
			{
				tool.ParentTool.Cursor.Clear3D(viewMap);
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
	}
}
