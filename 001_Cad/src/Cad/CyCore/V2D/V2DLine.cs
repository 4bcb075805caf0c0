/*
 * Wraps a 2D line segment and its pen properties as a drawable view object that can also be an
 * infinite line, flagged through the base class's Infinite property. Bounding boxes and drawing
 * extend infinite lines to the current viewport by walking its four edges and keeping the crossing
 * points. Draw and DrawSelected pick a pen colour and pass it to drawWithLineProps, which builds a
 * pen and hands it to drawFiniteLine or drawInfiniteLine. Snapping and selection measure against
 * the segment, and CreateBaseObject turns it into a BaseLine in world coordinates.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyGUI.Drawing;
using Cad.CyUtil;
using Cad.CyCore.Graphics2D;

using Cad.MiveTro.Graphics2D;

namespace Cad.CyCore.V2D
{
    /// <summary>
    /// This class represents a line in a 2-Dimensional space.
    /// </summary>
    [Serializable()]
    public class V2DLine : V2DObject
    {
        #region Members

        /// <summary>
        /// The underlying line in 2-Dimensional space.
        /// </summary>
        protected Line2 line;

        /// <summary>
        /// Properties of the drawing system pen.
        /// </summary>
        protected LineProperties lineProperties;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="V2DLine"/> class.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="lineProperties">The line properties.</param>
        /// <param name="behaviorFlags">The behavior flags.</param>
        public V2DLine(Line2 line, LineProperties lineProperties, V2DObjectBehaviorFlags behaviorFlags)
            : base(behaviorFlags)
        {
            this.line = line;
            this.lineProperties = lineProperties;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="V2DLine"/> class.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="lineProperties">The line properties.</param>
        /// <param name="behaviorFlags">The behavior flags.</param>
        /// <param name="priority">The priority.</param>
        public V2DLine(Line2 line, LineProperties lineProperties, V2DObjectBehaviorFlags behaviorFlags, int priority)
            : base(behaviorFlags, priority)
        {
            this.line = line;
            this.lineProperties = lineProperties;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="V2DLine"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        public V2DLine(V2DLine source)
            :
            base(source)
        {
            // The line is rebuilt through the Line2 copy constructor so that a later Transform or
            // ClipBounds on the clone moves only the clone, while lineProperties is assigned as it
            // stands.
            line = new Line2(source.line);
            lineProperties = source.lineProperties;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="V2DLine"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected V2DLine(SerializationInfo info, StreamingContext context):base(info, context)
        {
            // The keys "Line" and "LineProperties" must match the ones written in GetObjectData,
            // or deserialization cannot find the values.
            line = (Line2)info.GetValue("Line", typeof(Line2));
            lineProperties = (LineProperties)info.GetValue("LineProperties", typeof(LineProperties));
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="V2DLine"/> class.
        /// </summary>
        private V2DLine(Line2 l, LineProperties lp) : base(V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable)
        {
            this.line = l;
            this.lineProperties = lp;
        }

        /// <summary>
        /// Create new instance from Line and types
        /// </summary>
        public static V2DLine CreateFromLine(Line2 line, LineProperties lineProperties, V2DObjectBehaviorFlags behaviorFlags)
        {
            // The private constructor first sets Visible and Selectable, and the next line
            // replaces those flags with the caller's flags.
            V2DLine v2DLine = new V2DLine(line, lineProperties);
            v2DLine.behaviorFlags = behaviorFlags;
            return v2DLine;
        }
        #endregion

        #region virtual and override
        /// <summary>
        /// Clips the bounds of the Coordinates to the min and max values.
        /// </summary>
        /// <param name="minVal">The min val.</param>
        /// <param name="maxVal">The max val.</param>
        public override void ClipBounds(double minVal, double maxVal)
        {
            // Both endpoints are limited to the range [minVal, maxVal] through Vector2.Clamp,
            // which changes this line in place.
            line.p1.Clamp(minVal, maxVal);
            line.p2.Clamp(minVal, maxVal);
        }

        /// <summary>
        /// Returns the bounding box of the object.
        /// </summary>
        /// <param name="viewMan">The view man.</param>
        /// <param name="viewMap">The view map.</param>
        /// <returns></returns>
        public override V2DBoundingBox GetBoundingBox(ViewMan2D viewMan, ViewMap2D viewMap)
        {
            // A finite line's box is simply the box of its two endpoints; only infinite lines need
            // a viewport.
            if (!Infinite) return new V2DBoundingBox(line.GetBBox());

            // The explicit view map is used first, then the first entry of viewMan if it is a
            // ViewMap2D; without either an infinite line has no extent, so an empty box is
            // returned.
            ViewMap2D vm = viewMap != null ? viewMap : (viewMan != null && viewMan.Count > 0) ? viewMan[0] as ViewMap2D : null;
            if (vm == null) return new V2DBoundingBox();

            Vector2 min;
            Vector2 max;
            vm.ViewPortViewManC(out min, out max);

            // The viewport edges are tested in turn (bottom, right, top, left) with one reusable
            // Line2; inter is the output of every IntersectLine call, so each hit is copied before
            // the next call. The first hit also keeps a copy of its edge in li, and any later hit
            // overwrites second.
            Vector2 first = null, second = null;
            Vector2 inter = new Vector2();
            Line2 li = null;
            Line2 l = new Line2(min.x, min.y, max.x, min.y);
            Line2.IntersectLineResult result = line.IntersectLine(l, 1E-10, inter);
            // Either of these two results counts as the line crossing this edge within the edge's
            // range.
            if (result == Line2.IntersectLineResult.ORIGINAL_FIRST || result == Line2.IntersectLineResult.INTERSECTION_IN_RANGE)
            {
                first = new Vector2(inter);
                li = new Line2(l);
            }

            // Reshapes the edge into the right side, from (max.x, min.y) to (max.x, max.y).
            l.p1.x = max.x;
            l.p1.y = min.y;
            l.p2.x = max.x;
            l.p2.y = max.y;
            result = line.IntersectLine(l, 1E-10, inter);
            if (result == Line2.IntersectLineResult.ORIGINAL_FIRST || result == Line2.IntersectLineResult.INTERSECTION_IN_RANGE)
            {
                if (first == null)
                {
                    first = new Vector2(inter);
                    li = new Line2(l);
                }
                else
                {
                    second = new Vector2(inter);
                }
            }

            // Reshapes the edge into the top side, running from (max.x, max.y) to (min.x, max.y).
            l.p1.x = max.x;
            l.p1.y = max.y;
            l.p2.x = min.x;
            l.p2.y = max.y;
            result = line.IntersectLine(l, 1E-10, inter);
            if (result == Line2.IntersectLineResult.ORIGINAL_FIRST || result == Line2.IntersectLineResult.INTERSECTION_IN_RANGE)
            {
                if (first == null)
                {
                    first = new Vector2(inter);
                    li = new Line2(l);
                }
                else
                {
                    second = new Vector2(inter);
                }
            }

            // Reshapes the edge into the left side, running from (min.x, max.y) back to (min.x,
            // min.y).
            l.p1.x = min.x;
            l.p1.y = max.y;
            l.p2.x = min.x;
            l.p2.y = min.y;
            result = line.IntersectLine(l, 1E-10, inter);
            if (result == Line2.IntersectLineResult.ORIGINAL_FIRST || result == Line2.IntersectLineResult.INTERSECTION_IN_RANGE)
            {
                if (first == null)
                {
                    first = new Vector2(inter);
                    li = new Line2(l);
                }
                else
                {
                    second = new Vector2(inter);
                }
            }

            // With two crossings the box spans them; for a viewport from (0,0) to (10,10) and the
            // line y = x, hits at (0,0) and (10,10) give that whole square.
            if (first != null && second != null)
            {
                V2DBoundingBox r = new V2DBoundingBox();
                r.Add(first);
                r.Add(second);
                return r;
            }
            // With only one crossing, the box falls back to the box of the first edge that was
            // hit.
            if (first != null && li != null) return new V2DBoundingBox(li.GetBBox());
            return new V2DBoundingBox();
        }

        /// <summary>
        /// Returns the drawing rectangle of the object.
        /// </summary>
        /// <param name="viewMan">The view man.</param>
        /// <param name="viewMap">The view map.</param>
        /// <returns></returns>
        public override V2DBoundingBox GetDrawingRect(ViewMan2D viewMan, ViewMap2D viewMap)
        {
            // The result is cached in lastDrawingRect and Transform clears it, so later calls
            // return the same box until the geometry is transformed.
            if (lastDrawingRect == null)
            {
                lastDrawingRect = GetBoundingBox(viewMan, viewMap);
                // The box grows by scale * width / 1000, so with no view manager (scale 50) and a
                // pen width of 0.5 it grows by 0.025 on each side.
                double scale = viewMan == null ? 50 : viewMan.Scale;
                lastDrawingRect.Inflate(scale * lineProperties.Width / 1000);
            }
            return lastDrawingRect;
        }

        /// <summary>
        /// Gets the lines belonging to this Object.
        /// </summary>
        /// <returns></returns>
        public override Line2List GetLines()
        {
            // A hidden object that is not drawn as selected-only contributes no lines and returns
            // null rather than an empty list.
            if (Visible || DrawSelectedOnly)
            {
                Line2List list = new Line2List();
                // A copy is returned so that callers cannot change this object's line through the
                // list.
                list.Add(new Line2(line));
                return list;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Creates the base object.
        /// </summary>
        /// <param name="viewMan2D">The view man2 D.</param>
        /// <returns></returns>
        public override BaseObject CreateBaseObject(ViewMan2D viewMan2D)
        {
            if (viewMan2D == null)
            {
                throw new BaseArgumentNullException("viewMan2D");
            }
            if (viewMan2D.ViewManDoc == null)
            {
                throw new BaseNullReferenceException("viewMan2D.ViewManDoc");
            }

            // A ViewManSection view produces a BaseLine marked as a section line.
            bool is_section = viewMan2D is ViewManSection;

            // Endpoints are converted from view coordinates to 3D world coordinates before the
            // BaseLine is built.
            Vector3 p1 = viewMan2D.ViewManCtoWC(line.p1);
            Vector3 p2 = viewMan2D.ViewManCtoWC(line.p2);

            // A line whose endpoints fall on almost the same world point yields no base object, so
            // callers must accept null.
            if (p1.NearEqual(p2)) return null;

            return new BaseLine(viewMan2D.ViewManDoc, is_section, p1, p2, new Line2DProperties(typeof(BaseLine), 0, lineProperties), false);
        }

        /// <summary>
        /// Builds a pen for the given colour and draws the line with it; any failure is caught and
        /// only logged at debug logging level, so drawing goes on with the other objects.
        /// </summary>
        private void drawWithLineProps(ViewMap2D viewMap, System.Drawing.Graphics graphics, Color lowPriColor)
        {
            try
            {
                Pen p;
                BaseLine L = (Owner as BaseLine);

                if (L != null)
                {
                    // Symbol lines and fixed-length user pen styles need the owner's symbol
                    // builder; only a BaseLine owner has one, so every other owner falls back to a
                    // plain scaled pen.
                    if (lineProperties.UseSymbol || ((lineProperties.UserPenstyle != null) && lineProperties.UserPenstyle.FixedLength))
                    {
                        // The owner's line properties build the pen from the symbol for this line,
                        // taking the view map and graphics into account.
                        p = L.LineProps.BuildLineFromSymbol(viewMap, graphics, line);
                    }
                    else
                    {
                        p = viewMap.CreateScaledPen(lineProperties, graphics, lowPriColor, viewMap);
                    }
                }
                else
                {
                    p = viewMap.CreateScaledPen(lineProperties, graphics, lowPriColor, viewMap);
                }

                // The pen width actually used is stored on the owning BaseLine's properties for
                // later use there.
                if (L != null)
                    if (p != null) L.LineProps.LastPenWidth = p.Width;

                if (p != null)
                {
                    // The pen is created here, so it is disposed once the line is drawn.
                    using (p)
                    {
                        if (Infinite) drawInfiniteLine(viewMap, graphics, p);
                        else drawFiniteLine(viewMap, graphics, p);
                    }
                }
            } catch (Exception e)
            {
                    if (Cad.CyUtil.GlobalConfig.LoggingLevel == LoggingLevelType.LOG_DEBUG)
                        Logging.Log(this, e);
            }
        }

        /// <summary>
        /// Draw this Object modified by the given flags.
        /// </summary>
        /// <param name="viewMap"></param>
        /// <param name="graphics"></param>
        /// <param name="drawingFlags"></param>
        public override void Draw(ViewMap2D viewMap, Graphics graphics, V2DObjectDrawingFlags drawingFlags)
        {
            if (Visible)
            {
                // Entry needs either normal drawing or selected-only drawing of a highlighted
                // owner; the check below then drops anything marked highlighted-only whose owner
                // is present but not highlighted.
                if (!DrawSelectedOnly || (DrawHighlightedOnly && owner != null && owner.IsHighlighted))
                {
                    if (DrawHighlightedOnly && owner != null && !owner.IsHighlighted)
                    {
                        return;
                    }
                    Color lowPriColor = lineProperties.LineColor;
                    // Highlighting replaces the line colour, and paling is applied afterwards, so
                    // both flags together give a pale version of the highlight colour.
                    if (FlagSet.AllFlagsSet(drawingFlags, V2DObjectDrawingFlags.Highlighted))
                        lowPriColor = DrawUtil.HighlightColor;
                    if (FlagSet.AllFlagsSet(drawingFlags, V2DObjectDrawingFlags.Pale))
                        lowPriColor = DrawUtil.PaleColorFrom(lowPriColor);
                    drawWithLineProps(viewMap, graphics, lowPriColor);
                }
            }
        }

        /// <summary>
        /// Draws the point selected.
        /// </summary>
        /// <param name="viewMap">The view map.</param>
        /// <param name="graphics">The graphics.</param>
        public override void DrawSelected(ViewMap2D viewMap, Graphics graphics)
        {
            if (Visible || DrawSelectedOnly)
            {
                // Selected drawing uses the application's selection colour unless the object asks
                // always to be drawn in its own line colour.
                if (!this.DrawAlwaysNormal)
                {
                    drawWithLineProps(viewMap, graphics, Application.Settings.Selection.SelectionColor);
                }
                else
                {
                    Color c = this.lineProperties.LineColor;
                    drawWithLineProps(viewMap, graphics, c);
                }
            }
        }

        /// <summary>
        /// Snapps to point.
        /// </summary>
        /// <param name="viewMap">The view map.</param>
        /// <param name="point">The point.</param>
        /// <param name="snapPoint">The snap point.</param>
        /// <param name="distance">The distance.</param>
        /// <returns></returns>
        public override bool SnapToPoint(ViewMap2D viewMap, Vector2 point, Vector2 snapPoint, double distance)
        {
            // Infinite lines have no endpoints to snap to.
            if (Infinite) return false;

            double d1 = point.GetDistanceTo(line.p1);
            double d2 = point.GetDistanceTo(line.p2);

            // The nearer endpoint wins and a tie goes to p1; with distance 4, d1 = 3 and d2 = 5
            // snap to p1, d1 = 5 and d2 = 3 snap to p2, and d1 = 5 and d2 = 6 snap to neither.
            if (d1 <= d2 && d1 <= distance)
            {
                if (snapPoint != null) snapPoint.CopyValuesFrom(line.p1);
                return true;
            }
            else if (d1 > d2 && d2 <= distance)
            {
                if (snapPoint != null) snapPoint.CopyValuesFrom(line.p2);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Snapps to line.
        /// </summary>
        /// <param name="viewMap">The view map.</param>
        /// <param name="point">The point.</param>
        /// <param name="snapLine">The snap line.</param>
        /// <param name="snapPoint">The snap point.</param>
        /// <param name="distance">The distance.</param>
        /// <returns></returns>
        public override bool SnapToLine(ViewMap2D viewMap, Vector2 point, Line2 snapLine, Vector2 snapPoint, double distance)
        {
            // A zero-length line has no direction, so it is rejected before the perpendicular foot
            // is computed.
            if (line.p1.NearEqual(line.p2)) return false;

            Vector2 per;
            try
            {
                per = line.PerpendicularPoint(point);
            }
            catch (Exception e)
            {
                // A failed perpendicular computation is logged and treated as no snap rather than
                // passed to the caller.
                Logging.Log(this, "SnapToLine", e, LoggingType.LOG_META);
                return false;
            }

            // For a finite line the perpendicular foot must lie on the segment; for the line from
            // (0,0) to (10,0), the point (12,1) has its foot at (12,0) and fails here, whereas an
            // infinite line would accept it.
            if (!Infinite && !line.OnLineSegment(per)) return false;

            // For the same line, the point (5,2) has its foot at (5,0), 2 units away, so a snap
            // distance of 3 succeeds and copies both the line and the foot into the outputs that
            // are not null.
            if (distance >= point.GetDistanceTo(per))
            {
                if (snapLine != null) line.CopyValuesTo(snapLine);
                if (snapPoint != null) snapPoint.CopyValuesFrom(per);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Selects the by point.
        /// </summary>
        /// <param name="viewMap">The view map.</param>
        /// <param name="point">The point.</param>
        /// <param name="distance">The distance.</param>
        /// <returns></returns>
        public override bool SelectByPoint(ViewMap2D viewMap, Vector2 point, ref double distance)
        {
            Line2 sl = new Line2();
            Vector2 sp = new Vector2();
            // Selection reuses line snapping with scratch outputs; only on a hit is the caller's
            // distance replaced by the actual distance from the point to the perpendicular foot.
            double d = distance;

            if (SnapToLine(viewMap, point, sl, sp, d))
            {
                distance = point.GetDistanceTo(sp);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Selects the by rect.
        /// </summary>
        /// <param name="viewMap">The view map.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="distance">The distance.</param>
        /// <returns></returns>
        public override bool SelectByRect(ViewMap2D viewMap, BBox2 rect, ref double distance)
        {
            // Rectangle selection never picks this object.
            return false;
        }

        /// <summary>
        /// Gets or sets the line props.
        /// </summary>
        /// <value>
        /// The line props.
        /// </value>
        public override LineProperties LineProps
        {
            get { return lineProperties; }
            set { lineProperties = value; }
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Cloning goes through the copy constructor, so the Line2 is copied as well.
            return new V2DLine(this);
        }

        /// <summary>
        /// Transforms this instance.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        public override void Transform(Matrix4 matrix)
        {
            line.Transform(matrix);
            // The cached drawing rectangle no longer matches the moved line, so it is dropped and
            // rebuilt on the next GetDrawingRect call.
            lastDrawingRect = null;
        }
        #endregion

        #region ISerializable Members
        /// <summary>
        /// Gets the object data.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first, then the two keys read back by the serialization
            // constructor.
            base.GetObjectData(info, context);
            info.AddValue("Line", line);
            info.AddValue("LineProperties", lineProperties);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the line.
        /// </summary>
        /// <value>
        /// The line.
        /// </value>
        public Line2 Line
        {
            // The live line is returned, so changes made through it bypass Transform and leave any
            // cached drawing rectangle as it was.
            get { return line; }
        }
        #endregion

        #region private methods

        private void drawFiniteLine(ViewMap2D viewMap, Graphics graphics, Pen pen)
        {
            BaseLine l2d = Owner as BaseLine;
            // For a symbol line whose pen carries a TextureBrush, the owner's drawing polygon is
            // filled with that brush in device coordinates instead of stroking a line.
            if ((l2d != null) && (pen.Brush is TextureBrush) && l2d.LineProps.LineProps.UseSymbol)
            {
                Point[] gp = new Point[l2d.DrawPoly.Points.Count];
                for (int i = 0; i < l2d.DrawPoly.Points.Count; i++)
                {
                    Vector2 p = l2d.DrawPoly.Points[i];
                    gp[i] = viewMap.ViewManCtoDC(p);
                }
                GraphicsPath gpath = new GraphicsPath();
                gpath.AddPolygon(gp);
                graphics.FillPath(pen.Brush, gpath);
                // The brush is disposed here, after the fill, before returning.
                pen.Brush.Dispose();
                return;
            }

            Point p1 = viewMap.ViewManCtoDC(line.p1);
            Point p2 = viewMap.ViewManCtoDC(line.p2);

            // Fast path: when both device endpoints lie strictly between MinMaxDC[0] and
            // MinMaxDC[1] in X and in Y, the line is drawn unclipped.
            int[] minMaxDC = viewMap.MinMaxDC;
            if ((p1.X > minMaxDC[0] && p1.Y > minMaxDC[0]) && (p2.X > minMaxDC[0] && p2.Y > minMaxDC[0]) &&
                (p1.X < minMaxDC[1] && p1.Y < minMaxDC[1]) && (p2.X < minMaxDC[1] && p2.Y < minMaxDC[1]))
            {
                graphics.DrawLine(pen, p1, p2);
                return;
            }

            // Otherwise the line is intersected with the view map's clip box as a polygon to find
            // where it enters and leaves the visible area.
            Poly2 clipPoly = new Poly2(viewMap.ClipBox);
            Vector2List iPoints = clipPoly.IntersectLine(line, true);
            if (iPoints.Count == 2)
            {
                // Two crossings are ordered so that the one nearer line.p1 becomes the start,
                // which keeps the drawn segment running in the line's own direction.
                if (line.p1.GetDistanceTo(iPoints[0]) < line.p1.GetDistanceTo(iPoints[1]))
                {
                    p1 = viewMap.ViewManCtoDC(iPoints[0]);
                    p2 = viewMap.ViewManCtoDC(iPoints[1]);
                }
                else
                {
                    p1 = viewMap.ViewManCtoDC(iPoints[1]);
                    p2 = viewMap.ViewManCtoDC(iPoints[0]);
                }
            }
            else if (iPoints.Count == 1)
            {
                // With one crossing, the endpoint whose device X or Y is negative is taken as the
                // one outside and replaced; otherwise p2 is replaced. With no crossings the
                // unclipped endpoints are drawn.
                if (p1.X < 0 || p1.Y < 0)
                {
                    p1 = viewMap.ViewManCtoDC(iPoints[0]);
                }
                else
                {
                    p2 = viewMap.ViewManCtoDC(iPoints[0]);
                }
            }
            graphics.DrawLine(pen, p1, p2);
        }

        private void drawInfiniteLine(ViewMap2D viewMap, Graphics graphics, Pen pen)
        {
            Vector2 begin = new Vector2(line.p1);
            Vector2 end = new Vector2(line.p2);
            Vector2 min = new Vector2();
            Vector2 max = new Vector2();

            // When printing with a non-empty clip box the line is extended to that box; otherwise
            // it is extended to the current viewport.
            if (Application.IsPrinting && viewMap.ClipBox != null && !viewMap.ClipBox.IsEmpty)
            {
                min.CopyValuesFrom(viewMap.ClipBox.min);
                max.CopyValuesFrom(viewMap.ClipBox.max);
            }
            else
            {
                viewMap.ViewPortViewManC(out min, out max);
            }
            // A vertical line keeps its x and spans the full height of the area, and a horizontal
            // one keeps its y and spans the full width, so neither needs edge intersection.
            if (Util.NearEqual(line.p1.x, line.p2.x))
            {
                begin.y = Util.Min(min.y, max.y);
                end.y = Util.Max(min.y, max.y);
            }
            else if (Util.NearEqual(line.p1.y, line.p2.y))
            {
                begin.x = Util.Min(min.x, max.x);
                end.x = Util.Max(min.x, max.x);
            }
            else
            {
                // Slanted lines use the same bottom, right, top and left edge walk as
                // GetBoundingBox, with one reused edge and output point.
                Vector2 first = null, second = null;
                Vector2 inter = new Vector2();
                Line2 li = null;
                Line2 l = new Line2(min.x, min.y, max.x, min.y);
                Line2.IntersectLineResult result = line.IntersectLine(l, 1E-10, inter);
                if (result == Line2.IntersectLineResult.ORIGINAL_FIRST || result == Line2.IntersectLineResult.INTERSECTION_IN_RANGE)
                {
                    first = new Vector2(inter);
                    li = new Line2(l);
                }

                l.p1.x = max.x;
                l.p1.y = min.y;
                l.p2.x = max.x;
                l.p2.y = max.y;
                result = line.IntersectLine(l, 1E-10, inter);
                if (result == Line2.IntersectLineResult.ORIGINAL_FIRST || result == Line2.IntersectLineResult.INTERSECTION_IN_RANGE)
                {
                    if (first == null)
                    {
                        first = new Vector2(inter);
                        li = new Line2(l);
                    }
                    else
                    {
                        second = new Vector2(inter);
                    }
                }

                l.p1.x = max.x;
                l.p1.y = max.y;
                l.p2.x = min.x;
                l.p2.y = max.y;
                result = line.IntersectLine(l, 1E-10, inter);
                if (result == Line2.IntersectLineResult.ORIGINAL_FIRST || result == Line2.IntersectLineResult.INTERSECTION_IN_RANGE)
                {
                    if (first == null)
                    {
                        first = new Vector2(inter);
                        li = new Line2(l);
                    }
                    else
                    {
                        second = new Vector2(inter);
                    }
                }

                l.p1.x = min.x;
                l.p1.y = max.y;
                l.p2.x = min.x;
                l.p2.y = min.y;
                result = line.IntersectLine(l, 1E-10, inter);
                if (result == Line2.IntersectLineResult.ORIGINAL_FIRST || result == Line2.IntersectLineResult.INTERSECTION_IN_RANGE)
                {
                    if (first == null)
                    {
                        first = new Vector2(inter);
                        li = new Line2(l);
                    }
                    else
                    {
                        second = new Vector2(inter);
                    }
                }
                // Two crossings give the visible chord; with only one, the first edge that was hit
                // is drawn, and with none the original endpoints are drawn.
                if (first != null && second != null)
                {
                    begin = first;
                    end = second;
                }
                else if (first != null && li != null)
                {
                    begin = li.p1;
                    end = li.p2;
                }
            }
            // Endpoints are mapped from view coordinates to device pixels only at the end, after
            // extension.
            Point p1 = viewMap.ViewManCtoDC(begin);
            Point p2 = viewMap.ViewManCtoDC(end);

            graphics.DrawLine(pen, p1, p2);
        }
        #endregion
    }
}
