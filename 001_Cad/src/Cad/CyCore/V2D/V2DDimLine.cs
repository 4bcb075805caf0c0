/*
 * Draws a linear dimension between two measured points. The dimension line runs parallel to them,
 * offset toward the side of a placement point, and has extension lines at its ends and margin
 * symbols: slashes, circles, or open or closed arrows. Every constructor stores its inputs and
 * then calls ComputeValues, which derives the offset line, its distance and its side. Drawing,
 * snapping, selection and the bounding box then read these cached values. Transform moves the
 * points and the cached line together and scales the lengths. CreateBaseObject turns the object
 * into a BMeasure in world coordinates.
 */
using Cad.CyCore.Hatchures;
using Cad.CyCore.Measurement;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

namespace Cad.CyCore.V2D
{
	/// <summary>Represents a dimension line object for 2D drawings. </summary>
	/// <remarks><para>The <see cref="T:Cad.CyCore.V2D.V2DDimLine"></see> class implements
	/// an object for 2-dimensional drawings as a dimension line between two points, placed at a given position.</para>
	/// </remarks>
	/// <threadsafety static="true" instance="false" />
	[Serializable]
    public class V2DDimLine : V2DObject
    {
        /// <summary>
        /// The three vectors are stored as passed, not copied, so the caller's instances are moved
        /// later by Transform or ClipBounds. By default extLineSuppressed is true, which draws
        /// short ticks instead of full extension lines.
        /// </summary>
        public V2DDimLine(Vector2 p1, Vector2 p2, Vector2 pos,
            MarginStyle marginStyle, bool marginFilled,
            double marginLength, double dimLineExtend, double extLineExtend, double extLineOffset,
            LineProperties lineProperties,
            V2DObjectBehaviorFlags behaviorFlags, bool extLineSuppressed = true)
            : base(behaviorFlags)
        {
            this.p1 = p1;
            this.p2 = p2;
            this.pos = pos;
            this.marginStyle = marginStyle;
            this.marginFilled = marginFilled;
            this.marginLength = marginLength;
            this.dimLineExtend = dimLineExtend;
            this.extLineExtend = extLineExtend;
            this.extLineOffset = extLineOffset;
            this.extLineSuppressed = extLineSuppressed;
            this.lineProperties = lineProperties;

            ComputeValues();
        }

        /// <summary>
        /// The points are copied into new vectors so that transforming the clone leaves the source
        /// in place. lineProperties is assigned, not cloned, and ComputeValues rebuilds dimLine for
        /// the copy.
        /// </summary>
        public V2DDimLine(V2DDimLine source) : base(source)
        {
            p1 = new Vector2(source.p1);
            p2 = new Vector2(source.p2);
            pos = new Vector2(source.pos);
            marginStyle = source.marginStyle;
            marginFilled = source.marginFilled;
            marginLength = source.marginLength;
            dimLineExtend = source.dimLineExtend;
            extLineExtend = source.extLineExtend;
            extLineOffset = source.extLineOffset;
            extLineSuppressed = source.extLineSuppressed;
            lineProperties = source.lineProperties;

            ComputeValues();
        }

