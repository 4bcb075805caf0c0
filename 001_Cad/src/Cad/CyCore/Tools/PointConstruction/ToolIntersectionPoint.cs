/*
 * Builds a point at the intersection of two lines picked by snapping in a 2D view. While count is
 * 0, ModifyCursorOnReplace tracks the line snapped under the cursor, and the first click that has
 * one stores it as FirstIntersectionLine. After that, each line snap is intersected with the first
 * line in view coordinates and the result, mapped to world, is kept as the cursor's
 * IntersectionPoint. A later click returns that point as Point. TransferPoint does not call the
 * base, so count is changed only here.
 */
using System.Windows.Forms;

using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyGUI.Controls;
using Cad.CyCore.Cursors;
using Cad.CyCore.Cursors.PointConstruction;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Tools.PointConstruction
{
	public class ToolIntersectionPoint : ToolTwoPoints
	{
		private Tool parent;

		public ToolIntersectionPoint(Tool tool, Document doc, BFoil foil, string undoText)
			: base(doc, foil, undoText, null, ExclusiveMode.Nestable, false)
		{
			this.restrictToWorkingPlane = false;
			this.parent = tool;
			this.cursor = new CursorIntersectionPoint(this, CursorStandard.CursorType.CrossWire);
		}

		protected override Tool.Result TransferPoint(Vector3 point)
		{
			this.UpdateAllViews(ViewUpdateReason.ClearCursor);
			this.currentPoint = point;
			CursorIntersectionPoint cursorPoint = this.cursor as CursorIntersectionPoint;
			if (cursorPoint == null)
			{ return Tool.Result.Done; }
			if (this.count == 0)
			{
				if (cursorPoint.CurrentSnapLine != null)
				{
					// A click with no line snapped leaves count at 0 and the tool waits.
					cursorPoint.FirstIntersectionLine = cursorPoint.CurrentSnapLine;
					this.count = 1;
				}
				return Tool.Result.GoOn;
			}
			else
			{
				// Without a current intersection the click is ignored and the tool keeps waiting.
				if (this.count == 1 && cursorPoint.IntersectionPoint != null)
				{
					// The result is the computed intersection, not the clicked position.
					this.currentPoint = cursorPoint.IntersectionPoint;
					return Tool.Result.Point;
				}
				return Tool.Result.GoOn;
			}
		}

		public override void ModifyCursorOnReplace(IViewMapGeo viewMap)
		{
			// Snaps from views other than currentViewMap are ignored.
			if (viewMap != this.currentViewMap)
			{ return; }
			ViewMap2D viewMap2D = viewMap as ViewMap2D;
			if (viewMap2D == null)
			{ return; }

			CursorIntersectionPoint cursorPoint = this.cursor as CursorIntersectionPoint;
			if (snapInfo != null && snapInfo.Count > 0 && snapInfo[0].Type == SnapData.SnapType.Line)
			{
				if (this.count == 0)
				{ cursorPoint.CurrentSnapLine = snapInfo[0].SnapLine; }
				else if (cursorPoint.FirstIntersectionLine != null)
				{
					Vector2 pInters = new Vector2();
					// Intersects in view-manager 2D coordinates with a 1e-10 tolerance; any result
					// except NoIntersection counts as a hit.
					if (snapInfo[0].SnapLine.IntersectLine(cursorPoint.FirstIntersectionLine, 1.0000000000000002E-10, pInters) != Line2.IntersectLineResult.NoIntersection)
					{
						cursorPoint.CurrentSnapLine = snapInfo[0].SnapLine;
						cursorPoint.IntersectionPoint = viewMap2D.ViewManCtoWC(pInters);
					}
					else
					{
						// Clearing both makes the next click do nothing until a crossing line is
						// snapped.
						cursorPoint.CurrentSnapLine = null;
						cursorPoint.IntersectionPoint = null;
					}
				}
			}
			else if (cursorPoint.CurrentSnapLine != null)
			{
				// Moving off a line drops the highlight and any pending intersection.
				cursorPoint.CurrentSnapLine = null;
				cursorPoint.IntersectionPoint = null;
			}
		}

		public override void SetStatusbarText()
		{
			if (this.count == 0)
			{ Application.StatusbarText = ResourceHelper.GetString("strStatusToolIntersection1"); }
			else if (this.count >= 1)
			{ Application.StatusbarText = ResourceHelper.GetString("strStatusToolIntersection2"); }
		}


		public Tool ParentTool
		{ get { return this.parent; } }

	}
}
