/*
 * One-point tool that lets the user place a fixed-size print frame in the 2D view it started in
 * and then prints that area. The constructor registers the frame's four corners as toggle offsets.
 * Clicks in other views are ignored, and those views show a no-entry cursor while the mouse is
 * over them. Placing a point converts it to view coordinates, moves the frame bounds by it and
 * calls PrintViewArea. Enter prints the whole starting view instead, and Escape aborts.
 */
using System;
using Cad.CyCore;
using Cad.CyCore.Tools;

using Windows = System.Windows.Forms;

using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Printing
{
	public class ToolPrintArea : ToolOnePoint
	{
		private Vector2 printAreaMin;
		private Vector2 printAreaMax;

		private Windows.Cursor cursorSave;
		private IViewMapGeo viewMapSave;

		private readonly int minDc = -200000;
		private readonly int maxDc = 200000;


		internal int MinDc
		{
			get
			{
				return minDc;
			}
		}


		internal int MaxDc
		{
			get
			{
				return maxDc;
			}
		}


        public ToolPrintArea(Document doc, BFoil foil, Vector2 min, Vector2 max)
            : base(doc, foil, String.Empty, new PrintCursor(null, min, max), ExclusiveMode.Exclusive)
		{
			this.printAreaMin = min;
			this.printAreaMax = max;

			// Placed points are not restricted to the working plane.
			restrictToWorkingPlane = false;

			ViewMap2D map2d = startViewMap as ViewMap2D;
			if (map2d != null)
			{
				// The corners are added in the order min, (max.x, min.y), max, (min.x, max.y),
				// each converted to world coordinates, so the placed point can be shifted by any
				// one of them.
				ToggleOffsets.Add(map2d.ViewManCtoWC(min));
				ToggleOffsets.Add(map2d.ViewManCtoWC(new Vector2(max.x, min.y)));
				ToggleOffsets.Add(map2d.ViewManCtoWC(max));
				ToggleOffsets.Add(map2d.ViewManCtoWC(new Vector2(min.x, max.y)));
			}
		}


        /////////////////////////////////////////////////////////////////////////////
        // Mouse and keyboard messages
        /////////////////////////////////////////////////////////////////////////////

        public override Result OnMouseEnter(object sender, EventArgs e, IViewMapGeo viewMap)
        {
            if (viewMap != null && viewMap != startViewMap)
            {
                // The view's current cursor is saved so that OnMouseLeave or Finish can put it
                // back.
                cursorSave = viewMap.ViewForm.Cursor;
                viewMapSave = viewMap;
                viewMap.ViewForm.Cursor = Windows.Cursors.No;
            }

            return base.OnMouseEnter(sender, e, viewMap);
        }


        public override Result OnMouseLeave(object sender, EventArgs e, IViewMapGeo viewMap)
        {
            if (viewMap != null && viewMap != startViewMap)
            {
                // If the saved view is not the one being left, the saved view still gets its
                // cursor back before both fields are cleared.
                if (viewMapSave != null && viewMapSave == viewMap)
                {
                    viewMap.ViewForm.Cursor = cursorSave;
                }
                else if (viewMapSave != null)
                {
                    viewMapSave.ViewForm.Cursor = cursorSave;
                }

                cursorSave = null;
                viewMapSave = null;
            }

            return base.OnMouseLeave(sender, e, viewMap);
        }

		
		public override Result OnMouseDown(object sender, Windows.MouseEventArgs e, IViewMapGeo viewMap)
		{
			if (viewMap == startViewMap)
			{
				return base.OnMouseDown(sender, e, viewMap);
			}
			else
			{
				// Clicks in other views return GoOn and place no point.
				return Result.GoOn;
			}
		}


		public override Result OnKeyDown(object sender, Windows.KeyEventArgs e, IViewMapGeo viewMap)
		{
			Result res = Result.GoOn;

			switch (e.KeyCode)
			{
				// Enter:		Abschließen
				case Windows.Keys.Enter:
					// Enter prints the whole starting view through Finish, not a framed area.
					UpdateAllViews(ViewUpdateReason.ClearCursor);
					res = Finish(false);
					break;

				// Esc:			Abbruch
				case Windows.Keys.Escape:
					// Clear last blip
					UpdateAllViews(ViewUpdateReason.ClearCursor);
					res = Finish(true);
					break;

				default:
					// Pass the event to the standard OnKeyDown method
					res = base.OnKeyDown(sender, e, viewMap);
					break;
			}

			return res;
		}


		public override Result Finish(bool aborted)
		{
			// Restore cursor
			if (cursorSave != null && viewMapSave != null)
			{
				viewMapSave.ViewForm.Cursor = cursorSave;
				cursorSave = null;
				viewMapSave = null;
			}

			// Only a finish that was not aborted prints, and Done is returned in both cases after
			// the cursor is restored.
			if (!aborted)
				Application.PrintDocument.PrintView(startViewMap);

			return Result.Done;
		}


		/////////////////////////////////////////////////////////////////////////////
		// Transactions
		/////////////////////////////////////////////////////////////////////////////

		protected override Result TransferPoint(Vector3 point)
		{
			base.TransferPoint(point);

			UpdateAllViews(ViewUpdateReason.ClearCursor);

			// The toggle offset is added here, matching the shift the cursor applies when it draws
			// the frame.
			point = point + ToggleOffset;

			ViewMap2D map2d = startViewMap as ViewMap2D;
			if (map2d != null)
			{
				Vector2 pointViewManC = map2d.WCtoViewManC(point);
                // For example, bounds (0,0)-(100,50) and a point at (20,30) in view coordinates
                // give the area (20,30)-(120,80).
                BBox2 printArea = new BBox2(printAreaMin + pointViewManC, printAreaMax + pointViewManC);

				// If the first attempt throws, ResetMinMaxDC() is called and printing is retried once. A
				// second throw leaves after the finally block runs.
				try
				{
					Application.PrintDocument.PrintViewArea(map2d, printArea);
				}
				catch
				{
					// Aktualisieren der View führt zu einem Zwangsreset des
					// ChacheVectors
					map2d.ResetMinMaxDC();

					Application.PrintDocument.PrintViewArea(map2d, printArea);
				}
				finally
				{
                    // Aktualisieren der View führt zu einem Zwangsreset des
					// ChacheVectors, bevor die Geo-View wieder verwendet wird
					map2d.ResetMinMaxDC();
				}
			}
			else
			{
				// A start view that is not 2D prints nothing and returns Exit.
				return Result.Exit;
			}

			return Result.Done;
		}

		public override void SetStatusbarText()
		{
			Application.StatusbarText = ResourceHelper.GetString("strStatusHintPrintArea");
		}

	}
}
