using System.Drawing;

using System.Windows.Forms;

using Brivelin.CyMath;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;

using Brivelin.CyUtil;
using Brivelin.CyUtil.Annotations;

using Brivelin.CyVisu;
using Brivelin.CyVisu.Public;

using Brivelin.CyCore.Tools;

namespace Brivelin.CyCore.Cursors
{
    //! cursor to move an object
    public class CursorReshapeObject : Cursor, ISnapableCursor
    {
        /// <summary>
        /// Never null once constructed; both constructors throw on a null hookInformation.
        /// </summary>
        private readonly HookInformation hookInformation;
        /// <summary>
        /// Values of 0 or more select a hook point or handle. -1 is set only by the line
        /// constructor and means the whole edge is moved in parallel.
        /// </summary>
        private readonly int hookIndex;

        //! must be provided for reshaping objects other than rect or poly!!
        /**
         * Used for moving edges of polys and rects.
         */
        private readonly Line3 moveLine;

        /// <summary>
        /// Last hull built by Draw or GetCursorHull. GetCursorHull returns it from branches that
        /// compute no hull of their own, so it can be stale, or null before the first computation.
        /// </summary>
        private IGeo3D _reshapePoly;

        //! must be provided if hookInformation represents something different than rect or poly, such as a line
        [UsedImplicitly]
        public CursorReshapeObject(Tool tool, HookInformation hookInformation, Line3 moveLine) : base(tool)
        {
            if ((this.hookInformation = hookInformation) == null)
            {
                throw new BaseArgumentNullException("hookInformation");
            }

            // Negative index is what the Line3 branches of Draw, Draw3D and GetCursorHull test to
            // choose a parallel edge move over stretching one end.
            hookIndex = -1;
            this.moveLine = moveLine;

            // Unlike the index constructor, a base object that is not IReshapeable is accepted
            // here; it just gets no 3D cursor.
            IReshapeable reshapeable = hookInformation.BaseObject as IReshapeable;
            if (reshapeable != null && (reshapeable.AllowedViews & AllowedReshapeViews.View3D) == AllowedReshapeViews.View3D)
            {
                base.CreateDefaultCursor3D();
            }
        }

        //! for reshaping of rect or poly
        [UsedImplicitly]
        public CursorReshapeObject(Tool tool, HookInformation hookInformation, int hookIndex) : base(tool)
        {
            if ((this.hookInformation = hookInformation) == null)
            {
                throw new BaseArgumentNullException("hookInformation");
            }

            // Negative indices are rejected, so this constructor never selects the whole-edge
            // move.
            if ((this.hookIndex = hookIndex) < 0)
            {
                throw new BaseIndexOutOfRangeException("hookIndex");
            }

            IReshapeable reshapeable = hookInformation.BaseObject as IReshapeable;
            // Rect and poly reshaping needs an IReshapeable base object, so anything else is
            // refused here.
            if (reshapeable == null)
            {
                throw new BaseIndexOutOfRangeException("reshapeable");
            }

            if ((reshapeable.AllowedViews & AllowedReshapeViews.View3D) == AllowedReshapeViews.View3D)
            {
                base.CreateDefaultCursor3D();
            }
        }

        public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            // draw a crosswire

            base.Draw(graphics, viewMap, point);

            #region mouse cross

            // Device position of the cursor, shared by the rubber-band lines and the crosswire at
            // the end.
            Point p2d = viewMap.WCtoDC(point);

            #endregion

            // draw reshaping stuff
            if (hookInformation == null)
            {
                return;
            }

            IGeo3D geometry = hookInformation.Geometry;
            Point p1;
            Point p3;