        /// <include file='include.xml' path='docs[@param="info"]/*' />
		/// <include file='include.xml' path='docs[@param="context"]/*' />
		protected V2DDimLine(SerializationInfo info, StreamingContext context)
            : base(info, context)
		{
			// A stream without an extLineSuppressed entry therefore loads with short ticks, the
			// same as the public constructor's default.
			extLineSuppressed = true;

            // Fields are read by walking the stored entries, so a missing name leaves its field at
            // the default rather than throwing. Like the other constructors, this one then calls
            // ComputeValues.
            foreach (SerializationEntry entry in info)
            {
                switch (entry.Name)
                {
                    case "p1":
                        p1 = (Vector2)info.GetValue("p1", typeof(Vector2));
                        break;
                    case "p2":
                        p2 = (Vector2)info.GetValue("p2", typeof(Vector2));
                        break;
                    case "pos":
                        pos = (Vector2)info.GetValue("pos", typeof(Vector2));
                        break;
                    case "marginStyle":
                        marginStyle = (MarginStyle)info.GetValue("marginStyle", typeof(MarginStyle));
                        break;
                    case "marginFilled":
                        marginFilled = info.GetBoolean("marginFilled");
                        break;
                    case "marginLength":
                        marginLength = info.GetDouble("marginLength");
                        break;
                    case "dimLineExtend":
                        dimLineExtend = info.GetDouble("dimLineExtend");
                        break;
                    case "extLineExtend":
                        extLineExtend = info.GetDouble("extLineExtend");
                        break;
                    case "extLineOffset":
                        extLineOffset = info.GetDouble("extLineOffset");
                        break;
                    case "extLineSuppressed":
                        extLineSuppressed = info.GetBoolean("extLineSuppressed");
                        break;
                    case "LineProperties":
                        lineProperties = (LineProperties)info.GetValue("LineProperties", typeof(LineProperties));
                        break;
                }
            }

            ComputeValues();
        }

        /// <exclude/>
        public override void ClipBounds(double minVal, double maxVal)
        {
            // Each coordinate of the three defining points is clamped into the range.
            p1.Clamp(minVal, maxVal);
            p2.Clamp(minVal, maxVal);
            pos.Clamp(minVal, maxVal);
        }

        public override V2DBoundingBox GetBoundingBox(ViewMan2D viewMan, ViewMap2D viewMap)
        {
            // The box covers the measured points and the placement point. The ticks and symbols
            // drawn beyond them are not included.
            V2DBoundingBox bBox = new V2DBoundingBox();
            bBox.Add(p1);
            bBox.Add(p2);
            bBox.Add(pos);
            return bBox;
        }

        public override V2DBoundingBox GetDrawingRect(ViewMan2D viewMan, ViewMap2D viewMap)
        {
            // The cached rect is built once and reused until Transform clears it.
            if (lastDrawingRect == null)
            {
                // The inflation grows with line width and scale. For example, width 0.5 at scale
                // 100 adds 100 × 0.5 / 1000 = 0.05 on each side. Without a view manager, a scale
                // of 50 is assumed.
                lastDrawingRect = GetBoundingBox(viewMan, viewMap);
                double scale = viewMan == null ? 50 : viewMan.Scale;
                lastDrawingRect.Inflate(scale * lineProperties.Width / 1000);
            }

            return lastDrawingRect;
        }

        public override Line2List GetLines()
        {
            // Only the placed dimension line is reported, as a copy, so callers cannot move the
            // cached dimLine.
            if (Visible || DrawSelectedOnly)
            {
                Line2List res = new Line2List();
                res.Add(new Line2(dimLine));
                return res;
            }
            return null;
        }

        public override BaseObject CreateBaseObject(ViewMan2D viewMan2D)
        {
            if (viewMan2D == null)
                throw new BaseArgumentNullException("viewMan2D");
            if (viewMan2D.ViewManDoc == null)
                throw new BaseNullReferenceException("viewMan2D.ViewManDoc");

            bool isSection = viewMan2D is ViewManSection;

            Vector3 wp1 = viewMan2D.ViewManCtoWC(p1);
            Vector3 wp2 = viewMan2D.ViewManCtoWC(p2);

            // Coincident world points give no measurable length, so no object is created.
            if (wp1.NearEqual(wp2))
                return null;

            MeasureProperties baseProps = (MeasureProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasure), 0);
            IView view;
            // The BMeasure is tied to the view of the first entry when there is one, otherwise to
            // no view.
            if (viewMan2D.Count > 0)
                view = viewMan2D[0].View;
            else
                view = null;

