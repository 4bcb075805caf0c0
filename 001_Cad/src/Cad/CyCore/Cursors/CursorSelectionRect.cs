/*
 * Draws a selection rectangle from a ToolSelect's FirstPoint to the cursor, both mapped to device
 * pixels; for any other tool it draws nothing.
 */
using System.Drawing;
using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyCore.Cursors;

namespace Cad.CyCore.Cursors
{
	public class CursorSelectionRect : Cursor
	{
		public CursorSelectionRect(Cad.CyCore.Tools.Tool Tool) : base(Tool)
		{ }
		public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
		{
			Point cursorPoint = viewMap.WCtoDC(point);
			using (GdiXorDrawing xorDrawing = new GdiXorDrawing(graphics, lineWidth, lineColor))
			{
				Cad.CyCore.Tools.ToolSelect selectTool = this.Tool as Cad.CyCore.Tools.ToolSelect;
				if (selectTool != null)
				{
					// FirstPoint is a world point and goes through the same WCtoDC mapping as the
					// cursor.
					Point firstPoint = viewMap.WCtoDC(selectTool.FirstPoint);
					xorDrawing.DrawRectangle(firstPoint, cursorPoint);
				}
			}
		}
	}
}