            if (geometry is Line3)
            {
                // hookInformation referes to a line
                Line3 l3 = geometry as Line3;

                //-1 indicates the acutal moving of the whole edge. 0 and 1 indicate stretching
                if (hookIndex < 0)
                {
                    Poly3 drawPoly;
                    // False means the move line is missing or degenerate, or the cursor sits on
                    // one of its ends. The method then returns before the crosswire, so nothing is
                    // drawn for this frame.
                    if (!PrepareMoveEdgeDrawing(point, out drawPoly))
                    {
                        // the new points are not final yet, just return without drawing
                        return;
                    }

                    // drawPoly is only non-null when the tool is a ToolReshapeEdgeTranslation.
                    if (drawPoly != null)
                    {
                        // this block only gets executed if the reshapeObject is a poly, not if it is a line3.

                        //line was replaced by a poly with two extra points.
                        Point[] drawPointArray = new Point[drawPoly.PointCount];
                        for (int i = 0; i < drawPoly.PointCount; i++)
                        {
                            drawPointArray[i] = viewMap.WCtoDC(drawPoly.Points[i]);
                        }
                        graphics.DrawPolygon(Pens.Black, drawPointArray);
                    }
                    else
                    {
                        // in this case the normal of the gdi-planes is different then those of a plane
                        Plane plane = new Plane(moveLine.p1, moveLine.p2, point);
                        // The offset is measured in the plane through the line and the cursor, so
                        // the parallel preview runs through the cursor position.
                        double dist = moveLine.GetDistanceTo(point, plane);
                        Line3 newLine3 = moveLine.CreateParallel(-dist, plane);

                        Point pStart = viewMap.WCtoDC(newLine3.p1);
                        Point pEnd = viewMap.WCtoDC(newLine3.p2);
                        graphics.DrawLine(Pens.Black, pStart, pEnd);
                    }
                }
                else
                {
                    // move only one point
                    Vector3 movePoint = (hookIndex == 0 ? l3.p2 : l3.p1);
                    // hookIndex 0 drags p1, so the rubber band is anchored at p2, and the other
                    // way round.
                    p1 = viewMap.WCtoDC(movePoint);

                    // With Shift held, the band ends at the foot of the perpendicular from the
                    // cursor onto the line, not at the cursor.
                    if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                    {
                        // perpendicular
                        Vector3 perp = l3.PerpendicularPoint(point);
                        p3 = viewMap.WCtoDC(perp);
                        graphics.DrawLine(Pens.Black, p1, p3);
                    }
                    else
                    {
                        graphics.DrawLine(Pens.Black, p1, p2d);
                    }
                }
            } // endif (geometry is Line3)
            else if (geometry is Rect3)
            {
                // hookInformation referes to a rect
                Rect3 rect = geometry as Rect3;

                bool aspectRatio;
                // Only ToolReshapeObject can request a fixed aspect ratio; every other tool
                // stretches freely.
                ToolReshapeObject reshape = Tool as ToolReshapeObject;
                aspectRatio = (reshape != null ? reshape.KeepAspectRatio : false);

                Rect3 newRect = new Rect3(rect);
                newRect.StretchAtHook(hookIndex, point, aspectRatio);
                // The Rect3 branch of GetCursorHull builds its own polygon and does not read this
                // field.
                _reshapePoly = newRect.CreatePolygon();


                Point pLeftTop = viewMap.WCtoDC(newRect.leftTop);
                Point pLeftBottom = viewMap.WCtoDC(newRect.leftBottom);
                Point pRightBottom = viewMap.WCtoDC(newRect.RightBottom);
                Point pRightTop = viewMap.WCtoDC(newRect.rightTop);

                // Four edges in order leftTop, leftBottom, RightBottom, rightTop, and back to
                // leftTop.
                graphics.DrawLine(Pens.Black, pLeftTop, pLeftBottom);
                graphics.DrawLine(Pens.Black, pLeftBottom, pRightBottom);
                graphics.DrawLine(Pens.Black, pRightBottom, pRightTop);
                graphics.DrawLine(Pens.Black, pRightTop, pLeftTop);
            } // endif (geometry is Rect3)
            else if (geometry is Poly3)
            {
                // hookInformation referes to a poly
                Poly3 poly = geometry as Poly3;

                // Collects the cursor and the neighbours that get drawn; it becomes _reshapePoly
                // for snapping and keeps only 2D coordinates.
                Poly2 poly2d = new Poly2();

                // An index inside the point range drags one vertex. Any other index moves the
                // edges in parallel, using moveLine.
                if ((hookIndex >= 0) && (hookIndex < poly.PointCount))
                {
                    // hook is a point of the polygon -> move it
                    int indexBefore = hookIndex - 1;
                    int indexAfter = hookIndex + 1;
                    Vector3 pointBefore = null;
                    Vector3 pointAfter = null;

                    // Neighbours wrap only for closed polys. In a closed 4-point poly, hook 0 gets
                    // neighbours 3 and 1; in an open one it has no predecessor.
                    if (hookIndex == 0)
                    {
                        pointAfter = poly.Points[indexAfter];
                        if (poly.Closed)
                        {
                            indexBefore = poly.PointCount - 1;
                            pointBefore = poly.Points[indexBefore];
                        }
                    }
                    else if (hookIndex == poly.PointCount - 1)
                    {
                        pointBefore = poly.Points[indexBefore];
                        if (poly.Closed)
                        {
                            indexAfter = 0;
                            pointAfter = poly.Points[indexAfter];
                        }
                    }
                    else
                    {
                        pointBefore = poly.Points[indexBefore];
                        pointAfter = poly.Points[indexAfter];
                    }

                    // Lines
                    poly2d.Points.Add(new Vector2(point));
                    if (pointBefore != null)
                    {
                        poly2d.Points.Add(new Vector2(pointBefore));

                        Point pBefore = viewMap.WCtoDC(pointBefore);
                        graphics.DrawLine(Pens.Black, pBefore, p2d);
                        DrawLineLength(viewMap as ViewMap2D, graphics, new Line3(pointBefore, point));

                    }
                    if (pointAfter != null)
                    {
                        poly2d.Points.Add(new Vector2(pointAfter));

                        Point pAfter = viewMap.WCtoDC(pointAfter);
                        graphics.DrawLine(Pens.Black, pAfter, p2d);
                        DrawLineLength(viewMap as ViewMap2D, graphics, new Line3(pointAfter, point));

                    }
                }
                else
                {
                    Plane plane = poly.GetPolygonPlane();
                    double distance = moveLine.GetDistanceTo(point, plane);
                    // In a top view, a polygon whose plane normal points down (-Z) has its signed
                    // distance flipped, so the offset lands on the same side for either winding.
                    if ((viewMap.ViewMan is ViewManTopView) && (plane.Normal.NearEqual(Vector3.negativeUnitZ)))
                    {
                        distance *= -1;
                    }
                    Poly3 reshapePoly = new Poly3(poly);
                    reshapePoly.MoveEdgesParallel(-distance, plane);
                    Point[] drawPointArray = new Point[reshapePoly.PointCount];
                    for (int i = 0; i < reshapePoly.PointCount; i++)
                    {
                        drawPointArray[i] = viewMap.WCtoDC(reshapePoly.Points[i]);
                    }
                    // DrawPolygon joins the last point back to the first; DrawLines leaves an open
                    // poly open.
                    if (reshapePoly.Closed)
                    {
                        graphics.DrawPolygon(Pens.Black, drawPointArray);
                    }
                    else
                    {
                        graphics.DrawLines(Pens.Black, drawPointArray);
                    }

                    // calculate the convex hull for the mouse hull
                    poly2d = Poly2.ConvexHull(new Line2List(new Poly2(reshapePoly).GetEdges()));
                } // endif ((hookIndex >= 0) && (hookIndex < poly.PointCount))
                // Both poly branches store their 2D result as the hull returned by GetCursorHull.
                _reshapePoly = new Poly3(poly2d);
            } // endif (geometry is Poly3)

