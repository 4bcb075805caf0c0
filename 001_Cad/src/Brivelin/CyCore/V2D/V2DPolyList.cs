/*
 * Holds a list of polygons with several contours each, together with hatch fill and line
 * properties, and serves them to the 2D view for drawing, snapping, selection and conversion. The
 * constructors and Transform fill a stored bounding box from the points of each poly's first
 * contour; GetDrawingRect caches an inflated copy of it in lastDrawingRect, which Transform clears
 * so the next call rebuilds it. Public Draw and DrawSelected pick colors from drawing flags or
 * selection settings and hand them to the protected Draw, which fills closed contours per poly and
 * then outlines every contour. SelectByPoint relies on SnapToLine, and CreateBaseObject lifts
 * every contour into world coordinates for a BasePolyExList.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Brivelin.CyUtil;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyMath.Collections;
using Brivelin.CyGUI.Drawing;
using Brivelin.CyCore;
using Brivelin.CyCore.Graphics2D;
using Brivelin.CyCore.Util;
using Brivelin.CyCore.Hatchures;

namespace Brivelin.CyCore.V2D
{
    [Serializable]
    public class V2DPolyList : V2DObject
    {
        /// <summary>
        /// Each Poly2Ex holds one or more Poly2 contours; the first contour of each poly defines
        /// the bounding box.
        /// </summary>
        protected Poly2ExList polyList;
        protected HatchFillProperties fillProperties;
        protected LineProperties lineProperties;
        /// <summary>
        /// Starts empty and grows with each added point; GetBoundingBox returns this instance
        /// itself, not a copy.
        /// </summary>
        protected V2DBoundingBox boundingBox = new V2DBoundingBox();

        public V2DPolyList(Poly2ExList polyList, HatchFillProperties fillProperties, LineProperties lineProperties,
            V2DObjectBehaviorFlags behaviorFlags)
            : base(behaviorFlags)
        {
            this.polyList = polyList;
            // Null fill or line properties are replaced by the shared Empty and Default instances,
            // so the drawing code never has to test them for null.
            this.fillProperties = fillProperties == null ? HatchFillProperties.Empty : fillProperties;
            this.lineProperties = lineProperties == null ? LineProperties.Default : lineProperties;
            // compute bounding box
            foreach (Poly2Ex poly in this.polyList)
            {
                // Only the first contour of each poly feeds the bounding box; the other contours
                // are assumed to lie inside it. The box is built here and is rebuilt only by
                // Transform.
                foreach (Vector2 point in poly.Contours[0].Points)
                {
                    // A poly with no contours makes Contours[0] fail here, so every poly passed in
                    // needs at least one contour.
                    this.boundingBox.Add(point);
                }
            }
        }

        /// <summary>
        /// Same as the constructor above, but also passes a drawing priority to the base class.
        /// </summary>
        public V2DPolyList(Poly2ExList polyList, HatchFillProperties fillProperties, LineProperties lineProperties,
            V2DObjectBehaviorFlags behaviorFlags, int priority)
            : base(behaviorFlags, priority)
        {
            this.polyList = polyList;
            this.fillProperties = fillProperties == null ? HatchFillProperties.Empty : fillProperties;
            this.lineProperties = lineProperties == null ? LineProperties.Default : lineProperties;
            // compute bounding box
            foreach (Poly2Ex poly in this.polyList)
            {
                foreach (Vector2 point in poly.Contours[0].Points)
                {
                    this.boundingBox.Add(point);
                }
            }
        }

        public V2DPolyList(V2DPolyList source)
            : base(source)
        {
            // The poly list is duplicated through Copy, while the fill and line property objects
            // are shared by reference with the source.
            this.polyList = source.polyList.Copy();
            this.fillProperties = source.fillProperties;
            this.lineProperties = source.lineProperties;
            // A separate box, so a later Transform on either object leaves the other's box
            // unchanged.
            this.boundingBox = new V2DBoundingBox(source.boundingBox);
        }

        protected V2DPolyList(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads the same four keys that GetObjectData writes.
            this.polyList = (Poly2ExList)info.GetValue("PolyList", typeof(Poly2ExList));
            this.fillProperties = info.GetValue("FillProperties", typeof(FillProperties)) as HatchFillProperties;
            this.lineProperties = (LineProperties)info.GetValue("LineProperties", typeof(LineProperties));
            this.boundingBox = (V2DBoundingBox)info.GetValue("BoundingBox", typeof(V2DBoundingBox));
        }

        public override void ClipBounds(double minVal, double maxVal)
        {
            // clip positions in all polys
            foreach (Poly2Ex poly in polyList)
            {
                // clip positions in all edges
                foreach (Poly2 polyLine in poly.Contours)
                {
                    // clip positions in all lines
                    foreach (Vector2 vec in polyLine.Points)
                    {
                        // Each point is clamped in place inside every contour.
                        vec.Clamp(minVal, maxVal);
                    }
                }
            }
        }

        #region V2DObject
        public override V2DBoundingBox GetBoundingBox(ViewMan2D viewMan, ViewMap2D viewMap)
        {
            return this.boundingBox;
        }

        public override V2DBoundingBox GetDrawingRect(ViewMan2D viewMan, ViewMap2D viewMap)
        {
            // The rect is built once and then reused until Transform sets it back to null.
            if (this.lastDrawingRect == null)
            {
                // This is a copy of the bounding box, so inflating or zeroing the cached rect
                // leaves the stored bounding box alone.
                this.lastDrawingRect = new V2DBoundingBox(this.GetBoundingBox(viewMan, viewMap));
                if (this.lastDrawingRect.IsEmpty)
                {
                    // An empty box becomes a zero-size rect at the origin instead of an inflated
                    // empty one.
                    this.lastDrawingRect.min.CopyValuesFrom(Vector2.zeroVector);
                    this.lastDrawingRect.max.CopyValuesFrom(Vector2.zeroVector);
                }
                else
                {
                    // Without a view manager a scale of 50 is assumed; for example, with scale 50
                    // and line width 2 the box grows by 50 * 2 / 1000 = 0.1 on each side.
                    double scale = viewMan == null ? 50 : viewMan.Scale;
                    this.lastDrawingRect.Inflate(scale * this.lineProperties.Width / 1000d);
                }
            }
            return lastDrawingRect;
        }

        public override Line2List GetLines()
        {
            // Edges are returned even for a hidden object when DrawSelectedOnly is set; otherwise
            // a hidden object yields null rather than an empty list.
            if (Visible || DrawSelectedOnly)
            {
                Line2List lines = new Line2List();
                foreach (Poly2Ex poly in polyList)
                {
                    foreach (Poly2 polyLine in poly.Contours)
                        lines.AddRange(polyLine.GetEdges());
                }
                return lines;
            }
            else
                return null;
        }

        public override BaseObject CreateBaseObject(ViewMan2D viewMan2D)
        {
            // Both the view manager and its document are required; missing ones throw instead of
            // returning null.
            if (viewMan2D == null)
                throw new BaseArgumentNullException("viewMan2D");
            if (viewMan2D.ViewManDoc == null)
                throw new BaseNullReferenceException("viewMan2D.ViewManDoc");

            // do not deal with empty shapes
            if (polyList == null || polyList.Count == 0)
                return null;

            BaseObject bo;
            try
            {
                // The fill settings are typed for BasePolyExList, so the created object draws with
                // this object's fill and line properties.
                Filled2DProperties fillProps = new Filled2DProperties(typeof(BasePolyExList), 0, Filled2DType.Poly, lineProperties, fillProperties);
                // This local list shadows the field and holds the contours after they are
                // converted to world coordinates.
                Poly3ExList polyList = new Poly3ExList(this.polyList.Count);
                foreach (Poly2Ex poly in this.polyList)
                {
                    Poly3Ex poly3 = new Poly3Ex(poly.ContourCount);
                    foreach (Poly2 polyline in poly.Contours)
                    {
                        // Each 2D contour is converted separately, keeping the grouping of
                        // contours per poly.
                        poly3.Contours.Add(viewMan2D.ViewManCtoWC(polyline));
                    }
                    polyList.Add(poly3);
                }
                bo = new BasePolyExList(viewMan2D.ViewManDoc, true, polyList, fillProps, false);
            }
            catch (Exception e)
            {
                // Any failure while converting or building is logged, and null is returned just as
                // for an empty list.
                Logging.Log(this, e);
                bo = null;
            }
            return bo;
        }

        public override void Draw(ViewMap2D viewMap, Graphics graphics, V2DObjectDrawingFlags drawingFlags)
        {
            if (Visible == false)
                return;
            // With DrawSelectedOnly set, drawing continues here only when DrawHighlightedOnly is
            // also set and the owner is highlighted.
            if (DrawSelectedOnly && !(DrawHighlightedOnly && this.owner != null && this.owner.IsHighlighted))
                return;
            if (DrawHighlightedOnly && this.owner != null && this.owner.IsHighlighted == false)
                return;
            try
            {
                Color fillColor = fillProperties.FillColor;
                Color lineColor = lineProperties.LineColor;
                if (FlagSet.AllFlagsSet(drawingFlags, V2DObjectDrawingFlags.Highlighted))
                {
                    fillColor = DrawUtil.HighlightColor;
                    lineColor = DrawUtil.HighlightColor;
                }
                // This check runs after the highlight check, so when both flags are set the pale
                // colors win; they are derived from the stored colors, not from the highlight
                // color.
                if (FlagSet.AllFlagsSet(drawingFlags, V2DObjectDrawingFlags.Pale))
                {
                    fillColor = DrawUtil.PaleColorFrom(fillProperties.FillColor);
                    lineColor = DrawUtil.PaleColorFrom(lineProperties.LineColor);
                }
                Draw(viewMap, graphics, fillColor, lineColor);
            }
            catch (Exception e)
            {
                // Drawing errors are swallowed; they are logged only when the logging level is
                // DumpingAll.
                if (GlobalConfig.LoggingLevel == LoggingLevelType.DumpingAll)
                    Logging.Log(this, e);
            }
        }

        public override void DrawSelected(ViewMap2D viewMap, Graphics graphics)
        {
            if (Visible == false && DrawSelectedOnly == false)
                return;

            try
            {
                // The flag is set for the duration of the draw and reset in finally, also when
                // drawing throws.
                this.drawSelected = true;
                Color fillColor = fillProperties.FillColor;
                Color lineColor = lineProperties.LineColor;
                // DrawAlwaysNormal keeps the object's own colors; otherwise the selection colors
                // from the settings replace them.
                if (DrawAlwaysNormal == false)
                {
                    // select color
                    fillColor = Application.Settings.Selection.DrawSelectionColor;
                    lineColor = Application.Settings.Selection.SelectionColor;
                }
                Draw(viewMap, graphics, fillColor, lineColor);
            }
            catch (Exception e)
            {
                if (GlobalConfig.LoggingLevel == LoggingLevelType.DumpingAll)
                    Logging.Log(this, e);
            }
            finally
            {
                this.drawSelected = false;
            }
        }

        /// <summary>
        /// Snaps to the nearest vertex of any contour within the given distance; the strict
        /// comparison keeps the first vertex found when two lie at the same distance.
        /// </summary>
        public override bool SnapToPoint(ViewMap2D viewMap, Vector2 point, Vector2 snapPoint, double distance)
        {
            bool snapped = false;
            double minDist = 0;
            Vector2 tmpSnapPoint = null;

            foreach (Poly2Ex poly in polyList)
            {
                foreach (Poly2 polyLine in poly.Contours)
                {
                    foreach (Vector2 v in polyLine.Points)
                    {
                        double dist = point.GetDistanceTo(v);
                        // distance OK?
                        if (distance >= dist)
                        {
                            // first point to snap to?
                            if (snapped == false)
                            {
                                minDist = dist;
                                // The vertex object itself is kept, and its values are copied into
                                // snapPoint only at the end.
                                tmpSnapPoint = v;
                                snapped = true;
                            }
                            else if (dist < minDist)
                            {
                                minDist = dist;
                                tmpSnapPoint = v;
                            }
                        }
                    }
                }
            }
            if (snapped)
            {
                // A null snapPoint still lets the call report a hit, with no point returned.
                if (snapPoint != null)
                    snapPoint.CopyValuesFrom(tmpSnapPoint);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Snaps to the nearest foot of a perpendicular that lands on a contour segment within the
        /// given distance; segments whose foot lies outside them are ignored.
        /// </summary>
        public override bool SnapToLine(ViewMap2D viewMap, Vector2 point, Line2 snapLine, Vector2 snapPoint, double distance)
        {
            bool snapped = false;
            double minDist = 0;
            Vector2 tmpSnapPoint = null;
            Line2 tmpSnapLine = null;

            foreach (Poly2Ex poly in polyList)
            {
                foreach (Poly2 polyLine in poly.Contours)
                {
                    for (int i = 1; i < polyLine.PointCount; ++i)
                    {
                        Line2 line = new Line2(polyLine.Points[i - 1], polyLine.Points[i]);
                        // Segments shorter than 1e-05 are skipped so that a degenerate segment
                        // gives no perpendicular foot.
                        if (line.Length < 1e-05)
                            continue;
                        Vector2 intPoint = line.PerpendicularPoint(point);
                        if (line.OnLineSegment(intPoint))
                        {
                            double dist = point.GetDistanceTo(intPoint);
                            // distance OK?
                            if (distance >= dist)
                            {
                                // first point to snap to?
                                if (snapped == false)
                                {
                                    minDist = dist;
                                    tmpSnapPoint = intPoint;
                                    tmpSnapLine = line;
                                    snapped = true;
                                }
                                else if (minDist > dist)
                                {
                                    minDist = dist;
                                    tmpSnapPoint = intPoint;
                                    tmpSnapLine = line;
                                }
                            }
                        }
                    }
                    // last line missing?
                    if (polyLine.Closed && !Vector2.NearEqual(polyLine.Points[polyLine.PointCount - 1], polyLine.Points[0]))
                    {
                        // For a closed contour whose last point differs from its first, the
                        // closing segment is tested the same way as the others.
                        Line2 line = new Line2(polyLine.Points[polyLine.PointCount - 1], polyLine.Points[0]);
                        Vector2 intPoint = line.PerpendicularPoint(point);
                        if (line.OnLineSegment(intPoint))
                        {
                            double dist = point.GetDistanceTo(intPoint);
                            // distance OK?
                            if (distance >= dist)
                            {
                                // first point to snap to?
                                if (snapped == false)
                                {
                                    minDist = dist;
                                    tmpSnapPoint = intPoint;
                                    tmpSnapLine = line;
                                    snapped = true;
                                }
                                else if (minDist > dist)
                                {
                                    minDist = dist;
                                    tmpSnapPoint = intPoint;
                                    tmpSnapLine = line;
                                }
                            }
                        }
                    }
                }
            }

            if (snapped)
            {
                if (snapPoint != null)
                    snapPoint.CopyValuesFrom(tmpSnapPoint);
                // The winning segment is copied into snapLine only when the caller passed one.
                if (snapLine != null)
                    tmpSnapLine.CopyValuesTo(snapLine);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Selection works only through segment snapping, so a point near a vertex but off every
        /// segment's perpendicular range is not selected.
        /// </summary>
        public override bool SelectByPoint(ViewMap2D viewMap, Vector2 point, ref double distance)
        {
            Line2 snapLine = new Line2();
            Vector2 snapPoint = new Vector2();
            double dist = distance;
            if (SnapToLine(viewMap, point, snapLine, snapPoint, dist))
            {
                // On a hit the caller's distance is replaced by the actual distance to the snap
                // point, so the caller can compare it against other objects.
                distance = point.GetDistanceTo(snapPoint);
                return true;
            }
            return false;
        }

        public override bool SelectByRect(ViewMap2D viewMap, BBox2 rect, ref double distance)
        {
            // Rectangle selection never selects this object.
            return false;
        }

        public override object Clone()
        {
            return new V2DPolyList(this);
        }

        public override void Transform(Matrix4 matrix)
        {
            // The box is rebuilt from scratch, so points from before the transform do not remain
            // in it.
            this.boundingBox = new V2DBoundingBox();
            foreach (Poly2Ex poly in polyList)
            {
                // The polys are changed in place, and the stored bounding box is rebuilt from
                // the first contour of each poly.
                poly.Transform(matrix);
                foreach (Vector2 point in poly.Contours[0].Points)
                {
                    this.boundingBox.Add(point);
                }
            }
            // needs bounding box update
            this.lastDrawingRect = null;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("PolyList", this.polyList);
            info.AddValue("FillProperties", this.fillProperties);
            info.AddValue("LineProperties", this.lineProperties);
            info.AddValue("BoundingBox", this.boundingBox);
        }

        public override LineProperties LineProps
        {
            get
            {
                return lineProperties;
            }
            set
            {
                lineProperties = value;
            }
        }
        public override HatchFillProperties FillProps
        {
            get
            {
                return fillProperties;
            }
            set
            {
                fillProperties = value;
            }
        }

        #endregion

        protected virtual void Draw(ViewMap2D viewMap, Graphics graphics, Color fillColor, Color lineColor)
        {
            // The brush is built once and reused for every poly; a null brush skips the whole fill
            // pass, while the outline pass below still runs.
            using (Brush fb = fillProperties.CreateBrush(Rectangle.Empty, fillColor, viewMap, lineProperties.Width, graphics.DpiX, graphics.DpiY, false))
            {
                if (fb != null)
                {
                    foreach (Poly2Ex poly in polyList)
                    {
                        // we must even consider several contours
                        GraphicsPath gp = new GraphicsPath();
                        List<System.Drawing.Point> points = new List<System.Drawing.Point>();
                        foreach (Poly2 polyLine in poly.Contours)
                        {
                            // Open contours and contours with two points or fewer are left out of
                            // the fill, but the outline pass still draws them.
                            if (polyLine.Closed == false || polyLine.PointCount <= 2)
                                continue;
                            System.Drawing.Point[] gdiPoints = new System.Drawing.Point[polyLine.PointCount];
                            for (int i = 0; i < polyLine.PointCount; ++i)
                                gdiPoints[i] = viewMap.ViewManCtoDC(polyLine.Points[i]);
                            gp.AddPolygon(gdiPoints);
                            points.AddRange(gdiPoints);
                        }
                        System.Drawing.Rectangle rect = DrawUtil.ComputeBounds(points.ToArray());
                        // Transformable brushes are aligned to the device bounds of the poly's
                        // filled contours and to their leftmost point.
                        if (fillProperties.IsTransformableBrush(fb) && points.Count > 0)
                        {
                            System.Drawing.Point point = new System.Drawing.Point();
                            point.X = points[0].X;
                            point.Y = points[0].Y;
                            rect = DrawUtil.ComputeBounds(points.ToArray());
                            // A fill bound with zero height or width skips the fill of this
                            // poly only.
                            if (rect.Height == 0 || rect.Width == 0)
                                continue;
                            foreach (System.Drawing.Point p in points)
                            {
                                // Only a strictly smaller X replaces the point, so the first
                                // leftmost point wins; for example, (5,3), (2,7), (2,1) gives
                                // (2,7).
                                if (point.X > p.X)
                                {
                                    point.X = p.X;
                                    point.Y = p.Y;
                                }
                            }
                            fillProperties.TransformBrush(fb, rect, viewMap, point);
                        }

                        TextureBrush tb = fb as TextureBrush;
                        if (tb != null)
                        {
                            graphics.FillPath(tb, gp);
                            // The using block owns the texture brush and disposes it.
                        }
                        else
                        {
                            graphics.FillPath(fb, gp);
                        }
                    }
                }
            }
            // use viewMap to create pen with scaled line width
            using (Pen lp = viewMap.CreateScaledPen(lineProperties, graphics, lineColor, (ViewMap2D)null))
            {
                if (lp != null)
                {
                    // Every contour is outlined, including those skipped by the fill; closed
                    // contours are drawn as polygons and open ones as connected lines.
                    foreach (Poly2Ex poly in polyList)
                    {
                        foreach (Poly2 polyLine in poly.Contours)
                        {
                            System.Drawing.Point[] points = new System.Drawing.Point[polyLine.PointCount];
                            for (int i = 0; i < polyLine.PointCount; ++i)
                                points[i] = viewMap.ViewManCtoDC(polyLine.Points[i]);
                            if (polyLine.Closed)
                                graphics.DrawPolygon(lp, points);
                            else
                                graphics.DrawLines(lp, points);
                        }
                    }
                }
            }
        }

        // properties
        public Poly2ExList PolyList
        {
            // Returns the stored list itself, so callers share the very polys that Transform and
            // ClipBounds change in place.
            get
            {
                return polyList;
            }
        }
    }
}
