/*
 * Selects objects by click or by dragged rectangle, and pans the 2D view in pan mode. The
 * selection lists, FoundSelection and Index are static, so they persist between tool instances and
 * link one click to the next. A click hit-tests at the point; when it gives the same hits in the
 * same order as last time, Index moves on, so repeated clicks cycle through overlapping objects. A
 * drag with the left or middle button that starts on nothing becomes a selection rectangle,
 * applied on mouse-up in view-manager coordinates. With both RectSelect and PanMode set, the press
 * switches the view to panning, moves pan it by the pixel delta, and mouse-up resets it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyGUI.Controls;

namespace Cad.CyCore.Tools
{
	public class ToolSelect : Tool
	{

		[Flags]
		public enum BehaviourFlags
		{
			None = 0x00,
			MultiSelect = 0x01,
			RectSelect = 0x02,
			PanMode = 0x04,
		}


		/// <summary>
		/// Hits of the last click, cut down to the one chosen object, or the rectangle result;
		/// shared by all instances.
		/// </summary>
		protected static SelectionList currentSelection = new SelectionList();
		/// <summary>
		/// All hits of the last click; OnMouseMove looks here for an already selected object to
		/// decide whether a drag starts a rectangle.
		/// </summary>
		protected static SelectionList selectionObjects = new SelectionList();
		protected bool multiSelect;
		protected bool rectSelect;
		protected bool panMode;
		/// <summary>
		/// Read once at construction: Shift held in multi-select mode adds to the document
		/// selection instead of replacing it.
		/// </summary>
		protected bool addSelect;
		/// <summary>
		/// World point of the press; while null, OnMouseMove ignores moves.
		/// </summary>
		protected Vector3 firstPoint = null;
		private bool selectionRectStarted = false;


		public ToolSelect(Document doc, ToolSelect.BehaviourFlags behaviourFlags)
			: base(doc, null, null, null, ExclusiveMode.Exclusive)
		{
			this.multiSelect = (behaviourFlags & ToolSelect.BehaviourFlags.MultiSelect) == ToolSelect.BehaviourFlags.MultiSelect;
			this.rectSelect = (behaviourFlags & ToolSelect.BehaviourFlags.RectSelect) == ToolSelect.BehaviourFlags.RectSelect;
			this.panMode = (behaviourFlags & ToolSelect.BehaviourFlags.PanMode) == ToolSelect.BehaviourFlags.PanMode;
			this.addSelect = this.multiSelect && (Control.ModifierKeys & Keys.Shift) == Keys.Shift;

			Cursors.CursorStandard standardCursor = cursor as Cursors.CursorStandard;
			if (standardCursor != null)
			{ standardCursor.TypeOfCursor = Cursors.CursorStandard.CursorType.None; }
		}


		public override Tool.Result OnMouseDown(object sender, MouseEventArgs e, IViewMapGeo viewMap)
		{
			this.selectionRectStarted = false;

			this.currentViewMap = viewMap;
			this.currentPixPoint = new Point(e.X, e.Y);

			this.lastCurrentPoint = this.currentPoint;
			this.currentPoint = viewMap.DCtoWC(this.currentPixPoint);
			this.firstPoint = new Vector3(this.currentPoint);
			SelectionList selection = new SelectionList();
			ToolSelect.currentSelection.Clear();
			ToolSelect.currentSelection.BangPoint = this.currentPoint;
			ToolSelect.currentSelection.ViewMap = viewMap;
			ToolSelect.selectionObjects.Clear();
			// In rectangle mode the press selects nothing; only the drag and mouse-up act.
			if (this.rectSelect)
			{
				if (this.panMode)
				{
					base.FormCursor = System.Windows.Forms.Cursors.Hand;
					ViewMap2D viewMap2D = this.currentViewMap as ViewMap2D;
					if (viewMap2D != null)
					{ viewMap2D.IsPanning = true; }
				}

				return Tool.Result.GoOn;
			}

			if (viewMap.SelectByPoint(this.currentPoint, ToolSelect.currentSelection))
			{
				// Hits are the same when counts match and every ObjectGuid matches in order.
				bool sameSelection = ToolSelect.currentSelection.Count == ToolSelect.FoundSelection.Count;
				if (sameSelection)
				{
					for (int i = 0; i < ToolSelect.currentSelection.Count; i++)
					{
						if (ToolSelect.currentSelection[i].SelectedObject.ObjectGuid != ToolSelect.FoundSelection[i].SelectedObject.ObjectGuid)
						{ sameSelection = false; }
					}
				}
				// A different hit list restarts at 0; a repeat advances and wraps, e.g. 3 hits and
				// Index 2 go back to 0.
				if (!sameSelection || ++ToolSelect.Index >= ToolSelect.FoundSelection.Count)
				{ ToolSelect.Index = 0; }

				// The full hit list is kept for the next comparison before currentSelection is cut
				// down to one object.
				ToolSelect.FoundSelection.Clear();
				ToolSelect.FoundSelection.AddRange(ToolSelect.currentSelection);
				for (int i = 0; i < ToolSelect.currentSelection.Count; i++)
				{
					ToolSelect.selectionObjects.Add(ToolSelect.currentSelection[i]);
				}

				Selection found = ToolSelect.currentSelection[ToolSelect.Index];
				ToolSelect.currentSelection.Clear();
				ToolSelect.currentSelection.Add(found);
				this.document.SelectObjects(ToolSelect.currentSelection, !this.addSelect);
				this.UpdateAllViews(ViewUpdateReason.ClearCursor);


			}
			else
			{
				// Clicking empty space passes the list cleared before the hit test, replacing the
				// document selection unless adding.
				if (!this.addSelect)
				{ this.document.SelectObjects(ToolSelect.currentSelection, !this.addSelect); }
			}
			return Tool.Result.GoOn;
		}


		public override Tool.Result OnMouseMove(object sender, MouseEventArgs e, IViewMapGeo viewMap)
		{
			Point cur = new Point(e.X, e.Y);
			Vector3 curPoint = viewMap.DCtoWC(cur);

			// Moves under 0.05 world units from the press point do not count as a drag.
			if (this.firstPoint == null || this.firstPoint.GetDistanceTo(curPoint) < 0.05)
			{ return Tool.Result.GoOn; }

			// Only moves with the left or middle button held continue; any other button state ends
			// the tool with Done.
			bool selectionRectFinished = e.Button == MouseButtons.Left || e.Button == MouseButtons.Middle;

			if (!selectionRectFinished)
			{ return Tool.Result.Done; }

			// Pixel delta since the last handled position, used for panning.
			int dx = e.X - this.currentPixPoint.X;
			int dy = e.Y - this.currentPixPoint.Y;
			this.currentPixPoint.X = e.X;
			this.currentPixPoint.Y = e.Y;

			this.lastCurrentPoint = this.currentPoint;
			this.currentPoint = viewMap.DCtoWC(this.currentPixPoint);
			Application.SetCurrentCoordinates(this.currentPoint);
			this.SetStatusbarText();

			BaseObject obj = null;
			// If any hit object is already selected, or the click chose a single object, the drag
			// is over an object and no rectangle starts.
			foreach (Selection sel in ToolSelect.selectionObjects)
			{
				if (sel.SelectedObject.IsSelected)
				{ obj = sel.SelectedObject; }
			}
			if (obj == null && ToolSelect.currentSelection.Count == 1)
			{ obj = ToolSelect.currentSelection[0].SelectedObject; }

			// A rectangle starts once, only when the press hit nothing; outside pan mode the
			// cursor becomes the selection rectangle.
			bool selectionRectChanged = obj == null && ToolSelect.currentSelection.Count == 0 && !this.selectionRectStarted;
			if (selectionRectChanged)
			{
				this.selectionRectStarted = true;
				if (!this.panMode)
				{ this.cursor = new Cursors.CursorSelectionRect(this); }
			}

			if (this.currentPoint != this.lastCurrentPoint)
			{
				if (this.panMode)
				{
					ViewMap2D viewMap2D = this.currentViewMap as ViewMap2D;
					if (viewMap2D != null)
					{
						// PanStepXY gets the negated pixel delta, e.g. a drag of 10 px right and 5
						// px down passes (-10, -5); the view form is then repainted at once.
						viewMap2D.PanStepXY(-dx, -dy);
						this.currentViewMap.ViewForm.Invalidate(true);
						this.currentViewMap.ViewForm.Update();
					}
				}
				this.UpdateAllViews(ViewUpdateReason.ReplaceCursor);
			}
			return Tool.Result.GoOn;
		}


		public override Tool.Result OnMouseUp(object sender, MouseEventArgs e, IViewMapGeo viewMap, ContextMenuStrip contextMenu)
		{
			// In pan mode the cursor and panning flag are reset on every mouse-up, even without a
			// drag.
			if (this.panMode)
			{
				base.FormCursor = System.Windows.Forms.Cursors.Default;
				ViewMap2D viewMap2D = this.currentViewMap as ViewMap2D;
				if (viewMap2D != null)
				{ viewMap2D.IsPanning = false; }
			}
			if (this.selectionRectStarted)
			{
				this.UpdateAllViews(ViewUpdateReason.ClearCursor);
				if (!this.panMode)
				{
					Vector3 p1 = this.firstPoint;
					Vector3 p2 = this.currentPoint;

					// In 2D views the corners are mapped to view-manager coordinates first;
					// otherwise world x and y are used.
					if (viewMap is ViewMap2D)
					{
						ViewMan2D view2D = viewMap.ViewMan as ViewMan2D;
						if (view2D != null)
						{
							p1 = view2D.WCtoViewManC(this.firstPoint);
							p2 = view2D.WCtoViewManC(this.currentPoint);
						}
					}
					// Per-axis min and max make the box independent of drag direction, e.g. (5,1)
					// to (2,4) gives min (2,1) and max (5,4).
					Vector2 min = new Vector2(Util.Min(p1.x, p2.x), Util.Min(p1.y, p2.y));
					Vector2 max = new Vector2(Util.Max(p1.x, p2.x), Util.Max(p1.y, p2.y));
					BBox2 bbox = new BBox2(min, max);

					if (viewMap.SelectByRect(bbox, ToolSelect.currentSelection))
					{ this.document.SelectObjects(ToolSelect.currentSelection, !this.addSelect); }


				}
				else
				{
					// After panning the whole view is invalidated for a redraw.
					this.currentViewMap.UpdateView(ViewUpdateReason.InvalidateView, this.currentViewMap);
				}
			}
			// Mouse-up always ends the tool.
			return Tool.Result.Done;
		}


		public override Tool.Result OnDoubleClick(object sender, EventArgs e, IViewMapGeo viewMap)
		{
			// Properties open only when currentSelection holds exactly one object.
			if (ToolSelect.currentSelection.Count == 1)
			{ this.document.PropertiesDialog(viewMap); }

			return Tool.Result.Done;
		}


		public Vector3 FirstPoint
		{ get { return this.firstPoint; } }

		/// <summary>
		/// Position in FoundSelection of the object chosen by the last click.
		/// </summary>
		public static int Index { get; set; }
		private static readonly SelectionList foundSelection = new SelectionList();
		public static SelectionList FoundSelection
		{ get { return foundSelection; } }

		public static SelectionList CurrentSelection
		{ get { return ToolSelect.currentSelection; } }
	}
}