            //Crosswire as reference point to complete reshape process
            p1 = new Point(p2d.X, p2d.Y - 10);
            p3 = new Point(p2d.X, p2d.Y + 10);
            // Vertical arm spans 10 px each way. A cursor at (50,40) gives (50,30)-(50,50).
            graphics.DrawLine(Pens.Black, p1, p3);

            // p1 and p3 are reused for the horizontal arm, e.g. (40,40)-(60,40).
            p1.X = p2d.X - 10;
            p1.Y = p2d.Y;
            p3.X = p2d.X + 10;
            p3.Y = p2d.Y;
            graphics.DrawLine(Pens.Black, p1, p3);
        }

        /// <summary>
        /// Plane(p1, p2, point) needs three distinct points, hence the early false. True with
        /// drawPoly null means: draw a plain parallel line.
        /// </summary>
        protected bool PrepareMoveEdgeDrawing(Vector3 point, out Poly3 drawPoly)
        {
            drawPoly = null;

            //The points will get wild if you select a line with identical points (p1==p2)
            if (moveLine == null || moveLine.p1.NearEqual(moveLine.p2) || moveLine.p1.NearEqual(point) || moveLine.p2.NearEqual(point))
            {
                return false;
            }

            Plane plane = new Plane(moveLine.p1, moveLine.p2, point);
            double dist = moveLine.GetDistanceTo(point, plane);

            Line3 newLine3 = moveLine.CreateParallel(-dist, plane);

            //Line2D referResto a moveLine, that was outside of a contour (line or poly)
            ToolReshapeEdgeTranslation localTool = Tool as ToolReshapeEdgeTranslation;
            if (localTool != null)
            {
                drawPoly = new Poly3(localTool.OldPoly);

                Line3 extLine2 = new Line3(newLine3);
                // Extending by 100000 at both ends makes the segments act as unbounded lines for
                // the intersection.
                extLine2.Extend(100000, 100000);
                //Use LineIndex to get the point before/after the one that was moved.
                //Also the zero-check is needed for closed polys insert that point after this point AND after the one before, to complete the edge.
                int beforeIndex = ((localTool.LineIndex == 0) ? drawPoly.Points.Count - 1 : (localTool.LineIndex - 1));
                // The edge before LineIndex wraps for index 0. With 5 points, LineIndex 0 pairs
                // point 4 with point 0.
                Line3 extLineA = new Line3(drawPoly.Points[beforeIndex], drawPoly.Points[localTool.LineIndex]);
                extLineA.Extend(100000, 100000);

                extLineA.Intersection(extLine2);

                //Both the line moved and ajacent lines are visible in the move, and they get replaced at the same index of the list.
                int index = drawPoly.Points.IndexOf(moveLine.p1);
                // Only the first point equal to moveLine.p1 is replaced; if none matches, the poly
                // keeps its old point.
                if (index > -1)
                {
                    // Remove plus insert at the same index keeps point order and count, so the
                    // adjacent edges follow the moved one.
                    drawPoly.Points.RemoveAt(index);
                    drawPoly.Points.Insert(index, newLine3.p1);
                }

                index = drawPoly.Points.IndexOf(moveLine.p2);
                if (index > -1)
                {
                    drawPoly.Points.RemoveAt(index);
                    drawPoly.Points.Insert(index, newLine3.p2);
                }
            }

            return true;
        }

