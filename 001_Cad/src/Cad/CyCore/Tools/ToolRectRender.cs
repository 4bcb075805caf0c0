/*
 * Lets the user drag a rectangle in a 3D view and raytraces that screen region when the left
 * button is released. Other buttons, or a release before a start point exists, fall through to the
 * rectangle tool.
 */
namespace Cad.CyCore.Tools
{
    using Cad.CyCore;
    using Cad.CyCore.Tools;
    using Cad.CyMath;
    using Cad.CyMath.Geo3D;
    using Cad.CyUtil;
    using System.Windows.Forms;
    using Cad.MiveTro;

    public class ToolRectRender : ToolRectangleFromView
    {
        public ToolRectRender(Document doc, BFoil foil) : base(doc, foil)
        {
        }

        public override Tool.Result OnMouseUp(object sender, MouseEventArgs e, IViewMapGeo viewMap, ContextMenuStrip contextMenu)
        {
            ViewMapGeo viewMapGeo = viewMap as ViewMapGeo;
            if ((e.Button == MouseButtons.Left) && (viewMapGeo != null && this.StartPoint != null))
            {
                ViewMap3D vm = viewMap as ViewMap3D;
                if (vm != null)
                {
                    // The rubber-band cursor is cleared first. Both world corners are then mapped
                    // back to device pixels, because the region is passed to Raytrace in pixel
                    // coordinates.
                    this.UpdateAllViews(ViewUpdateReason.ClearCursor);
                    System.Drawing.Point point2 = viewMapGeo.WCtoDC(this.StartPoint);
                    System.Drawing.Point point = viewMapGeo.WCtoDC(this.currentPoint);
                    vm.Raytrace(point2.X, point2.Y, point.X, point.Y, true);
                }
                // Done is returned even when the view is not 3D, so the tool ends without
                // rendering.
                return Tool.Result.Done;
            }
            return base.OnMouseUp(sender, e, viewMap, contextMenu);
        }
    }
}
