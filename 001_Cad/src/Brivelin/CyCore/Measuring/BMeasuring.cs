/*
 * Builds a measuring object from a polyline and draws it into a 2D view: the outline, arrowheads
 * at the ends of an open polyline, small squares at vertices, and labels for length, area or
 * angle. The constructor stores the measuring type, the first two points and the polyline, and
 * attaches measuring and text properties. Insert2DRep does the drawing each time the view asks for
 * it. It converts world points to view coordinates and places each label using the text size
 * measured through a Graphics taken from the view's form. Move, rotate, mirror, transform and 3D
 * drawing do nothing, and both clone methods return null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Brivelin.CyCore.Document;
using Brivelin.CyCore.Hatchures;
using Brivelin.CyCore.Text;
using Brivelin.CyCore.V2D;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyUtil;

namespace Brivelin.CyCore.Measuring
{
    /// <summary>
    /// The geometry is fixed at construction: every modification is refused, and the move, rotate,
    /// mirror and transform overrides leave the object as it is.
    /// </summary>
    public class BMeasuring : BaseObject
    {
        #region Private Fields

        /// <summary>
        /// Decides which labels Insert2DRep adds: Angle gets no length label, Polygon gets no angle
        /// label, and only a closed Polygon gets an area label.
        /// </summary>
        readonly MeasuringType bMeasuringType;
        /// <summary>
        /// p1 and p2 give the direction used to turn and offset the labels, and their midpoint
        /// places the label of a two-point measurement; p1 is assigned only when the polyline has
        /// more than one point.
        /// </summary>
        readonly Vector3 p1;
        readonly Vector3 p2;
        /// <summary>
        /// Insert2DRep reads this polyline's Closed flag and briefly clears it while it converts
        /// the outline.
        /// </summary>
        readonly Poly3 poly;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// The polyline needs at least two points, because poly[1] is read whether or not the count
        /// check passes. A null properties argument gives default measuring properties; otherwise a
        /// clone of them is attached.
        /// </summary>
        public BMeasuring(Document.Document doc, bool viewSpecific, Poly3 poly, MeasuringType measuringType, MeasuringProperties properties)
            : base(doc)
        {
            bMeasuringType = measuringType;
            if (poly.PointCount > 1)
            {
                p1 = poly[0];
            }
            p2 = poly[1];
            this.poly = poly;
            if (properties == null)
            {
                objectProps.Add(new MeasuringProperties());
            }
            else
            {
                objectProps.Add((MeasuringProperties)properties.Clone());
            }
            // Insert2DRep overwrites Text and Angle on these text properties for each label it
            // draws.
            objectProps.Add(new TextProperties(typeof(BMeasuring), 0));
            objectViewSpecific = viewSpecific;
            DrawingPriority = 20;
        }
        #endregion Public Constructors

        #region Props
        /// <summary>
        /// The as-cast yields null when the stored object is not a MeasuringProperties; Insert2DRep
        /// checks for that and draws nothing.
        /// </summary>
        public MeasuringProperties Props
        {
            get { return objectProps.GetTypedObject(typeof(MeasuringProperties)) as MeasuringProperties; }
        }
        public TextProperties TextProps
        {
            get { return objectProps.GetTypedObject(typeof(TextProperties)) as TextProperties; }
        }
        #endregion
        #region Public Properties
        public MeasuringType Type
        {
            get { return bMeasuringType; }
        }
        public Vector3 P1
        {
            get { return p1; }
        }
        public Vector3 P2
        {
            get { return p2; }
        }

        #endregion Public Properties

        #region Public Methods

        public override object Clone()
        {
            return null;
        }

        /// <summary>
        /// Refuses every kind of modification, which matches the empty Move, Rotate, Mirror and
        /// Transform overrides below.
        /// </summary>
        public override bool IsMutableBy(Modifications modification)
        {
            return false;
        }

        public override void UpdateModified(BaseObjectEventArgs eventArgs)
        {
        }

        public override void Move(Vector3 translation, bool createUndoEntry)
        {
        }

        public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
        {
        }

        public override void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry)
        {
        }

        public override void Mirror(Plane plane, bool createUndoEntry)
        {
        }

        public override void Transform(Matrix4 matrix, bool createUndoEntry)
        {
        }
        #endregion Public Methods
        #region Protected Methods

        /// <summary>
        /// Draws nothing when the view's form is hidden or no measuring properties are attached.
        /// Otherwise it inserts the open outline, the end arrow, the vertex squares, the start
        /// arrow and then the labels, in that order. The labels need a Form to create a Graphics,
        /// so a view that is not a Form gets only the geometry.
        /// </summary>
        public override void Insert2DRep(ViewMan2D viewMan)
        {
            if (!viewMan.ViewMap.ViewForm.Visible)
            {
                return;
            }
            MeasuringProperties prop = Props;
            if (prop == null)
            {
                return;
            }
            // The outline is drawn open. The closed flag is read first because it decides the
            // arrows, vertex squares and area label. The flag is restored once the outline is built.
            bool closedNormalBehavior = poly.Closed;
            poly.Closed = false;
            Poly2 poly2 = new Poly2(viewMan.WCtoViewManC(poly), Util.AxisType.Z);
            poly.Closed = closedNormalBehavior;
            viewMan.InsertPoly2(this, poly2, prop.LineProps, new HatchFillProperties(prop.FillProps),
                V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
            // One segment for each pair of consecutive points, without a closing segment, so n
            // points give n-1 segments and lines[Count - 1] is the segment into the last point.
            List<Line3> lines = new List<Line3>();
            for (int i = 0; i < poly.Points.Count - 1; i++)
            {
                lines.Add(new Line3(poly.Points[i], poly.Points[i + 1]));
            }
            Line3 lastLine = lines[lines.Count - 1];
            Vector2 Start1 = new Vector2(viewMan.WCtoViewManC(lastLine.p1));
            Vector2 End1 = new Vector2(viewMan.WCtoViewManC(lastLine.p2));
            // Arrowhead for the last segment: HP lies 0.2 view units back from End1, and HPL and
            // HPR lie 0.1 to either side of it. This makes a triangle 0.2 long and 0.2 wide with
            // its tip on the last point.
            Vector2 Delta1 = End1.SubtractNormalized(Start1);
            Vector2 PerpRev = Delta1.Inverted();
            Vector2 PerpL1 = Delta1.Perpendiculared();
            Vector2 PerpR1 = Delta1.PerpendicularedRight();
            Vector2 HP1 = End1.AddedToPoint(0.2, PerpRev);
            Vector2 HPL1 = HP1.AddedToPoint(0.1, PerpL1);
            Vector2 HPR1 = HP1.AddedToPoint(0.1, PerpR1);
            // Only an open polyline gets arrowheads; a closed one gets none at either end.
            if (!closedNormalBehavior)
            {
                Poly2 arrowLast = new Poly2();
                arrowLast.Closed = true;
                arrowLast.Points.Add(End1);
                arrowLast.Points.Add(HPL1);
                arrowLast.Points.Add(HPR1);
                viewMan.InsertPoly2(this, arrowLast, prop.LineProps, new HatchFillProperties(prop.FillProps),
                    V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
            }
            // A closed polyline gets a square at the end of every segment, including its last
            // point; an open one skips the last segment's end, where the arrow sits. Example: four
            // points give three segments, so three squares when closed and two when open.
            int l;
            if (closedNormalBehavior)
            {
                l = lines.Count;

            }
            else
                l = lines.Count - 1;
            for (int i = 0; i < l; i++)
            {
                lastLine = lines[i];
                End1 = new Vector2(viewMan.WCtoViewManC(lastLine.p2));
                Poly2 rect = new Poly2();
                // A 0.2 by 0.2 square in view units, centred on the vertex.
                rect.Points.Add(End1 + new Vector2(0.1, 0.1));
                rect.Points.Add(End1 + new Vector2(0.1, -0.1));
                rect.Points.Add(End1 + new Vector2(-0.1, -0.1));
                rect.Points.Add(End1 + new Vector2(-0.1, 0.1));
                rect.Closed = true;
                viewMan.InsertPoly2(this, rect, prop.LineProps, new HatchFillProperties(prop.FillProps),
                    V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
            }
            // Start arrow: its tip is on the first point and its base is centred 0.2 further along
            // the first segment, so it points away from the polyline.
            if (!closedNormalBehavior)
            {
                Line3 firstLine = lines[0];
                Start1 = new Vector2(viewMan.WCtoViewManC(firstLine.p1));
                End1 = new Vector2(viewMan.WCtoViewManC(firstLine.p2));
                Delta1 = End1.SubtractNormalized(Start1);

                PerpL1 = Delta1.Perpendiculared();
                PerpR1 = Delta1.PerpendicularedRight();

                HP1 = Start1.AddedToPoint(0.2, Delta1);
                HPL1 = HP1.AddedToPoint(0.1, PerpR1);
                HPR1 = HP1.AddedToPoint(0.1, PerpL1);
                Poly2 arrowFirst = new Poly2();
                arrowFirst.Closed = true;
                arrowFirst.Points.Add(Start1);
                arrowFirst.Points.Add(HPL1);
                arrowFirst.Points.Add(HPR1);
                viewMan.InsertPoly2(this, arrowFirst, prop.LineProps, new HatchFillProperties(prop.FillProps),
                    V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
            }
            // Label frame from p1 to p2: delta is the unit direction, normal is its reverse and
            // ortho is perpendicular to it; the label offsets below move along these vectors.
            Vector2 start = new Vector2(viewMan.WCtoViewManC(p1));
            Vector2 end = new Vector2(viewMan.WCtoViewManC(p2));
            Vector2 delta = end.SubtractNormalized(start);
            Vector2 normal = delta.Inverted();
            Vector2 ortho = delta.Perpendiculared();
            Vector2 mp;

            // A two-point measurement puts its label at the segment midpoint; longer polylines use
            // the centre of the polyline.
            if (poly.PointCount == 2)
            {
                mp = start.MidPoint(end);
            }
            else
            {
                mp = new Vector2(viewMan.WCtoViewManC(poly.GetCenter()));
            }
            TextProperties tProps = TextProps;
            if (tProps == null)
            {
                return;
            }
            // Length label: the 2D outline length, formatted by the unit at index 1, or with three
            // decimals and "m" when that entry is null.
            Unit unitL = Application.Settings.Unit.Units[1];
            if (unitL != null)
            {
                tProps.Text = unitL.FormatValue(poly2.Length, true);
            }
            else
                tProps.Text = string.Format("{0:F3} {1}", poly2.Length, "m");
            // Line measurements turn the text along p1 to p2. When the direction points left
            // (negative x), pi is added to the angle and reverse flips the label offsets below.
            bool reverse = false;
            if (bMeasuringType == MeasuringType.LinePoint || bMeasuringType == MeasuringType.LineRuler)
            {
                tProps.Angle = end.Subtracted(start).Angle;
                if (delta.x < 0)
                {
                    reverse = true;
                    tProps.Angle += Math.PI;
                }
            }
            Form form = viewMan.View as Form;
            if (form == null)
            {
                return;
            }
            // Used only to measure text size, and disposed in the finally block even if an insert
            // throws.
            Graphics g = form.CreateGraphics();
            try
            {
                double w = 0;
                double h = 0;
                if (bMeasuringType != MeasuringType.Angle)
                {
                    // GetTextBoxDIN fills w and h; when it returns false, neither the length nor
                    // the area label is inserted. The offsets are scaled by the view scale: half
                    // the height along normal and the full width along ortho, with the signs
                    // flipped when reverse is set. Polygon labels move along the axes instead,
                    // with x reduced by half the height and y increased by the width.
                    if (V2DText.GetTextBoxDIN(g, tProps.Font, tProps.Text, ref w, ref h, OldTextMeasure))
                    {
                        double scale = viewMan.Scale;
                        if (reverse)
                        {
                            mp = mp.AddedToPoint(scale * (-0.5 * h), normal);
                            mp = mp.AddedToPoint(scale * -(w), ortho);
                        }
                        else
                        {
                            if (bMeasuringType == MeasuringType.Polygon)
                            {
                                mp.x = mp.x - (scale * (0.5 * h));
                                mp.y = mp.y + (scale * (w));
                            }
                            else
                            {
                                mp = mp.AddedToPoint(scale * (0.5 * h), normal);
                                mp = mp.AddedToPoint(scale * (w), ortho);
                            }
                        }
                        Vector3 wp = viewMan.ViewManCtoWC(mp);

                        viewMan.InsertText(this, wp, tProps.Text, tProps.Font, w, h, tProps.Angle, tProps.Color, tProps.LineCount,
                                           V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
                        // A closed polygon also gets an area label, moved by one scaled text width
                        // in y (y minus scale * w) and formatted by the unit at index 10, or with
                        // three decimals and "m²" when that entry is null.
                        if (bMeasuringType == MeasuringType.Polygon && closedNormalBehavior)
                        {
                            mp.y = mp.y - (scale * w);
                            wp = viewMan.ViewManCtoWC(mp);
                            unitL = Application.Settings.Unit.Units[10];
                            if (unitL != null)
                            {
                                tProps.Text = unitL.FormatValue(poly2.Area, true);
                            }
                            else
                                tProps.Text = string.Format("{0:F3} {1}", poly2.Area, "m²");
                            viewMan.InsertText(this, wp, tProps.Text, tProps.Font, w, h, tProps.Angle, tProps.Color, tProps.LineCount,
                            V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
                        }

                    }
                }
                // Angle and line measurements get a second label, an angle in degrees, placed with
                // a half-height offset along normal.
                if (bMeasuringType != MeasuringType.Polygon)
                {
                    if (bMeasuringType == MeasuringType.Angle)
                    {
                        // Both arms start at poly.Points[1], the vertex that MeasuringToolAngle
                        // puts in the middle of its three-point polyline; the arm ends after
                        // Extend become the arc's end points.
                        Line3 line1 = new Line3(poly.Points[1], poly.Points[0]);
                        Line3 line2 = new Line3(poly.Points[1], poly.Points[2]);
                        line1.Extend(0, -line1.Length * 0.25);
                        line2.Extend(0, -line1.Length * 0.25);

                        mp = new Vector2((viewMan.WCtoViewManC(line1.p2)).MidPoint(viewMan.WCtoViewManC(line2.p2)));
                        // The arc radius is a quarter of the 2D distance from the vertex to the
                        // first point.
                        double radius = poly2.Points[1].GetDistanceTo(poly2.Points[0]) * 0.25;
                        Arc3 arc = new Arc3(poly.Points[1], radius, radius, viewMan is ViewManSection ? line2.p2 : line1.p2, viewMan is ViewManSection ? line1.p2 : line2.p2, viewMan.ViewPlane.Normal, Math.PI * 2);
                        viewMan.InsertArc3(this, arc, 20, prop.LineProps, HatchFillProperties.Empty,
                                            V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
                        Line2 l1 = new Line2(poly2.Points[1], poly2.Points[0]);
                        Line2 l2 = new Line2(poly2.Points[1], poly2.Points[2]);
                        // A negative difference gets 2pi added. Example: arms at 350° and 10° give
                        // 10 - 350 = -340°, which becomes 20°.
                        double angleBetween = l2.Angle - l1.Angle;
                        if (angleBetween < 0)
                        {
                            angleBetween += Math.PI * 2;
                        }
                        tProps.Text = string.Format("{0:F1} {1}", Util.RadiansToDegrees(angleBetween), "°");
                    }
                    else
                    {
                        // Line measurements show the text angle in degrees, which already includes
                        // the pi added when reverse is set.
                        mp = start.MidPoint(end);
                        tProps.Text = string.Format("{0:F1} {1}", Util.RadiansToDegrees(tProps.Angle), "°");
                    }
                    w = 0;
                    h = 0;
                    if (V2DText.GetTextBoxDIN(g, tProps.Font, tProps.Text, ref w, ref h, OldTextMeasure))
                    {
                        double scale = viewMan.Scale;

                        // Only the half-height shift along normal is applied here; unlike the
                        // length label, there is no shift by the width.
                        if (reverse)
                        {
                            mp = mp.AddedToPoint(scale * (-0.5 * h), normal);
                        }
                        else
                        {
                            mp = mp.AddedToPoint(scale * (0.5 * h), normal);
                        }
                        Vector3 wp = viewMan.ViewManCtoWC(mp);

                        viewMan.InsertText(this, wp, tProps.Text, tProps.Font, w, h, tProps.Angle, tProps.Color, tProps.LineCount,
                                           V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
                    }
                }
            }
            finally
            {
                g.Dispose();
            }
        }

        /// <summary>
        /// Measurings are drawn only in 2D views; nothing is inserted in 3D.
        /// </summary>
        public override void Insert3DRep(ViewMan3D viewMan)
        {
        }
        public override object CloneUndo()
        {
            return null;
        }
        #endregion Protected Methods
    }
}
