/*
 * Draws a live preview of the arc, circle or ellipse that an arc tool is building. The preview is
 * built from the points the tool has already collected plus the current cursor position. Draw
 * switches on the tool's arc type and point count and discretizes the matching shape into a
 * polyline. It stores that polyline in _cursorPoly and, when a Graphics is given, hands it to the
 * base cursor for drawing. GetCursorHull calls Draw with no Graphics to refresh that polyline and
 * returns its bounding rectangle, so it yields a hull only after an earlier Draw produced a
 * polyline.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Brivelin.CyCore.Tools;
using Brivelin.CyGUI.Drawing;
using Brivelin.CyMath;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyUtil;
using Brivelin.CyVisu.Visuals;
using Brivelin.CyVisu.Visuals.ParamGeo;

namespace Brivelin.CyCore.Cursors
{   
    /// <summary>
    /// Snapable arc cursor whose geometry is recomputed from the tool's state on every Draw call;
    /// besides its base, the class keeps only the last preview polyline.
    /// </summary>
    public class CursorArc : Cursor, ISnapableCursor
    {
        /// <summary>
        /// Last preview polyline in world coordinates. It is set to null once Draw passes the 2D
        /// view check, so it stays null when the tool has no points or no shape could be built.
        /// GetCursorHull treats null or empty as no hull.
        /// </summary>
        private Poly3 _cursorPoly;

        
        public CursorArc(Tool Tool) : base(Tool)
        {
        }

        /// <summary>
        /// Works only on a ViewMap2D; a call for any other view returns before anything is cleared,
        /// leaving the previous polyline untouched. With a null graphics the shape is still
        /// computed, which is how GetCursorHull refreshes _cursorPoly without drawing.
        /// </summary>
        public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            ViewMap2D viewMap2D = viewMap as ViewMap2D;
            if (viewMap2D == null)
            {
                return;
            }

            viewMap.WCtoDC(point);
            // Old preview lines and polyline are cleared before the tool checks, so a tool with no
            // points yet shows nothing.
            Lines3DClear();
            _cursorPoly = null;
            ToolArc tool = Tool as ToolArc;
            if (tool == null || tool.Count <= 0)
            {
                return;
            }

            // The normal starts from the identity matrix, and the transform of the tool's starting
            // 2D view manager replaces it when there is one. ZAxis of the result is the normal of
            // every shape below, which keeps previews in that view's plane.
            Matrix4 identity = new Matrix4();
            identity.InitIdentity();
            ViewMan2D viewMan = tool.StartViewMap.ViewMan as ViewMan2D;
            if (viewMan != null)
            {
                identity = viewMan.Transform;
            }

            switch (tool.Type)
            {
                // With one point, a full circle is previewed with the first point and the cursor
                // as diameter ends. For example, first point (0,0,0) and cursor (4,0,0) give
                // center (2,0,0) and radius 2. After this block, any count other than 2 returns.
                case ToolArc.ArcType.ThreePoints:
                    if (tool.Count == 1)
                    {
                        var radius1 = (double)(tool.Points[0].GetDistanceTo(point) / 2.0);
                        var center1 = tool.Points[0].MidPoint(point);
                        _cursorPoly = new Circle3(center1, radius1, identity.ZAxis).Discretize();
                        if (graphics != null)
                        {
                            Lines3DAddPoly(_cursorPoly);
                            // The polyline already carries world positions built from the cursor
                            // point, so the base draw gets the zero vector instead of point.
                            base.Draw(graphics, viewMap, Vector3.zeroVector);
                        }
                    }

                    if (tool.Count != 2)
                    {
                        return;
                    }

                    // With two fixed points, all three points are mapped into view-manager
                    // coordinates. The circle through them is solved in 2D, and only the results
                    // are mapped back to world coordinates.
                    var vector2A = viewMap2D.WCtoViewManC(tool.Points[0]);
                    var vector2B = viewMap2D.WCtoViewManC(tool.Points[1]);
                    var vector2C = viewMap2D.WCtoViewManC(point);
                    // Which side of the line A→B the cursor lies on decides the order in which the
                    // two fixed points are passed to Arc3 below, so the arc flips when the cursor
                    // crosses that line.
                    bool onLeftSide = vector2C.OnLeftSide(vector2A, vector2B);
                    Vector2 centerFromThreePoints = ToolCircle.GetCenterFromThreePoints(vector2A, vector2B, vector2C);
                    // When the helper returns no center, nothing is drawn and _cursorPoly stays
                    // null.
                    if (!(centerFromThreePoints != (Vector2)null))
                    {
                        return;
                    }

                    // Both radii are distances from the same center, one to each fixed point.
                    var radius2 = centerFromThreePoints.GetDistanceTo(vector2A);
                    var radius3 = centerFromThreePoints.GetDistanceTo(vector2B);
                    var center2 = viewMap2D.ViewManCtoWC(centerFromThreePoints);
                    var center3 = viewMap2D.ViewManCtoWC(vector2A);
                    var center4 = viewMap2D.ViewManCtoWC(vector2B);
                    _cursorPoly = onLeftSide
                        ? new Arc3(center2, radius2, radius3, center4, center3, identity.ZAxis).Discretize(false)
                        : new Arc3(center2, radius2, radius3, center3, center4, identity.ZAxis).Discretize(false);
                    if (graphics == null)
                    {
                        return;
                    }

                    Lines3DAddPoly(_cursorPoly);
                    base.Draw(graphics, viewMap, Vector3.zeroVector);
                    return;

                // With one point, ArcCircle picks a circle around the first point through the
                // cursor; otherwise an ellipse around the first point is shown.
                case ToolArc.ArcType.ThreePointsRadius:
                    if (tool.Count == 1)
                    {
                        if (tool.ArcCircle)
                        {
                            var radius4 = tool.Points[0].GetDistanceTo(point);
                            var worldPoint = tool.Points[0];
                            _cursorPoly = new Circle3(worldPoint, radius4, identity.ZAxis).Discretize();
                            if (graphics == null)
                            {
                                return;
                            }

                            Lines3DAddPoly(_cursorPoly);
                            base.Draw(graphics, viewMap, Vector3.zeroVector);
                            break;
                        }
                        else
                        {
                            // Ellipse radii are measured in the view's axes: both points are
                            // transformed by the view matrix and the absolute x and y differences
                            // are taken. A transformed first point (0,0) and cursor (3,1) give
                            // radii 3 and 1, while the ellipse is still placed at the
                            // untransformed first point.
                            var vec = tool.Points[0].Transformed(identity);
                            Vector3 transformedPoint = point.Transformed(identity);
                            var radiusX1 = Util.Abs(transformedPoint.x - vec.x);
                            var radiusY1 = Util.Abs(transformedPoint.y - vec.y);
                            _cursorPoly = new Ellipse3(tool.Points[0], radiusX1, radiusY1, identity.ZAxis).Discretize();
                            if (graphics == null)
                            {
                                break;
                            }

                            Lines3DAddPoly(_cursorPoly);
                            base.Draw(graphics, viewMap, Vector3.zeroVector);
                            break;
                        }
                    }

                    // With two or more points, the first point is the center. Without ArcCircle,
                    // the two radii are the distances to the second point and to the cursor, and
                    // the arc runs between the cursor and the second point.
                    if (!tool.ArcCircle)
                    {
                        double distanceTo1 = tool.Points[0].GetDistanceTo(tool.Points[1]);
                        var distanceTo2 = tool.Points[0].GetDistanceTo(point);
                        _cursorPoly = new Arc3(tool.Points[0], distanceTo1, distanceTo2, point, tool.Points[1], identity.ZAxis).Discretize(false);
                        if (graphics == null)
                        {
                            break;
                        }

                        Lines3DAddPoly(_cursorPoly);
                        base.Draw(graphics, viewMap, Vector3.zeroVector);
                        break;
                    }
                    else
                    {
                        // With ArcCircle, the radius is fixed by the second point, and the cursor
                        // only sets where the arc ends, going from the second point onward.
                        double distanceTo = tool.Points[0].GetDistanceTo(tool.Points[1]);
                        _cursorPoly = new Arc3(tool.Points[0], distanceTo, distanceTo, tool.Points[1], point, identity.ZAxis).Discretize(false);
                        if (graphics == null)
                        {
                            break;
                        }

                        Lines3DAddPoly(_cursorPoly);
                        base.Draw(graphics, viewMap, Vector3.zeroVector);
                        break;
                    }

                // In this type the first two points, or the first point and the cursor, are the
                // ends of a diameter.
                case ToolArc.ArcType.ThreePointsDiameter:
                    // Counts of two or more land here, since counts of zero or less returned
                    // earlier.
                    if (tool.Count != 1)
                    {
                        if (tool.ArcCircle)
                        {
                            // Circle case: first point (0,0,0) and second point (10,0,0) give
                            // center (5,0,0) and radius 5, with the arc running from the second
                            // point toward the cursor.
                            Vector3 center = tool.Points[0].MidPoint(tool.Points[1]);
                            var radius = (double)(0.5 * tool.Points[0].GetDistanceTo(tool.Points[1]));
                            _cursorPoly = new Arc3(center, radius, radius, tool.Points[1], point, identity.ZAxis).Discretize(false);
                            if (graphics == null)
                            {
                                break;
                            }

                            Lines3DAddPoly(_cursorPoly);
                            base.Draw(graphics, viewMap, Vector3.zeroVector);
                            break;
                        }
                        else
                        {
                            // Elliptic case: one radius is half the distance between the first two
                            // points and the other is half the distance from the first point to
                            // the cursor. Both are taken around the midpoint of the first two
                            // points.
                            var radiusX = (double)(0.5 * tool.Points[0].GetDistanceTo(tool.Points[1]));
                            var radiusY = (double)(0.5 * tool.Points[0].GetDistanceTo(point));
                            _cursorPoly = new Arc3(tool.Points[0].MidPoint(tool.Points[1]), radiusX, radiusY, point, tool.Points[1], identity.ZAxis).Discretize(false);
                            if (graphics == null)
                            {
                                break;
                            }

                            Lines3DAddPoly(_cursorPoly);
                            base.Draw(graphics, viewMap, Vector3.zeroVector);
                            break;
                        }
                    }
                    else
                    {
                        // With one point, the first point and the cursor span a circle or, without
                        // ArcCircle, an ellipse around their midpoint.
                        if (tool.ArcCircle)
                        {
                            var radius5 = (double)(0.5 * tool.Points[0].GetDistanceTo(point));
                            Vector3 worldPoint2 = tool.Points[0].MidPoint(point);
                            _cursorPoly = new Circle3(worldPoint2, radius5, identity.ZAxis).Discretize();
                            if (graphics == null)
                            {
                                break;
                            }

                            Lines3DAddPoly(_cursorPoly);
                            base.Draw(graphics, viewMap, Vector3.zeroVector);
                            break;
                        }
                        else
                        {
                            // Radii come from the midpoint to the cursor in view axes; the ellipse
                            // itself is placed at the midpoint.
                            Vector3 transformedCenter = tool.Points[0].MidPoint(point).Transformed(identity);
                            Vector3 transformedEnd = point.Transformed(identity);
                            var radiusX2 = Util.Abs(transformedEnd.x - transformedCenter.x);
                            var radiusY2 = Util.Abs(transformedEnd.y - transformedCenter.y);
                            _cursorPoly = new Ellipse3(tool.Points[0].MidPoint(point), radiusX2, radiusY2, identity.ZAxis).Discretize();
                            if (graphics == null)
                            {
                                break;
                            }

                            Lines3DAddPoly(_cursorPoly);
                            base.Draw(graphics, viewMap, Vector3.zeroVector);
                            break;
                        }
                    }
            }
        }

        /// <summary>
        /// Returns null unless the view is 2D and an earlier Draw left a non-empty polyline. It
        /// then redraws with no graphics at the given point, so the hull follows that point. The
        /// result is the bounding rectangle of the polyline, taken through Poly2 with the Z axis
        /// type and returned as a Poly3.
        /// </summary>
        public IGeo3D GetCursorHull(Vector3 point, ViewMapGeo viewMap)
        {
            if (!(viewMap.ViewMan is ViewMan2D) || _cursorPoly == null || _cursorPoly.PointCount == 0)
            {
                return null;
            }

            // Draw resets _cursorPoly and may leave it null, for instance when the tool's state no
            // longer yields a shape, hence the second check.
            Draw(null, viewMap, point);
            if (_cursorPoly == null)
            {
                return null;
            }

            var poly = new Poly2(_cursorPoly, Util.AxisType.Z);
            return new Poly3(poly.GetBBox().CreatePolygon());
        }
    }
}
