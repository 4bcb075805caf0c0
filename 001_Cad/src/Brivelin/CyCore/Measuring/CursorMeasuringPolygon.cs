/*
 * Draws the live preview while a polygon measurement is being picked. It shows the tool's points
 * plus the cursor position as lines, a filled arrow at each end, a dot at each inner vertex, and
 * the running length and area as text. Once more than two points are picked, the current point
 * snaps onto the start point when it lies within the snap radius in device pixels. Drawing happens
 * only in the view where picking started and only for 2D view maps. Arrow and dot sizes come from
 * a fixed pixel count converted to view coordinates, so they keep their size on screen at any
 * zoom.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Brivelin.CyCore.Cursors;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyUtil;

namespace Brivelin.CyCore.Measuring
{
    /// <summary>
    /// This cursor previews a measuring polygon with its length and area.
    /// </summary>
    public class CursorMeasuringPolygon : Cursor
    {
        #region Private Fields

        /// <summary>
        /// Created in the constructor, used for both labels, and released in Dispose when disposing
        /// is true.
        /// </summary>
        readonly Font font;

        bool disposed;

        #endregion Private Fields

        #region Public Constructors

        public CursorMeasuringPolygon(Tools.Tool tool)
            : base(tool)
        {
            font = new Font("Arial",12);
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// The disposed flag keeps a second call from disposing the font again, and the finally
        /// block disposes the base class even if disposing the font throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (!disposed)
                {
                    if (disposing)
                    {
                        if (font != null)
                        {
                            font.Dispose();
                        }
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
        /// Returns without drawing unless the tool is a ToolPolygon with at least one point and
        /// this view belongs to the same ViewMan as the start view map.
        /// </summary>
        public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            Lines3D.Clear();
            Tools.ToolPolygon thePolyTool = Tool as Tools.ToolPolygon;
            if (thePolyTool != null && thePolyTool.Poly.PointCount > 0)
            {
                if (viewMap.ViewMan != thePolyTool.StartViewMap.ViewMan)
                {
                    return;
                }
                Lines3D.Clear();
                Poly3 newPoly = new Poly3(thePolyTool.Poly);
                // Snapping to the start point applies only once more than two points are picked.
                // The distance is measured between device-pixel positions and compared with
                // SnapRadius.
                if (thePolyTool.Poly.Points.Count > 2)
                {
                    Point pStart = viewMap.WCtoDC(thePolyTool.StartPoint);
                    Point pCurrent = viewMap.WCtoDC(point);
                    Vector2 v1 = new Vector2(pStart.X, pStart.Y);
                    Vector2 v2 = new Vector2(pCurrent.X, pCurrent.Y);
                    if (v1.GetDistanceTo(v2) < Application.Settings.Snap.SnapRadius)
                    {
                        point.CopyValuesFrom(thePolyTool.StartPoint);
                    }
                }
                newPoly.Points.Add(point);
                Lines3DAddPoly(newPoly);
                base.Draw(graphics, viewMap, new Vector3());
            }
            else
            {
                return;
            }
            ViewMap2D viewMap2D = viewMap as ViewMap2D;
            if (viewMap2D == null)
            {
                return;
            }
            ViewMan2D viewMan2D = viewMap2D.ViewMan as ViewMan2D;
            if (viewMan2D == null)
            {
                return;
            }
            if (thePolyTool.StartPoint == null)
            {
                return;
            }
            // End arrow on the last preview segment: Px is the view-coordinate length of 12 device
            // pixels, so the arrow is 12 px long and spreads 0.4 * Px, about 4.8 px, to each side.
            Line3 lastLine = lines3D[lines3D.Count - 1];
            Vector2 nullPoint = viewMap2D.DCtoViewManC(new Point(0, 0));
            double Px = viewMap2D.DCtoViewManC(new Point(12, 0)).x - nullPoint.x;
            double Lw = 0.4 * Px;
            Vector2 Start = viewMap2D.WCtoViewManC(lastLine.p1);
            Vector2 End = viewMap2D.WCtoViewManC(lastLine.p2);
            Vector2 Delta = End.SubtractNormalized(Start);
            Vector2 PerpRev = Delta.Inverted();
            Vector2 PerpL = Delta.Perpendiculared();
            Vector2 PerpR = Delta.PerpendicularedRight();
            Vector2 HP = End.AddedToPoint(Px, PerpRev);
            Vector2 HPL = HP.AddedToPoint(Lw, PerpL);
            Vector2 HPR = HP.AddedToPoint(Lw, PerpR);
            Point pA = viewMap2D.ViewManCtoDC(End);
            Point pL = viewMap2D.ViewManCtoDC(HPL);
            Point pR = viewMap2D.ViewManCtoDC(HPR);
            Point[] pAL = new Point[3];
            pAL[0] = pA;
            pAL[1] = pL;
            pAL[2] = pR;
            graphics.FillPolygon(Brushes.Blue, pAL);

            lastLine = lines3D[0];
            // An 8 by 8 pixel dot centred on the end of every segment except the last, that is, on
            // each inner vertex.
            for (int i = 0; i < lines3D.Count - 1; i++)
            {
                Line3 line = lines3D[i];
                Vector2 p = viewMap2D.WCtoViewManC(line.p2);
                Point pQ = viewMap2D.ViewManCtoDC(p) - new Size(4, 4);
                Rectangle pQR = new Rectangle(pQ, new Size(8, 8));
                graphics.FillEllipse(Brushes.Blue, pQR);
            }

            // Start arrow: lastLine now holds the first segment, and End and Start are swapped so
            // the same arrow steps put the tip on the first point.
            End = viewMap2D.WCtoViewManC(lastLine.p1);
            Start = viewMap2D.WCtoViewManC(lastLine.p2);
            Delta = End.SubtractNormalized(Start);
            PerpRev = Delta.Inverted();
            PerpL = Delta.Perpendiculared();
            PerpR = Delta.PerpendicularedRight();
            HP = End.AddedToPoint(Px, PerpRev);
            HPL = HP.AddedToPoint(Lw, PerpL);
            HPR = HP.AddedToPoint(Lw, PerpR);
            pA = viewMap2D.ViewManCtoDC(End);
            pL = viewMap2D.ViewManCtoDC(HPL);
            pR = viewMap2D.ViewManCtoDC(HPR);
            pAL = new Point[3];
            pAL[0] = pA;
            pAL[1] = pL;
            pAL[2] = pR;
            graphics.FillPolygon(Brushes.Blue, pAL);

            // The current transform's offsets are saved so the rotation matrix built below can add
            // the same translation again.
            int xOffset = (int)graphics.Transform.OffsetX;
            int yOffset = (int)graphics.Transform.OffsetY;

            Line3 ll = lines3D[lines3D.Count - 1];
            Start = viewMap2D.WCtoViewManC(ll.p1);
            End = viewMap2D.WCtoViewManC(ll.p2);
            Vector2 mid = Start.MidPoint(End);
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            format.Alignment = StringAlignment.Center;

            // The running length adds up every preview segment, including the one to the cursor;
            // for example, segments 3 and 4 long print as "7.000 m" when unit index 1 is null.
            double length = 0;
            foreach (Line3 line in Lines3D)
            {
                length += line.p1.GetDistanceTo(line.p2);
            }
            string text = string.Format("{0:F3} {1}", length, "m");
            Unit unit = Application.Settings.Unit.Units[1];
            if (unit != null)
            {
                text = unit.FormatValue(length, true);
            }
            Point midPoint = viewMap2D.ViewManCtoDC(mid);

            Matrix transform = new Matrix();
            PointF fp = new PointF(midPoint.X, midPoint.Y);
            Vector3 vS = viewMan2D.WCtoViewManC(ll.p1);
            Vector3 vE = viewMan2D.WCtoViewManC(ll.p2) - vS;
            Start = viewMap2D.WCtoViewManC(ll.p1);
            End = viewMap2D.WCtoViewManC(ll.p2);
            // The text is rotated about the midpoint of the last segment. A segment pointing left
            // uses pi minus its angle, and any other segment uses 2pi minus its angle.
            if (End.SubtractNormalized(Start).x < 0) transform.RotateAt((float)(Util.RadiansToDegrees(Math.PI - vE.Angle)), fp);
            else transform.RotateAt((float)(Util.RadiansToDegrees(2 * Math.PI - vE.Angle)), fp);
            transform.Translate(xOffset, yOffset, MatrixOrder.Append);
            graphics.Transform = transform;
            // Both labels are centred horizontally. Far line alignment puts the length text above
            // the anchor, and Near puts the area text below it.
            format.LineAlignment = StringAlignment.Far;
            graphics.DrawString(text, font, Brushes.Black, midPoint.X, midPoint.Y, format);
            // The area appears once more than two points are picked, and it is taken from the
            // tool's polygon without the cursor point.
            if (thePolyTool.Poly.PointCount > 2)
            {
                mid = Start.MidPoint(End);
                double area = thePolyTool.Poly.Area;
                Poly3 newPoly = new Poly3(thePolyTool.Poly);
                newPoly.Points.Add(point);
                text = string.Format("{0:F1} {1}", area, "m²");
                unit = Application.Settings.Unit.Units[10];
                if (unit != null)
                {
                    text = unit.FormatValue(area, true);
                }
                midPoint = viewMap2D.ViewManCtoDC(mid);
                format.LineAlignment = StringAlignment.Near;
                graphics.DrawString(text, font, Brushes.Black, midPoint.X, midPoint.Y, format);
            }
        }

        #endregion Public Methods
    }
}
