/*
 * Draws the live preview of a rectangle that a rectangle tool is picking, as XOR lines in 2D views
 * and as line geometry in 3D views, and returns the same shape as a hull for snapping. Each entry
 * point reads the tool's picked points and, when the top of the tool's constraint stack is a plane
 * constraint, that plane's normal. The 2D path fills the inherited 3D line list, calls the base
 * drawing and then overlays a pixel crosshair. CursorRectZoom limits drawing to the view where
 * picking started and, in 3D, draws a screen-aligned frame found by casting rays through the four
 * screen corners.
 */
using System;
using System.Drawing;
using Brivelin.CyCore;
using Brivelin.CyMath;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyUtil;
using Brivelin.CyVisu;
using Brivelin.CyVisu.Public;

namespace Brivelin.CyCore.Cursors
{
    public class CursorRectangle : Cursor, ISnapableCursor
    {
        #region constructors

        public CursorRectangle(Tools.Tool tool)
            : this(tool, false)
        {
        }

        public CursorRectangle(Tools.Tool tool, bool show3D)
            : base(tool)
        {
            // With show3D set, the default 3D cursor is created. Otherwise drawFlags is cleared,
            // so Draw3D clears its geometry and returns before drawing anything.
            if (show3D)
            {
                // create 3d cursor
                CreateDefaultCursor3D();
            }
            else
            {
                drawFlags = CursorDrawingFlags.None;
            }
        }

        #endregion

        public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            ViewMap2D vm2d = viewMap as ViewMap2D;
            if (vm2d == null) return;

            // The pixel position is taken here because the crosshair at the end of this method is
            // drawn around it.
            Point centerPixel = viewMap.WCtoDC(point);

            // The line list is emptied on every call, so only the current cursor position is
            // previewed and nothing from the previous frame is kept.
            Lines3DClear();
            Tools.ToolRectangle toolRectangle = Tool as Tools.ToolRectangle;

            if (toolRectangle != null && toolRectangle.Count > 0)
            {
                Vector3 normal = null;

                // Only the top of the constraint stack is checked. If it is not a plane
                // constraint, normal stays null and the screen-aligned branch is used.
                if (!tool.ToolConstraintStack.IsEmpty)
                {
                    Tools.ToolConstraintPlane toolConstraintPlane = tool.ToolConstraintStack.Peek() as Tools.ToolConstraintPlane;
                    if (toolConstraintPlane != null)
                    {
                        normal = toolConstraintPlane.Plane.Normal;
                    }
                }

                switch (toolRectangle.Type)
                {
                    case Tools.ToolRectangle.RectType.TwoPoints:
                        {
                            Poly3 poly;
                            if (normal != null)
                            {
                                // With a constraint plane, the rectangle is built in that plane
                                // from the first picked point and the cursor, so it need not be
                                // aligned with the screen.
                                poly = Poly3.CreateShapeRectangular(new Vector3(toolRectangle.Points[0]), new Vector3(point), normal);
                            }
                            else
                            {
                                poly = new Poly3();

                                // Without a plane, the rectangle is made axis-aligned in device
                                // space and its corners are mapped back to world space. For
                                // example, first point at (10,20) and cursor at (50,60) give
                                // corners (50,20) and (10,60).
                                Vector2 point0_2d = vm2d.WCtoDC(toolRectangle.Points[0]);
                                Vector2 point1_2d = vm2d.WCtoDC(point);
                                Vector2 point2_2d = new Vector2(point1_2d.x, point0_2d.y);
                                Vector2 point3_2d = new Vector2(point0_2d.x, point1_2d.y);

                                Vector3 point0_3d = vm2d.DCtoWC(point0_2d);
                                Vector3 point1_3d = vm2d.DCtoWC(point2_2d);
                                Vector3 point2_3d = vm2d.DCtoWC(point1_2d);
                                Vector3 point3_3d = vm2d.DCtoWC(point3_2d);

                                // Corners are added in the order (10,20), (50,20), (50,60),
                                // (10,60), and then the first corner is added again, so the loop
                                // closes with five entries.
                                poly.Points.Add(point0_3d);
                                poly.Points.Add(point1_3d);
                                poly.Points.Add(point2_3d);
                                poly.Points.Add(point3_3d);
                                poly.Points.Add(point0_3d);
                            }
                            RestrictPoly(poly, toolRectangle);
                            Lines3DAddPoly(poly);
                        }
                        break;

                    case Tools.ToolRectangle.RectType.ThreePoints:
                        // After one picked point, only the rubber-band base edge from the start
                        // point to the cursor is shown.
                        if (toolRectangle.Count == 1)
                        {
                            Lines3DAddLine(new Line3(toolRectangle.StartPoint, point));
                        }
                        if (toolRectangle.Count == 2)
                        {
                            Line3 line = new Line3(toolRectangle.Points[0], toolRectangle.Points[1]);
                            // The cursor's offset from the first edge sets the rectangle's height.
                            // For example, with points (0,0,0) and (4,0,0), cursor (1,3,0) and
                            // orthoPoint (1,0,0), orthoVector is (0,3,0), so point4 is (4,3,0) and
                            // point5 is (0,3,0).
                            Vector3 orthoPoint = line.PerpendicularPoint(point);
                            Vector3 orthoVector = point - orthoPoint;
                            Vector3 point4 = toolRectangle.Points[1] + orthoVector;
                            Vector3 point5 = toolRectangle.Points[0] + orthoVector;

                            Lines3DAddLine(new Line3(toolRectangle.Points[0], toolRectangle.Points[1]));
                            Lines3DAddLine(new Line3(toolRectangle.Points[1], point4));
                            Lines3DAddLine(new Line3(point4, point5));
                            Lines3DAddLine(new Line3(point5, toolRectangle.Points[0]));
                        }
                        break;
                }
            }

