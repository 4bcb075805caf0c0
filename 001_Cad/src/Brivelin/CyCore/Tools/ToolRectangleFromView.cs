/*
 * Rectangle tool driven by a left-button drag in the view where the drag began. Mouse moves track
 * the cursor only while the left button is held, and the rubber rectangle stays hidden until the
 * drag exceeds MIN_DIST_ZOOM_RECT in world units. The ToolRectRender subclass, on left release in
 * a 3D view, converts the start and current world points to pixels and asks that view to raytrace
 * the pixel rectangle, then finishes.
 */
using System;
using System.Drawing;
using System.Text;
using Brivelin.CyUtil;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyCore.DAL;
using Brivelin.CyCore.Cursors;
using static Brivelin.CyMath.Util;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace Brivelin.CyCore.Tools
{
    public class ToolRectangleFromView : ToolRectangle
    {
        /// <summary>
        /// Threshold in world-coordinate units, compared against the distance from the start point.
        /// </summary>
        private const double MIN_DIST_ZOOM_RECT = 0.02;

        /// <summary>
        /// Two points of type TwoPoints, nestable inside another tool, and not restricted to the
        /// working plane.
        /// </summary>
        public ToolRectangleFromView(Document doc, BFoil foil)
                : base(doc, foil, null, null, ExclusiveMode.Nestable, 2, ToolRectangle.RectType.TwoPoints)
        {
            base.restrictToWorkingPlane = false;
            base.cursor = new CursorRectZoom(this);
        }

        public override void SetStatusbarText()
        {
            Application.StatusbarText = String.Format("{0}: {1}.",
                ResourceHelper.GetString("strStatusToolRect"),
                ResourceHelper.GetString("strStatusHintRectOneClick"));
        }

        /// <summary>
        /// Without the left button, the cursor is cleared and currentPoint is not updated, so
        /// hovering draws nothing.
        /// </summary>
        public override Result OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e, IViewMapGeo viewMap)
        {
            if (e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                UpdateAllViews(ViewUpdateReason.ClearCursor);
                return Result.GoOn;
            }

            currentPixPoint.X = e.X;
            currentPixPoint.Y = e.Y;

            lastCurrentPoint = currentPoint;
            currentPoint = viewMap.DCtoWC(currentPixPoint);
            Application.SetCurrentCoordinates(currentPoint);

            SetStatusbarText();
            // A Count of 0 means no start point yet, so only coordinates and the status bar are
            // updated.
            if (this.Count == 0)
            {
                return Result.GoOn;
            }

            // Example: start (0,0) and current (0.01,0.01) are about 0.014 apart, which is below
            // 0.02, so the cursor is cleared.
            if (this.StartPoint.GetDistanceTo(currentPoint) < MIN_DIST_ZOOM_RECT)
            {
                UpdateAllViews(ViewUpdateReason.ClearCursor);
                return Result.GoOn;
            }

            if (currentPoint != lastCurrentPoint)
            {
                UpdateAllViews(ViewUpdateReason.ReplaceCursor);
            }

            return Result.GoOn;
        }

        /// <summary>
        /// The start view map is recorded before the base handler processes the press.
        /// </summary>
        public override Result OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e, IViewMapGeo viewMap)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                this.startViewMap = viewMap;
            }

            return base.OnMouseDown(sender, e, viewMap);
        }
    }


    public class ToolRectRender : ToolRectangleFromView
    {
        public ToolRectRender(Document doc, BFoil foil)
            : base(doc, foil)
        { }
        /// <summary>
        /// A left release in a geometry view with a start point always returns Done, but only a 3D
        /// view raytraces; other cases fall through to the base.
        /// </summary>
        public override Result OnMouseUp(object sender, System.Windows.Forms.MouseEventArgs e, IViewMapGeo viewMap, System.Windows.Forms.ContextMenu contextMenu)
        {
            var viewMapGeo = viewMap as ViewMapGeo;
            if (e.Button == System.Windows.Forms.MouseButtons.Left && viewMapGeo != null && this.StartPoint != null)
            {
                var vm3D = viewMap as ViewMap3D;
                if (vm3D != null)
                {
                    // The cursor is cleared first so the rubber rectangle is not left drawn around
                    // the raytrace.
                    UpdateAllViews(ViewUpdateReason.ClearCursor);
                    Point startPixel = viewMapGeo.WCtoDC(this.StartPoint);
                    Point endPixel = viewMapGeo.WCtoDC(this.currentPoint);
                    vm3D.Raytrace(startPixel.X, startPixel.Y, endPixel.X, endPixel.Y, true);
                }                
                return Result.Done;
            }
            return base.OnMouseUp(sender, e, viewMap, contextMenu);
        }
    }
}
