using System.Windows.Forms;

using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyGUI.Controls;
using Cad.CyCore.Cursors;
using Cad.CyCore.Cursors.PointConstruction;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Tools.PointConstruction
{
	/// <summary>
	/// Builds a point-placement constraint perpendicular to a picked line in a 2D view, in three
	/// click steps held in count. At step 0 ModifyCursorOnReplace stores a line snapped under the
	/// cursor as snapLine in world coordinates. The first click keeps that line as constraintLine
	/// and replaces snapLine with a perpendicular through the click's foot on it, lying in the view
	/// plane. While the mouse moves, the perpendicular slides along the base line, and the second
	/// click fixes it through the current point and pushes it onto ToolConstraintStack. The third
	/// click returns Point.
	/// </summary>
	public class ToolPerpendicularLinePoint : Tool
	{
		private Tool parent;
		/// <summary>
		/// Step index: 0 pick a line, 1 place the perpendicular, 2 place the point.
		/// </summary>
		private int count;
		/// <summary>
		/// Line shown to the user: the snapped line at step 0, the moving perpendicular at step 1,
		/// null afterwards.
		/// </summary>
		private Line3 snapLine;
		/// <summary>
		/// At step 1 the picked base line; from step 2 the perpendicular that was pushed as
		/// constraint.
		/// </summary>
		private Line3 constraintLine;

		public ToolPerpendicularLinePoint(Tool tool, Document doc, BFoil foil, string undoText)
			: base(doc, foil, undoText, null, ExclusiveMode.Nestable)
		{
			this.restrictToWorkingPlane = false;
			this.parent = tool;
			this.cursor = new CursorPerpendicularLinePoint(this, CursorStandard.CursorType.CrossWire);
		}

		protected override Tool.Result TransferPoint(Vector3 point)
		{
			base.TransferPoint(point);
			if (this.count == 0 && this.snapLine != null)
			{
				ViewMap2D viewMap2D = this.currentViewMap as ViewMap2D;
				if (viewMap2D == null)
				{
					viewMap2D = this.currentViewMap as ViewMap2D;
					if (viewMap2D == null)
					{ return Tool.Result.GoOn; }
				}
				ViewMan2D view = viewMap2D.ViewMan as ViewMan2D;
				if (view == null)
				{ return Tool.Result.GoOn; }
				this.constraintLine = this.snapLine;
				// The direction is the view normal crossed with the line direction, so it lies in
				// the view plane; e.g. normal (0,0,1) and direction (1,0,0) give (0,1,0).
				Vector3 perpendPoint = this.constraintLine.PerpendicularPoint(point);
				Vector3 vec2 = Vector3.CrossProduct(view.ViewPlane.Normal, this.constraintLine.GetDirection(true));
				Vector3 perpendPoint2 = perpendPoint + vec2;
				// The new snap line runs from the foot on the base line to the foot plus that
				// direction.
				this.snapLine = new Line3(perpendPoint, perpendPoint2);
				this.UpdateAllViews(ViewUpdateReason.DrawCursor);
				this.count++;
			}
			else if (this.count == 1 && this.snapLine != null)
			{
				if (!(this.currentViewMap is ViewMap2D))
				{ return Tool.Result.GoOn; }

				// Shifts the perpendicular so it passes through the current point, then fixes it
				// as the constraint.
				Vector3 perpendPoint = this.snapLine.PerpendicularPoint(this.currentPoint);
				this.snapLine.Translate(this.currentPoint - perpendPoint);
				this.constraintLine = this.snapLine;
				this.snapLine = null;
				this.ToolConstraintStack.Push(new ToolConstraintLine(this.constraintLine, true));
				this.count++;
			}
			else if (this.count == 2)
			{ return Tool.Result.Point; }
			return Tool.Result.GoOn;
		}

		public override void ModifyCursorOnReplace(IViewMapGeo viewMap)
		{
			// Only the view where the tool started updates the snap line.
			if (viewMap != this.startViewMap)
			{ return; }
			ViewMap2D viewMap2D = viewMap as ViewMap2D;
			if (viewMap2D == null)
			{ return; }
			if (this.count == 0)
			{
				if (snapInfo != null && snapInfo.Count > 0 && snapInfo[0].Type == SnapData.SnapType.Line)
				{
					Line2 line = snapInfo[0].SnapLine;
					// Snap lines come in view-manager 2D coordinates and are stored in world
					// coordinates.
					this.snapLine = new Line3(viewMap2D.ViewManCtoWC(line.p1), viewMap2D.ViewManCtoWC(line.p2));
				}
				else if (this.snapLine != null)
				{ this.snapLine = null; }
			}
			else
			{
				if (this.count == 1 && this.snapLine != null && this.constraintLine != null)
					{
					// Slides the perpendicular by how far the cursor's foot on the base line
					// moved, e.g. base line on the x axis and cursor from (1,2) to (4,5): feet
					// (1,0) and (4,0), shift (3,0).
					Vector3 pOldInter = this.constraintLine.PerpendicularPoint(this.lastCurrentPoint);
					Vector3 vec = this.constraintLine.PerpendicularPoint(this.currentPoint) - pOldInter;
					this.snapLine.Translate(vec);
				}
			}
		}


		public override void SetStatusbarText()
		{
			if (this.count == 0)
			{ Application.StatusbarText = ResourceHelper.GetString("strStatusToolPerpendicularLinePoint1"); }
			else if (this.count == 1)
			{ Application.StatusbarText = ResourceHelper.GetString("strStatusToolPerpendicularLinePoint2"); }
			else if (this.count == 2)
			{ Application.StatusbarText = ResourceHelper.GetString("strStatusHintPlacementPoint"); }
		}


		public virtual int Count
		{ get { return this.count; } }


		public Line3 SnapLine
		{
			get { return this.snapLine; }
			set { this.snapLine = value; }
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
