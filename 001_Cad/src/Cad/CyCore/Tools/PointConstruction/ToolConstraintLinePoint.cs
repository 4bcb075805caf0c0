/*
 * Turns a line picked by snapping in a 2D view into a line constraint, then returns a point held
 * on that line. ModifyCursorOnReplace copies the first snap hit, when it is a line, into the
 * cursor's CurrentSnapLine, and TransferPoint acts on each click in three steps kept in count.
 * Without lineOffset the first click maps the line to world coordinates, pushes it onto
 * ToolConstraintStack and jumps to step 2. With lineOffset the line first follows the cursor in
 * parallel and is pushed on the second click. The last click projects the point through the
 * constraint stack and returns Point.
 */
using System.Windows.Forms;

using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyCore.Cursors;
using Cad.CyCore.Cursors.PointConstruction;
using Cad.CyGUI.Controls;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Tools.PointConstruction
{
	public class ToolConstraintLinePoint : ToolTwoPoints
	{
		private Tool parent;
		/// <summary>
		/// World-coordinate line pushed as constraint; set on the click that fixes the picked or
		/// offset line.
		/// </summary>
		private Line3 constraintLine;
		/// <summary>
		/// When true, the picked line is kept for a second, offsetting click instead of becoming
		/// the constraint at once.
		/// </summary>
		private bool lineOffset;

		public ToolConstraintLinePoint(Tool tool, Document doc, BFoil foil, string undoText, bool lineOffset)
			: base(doc, foil, undoText, null, ExclusiveMode.Nestable, false)
		{
			this.restrictToWorkingPlane = false;
			this.parent = tool;
			this.lineOffset = lineOffset;
			this.cursor = new CursorConstraintLinePoint(this, CursorStandard.CursorType.CrossWire);
		}

		protected override Tool.Result TransferPoint(Vector3 point)
		{
			// Clears the cursor in all views before this click changes what it draws.
			this.UpdateAllViews(ViewUpdateReason.ClearCursor);
			this.currentPoint = point;
			CursorConstraintLinePoint cursorPoint = this.cursor as CursorConstraintLinePoint;
			if (cursorPoint == null)
			{ return Tool.Result.Done; }
			// count is the step: 0 pick a line, 1 place the offset line, 2 place the point;
			// base.TransferPoint is not called, so count changes only where set below.
			if (this.count == 0)
			{
				if (cursorPoint.CurrentSnapLine != null && this.currentViewMap != null)
				{
					ViewMap2D viewMap2D = this.currentViewMap as ViewMap2D;
					if (viewMap2D != null)
					{
						// Step 1 is kept only in offset mode; otherwise the line becomes the
						// constraint at once and the tool skips to step 2.
						this.count = 1;
						if (!this.lineOffset)
						{
							// Snap lines are in 2D view-manager coordinates and are mapped to
							// world coordinates for the 3D constraint.
							Vector3 pt1 = viewMap2D.ViewManCtoWC(cursorPoint.CurrentSnapLine.p1);
							Vector3 pt2 = viewMap2D.ViewManCtoWC(cursorPoint.CurrentSnapLine.p2);
							this.constraintLine = new Line3(pt1, pt2);
							this.ToolConstraintStack.Push(new ToolConstraintLine(this.constraintLine, true));
							cursorPoint.CurrentSnapLine = null;
							this.count = 2;
						}
					}
				}
			}
			else if (this.count == 1)
			{
				if (this.CurrentViewMap != null)
				{
					ViewMap2D viewMap2D = this.CurrentViewMap as ViewMap2D;
					if (viewMap2D != null)
					{
						// By now ModifyCursorOnReplace has shifted the snap line to pass through
						// the cursor, so the pushed constraint is the offset line.
						Vector3 pt1 = viewMap2D.ViewManCtoWC(cursorPoint.CurrentSnapLine.p1);
						Vector3 pt2 = viewMap2D.ViewManCtoWC(cursorPoint.CurrentSnapLine.p2);
						this.constraintLine = new Line3(pt1, pt2);
						this.ToolConstraintStack.Push(new ToolConstraintLine(this.constraintLine, true));
						cursorPoint.CurrentSnapLine = null;
						this.count = 2;
					}
				}
			}
			else if (this.count == 2)
			{
				// The clicked point is projected through the pushed constraints before it is
				// returned as the result.
				if (this.ToolConstraintStack != null)
				{ this.ToolConstraintStack.ConstrainPoint(this, ref this.currentPoint); }
				return Tool.Result.Point;
			}
			return Tool.Result.GoOn;
		}

		public override void ModifyCursorOnReplace(IViewMapGeo viewMap)
		{
			// Once the constraint is pushed, the cursor line is no longer changed.
			if (this.count > 1)
			{ return; }
			// After a start view exists, only that view drives the snap line.
			if (this.startViewMap != null && viewMap != this.startViewMap)
			{ return; }
			ViewMap2D viewMap2D = viewMap as ViewMap2D;
			if (viewMap2D == null)
			{ return; }
			if (this.count == 0)
			{
				CursorConstraintLinePoint cursorPoint = this.cursor as CursorConstraintLinePoint;
				// Only a line snap as the first snap hit is taken; any other snap drops the
				// highlighted line.
				if (snapInfo != null && snapInfo.Count > 0 && snapInfo[0].Type == SnapData.SnapType.Line)
				{ cursorPoint.CurrentSnapLine = snapInfo[0].SnapLine; }
				else if (cursorPoint.CurrentSnapLine != null)
				{ cursorPoint.CurrentSnapLine = null; }
			}
			else
			{
				CursorConstraintLinePoint cursorPoint = this.cursor as CursorConstraintLinePoint;
				if (cursorPoint != null && cursorPoint.CurrentSnapLine != null)
				{
					// Shifts the line by the offset from its perpendicular foot to the cursor,
					// e.g. line y=0 and cursor (3,2): foot (3,0), diff (0,2), the line becomes
					// y=2.
					Vector2 curr = viewMap2D.WCtoViewManC(this.currentPoint);
					Vector2 perp = cursorPoint.CurrentSnapLine.PerpendicularPoint(curr);
					Vector2 diff = curr - perp;
					cursorPoint.CurrentSnapLine.Translate(diff);
				}
			}
		}


		public override void SetStatusbarText()
		{
			if (this.count == 0)
			{ Application.StatusbarText = ResourceHelper.GetString("strStatusToolConstraintLinePoint1"); }
			else if (this.count == 1)
			{ Application.StatusbarText = ResourceHelper.GetString("strStatusToolConstraintLinePoint2"); }
			else if (this.count == 2)
			{ Application.StatusbarText = ResourceHelper.GetString("strStatusHintPlacementPoint"); }
		}


		public Tool ParentTool
		{ get { return this.parent; } }


		public Line3 ConstraintLine
		{
			get { return this.constraintLine; }
			set { this.constraintLine = value; }
		}

	}
}
