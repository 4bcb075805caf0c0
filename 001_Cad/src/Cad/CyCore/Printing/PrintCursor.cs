/*
 * Cursor that draws a print frame with an optional dark-gray shadow, but only in the 2D view where
 * its tool started. The frame corners are the fixed print-area bounds converted to device
 * coordinates and moved by the current point plus the tool's toggle offset.
 */
using System;
using System.Drawing;
using Cad.CyCore.Tools;
using Cad.CyMath;
using Cad.CyUtil;
using Cad.MiveTro;

namespace Cad.CyCore.Printing
{
	internal class PrintCursor : Cad.CyCore.Cursors.Cursor
	{
		private const int ShadowOffset = 4;
		private const int ShadowWidth = 4;

		private Vector2 printAreaMin;
		private Vector2 printAreaMax;
		private bool drawShadow = true;


		public PrintCursor(Tool tool, Vector2 min, Vector2 max)
			: base(tool)
		{
			// Both bounds are required, and a null in either one throws before any field is set.
			if (min == null || max == null)
			{
				throw new BaseArgumentNullException("min/max");
			}

			this.printAreaMin = min;
			this.printAreaMax = max;
		}


		public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
		{
			ViewMap2D map2d = viewMap as ViewMap2D;
			if (map2d != null && viewMap == tool.StartViewMap)
			{
				Point minDc = map2d.ViewManCtoDC(printAreaMin);
				Point maxDc = map2d.ViewManCtoDC(printAreaMax);
				// The origin's device position is subtracted so that only the point's displacement
				// moves the corners.
				Point offsetDc = map2d.WCtoDC(point + tool.ToggleOffset) - new Size(map2d.WCtoDC(new Vector3(0d, 0d, 0d)));
				Point corner1 = minDc + new Size(offsetDc);
				Point corner2 = maxDc + new Size(offsetDc);

				using (Pen pen = new Pen(Color.Black, 0f))
				{
					// Shadow along the lower and right border
					if (drawShadow)
					{
						Brush shadowBrush = Brushes.DarkGray;
						graphics.FillRectangle(shadowBrush, corner1.X + ShadowOffset, corner1.Y, corner2.X - corner1.X, ShadowWidth);
						// The vertical strip's height is corner1.Y minus corner2.Y, which is
						// positive only while corner1 is drawn below corner2.
						graphics.FillRectangle(shadowBrush, corner2.X, corner2.Y + ShadowOffset, ShadowWidth, corner1.Y - corner2.Y);
					}

					// Frame
					graphics.DrawLine(pen, new Point(corner1.X, corner1.Y), new Point(corner2.X, corner1.Y));
					graphics.DrawLine(pen, new Point(corner2.X, corner1.Y), new Point(corner2.X, corner2.Y));
					graphics.DrawLine(pen, new Point(corner2.X, corner2.Y), new Point(corner1.X, corner2.Y));
					graphics.DrawLine(pen, new Point(corner1.X, corner2.Y), new Point(corner1.X, corner1.Y));
				}
			}
		}


		public override void Replace(Graphics graphics, IViewMapGeo viewMap)
		{
			// 3D views always restore. 2D views restore only when they are the tool's starting
			// view, the same condition Draw uses.
			if (viewMap is ViewMap3D)
			{
				base.Replace(graphics, viewMap);
			}
			else if (viewMap is ViewMap2D && viewMap == tool.StartViewMap)
			{
				base.Replace(graphics, viewMap);
			}
		}
	}
}