            // The base receives the zero vector instead of the cursor point. The crosshair for the
            // cursor is drawn further down in this method from centerPixel.
            base.Draw(graphics, viewMap, Vector3.zeroVector);

            // Both counts must be above one because the first two entries are indexed. Only those
            // two edges get length labels, which covers the adjacent sides of the rectangle.
            if (pixelLines.Count > 1 && lines3D.Count > 1)
            {
                DrawLineLength(viewMap as ViewMap2D, graphics, lines3D[0]);
                DrawLineLength(viewMap as ViewMap2D, graphics, lines3D[1]);
            }

            using (GdiXorDrawing gdiPen = new GdiXorDrawing(graphics, lineWidth, lineColor))
            {
                // A vertical segment 20 pixels tall is drawn first. The same two points are then
                // reused for a 20-pixel horizontal segment, both centred on the cursor.
                Point horzStart = new Point(centerPixel.X, centerPixel.Y - 10);
                Point horzEnd = new Point(centerPixel.X, centerPixel.Y + 10);

                gdiPen.DrawLine(horzStart, horzEnd);

                horzStart.X = centerPixel.X - 10;
                horzStart.Y = centerPixel.Y;
                horzEnd.X = centerPixel.X + 10;
                horzEnd.Y = centerPixel.Y;

                gdiPen.DrawLine(horzStart, horzEnd);
            }
        }

