/*
 * Draws the preview of a 2D measure while its points are being picked, based on the measure type
 * and on how far picking has advanced on the MeasureTool. Draw converts world points to view
 * coordinates and works out from the cursor where the measure and its dimension line would lie. It
 * then draws through the helper methods, which map view coordinates back to device points. Draw
 * also writes the offset ends into the tool's MeasurePoints, P1 and P2, so the tool can read back
 * the previewed geometry. The preview appears only in 2D view maps and only in the view where
 * measuring began.
 */
using System;
using System.Drawing;

using Cad.CyCore.Cursors;
using Cad.CyCore.V2D;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;

namespace Cad.CyCore.Measurement
{
    public class CursorMeasure : Cursor
    {
        public CursorMeasure(Tools.Tool tool) : base(tool)
        {
        }

        /// <summary>
        /// Only for the Slash style: draws a short tick at each end, tilted 45 degrees between the
        /// measure direction and its perpendicular, 0.075 view units each way from the point.
        /// </summary>
        void DrawPartialMarginLineVertical(GdiXorDrawing xorDrawing, IViewMapGeo viewMapGeo, Vector2 startPoint, Vector2 endPoint, Vector2 marginDirection, MarginStyle marginStyle)
        {
            ViewMap2D viewMap = viewMapGeo as ViewMap2D;
            if(viewMap == null)
                return;

            if(marginStyle == MarginStyle.Slash)
            {
                // Stepping 0.25 along the direction and 0.25 along its perpendicular, then
                // normalising the offset from the point, gives a unit vector halfway between them.
                // For direction (1,0) that is about (0.707, ±0.707), with the sign set by the
                // perpendicular's side.
                Vector2 pos1 = startPoint.AddedToPoint(0.25, marginDirection).AddedToPoint(0.25, marginDirection.Perpendiculared()).SubtractNormalized(startPoint);
                // The tick ends go from view to world to device coordinates, because the drawing
                // works on device points.
                Vector3 mpos1 = viewMap.ViewManCtoWC(startPoint + 0.075 * pos1);
                Vector3 mpos2 = viewMap.ViewManCtoWC(startPoint - 0.075 * pos1);
                Point p1 = viewMap.WCtoDC(mpos1);
                Point p2 = viewMap.WCtoDC(mpos2);
                xorDrawing.DrawLine(p1, p2);

                pos1 = endPoint.AddedToPoint(0.25, marginDirection).AddedToPoint(0.25, marginDirection.Perpendiculared()).SubtractNormalized(endPoint);
                mpos1 = viewMap.ViewManCtoWC(endPoint + 0.075 * pos1);
                mpos2 = viewMap.ViewManCtoWC(endPoint - 0.075 * pos1);
                p1 = viewMap.WCtoDC(mpos1);
                p2 = viewMap.WCtoDC(mpos2);
                xorDrawing.DrawLine(p1, p2);
            }
        }
        /// <summary>
        /// Draws a linear dimension between two world points converted to view coordinates. The
        /// measure line reaches 0.15 past each end, and each end gets a tick reaching 0.25 to both
        /// sides, perpendicular to the line; slash ticks are added by style. For start (0,0) and
        /// end (2,0), the line runs from (-0.15,0) to (2.15,0) and the start tick spans the two
        /// points 0.25 off (0,0) on either side.
        /// </summary>
        void DrawMarginLineVertical(GdiXorDrawing xorDrawing, IViewMapGeo viewMapGeo, Vector3 v3StartPoint, Vector3 v3EndPoint, MarginStyle marginStyle)
        {
            ViewMap2D viewMap = viewMapGeo as ViewMap2D;

            if(viewMap == null)
                return;

            Vector2 startPoint = viewMap.WCtoViewManC(v3StartPoint);
            Vector2 endPoint = viewMap.WCtoViewManC(v3EndPoint);

            Vector2 marginDirection = (endPoint - startPoint).Normalized();

            Vector3 pos1 = viewMap.ViewManCtoWC(startPoint + 0.15 * marginDirection.Inverted());
            Vector3 pos2 = viewMap.ViewManCtoWC(endPoint + 0.15 * marginDirection);
            Point p1 = viewMap.WCtoDC(pos1);
            Point p2 = viewMap.WCtoDC(pos2);
            xorDrawing.DrawLine(p1, p2);

            pos1 = viewMap.ViewManCtoWC(startPoint + 0.25 * marginDirection.PerpendicularedRight());
            pos2 = viewMap.ViewManCtoWC(startPoint + 0.25 * marginDirection.Perpendiculared());
            p1 = viewMap.WCtoDC(pos1);
            p2 = viewMap.WCtoDC(pos2);
            xorDrawing.DrawLine(p1, p2);

            pos1 = viewMap.ViewManCtoWC(endPoint + 0.25 * marginDirection.PerpendicularedRight());
            pos2 = viewMap.ViewManCtoWC(endPoint + 0.25 * marginDirection.Perpendiculared());
            p1 = viewMap.WCtoDC(pos1);
            p2 = viewMap.WCtoDC(pos2);
            xorDrawing.DrawLine(p1, p2);

            DrawPartialMarginLineVertical(xorDrawing, viewMap, startPoint, endPoint, marginDirection, marginStyle);
        }

