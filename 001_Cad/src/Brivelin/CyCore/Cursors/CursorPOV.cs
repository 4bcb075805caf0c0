/*
 * Extends the standard cursor to preview a viewing wedge for the POV tool. Once the tool has a
 * start point, the pointer sets the wedge's radius and middle direction, and an arc ±30° about
 * that direction is drawn with its two edge lines. In 2D these go into the collected lines, and in
 * 3D they are drawn as segments with the arc flattened to the start point's height. Before the
 * first point is picked, the 2D drawing falls back to the standard cursor.
 */
using System;
using System.Drawing;

using Brivelin.CyCore.Tools;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyVisu.Public;

namespace Brivelin.CyCore.Cursors
{
	/// <summary>
	/// Handles a CursorStandard with POV properties
	/// </summary>
	public class CursorPOV : CursorStandard
	{
		//--- Constructor ---
		// ---------------------------------------------------------
		public CursorPOV(Tool tool, CursorType cursorType)
			: base(tool, cursorType)
		{
			// The crosswire is always shown. The group node is created once and reused on every 3D
			// draw.
			cursorCrossWireAlways = true;
			visuObject = SceneManager.CreateGroupNode();
			visuObject.LockDispose = true;
		}
		//--- Draw ---
		// ---------------------------------------------------------
		public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
		{
			ToolPOV tool = (Tool as ToolPOV);
			if (tool == null || tool.Count < 1)
			{
				base.Draw(graphics, viewMap, point);
				return;
			}

			if (!(viewMap is ViewMap2D))
				return;

			Lines3DClear();

			double radius = point.GetDistanceTo(tool.StartPoint);
			Vector3 diff = point - tool.StartPoint;

			Vector3 start = tool.StartPoint;
			// Rotating the pointer offset by ±30° about Z gives the two edge ends, so the wedge is
			// 60° wide. A pointer 10 units east of the start gives edges 10 units long at 30°
			// north and 30° south of east.
			Vector3 startPlus = start + diff.RotatedZ(30.0 * Deg2Rad);
			Vector3 startMinus = start + diff.RotatedZ(-30.0 * Deg2Rad);

			Poly3 arc = new Arc3(start, radius, radius, startMinus, startPlus, Vector3.unitZ).Discretize(false);

			Lines3DAddPoly(arc);

			Lines3DAddLine(new Line3(start, startPlus));
			Lines3DAddLine(new Line3(start, startMinus));

			base.Draw(graphics, viewMap, Vector3.zeroVector);
		}
		//--- Draw3D ---
		// ---------------------------------------------------------
		public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
		{
			ViewMap3D viewMap3D = viewMap as ViewMap3D;
			if(viewMap3D == null)
				return;

			ToolPOV tool = Tool as ToolPOV;
			if(tool == null)
				return;

			if (visuObject == null)
				return;
			visuObject.Lines3D.Clear();

			DrawCrosswire3D(point, null);

			if (tool.Count >= 1)
			{
				double radius = point.GetDistanceTo(tool.StartPoint);
				Vector3 diff = point - tool.StartPoint;

				Vector3 start = tool.StartPoint;
				Vector3 startPlus = start + diff.RotatedZ(30.0 * Deg2Rad);
				Vector3 startMinus = start + diff.RotatedZ(-30.0 * Deg2Rad);

				Poly3 arc = new Arc3(start, radius, radius, startMinus, startPlus, Vector3.unitZ).Discretize(false);
				// Every arc point takes the start's z, so the arc lies flat at the start height.
				// Each segment is drawn after both of its ends are flattened.
				arc.Points[0].z = start.z;
				for (int i = 1; i < arc.PointCount; ++i)
				{
					arc.Points[i].z = start.z;
					DrawLine3D(arc.Points[i - 1], arc.Points[i]);
				}

				DrawLine3D(start, startPlus);
				DrawLine3D(start, startMinus);
			}

			viewMap3D.AddVisuObject(visuObject);
		}
	}
}
