/*
 * Draws the live preview of a measuring polyline while a ToolPolygon is collecting points. Draw
 * copies the tool's polygon, adds the cursor position as the moving last point, and lets the base
 * cursor paint the segments. In 2D views it then paints, in device pixels, an arrowhead at each
 * open end, a dot at each inner vertex, and the summed length as text along the last segment. It
 * also adds the enclosed area once the tool holds more than two points. The snapped cursor
 * position is kept in LastPoint, which MeasuringToolPolygon.TransferPoint copies into the clicked
 * point.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Cad.CyCore.Cursors;
using Cad.CyCore.Tools;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;

namespace Cad.CyCore.Measuring
{
    /// <summary>
    /// Cursor for drawing measuring.
    /// </summary>
    public class CursorMeasuringPolygon : Cursor
    {
        /// <summary>
        /// Font for measuring.
        /// </summary>
        private readonly Font font = new Font("Arial", 12);

        /// <summary>
        /// Variable for <see cref="System.IDisposable"/>.
        /// </summary>
        private bool disposed;

        #region Properties

        /// <summary>
        /// Gets the position of the last point.
        /// </summary>
        /// <value>The position of the last point.</value>
        public Vector3 LastPoint { get; private set; }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CursorMeasuringPolygon"/> class.
        /// </summary>
        /// <param name="tool">The tool for which the cursor is being drawn.</param>
        public CursorMeasuringPolygon(Tool tool)
            : base(tool)
        {
            LastPoint = new Vector3();
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="CursorMeasuringPolygon" /> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The finally block makes sure the base class is disposed even if disposing the font
            // throws.
            try
            {
                // The disposed flag keeps the font from being disposed twice when Dispose is
                // called more than once.
                if (!disposed)
                {
                    if (disposing)
                    {
                        if (font != null)
                            font.Dispose();
                    }
                }
                disposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Draws this instance.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="viewMap">The view map.</param>
        /// <param name="point">The point.</param>
        public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            Lines3D.Clear();
            var tool = Tool as ToolPolygon;
            // Nothing is drawn until the tool has at least one fixed point, and only in the view
            // the measurement was started in.
            if (tool != null && (tool.Poly.PointCount > 0))
            {
                if (viewMap.ViewMan != tool.StartViewMap.ViewMan)
                    return;

                Lines3D.Clear();

                var polygon = new Poly3(tool.Poly);
                // With more than two fixed points, a cursor within the snap radius (in pixels) of
                // the start point is pulled onto it. This lets the user close the polygon. The
                // passed point object itself is overwritten.
                if (tool.Poly.Points.Count > 2)
                {
                    var pointFirst = viewMap.WCtoDC(tool.StartPoint);
                    var pointLast = viewMap.WCtoDC(point);
                    var xy = new Vector2(pointFirst.X, pointFirst.Y);
                    var drcLast = new Vector2(pointLast.X, pointLast.Y);
                    if (xy.GetDistanceTo(drcLast) < Application.Settings.Snap.SnapRadius)
                        point.CopyValuesFrom(tool.StartPoint);
                }
                // The cursor becomes the moving last vertex, so the last line is always the
                // segment under construction.
                polygon.Points.Add(point);
                Lines3DAddPoly(polygon);
                LastPoint.CopyValuesFrom(point);
                // A zero vector is passed because the cursor point is already part of the lines
                // added above.
                base.Draw(graphics, viewMap, new Vector3());
            }
            else
                return;

            var viewMap2D = viewMap as ViewMap2D;
            if ((viewMap2D == null) || (tool.StartPoint == null))
                return;

            var viewMan2D = viewMap2D.ViewMan as ViewMan2D;
            if (viewMan2D == null)
                return;

            var line = lines3D[lines3D.Count - 1];
            var point0 = viewMap2D.DCtoViewManC(new Point(0, 0));
            // Arrowheads are sized in pixels. For example, if 12 pixels span 0.3 view units, each
            // head is 0.3 long and its base reaches 0.12 to either side.
            var length = viewMap2D.DCtoViewManC(new Point(12, 0)).x - point0.x;
            var width = 0.4 * length;
            var startLcs = viewMap2D.WCtoViewManC(line.p1);
            var endLcs = viewMap2D.WCtoViewManC(line.p2);
            var unit = endLcs.SubtractNormalized(startLcs);
            // The tip sits on the cursor end, and the base is stepped back against the segment
            // direction.
            var basePoint = endLcs.AddedToPoint(length, unit.Inverted());
            var pr3 = basePoint.AddedToPoint(width, unit.Perpendiculared());
            var pr4 = basePoint.AddedToPoint(width, unit.PerpendicularedRight());
            var pr1Dc = viewMap2D.ViewManCtoDC(endLcs);
            var pr3Dc = viewMap2D.ViewManCtoDC(pr3);
            var pr4Dc = viewMap2D.ViewManCtoDC(pr4);

            // Draw a polygon for the last point pr1
            var polyPt = new Point[3];
            polyPt[0] = pr1Dc;
            polyPt[1] = pr3Dc;
            polyPt[2] = pr4Dc;
            graphics.FillPolygon(Brushes.Blue, polyPt);

            // Draw circles for all the existing points
            line = lines3D[0];
            // The last line's end is the cursor and the first point gets the start arrow, so dots
            // go only on the inner vertices as 8-pixel circles.
            for (var i = 0; i < lines3D.Count - 1; i++)
            {
                var item = lines3D[i];
                var itemLcs = viewMap2D.WCtoViewManC(item.p2);
                var centerPointDc = viewMap2D.ViewManCtoDC(itemLcs);
                var circlePt = centerPointDc - new Size(4, 4);
                var ellipse = new Rectangle(circlePt, new Size(8, 8));
                graphics.FillEllipse(Brushes.Blue, ellipse);
            }

            // Draw a polygon for the pr2
            endLcs = viewMap2D.WCtoViewManC(line.p1);
            // Start and end are swapped here, so this arrowhead points outward from the first
            // point, away from the first segment.
            startLcs = viewMap2D.WCtoViewManC(line.p2);
            unit = endLcs.SubtractNormalized(startLcs);
            basePoint = endLcs.AddedToPoint(length, unit.Inverted());
            pr3 = basePoint.AddedToPoint(width, unit.Perpendiculared());
            pr4 = basePoint.AddedToPoint(width, unit.PerpendicularedRight());
            var pr2Dc = viewMap2D.ViewManCtoDC(endLcs);
            pr3Dc = viewMap2D.ViewManCtoDC(pr3);
            pr4Dc = viewMap2D.ViewManCtoDC(pr4);

            polyPt = new Point[3];
            polyPt[0] = pr2Dc;
            polyPt[1] = pr3Dc;
            polyPt[2] = pr4Dc;
            graphics.FillPolygon(Brushes.Blue, polyPt);

            // The current transform offset is read now because the transform is replaced below and
            // must keep the same translation.
            var xOffset = (int)graphics.Transform.OffsetX;
            var yOffset = (int)graphics.Transform.OffsetY;
            line = lines3D[lines3D.Count - 1]; // the last line represents the measured distance
            var pcm1 = viewMap2D.WCtoViewManC(line.p1);
            var pcm2 = viewMap2D.WCtoViewManC(line.p2);
            var textCenter = pcm1.MidPoint(pcm2);

            var sf = new StringFormat(StringFormat.GenericTypographic) { Alignment = StringAlignment.Center };

            var dist = 0.0;
            // The displayed length is the total of all segments, including the moving one, not
            // only the last segment.
            Lines3D.ForEach(segment => dist += segment.p1.GetDistanceTo(segment.p2));
            var text = string.Format("{0:F3} {1}", dist, "m");
            // A configured length unit overrides the fallback formatting in metres.
            var unitDist = Application.Settings.Unit.Units[(int)PhysicalMagnitude.Length];
            if (unitDist != null)
                text = unitDist.FormatValue(dist, true);

            var pdcCenter = viewMap2D.ViewManCtoDC(textCenter);
            var matrix = new Matrix();
            var center = new PointF(pdcCenter.X, pdcCenter.Y);
            var pcmFirst = viewMan2D.WCtoViewManC(line.p1);
            var dirVec = viewMan2D.WCtoViewManC(line.p2) - pcmFirst;
            pcm1 = viewMap2D.WCtoViewManC(line.p1);
            pcm2 = viewMap2D.WCtoViewManC(line.p2);

            // The text is turned to lie along the last segment. The angle is negated as 2π − a.
            // When the segment points left, π − a turns it by a further half turn so the text
            // never reads upside down.
            if (pcm2.SubtractNormalized(pcm1).x < 0.0)
                matrix.RotateAt((float)CyMath.Util.RadiansToDegrees(Math.PI - dirVec.Angle), center);
            else
                matrix.RotateAt((float)CyMath.Util.RadiansToDegrees(2.0 * Math.PI - dirVec.Angle), center);

            // Appending the old offset keeps the rotated text in the same place as the
            // untransformed drawing.
            matrix.Translate(xOffset, yOffset, MatrixOrder.Append);

            var matrixOld = graphics.Transform;
            graphics.Transform = matrix;
            // With far alignment the text's bottom sits at the segment midpoint, so the length
            // appears above the line.
            sf.LineAlignment = StringAlignment.Far;
            graphics.DrawString(text, font, Brushes.Black, pdcCenter.X, pdcCenter.Y, sf);

            // Find the area if it is a polygon
            if (tool.Poly.PointCount > 2)
            {
                // The area comes from the tool's fixed points only, without the cursor point, and
                // is drawn with near alignment just below the length.
                textCenter = pcm1.MidPoint(pcm2);
                // The area is formatted with the area unit.
                dist = tool.Poly.Area;

                text = string.Format("{0:F1} {1}", dist, "m²");
                unitDist = Application.Settings.Unit.Units[(int)PhysicalMagnitude.Area];
                if (unitDist != null)
                    text = unitDist.FormatValue(dist, true);

                pdcCenter = viewMap2D.ViewManCtoDC(textCenter);
                sf.LineAlignment = StringAlignment.Near;
                graphics.DrawString(text, font, Brushes.Black, pdcCenter.X, pdcCenter.Y, sf);
            }

            // The original transform is restored so later drawing with this Graphics is not
            // rotated.
            graphics.Transform = matrixOld;
        }
    }
}