            BMeasure measure = new BMeasure(viewMan2D.ViewManDoc, view, isSection, wp1, wp2,
                dimLineDistance, dimLineAbove, MeasureType.Single, baseProps);
            MeasureProperties props = measure.Props;

            // The single line style is used for the dimension line, the guide lines and the margin
            // symbols.
            props.LineProps.CopyValuesFrom(lineProperties);
            props.GuideLineProps.CopyValuesFrom(lineProperties);
            props.MarginLineProps.CopyValuesFrom(lineProperties);

            props.MarginStyle = marginStyle;
            props.FillMarginSymbol = marginFilled;
            props.MarginLength = marginLength;
            // dimLineExtend maps to ExtensionLength, extLineExtend to GuideLength and
            // extLineOffset to GuideOffset. The suppression flag becomes its inverse,
            // UseGuideOffset.
            props.ExtensionLength = dimLineExtend;
            props.GuideLength = extLineExtend;
            props.GuideOffset = extLineOffset;

            props.UseGuideOffset = !extLineSuppressed;

            return measure;
        }

        /// <exclude/>
        public override void Draw(ViewMap2D viewMap, Graphics graphics,
            V2DObjectDrawingFlags drawingFlags)
        {
            if (!Visible)
                return;

            // In selected-only mode, normal drawing is skipped unless highlighted-only mode is
            // also on and the owner is highlighted.
            if (DrawSelectedOnly && !(DrawHighlightedOnly && owner != null && owner.IsHighlighted))
                return;

            if (DrawHighlightedOnly && owner != null && !owner.IsHighlighted)
                return;

            Color drawColor = lineProperties.LineColor;
            // The highlight color is chosen first and the pale step is applied after it, so a pale
            // highlighted object gets a faded highlight color.
            if (FlagSet.AllFlagsSet(drawingFlags, V2DObjectDrawingFlags.Highlighted))
                drawColor = DrawUtil.HighlightColor;
            if (FlagSet.AllFlagsSet(drawingFlags, V2DObjectDrawingFlags.Pale))
                drawColor = DrawUtil.PaleColorFrom(drawColor);

            DrawNormaly(viewMap, graphics, drawColor);
        }

        /// <exclude/>
        public override void DrawSelected(ViewMap2D viewMap, Graphics graphics)
        {
            if (!Visible && !DrawSelectedOnly)
                return;

            // The flag is cleared in finally, so it stays set only while this call is drawing,
            // even if drawing throws.
            drawSelected = true;
            try
            {
                if (!DrawAlwaysNormal)
                {
                    DrawNormaly(viewMap, graphics, Application.Settings.Selection.SelectionColor);
                    return;
                }
                Color drawColor = lineProperties.LineColor;
                DrawNormaly(viewMap, graphics, drawColor);
            }
            finally
            {
                drawSelected = false;
            }
        }

		/// <exclude/>
		public override bool SnapToPoint(ViewMap2D viewMap, Vector2 point,
            Vector2 snapPoint, double distance)
        {
            // Snapping uses the ends of the offset dimension line, not the measured points. On a
            // tie the first end wins because its test uses <=.
            double d1 = point.GetDistanceTo(dimLine.p1);
            double d2 = point.GetDistanceTo(dimLine.p2);

            if (d1 <= d2 && d1 <= distance)
            {
                if (snapPoint != null)
                    snapPoint.CopyValuesFrom(dimLine.p1);
                return true;
            }

            if (d1 > d2 && d2 <= distance)
            {
                if (snapPoint != null)
                    snapPoint.CopyValuesFrom(dimLine.p2);
                return true;
            }

            return false;
        }

