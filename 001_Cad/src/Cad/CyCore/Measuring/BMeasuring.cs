using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Cad.CyCore.Hatchures;
using Cad.CyCore.Text;
using Cad.CyCore.V2D;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;

namespace Cad.CyCore.Measuring
{
    /// <summary>
    /// BaseObject for measuring.
    /// </summary>
    public class BMeasuring : BaseObject
    {
        /// <summary>
        /// Measuring type.
        /// </summary>
        private readonly MeasuringType type;

        /// <summary>
        /// Point one of measuring.
        /// </summary>
        private readonly Vector3 p1;

        /// <summary>
        /// Point two of measuring.
        /// </summary>
        private readonly Vector3 p2;

        /// <summary>
        /// Poly that holds maesuring polygon.
        /// </summary>
        [NotUndoable]
        private readonly Poly3 poly;

        /// <summary>
        /// Initializes a new instance of the <see cref="BMeasuring"/> class for length, angle measure.
        /// </summary>
        /// <param name="doc">The document.</param>
        /// <param name="viewSpecific">if set to <see langword="true"/> [view specific].</param>
        /// <param name="poly">Polygone containing the measuring.</param>
        /// <param name="measuringType">BMeasuring type.</param>
        /// <param name="properties">The properties.</param>
        public BMeasuring(Document doc, bool viewSpecific, Poly3 poly, MeasuringType measuringType, MeasuringProperties properties)
            : base(doc)
        {
            type = measuringType;
            // A polygon with fewer than two points leaves p1 null. poly[1] below still needs at
            // least two points.
            if (poly.PointCount > 1)
                p1 = poly[0];

            p2 = poly[1];
            // The polygon is kept by reference, so changes the caller makes to it afterwards show
            // up in later redraws.
            this.poly = poly;
            if (properties == null)
                objectProps.Add(new MeasuringProperties());
            else
                objectProps.Add((MeasuringProperties)properties.Clone());

            objectProps.Add(new TextProperties(typeof(BMeasuring), 0));

            objectViewSpecific = viewSpecific;
            DrawingPriority = 20;
        }

        /// <summary>
        /// Clones the object.
        /// </summary>
        /// <returns>The new object.</returns>
        public override object Clone()
        {
            // Measurings cannot be cloned or undone. They are only temporary view annotations.
            return null;
        }

        /// <summary>
        /// Checks whether this <see cref="object"/> is mutable, i.e. it may be changed by the given modification.
        /// </summary>
        /// <param name="modification">The modification.</param>
        /// <returns><see langword="true"/> if the object may be changed, otherwise <see langword="false"/>.</returns>
        public override bool IsMutableBy(Modifications modification)
        {
            // Measurings are never changed by edit operations, which is why the transform
            // overrides below are empty.
            return false;
        }

        /// <summary>
        /// Updates the object after it was modified.
        /// </summary>
        /// <param name="eventArgs">Event arguments.</param>
        public override void UpdateModified(BaseObjectEventArgs eventArgs)
        {
        }

        /// <summary>
        /// Moves the object in xy-direction.
        /// </summary>
        /// <param name="translation">The translation as vector.</param>
        /// <param name="createUndoEntry">Specifies whether an undo entry is to be created.</param>
        public override void Move(Vector3 translation, bool createUndoEntry)
        {
        }

        /// <summary>
        /// Rotates the object around the given center / rotation vector for the given angle (in radians).
        /// </summary>
        /// <param name="center">Center of the rotation.</param>
        /// <param name="axis">The rotation axis.</param>
        /// <param name="angle">The angle in radians.</param>
        /// <param name="createUndoEntry">Specifies whether an undo entry is to be created.</param>
        public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
        {
        }

        /// <summary>
        /// Mirrors the object at the given axis or plane.
        /// </summary>
        /// <param name="center">The center of the axis or plane.</param>
        /// <param name="axis">The axis vector for mirroring (or the plane's normal).</param>
        /// <param name="createUndoEntry">Specifies whether an undo entry is to be created.</param>
        public override void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry)
        {
        }

        /// <summary>
        /// Mirrors the object at the given plane.
        /// </summary>
        /// <param name="plane">The mirroring plane.</param>
        /// <param name="createUndoEntry">Specifies whether an undo entry is to be created.</param>
        public override void Mirror(Plane plane, bool createUndoEntry)
        {
        }

