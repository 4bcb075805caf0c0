/*
 * Draws a rubber-band rectangle for a ToolRectangle while its points are being picked, and reports
 * the same outline as a snap hull. In 2D views, Draw builds the outline from the picked points and
 * the cursor and stores it as 3D lines. It then hands these to the base cursor, labels two edge
 * lengths and adds a small crosshair. GetCursorHull repeats that geometry but returns it as an
 * IGeo3D instead of drawing it. Draw3D fills an inherited visual object only when the DrawCursor3D
 * flag is set. In Draw and GetCursorHull, a ToolConstraintPlane on top of the tool's constraint
 * stack makes the rectangle lie in that plane.
 */
using System;
using Cad.CyCore.Tools;
using Cad.CyMath.Geo3D;
using Cad.CyMath;
using System.Drawing;
using Cad.CyVisu.Public;
using Cad.CyVisu;
using System.Windows.Forms;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Collections;
using Cad.CyUtil;
using Cad.MiveTro;

namespace Cad.CyCore.Cursors
{
    /// <summary>
    /// Cursor in the shape of a rectangle
    /// </summary>
    public class CursorRectangle : Cursor, ISnapableCursor
    {
        /// <summary>
        /// Creates a new rectangle cursor for a specific tool
        /// </summary>
        /// <param name="tool"></param>
        public CursorRectangle(Tool tool)
            : this(tool, false)
        {
        }

        /// <summary>
        /// Creates a new rectangle cursor for a specific tool
        /// </summary>
        /// <param name="tool">referencing tool</param>
        public CursorRectangle(Tool tool, bool show3D)
            : base(tool)
        {
            // With show3D, the base sets up its default 3D cursor; otherwise no drawing flags are
            // set, so Draw3D clears its geometry and stops early.
            if (show3D)
            {
                CreateDefaultCursor3D();
            }
            else
            {
                drawFlags = CursorDrawingFlags.None;
            }
        }

        /// <summary>
        /// Draws a rectangle on the screen
        /// </summary>
        /// <param name="graphics">graphics object</param>
        /// <param name="viewMap">viewMap object</param>
        /// <param name="point">where to draw</param>
        public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            ViewMap2D viewMap2D = viewMap as ViewMap2D;
            if (viewMap2D == null) return;

            Point drawPoint = viewMap.WCtoDC(point);

            // The line list is emptied on every call, so when the tool has no points yet, only the
            // crosshair is drawn.
            Lines3DClear();

