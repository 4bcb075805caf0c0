/*
 * Builds a point at a typed distance from a first point, along the direction to a second.
 * ToolTwoPoints records the first click as startPoint and counts clicks; after the first the
 * rubber-arrow cursor turns lime green. After the second a distance dialog opens with the current
 * distance; OK rescales the direction from the start to that length and returns Point, and cancel
 * returns Abort.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Cad.CyMath;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Controls;
using Cad.CyCore.Cursors;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Tools.PointConstruction
{
	public class ToolPointWithOffset : ToolTwoPoints
	{
		private Tool parent;

		public ToolPointWithOffset(Tool tool, Document doc, BFoil foil, string undoText)
			: base(doc, foil, undoText, null, ExclusiveMode.Nestable, false)
		{
			this.restrictToWorkingPlane = false;
			this.parent = tool;
			this.cursor = new CursorStandard(this, CursorStandard.CursorType.RubberArrow);
		}

		protected override Tool.Result TransferPoint(Vector3 point)
		{
			base.TransferPoint(point);
			if (this.Count == 1)
			{ this.cursor.LineColor = Color.LimeGreen; }
			if (this.Count >= 2)
			{
				Form form = this.CurrentViewMap.View as Form;
				double oldOffset = this.startPoint.GetDistanceTo(this.currentPoint);
				EditValueDialog dlg = new EditValueDialog(oldOffset);
				dlg.Title = ResourceHelper.GetString("strOffsetInput");
				dlg.ValueType = NumericValueType.Distance;
				if (dlg.ShowDialog(form) == DialogResult.OK)
				{
					double offset = dlg.CurrentValue;
					Vector3 dir = this.currentPoint - this.startPoint;
					// E.g. start (0,0,0), click (3,4,0), offset 10: dir (3,4,0) of length 5
					// becomes (6,8,0), so the point is (6,8,0).
					dir.Length = offset;
					this.currentPoint = this.startPoint.Translated(dir);
					return Tool.Result.Point;
				}
				// Cancelling the dialog ends with Abort instead of a point.
				return Tool.Result.Abort;
			}
			return Tool.Result.GoOn;
		}

		public override void ModifyCursorOnReplace(IViewMapGeo viewMap)
		{ if (viewMap != this.startViewMap) { return; } }


		public override void SetStatusbarText()
		{
			if (this.count == 0)
			{ Application.StatusbarText = ResourceHelper.GetString("strStatusToolPointWithOffsetPoint1"); }
			else if (this.count == 1)
			{ Application.StatusbarText = ResourceHelper.GetString("strStatusToolPointWithOffsetPoint2"); }
		}


		public Tool ParentTool
		{ get { return this.parent; } }

	}
}