        /// <summary>
        /// Draws the preview of a height measure as a triangle marker. Its tip is at the flattened
        /// end point and its 0.3-wide base lies 0.3 away, perpendicular to the line. The side is
        /// chosen by whether v3Margin lies left of the line from start to end. A line from start to
        /// end is added when the two differ.
        /// </summary>
        void DrawMarginLine(GdiXorDrawing xorDrawing, IViewMapGeo viewMapGeo, Vector3 v3StartPoint, Vector3 v3EndPoint, Vector3 v3Margin)
        {
            ViewMap2D viewMap = viewMapGeo as ViewMap2D;

            if(viewMap == null)
                return;

            ViewMan2D viewMan = viewMap.ViewMan2D;

            Vector2 startPoint = viewMap.WCtoViewManC(v3StartPoint);
            Vector2 endPoint = viewMap.WCtoViewManC(v3EndPoint);
            // Flattening makes the measure line horizontal in the view; for example, start (1,2)
            // and end (4,5) give end (4,2).
            endPoint.y = startPoint.y;

            Vector2 marginDirection = (endPoint - startPoint).Normalized();
            Vector2 workPoint = viewMap.WCtoViewManC(v3Margin);

            Line2 measureLine = new Line2(startPoint, endPoint);

            if (workPoint.OnLeftSide(startPoint, endPoint))
                marginDirection = marginDirection.Perpendiculared();
            else
                marginDirection = marginDirection.PerpendicularedRight();

            Vector2 lineEndPoint = endPoint + 0.3 * marginDirection;
            Vector2 barPoint1 = lineEndPoint + 0.15 * marginDirection.Perpendiculared();
            Vector2 barPoint2 = lineEndPoint + 0.15 * marginDirection.PerpendicularedRight();

            Point p1 = viewMap.ViewManCtoDC(startPoint);
            Point p2 = viewMap.ViewManCtoDC(endPoint);
            Point p3 = viewMap.ViewManCtoDC(barPoint1);
            Point p4 = viewMap.ViewManCtoDC(barPoint2);

            xorDrawing.DrawLine(p2, p3);
            xorDrawing.DrawLine(p3, p4);
            xorDrawing.DrawLine(p4, p2);

            // The connecting line is left out when start and end nearly coincide, so only the
            // marker is drawn.
            if(!startPoint.NearEqual(endPoint))
			    xorDrawing.DrawLine(p1, p2);
        }


        public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            ViewMap2D viewMap2D = viewMap as ViewMap2D;
            if(viewMap2D == null)
                return;

            // The base cursor is drawn first, and the preview goes on top of it.
            base.Draw (graphics, viewMap, point);

            Point mousePoint = viewMap.WCtoDC(point);

