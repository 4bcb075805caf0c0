/*
 * Cursor for ToolMidPoint. Once the tool has a start point, it forwards drawing to the parent
 * tool's cursor at the midpoint of the start point and the mouse point.
 */
using System.Drawing;
using Cad.CyCore.Cursors;
using Cad.CyCore.Tools.PointConstruction;
using Cad.CyMath;

namespace Cad.CyCore.Cursors.PointConstruction
{
	public class CursorMidPoint: CursorStandard
	{
		public CursorMidPoint(Tools.Tool tool, CursorType cursorType): base(tool, cursorType)
		{
			this.cursorCrossWireAlways = true;
		}

		public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
		{
			base.Draw(graphics, viewMap, point);
			ToolMidPoint midPointTool = this.tool as ToolMidPoint;
			if (midPointTool != null && midPointTool.Count > 0)
			{
				Vector3 midPoint = midPointTool.StartPoint.MidPoint(point);
				midPointTool.ParentTool.Cursor.Draw(graphics, viewMap, midPoint);
			}
		}

		/// <summary>
		/// Unlike Draw, the 3D methods skip the base class, so only the parent cursor shows in 3D.
		/// </summary>
		public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
		{
			ToolMidPoint midPointTool = this.tool as ToolMidPoint;
			if (midPointTool != null && midPointTool.Count > 0)
			{
				Vector3 midPoint = midPointTool.StartPoint.MidPoint(point);
				midPointTool.ParentTool.Cursor.Draw3D(viewMap, midPoint);
			}
		}

		public override void Clear3D(IViewMapGeo viewMap)
		{
			// Clears the parent only under the same condition Draw3D used to draw it.
			ToolMidPoint midPointTool = this.tool as ToolMidPoint;
			if (midPointTool != null && midPointTool.Count > 0)
			{
				midPointTool.ParentTool.Cursor.Clear3D(viewMap);
			}
		}
	}
}
