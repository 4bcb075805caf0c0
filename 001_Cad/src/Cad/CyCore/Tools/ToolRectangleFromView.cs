/*
 * Provides a nestable two-point rectangle tool that tracks a drag in the view itself rather than
 * on the working plane, using a zoom-style rectangle cursor. Pressing the left button records the
 * view the drag began in. Mouse moves turn the pointer into a world point, report it as the
 * current coordinates, and redraw the cursor only while the left button is held. Subclasses read
 * StartPoint and currentPoint from this tracking when the button is released.
 */
namespace Cad.CyCore.Tools
{
    using Cad.CyCore;
    using Cad.CyCore.Cursors;
    using Cad.CyCore.Tools;
    using Cad.CyMath.Geo3D;
    using System.Windows.Forms;
    using Cad.CyCore.Resources;

    public class ToolRectangleFromView : ToolRectangle
    {
        private const double minDistance = 0.02;

        public ToolRectangleFromView(Document doc, BFoil foil) : base(doc, foil, null, null, Tool.ExclusiveMode.Nestable, 2, Cad.CyCore.Tools.ToolRectangle.RectType.TwoPoints)
        {
            this.restrictToWorkingPlane = false;
            this.cursor = new CursorRectZoom(this);
        }

        public override void SetStatusbarText()
        {
            Cad.CyCore.Application.StatusbarText = $"{ResourceHelper.GetString("strStatusToolRect")}: {ResourceHelper.GetString("strStatusHintRectOneClick")}.";
        }

        public override Tool.Result OnMouseMove(object sender, MouseEventArgs e, IViewMapGeo viewMap)
        {
            // With the left button up there is no drag, so any leftover rectangle cursor is
            // cleared.
            if (e.Button != MouseButtons.Left)
            {
                this.UpdateAllViews(ViewUpdateReason.ClearCursor);
                return Tool.Result.GoOn;
            }
            this.currentPixPoint.X = e.X;
            this.currentPixPoint.Y = e.Y;
            this.lastCurrentPoint = this.currentPoint;
            this.currentPoint = viewMap.DCtoWC(this.currentPixPoint);
            Cad.CyCore.Application.SetCurrentCoordinates(this.currentPoint);
            this.SetStatusbarText();
            if (this.Count == 0)
            {
                return Tool.Result.GoOn;
            }
            // A drag shorter than 0.02 world units clears the cursor instead of drawing a tiny
            // rectangle. For example, a start at (0,0) and the pointer at (0.01,0.01) are about
            // 0.014 apart, so nothing is shown.
            if (this.StartPoint.GetDistanceTo(this.currentPoint) < 0.02)
            {
                this.UpdateAllViews(ViewUpdateReason.ClearCursor);
                return Tool.Result.GoOn;
            }
            // Redrawing is skipped when the pointer maps to the same world point as on the last
            // move.
            if (this.currentPoint != this.lastCurrentPoint)
            {
                this.UpdateAllViews(ViewUpdateReason.ReplaceCursor);
            }
            return Tool.Result.GoOn;
        }

        public override Tool.Result OnMouseDown(object sender, MouseEventArgs e, IViewMapGeo viewMap)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The view is recorded before the base handler places the start point.
                this.startViewMap = viewMap;
            }
            return base.OnMouseDown(sender, e, viewMap);
        }
    }
}