		/// <exclude/>
		public override bool SnapToLine(ViewMap2D viewMap, Vector2 point,
            Line2 snapLine, Vector2 snapPoint, double distance)
        {
            // A zero-length line has no defined perpendicular, so snapping is refused.
            if (dimLine.p1.NearEqual(dimLine.p2))
                return false;

            Vector2 sp;
            try
            {
                sp = dimLine.PerpendicularPoint(point);
            }
            catch (Exception e)
            {
                Logging.Log(this, "SnapToLine", e);
                return false;
            }

            // Unless Infinite is set, the perpendicular foot must lie within the segment.
            if (!Infinite && !dimLine.OnLineSegment(sp))
                return false;

            if (distance < point.GetDistanceTo(sp))
                return false;

            if (snapLine != null)
                dimLine.CopyValuesTo(snapLine);
            if (snapPoint != null)
                snapPoint.CopyValuesFrom(sp);

            return true;
        }

		/// <exclude/>
		public override bool SelectByPoint(ViewMap2D viewMap, Vector2 point,
            ref double distance)
        {
            // Scratch line and point objects receive the snap result, so the distance found can be
            // reported through the ref parameter.
            Line2 l = new Line2();
            Vector2 p = new Vector2();
            double d = distance;
            if (SnapToLine(viewMap, point, l, p, d))
            {
                distance = point.GetDistanceTo(p);
                return true;
            }

            return false;
        }

        /// <exclude/>
        public override bool SelectByRect(ViewMap2D viewMap, BBox2 rect, ref double distance)
        {
            // Rectangle selection never picks this object.
            return false;
        }

		/// <exclude/>
		public override LineProperties LineProps
        {
            get { return lineProperties; }
            set
            {
                lineProperties = value;
            }
        }

		/// <exclude/>
		public override object Clone()
        {
            return new V2DDimLine(this);
        }

		/// <exclude/>
		public override void Transform(Matrix4 matrix)
        {
            p1.Transform(matrix);
            p2.Transform(matrix);
            pos.Transform(matrix);
            // dimLine is transformed along with the points because ComputeValues is not rerun here.
            dimLine.Transform(matrix);

            // The scale is taken from the length of the matrix's first row, which assumes uniform
            // scaling. With no scale change the lengths are kept.
            Vector3 x = new Vector3(matrix[0, 0], matrix[0, 1], matrix[0, 2]);
            double scale = x.Length;
            // The cache is cleared before the early return, so a pure move also rebuilds the
            // drawing rect.
            lastDrawingRect = null;
            if (Util.NearEqual(scale, 1))
                return;

            // All stored lengths follow the scale. For example, a factor of 2 turns a margin
            // length of 3 into 6, and a distance of 4 into 8.
            marginLength *= scale;
            dimLineExtend *= scale;
            extLineExtend *= scale;
            extLineOffset *= scale;
            dimLineDistance *= scale;

            lastDrawingRect = null;
        }