            ToolRectangle toolrect = Tool as ToolRectangle;
            if (toolrect != null && toolrect.Count > 0)
            {
                Vector3 constraintPlaneNormal = null;
                // Only a plane constraint on top of the stack counts; any other constraint leaves
                // the normal null, and the rectangle then follows the view axes.
                if (!tool.ToolConstraintStack.IsEmpty)
                {
                    ToolConstraintPlane cp = tool.ToolConstraintStack.Peek() as ToolConstraintPlane;
                    if (cp != null)
                    {
                        constraintPlaneNormal = cp.Plane.Normal;
                    }
                }

                switch (toolrect.Type)
                {
                    case ToolRectangle.RectType.TwoPoints:
                        Poly3 poly;
                        if (constraintPlaneNormal != null)
                        {
                            poly = Poly3.CreateShapeRectangular(new Vector3(toolrect.Points[0]), new Vector3(point), constraintPlaneNormal);
                        }
                        else
                        {
                            // Without a plane, the corners are built in view coordinates so that
                            // the edges run along the screen axes, and are then mapped back to
                            // world coordinates. For example, start (0,0) and cursor (5,3) give
                            // the corners (5,0) and (0,3). The start point is added again to close
                            // the outline, giving five points.
                            poly = new Poly3();

                            Vector2 startCPoint = viewMap2D.WCtoViewManC(toolrect.Points[0]);
                            Vector2 endCPoint = viewMap2D.WCtoViewManC(point);
                            Vector2 p2Point = new Vector2(endCPoint.x, startCPoint.y);
                            Vector2 p4Point = new Vector2(startCPoint.x, endCPoint.y);

                            Vector3 startWPoint = viewMap2D.ViewManCtoWC(startCPoint);
                            Vector3 p2Wpoint = viewMap2D.ViewManCtoWC(p2Point);
                            Vector3 endWPoint = viewMap2D.ViewManCtoWC(endCPoint);
                            Vector3 p4Wpoint = viewMap2D.ViewManCtoWC(p4Point);

                            poly.Points.Add(startWPoint);
                            poly.Points.Add(p2Wpoint);
                            poly.Points.Add(endWPoint);
                            poly.Points.Add(p4Wpoint);
                            poly.Points.Add(startWPoint);
                        }
                        // The same RestrictPoly step runs in GetCursorHull, so the drawn outline
                        // and the reported hull stay alike.
                        RestrictPoly(poly, toolrect);
                        Lines3DAddPoly(poly);
                        break;

                    case ToolRectangle.RectType.ThreePoints:
                        // With one picked point, the first edge is still being placed, so only a
                        // line to the cursor is shown; once two points exist, the cursor sets the
                        // width.
                        if (toolrect.Count == 1)
                        {
                            Lines3DAddLine(new Line3(toolrect.StartPoint, point));
                        }
                        else if (toolrect.Count == 2)
                        {
                            // The width is the cursor's offset from the first edge, measured at
                            // right angles to it. For example, points (0,0,0) and (4,0,0) with the
                            // cursor at (1,3,0) give perp (1,0,0) and diff (0,3,0), so p3 is
                            // (4,3,0) and p4 is (0,3,0).
                            Vector3 perp = new Line3(toolrect.Points[0], toolrect.Points[1]).PerpendicularPoint(point);
                            Vector3 diff = point - perp;

                            Vector3 p3 = toolrect.Points[1] + diff;
                            Vector3 p4 = toolrect.Points[0] + diff;

                            Lines3DAddLine(new Line3(toolrect.Points[0], toolrect.Points[1]));
                            Lines3DAddLine(new Line3(toolrect.Points[1], p3));
                            Lines3DAddLine(new Line3(p3, p4));
                            Lines3DAddLine(new Line3(p4, toolrect.Points[0]));
                        }
                        break;

                    default:
                        break;
                }
            }

            // Called after the line list is rebuilt, with the zero vector in place of the cursor
            // point; the crosshair below is drawn separately at the real cursor position.
            base.Draw(graphics, viewMap, Vector3.zeroVector);

            // Both lists need at least two entries before the first two stored lines are labelled;
            // a lone three-point guide line therefore gets no length.
            if (pixelLines.Count > 1 && lines3D.Count > 1)
            {
                DrawLineLength(viewMap as ViewMap2D, graphics, lines3D[0]);
                DrawLineLength(viewMap as ViewMap2D, graphics, lines3D[1]);
            }

            // The crosshair is two 20-pixel strokes centred on the cursor in device coordinates,
            // drawn with the cursor's line width and colour.
            using (GdiXorDrawing gid = new GdiXorDrawing(graphics, lineWidth, lineColor))
            {
                Point drawStartPoint = new Point(drawPoint.X, drawPoint.Y - 10);
                Point drawEndPoint = new Point(drawPoint.X, drawPoint.Y + 10);

                gid.DrawLine(drawStartPoint, drawEndPoint);

                // Point is a struct, so the same variables are simply reset for the horizontal
                // stroke.
                drawStartPoint.X = drawPoint.X - 10;
                drawStartPoint.Y = drawPoint.Y;
                drawEndPoint.X = drawPoint.X + 10;
                drawEndPoint.Y = drawPoint.Y;

                gid.DrawLine(drawStartPoint, drawEndPoint);
            }
        }