        /// <summary>
        /// Transform the object.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <param name="createUndoEntry">Specifies whether an undo entry is to be created.</param>
        public override void Transform(Matrix4 matrix, bool createUndoEntry)
        {
        }

        /// <summary>
        /// Inserts a 2D representation of the object.
        /// </summary>
        /// <param name="viewMan">The 2D viewer to insert this object's 2D representation.</param>
        public override void Insert2DRep(ViewMan2D viewMan)
        {
            // Hidden view forms are skipped, because text measuring below needs a Graphics from a
            // visible form.
            if (!viewMan.ViewMap.ViewForm.Visible)
                return;

            var props = Props;
            if (props == null)
                return;

            bool wasClosed = poly.Closed;
            // The outline is inserted open; closure is held in wasClosed and used below.
            poly.Closed = false;
            var poly2 = new Poly2(viewMan.WCtoViewManC(poly), CyMath.Util.AxisType.XY);
            poly.Closed = wasClosed;

            viewMan.InsertPoly2(this, poly2, props.LineProps, new HatchFillProperties(props.FillProps), V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);

            var lines3DNew = new List<Line3>();
            for (int i = 0; i < poly.Points.Count - 1; i++)
            {
                lines3DNew.Add(new Line3(poly.Points[i], poly.Points[i + 1]));
            }

            // This assumes at least two points, otherwise the list is empty.
            var line = lines3DNew[lines3DNew.Count - 1];
            var startLcs = new Vector2(viewMan.WCtoViewManC(line.p1));
            var endLcs = new Vector2(viewMan.WCtoViewManC(line.p2));
            var unit = endLcs.SubtractNormalized(startLcs);
            var unitNeg = unit.Inverted();
            var perp = unit.Perpendiculared();
            var perpNeg = unit.PerpendicularedRight();
            // Arrowheads and point markers have fixed sizes in view-manager units (0.2 long and
            // 0.1 wide), so unlike the cursor preview they scale with zoom.
            var basePoint = endLcs.AddedToPoint(0.2, unitNeg);
            var pr3 = basePoint.AddedToPoint(0.1, perp);
            var pr4 = basePoint.AddedToPoint(0.1, perpNeg);

            // Draw a polygon for the last point pr1
            if (!wasClosed)
            {
                var hatch = new Poly2();
                hatch.Closed = true;
                hatch.Points.Add(endLcs);
                hatch.Points.Add(pr3);
                hatch.Points.Add(pr4);
                viewMan.InsertPoly2(this, hatch, props.LineProps, new HatchFillProperties(props.FillProps), V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
            }

            // Draw circles for all the existing points
            var segmentCount = !wasClosed ? lines3DNew.Count - 1 : lines3DNew.Count;
            for (var i = 0; i < segmentCount; ++i)
            {
                line = lines3DNew[i];
                endLcs = new Vector2(viewMan.WCtoViewManC(line.p2));
                var circles = new Poly2();
                circles.Points.Add(endLcs + new Vector2(0.1, 0.1));
                circles.Points.Add(endLcs + new Vector2(0.1, -0.1));
                circles.Points.Add(endLcs + new Vector2(-0.1, -0.1));
                circles.Points.Add(endLcs + new Vector2(-0.1, 0.1));
                circles.Closed = true;
                viewMan.InsertPoly2(this, circles, props.LineProps, new HatchFillProperties(props.FillProps), V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
            }

            if (!wasClosed)
            {
                line = lines3DNew[0];
                startLcs = new Vector2(viewMan.WCtoViewManC(line.p1));
                endLcs = new Vector2(viewMan.WCtoViewManC(line.p2));
                unit = endLcs.SubtractNormalized(startLcs);
                perp = unit.Perpendiculared();
                perpNeg = unit.PerpendicularedRight();
                // The start arrow points from the first point back along the first segment.
                basePoint = startLcs.AddedToPoint(0.2, unit);
                pr3 = basePoint.AddedToPoint(0.1, perpNeg);
                pr4 = basePoint.AddedToPoint(0.1, perp);
                var hatch = new Poly2();
                hatch.Closed = true;
                hatch.Points.Add(startLcs);
                hatch.Points.Add(pr3);
                hatch.Points.Add(pr4);
                viewMan.InsertPoly2(this, hatch, props.LineProps, new HatchFillProperties(props.FillProps), V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
            }

            var pcm1 = new Vector2(viewMan.WCtoViewManC(p1));
            var pcm2 = new Vector2(viewMan.WCtoViewManC(p2));
            var lcsEnd = pcm2.SubtractNormalized(pcm1);
            var lcsEndNeg = lcsEnd.Inverted();
            var lcsEndPerp = lcsEnd.Perpendiculared();
            Vector2 textCenter;

            if (poly.PointCount == 2)
            {
                textCenter = pcm1.MidPoint(pcm2);
            }
            else
            {
                // Paths with more than two points place the label at the polygon center; a single
                // segment uses its midpoint.
                textCenter = new Vector2(viewMan.WCtoViewManC(poly.GetCenter()));
            }

            // insert text
            var textProps = TextProps;
            if (textProps == null)
                return;

            var unitDist = Application.Settings.Unit.Units[(int)PhysicalMagnitude.Length];

            if (unitDist != null)
            {
                textProps.Text = unitDist.FormatValue(poly2.Length, true);
            }
            else
            {
                textProps.Text = string.Format("{0:F3} {1}", poly2.Length, "m");
            }

            var mirrored = false;
            // Only line-type measurings rotate the text to the segment direction, flipped by π
            // when the segment points leftward so it stays readable.
            if (type == MeasuringType.LinePoint || type == 0)
            {
                textProps.Angle = pcm2.Subtracted(pcm1).Angle;
                if (lcsEnd.x < 0.0)
                {
                    mirrored = true;
                    textProps.Angle += Math.PI;
                }
            }

            var form = viewMan.View as Form;
            if (form == null)
                return;

            var graph = form.CreateGraphics();
            try
            {
                // insert Text
                double width = 0.0, height = 0.0;

                // Angle measurings skip the length label; they get only the degree label below.
                if ((type != MeasuringType.Angle) && V2DText.GetTextBoxDIN(graph, textProps.Font, textProps.Text, ref width, ref height, OldTextMeasure))
                {
                    var scale = viewMan.Scale;
                    if (mirrored)
                    {
                        // The offset of half the text height along the segment and one text width
                        // across it is scaled by the view scale, so it stays a fixed distance on
                        // screen.
                        textCenter = textCenter.AddedToPoint(scale * (-0.5 * height), lcsEndNeg);

                        textCenter = textCenter.AddedToPoint(scale * -width, lcsEndPerp);
                    }
                    else if (type == MeasuringType.Polygon)
                    {
                        textCenter.x -= scale * (0.5 * height);
                        textCenter.y += scale * width;
                    }
                    else
                    {
                        textCenter = textCenter.AddedToPoint(scale * (0.5 * height), lcsEndNeg);
                        textCenter = textCenter.AddedToPoint(scale * width, lcsEndPerp);
                    }

                    var wc = viewMan.ViewManCtoWC(textCenter);

                    viewMan.InsertText(this, wc, textProps.Text, textProps.Font, width, height, textProps.Angle, textProps.Color, textProps.LineCount, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);

                    // inserts the area of the polygon
                    if ((type == MeasuringType.Polygon) && wasClosed)
                    {
                        // The area label sits one text width below the length label.
                        textCenter.y -= scale * width;
                        wc = viewMan.ViewManCtoWC(textCenter);

                        unitDist = Application.Settings.Unit.Units[(int)PhysicalMagnitude.Area];

                        if (unitDist != null)
                            textProps.Text = unitDist.FormatValue(poly2.Area, true);
                        else
                            textProps.Text = string.Format("{0:F3} {1}", poly2.Area, "m²");

                        viewMan.InsertText(this, wc, textProps.Text, textProps.Font, width, height, textProps.Angle, textProps.Color, textProps.LineCount, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
                    }
                }

                if (type != MeasuringType.Polygon)
                {
                    if (type == MeasuringType.Angle)
                    {
                        line = new Line3(poly.Points[1], poly.Points[0]);
                        var line1 = new Line3(poly.Points[1], poly.Points[2]);
                        // Both legs are shortened to 75% of the first leg's length. Their ends
                        // then bound the arc and place the angle label.
                        line.Extend(0.0, -line.Length * 0.25);
                        line1.Extend(0.0, -line.Length * 0.25);
                        textCenter = new Vector2(viewMan.WCtoViewManC(line.p2).MidPoint(viewMan.WCtoViewManC(line1.p2)));
                        double r = (poly2.Points[1].GetDistanceTo(poly2.Points[0])) * 0.25;
                        var arc1 = new Arc3(
                            poly.Points[1],
                            r,
                            r,
                            viewMan is ViewManSection ? line1.p2 : line.p2,
                            viewMan is ViewManSection ? line.p2 : line1.p2,
                            viewMan.ViewPlane.Normal,
                            2.0 * Math.PI);
                        viewMan.InsertArc3(this, arc1, 20, props.LineProps, HatchFillProperties.Empty, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);

                        var l1 = new Line2(poly2.Points[1], poly2.Points[0]);
                        var l2 = new Line2(poly2.Points[1], poly2.Points[2]);
                        var angle = l2.Angle - l1.Angle;

                        // The angle is normalized to [0, 2π). Example: leg angles 0.5 and 0.2 give
                        // -0.3, which becomes about 5.98 rad, or 343.0°.
                        if (angle < 0.0)
                            angle += 2.0 * Math.PI;

                        textProps.Text = string.Format("{0:F1} {1}", CyMath.Util.RadiansToDegrees(angle), "°");
                    }
                    else
                    {
                        textCenter = pcm1.MidPoint(pcm2);
                        // A non-angle label here shows the direction of the segment in degrees.
                        textProps.Text = string.Format("{0:F1} {1}", CyMath.Util.RadiansToDegrees(textProps.Angle), "°");
                    }

                    width = 0.0;
                    height = 0.0;

                    if (V2DText.GetTextBoxDIN(graph, textProps.Font, textProps.Text, ref width, ref height, OldTextMeasure))
                    {
                        var scale = viewMan.Scale;
                        if (mirrored)
                        {
                            textCenter = textCenter.AddedToPoint(scale * (-0.5 * height), lcsEndNeg);
                        }
                        else
                        {
                            textCenter = textCenter.AddedToPoint(scale * (0.5 * height), lcsEndNeg);
                        }

                        var wc = viewMan.ViewManCtoWC(textCenter);

                        viewMan.InsertText(this, wc, textProps.Text, textProps.Font, width, height, textProps.Angle, textProps.Color, textProps.LineCount, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
                    }
                }
            }
            finally
            {
                // The Graphics from CreateGraphics is always disposed, even when inserting the
                // text throws.
                graph.Dispose();
            }
        }

        /// <summary>
        /// Inserts a 3D representation of the object.
        /// </summary>
        /// <param name="viewMan">The 3D viewer to insert this object's 3D representation.</param>
        public override void Insert3DRep(ViewMan3D viewMan)
        {
        }

        /// <summary>
        /// Clones the object to use for undo/redo.
        /// </summary>
        /// <returns>The clone.</returns>
        public override object CloneUndo()
        {
            return null;
        }

        #region Properties

        /// <summary>
        /// Gets the measuring properties.
        /// </summary>
        /// <value>The measuring properties.</value>
        public MeasuringProperties Props
        {
            get { return objectProps.GetTypedObject(typeof(MeasuringProperties)) as MeasuringProperties; }
        }

        /// <summary>
        /// Gets the text properties.
        /// </summary>
        /// <value>The text properties.</value>
        public TextProperties TextProps
        {
            get { return objectProps.GetTypedObject(typeof(TextProperties)) as TextProperties; }
        }

        /// <summary>
        /// Gets the type of measuring.
        /// </summary>
        /// <value>The type of measuring.</value>
        public MeasuringType Type
        {
            get { return type; }
        }

        /// <summary>
        /// Gets the first point of measuring.
        /// </summary>
        /// <value>The first point of measuring.</value>
        public Vector3 P1
        {
            get { return p1; }
        }

        /// <summary>
        /// Gets the second point of measuring.
        /// </summary>
        /// <value>The second point of measuring.</value>
        public Vector3 P2
        {
            get { return p2; }
        }

        #endregion
    }
}