        public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
        {
            ViewMap3D vm3d = viewMap as ViewMap3D;
            if (vm3d == null) return;

            // The geometry is cleared before the flag check. So when DrawCursor3D is not set, any
            // earlier preview is removed and nothing new is drawn.
            if (visuObject == null) return;
            visuObject.Lines3D.Clear();

            visuFaces.ClearGeometry();

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D))
            {
                return;
            }

            DrawCrosswire3D(point);

            Vector3 normal = null;

            if (!tool.ToolConstraintStack.IsEmpty)
            {
                Tools.ToolConstraintPlane toolConstraintPlane = tool.ToolConstraintStack.Peek() as Tools.ToolConstraintPlane;
                if (toolConstraintPlane != null)
                {
                    normal = toolConstraintPlane.Plane.Normal;
                }
            }

            // A constraint plane selects the overload that takes a normal. Otherwise the overload
            // with only the point is used.
            if (normal != null)
            {
                DrawRectangle3D(point, normal);
            }
            else
            {
                DrawRectangle3D(point);
            }

            vm3d.AddVisuObject(visuObject);
        }

        /// <summary>
        /// Builds the same shape as Draw, but returns it instead of drawing it. Returns null
        /// outside a 2D view, and returns the point itself when there is no tool, no picked point,
        /// or a three-point count other than 1 or 2.
        /// </summary>
        public IGeo3D GetCursorHull(CyMath.Vector3 point, ViewMapGeo viewMap)
        {
            ViewMap2D vm2d = viewMap as ViewMap2D;
            if (vm2d == null) return null;

            Tools.ToolRectangle toolRectangle = Tool as Tools.ToolRectangle;

            if (toolRectangle != null && toolRectangle.Count > 0)
            {
                Vector3 normal = null;

                if (!tool.ToolConstraintStack.IsEmpty)
                {
                    Tools.ToolConstraintPlane toolConstraintPlane = tool.ToolConstraintStack.Peek() as Tools.ToolConstraintPlane;
                    if (toolConstraintPlane != null)
                    {
                        normal = toolConstraintPlane.Plane.Normal;
                    }
                }

                switch (toolRectangle.Type)
                {
                    case Tools.ToolRectangle.RectType.TwoPoints:
                        {
                            Poly3 poly;
                            if (normal != null)
                            {
                                poly = Poly3.CreateShapeRectangular(new Vector3(toolRectangle.Points[0]), new Vector3(point), normal);
                            }
                            else
                            {
                                poly = new Poly3();
                                Vector2 point0_2d = vm2d.WCtoDC(toolRectangle.Points[0]);
                                Vector2 point1_2d = vm2d.WCtoDC(point);
                                Vector2 point2_2d = new Vector2(point1_2d.x, point0_2d.y);
                                Vector2 point3_2d = new Vector2(point0_2d.x, point1_2d.y);
                                Vector3 point0_3d = vm2d.DCtoWC(point0_2d);
                                Vector3 point1_3d = vm2d.DCtoWC(point2_2d);
                                Vector3 point2_3d = vm2d.DCtoWC(point1_2d);
                                Vector3 point3_3d = vm2d.DCtoWC(point3_2d);
                                poly.Points.Add(point0_3d);
                                poly.Points.Add(point1_3d);
                                poly.Points.Add(point2_3d);
                                poly.Points.Add(point3_3d);
                                poly.Points.Add(point0_3d);
                            }
                            // The polygon passes through RestrictPoly here, just as in Draw, so
                            // the returned hull matches the drawn preview.
                            RestrictPoly(poly, toolRectangle);
                            return poly;
                        }
                    case Tools.ToolRectangle.RectType.ThreePoints:
                        if (toolRectangle.Count == 1)
                        {
                            return new Line3(toolRectangle.StartPoint, point);
                        }
                        if (toolRectangle.Count == 2)
                        {
                            Line3List lines = new Line3List();
                            Line3 line = new Line3(toolRectangle.Points[0], toolRectangle.Points[1]);
                            Vector3 orthoPoint = line.PerpendicularPoint(point);
                            Vector3 orthoVector = point - orthoPoint;
                            Vector3 point4 = toolRectangle.Points[1] + orthoVector;
                            Vector3 point5 = toolRectangle.Points[0] + orthoVector;
                            lines.Add(new Line3(toolRectangle.Points[0], toolRectangle.Points[1]));
                            lines.Add(new Line3(toolRectangle.Points[1], point4));
                            lines.Add(new Line3(point4, point5));
                            lines.Add(new Line3(point5, toolRectangle.Points[0]));
                            // The four edges pass through Line2List and Poly2.ConvexHull, and the
                            // result is wrapped back into a Poly3. This gives one closed shape
                            // instead of four loose lines.
                            return new Poly3(Poly2.ConvexHull(new Line2List(lines)));
                        }
                        // Breaking out of the switch falls through to returning the cursor point,
                        // so the caller always gets a geometry in a 2D view.
                        break;
                }
            }
            return point;
        }
    }

    public class CursorRectZoom : CursorRectangle
    {
        public CursorRectZoom(Tools.Tool tool)
            : base(tool)
        {
            // Replaces the None flags set by the single-argument base constructor.
            drawFlags = CursorDrawingFlags.DrawCursor3D;
        }

        public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            if (viewMap is ViewMap2D)
            {
                Tools.ToolRectangle toolRectangle = Tool as Tools.ToolRectangle;
                // Draws only in the 2D view where the zoom rectangle started. Every other view
                // shows nothing, not even the crosshair.
                if (toolRectangle != null && toolRectangle.StartViewMap == viewMap)
                {
                    base.Draw(graphics, viewMap, point);
                }
            }
        }

        public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
        {
            ViewMap3D vm3d = viewMap as ViewMap3D;
            if (vm3d == null) return;

            Tools.ToolRectangle toolRectangle = Tool as Tools.ToolRectangle;
            // Skips 3D drawing until a first point has been picked in this same view.
            if (toolRectangle == null || toolRectangle.Count <= 0 || toolRectangle.StartViewMap != viewMap) return;
            if (visuObject == null)
            {
                // The group node is created once and reused on later calls. LockDispose is set on
                // it at creation.
                visuObject = SceneManager.CreateGroupNode();
                visuObject.LockDispose = true;
            }

            // The screen rectangle spans the first picked point and the cursor, with point1 and
            // point3 as the two remaining screen corners.
            Point start = viewMap.WCtoDC(toolRectangle.Points[0]);
            Point end = viewMap.WCtoDC(point);
            Point point1 = new Point(start.X, end.Y);
            Point point3 = new Point(end.X, start.Y);

            Ray ray0 = viewMap.GetViewRay(start);
            Ray ray2 = viewMap.GetViewRay(end);
            Ray ray1 = viewMap.GetViewRay(point1);
            Ray ray3 = viewMap.GetViewRay(point3);

            // planeDist is the average distance from the side-corner ray origins to both picked
            // world points. For example, distances 10, 12, 11 and 13 give 46 / 4 = 11.5.
            double planeDist = (ray1.origin.GetDistanceTo(toolRectangle.Points[0]) + ray1.origin.GetDistanceTo(point) + ray3.origin.GetDistanceTo(toolRectangle.Points[0]) + ray3.origin.GetDistanceTo(point)) / 4;

            // Each corner ray is advanced by the same planeDist, so all four corners sit at one
            // common distance along their own rays.
            Vector3 point0 = ray0.origin + ray0.direction * planeDist;
            Vector3 point2 = ray2.origin + ray2.direction * planeDist;
            Vector3 p1 = ray1.origin + ray1.direction * planeDist;
            Vector3 p3 = ray3.origin + ray3.direction * planeDist;

            // The four edges go from each of point0 and point2 to each of p1 and p3, which
            // outlines the frame without any diagonals.
            visuObject.Lines3D.Clear();
            DrawLine3D(point0, p1);
            DrawLine3D(point0, p3);
            DrawLine3D(point2, p1);
            DrawLine3D(point2, p3);

            vm3d.AddVisuObject(visuObject);
        }
    }
}
