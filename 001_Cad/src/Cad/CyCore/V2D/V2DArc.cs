/*
 * Draws a polygon whose contours are filled as closed areas but stroked as open polylines, so the
 * fill covers the closing edge that the outline leaves out. Construction, storage and
 * serialization are all handed to V2DPolygon. Draw first builds one GraphicsPath from every
 * contour with more than two points, fits a transformable brush to the device bounds of those
 * points and fills the path. It then strokes each contour with DrawLines using a scaled pen.
 */
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using System;
using System.Collections.Generic;
using System.Drawing;
using Cad.CyUtil;
using Cad.CyGUI.Drawing;
using Cad.CyCore.Hatchures;
using System.Runtime.Serialization;
using Cad.CyUtil.Configuration;
using System.Drawing.Drawing2D;

namespace Cad.CyCore.V2D
{
	/// <summary> Represents an arc object for 2-dimensional drawings. </summary>
	/// <remarks><para>The <see cref="T:Cad.CyCore.V2D.V2DArc"></see> class implements an
	/// object for 2-dimensional drawings whose contours are filled and drawn as open lines. </para>
	/// <seealso cref = "T:Cad.CyCore.V2D.V2DPolygon"></seealso>
	/// </remarks>
	/// <threadsafety static="true" instance="false" />
	[Serializable]
    public class V2DArc : V2DPolygon
    {
        /// <summary>
        /// The three public constructors only pass their arguments to V2DPolygon; the one with a
        /// priority hands it on unchanged.
        /// </summary>
        public V2DArc(Poly2 poly, HatchFillProperties fillProperties, LineProperties lineProperties,
           V2DObjectBehaviorFlags behaviorFlags)
           : base(poly, fillProperties, lineProperties, behaviorFlags)
        {
        }

        public V2DArc(Poly2Ex poly, HatchFillProperties fillProperties, LineProperties lineProperties,
            V2DObjectBehaviorFlags behaviorFlags)
            : base(poly, fillProperties, lineProperties, behaviorFlags)
        {
        }

        public V2DArc(Poly2Ex poly, HatchFillProperties fillProperties, LineProperties lineProperties,
            V2DObjectBehaviorFlags behaviorFlags, int priority)
            : base(poly, fillProperties, lineProperties, behaviorFlags, priority)
        {
        }

        /// <summary> Initializes a new instance of the V2DArc class from an existing instance.
        ///</summary>
        ///<param name="source">A V2DArc object that will be copied.</param>
        public V2DArc(V2DArc source)
            : base(source)
        {
        }

        public override object Clone()
        {
            // The copy constructor is used so that the clone is a V2DArc and keeps its
            // open-outline drawing.
            return new V2DArc(this);
        }


        /// <summary>
        /// No fields of its own are stored, so the base constructor restores all state.
        /// </summary>
        protected V2DArc(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        protected override void Draw(ViewMap2D viewMap, Graphics graphics, Color fillColor, Color lineColor)
        {
            // The bounds argument is empty here, and a transformable brush is fitted later in
            // TransformBrush. When CreateBrush gives null, nothing is filled, but the outline is
            // still drawn below.
            Brush fillBrush = fillProperties.CreateBrush(
                Rectangle.Empty, fillColor, viewMap, lineProperties.Width,
                graphics.DpiX, graphics.DpiY, false);

            if (fillBrush != null)
            {
                using (fillBrush)
                {
                    GraphicsPath path = new GraphicsPath();
                    List<Point> points = new List<Point>();

                    // Each contour goes into the same path as its own polygon. With the path's
                    // default alternate fill mode, an area covered by two contours is left
                    // unfilled.
                    foreach (var contour in poly.Contours)
                    {
                        if (contour.PointCount > 2)
                        {
                            // Contours of two points or fewer cannot enclose an area, so they are
                            // left out of the fill.
                            Point[] pl = new Point[contour.PointCount];
                            for (int i = 0; i < contour.PointCount; i++)
                            {
                                pl[i] = viewMap.ViewManCtoDC(contour.Points[i]);
                            }
                            path.AddPolygon(pl);
                            points.AddRange(pl);
                        }
                    }

                    if (fillProperties.IsTransformableBrush(fillBrush))
                    {
                        // The bounds span the device points of all filled contours together, so a
                        // pattern or gradient runs across the whole shape rather than restarting
                        // per contour.
                        Rectangle rect = DrawUtil.ComputeBounds(points.ToArray());
                        Point pos = new Point();
                        pos.X = int.MaxValue;
                        foreach (Point point in points)
                        {
                            if (pos.X > point.X)
                            {
                                pos.X = point.X;
                                pos.Y = point.Y;
                            }
                        }
                        fillProperties.TransformBrush(fillBrush, rect);
                    }

                    graphics.FillPath(fillBrush, path);
                }
            }

            // The pen is disposed by using even when no brush was made. Contours with 2 points
            // still get an outline.
            using (Pen pen = viewMap.CreateScaledPen(lineProperties, graphics, lineColor, null))
            {
                if (pen != null)
                {

                    foreach (var contour in poly.Contours)
                    {
                        // Device points are recomputed here because the fill loop skipped short
                        // contours.
                        Point[] pl = new Point[contour.PointCount];
                        for (int i = 0; i < contour.PointCount; i++)
                        {
                            pl[i] = viewMap.ViewManCtoDC(contour.Points[i]);
                        }

                        // DrawLines does not join the last point to the first. For a contour A, B,
                        // C the segments A–B and B–C are drawn and C–A is not, while the fill
                        // still covers the triangle. Single-point contours are skipped because
                        // DrawLines needs at least two points.
                        if (pl.Length > 1)
                            graphics.DrawLines(pen, pl);
                    }
                }
            }
        }

    }
}