		/// <exclude/>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The keys match the names read by the serialization constructor. dimLine,
            // dimLineAbove and dimLineDistance are not stored, because ComputeValues derives them
            // again on load.
            base.GetObjectData(info, context);
            info.AddValue("p1", p1);
            info.AddValue("p2", p2);
            info.AddValue("pos", pos);
            info.AddValue("marginStyle", marginStyle);
            info.AddValue("marginFilled", marginFilled);
            info.AddValue("marginLength", marginLength);
            info.AddValue("dimLineExtend", dimLineExtend);
            info.AddValue("extLineExtend", extLineExtend);
            info.AddValue("extLineOffset", extLineOffset);
            info.AddValue("extLineSuppressed", extLineSuppressed);
            info.AddValue("LineProperties", lineProperties);
        }


        /// <summary>
        /// p1 and p2 are the measured points and pos places the dimension line. The references are
        /// readonly, but Transform and ClipBounds change the vectors in place.
        /// </summary>
        readonly Vector2 p1;
        readonly Vector2 p2;
        readonly Vector2 pos;
        readonly MarginStyle marginStyle;
        readonly bool marginFilled;
        double marginLength;
        double dimLineExtend;
        double extLineExtend;
        double extLineOffset;
        LineProperties lineProperties;
        /// <summary>
        /// These three fields are derived by ComputeValues. dimLineDistance is also scaled by
        /// Transform.
        /// </summary>
        bool dimLineAbove;
        double dimLineDistance;
        Line2 dimLine;
        bool extLineSuppressed = true;

        /// <summary>
        /// Slashes and circles both extend the dimension line past its ends. Arrows end exactly at
        /// the ends.
        /// </summary>
        bool IsSlash()
        {
            return marginStyle == MarginStyle.Slash || marginStyle == MarginStyle.Circle;
        }

        void ComputeValues()
        {
            // Only the perpendicular distance of pos counts, not where it lies along the line. For
            // p1 (0,0), p2 (10,0) and pos (3,4) the distance is 4, and pos (7,4) gives the same
            // line. Both ends are then shifted 4 units along the normal, which is turned to the
            // side OnLeftSide reports.
            dimLineAbove = pos.OnLeftSide(p1, p2);
            dimLine = new Line2(p1, p2);
            dimLineDistance = Util.Abs(dimLine.GetDistanceTo(pos));

            // The unit direction from p1 to p2 is turned left or right to point toward pos.
            Vector2 normal = p2.SubtractNormalized(p1);
            if (dimLineAbove)
                normal.Perpendicular();
            else
                normal.PerpendicularRight();

            dimLine.p1.AddToPoint(dimLineDistance, normal);
            dimLine.p2.AddToPoint(dimLineDistance, normal);
        }

        void DrawNormaly(ViewMap2D viewMap, Graphics graphics, Color drawColor)
        {
            // A zero-length dimension has no direction to draw. Exceptions while drawing are
            // swallowed and logged only at full logging level.
            if (p1.NearEqual(p2))
                return;

            try
            {
                Pen pen = viewMap.CreateScaledPen(lineProperties, graphics, drawColor);
                if (pen != null)
                {
                    using (pen)
                    {
                        // The dimension line, extension lines and margin symbols are all drawn
                        // with one pen, disposed once all three are done.
                        DrawDimensionLine(viewMap, graphics, pen);
                        DrawExtensionLines(viewMap, graphics, pen);
                        DrawMarginLines(viewMap, graphics, pen);
                    }
                }
            }
            catch (Exception e)
            {
                if (GlobalConfig.LoggingLevel == LoggingLevelType.Full)
                    Logging.Log(this, e);
            }
        }

        void DrawDimensionLine(ViewMap2D viewMap, Graphics graphics, Pen pen)
        {
            if (viewMap == null || graphics == null || pen == null)
                return;

            Vector2 P1 = new Vector2(dimLine.p1);
            Vector2 P2 = new Vector2(dimLine.p2);

            Vector2 d = P2.SubtractNormalized(P1);
            if (IsSlash())
            {
                // Each end is pushed outward along the line by dimLineExtend, so with extend 1 a
                // line from (0,4) to (10,4) is drawn from (-1,4) to (11,4).
                P1.AddToPoint(dimLineExtend, d.Inverted());
                P2.AddToPoint(dimLineExtend, d);
            }

            // draw connecting line
            DrawLine(viewMap, graphics, pen, P1, P2);
        }

        void DrawExtensionLines(ViewMap2D viewMap, Graphics graphics, Pen pen)
        {
            if (viewMap == null || graphics == null || pen == null)
                return;

            Vector2 p1 = new Vector2(dimLine.p1);
            Vector2 p2 = new Vector2(dimLine.p2);
            Vector2 d = p2.SubtractNormalized(p1);
            Vector2 vp = d.Perpendiculared();
            Vector2 vn = d.PerpendicularedRight();

            // The line reaches h beyond the dimension line and dh back toward the measured points.
            // Both signs are flipped for the other side so that dh always points back to the
            // measured points. With distance 4, offset 1 and extend 0.5, the line runs from 3
            // units toward the points to 0.5 past the dimension line, leaving a gap of 1. An
            // offset larger than the distance gives dh 0.
            double h = extLineExtend;
            double dh = Math.Max(0, dimLineDistance - extLineOffset);
            if (dimLineAbove)
            {
                h = -h;
                dh = -dh;
            }

            Vector2 X1, X2;
            if (extLineSuppressed)
            {
                // With suppression on, only a 0.15-long tick is drawn on each side of the end,
                // whatever the offset and extend values are.
                X1 = p1.AddedToPoint(0.15, vp);
                X2 = p1.AddedToPoint(0.15, vn);
            }
            else
            {
                X1 = p1.AddedToPoint(dh, vp);
                X2 = p1.AddedToPoint(h, vn);
            }

            DrawLine(viewMap, graphics, pen, X1, X2);

            Vector2 Y1, Y2;
            if (extLineSuppressed)
            {
                Y1 = p2.AddedToPoint(0.15, vp);
                Y2 = p2.AddedToPoint(0.15, vn);
            }
            else
            {
                Y1 = p2.AddedToPoint(dh, vp);
                Y2 = p2.AddedToPoint(h, vn);
            }

            DrawLine(viewMap, graphics, pen, Y1, Y2);
        }

        void DrawMarginLines(ViewMap2D viewMap, Graphics graphics, Pen pen)
        {
            if (viewMap == null || graphics == null || pen == null)
                return;

            Vector2 P1 = new Vector2(dimLine.p1);
            Vector2 P2 = new Vector2(dimLine.p2);
            Vector2 d = P2.SubtractNormalized(P1);

            if (marginStyle == MarginStyle.Slash)
            {
                // Adding the unit direction and its perpendicular and normalizing gives a
                // direction at 45 degrees. The slash is marginLength long and centered on the end.
                Vector2 H1 = P1.AddedToPoint(1, d).AddedToPoint(1, d.Perpendiculared()).SubtractNormalized(P1);
                Vector2 H2 = P1.AddedToPoint((0.5) * marginLength, H1);
                Vector2 P1min = P1.AddedToPoint((0.5) * marginLength, H1.Inverted());

                DrawLine(viewMap, graphics, pen, H2, P1min);

                H1 = P2.AddedToPoint(1, d).AddedToPoint(1, d.Perpendiculared()).SubtractNormalized(P2);
                H2 = P2.AddedToPoint((0.5) * marginLength, H1);
                P1min = P2.AddedToPoint((0.5) * marginLength, H1.Inverted());

                DrawLine(viewMap, graphics, pen, H2, P1min);
            }
            else
            {
                if (marginStyle == MarginStyle.Circle)
                {
                    // Each circle is a 16-point polygon with diameter marginLength, centered on a
                    // line end. One brush fills both circles and is disposed once both are drawn.
                    Poly2 circle1 = new Circle2(P1, 0.5 * marginLength).Discretize(16, true);
                    Brush fillBrush = null;
                    if (marginFilled)
                        fillBrush = HatchFillProperties.DefaultBlack.CreateBrush();
                    if (fillBrush != null)
                        DrawFilledPolygon(viewMap, graphics, fillBrush, circle1);
                    DrawPolygon(viewMap, graphics, pen, circle1);

                    Poly2 circle2 = new Circle2(P2, 0.5 * marginLength).Discretize(16, true);
                    if (fillBrush != null)
                        DrawFilledPolygon(viewMap, graphics, fillBrush, circle2);
                    DrawPolygon(viewMap, graphics, pen, circle2);

                    if (fillBrush != null)
                        fillBrush.Dispose();
                }
                else
                {
                    Vector2 vp = d.Perpendiculared();
                    Vector2 vn = vp.Inverted();

                    // The arrow tip sits on the end, and its base lies marginLength inward along
                    // the line. Each wing reaches 0.33 × marginLength to either side, so a length
                    // of 3 gives wings of about ±0.99.
                    Vector2 r = P1.AddedToPoint(marginLength, d);
                    Vector2 rP = r.AddedToPoint((0.33) * marginLength, vp);
                    Vector2 rN = r.AddedToPoint((0.33) * marginLength, vn);

                    Brush fillBrush = null;
                    // Only closed arrows are filled; open arrows ignore marginFilled.
                    if (marginFilled && marginStyle == MarginStyle.ArrowClosed)
                        fillBrush = HatchFillProperties.DefaultBlack.CreateBrush();

                    if (marginStyle == MarginStyle.ArrowClosed)
                    {
                        if (marginFilled)
                        {
                            Poly2 arrow1 = new Poly2(3, true);
                            arrow1.Points.Add(P1);
                            arrow1.Points.Add(rP);
                            arrow1.Points.Add(rN);
                            DrawFilledPolygon(viewMap, graphics, fillBrush, arrow1);
                        }
                        DrawLine(viewMap, graphics, pen, rP, rN);
                    }

                    DrawLine(viewMap, graphics, pen, P1, rP);
                    DrawLine(viewMap, graphics, pen, P1, rN);

                    // The second arrow points the other way, so its base is measured inward from
                    // P2 along the inverted direction.
                    r = P2.AddedToPoint(marginLength, d.Inverted());
                    rP = r.AddedToPoint((0.33) * marginLength, vp);
                    rN = r.AddedToPoint((0.33) * marginLength, vn);

                    if (marginStyle == MarginStyle.ArrowClosed)
                    {
                        if (marginFilled)
                        {
                            Poly2 arrow2 = new Poly2(3, true);
                            arrow2.Points.Add(P2);
                            arrow2.Points.Add(rP);
                            arrow2.Points.Add(rN);
                            DrawFilledPolygon(viewMap, graphics, fillBrush, arrow2);
                        }
                        DrawLine(viewMap, graphics, pen, rP, rN);
                    }

                    DrawLine(viewMap, graphics, pen, P2, rP);
                    DrawLine(viewMap, graphics, pen, P2, rN);
                }
            }
        }

        /// <summary>
        /// Both ends are mapped from view coordinates to device pixels before drawing.
        /// </summary>
        static void DrawLine(ViewMap2D viewMap, Graphics graphics, Pen pen, Vector2 p1, Vector2 p2)
        {
            Point devicePoint1 = viewMap.ViewManCtoDC(p1);
            Point devicePoint2 = viewMap.ViewManCtoDC(p2);

            graphics.DrawLine(pen, devicePoint1, devicePoint2);
        }

        static void DrawFilledPolygon(ViewMap2D viewMap, Graphics graphics, Brush brush, Poly2 poly2)
        {
            GraphicsPath path = new GraphicsPath();
            System.Collections.Generic.List<Point> points = new System.Collections.Generic.List<Point>(poly2.PointCount);
            // Only closed polygons with more than two points add to the path. Otherwise an empty
            // path is filled and nothing appears.
            if (poly2.Closed && poly2.PointCount > 2)
            {
                Point[] pl = new Point[poly2.PointCount];
                for (int i = 0; i < poly2.PointCount; i++)
                {
                    pl[i] = viewMap.ViewManCtoDC(poly2.Points[i]);
                }
                path.AddPolygon(pl);
                points.AddRange(pl);
            }
            graphics.FillPath(brush, path);
        }

        static void DrawPolygon(ViewMap2D viewMap, Graphics graphics, Pen pen, Poly2 poly2)
        {
            Point[] pl = new Point[poly2.PointCount];
            for (int i = 0; i < poly2.PointCount; i++)
            {
                pl[i] = viewMap.ViewManCtoDC(poly2.Points[i]);
            }

            // Closed polygons are drawn with their closing edge, open ones without it.
            if (poly2.Closed)
                graphics.DrawPolygon(pen, pl);
            else
                graphics.DrawLines(pen, pl);
        }
    }

}