        public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
        {
            ViewMap3D viewMap3D = viewMap as ViewMap3D;
            if (viewMap3D == null) return;

            // Draw3D never creates visuObject itself, so nothing is drawn in 3D until it exists.
            if (visuObject == null) return;

            // Old lines and faces are cleared before the flag test, so turning the flag off also
            // removes what was shown before.
            visuObject.Lines3D.Clear();
            visuFaces.ClearGeometry();

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D))
            {
                return;
            }

            DrawCrosswire3D(point, null);

            Vector3 constraintPlaneNormal = null;
            if (!tool.ToolConstraintStack.IsEmpty)
            {
                ToolConstraintPlane cp = tool.ToolConstraintStack.Peek() as ToolConstraintPlane;
                if (cp != null)
                {
                    constraintPlaneNormal = cp.Plane.Normal;
                }
            }

            // When a constraint plane is active, its normal is passed on so that the 3D rectangle
            // lies in that plane.
            if (constraintPlaneNormal != null)
            {
                DrawRectangle3D(point, constraintPlaneNormal);
            }
            else
            {
                DrawRectangle3D(point);
            }

            viewMap3D.AddVisuObject(visuObject);
        }

        /// <summary>
        /// Builds the same geometry as Draw and returns it. It returns null outside 2D views, the
        /// outline polygon for TwoPoints, and a line or hull polygon for ThreePoints. In every
        /// other case it returns the cursor point itself.
        /// </summary>
        public IGeo3D GetCursorHull(Vector3 point, ViewMapGeo viewMap)
        {
            ViewMap2D viewMap2D = viewMap as ViewMap2D;
            if (viewMap2D == null) return null;

            ToolRectangle toolrect = Tool as ToolRectangle;
            if (toolrect != null && toolrect.Count > 0)
            {
                Vector3 constraintPlaneNormal = null;
                if (!tool.ToolConstraintStack.IsEmpty)
                {
                    ToolConstraintPlane cp = tool.ToolConstraintStack.Peek() as ToolConstraintPlane;
                    if (cp != null)
                    {
                        constraintPlaneNormal = cp.Plane.Normal;
                    }
                }

                switch (toolrect.Type)
                {
                    case ToolRectangle.RectType.TwoPoints:
                        Poly3 poly;
                        if (constraintPlaneNormal != null)
                        {
                            poly = Poly3.CreateShapeRectangular(new Vector3(toolrect.Points[0]), new Vector3(point), constraintPlaneNormal);
                        }
                        else
                        {
                            poly = new Poly3();

                            Vector2 startCPoint = viewMap2D.WCtoViewManC(toolrect.Points[0]);
                            Vector2 endCPoint = viewMap2D.WCtoViewManC(point);
                            Vector2 p2Point = new Vector2(endCPoint.x, startCPoint.y);
                            Vector2 p4Point = new Vector2(startCPoint.x, endCPoint.y);

                            Vector3 startWPoint = viewMap2D.ViewManCtoWC(startCPoint);
                            Vector3 p2Wpoint = viewMap2D.ViewManCtoWC(p2Point);
                            Vector3 endWPoint = viewMap2D.ViewManCtoWC(endCPoint);
                            Vector3 p4Wpoint = viewMap2D.ViewManCtoWC(p4Point);

                            poly.Points.Add(startWPoint);
                            poly.Points.Add(p2Wpoint);
                            poly.Points.Add(endWPoint);
                            poly.Points.Add(p4Wpoint);
                            poly.Points.Add(startWPoint);
                        }
                        RestrictPoly(poly, toolrect);
                        return poly;

                    case ToolRectangle.RectType.ThreePoints:

                        if (toolrect.Count == 1)
                        {
                            return new Line3(toolrect.StartPoint, point);
                        }
                        else if (toolrect.Count == 2)
                        {
                            Line3List lines = new Line3List();
                            Vector3 perp = new Line3(toolrect.Points[0], toolrect.Points[1]).PerpendicularPoint(point);
                            Vector3 diff = point - perp;

                            Vector3 p3 = toolrect.Points[1] + diff;
                            Vector3 p4 = toolrect.Points[0] + diff;

                            lines.Add(new Line3(toolrect.Points[0], toolrect.Points[1]));
                            lines.Add(new Line3(toolrect.Points[1], p3));
                            lines.Add(new Line3(p3, p4));
                            lines.Add(new Line3(p4, toolrect.Points[0]));

                            // The four edges are turned into 2D lines, and their convex hull is
                            // wrapped as a Poly3, giving one closed polygon instead of separate
                            // edges.
                            return new Poly3(Poly2.ConvexHull(new Line2List(lines)));
                        }
                        // ThreePoints with more than two points ends up here and falls back to
                        // returning the bare point below.
                        break;
                }
            }

            return point;
        }
    }
}
