/*
 * Shows a zoom rectangle while a rectangle tool is being dragged, and only in the view map where
 * the drag started. In 2D views it reuses the CursorRectangle outline. In 3D views it builds its
 * own four-line frame in a group node that is created once and then reused. It places the
 * screen-space corners at one shared depth so the frame looks axis-aligned on screen.
 */
using System;
using System.Drawing;
using Cad.CyVisu;
using Cad.CyMath;
using Cad.CyCore.Tools;
using Cad.CyMath.Geo3D;
using Cad.CyVisu.Public;
using Cad.MiveTro;

namespace Cad.CyCore.Cursors
{
    /// <summary>
    /// Cursor for zooming with an interactive rectangle
    /// </summary>
    public class CursorRectZoom : CursorRectangle
    {
        /// <summary>
        /// Creates a rectangle for zooming for a specific tool
        /// </summary>
        /// <param name="tool">referencing tool</param>
        public CursorRectZoom(Tool tool)
            : base(tool)
        {
            // The base constructor, called with show3D false, set drawFlags to None; this replaces
            // that value so the cursor is flagged as drawing in 3D views.
            drawFlags = CursorDrawingFlags.DrawCursor3D;
        }

        /// <summary>
        /// Draws a rectangle on the screen
        /// </summary>
        /// <param name="graphics">graphics object</param>
        /// <param name="viewMap">viewMap object</param>
        /// <param name="point">where to draw</param>
        public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            if (viewMap is ViewMap2D)
            {
                ToolRectangle toolrect = Tool as ToolRectangle;
                // The object casts compare references, so any == overload on the view map types is
                // bypassed; only the view the drag began in shows the rectangle.
                if (toolrect != null && (object)toolrect.StartViewMap == (object)viewMap)
                {
                    base.Draw(graphics, viewMap, point);
                }
            }
        }

        /// <summary>
        /// Draws a rectangle on the screen
        /// </summary>
        /// <param name="viewMap">viewMap object</param>
        /// <param name="point">where to draw</param>
        public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
        {
            ViewMap3D viewMap3D = viewMap as ViewMap3D;
            if (viewMap3D == null) return;

            ToolRectangle toolrect = Tool as ToolRectangle;
            if (toolrect == null || toolrect.Count <= 0 || (object)toolrect.StartViewMap != (object)viewMap) return;

            // The node is built on the first call and kept in visuObject, and later calls clear
            // and refill its lines.
            if (visuObject == null)
            {
                visuObject = SceneManager.CreateGroupNode();
                visuObject.LockDispose = true;
            }

            // sp and ep are the dragged corners in device pixels, and spy and epy are the other
            // two corners with the y values swapped; for example, sp (10,20) and ep (50,80) give
            // spy (10,80) and epy (50,20).
            Point sp = viewMap.WCtoDC(toolrect.Points[0]);
            Point ep = viewMap.WCtoDC(point);
            Point spy = new Point(sp.X, ep.Y);
            Point epy = new Point(ep.X, sp.Y);

            Ray sr = viewMap.GetViewRay(sp);
            Ray er = viewMap.GetViewRay(ep);
            Ray syr = viewMap.GetViewRay(spy);
            Ray eyr = viewMap.GetViewRay(epy);

            //Aproximate Distance into Viewport
            double approx_dist = (syr.origin.GetDistanceTo(toolrect.Points[0]) +
                                  syr.origin.GetDistanceTo(point) +
                                  eyr.origin.GetDistanceTo(toolrect.Points[0]) +
                                  eyr.origin.GetDistanceTo(point)) / 4;

            // approx_dist averages the distances from the two side-corner ray origins to both
            // picked world points. Every corner is then placed that same distance along its own
            // view ray, so all four share one depth and line up with the screen rectangle.
            Vector3 spoint = sr.origin + sr.direction * approx_dist;
            Vector3 epoint = er.origin + er.direction * approx_dist;
            Vector3 syp = syr.origin + syr.direction * approx_dist;
            Vector3 eyp = eyr.origin + eyr.direction * approx_dist;

            // Clearing first keeps lines from earlier mouse positions from piling up in the reused
            // node.
            visuObject.Lines3D.Clear();

            // The four edges join each dragged corner to both derived corners, which closes the
            // rectangle.
            DrawLine3D(spoint, syp, (Color4)null, false, true, false, 1);
            DrawLine3D(spoint, eyp, (Color4)null, false, true, false, 1);
            DrawLine3D(epoint, syp, (Color4)null, false, true, false, 1);
            DrawLine3D(epoint, eyp, (Color4)null, false, true, false, 1);

            viewMap3D.AddVisuObject(visuObject);
        }
    }
}
