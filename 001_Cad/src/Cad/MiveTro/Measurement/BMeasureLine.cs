/*
 * Holds one segment of a parent BMeasure: two world points, an optional height, a text angle and a
 * label width. Its formatting comes from the parent's MeasureProperties. BuildLabels creates the
 * child text labels for the segment. Insert2DRep pushes both points sideways by the parent's
 * Distance in view coordinates, then draws the dimension line, the guide lines and the end symbols
 * into a 2D view. Drawing also stores autoTextPosition and textAngle, and the IChildTextProvider
 * methods read them back, so label placement follows the last draw. After deserialization only
 * parentGuid is known, and the parent is found again in OnReconstructReferences or lazily in
 * Insert2DRep.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Cad.CyCore;
using static Cad.CyCore.Document;
using Cad.CyCore.Hatchures;
using Cad.CyCore.Text;
using Cad.MiveTro.V2D;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyUtil.Attributes;
using Cad.CyCore.Measurement;
using Cad.CyCore.V2D;


namespace Cad.MiveTro.Measurement
{
    /// <summary>
    /// A serializable child object of a BMeasure that supplies two label texts: index 0 is the
    /// measured length and index 1 is the height.
    /// </summary>
    [Serializable]
    [ClassVersion(4)]
    public class BMeasureLine : BaseObject, IChildObject, IChildTextProvider
    {
        /// <summary>
        /// Upper bound, in radians, used by GetMeasureTextAngle; a direction angle above it is
        /// shifted down by π. The two bounds are exactly π apart, so one shift moves an angle that
        /// lies just outside the window back inside it.
        /// </summary>
        private const double MaxTextAngle = 2.0943951023931957;
        /// <summary>
        /// Lower bound, in radians; a direction angle below it is shifted up by π in
        /// GetMeasureTextAngle.
        /// </summary>
        private const double MinTextAngle = -1.0471975511965979;
        /// <summary>
        /// Marker value held by textAngle until Insert2DRep stores an angle computed from the drawn
        /// direction; GetAutoAngle compares against it to choose between the stored angle and the
        /// parent's configured angle.
        /// </summary>
        private const double AutomaticAngle = -4711d;
        /// <summary>
        /// Version number the main constructor writes into ObjectVersion; the deserialization
        /// constructor reads labelWidth only when the stored version is at least this value.
        /// </summary>
        private const int ChloLabelWidthMemberAdded = 4;

        /// <summary>
        /// Null after deserialization until OnReconstructReferences or Insert2DRep resolves it from
        /// parentGuid; most drawing and label methods return early while it is null.
        /// </summary>
        private BMeasure parent;
        /// <summary>
        /// Kept so the parent can be looked up again by guid after loading or copying.
        /// </summary>
        private Guid parentGuid;
        private readonly Vector3 point1;
        private readonly Vector3 point2;
        /// <summary>
        /// Midpoint of the offset segment from the last Insert2DRep; null until then, in which case
        /// GetAutoPosition falls back to the midpoint of the unoffset points.
        /// </summary>
        private Vector3 autoTextPosition;
        /// <summary>
        /// Width of the upper label, measured in BuildLabels; InsertMeasureLines cuts a gap of this
        /// width out of the dimension line in Middle text mode.
        /// </summary>
        private double labelWidth;
        /// <summary>
        /// When positive, BuildLabels creates a second label, and GetAutoText index 1 formats this
        /// value.
        /// </summary>
        private double height;
        private double textAngle = AutomaticAngle;


        //============
        // Constructor
        //============

        #region constructor...

        public BMeasureLine(BMeasure measure, IView view, Vector3 pt1, Vector3 pt2, double height, MeasureProperties properties) : base(measure.Document)
        {
            // Marks new objects with the current version, so that GetObjectData output is read
            // back with height and labelWidth.
            ObjectVersion = ChloLabelWidthMemberAdded;
            //
            this.parent = measure;
            this.point1 = pt1;
            this.point2 = pt2;
            this.height = height;
            //
            MeasureProperties measureProps = (MeasureProperties)properties.Clone();
            objectProps.Add(measureProps);									// level 0
            // Text angle
            if (measureProps.TextProps.Angle < 0.0)
                measureProps.TextProps.Angle = Math.PI + measureProps.TextProps.Angle;
            // The negative case above has already been shifted by π; angles now in (π/2, π] get
            // another π. Example: −0.5 becomes 2.64, then 5.78, which GetAutoAngle later folds
            // back to 5.78 − 2π ≈ −0.50.
            if (measureProps.TextProps.Angle > Math.PI / 2 && measureProps.TextProps.Angle <= Math.PI)
                measureProps.TextProps.Angle += Math.PI;
            // Insert2DRep compares the parent's view-specific flag with the view's preference, so
            // the line follows the parent's setting.
            objectViewSpecific = this.parent.IsViewSpecific;
            // Labels
            BuildLabels(view);
            drawingPriority = 12;
        }

        /// <summary>
        /// The copy shares the parent instead of cloning it. textAngle and autoTextPosition are not
        /// copied, so they start at AutomaticAngle and null until the copy is drawn.
        /// </summary>
        public BMeasureLine(BMeasureLine source) : base(source)
        {
            // Parent does not need cloning!
            this.parent = source.parent;
            // Takes the guid from the live parent when there is one, otherwise from the stored
            // guid, so a copy of an unresolved line can still find its parent.
            this.parentGuid = source.parent != null ? source.parent.ObjectGuid : source.parentGuid;
            // Properties
            this.point1 = (Vector3)source.point1.Clone();
            this.point2 = (Vector3)source.point2.Clone();
            this.height = source.height;
            this.labelWidth = source.labelWidth;
            drawingPriority = 12;
        }

        // Deserialization constructor
        protected BMeasureLine(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Fields appear in the stream by version: height from version 3 and labelWidth from
            // version ChloLabelWidthMemberAdded on; for older streams they stay 0. If a read
            // throws, the values read before it are kept and the rest stay at their defaults.
            try
            {
                // Only the guid is restored here; the parent object is looked up later in
                // OnReconstructReferences.
                this.parent = null;
                this.parentGuid = (Guid)info.GetValue("ParentGuid", typeof(Guid));
                this.point1 = (Vector3)info.GetValue("P1", typeof(Vector3));
                this.point2 = (Vector3)info.GetValue("P2", typeof(Vector3));
                if (ObjectVersion >= 3)
                    this.height = info.GetDouble("height");
                if (ObjectVersion >= ChloLabelWidthMemberAdded)
                    this.labelWidth = info.GetDouble("labelWidth");
            }
            catch { }
        }

        #endregion

        #region override...

        /// <summary>
        /// Gives the copy a new guid so it is a separate document object; CloneUndo, in contrast,
        /// uses the copy constructor without assigning a new guid.
        /// </summary>
        public override object Clone()
        {
            BMeasureLine newObj = new BMeasureLine(this);
            newObj.objectGuid = Guid.NewGuid();
            return newObj;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Writes Guid.Empty when no live parent is attached, even if parentGuid is set;
            // OnReconstructReferences then loads the line with no parent.
            if (this.parent == null)
                info.AddValue("ParentGuid", Guid.Empty);
            else
                info.AddValue("ParentGuid", this.parent.ObjectGuid);
            info.AddValue("P1", this.point1);
            info.AddValue("P2", this.point2);
            info.AddValue("height", this.height);
            info.AddValue("labelWidth", this.labelWidth);
        }

        #endregion


        //============
        // Properties
        //============
        public IBaseObject Parent
        {
            get { return this.parent; }
        }

        #region override...

        /// <summary>
        /// The index is ignored: both labels share the same anchor, either the stored offset
        /// midpoint or the midpoint of the raw points.
        /// </summary>
        public Vector3 GetAutoPosition(int childTextIndex)
        {
            if (this.autoTextPosition != null)
                return autoTextPosition;
            return point1.MidPoint(point2);
        }

        /// <summary>
        /// Index 0 formats the length of the vector returned by BMeasure.GetPairLineDisplayInUnit
        /// for the two points, and index 1 formats the height. Any other index formats 0.
        /// Formatting uses OwnProps rather than the parent's Props.
        /// </summary>
        public string GetAutoText(int childTextIndex)
        {
            double value = 0;

            switch (childTextIndex)
            {
                case 0:
                    {
                        Vector3 measureSI = BMeasure.GetPairLineDisplayInUnit(this, point1, point2);		// measure info
                        value = measureSI.Length;
                    }
                    break;

                case 1:
                    value = height;
                    break;
            }

            return OwnProps.GetFormatedText(value, childTextIndex);
        }


        /// <summary>
        /// A stored direction angle from Insert2DRep takes precedence. Otherwise the parent's text
        /// angle is folded into (−π/2, π/2]: values in [3π/2, 2π] lose 2π, values at or below −π/2
        /// gain π, and values above π/2 lose π. Example: 2.0 becomes 2.0 − π ≈ −1.14. With no
        /// parent the result is 0.
        /// </summary>
        public double GetAutoAngle(int childTextIndex)
        {
            if (textAngle != AutomaticAngle)
                return textAngle;

            double angle = 0.0;

            if (parent != null)
            {
                angle = this.Props.TextProps.Angle;
                if (angle >= 3.0 * Math.PI / 2.0 && angle <= 2.0 * Math.PI)
                    angle -= 2.0 * Math.PI;
                else if (angle < -Math.PI / 2.0 || Util.NearEqual(angle, -Math.PI / 2.0))
                    angle += Math.PI;
                else if (angle > Math.PI / 2.0)
                    angle -= Math.PI;
            }

            return angle;
        }

        public HAlignment GetAutoHAlign(int childTextIndex)
        {
            return HAlignment.Middle;
        }

        /// <summary>
        /// Upper label (0): Top by default, Bottom for Middle text and Middle for Bottom text.
        /// Lower label (1): Middle, or Bottom for Bottom text. Without properties the result is
        /// Top.
        /// </summary>
        public VAlignment GetAutoVAlign(int childTextIndex)
        {
            VAlignment vAlign = VAlignment.Top;
            MeasureProperties props = Props;
            if (props != null)
            {
                switch (childTextIndex)
                {
                    case 0:										// upper text
                        if (props.TextBehavior == TextBehavior.Middle) vAlign = VAlignment.Bottom;
                        if (props.TextBehavior == TextBehavior.Bottom) vAlign = VAlignment.Middle;
                        break;
                    case 1:										// lower text
                        vAlign = VAlignment.Middle;
                        if (props.TextBehavior == TextBehavior.Bottom) vAlign = VAlignment.Bottom;
                        break;
                }
            }
            return vAlign;
        }

        #endregion


        //==========
        // Services
        //==========

        #region behables...

        public void SetParent(BMeasure measure)
        {
            // A null argument leaves the current parent and guid unchanged.
            if (measure == null)
                return;

            this.parent = measure;
            this.parentGuid = parent.ObjectGuid;
        }

        public void Disconnect()
        {
            this.RemoveReferenceTo(this.parent, true);
        }

        #endregion

        #region more...

        /// <summary>
        /// Places labels using the same offset as Insert2DRep: it turns the view direction left or
        /// right according to OnLeftSide and moves both points by parent.Distance. It returns
        /// without creating labels, and without changing labelWidth, when there is no parent, no
        /// properties or no 2D view manager.
        /// </summary>
        public void BuildLabels(IView view)
        {
            // Reads MeasureProperties and creates labels with the given settings

            if (parent == null) return;
            MeasureProperties props = Props;
            if (props == null) return;

            ViewMan2D viewMan = view.ViewMap.ViewMan as ViewMan2D;
            if (viewMan == null) return;

            // Calculate text position
            Vector2 viewManP1 = new Vector2(viewMan.WCtoViewManC(point1));
            Vector2 viewManP2 = new Vector2(viewMan.WCtoViewManC(point2));
            // A normalized direction in view coordinates, turned into the side normal on the next
            // line.
            Vector2 dir = viewManP2.SubtractNormalized(viewManP1);
            if (parent.OnLeftSide) dir.Perpendicular(); else dir.PerpendicularRight();
            viewManP1 = viewManP1.AddedToPoint(parent.Distance, dir);
            viewManP2 = viewManP2.AddedToPoint(parent.Distance, dir);
            Vector3 measureTextPos1 = viewMan.ViewManCtoWC(viewManP1);		// World KS
            Vector3 measureTextPos2 = viewMan.ViewManCtoWC(viewManP2);
            // Upper text
            Vector3 measureTextPosUpper = measureTextPos1.MidPoint(measureTextPos2);
            BMeasureText upperLabel = new BMeasureText(this.Document, this, view, props.TextProps, 0);	// 0 : distance
            // Labels are registered only in the parent's ParentMeasure; without one the label
            // object is still created and used for measuring its width.
            if (parent?.ParentMeasure != null)
                parent?.ParentMeasure.ChildTexts.Add(upperLabel);

            // Determine maximum label width
            if (props.TextProps.TextData.Scaled)
                this.labelWidth = upperLabel.RectWidth;
            else
                this.labelWidth = viewMan.Scale * upperLabel.RectWidth;

            // A zero or negative height creates no lower label.
            if (this.height > 0.0)
            {
                // Lower text
                BMeasureText lowerLabel = new BMeasureText(this.Document, this, view, props.TextProps, 1);		// 1 : height
                // If upper text position is not automatic, the lower text position is aligned.
                if (props.TextBehavior == TextBehavior.Middle)
                {
                    // For Middle text, the lower label moves from the midpoint by scale × its
                    // RectHeight along the right-hand normal of the left-to-right direction.
                    // Example: scale 2 and RectHeight 3 give a shift of 6 view units.
                    Vector2 viewManUpper = new Vector2(viewMan.WCtoViewManC(measureTextPosUpper));
                    Vector2 viewManLeft = new Vector2(viewMan.WCtoViewManC(measureTextPos1));
                    Vector2 viewManRight = new Vector2(viewMan.WCtoViewManC(measureTextPos2));
                    Vector2 viewManDir = viewManRight.SubtractNormalized(viewManLeft).PerpendicularedRight();
                    measureTextPosUpper = viewMan.ViewManCtoWC(viewManUpper.AddedToPoint3(viewMan.Scale * lowerLabel.RectHeight, viewManDir));
                }
                // The transformation is reset before the move, so the lower label ends up exactly
                // at measureTextPosUpper whatever transform it had before.
                lowerLabel.Transformation.Reset();
                lowerLabel.Transformation.MoveTo(measureTextPosUpper);
                if (parent?.ParentMeasure != null)
                    parent?.ParentMeasure.ChildTexts.Add(lowerLabel);
            }
        }

        /// <summary>
        /// Draws the dimension line between the already offset world points, registering the
        /// geometry under parentObject. Section views get the NoClip variants.
        /// </summary>
        private void InsertMeasureLines(ViewMan2D viewMan, Vector3 worldP1, Vector3 worldP2, BaseObject parentObject)
        {
            // Inserts the measure lines in the 2D rep.

            if (viewMan == null || this.parent == null) return;
            if (worldP1 == null || worldP2 == null) return;

            MeasureProperties props = Props;				// Measure properties
            if (props == null) return;

            // A non-null value selects the NoClip insert calls throughout this method.
            ViewManSection viewManSection = viewMan as ViewManSection;					// find out whether it is drawing


            // Calculate centerline offset from measure and centerline distance
            Vector3 p1 = new Vector3(worldP1);
            Vector3 p2 = new Vector3(worldP2);
            // The unit world direction from p1 to p2, used only to lengthen the ends.
            Vector3 diff = p2 - p1;											// vector from p1 to p2
            diff.Normalize();
            // Get ViewMan positions
            Vector2 viewManP1 = new Vector2(viewMan.WCtoViewManC(worldP1));			// position in view map coordinates
            Vector2 viewManP2 = new Vector2(viewMan.WCtoViewManC(worldP2));
            Vector2 dir = viewManP2.SubtractNormalized(viewManP1);
            // Midpoint in view coordinates, the centre of the label gap.
            Vector2 viewManMidPoint = viewManP1.MidPoint(viewManP2);


            // The lines itself
            if (props.UseExtensionLength)
            {
                // Only the first line of the parent extends backwards at p1 and only the last
                // extends forwards at p2; a parent with a single line extends both ends. Example:
                // ExtensionLength 5 moves p1 back 5 world units along the line.
                if (parent.Lines.IndexOf(this) == 0)
                    p1 = p1 + props.ExtensionLength * diff.Inverted();
                if (parent.Lines.IndexOf(this) == parent.Lines.Count - 1)
                    p2 = p2 + props.ExtensionLength * diff;
            }

            // Clip measure label
            if (props.TextBehavior == TextBehavior.Middle)
            {
                // The gap is centred on the midpoint and reaches 0.5 × labelWidth + 0.1 to each
                // side in view units. Example: labelWidth 10 leaves a 10.2-unit gap, with the line
                // drawn as p1→worldMid1 and worldMid2→p2.
                Vector3 worldMid1 = viewMan.ViewManCtoWC(viewManMidPoint.AddedToPoint3((0.5 * labelWidth + 0.1), dir.Inverted()));		// 0.1 for exact snapping
                Vector3 worldMid2 = viewMan.ViewManCtoWC(viewManMidPoint.AddedToPoint3((0.5 * labelWidth + 0.1), dir));				// 0.1 for exact snapping


                if (parent.LinesBounded)
                {
                    // Is bounded lines
                    if (viewManSection != null)
                    {
                        viewManSection.InsertLineSegmentNoClip(parentObject, p1, worldMid1, props.LineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                        viewManSection.InsertLineSegmentNoClip(parentObject, worldMid2, p2, props.LineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                    }
                    else
                    {
                        viewMan.InsertLineSegment(parentObject, p1, worldMid1, props.LineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                        viewMan.InsertLineSegment(parentObject, worldMid2, p2, props.LineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                    }
                }
                else
                {
                    // Is unbounded lines
                    if (viewManSection != null)
                    {
                        viewManSection.InsertLineSegmentNoClip(parentObject, p1, worldMid1, props.LineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                        viewManSection.InsertLineSegmentNoClip(parentObject, worldMid2, p2, props.LineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                    }
                    else
                    {
                        viewMan.InsertLineSegment(parentObject, p1, worldMid1, props.LineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                        viewMan.InsertLineSegment(parentObject, worldMid2, p2, props.LineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                    }
                }
            }
            else
            {
                // The full lines
                if (parent.LinesBounded)
                {
                    // Is bounded lines
                    if (viewManSection != null)
                    {
                        viewManSection.InsertLineSegmentNoClip(parentObject, p1, p2, props.LineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                    }
                    else
                    {
                        viewMan.InsertLineSegment(parentObject, p1, p2, props.LineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                    }
                }
                else
                {
                    // is unbounded lines
                    if (viewManSection != null)
                    {
                        viewManSection.InsertLineSegmentNoClip(parentObject, p1, p2, props.LineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                    }
                    else
                    {
                        viewMan.InsertLineSegment(parentObject, p1, p2, props.LineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                    }
                }
            }
        }

        /// <summary>
        /// Draws one guide segment at each end, perpendicular to the line. Each segment starts
        /// guideOffset along s1s2Perpendicular and ends guideLength along s1s2PerpendicularRight,
        /// in view coordinates.
        /// </summary>
        private void InsertGuideLines(ViewMan2D viewMan, Vector3 v1, Vector3 v2, BaseObject parentObject)
        {
            // Inserts guide lines in the given 2D rep.

            if (viewMan == null || this.parent == null) return;
            if (v1 == null || v2 == null) return;

            MeasureProperties props = Props;								// measure properties
            if (props == null) return;

            ViewManSection viewManSection = viewMan as ViewManSection;


            // View specific parameters
            Vector2 s1 = new Vector2(viewMan.WCtoViewManC(v1));
            Vector2 s2 = new Vector2(viewMan.WCtoViewManC(v2));
            Vector2 s1s2 = s2.SubtractNormalized(s1);
            Vector2 s1s2Perpendicular = s1s2.Perpendiculared();
            Vector2 s1s2PerpendicularRight = s1s2.PerpendicularedRight();

            // By default both halves are 0.5 × GuideLength, giving a segment of length GuideLength
            // centred on the end point. Example: GuideLength 4 reaches 2 units to each side.
            double guideLength = 0.5 * props.GuideLength;
            double guideOffset = 0.5 * props.GuideLength;
            if (props.UseGuideOffset)
            {
                // With a guide offset, the start is pushed out by the world distance from v1 back
                // to point1 minus GuideOffset, clamped at 0. Example: distance 10 and GuideOffset
                // 2 give 8, so the guide runs from 8 units on one side to 2 units on the other.
                guideOffset = Util.Max(0.0, v1.GetDistanceTo(point1) - props.GuideOffset);
                // Right hand guides or Left hand guides
                if (parent.OnLeftSide)
                {
                    // Negating both values mirrors the guide to the other side of the line for
                    // left-side measures.
                    guideLength *= -1.0;
                    guideOffset *= -1.0;
                }
            }

            // First line
            Vector2 begA1 = s1.AddedToPoint(guideOffset, s1s2Perpendicular);	// start
            Vector2 endA1 = s1.AddedToPoint(guideLength, s1s2PerpendicularRight);			// end
            if (viewManSection != null)
            {
                viewManSection.InsertLineSegmentNoClip(parentObject, begA1, endA1,
                                                        props.GuideLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
            }
            else
            {
                viewMan.InsertLineSegment(parentObject, begA1, endA1,
                                            props.GuideLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
            }

            // Second line
            Vector2 begA2 = s2.AddedToPoint(guideOffset, s1s2Perpendicular);	// start
            Vector2 endA2 = s2.AddedToPoint(guideLength, s1s2PerpendicularRight);			// end
            if (viewManSection != null)
            {
                viewManSection.InsertLineSegmentNoClip(parentObject, begA2, endA2,
                                                        props.GuideLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
            }
            else
            {
                viewMan.InsertLineSegment(parentObject, begA2, endA2,
                                            props.GuideLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
            }
        }

        /// <summary>
        /// Draws end symbols at both offset end points in view coordinates. The symbol depends on
        /// MarginStyle: slashes, circles, or arrows for any other value.
        /// </summary>
        private void InsertMarginSymbols(ViewMan2D viewMan, Vector3 v1, Vector3 v2, BaseObject parentObject)
        {
            // Inserts margin symbols on
            // both ends of the measure line in given 2D rep.

            if (viewMan == null || this.parent == null) return;
            if (v1 == null || v2 == null) return;

            MeasureProperties props = Props;							// Measure properties
            if (props == null) return;

            ViewManSection viewManSection = viewMan as ViewManSection;	// find out whether it is drawing

            // Applies to circles and closed arrows: a filled symbol gets the default black hatch,
            // otherwise the empty hatch.
            bool fillIt = props.FillMarginSymbol;


            // View specific parameters
            Vector2 s1 = new Vector2(viewMan.WCtoViewManC(v1));
            Vector2 s2 = new Vector2(viewMan.WCtoViewManC(v2));
            Vector2 s1s2 = s2.SubtractNormalized(s1);
            // Margin style
            switch (props.MarginStyle)
            {
                case MarginStyle.Slash:
                    {
                        // ╝ & ╔
                        // The endpoints of the margin borders
                        Vector2 margin1 = s1.AddedToPoint(0.5 * props.GuideLength, s1s2).AddedToPoint(0.5 * props.GuideLength, s1s2.Perpendiculared()).SubtractNormalized(s1);
                        Vector2 lL1 = s1.AddedToPoint(0.5 * props.MarginLength, margin1);
                        Vector2 lR1 = s1.AddedToPoint(0.5 * props.MarginLength, margin1.Inverted());

                        // The marginline
                        if (viewManSection != null)
                            viewManSection.InsertLineSegmentNoClip(parentObject, lL1, lR1,
                                                                    props.MarginLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                        else
                            viewMan.InsertLineSegment(parentObject, lL1, lR1,
                                                        props.MarginLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);

                        // ╗ & ╚
                        Vector2 margin2 = s2.AddedToPoint(0.5 * props.GuideLength, s1s2).AddedToPoint(0.5 * props.GuideLength, s1s2.Perpendiculared()).SubtractNormalized(s2);
                        Vector2 lL2 = s2.AddedToPoint(0.5 * props.MarginLength, margin2);
                        Vector2 lR2 = s2.AddedToPoint(0.5 * props.MarginLength, margin2.Inverted());

                        // The marginline
                        if (viewManSection != null)
                            viewManSection.InsertLineSegmentNoClip(parentObject, lL2, lR2,
                                                                    props.MarginLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                        else
                            viewMan.InsertLineSegment(parentObject, lL2, lR2,
                                                        props.MarginLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                    }
                    break;
                case MarginStyle.Circle:
                    {
                        // Calculate the circle points
                        Poly2 marginCircle = new Circle2(s1, 0.5 * props.MarginLength).Discretize(16, true);

                        // First margin circle (O)
                        if (viewManSection != null)
                            viewManSection.InsertPoly2NoClip(parentObject, marginCircle, props.MarginLineProps, fillIt ? HatchFillProperties.DefaultBlack : HatchFillProperties.Empty,
                                                             V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                        else
                            viewMan.InsertPoly2(parentObject, marginCircle, props.MarginLineProps, fillIt ? HatchFillProperties.DefaultBlack : HatchFillProperties.Empty,
                                                V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);

                        // Second margin circle (O)
                        Poly2 circle2 = new Circle2(s2, 0.5 * props.MarginLength).Discretize(16, true);
                        if (viewManSection != null)
                            viewManSection.InsertPoly2NoClip(parentObject, circle2, props.MarginLineProps, fillIt ? HatchFillProperties.DefaultBlack : HatchFillProperties.Empty,
                                                             V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                        else
                            viewMan.InsertPoly2(parentObject, circle2, props.MarginLineProps, fillIt ? HatchFillProperties.DefaultBlack : HatchFillProperties.Empty,
                                                V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                    }
                    break;
                default:
                    {
                        // Calculate the arrow points
                        Vector2 s1s2Perpendicular = s1s2.Perpendiculared();
                        Vector2 s1s2PerpendicularFlipped = s1s2Perpendicular.Inverted();

                        // A near-zero MarginLength returns from the whole method, so neither arrow
                        // is drawn; slash and circle styles have no such check.
                        if (Util.NearZero(props.MarginLength)) return;

                        // The arrow tip is s1, and its base centre lies MarginLength inward along
                        // the line. Example: MarginLength 3 puts the base 3 units in, with corners
                        // 0.99 units to each side.
                        Vector2 end1 = s1.AddedToPoint(props.MarginLength, s1s2);				// main point
                        Vector2 corner11 = end1.AddedToPoint(0.33 * props.MarginLength, s1s2Perpendicular);
                        Vector2 corner12 = end1.AddedToPoint(0.33 * props.MarginLength, s1s2PerpendicularFlipped);
                        // A closed arrow adds a base segment between the corners; if filled, it
                        // also adds a triangle drawn with LineProperties.Empty, so only the hatch
                        // shows.
                        if (props.MarginStyle == MarginStyle.ArrowClosed)
                        {
                            if (fillIt)
                            {
                                // Filled arrow
                                Poly2 poly1 = new Poly2(3, true);
                                poly1.Points.Add(s1);
                                poly1.Points.Add(corner11);
                                poly1.Points.Add(corner12);
                                if (viewManSection != null)
                                    viewManSection.InsertPoly2NoClip(parentObject, poly1, LineProperties.Empty, HatchFillProperties.DefaultBlack,
                                                                     V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                                else
                                    viewMan.InsertPoly2(parentObject, poly1, LineProperties.Empty, HatchFillProperties.DefaultBlack,
                                                        V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                            }
                            // Only Border
                            if (viewManSection != null)
                                viewManSection.InsertLineSegmentNoClip(parentObject, corner11, corner12, props.MarginLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                            else
                                viewMan.InsertLineSegment(parentObject, corner11, corner12, props.MarginLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                        }
                        // Both arrow styles draw the two sides from the tip to the corners.
                        if (viewManSection != null)
                        {
                            viewManSection.InsertLineSegmentNoClip(parentObject, s1, corner11, props.MarginLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                            viewManSection.InsertLineSegmentNoClip(parentObject, s1, corner12, props.MarginLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                        }
                        else
                        {
                            viewMan.InsertLineSegment(parentObject, s1, corner11, props.MarginLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                            viewMan.InsertLineSegment(parentObject, s1, corner12, props.MarginLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                        }

                        // Last margin
                        // The end point of the second arrow
                        Vector2 end2 = s2.AddedToPoint(props.MarginLength, s1s2.Inverted());
                        Vector2 corner21 = end2.AddedToPoint(0.33 * props.MarginLength, s1s2Perpendicular);
                        Vector2 corner22 = end2.AddedToPoint(0.33 * props.MarginLength, s1s2PerpendicularFlipped);

                        if (props.MarginStyle == MarginStyle.ArrowClosed)
                        {
                            if (fillIt)
                            {
                                // Filled arrow
                                Poly2 poly2 = new Poly2(3, true);
                                poly2.Points.Add(s2);
                                poly2.Points.Add(corner21);
                                poly2.Points.Add(corner22);
                                if (viewManSection != null)
                                    viewManSection.InsertPoly2NoClip(parentObject, poly2, LineProperties.Empty, HatchFillProperties.DefaultBlack,
                                                                     V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                                else
                                    viewMan.InsertPoly2(parentObject, poly2, LineProperties.Empty, HatchFillProperties.DefaultBlack,
                                                        V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                            }
                            // Only Border
                            if (viewManSection != null)
                                viewManSection.InsertLineSegmentNoClip(parentObject, corner21, corner22, props.MarginLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                            else
                                viewMan.InsertLineSegment(parentObject, corner21, corner22, props.MarginLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                        }
                        if (viewManSection != null)
                        {
                            viewManSection.InsertLineSegmentNoClip(parentObject, s2, corner21, props.MarginLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                            viewManSection.InsertLineSegmentNoClip(parentObject, s2, corner22, props.MarginLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                        }
                        else
                        {
                            viewMan.InsertLineSegment(parentObject, s2, corner21, props.MarginLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                            viewMan.InsertLineSegment(parentObject, s2, corner22, props.MarginLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Snapable);
                        }
                    }
                    break;
            }
        }

        #endregion

        #region Present2D
        //===========
        // Present2D
        //===========

        public override bool IsMutableBy(Modifications modification)
        {
            // Without a parent the line reports itself as not modifiable; otherwise the parent
            // decides.
            if (this.parent == null)
                return false;
            return this.parent.IsMutableBy(modification);
        }

        public override void UpdateModified(BaseObjectEventArgs eventArgs)
        {
            // Reacts only to events sent by its own parent, and of those only to ObjectMoved.
            if (this.parent != eventArgs.Sender)
                return;

            if (eventArgs.Description == BaseObjectEventDescription.ObjectMoved)
            {
                // Views are re-enabled in finally, and only if something was visible when they
                // were disabled. The view entries are removed before the moved event fires and
                // inserted again after it.
                bool somethingVisible = Document.DisableAllViewMans(this.ViewManUpdateFlags);
                try
                {
                    Document.ViewManRemove(this, false);
                    FireBaseObjectModifiedEvent(BaseObjectEventDescription.ObjectMoved, (eventArgs.Data as Vector3), true);
                    Document.ViewManInsert(this, false);
                }
                finally
                {
                    if (somethingVisible)
                        // Restore Visibility
                        Document.EnableAllViewMans(true);
                }
            }
        }

        #endregion

        #region Present3D
        //===========
        // Present3D
        //===========

        public override void Move(Vector3 translation, bool createUndoEntry)
        {
            // The undo entry is added before the points are translated.
            if (createUndoEntry)
                this.Document.DocUndoManager.AddElement(this);

            point1.Translate(translation);
            point2.Translate(translation);
        }

        public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
        {
            // Not implemented
        }

        public override void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry)
        {
            // Not implemented
        }
        public override void Mirror(Plane plane, bool createUndoEntry)
        {
            // Not implemented
        }

        public override void Transform(Matrix4 matrix, bool createUndoEntry)
        {
            // Not implemented
        }

        #endregion

        #region BaseObject2D
        //==============
        // BaseObject2D
        //==============

        public override void Insert2DRep(ViewMan2D viewMan)
        {
            // Resolves the parent lazily when the line was loaded but OnReconstructReferences has
            // not set it.
            if (this.parent == null)
                this.parent = (BMeasure)this.Document.FindBaseObjectByGuid(this.parentGuid);
            if (this.parent == null) return;

            // Draws only when the view's preference for view-specific objects matches the parent's
            // flag.
            if ((viewMan.PrefersViewSpecific && !this.parent.IsViewSpecific) || (!viewMan.PrefersViewSpecific) && this.parent.IsViewSpecific)
                return;
            if (!viewMan.ViewVisibilities.IsObjectVisible(this.parent)) return;

            // Skips lines that have no foil or are already in this view's dictionary, so a second
            // call does not add the geometry twice.
            if ((this.objectFoil == null) || viewMan.ObjectV2DDictionary.ContainsKey(this)) return;

            // Measuring direction in ViewMan coordinates
            Vector2 viewManP1 = new Vector2(viewMan.WCtoViewManC(P1));		// World coordinates to DrawingView2D coordinates 
            Vector2 viewManP2 = new Vector2(viewMan.WCtoViewManC(P2));
            // A segment that collapses to one point in the view draws nothing and leaves textAngle
            // and autoTextPosition unchanged.
            if (viewManP1.NearEqual(viewManP2)) return;

            Vector2 dir = viewManP2.SubtractNormalized(viewManP1);
            // From here on GetAutoAngle returns this direction-based angle instead of the parent's
            // configured one. Example: a direction angle of 2.5 gives 2.5 − π ≈ −0.64.
            this.textAngle = GetMeasureTextAngle(dir);
            // Measure label dir
            if (this.parent.OnLeftSide) dir.Perpendicular(); else dir.PerpendicularRight();
            // Measure DrawingView2D positions
            viewManP1 = viewManP1.AddedToPoint(this.parent.Distance, dir);
            viewManP2 = viewManP2.AddedToPoint(this.parent.Distance, dir);
            // Measure world positions
            Vector3 worldP1 = viewMan.ViewManCtoWC(viewManP1);				// World positions
            Vector3 worldP2 = viewMan.ViewManCtoWC(viewManP2);
            // Auto text position is required in MeasureText.ChildPosition
            autoTextPosition = worldP1.MidPoint(worldP2);

            // The dimension line, guide lines and end symbols all receive the same offset world
            // end points and register under this object.
            this.InsertMeasureLines(viewMan, worldP1, worldP2, this);
            this.InsertGuideLines(viewMan, worldP1, worldP2, this);
            this.InsertMarginSymbols(viewMan, worldP1, worldP2, this);

        }

        public override void Insert3DRep(ViewMan3D viewMan)
        {
            // Not implemented
        }

        /// <summary>
        /// For top views with a parent, maps the points into view-plane coordinates with the
        /// inverse plane matrix and applies the same side offset as Insert2DRep. It returns that
        /// two-point polygon; other views use the base result.
        /// </summary>
        public override Poly2 GetPoly2D(ViewMan2D viewMan)
        {
            // Returns a clone of the segment for measuring

            if (viewMan is ViewManTopView && parent != null)
            {
                // Measure plane is different from top
                Matrix4 matrix = viewMan.ViewPlane.CreateInverseMatrix();
                Vector2 p1 = new Vector2(this.point1.Transformed(matrix));
                Vector2 p2 = new Vector2(this.point2.Transformed(matrix));
                Vector2 dir = p2.SubtractNormalized(p1);
                if (parent.OnLeftSide) dir.Perpendicular(); else dir.PerpendicularRight();
                p1 = p1.AddedToPoint(parent.Distance, dir);
                p2 = p2.AddedToPoint(parent.Distance, dir);
                Poly2 p2d = new Poly2();
                p2d.Points.Add(p1);
                p2d.Points.Add(p2);
                return p2d;

            }
            return base.GetPoly2D(viewMan);
        }

        #endregion

        #region notification...

        public override bool IsHighlighted
        {
            // A line counts as highlighted whenever its parent is; the setter changes only the
            // line's own flag.
            get { return (parent != null && parent.IsHighlighted) || base.IsHighlighted; }
            set { base.IsHighlighted = value; }
        }

        protected override void OnBaseObjectNotification(BaseObjectEventArgs eventArgs)
        {
            base.OnBaseObjectNotification(eventArgs);

            switch (eventArgs.Description)
            {
                // When the parent is removed from the document or changed by undo, the line drops
                // its parent reference and removes itself with UndoMode.None.
                case BaseObjectEventDescription.ObjectDocRemoved:
                    this.RemoveReferenceTo(parent, true);
                    Document.Remove(this, UndoMode.None);
                    break;

                case BaseObjectEventDescription.ObjectUndoChanged:
                    this.RemoveReferenceTo(parent, true);
                    Document.Remove(this, UndoMode.None);
                    break;
            }
        }

        #endregion

        #region undo...

        /// <summary>
        /// Unlike Clone, no new guid is assigned here.
        /// </summary>
        public override object CloneUndo()
        {
            return new BMeasureLine(this);
        }

        #endregion

        #region reconstruct...

        public override void OnReconstructReferences()
        {
            base.OnReconstructReferences();
            // An empty guid, as GetObjectData writes for lines with no live parent, loads the line
            // with no parent.
            if (this.parentGuid == Guid.Empty)
            {
                this.parent = null;
                return;
            }
            parent = base.objectDocument.FindBaseObjectByGuid(parentGuid) as BMeasure;
            // Registers the line in the parent's Lines list, which InsertMeasureLines uses to find
            // the first and last segment.
            if (parent != null) this.parent.Lines.Add(this);
        }

        public override void OnDeserializationFinished()
        {
            base.OnDeserializationFinished();
            point1.NearEqual(point2);
        }


        #endregion

        #region dialog pages...

        /// <summary>
        /// Returns null when there is no page dialog. Otherwise it sets the dialog title from the
        /// "strMeasure" resource, adds the pages and switches event handling to Dynamic.
        /// </summary>
        public override IList PreparePageDialog(CyDialogPageArgs args)
        {
            if (args.PageDialog == null)
                return null;

            args.PageDialog.Text = ResourceHelper.GetString("strMeasure");
            IList pageContainers = AddDialogPages(args);
            args.PageDialog.DataEventHandling = PageEventHandlingType.Dynamic;

            return pageContainers;
        }

        #endregion


        // Properties

        #region top view...

        public Guid ParentGuid
        {
            get { return this.parentGuid; }
        }

        public Vector3 P1
        {
            get { return this.point1; }
        }

        public Vector3 P2
        {
            get { return this.point2; }
        }

        /// <summary>
        /// Properties are retrieved from the parent object. The parent object holds the real properties and the line arcodion applies same.
        /// </summary>
        public MeasureProperties Props
        {
            // Returns the parent's live properties, so any change on the parent's properties shows
            // up in this line. Without a parent it returns null, which makes the label and drawing
            // methods return early.
            get
            {
                if (parent != null)
                    return parent.Props;					// Get props from parent measure
                return null;
            }
        }

        /// <summary>
        /// Properties of the line arcodion itself.
        /// </summary>
        public MeasureProperties OwnProps
        {
            // The clone stored by the main constructor; GetAutoText uses it for number formatting.
            get { return objectProps.GetTypedObject(typeof(MeasureProperties)) as MeasureProperties; }
        }


        // Settings

        /// <summary>
        /// Returns the fix measure text angle or calculates a dynamic depending upon the measurement line direction.
        /// </summary>
        /// <param name="direction">Direction of the measurement line.</param>
        /// <returns>Angle of measure text.</returns>
        public static double GetMeasureTextAngle(Vector2 direction)
        {
            // Example: 2.5 becomes 2.5 − π ≈ −0.64; −2.0 becomes −2.0 + π ≈ 1.14; 1.0 stays
            // unchanged.
            double angle = direction.Angle;
            if (angle > MaxTextAngle)
                angle -= Math.PI;
            else if (angle < MinTextAngle)
                angle += Math.PI;
            return angle;
        }

        #endregion

        #region internal...

        internal double Height
        {
            get { return height; }
            // Setting the height does not rebuild labels; a lower label appears only on the next
            // BuildLabels with a positive height.
            set
            {
                this.height = value;
            }
        }

        /// <summary>
        /// When parentMeasure is the line's own parent, this delegates to the checked Insert2DRep.
        /// Otherwise it draws directly under parentMeasure, skipping parent lookup, visibility,
        /// view-specific and duplicate checks. this.parent must already be set, because OnLeftSide
        /// and Distance are read from it without a null check.
        /// </summary>
        public void Insert2DRep(ViewMan2D viewMan, BaseObject parentMeasure)
        {
            if (this.parent == parentMeasure)
            {
                Insert2DRep(viewMan);
                return;
            }
            Vector2 viewManP1 = new Vector2(viewMan.WCtoViewManC(P1));
            Vector2 viewManP2 = new Vector2(viewMan.WCtoViewManC(P2));
            // As in the main path, a segment that collapses to one point in the view draws nothing
            // and leaves textAngle and autoTextPosition unchanged.
            if (viewManP1.NearEqual(viewManP2)) return;

            Vector2 dir = viewManP2.SubtractNormalized(viewManP1);
            this.textAngle = GetMeasureTextAngle(dir);
            // Measure ShadowText dir
            if (this.parent.OnLeftSide) dir.Perpendicular(); else dir.PerpendicularRight();
            // Measure DrawingView2D positions
            viewManP1 = viewManP1.AddedToPoint(this.parent.Distance, dir);
            viewManP2 = viewManP2.AddedToPoint(this.parent.Distance, dir);
            // Measure world positions
            Vector3 worldP1 = viewMan.ViewManCtoWC(viewManP1);
            Vector3 worldP2 = viewMan.ViewManCtoWC(viewManP2);
            // Auto text position is required in MeasureText.ChildPosition
            autoTextPosition = worldP1.MidPoint(worldP2);
            // The geometry is registered under parentMeasure rather than this line.
            this.InsertMeasureLines(viewMan, worldP1, worldP2, parentMeasure);
            this.InsertGuideLines(viewMan, worldP1, worldP2, parentMeasure);
            this.InsertMarginSymbols(viewMan, worldP1, worldP2, parentMeasure);
        }
        #endregion

    }
}