        public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
        {
            ViewMap3D viewMap3D = viewMap as ViewMap3D;
            if (viewMap3D == null)
            {
                return;
            }

            if (visuObject == null)
            {
                return;
            }

            // Old geometry is cleared before the flag test, so a disabled 3D cursor leaves nothing
            // from the previous frame.
            visuObject.Lines3D.Clear();
            visuFaces.ClearGeometry();

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D))
            {
                return;
            }

            // draw the crosswire

            DrawCrosswire3D(point, null);

            // draw moving stuff

            IGeo3D geometry = hookInformation.Geometry;
            Poly3 poly = null;


            if (geometry is Poly3Ex)
            {
                Poly3Ex poly3Ex = geometry as Poly3Ex;
                // Only the first contour is previewed; with no contours nothing but the crosswire
                // is drawn.
                poly = (poly3Ex.Contours.Count > 0) ? poly3Ex.Contours[0] : null;
            }
            else if (geometry is Poly3)
            {
                poly = geometry as Poly3;
            }

            if (poly != null)
            {
                if (poly.PointCount > 0)
                {
                    Poly3 reshapePoly = (Poly3)poly.Clone();

                    // The point being inserted is previewed at index 1, which must exist, and it
                    // follows the cursor.
                    if (Tool is ToolReshapePointInsertion)
                    {
                        // hot to draw for the add point tool, where the new point isn't appended yet but in an preview on the end of the poly
                        reshapePoly.Points[1].CopyValuesFrom(point);
                    }
                    else
                    {
                        Poly3 movedPoly = new Poly3();
                        // The hooked vertex is dropped and the cursor appended last. With 5 points
                        // and PointIndex 2 the order is 3, 4, 0, 1, cursor, so the cursor closes
                        // the ring between its old neighbours.
                        if (hookIndex > -1)
                        {
                            // hot to draw for all other tools, where the old point for the moved point was removed and the new added

                            // first add all items starting with the hooked-1 for the case that the curve is
                            // closed - the actual hooked-1 has to the the last point in the poly list
                            for (int i = hookInformation.PointIndex + 1; i < reshapePoly.Points.Count; i++)
                            {
                                movedPoly.Points.Add(reshapePoly.Points[i]);
                            }
                            // now add the rest
                            for (int i = 0; i < hookInformation.PointIndex; i++)
                            {
                                movedPoly.Points.Add(reshapePoly.Points[i]);
                            }
                            movedPoly.Points.Add(point);
                            reshapePoly = movedPoly;
                        }
                        else
                        {
                            Plane plane = reshapePoly.GetPolygonPlane();
                            double distance = moveLine.GetDistanceTo(point, plane);
                            if ((viewMap.ViewMan is ViewManTopView) && (plane.Normal.NearEqual(Vector3.negativeUnitZ)))
                            {
                                distance *= -1;
                            }
                            reshapePoly.MoveEdgesParallel(-distance, plane);
                        }
                    }

                    Vector3 normal = null;


                    Plane polyPlane = reshapePoly.GetPolygonPlane();
                    if (polyPlane != null)
                    {
                        normal = polyPlane.Normal;
                        // Flip the normal if it points along the camera direction, so the face is
                        // oriented toward the viewer.
                        if (viewMap3D.Camera.Direction.DotProduct(normal) > 0)
                        {
                            normal.Invert();
                        }

                        // Forced closed so even an open polyline is rendered as a face. Nothing is
                        // drawn when the points give no plane.
                        reshapePoly.Closed = true;
                        DrawPolygon3D(reshapePoly, normal ?? Vector3.unitZ, null);
                    }
                }
            }
            else if (geometry is Line3 && hookIndex < 0)
            {
                Poly3 drawPoly;
                // Returning here also skips AddVisuObject, so even the crosswire drawn above is
                // not shown this frame.
                if (!PrepareMoveEdgeDrawing(point, out drawPoly))
                {
                    //the new points are not final yet, here lies the differnce to the 2d-draw. Return, do not draw yet.
                    return;
                }

                if (drawPoly != null)
                {
                    Plane polyPlane = drawPoly.GetPolygonPlane();
                    //Planes may not have a normal (sometimes true for the poly made on the fly in CreatePolygon())
                    Vector3 normal = null;
                    if (polyPlane != null)
                    {
                        normal = polyPlane.Normal;
                        if (viewMap3D.Camera.Direction.DotProduct(normal) > 0)
                        {
                            normal.Invert();
                        }
                    }
                    DrawPolygon3D(drawPoly, normal ?? Vector3.unitZ, null);
                }
                else
                {
                    // A plain Line3 without a ToolReshapeEdgeTranslation shows the hooked line
                    // unchanged, in green, not its moved copy.
                    ColoredLine3 localLine3 = new ColoredLine3(geometry as Line3, false, new Brivelin.CyVisu.Color4(Color.Green), new Brivelin.CyVisu.Color4(Color.Green),
                                                false, null, true);
                    visuObject.Lines3D.Add(localLine3);
                }
            }

            viewMap3D.AddVisuObject(visuObject);
        } //public override void Draw3D(Geo...)

        /*
         * calculates the hull of the mouse cursor, for example for snapping,
         * as direct Geo-Points
         */
        public IGeo3D GetCursorHull(Vector3 point, ViewMapGeo viewMap)
        {
            // draw the mouse hull
            Tool tool = Tool;
            // Returns null while the edge preview is not ready. For Line3 vertex hooks and other
            // geometry types it returns the previously stored _reshapePoly.
            IGeo3D hull = hookInformation.Geometry;
            Point p1;

            if (hull is Line3)
            {
                Line3 l3 = new Line3(hull as Line3);
                // The copy is flattened to z = 0; the hooked geometry itself keeps its z values.
                l3.p1.z = 0.0;
                l3.p2.z = 0.0;

                if (hookIndex < 0)
                {
                    Poly3 drawPoly;
                    // Readiness is checked against the tool's current point, but the parallel line
                    // is built from the point argument.
                    if (!PrepareMoveEdgeDrawing(Tool.CurrentPoint, out drawPoly))
                    {
                        // the new points are not final yet, just return
                        return null;
                    }
                    Plane plane = new Plane(moveLine.p1, moveLine.p2, point);
                    double dist = moveLine.GetDistanceTo(point, plane);

                    return moveLine.CreateParallel(-dist, plane);
                }
                else
                {
                    // move only one point
                    Vector3 movePoint = (hookIndex == 0 ? l3.p2 : l3.p1);
                    p1 = viewMap.WCtoDC(movePoint);

                    if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                    {
                        // perpendicular
                        Vector3 perp = l3.PerpendicularPoint(point);
                        viewMap.WCtoDC(perp);
                    }
                }
            } // endif (hull is Line3)
            else if (hull is Rect3)
            {
                Rect3 rect = hull as Rect3;

                bool aspectRatio;
                ToolReshapeObject reshape = tool as ToolReshapeObject;
                aspectRatio = (reshape != null ? reshape.KeepAspectRatio : false);

                Rect3 newRect = new Rect3(rect);
                newRect.StretchAtHook(hookIndex, point, aspectRatio);
                // Returned directly; _reshapePoly is not updated by this branch.
                return newRect.CreatePolygon();
            } // endif (geometry is Rect3)
            else if (hull is Poly3)
            {
                // hull referes to a poly
                Poly3 poly = hull as Poly3;
                Poly2 poly2d = new Poly2();

                if ((hookIndex >= 0) && (hookIndex < poly.PointCount))
                {
                    // hook is a point of the polygon -> move it
                    int indexBefore = hookIndex - 1;
                    int indexAfter = hookIndex + 1;
                    Vector3 pointBefore = null;
                    Vector3 pointAfter = null;

                    // index wrap
                    if (hookIndex == 0)
                    {
                        pointAfter = poly.Points[indexAfter];
                        if (poly.Closed)
                        {
                            indexBefore = poly.PointCount - 1;
                            pointBefore = poly.Points[indexBefore];
                        }
                    }
                    else if (hookIndex == poly.PointCount - 1)
                    {
                        pointBefore = poly.Points[indexBefore];
                        if (poly.Closed)
                        {
                            indexAfter = 0;
                            pointAfter = poly.Points[indexAfter];
                        }
                    }
                    else
                    {
                        pointBefore = poly.Points[indexBefore];
                        pointAfter = poly.Points[indexAfter];
                    }

                    // Lines
                    poly2d.Points.Add(new Vector2(point));
                    if (pointBefore != null)
                    {
                        poly2d.Points.Add(new Vector2(pointBefore));
                    }
                    if (pointAfter != null)
                    {
                        poly2d.Points.Add(new Vector2(pointAfter));
                    }
                }
                else
                {
                    Plane plane = poly.GetPolygonPlane();
                    double distance = moveLine.GetDistanceTo(point, plane);
                    if ((viewMap.ViewMan is ViewManTopView) && (plane.Normal.NearEqual(Vector3.negativeUnitZ)))
                    {
                        distance *= -1;
                    }
                    Poly3 reshapePoly = new Poly3(poly);
                    reshapePoly.MoveEdgesParallel(-distance, plane);
                    Point[] drawPointArray = new Point[reshapePoly.PointCount];
                    for (int i = 0; i < reshapePoly.PointCount; i++)
                    {
                        drawPointArray[i] = viewMap.WCtoDC(reshapePoly.Points[i]);
                    }

                    // calculate the convex hull for the mouse hull
                    poly2d = Poly2.ConvexHull(new Line2List(new Poly2(reshapePoly).GetEdges()));
                } // endif ((hookIndex >= 0) && (hookIndex < poly.PointCount))
                _reshapePoly = new Poly3(poly2d);
            } // endif (hull is Poly3)
            return _reshapePoly;
        } // public IGeo3D GetCursorHull()
    }
}