            MeasureTool measureTool = Tool as MeasureTool;
            if(measureTool != null)
            {
                // Other views show only the base cursor.
                if(viewMap.ViewMan != measureTool.StartViewMap.ViewMan)
                    return;

                using(GdiXorDrawing xorDrawing = new GdiXorDrawing(graphics))
                {
                    switch (measureTool.Type)
                    {
                        case MeasureType.Height1:
                        case MeasureType.Height2:
                            // With exactly one point picked, the marker follows the cursor, which
                            // also acts as the side reference passed to DrawMarginLine.
                            if(measureTool.Count == 1)
                            {
                                DrawMarginLine(xorDrawing, viewMap, measureTool.StartPoint, point, point);
                            }
                            break;

                        case MeasureType.Single:
                        case MeasureType.MultiAuto:
                        case MeasureType.CumulativeAuto:
                            // Count 1: one point is picked, so a plain dimension runs from the
                            // start point to the cursor.
                            if(measureTool.Count == 1)
                            {
                                DrawMarginLineVertical(xorDrawing, viewMap, measureTool.StartPoint, point, measureTool.Props.MarginStyle);
                            }

                            // Count 2: both points are fixed, and the cursor sets how far the
                            // dimension line sits off the segment. A line through the cursor
                            // parallel to the segment is intersected with the perpendicular at e,
                            // and l is the distance from e to the hit. For s (0,0), e (4,0) and
                            // cursor (2,3), the hit is (4,3) and l is 3. Both ends then move 3
                            // along offsetDirection, giving (0,3) and (4,3) when that direction is
                            // (0,1).
                            if(measureTool.Count == 2)
                            {
                                Vector2 s = viewMap2D.WCtoViewManC(measureTool.Points[0]);
                                Vector2 e = viewMap2D.WCtoViewManC(measureTool.Points[1]);
                                Vector2 p = viewMap2D.WCtoViewManC(point);
                                Vector2 dir = (e - s).Normalized();

                                Vector2 cursor1 = p + dir.Multiplied(1);
                                Vector2 offsetDirection;

                                if(p.OnLeftSide(s, e))
                                    offsetDirection = dir.Perpendiculared();
                                else
                                    offsetDirection = dir.PerpendicularedRight();

                                offsetDirection.Normalize();

                                Vector2 cursor2 = e + offsetDirection.Multiplied(1);

                                Intersection2.LineIntersectionResult r = Intersection2.IntersectionTwoLines(p, cursor1, e, cursor2);

                                // Without an intersection the case falls through to the break and
                                // no dimension is previewed.
                                if(r.Hit)
                                {
                                    double l = e.Subtracted(r.IntersectionPoint).Length;
                                    p = s + offsetDirection.Multiplied(l);
                                    cursor1 = e += offsetDirection.Multiplied(l);

                                    // The first preview adds the two measure points and later
                                    // previews overwrite them in place, so MeasurePoints always
                                    // holds the current offset ends.
                                    if(measureTool.MeasurePoints.Count > 0)
                                        measureTool.MeasurePoints[0] = viewMap2D.ViewManCtoWC(p);
                                    else
                                        measureTool.MeasurePoints.Add(viewMap2D.ViewManCtoWC(p));

                                    if(measureTool.MeasurePoints.Count > 1)
                                        measureTool.MeasurePoints[1] = viewMap2D.ViewManCtoWC(cursor1);
                                    else
                                        measureTool.MeasurePoints.Add(viewMap2D.ViewManCtoWC(cursor1));

                                    DrawMarginLineVertical(xorDrawing, viewMap,
                                        measureTool.MeasurePoints[0],
                                        measureTool.MeasurePoints[1],
                                        measureTool.Props.MarginStyle);

                                    return;
                                }
                            }

                            break;

                        case MeasureType.MultiNPoints:
                        case MeasureType.CumulativeNPoints:

                            // LineMoving: all points are picked and the cursor moves the dimension
                            // line. The offset l is found as in the two-point case, with the first
                            // and last picked points fixing the direction.
                            if(measureTool.LineMoving)
                            {
                                Vector2 s = viewMap2D.WCtoViewManC(measureTool.Points[0]);
                                Vector2 e = viewMap2D.WCtoViewManC(measureTool.Points[measureTool.Points.Count - 1]);
                                Vector2 p = viewMap2D.WCtoViewManC(point);
                                Vector2 dir = (e - s).Normalized();

                                Vector2 cursor1 = p + dir.Multiplied(1);
                                Vector2 offsetDirection;

                                if(p.OnLeftSide(s, e))
                                    offsetDirection = dir.Perpendiculared();
                                else
                                    offsetDirection = dir.PerpendicularedRight();

                                offsetDirection.Normalize();

                                Vector2 cursor2 = e + offsetDirection.Multiplied(1);

                                Intersection2.LineIntersectionResult r =
                                    Intersection2.IntersectionTwoLines(p, cursor1, e, cursor2);

                                if(r.Hit)
                                {
                                    double l = e.Subtracted(r.IntersectionPoint).Length;

                                    // Every picked point is shifted by the same offset and stored
                                    // by index, so MeasurePoints must already hold at least as
                                    // many entries as Points. Each consecutive pair is then drawn
                                    // as one segment of the chain.
                                    for (int i = 0; i < measureTool.Points.Count; i++)
                                    {
                                        Vector2 tp = (viewMap2D.WCtoViewManC(measureTool.Points[i])) + l * offsetDirection;
                                        measureTool.MeasurePoints[i] = viewMap2D.ViewManCtoWC(tp);
                                    }

                                    for (int i = 0; i < measureTool.MeasurePoints.Count - 1; i++)
                                    {
                                        DrawMarginLineVertical(xorDrawing, viewMap, measureTool.MeasurePoints[i], measureTool.MeasurePoints[i + 1], measureTool.Props.MarginStyle);
                                    }

                                    return;
                                }
                            }
                            else
                            {
                                // Once every step is done there is nothing left to preview.
                                if (measureTool.Steps == measureTool.NSteps)
                                    return;

                                // P2 starts as the raw cursor and is replaced below by the
                                // projected point when the projection succeeds.
                                measureTool.P2 = point;

                                // Before the last step, further points along the chain are being
                                // picked. At the last step, the cursor sets the dimension line's
                                // offset instead.
                                if (measureTool.Steps < measureTool.NSteps - 1)
                                {
                                    // With a single point there is no direction yet, so the
                                    // segment to the cursor is not constrained.
                                    if (measureTool.MeasurePoints.Count == 1)
                                    {
                                        DrawMarginLineVertical(xorDrawing, viewMap, measureTool.MeasurePoints[0], point, measureTool.Props.MarginStyle);
                                    }

                                    if (measureTool.MeasurePoints.Count >= 2)
                                    {
                                        for (int i = 0; i < measureTool.MeasurePoints.Count - 1; i++)
                                        {
                                            DrawMarginLineVertical(xorDrawing, viewMap, measureTool.MeasurePoints[i], measureTool.MeasurePoints[i + 1], measureTool.Props.MarginStyle);
                                        }

                                        // From two points on, the chain's direction is fixed by
                                        // its first two points. The cursor is dropped
                                        // perpendicularly onto that line, and the foot is stored
                                        // in P2. For s (0,0), e (4,0) and cursor (6,2), the foot
                                        // is (6,0), so the next point stays on the line.
                                        Vector2 s = viewMap2D.WCtoViewManC(measureTool.MeasurePoints[0]);
                                        Vector2 e = viewMap2D.WCtoViewManC(measureTool.MeasurePoints[1]);
                                        Vector2 p = viewMap2D.WCtoViewManC(point);
                                        Vector2 dir = (e - s).Normalized();

                                        Vector2 offsetDirection;

                                        if(p.OnLeftSide(s, e))
                                            offsetDirection = dir.Perpendiculared();
                                        else
                                            offsetDirection = dir.PerpendicularedRight();

                                        offsetDirection.Normalize();

                                        Vector2 cursor1 = p + offsetDirection.Multiplied(1);

                                        Intersection2.LineIntersectionResult r =
                                            Intersection2.IntersectionTwoLines(s, e, p, cursor1);

                                        if(r.Hit)
                                        {
                                            measureTool.P2 = viewMap2D.ViewManCtoWC(r.IntersectionPoint);
                                            DrawMarginLineVertical(xorDrawing, viewMap,
                                                measureTool.MeasurePoints[measureTool.MeasurePoints.Count - 1],
                                                measureTool.P2,
                                                measureTool.Props.MarginStyle);

                                            return;
                                        }
                                    }
                                }
                                else
                                {
                                    // These coordinates are converted to view coordinates,
                                    // like the branches above.
                                    Vector2 s = viewMap2D.WCtoViewManC(measureTool.MeasurePoints[0]);
                                    Vector2 e = viewMap2D.WCtoViewManC(measureTool.MeasurePoints[measureTool.MeasurePoints.Count - 1]);
                                    Vector2 p = viewMap2D.WCtoViewManC(point);
                                    Vector2 dir = (e - s).Normalized();

                                    Vector2 cursor1 = p + dir.Multiplied(1);
                                    Vector2 offsetDirection;

                                    if(p.OnLeftSide(s, e))
                                        offsetDirection = dir.Perpendiculared();
                                    else
                                        offsetDirection = dir.PerpendicularedRight();

                                    offsetDirection.Normalize();

                                    Vector2 cursor2 = e + offsetDirection.Multiplied(1);

                                    Intersection2.LineIntersectionResult r =
                                        Intersection2.IntersectionTwoLines(p, cursor1, e, cursor2);

                                    if(r.Hit)
                                    {
                                        // As in the two-point case, l is the cursor's offset from
                                        // the chain measured at its last point. Only the span from
                                        // the first to the last point is previewed, shifted by l,
                                        // and P1 and P2 keep its two ends for the tool.
                                        double l = e.Subtracted(r.IntersectionPoint).Length;
                                        p = s + offsetDirection.Multiplied(l);
                                        cursor1 = e += offsetDirection.Multiplied(l);

                                        measureTool.P1 = viewMap2D.ViewManCtoWC(p);
                                        measureTool.P2 = viewMap2D.ViewManCtoWC(cursor1);

                                        viewMap2D.WCtoDC(measureTool.P1);
                                        viewMap2D.WCtoDC(measureTool.P2);

                                        DrawMarginLineVertical(xorDrawing, viewMap, measureTool.P1, measureTool.P2, measureTool.Props.MarginStyle);

                                        return;
                                    }
                                }
                            }

                            break;
                    }
                }
            }
        }
    }
}
