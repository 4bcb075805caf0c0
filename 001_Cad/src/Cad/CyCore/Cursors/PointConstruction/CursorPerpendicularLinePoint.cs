/*
 * Cursor for ToolPerpendicularLinePoint. In the start view it adds the tool's snap line in red and
 * its constraint line in green to the standard crosswire, both stretched across the visible area.
 * It draws the parent tool's cursor once the tool holds two points. Both lines come in world
 * coordinates and are mapped to view coordinates first, and the 3D methods only call the base
 * class.
 */
using System.Drawing;
using Cad.CyCore.Cursors;
using Cad.CyCore.Tools.PointConstruction;
using Cad.CyMath;
using Cad.CyMath.Geo2D;

namespace Cad.CyCore.Cursors.PointConstruction
{
	public class CursorPerpendicularLinePoint: CursorStandard
	{
		public CursorPerpendicularLinePoint(Tools.Tool tool, CursorType cursorType) : base(tool, cursorType)
		{
			cursorCrossWireAlways = true;
		}

		public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
		{
			base.Draw(graphics, viewMap, point);
			ToolPerpendicularLinePoint tool = this.tool as ToolPerpendicularLinePoint;
			if (tool == null) { return; }
			if (tool.SnapLine != null || tool.ConstraintLine != null)
			{
				ViewMap2D v2 = viewMap as ViewMap2D;
				// Non-2D maps, or maps without a form, draw nothing beyond the base cursor.
				if (v2 == null || v2.ViewForm == null) { return; }

				// Berechne den Abstand von der linken oberen Ecke des Zeichenbereiches zur unteren rechten Ecke
				// des Zeichenbereiches. Dieser Abstand wird in den Viewkoordinaten des 2D-Ansichts angegeben und
				// dient im weiteren als Abstand für die Startpunkte der Cursoren
				Rectangle clientRect = v2.ViewForm.ClientRectangle;
				Vector2 topLeft = v2.DCtoViewManC(new Point(clientRect.Left, clientRect.Top));
				Vector2 bottomRight = v2.DCtoViewManC(new Point(clientRect.Right, clientRect.Bottom));
				// This is the visible diagonal in view units; a line extended that far both ways
				// from its start crosses the window, so a 30 by 40 area gives 50.
				double viewDiagonal = topLeft.GetDistanceTo(bottomRight);

				if (tool.SnapLine != null && viewMap == tool.StartViewMap)
				{
					Vector2 lineStart = v2.WCtoViewManC(tool.SnapLine.p1);
					Vector2 lineEnd = v2.WCtoViewManC(tool.SnapLine.p2);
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
					// Reached only with a constraint line set. The parent cursor then draws in
					// every 2D map with a form, not only the start view, when the tool holds
					// exactly two points.
					if (tool.Count == 2)
					{
						tool.ParentTool.Cursor.Draw(graphics, viewMap, point);
					}
				}
			}
		}

		public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
		{
			base.Draw3D(viewMap, point);
		}

		public override void Clear3D(IViewMapGeo viewMap)
		{
			base.Clear3D(viewMap);
		}
	}
}
