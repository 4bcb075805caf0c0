/*
 * Builds and maintains a measure object: two measured end points p1ch and p2ch, an optional point
 * list, an offset distance and a side, from which it derives a list of BMeasureLine segments plus
 * drawn offset lines, end ticks, height markers or angle arcs. The constructors store the points,
 * may snap the ends to anchor points of objects found under them (FindAnchors), and call
 * CreateLines, which splits the span where it crosses objects in a 2D view; InsertLines and
 * RemoveLines then add the segments to the document or take them out. When an anchored or
 * referenced object changes, OnChangedObjects and OnBaseObjectNotification remove the segments,
 * move the ends back onto their anchors (FindLinesIntersection), rebuild and reinsert them. Height
 * and angle kinds create no segments and are painted directly from Insert2DRep. GetObjectData and
 * the deserialization constructor carry the state through saving and loading, and
 * OnReconstructReferences turns saved GUIDs back into anchor objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyCore.Cursors;
using Cad.CyCore.Hatchures;
using Cad.CyCore.Text;
using Cad.CyCore.Tools;
using Cad.CyCore.UndoRedo;
using Cad.CyCore.V2D;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyCore.Collections;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyCore.Resources;
using Cad.MiveTro;
using Cad.MiveTro.Measurement;

namespace Cad.CyCore.Measurement
{
    /// <summary>
    /// Summary description for BMeasure.
    /// </summary>
    [Serializable]
    [ClassVersion(12)]
    public class BMeasure : BaseObject, IChildTextProvider, ICustomTaskProvider, IToggleOffsetProvider
    {
        #region constants

        /// <summary>
        /// extensionLength is half the base width of the height marker triangle, both in
        /// PaintHeightMeasure and in the hit polygon of GetPoly2D.
        /// </summary>
        public const double extensionLength = 0.15;
        public const double perpendicularLength = 0.5;
        public const double diameter = 0.15;
        /// <summary>
        /// distanceToText is the length of each end tick box along the measure direction in
        /// DrawMeasureLines; the box is 0.1 wide across it, so with this value the tick is square.
        /// </summary>
        public const double distanceToText = 0.1;
        /// <summary>
        /// heightTextDistance is the distance from the marker tip at p2ch to the triangle base, and
        /// also how far GetAutoPosition moves the height text from its base point.
        /// </summary>
        public const double heightTextDistance = 0.30;

        /// <summary>
        /// GetObjectData writes this into ObjectVersion before saving; the deserialization
        /// constructor reads the optional fields by that version: points from 2, angle from 4,
        /// reference anchors from 10, reference lines and original points from 11,
        /// ShowWrongImperial from 12.
        /// </summary>
        const int cClassVersion = 12;

        #endregion

        #region constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public BMeasure(Document doc, IView view, bool viewSpecific, Vector3 p1, Vector3 p2,
           double distance, bool onLeftSide, MeasureType type, MeasureProperties properties)
           : this(doc, type, distance, onLeftSide, properties, viewSpecific)
        {
            // Setting points to null marks a measure defined only by p1ch and p2ch; Move,
            // Transform, the copy constructor and OnDeserializationFinished check it before they
            // touch the list.
            p1ch = new Vector3(p1);
            p2ch = new Vector3(p2);
            points = null;

            // The view map is cast to ViewMap2D and its ViewMan2D is passed on, so FindAnchors and
            // CreateLines work in this view instead of searching for one through FindViewMan2D.
            ViewMap2D viewMap2D = view.ViewMap as ViewMap2D;

            // Only single and automatic multi measures snap their ends to anchor points of objects
            // found under p1ch and p2ch; the other kinds keep the points as given.
            if (type == MeasureType.Single || type == MeasureType.MultiAuto)
            {
                FindAnchors(viewMap2D.ViewMan2D);
            }

            // Height measures show their value through a BMeasureText child; this measure is
            // passed as its parent, which is how OnAppliedData and OnFoilChangedObject find the
            // text again.
            if (isHeightMeasureType)
            {
                TextProperties textProps = new TextProperties(Props.TextProps);
                new BMeasureText(objectDocument, this, view, textProps, 0);
            }

            // Must run after FindAnchors, because GetHeightFromAnchorObjects reads the anchors
            // while building segments; for height measures CreateLines clears the list and
            // returns, so lines stays empty.
            CreateLines(viewMap2D.ViewMan2D);
        }
        /// <summary>
        /// Builds a measure that belongs to a BMeasureMulti parent and also measures along extra
        /// reference lines; the chained call fixes it as not view-specific.
        /// </summary>
        public BMeasure(Document doc, IView view, Vector3 p1, Vector3 p2, Line3List referenceLines,
           double distance, bool onLeftSide, MeasureType type, MeasureProperties properties, BMeasureMulti parent, MultiMeasureDisplayOptions parentMeasureDisplayType)
           : this(doc, type, distance, onLeftSide, properties, false)
        {
            // ReferenceLines must be set before FindAnchors, which anchors every reference line
            // after the main line, and before CreateLines, which looks for objects crossed by the
            // reference lines as well.
            this.ReferenceLines = referenceLines;
            p1ch = new Vector3(p1);
            p2ch = new Vector3(p2);
            points = null;
            // A non-null parent changes several paths: FindAnchors also tries the opposite end
            // when an anchor index is missing, CreateLines empties the parent's child texts,
            // Insert2DRep draws on the parent's behalf, and OnBaseObjectNotification no longer
            // rebuilds this measure on its own.
            this.parent = parent;
            this.parentMeasureDisplayType = parentMeasureDisplayType;

            ViewMap2D viewMap2D = view.ViewMap as ViewMap2D;

            if (type == MeasureType.Single || type == MeasureType.MultiAuto)
            {
                FindAnchors(viewMap2D.ViewMan2D);
            }

            CreateLines(viewMap2D.ViewMan2D);
        }
        public BMeasure(Document doc, IView view, bool viewSpecific, Vector3List points,
           double distance, bool onLeftSide, MeasureType type, MeasureProperties properties, BMeasureMulti parent, MultiMeasureDisplayOptions parentMeasureDisplayType, Vector3List origPoints)
           : this(doc, type, distance, onLeftSide, properties, viewSpecific)
        {
            // ParentMeasure writes the same parent field as the previous constructor, with the
            // same effects on anchoring, drawing and rebuilding.
            this.ParentMeasure = parent;
            this.parentMeasureDisplayType = parentMeasureDisplayType;

            // OrigPoints is kept as given; DrawMeasureLines puts an end tick at each of these
            // points and at p1ch and p2ch, and CreateMeasureTypes replaces the list when segments
            // are rebuilt by intersection.
            this.OrigPoints = origPoints;
            // The ends are the first and last entries of the list, so the list needs at least one
            // point; a single point makes p1ch and p2ch equal, and DrawMeasureLines then draws
            // nothing.
            p1ch = new Vector3(points[0]);
            p2ch = new Vector3(points[points.Count - 1]);
            this.points = new Vector3List(points);

            ViewMap2D viewMap2D = view.ViewMap as ViewMap2D;

            this.type = type;

            // Point-list kinds get one segment per consecutive pair of points here; no anchors are
            // searched, so each segment receives -1 from GetHeightFromAnchorObjects.
            CreateLines(viewMap2D.ViewMan2D);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public BMeasure(Document doc, IView view, bool viewSpecific, Vector3List points,
           double distance, bool onLeftSide, MeasureType type, MeasureProperties properties)
           : this(doc, type, distance, onLeftSide, properties, viewSpecific)
        {
            // Same reading of the list as the previous constructor, without a parent or original
            // points.
            p1ch = new Vector3(points[0]);
            p2ch = new Vector3(points[points.Count - 1]);
            this.points = new Vector3List(points);

            ViewMap2D viewMap2D = view.ViewMap as ViewMap2D;

            this.type = type;

            CreateLines(viewMap2D.ViewMan2D);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public BMeasure(Document doc, bool viewSpecific, Vector3 p1, Vector3 p2, double distance,
           bool onLeftSide, MeasureType type, MeasureProperties properties)
           : this(doc, type, distance, onLeftSide, properties, viewSpecific)
        {
            // This constructor takes no view, which is the one OnSeparateToSingleMeasures uses to
            // create its single measures.
            p1ch = new Vector3(p1);
            p2ch = new Vector3(p2);
            points = null;

            // With no view given FindAnchors looks one up through FindViewMan2D; CreateLines is
            // not called here, so lines stays empty until Insert2DRep builds it on demand.
            FindAnchors(null);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public BMeasure(Document doc, bool viewSpecific, Vector3List points,
           double distance, bool onLeftSide, MeasureType type, MeasureProperties properties)
           : this(doc, type, 0, onLeftSide, properties, viewSpecific)
        {
            // p2ch is the second-to-last point, not the last: angle measures pass the two leg
            // points around the vertex plus a fourth entry that shifts the drawing (Points[3] in
            // PaintAngleMeasure), so with four points p2ch is points[2].
            p1ch = new Vector3(points[0]);
            p2ch = new Vector3(points[points.Count - 2]);
            this.points = new Vector3List(points);
            // distance goes to the chained constructor as 0 and is only stored here, after the
            // points.
            this.distance = distance;

            // Only angle measures anchor and get a BMeasureText here, and that text is created in
            // the application's active view because no view is passed in.
            if (type == MeasureType.Angle)
            {
                FindAnchors(null);
                new BMeasureText(objectDocument, this, Application.ActiveView, Props.TextProps, 0);
            }
        }

        /// <summary>
        /// One anchor pair per reference line, filled by FindAnchors and OnReconstructReferences;
        /// element 0 of a pair belongs to the line's p1 and element 1 to its p2, and either may be
        /// null. FindLinesIntersection matches pair i with ReferenceLines[i], and GetObjectData
        /// writes the pairs by index.
        /// </summary>
        List<BaseObjectAnchorPointIndex[]> referenceAnchors = new List<BaseObjectAnchorPointIndex[]>();
        /// <summary>
        /// Shared setup behind every public constructor but the copy and deserialization ones:
        /// stores kind, offset and side, puts a copy of the properties into objectProps (read back
        /// through Props), and subscribes to document change and view creation events, which
        /// Dispose unsubscribes.
        /// </summary>
        BMeasure(Document doc, MeasureType type, double distance, bool onLeftSide,
           MeasureProperties properties, bool viewSpecific)
           : base(doc)
        {
            // New objects start at version 2; GetObjectData overwrites ObjectVersion with
            // cClassVersion whenever the measure is saved.
            ObjectVersion = 2;

            this.type = type;
            this.distance = distance;
            this.onLeftSide = onLeftSide;
            lines = new MeasureLineList();
            // linesBounded starts as true for every new measure; the copy and deserialization
            // constructors take it from their source instead.
            linesBounded = true;

            MeasureProperties newProps = new MeasureProperties(properties);
            objectProps.Add(newProps);

            objectViewSpecific = viewSpecific;

            Document.ChangedObjects += new ChangeObjectsEventHandler(OnChangedObjects);
            Application.DocManager.ViewCreated += new ViewEventHandler(OnViewCreated);

            drawingPriority = 12;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public BMeasure(BMeasure source)
           : base(source)
        {
            // The copy keeps kind, offset, side and points, but not the anchors, referenceAnchors,
            // parent or ShowWrongImperial; the copy and deserialization constructors do not
            // subscribe to the events the private constructor adds.
            type = source.type;
            distance = source.Distance;
            onLeftSide = source.OnLeftSide;
            // Segments are not copied: lines starts empty and is filled only when CreateLines runs
            // for the copy.
            lines = new MeasureLineList();
            linesBounded = source.LinesBounded;
            p1ch = (Vector3)source.p1ch.Clone();
            p2ch = (Vector3)source.p2ch.Clone();

            if (source.points != null)
                points = new Vector3List(source.points);
            else
                points = null;

            if (source.normal != null)
                normal = (Vector3)source.normal.Clone();
            else
                normal = null;

            angle = source.angle;

            // ReferenceLines has only a getter, so constructors are the only place to assign it;
            // the new list holds the same Line3 instances as the source's list.
            if (source.ReferenceLines != null)
            {
                ReferenceLines = new Line3List();
                foreach (Line3 line in source.ReferenceLines)
                    ReferenceLines.Add(line);
            }
            if (source.OrigPoints != null)
            {
                this.OrigPoints = new Vector3List();
                this.OrigPoints.AddRange(source.OrigPoints.Copy());
            }
            parentMeasureDisplayType = source.parentMeasureDisplayType;
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected BMeasure(SerializationInfo info, StreamingContext context)
           : base(info, context)
        {
            // The outer try covers the fields every saved version has; if one is missing the
            // failure is logged and the fields not yet read keep their defaults.
            try
            {
                type = (MeasureType)info.GetValue("MeasureType", typeof(MeasureType));
                distance = (double)info.GetValue("Distance", typeof(double));
                onLeftSide = (bool)info.GetValue("OnLeftSide", typeof(bool));
                // Segments are never saved; lines is created empty and rebuilt once the measure is
                // drawn or anchored again.
                lines = new MeasureLineList();
                linesBounded = (bool)info.GetValue("LinesBounded", typeof(bool));
                p1ch = (Vector3)info.GetValue("P1", typeof(Vector3));
                p2ch = (Vector3)info.GetValue("P2", typeof(Vector3));
                points = null;

                // Anchors are stored as GUID and anchor point index pairs; OnReconstructReferences
                // resolves them into objects once the document is loaded.
                anchorObject1Guid = (Guid)info.GetValue("AnchorObject1Guid", typeof(Guid));
                anchorObject1Index = (int)info.GetValue("AnchorObject1Index", typeof(int));
                anchorObject2Guid = (Guid)info.GetValue("AnchorObject2Guid", typeof(Guid));
                anchorObject2Index = (int)info.GetValue("AnchorObject2Index", typeof(int));
                // Fields added by later versions are read in an inner try, so a failure there
                // keeps everything read before it.
                try
                {
                    // Each optional field is read only when ObjectVersion has reached the version
                    // that introduced it.
                    if (ObjectVersion >= 2)
                        points = (Vector3List)info.GetValue("Points", typeof(Vector3List));

                    if (ObjectVersion >= 4)
                        angle = info.GetDouble("Angle");

                    if (ObjectVersion >= 10)
                    {
                        // refLinesCount says how many reference anchor pairs follow; each is
                        // stored under keys ending in its index, e.g. refAnchorObject1Guid0,
                        // refAnchorObject2Guid0, AnchorObject1Index0 and AnchorObject2Index0 for
                        // the first pair.
                        int count = info.GetInt32("refLinesCount");

                        refAnchorObjectsGuids = new List<Guid[]>();
                        refAnchorObjectsIndeces = new List<int[]>();

                        for (int i = 0; i < count; ++i)
                        {
                            Guid anchorObject1Guid = (Guid)info.GetValue("refAnchorObject1Guid" + i, typeof(Guid));
                            Guid anchorObject2Guid = (Guid)info.GetValue("refAnchorObject2Guid" + i, typeof(Guid));

                            refAnchorObjectsGuids.Add(new Guid[] { anchorObject1Guid, anchorObject2Guid });

                            int anchorObject1Index = info.GetInt32("AnchorObject1Index" + i);
                            int anchorObject2Index = info.GetInt32("AnchorObject2Index" + i);

                            refAnchorObjectsIndeces.Add(new int[] { anchorObject1Index, anchorObject2Index });
                        }
                    }

                    // From version 11 on, reference lines and original points are read;
                    // parentMeasureDisplayType has its own try, so a missing value leaves the
                    // default and the rest of the version check still runs.
                    if (ObjectVersion >= 11)
                    {
                        this.ReferenceLines = (Line3List)info.GetValue("ReferenceLines", typeof(Line3List));
                        this.OrigPoints = (Vector3List)info.GetValue("origPoints", typeof(Vector3List));

                        try
                        {
                            parentMeasureDisplayType = (MultiMeasureDisplayOptions)info.GetInt32("parentMeasureDisplayType");
                        }
                        catch { }
                    }

                    // Data older than version 12 gets ShowWrongImperial set to true; newer data
                    // reads the saved flag.
                    if (ObjectVersion < 12)
                        ShowWrongImperial = true;
                    else
                        ShowWrongImperial = info.GetBoolean("ShowWrongImperial");
                }
                catch (Exception ex)
                {
                    Logging.Log(this, "Deserialization constructor.", ex, LoggingType.Debug);
                }
            }
            catch (Exception ex)
            {
                Logging.Log(this, "Deserialization constructor.", ex, LoggingType.Debug);
            }
        }

        /// <summary>
        /// Release resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // isDisposed keeps the handlers from being removed twice, and base.Dispose runs in
                // finally even if unsubscribing throws.
                if (!isDisposed)
                {
                    if (disposing)
                    {
                        // The handlers are removed only on an explicit dispose, the same two that
                        // the private constructor added.
                        Document.ChangedObjects -= new ChangeObjectsEventHandler(OnChangedObjects);
                        Application.DocManager.ViewCreated -= new ViewEventHandler(OnViewCreated);
                    }
                    isDisposed = true;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #endregion

        #region private methods

        //===========================================================================
        void OnChangedObjects(object doc, ChangeObjectsEventArgs eventArgs)
        {
            // Events from other documents are ignored, as is any measure that is not placed on a
            // foil.
            if (objectDocument != doc || Foil == null)
                return;

            // check if some anchored object is modified or deleted
            bool update = false;
            // A single modified or deleted object that this measure anchors to or references is
            // enough; IsInteresting is asked in its undo mode, so a plain reference counts only
            // when it is the only one.
            foreach (BaseObject obj in eventArgs.Objects)
            {
                if (IsInteresting(obj, true))
                {
                    update = true;
                    break;
                }
            }
            if (!update)
                return;

            // update this measure
            bool backViewManUpdates = Document.DisableAllViewMans(ViewManUpdateFlags);
            try
            {
                // The order matters: the old representation and segments go out first,
                // FindLinesIntersection moves the ends to the current anchor positions and
                // rebuilds the segments, then segments and representation go back in, and
                // listeners are told the measure changed.
                Document.ViewManRemove(this, false);
                RemoveLines(Document.UndoMode.None);
                FindLinesIntersection();
                InsertLines(Document.UndoMode.None);
                Document.ViewManInsert(this, false);
                FireBaseObjectModifiedEvent(BaseObjectEventDescription.ObjectChanged, null, true);
            }
            finally
            {
                if (backViewManUpdates)
                    Document.EnableAllViewMans(true);
            }
        }

        //===========================================================================
        //===========================================================================
        void PaintHeightMeasure(ViewMan2D viewMan)
        {
            // Draws a height marker: a filled triangle whose tip is p2ch in view coordinates and
            // whose base lies heightTextDistance away along direction Vc, 2 × extensionLength
            // wide. In view-specific views it also draws a guide line from p1ch to p2ch moved to
            // p1ch's view height.
            Vector2 viewManP1 = new Vector2(viewMan.WCtoViewManC(p1ch));
            Vector2 viewManP2 = new Vector2(viewMan.WCtoViewManC(p2ch));
            Vector2 Vc = new Vector2();

            // Insert2DRep only calls this when the view's preference matches the measure, so this
            // branch is the view-specific case; the second point takes the first point's view y,
            // making the guide line run level in the view.
            if (IsViewSpecific && viewMan.PrefersViewSpecific)
            {
                viewManP2.y = viewManP1.y;
                Vc = viewManP2.SubtractNormalized(viewManP1);

                Vector3 viewManP1Copy = viewMan.ViewManCtoWC(viewManP1);
                Vector3 viewManP2Copy = viewMan.ViewManCtoWC(viewManP2);


                // When p1ch and p2ch coincide the direction would be undefined, so the view
                // transform's x axis mapped into view coordinates is used and no guide line is
                // drawn.
                if (this.p1ch.NearEqual(this.p2ch))
                {
                    Vc = new Vector2(viewMan.WCtoViewManC(viewMan.Transform.XAxis));
                    Vc.Normalize();
                }
                else
                {
                    // Section views insert the guide line through their own no-clip method; all
                    // other views use the general InsertLineSegment.
                    ViewManSection viewManSection = viewMan as ViewManSection;
                    if (viewManSection != null)
                    {
                        viewManSection.InsertLineSegmentNoClip(this,
                         viewManP1Copy, viewManP2Copy,
                         Props.SectionGuideLineProps,
                         V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
                    }
                    else
                    {
                        viewMan.InsertLineSegment(this,
                         viewManP1Copy, viewManP2Copy,
                         Props.SectionGuideLineProps,
                         V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
                    }
                }
            }

            // Vc is turned a quarter turn to the side chosen by onLeftSide, so the triangle points
            // away from the guide line on that side.
            if (onLeftSide)
                Vc = Vc.Perpendiculared();
            else
                Vc = Vc.PerpendicularedRight();

            // Outside view-specific views the triangle always opens along view y, whichever side
            // was chosen.
            if (!IsViewSpecific)
                Vc = new Vector2(0.0, 1.0);

            Poly2 triangle = new Poly2();

            triangle.Points.Add(viewManP2);
            // Example: tip p2 at (0,0) and Vc = (0,1) put the base centre at (0,0.30) and its two
            // corners 0.15 to either side, at (-0.15,0.30) and (0.15,0.30).
            Vector2 middlePoint = viewManP2.AddedToPoint(heightTextDistance, Vc);
            triangle.Points.Add(middlePoint.AddedToPoint(extensionLength, Vc.Perpendiculared()));
            triangle.Points.Add(middlePoint.AddedToPoint(extensionLength, Vc.PerpendicularedRight()));
            triangle.Closed = true;
            // The triangle is filled with the properties' height fill and drawn with default line
            // properties.
            viewMan.InsertPoly2(this, triangle, LineProperties.Default, new HatchFillProperties(Props.HeightFillProps), V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
        }
        /// <summary>
        /// Draws an angle measure from Points, where Points[1] is the vertex, Points[0] and
        /// Points[2] lie on the two legs and Points[3] shifts the whole drawing. It also stores the
        /// angle between the legs in the angle field and writes it into the text properties.
        /// </summary>
        void PaintAngleMeasure(ViewMan2D viewMan)
        {
            Vector3 translation = this.Points[3];
            Line3 line1 = new Line3(Points[1], Points[2]);
            Line3 line2 = new Line3(Points[1], Points[0]);
            line2.Translate(translation.x, translation.y, translation.z);
            line1.Translate(translation.x, translation.y, translation.z);
            // Each leg gets Extend with -(Length - 1.5) at its far end, e.g. a leg of length 4
            // passes -2.5.
            line1.Extend(0.0, -(line1.Length - 1.5));
            line2.Extend(0.0, -(line2.Length - 1.5));

            // In section views the angle is taken from copies of the legs mapped by the inverse of
            // the section transform; other views use the legs' own angles.
            ViewManSection viewManSection = viewMan as ViewManSection;
            if (viewManSection != null)
            {
                Line3 line1Copy = new Line3(line1);
                Line3 line2Copy = new Line3(line2);
                line2Copy.Transform(viewManSection.Transform.Inverse());
                line1Copy.Transform(viewManSection.Transform.Inverse());
                // angle is the negated difference of the two leg angles, e.g. line2.Angle 0.5 and
                // line1.Angle 1.2 give -(0.5 - 1.2) = 0.7 radians.
                angle = -(line2Copy.Angle - line1Copy.Angle);
            }
            else
                angle = -(line2.Angle - line1.Angle);

            // The legs are drawn as one open polyline: far end of the first leg, vertex, far end
            // of the second leg.
            Poly2 poly2D = new Poly2();
            poly2D.AddPoint(new Vector2(viewMan.WCtoViewManC(line1.p2)));
            poly2D.AddPoint(new Vector2(viewMan.WCtoViewManC(line1.p1)));
            poly2D.AddPoint(new Vector2(viewMan.WCtoViewManC(line2.p2)));
            viewMan.InsertPoly2(this, poly2D, Props.LineProps, fillProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);

            line2.Extend(0.0, -line2.Length * 0.75);
            line1.Extend(0.0, -line2.Length * 0.75);

            // The arc radius is a quarter of the drawn first leg's length in view coordinates,
            // i.e. the distance between the first two polyline points.
            double arcRadius = (poly2D.Points[1].GetDistanceTo(poly2D.Points[0])) * 0.25;
            // The arc is centred on the shifted vertex and lies in the view plane; its start and
            // end points are swapped in section views.
            Arc3 arc =
              new Arc3(Points[1] + translation,
                 arcRadius,
                 arcRadius,
                 viewMan is ViewManSection ? line1.p2 : line2.p2,
                 viewMan is ViewManSection ? line2.p2 : line1.p2,
                 viewMan.ViewPlane.Normal,
                 Util.TWO_PI);

            viewMan.InsertArc3(this, arc, 20, Props.LineProps, HatchFillProperties.Empty, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);

            // Negative results are wrapped into the range 0 to 2π, e.g. -0.5 becomes about 5.78.
            if (angle < 0)
                angle += Util.TWO_PI;

            // The text shows degrees with one decimal, e.g. 0.7 radians gives "40.1 °";
            // GetAutoText formats angle the same way.
            Props.TextProps.Text = string.Format("{0:F1} {1}", Util.RadiansToDegrees(angle), "°");
        }
        /// <summary>
        /// Chooses the object a measure end is anchored to from the candidates found under that
        /// end, using the candidates found under the other end to break ties; returns null only
        /// when the first list is null or empty.
        /// </summary>
        BaseObject FindAnchorObject(ViewMan2D viewMan, BaseObjectCollList foundPoint1Types, BaseObjectCollList foundPoint2Types)
        {
            // return null if no anchored object was found
            if (foundPoint1Types == null || foundPoint1Types.Count == 0)
                return null;
            // A single candidate is taken without any further check.
            if (foundPoint1Types.Count == 1)
                return (BaseObject)foundPoint1Types[0];

            // foundPoint1Types and foundPoint2Types contains the result if ObjectsUnderCursor
            // were called with foil set to null. Look for an object contained in both lists
            // first. If foundPoint2Types is null and special object type of object that
            // was created found at point 1 don't look for the object at point 2.
            // New lines created by division must be treated that way.
            if (foundPoint2Types != null)
            {
                // An object found under both ends wins only if it offers anchor points; otherwise
                // the inner loop stops and the next candidate is tried.
                foreach (BaseObject obj1 in foundPoint1Types)
                {
                    foreach (BaseObject obj2 in foundPoint2Types)
                    {
                        if (obj1 == obj2)
                        {
                            if (!(obj1 is IAnchorPointsProvider && obj2 is IAnchorPointsProvider))
                                break;
                            return obj1;
                        }
                    }
                }
            }

            // handle case with identical points much better
            foreach (BaseObject obj in foundPoint1Types)
            {
                // Next, the first anchor point provider with an anchor point equal to either
                // measure end is taken.
                IAnchorPointsProvider anchorProvider = obj as IAnchorPointsProvider;
                if (anchorProvider != null)
                {
                    foreach (Vector3 anchorPoint in anchorProvider.AnchorPoints)
                    {
                        if (anchorPoint.NearEqual(p1ch) || anchorPoint.NearEqual(p2ch))
                            return obj;
                    }
                }
            }
            // check the areas of foundObjectsPoint1 that contain point2
            foreach (BaseObject obj in foundPoint1Types)
            {
                // Last, both ends are mapped into the view plane with its inverse matrix: an
                // object that supplies measure intersection lines wins if one of those lines has
                // both ends on the p1ch–p2ch segment, any other object wins if its 2D polygon
                // contains both ends.
                Poly2 poly2D = obj.GetPoly2D(viewMan);
                Matrix4 mat = viewMan.ViewPlane.CreateInverseMatrix();
                Vector2 p1 = new Vector2(p1ch.Transformed(mat));
                Vector2 p2 = new Vector2(p2ch.Transformed(mat));
                if (obj is IMeasureIntersectionLinesProvider)
                {
                    foreach (Line3 line in (obj as IMeasureIntersectionLinesProvider).MeasureIntersectionLines)
                    {
                        Vector2 l1 = new Vector2(line.p1.Transformed(mat));
                        Vector2 l2 = new Vector2(line.p2.Transformed(mat));
                        if (l1.OnLineSegment(p1, p2) && l2.OnLineSegment(p1, p2))
                            return obj;
                    }
                }
                else
                {
                    if (poly2D.IsPointInside(p1, true, true) && poly2D.IsPointInside(p2, true, true))
                        return obj;
                }
            }

            // With no match the first candidate is returned, so any non-empty list yields an
            // object.
            return (BaseObject)foundPoint1Types[0];
        }
        /// <summary>
        /// Anchors the main line p1ch–p2ch and every reference line: the main line's pair goes into
        /// anchorObject1 and anchorObject2, each reference line's pair is appended to
        /// referenceAnchors in the same order. Every anchoring object also becomes a reference,
        /// which IsInteresting recognizes.
        /// </summary>
        void FindAnchors(ViewMan2D viewMan)
        {
            Line3List lines = new Line3List();
            lines.Add(new Line3(p1ch, p2ch));
            // referenceAnchors is cleared first, so repeated calls replace the pairs instead of
            // appending; the main anchors are replaced only when the loop reaches its first line.
            this.referenceAnchors.Clear();
            if (ReferenceLines != null)
                lines.AddRange(ReferenceLines);
            if (viewMan == null)
                viewMan = FindViewMan2D();
            // Without a view or a 2D view map nothing is searched and the previous main anchors
            // stay as they were.
            if (viewMan == null)
                return;

            ViewMap2D viewMap2D = viewMan.ViewMap as ViewMap2D;
            if (viewMap2D == null)
                return;

            ObjectDetectionArgs args = new ObjectDetectionArgs();
            // Only BConstructionalElement objects are considered as anchor candidates.
            args.IncludeTypes.Add(typeof(BConstructionalElement));
            for (int i = 0; i < lines.Count; ++i)
            {
                Line3 line = lines[i];
                BaseObjectCollList foundPoint1Types = viewMap2D.ObjectsUnderCursor(line.p1, args);
                BaseObjectCollList foundPoint2Types = viewMap2D.ObjectsUnderCursor(line.p2, args);
                // If nothing lies under either end of a line the whole method returns, so later
                // reference lines get no pair and referenceAnchors can end up shorter than
                // ReferenceLines.
                if (foundPoint1Types == null && foundPoint2Types == null)
                    return;

                // Each end is resolved with the other end's candidates as tie-breaker, so both
                // calls can return the same object.
                BaseObject anchoredObject1 = FindAnchorObject(viewMan, foundPoint1Types, foundPoint2Types);
                BaseObject anchoredObject2 = FindAnchorObject(viewMan, foundPoint2Types, foundPoint1Types);

                BaseObjectAnchorPointIndex anchorObject1 = null, anchorObject2 = null;
                // The first end is anchored only when both ends found an object, while the second
                // end needs only its own; in both cases the object must offer anchor points and
                // have one at that end.
                if (anchoredObject1 != null && anchoredObject2 != null)
                {
                    if (anchoredObject1 is IAnchorPointsProvider)
                    {
                        int index = viewMap2D.GetAnchorPointIndex(anchoredObject1, line.p1);
                        // Within a multi measure (parent set) the lookup falls back to the other
                        // end's point when the object has no anchor point at this end.
                        if (parent != null && index == -1)
                            index = viewMap2D.GetAnchorPointIndex(anchoredObject1, line.p2);
                        if (index >= 0)
                        {
                            anchorObject1 = new BaseObjectAnchorPointIndex(anchoredObject1, index);
                            if (!HasReferenceTo(anchorObject1.Obj))
                                AddReferenceTo(anchorObject1.Obj);
                        }
                    }
                }
                if (anchoredObject2 != null)
                {
                    if (anchoredObject2 is IAnchorPointsProvider)
                    {
                        int index = viewMap2D.GetAnchorPointIndex(anchoredObject2, line.p2);
                        if (parent != null && index == -1)
                            index = viewMap2D.GetAnchorPointIndex(anchoredObject2, line.p1);
                        if (index >= 0)
                        {
                            anchorObject2 = new BaseObjectAnchorPointIndex(anchoredObject2, index);
                            if (!HasReferenceTo(anchorObject2.Obj))
                                AddReferenceTo(anchorObject2.Obj);
                        }
                    }
                }
                if (i == 0)
                {
                    this.anchorObject1 = anchorObject1;
                    this.anchorObject2 = anchorObject2;
                }
                else
                {
                    try
                    {
                        referenceAnchors.Add(new BaseObjectAnchorPointIndex[] { anchorObject1, anchorObject2 });
                    }
                    catch (Exception e) { Console.WriteLine(e); }
                }
            }
        }
        void FindLinesIntersection()
        {
            // recreate intersection data
            if (anchorObject1 == null && anchorObject2 == null)
            {
                // With no main anchors the segments are rebuilt from the current points without
                // moving anything.
                CreateLines(null);
                return;
            }
            Vector3 moveVec;

            IAnchorPointsProvider anchorPointsProvider1 = null;
            if (anchorObject1 != null)
                anchorPointsProvider1 = anchorObject1.Obj as IAnchorPointsProvider;
            if (anchorPointsProvider1 != null)
            {
                // When only one end is anchored, the free end moves by the same vector, keeping
                // length and direction. Example: p1ch (0,0,0) anchored to a point now at (2,1,0),
                // p2ch (5,0,0) free: moveVec is (2,1,0), p1ch becomes (2,1,0) and p2ch (7,1,0).
                moveVec = anchorPointsProvider1.AnchorPoints[anchorObject1.Index] - p1ch;
                p1ch.CopyValuesFrom(anchorPointsProvider1.AnchorPoints[anchorObject1.Index]);
                if (anchorObject2 == null)
                    p2ch.Translate(moveVec);
            }

            IAnchorPointsProvider anchorPointsProvider2 = null;
            if (anchorObject2 != null)
                anchorPointsProvider2 = anchorObject2.Obj as IAnchorPointsProvider;
            if (anchorPointsProvider2 != null)
            {
                moveVec = anchorPointsProvider2.AnchorPoints[anchorObject2.Index] - p2ch;
                p2ch.CopyValuesFrom(anchorPointsProvider2.AnchorPoints[anchorObject2.Index]);
                if (anchorObject1 == null)
                    p1ch.Translate(moveVec);
            }
            // Reference lines follow their own anchors in place; when only one end of a reference
            // line is anchored, the shift is applied to p2ch or p1ch of the main line, not to the
            // other end of that reference line.
            for (int i = 0; i < referenceAnchors.Count; ++i)
            {
                // The loop stops when there are more anchor pairs than reference lines.
                if (ReferenceLines.Count <= i)
                    break;
                var anch = referenceAnchors[i];
                if (anch[0] != null)
                {
                    anchorPointsProvider1 = anch[0].Obj as IAnchorPointsProvider;
                    if (anchorPointsProvider1 != null)
                    {
                        moveVec = anchorPointsProvider1.AnchorPoints[anch[0].Index] - ReferenceLines[i].p1;
                        ReferenceLines[i].p1.CopyValuesFrom(anchorPointsProvider1.AnchorPoints[anch[0].Index]);
                        if (anch[1] == null)
                            p2ch.Translate(moveVec);
                    }
                }
                if (anch[1] != null)
                {
                    anchorPointsProvider2 = anch[1].Obj as IAnchorPointsProvider;
                    if (anchorPointsProvider2 != null)
                    {
                        moveVec = anchorPointsProvider2.AnchorPoints[anch[1].Index] - ReferenceLines[i].p2;
                        ReferenceLines[i].p2.CopyValuesFrom(anchorPointsProvider2.AnchorPoints[anch[1].Index]);
                        if (anch[0] == null)
                            p1ch.Translate(moveVec);
                    }
                }
            }
            // The text angle follows the measured direction: GetPairLineDisplayInUnit gives p2ch -
            // p1ch projected into the view plane for view-specific measures or with z set to 0
            // otherwise.
            var line = BMeasure.GetPairLineDisplayInUnit(this, p1ch, p2ch);
            Props.TextProps.Angle = line.Angle;

            CreateLines(null);
        }
        //===========================================================================
        bool IsInteresting(BaseObject obj, bool forUndo)
        {
            // Tells whether obj is one of this measure's anchors or references. Anchors always
            // count; a plain reference counts in undo mode only when it is the only referenced
            // object, e.g. with two referenced objects, removing one returns false for forUndo.
            if (anchorObject1 != null && anchorObject1.Obj == obj)
                return true;
            if (anchorObject2 != null && anchorObject2.Obj == obj)
                return true;
            foreach (BaseObjectAnchorPointIndex[] item in referenceAnchors)
            {
                if (item[0] != null && item[0].Obj == obj)
                    return true;
                if (item[1] != null && item[1].Obj == obj)
                    return true;
            }
            if (HasReferenceTo(obj))
                return !forUndo || ReferencedGuids.Count == 1;

            return false;
        }

        /// <summary>
        /// Returns a height value for each segment of the chain p1ch → pointList[0] → … →
        /// pointList[n-1] → p2ch that is not skipped: the MeasureHeight of the first height
        /// provider in foundTypes whose intersection points include both segment ends, or -1.0. It
        /// also rebuilds OrigPoints and may snap the points in pointList onto p1ch's line.
        /// </summary>
        ArrayList CreateMeasureTypes(BaseObjectCollList foundTypes, Vector3List pointList, ViewMap2D viewMap2D)
        {
            ArrayList retValue = new ArrayList();

            Vector3 lastPnt = p1ch;
            Vector3 currentPnt = p2ch;
            Line3 l = null;

            // The loop runs pointList.Count + 1 times: with points a and b it looks at p1ch–a, a–b
            // and b–p2ch; with no points only at p1ch–p2ch.
            for (int i = 0; i <= pointList.Count; ++i)
            {
                if (pointList.Count == 0)
                    l = new Line3(lastPnt, currentPnt);
                else if (i < pointList.Count)
                    l = new Line3(lastPnt, pointList[i]);
                else
                    l = new Line3(pointList[i - 1], currentPnt);
                bool skip = false;
                if (i < pointList.Count)
                {
                    //Check to make sure the created measurement lines are actually found on the reference line. If not, it's an invalid measurement line.
                    if (this.ReferenceLines?.Count > 0)
                    {
                        // The copy is flattened to the point's x when the first reference line
                        // counts as vertical, else to its y; a segment left with zero length is
                        // skipped without a value, and one whose slope differs from the first
                        // reference line adds -1.0 and is skipped.
                        var l2 = new Line3(l);
                        if (ReferenceLines[0].Slope > 100000)
                        {
                            l2.p1.x = pointList[i].x;
                            l2.p2.x = pointList[i].x;
                        }
                        else
                        {
                            l2.p1.y = pointList[i].y;
                            l2.p2.y = pointList[i].y;
                        }
                        skip = Util.NearEqual(l2.Length, 0);
                        if (!skip && !Util.NearEqual(new Line2(l).Slope, new Line2(this.ReferenceLines[0]).Slope))
                        {
                            retValue.Add(-1.0);
                            skip = true;
                        }
                    }
                }
                if (!skip)
                {
                    BaseObject singleType = null;
                    // The first height provider whose measure intersection points with the segment
                    // contain both segment ends supplies the value; later providers are not
                    // checked.
                    foreach (BaseObject obj in foundTypes)
                    {
                        if (obj is IMeasureHeightProvider)
                        {
                            Vector3List intersectionPoints = new Vector3List();
                            viewMap2D.GetMeasureIntersectionPoints(obj, l, intersectionPoints);

                            if (intersectionPoints.Count != 0 && intersectionPoints.Contains(l.p1) && intersectionPoints.Contains(l.p2))
                            {
                                singleType = obj;
                                break;
                            }
                        }
                    }
                    IMeasureHeightProvider provider = singleType as IMeasureHeightProvider;
                    if (provider != null)
                        retValue.Add(provider.MeasureHeight);
                    else
                        retValue.Add(-1.0);
                }

                // lastPnt advances only over the inner points; the final pass starts at
                // pointList[n-1] directly.
                if (i < pointList.Count) lastPnt = pointList[i];

            }
            // OrigPoints is replaced by the intersection points, and each reference line end not
            // already among them is appended after them.
            this.OrigPoints = new Vector3List();
            this.OrigPoints.CopyValuesFrom(pointList);
            if (this.ReferenceLines != null)
            {
                foreach (Line3 refLine in ReferenceLines)
                {
                    bool hasP1 = false;
                    bool hasP2 = false;
                    foreach (Vector3 pos in OrigPoints)
                    {
                        if (refLine.p1.NearEqual(pos))
                            hasP1 = true;
                        else if (refLine.p2.NearEqual(pos))
                            hasP2 = true;
                        if (hasP1 && hasP2)
                            break;
                    }
                    if (!hasP1)
                        OrigPoints.Add(refLine.p1);
                    if (!hasP2)
                        OrigPoints.Add(refLine.p2);
                }
                // With more than one reference line each point is snapped to p1ch's x (steep line)
                // or y (level line); these are the same Vector3 objects CreateLines then uses as
                // segment ends.
                if (ReferenceLines.Count > 1)
                {
                    foreach (var p in pointList)
                    {
                        if (ReferenceLines[0].Slope > 10000.0)
                            p.x = p1ch.x;
                        else if (Util.NearEqual(ReferenceLines[0].Slope, 0.0))
                            p.y = p1ch.y;
                    }
                }
            }
            return retValue;
        }

        #endregion

        #region public interface
        /// <summary>
        /// Find view in which the measurement resides. This is normally the
        /// active view in the document.
        /// </summary>
        /// <returns>The ViewMan instance or null if no view was found.</returns>
        protected ViewMan2D FindViewMan2D()
        {
            // The active view man is tried first, then the 2D view man the document's container
            // returns; without either the result is null.
            ViewMan2D viewMan = Application.ActiveViewMan as ViewMan2D;
            if (viewMan == null)
                viewMan = Document.ViewManContainer.GetViewMan2D();
            if (viewMan == null)
                return null;

            // A view man without a view map is returned as it is.
            if (viewMan.ViewMap == null)
                return viewMan;

            // The active view is accepted when its view-specific preference matches this measure
            // and it holds or shows the measure; a view-specific measure is accepted in any
            // view-specific view even if its foil does not list it.
            if (viewMan.PrefersViewSpecific && this.IsViewSpecific
               && viewMan.ViewMap.ViewFoil.BaseObjectList.Contains(this))
                return viewMan;

            if (!viewMan.PrefersViewSpecific && !this.IsViewSpecific
               && viewMan.IsObjectVisible(this))
                return viewMan;

            if (viewMan.PrefersViewSpecific && this.IsViewSpecific)
                return viewMan;

            // Otherwise the first 2D view man with a matching preference that shows the measure
            // wins; if none does, the view man found above is returned anyway.
            foreach (ViewMan tmpViewMan in Document.ViewManContainer)
            {
                ViewMan2D viewMan2D = tmpViewMan as ViewMan2D;
                if (viewMan2D != null)
                {
                    if (viewMan2D.PrefersViewSpecific && !this.IsViewSpecific)
                        continue;
                    if (!viewMan2D.PrefersViewSpecific && this.IsViewSpecific)
                        continue;

                    if (viewMan2D.IsObjectVisible(this))
                    {
                        viewMan = viewMan2D;
                        break;
                    }
                }
            }

            return viewMan;
        }

        /// <summary>
        /// This method checks if the anchor objects is derived from IMeasureHeightProvider
        /// and returns the height provided by it or -1 if no height is
        /// calculated by the anchor object interface
        /// </summary>
        /// <returns>HeightOfAnchorObjectValue</returns>
        protected double GetHeightFromAnchorObjects()
        {
            // A height is returned only when both ends are anchored to the same object, e.g. two
            // anchors on one height provider give its height, anchors on two different objects
            // give -1.
            if (anchorObject1 != null && anchorObject2 != null
               && anchorObject1.Obj == anchorObject2.Obj)
            {
                IMeasureHeightProvider measureHeightProvider = anchorObject1.Obj as IMeasureHeightProvider;
                if (measureHeightProvider != null)
                {
                    return measureHeightProvider.MeasureHeight;
                }
            }

            return -1;
        }

        /// <summary>
        /// Check whether the object is already referenced by this measure.
        /// </summary>
        /// <param name="obj">The object to check.</param>
        /// <returns>True if the object is already referenced.</returns>
        protected bool IsAlreadyReferenced(BaseObject obj)
        {
            if (HasReferenceTo(obj))
                return true;

            return false;
        }

        /// <summary>
        /// Notifies that a new view was created.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnViewCreated(ViewEventArgs e)
        {
            // Ignores views without a 2D view map and documents that do not contain this measure,
            // looked up by its GUID.
            ViewMap2D viewMap = e.View.ViewMap as ViewMap2D;
            if (viewMap == null)
                return;

            if (e.View.Document.FindBaseObjectByGuid(ObjectGuid) == null)
                return;

            // Only acts while lines is empty: the representation goes into the new view, which may
            // build segments through Insert2DRep, and InsertLines then adds whatever lines holds.
            if (lines.Count == 0)
            {
                ViewMan2D viewMan2D = viewMap.ViewMan as ViewMan2D;
                if (viewMan2D != null)
                    viewMan2D.InsertRepresentation(this);
                InsertLines(Document.UndoMode.None);
            }
        }

        /// <summary>
        /// Inserts the lines in the document.
        /// </summary>
        /// <param name="undoMode">The undo mode.</param>
        public void InsertLines(Document.UndoMode undoMode)
        {
            // Height and angle measures paint themselves and never put segments into the document.
            if (isHeightMeasureType || type == MeasureType.Angle)
                return;

            // Each segment is inserted into this measure's foil, with the two trailing flags set
            // to true.
            foreach (BMeasureLine line in lines)
                Document.Insert(line, Foil, undoMode, true, true);
        }

        /// <summary>
        /// Removes the lines in the document.
        /// </summary>
        /// <param name="undoMode">The undo mode.</param>
        public void RemoveLines(Document.UndoMode undoMode)
        {
            // Removes every segment from the document but keeps the list; only CreateLines clears
            // it.
            foreach (BMeasureLine line in lines)
                Document.Remove(line, undoMode, true, true);
        }

        /// <summary>
        /// Creates the measure lines.
        /// </summary>
        /// <param name="viewMan2D">The viewman to use.</param>
        public virtual void CreateLines(ViewMan2D viewMan2D)
        {
            // The list is cleared first, so each path below starts fresh and height measures end
            // with no segments.
            lines.Clear();

            if (isHeightMeasureType) return;

            // Without a view or a 2D view map nothing is built and lines stays empty.
            if (viewMan2D == null)
                viewMan2D = FindViewMan2D();
            if (viewMan2D == null)
                return;

            ViewMap2D viewMap2D = viewMan2D.ViewMap as ViewMap2D;
            if (viewMap2D == null)
                return;

            IView view = viewMan2D.ViewMap.View;
            // Point-list kinds get one segment per pair of neighbouring points, e.g. points a, b,
            // c give a–b and b–c, each with the anchor height or -1.
            if (type == MeasureType.MultiNPoints || type == MeasureType.CumulativeNPoints)
            {

                for (int i = 0; i < points.Count - 1; ++i)
                {
                    double speedHeightOfAnchorObjectValue = GetHeightFromAnchorObjects();
                    lines.Add(new BMeasureLine(this,
                       view,
                       points[i],
                       points[i + 1],
                       speedHeightOfAnchorObjectValue,
                       Props));
                }
                return;
            }

            // A single measure is one segment p1ch–p2ch.
            if (type == MeasureType.Single)
            {
                double speedHeightOfAnchorObjectValue = GetHeightFromAnchorObjects();
                lines.Add(new BMeasureLine(this, view, p1ch, p2ch, speedHeightOfAnchorObjectValue, Props));
                return;
            }
            // The remaining kinds split p1ch–p2ch where it and the reference lines cross objects
            // in the view.
            BaseObjectCollList intersections = new BaseObjectCollList();
            Vector3List intersectionPoints = new Vector3List();
            BaseObjectCollList foundObjects = new BaseObjectCollList();

            // listOfLine holds the reference lines first and the main line last, the opposite of
            // FindAnchors; the later sorting and snapping read listOfLine[0], which is then the
            // first reference line.
            Line3List listOfLine = new Line3List();
            if (ReferenceLines != null)
                listOfLine.AddRange(ReferenceLines);
            listOfLine.Add(new Line3(p1ch, p2ch));
            // Objects crossed by any of the lines are collected once each.
            foreach (var _line in listOfLine)
            {
                BaseObjectCollList foundIntersections = viewMan2D.ObjectsIntersectedByLine(viewMap2D, _line, null);
                if (foundIntersections != null)
                {
                    foreach (BaseObject obj in foundIntersections)
                    {
                        if (!foundObjects.Contains(obj))
                            foundObjects.Add(obj);
                    }
                }
            }
            // If no object is crossed, the measure stays one segment.
            if (foundObjects.Count == 0)
            {
                double speedHeightOfAnchorObjectValue = GetHeightFromAnchorObjects();
                lines.Add(new BMeasureLine(this, view, p1ch, p2ch, speedHeightOfAnchorObjectValue, Props));
                return;
            }



            // An object is used only if this measure has no foil, sits on a BView, or shares the
            // object's foil; then the view map must be a front view map, or this measure must have
            // a foil, or the object must sit on the map's active foil.
            foreach (BaseObject obj in foundObjects)
            {
                if (objectFoil == null ||
                   objectFoil is BView ||
                   objectFoil == obj.Foil)
                {
                    if (viewMap2D is FrontViewMap2D || objectFoil != null || obj.Foil == viewMap2D.ActiveFoil)
                    {

                        // Only objects that provide measure intersection lines contribute: their
                        // intersection points with every line are collected, and the object is
                        // kept in intersections when a query succeeds or when it reports being a
                        // container.
                        IMeasureIntersectionLinesProvider intersectionLineProvider = obj as IMeasureIntersectionLinesProvider; ;
                        if (intersectionLineProvider != null)
                        {
                            Vector3List currIntersectionPoints = new Vector3List();
                            for (int i = 0; i < listOfLine.Count; ++i)
                            {
                                var _line = listOfLine[i];
                                if (viewMap2D.GetMeasureIntersectionPoints(obj, _line, currIntersectionPoints))
                                {
                                    if (currIntersectionPoints.Count > 0)
                                    {
                                        intersectionPoints.AddRange(currIntersectionPoints);
                                    }
                                    if (!intersections.Contains(obj))
                                    {
                                        intersections.Add(obj);
                                    }
                                }
                                else if (intersectionLineProvider.IsObjectContainer)
                                {
                                    if (!intersections.Contains(obj))
                                        intersections.Add(obj);
                                }
                            }
                        }
                    }
                }
            }
            // The points are drained into intersectionPointPrioriyList nearest-first from p1ch in
            // view coordinates; points that coincide with an end are dropped. Example with view
            // and world equal, p1ch 0 and p2ch 10 on x, points 7, 3, 10: 10 is dropped, then 3 and
            // then 7 are taken.
            Vector3List intersectionPointPrioriyList = new Vector3List();
            Vector2 viewManP1 = new Vector2(viewMan2D.WCtoViewManC(p1ch));
            Vector2 viewManP2 = new Vector2(viewMan2D.WCtoViewManC(p2ch));
            while (intersectionPoints.Count > 0)
            {
                bool first = false;
                double bestLength = p1ch.GetDistanceTo(p2ch);
                int index = -1;
                for (int idx = 0; idx < intersectionPoints.Count; ++idx)
                {


                    // Points with any NaN coordinate are removed from the candidates.
                    if (double.IsNaN(intersectionPoints[idx].x) ||
                       double.IsNaN(intersectionPoints[idx].y) ||
                       double.IsNaN(intersectionPoints[idx].z))
                    {
                        intersectionPoints.RemoveAt(idx);
                        continue;
                    }
                    Vector2 pntV = new Vector2(viewMan2D.WCtoViewManC(intersectionPoints[idx]));
                    var _viewManP1 = new Vector2(viewManP1);
                    var _viewManP2 = new Vector2(viewManP2);
                    // With reference lines, x (first reference line vertical) or y of both ends
                    // and the point are replaced with values from p1ch and p2ch, so the distance
                    // is measured along the other axis only.
                    if (ReferenceLines?.Count > 0)
                    {
                        if (ReferenceLines[0].Slope > 100000.0)//vertical
                        {
                            _viewManP1.x = p1ch.x;
                            _viewManP2.x = p2ch.x;
                            pntV.x = p2ch.x;
                        }
                        else
                        {
                            _viewManP1.y = p1ch.y;
                            _viewManP2.y = p2ch.y;
                            pntV.y = p2ch.y;
                        }
                    }
                    first = pntV.NearEqual(_viewManP1) || pntV.NearEqual(_viewManP2);
                    if (first)
                    {
                        index = idx;
                        break;
                    }
                    else if (_viewManP1.GetDistanceTo(pntV) < bestLength + 0.000_01)
                    {
                        bestLength = _viewManP1.GetDistanceTo(pntV);
                        index = idx;
                    }

                }

                // If no remaining point lies within the measure's length, the rest of the
                // candidates are discarded.
                if (index == -1)
                {
                    break;
                }

                if (!first)
                {
                    intersectionPointPrioriyList.Add(intersectionPoints[index]);
                }
                intersectionPoints.RemoveAt(index);
            }

            List<Vector3> intersectionPointList = new List<Vector3>();
            foreach (Vector3 pnt in intersectionPointPrioriyList)
                intersectionPointList.Add(pnt);
            // With reference lines the points are reordered by y when the first line counts as
            // vertical, otherwise by x.
            if (listOfLine.Count > 1)
            {
                bool isVerticalOrignalLine = listOfLine[0].Slope > 10_000;
                var sorted = new List<Vector3>(this.OnLeftSide ?
                   isVerticalOrignalLine ? intersectionPointList.OrderBy(p => p.y) : intersectionPointList.OrderBy(p => p.x)
                   : isVerticalOrignalLine ? intersectionPointList.OrderBy(p => p.y) : intersectionPointList.OrderBy(p => p.x));
                intersectionPointPrioriyList.Clear();
                foreach (var p in sorted)
                    intersectionPointPrioriyList.Add(p);

            }

            // Duplicates go first; then, with reference lines, a point whose neighbour lands on
            // the same place once projected onto p1ch's line is dropped, and RemoveAt(i--) checks
            // the same index against the new neighbour.
            intersectionPointPrioriyList.RemoveDuplicates();
            if (listOfLine.Count > 1)
            {
                for (int i = 0; i < intersectionPointPrioriyList.Count - 1; ++i)
                {
                    if (listOfLine[0].Slope > 10000.0)//vertical
                    {
                        var end = new Vector3(p1ch.x, intersectionPointPrioriyList[i].y, intersectionPointPrioriyList[i].z);
                        var start = new Vector3(p1ch.x, intersectionPointPrioriyList[i + 1].y, intersectionPointPrioriyList[i + 1].z);
                        var l = new Line3(start, end);
                        if (Util.NearEqual(l.Length, 0))
                            intersectionPointPrioriyList.RemoveAt(i--);
                    }
                    else if (Util.NearEqual(listOfLine[0].Slope, 0.0))
                    {
                        var start = new Vector3(intersectionPointPrioriyList[i].x, p1ch.y, intersectionPointPrioriyList[i].z);
                        var end = new Vector3(intersectionPointPrioriyList[i + 1].x, p1ch.y, intersectionPointPrioriyList[i + 1].z);
                        var l = new Line3(start, end);
                        if (Util.NearEqual(l.Length, 0))
                            intersectionPointPrioriyList.RemoveAt(i--);
                    }
                }
            }
            // Segment i takes heights[i], and the closing segment takes the last value in heights.
            ArrayList heights = CreateMeasureTypes(foundObjects, intersectionPointPrioriyList, viewMap2D);
            // A parent multi measure's child text list is emptied each time segments are rebuilt.
            parent?.ChildTexts.Clear();
            // Segments chain from p1ch through each point to p2ch: points a and b give p1ch–a, a–b
            // and b–p2ch.
            Vector3 lastPoint = p1ch;
            for (int i = 0; i < intersectionPointPrioriyList.Count; ++i)
            {
                lines.Add(new BMeasureLine(this,
                     view,
                     lastPoint,
                     intersectionPointPrioriyList[i],
                     (double)heights[i],
                     Props));
                lastPoint = intersectionPointPrioriyList[i];
            }
            lines.Add(new BMeasureLine(this,
                  view,
                  lastPoint,
                  p2ch,
                  (double)heights[heights.Count - 1],
                  Props));


            // Every object kept in intersections becomes a reference of this measure, so
            // IsInteresting reports changes to it.
            foreach (BaseObject obj in intersections)
            {
                if (!IsAlreadyReferenced(obj))
                    AddReferenceTo(obj);
            }

        }
        /// <summary>
        /// Moves the offset line by translation: angle measures only shift their display offset
        /// Points[3], other kinds recompute distance and onLeftSide from where the moved midpoint
        /// of the offset line lands.
        /// </summary>
        public void MoveDistance(Vector3 translation)
        {
            // The flag from InitializeUpdate is handed to FinalizeUpdate in finally, even when the
            // move fails.
            bool chViewManUpdates = InitializeUpdate();
            try
            {
                ViewMan2D viewMan = FindViewMan2D();
                if (viewMan != null)
                {
                    if (type == MeasureType.Angle)
                    {
                        Points[3] += translation;
                    }
                    else
                    {
                        Vector2 viewManP1 = new Vector2(viewMan.WCtoViewManC(p1ch));
                        Vector2 viewManP2 = new Vector2(viewMan.WCtoViewManC(p2ch));
                        Vector2 viewDir = viewManP2.SubtractNormalized(viewManP1);

                        Vector2 normDir = new Vector2(viewDir);
                        if (onLeftSide)
                            normDir.Perpendicular();
                        else
                            normDir.PerpendicularRight();

                        // The current offset line is p1ch–p2ch moved distance along the side
                        // normal; its midpoint, shifted by translation, is the new target.
                        Vector2 recentLineP1 = viewManP1.AddedToPoint(distance, normDir);
                        Vector2 recentLineP2 = viewManP2.AddedToPoint(distance, normDir);


                        Vector3 recentLineP1WC = viewMan.ViewManCtoWC(recentLineP1);
                        Vector3 recentLineP2WC = viewMan.ViewManCtoWC(recentLineP2);

                        Vector3 newTextPosWC = recentLineP1WC.MidPoint(recentLineP2WC);
                        newTextPosWC.Translate(translation);

                        Vector2 newTextPosVC = new Vector2(viewMan.WCtoViewManC(newTextPosWC));

                        // Stepping back half the measured world length along the measure direction
                        // lands beside p1ch. Example with view and world equal: p1ch (0,0), p2ch
                        // (4,0), distance 1 toward (0,1), translation (0,2): midpoint (2,1) moves
                        // to (2,3), stepping back 2 gives (0,3), so distance becomes 3.
                        viewDir.Invert();

                        newTextPosVC = newTextPosVC + viewDir * (0.5 * p1ch.GetDistanceTo(p2ch));
                        distance = newTextPosVC.GetDistanceTo(viewManP1);
                        // The side is taken from the new position, so dragging across the measured
                        // line switches onLeftSide.
                        onLeftSide = newTextPosVC.OnLeftSide(viewManP1, viewManP2);

                        // concerning drawing
                        BaseObjectEventArgs eventArgs = new BaseObjectEventArgs(this,
                           BaseObjectEventDescription.ObjectMoved, translation);
                        // Each segment gets an ObjectMoved event that carries the translation.
                        foreach (BMeasureLine line in lines)
                        {
                            line.UpdateModified(eventArgs);
                        }
                    }
                }
            }
            finally
            {
                FinalizeUpdate(chViewManUpdates);
            }
        }

        /// <summary>
        /// Returns the angle outline in world coordinates: start of the first leg, vertex, far end
        /// of the second leg, shifted by Points[3]; the first leg runs from Points[2] to the
        /// vertex, so Extend is applied at its start.
        /// </summary>
        public Poly3 GetAnlgeMeasureDrawPoly()
        {
            Vector3 translation = this.Points[3];
            Line3 line2 = new Line3(Points[1], Points[0]);
            Line3 line1 = new Line3(Points[2], Points[1]);
            line2.Translate(translation.x, translation.y, translation.z);
            line1.Translate(translation.x, translation.y, translation.z);
            line1.Extend(-(line1.Length - 1.5), 0.0);
            line2.Extend(0.0, -(line2.Length - 1.5));

            Poly3 poly = new Poly3();
            poly.Points.Add(new Vector3(line1.p1));
            poly.Points.Add(new Vector3(line1.p2));
            poly.Points.Add(new Vector3(line2.p2));
            return poly;
        }
        #endregion
        #region IChildTextProvider Members

        /// <summary>
        /// Height texts sit beside p2ch: in view-specific views at p1ch's z moved
        /// heightTextDistance toward p2ch's side, otherwise heightTextDistance up in y. Example:
        /// p1ch.z 3 and p2ch.z 1 give z = 3 - 0.30 = 2.70.
        /// </summary>
        public virtual Vector3 GetAutoPosition(int childTextIndex)
        {
            if (isHeightMeasureType)
            {
                Vector3 pos = new Vector3(p2ch);
                if (IsViewSpecific)
                {
                    pos.z = p1ch.z;
                    if (p2ch.z < p1ch.z)
                        pos.z -= heightTextDistance;
                    else
                        pos.z += heightTextDistance;
                }
                else
                    pos.y += heightTextDistance;

                return pos;
            }

            // normal holds the midpoint of the offset line from the last DrawMeasureLines; until
            // the first draw the midpoint of p1ch and p2ch is used.
            if (normal != null)
                return normal;

            return p1ch.MidPoint(p2ch);

        }

        /// <summary>
        /// Implementation of the IChildTextProvider interface.
        /// </summary>
        /// <param name="childTextIndex">The index of the
        /// text to create.</param>
        /// <returns></returns>
        public virtual string GetAutoText(int childTextIndex)
        {
            // On a foil, Height1 and the other non-angle kinds read the foil's drop level under
            // p2ch (p1ch.z in view-specific use), Height2 the working plane's z (p1ch.z); heights
            // may add the document's level above sea when UseLevelAboveSea is set.
            if (Foil != null)
            {
                double tmpLevel = !IsViewSpecific ? Foil.GetDropLevel(p2ch.x, p2ch.y)
                   : p1ch.z;
                if (type == MeasureType.Height2)
                    tmpLevel = !IsViewSpecific ? Foil.WorkingPlane.PlanePoint.z
                        : p1ch.z;
                if (type == MeasureType.Height2 || type == MeasureType.Height1)
                {
                    if (Props.UseLevelAboveSea)
                        tmpLevel += Document.FoilShell.FoilProps.LevelAboveSea;
                }
                else if (type == MeasureType.Angle)
                {
                    // Angle measures return the value last computed by PaintAngleMeasure, e.g. 1.0
                    // radian gives "57.3 °".
                    return string.Format("{0:F1} {1}", Util.RadiansToDegrees(angle), "°");
                }
                return Props.GetFormatedText(tmpLevel, -1);
            }

            // Without a foil the current text of the properties is returned unchanged.
            return Props.TextProps.Text;
        }

        /// <summary>
        /// Implementation of the IChildTextProvider interface.
        /// </summary>
        /// <param name="childTextIndex">The index of the
        /// text to create.</param>
        /// <returns></returns>
        public virtual double GetAutoAngle(int childTextIndex)
        {
            // Child texts are never rotated by this provider.
            return 0.0;
        }

        /// <summary>
        /// Implementation of the IChildTextProvider interface.
        /// </summary>
        /// <param name="childTextIndex">The index of the
        /// text to create.</param>
        /// <returns></returns>
        public virtual HAlignment GetAutoHAlign(int childTextIndex)
        {
            return HAlignment.Center;
        }

        /// <summary>
        /// Implementation of the IChildTextProvider interface.
        /// </summary>
        /// <param name="childTextIndex">The index of the
        /// text to create.</param>
        /// <returns></returns>
        public virtual VAlignment GetAutoVAlign(int childTextIndex)
        {
            // A height text below its base is top-aligned, matching GetAutoPosition, which moves
            // it down when p2ch.z < p1ch.z.
            if (isHeightMeasureType && IsViewSpecific
               && p2ch.z < p1ch.z)
                return VAlignment.Top;
            else
                return VAlignment.Bottom;
        }
        #endregion

        #region methods inherited from BaseObject

        //===========================================================================
        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns>Returns the copy of this instance</returns>
        public override object Clone()
        {
            BMeasure newMeasure = new BMeasure(this);
            // Unlike CloneUndo, the copy receives a new GUID.
            newMeasure.objectGuid = Guid.NewGuid();
            return newMeasure;
        }

        //===========================================================================
        public override void UpdateModified(BaseObjectEventArgs eventArgs)
        {
        }

        //===========================================================================
        public override void Select(ViewMan viewMan)
        {
            // Selection is passed on to each segment in lines after the base selection.
            base.Select(viewMan);
            foreach (BMeasureLine measureLine in lines)
            {
                measureLine.Select(viewMan);
            }
        }

        //===========================================================================
        public override void Deselect(ViewMan viewMan)
        {
            // Deselection reaches each segment the same way.
            base.Deselect(viewMan);
            foreach (BMeasureLine measureLine in lines)
            {
                measureLine.Deselect(viewMan);
            }
        }

        //===========================================================================
        /// <summary>
        /// This method is called if the user clicks ok in the dialog.
        /// The object is then updated without undo-support.
        /// </summary>
        /// <param name="eventArgs">The args</param>
        protected override void OnAppliedData(AppliedDataEventArgs eventArgs)
        {
            base.OnAppliedData(eventArgs);

            // After a dialog edit the segments are rebuilt with the new properties: removed,
            // created from the current points, then inserted.
            RemoveLines(Document.UndoMode.None);
            CreateLines(null);
            InsertLines(Document.UndoMode.None);

            // Height and angle measures keep their value in a BMeasureText child: each text on
            // this foil whose parent is this measure takes the new text properties, gets a new
            // font object and is redrawn.
            if (isHeightMeasureType || Props.MeasureType == MeasureType.Angle)
            {
                // update measure text
                foreach (BaseObject obj in objectFoil.BaseObjectList)
                {
                    BMeasureText measureText = obj as BMeasureText;
                    if (measureText != null && measureText.Parent == this)
                    {
                        measureText.TextProps.CopyValuesFrom(Props.TextProps);
                        Document.ViewManRemove(measureText, false);
                        measureText.TextProps.CreateFontObject();
                        Document.ViewManInsert(measureText, true);
                    }
                }
            }
        }

        //===========================================================================
        /// <summary>
        /// Returns if this instance is mutable by tools provided by
        /// the passed modification.
        /// </summary>
        /// <param name="modification">The modification.</param>
        /// <returns>True if instance is mutable True, otherwise false.</returns>
        public override bool IsMutableBy(Modifications modification)
        {
            // Deletion is always allowed, moves for every kind except heights, and every other
            // modification is refused.
            if (FlagSet.AnyFlagsSet(modification, Modifications.Delete))
                return true;

            if (FlagSet.AnyFlagsSet(modification,
               Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ))
            {
                if (!isHeightMeasureType)
                    return true;
            }

            return false;
        }

        //===========================================================================
        /// <summary>
        /// Returns the origin of the mutation with the passed modification.
        /// </summary>
        /// <param name="modification">The modification.</param>
        /// <returns>The origin.</returns>
        public override Vector3 GetMutationOrigin(Modifications modification)
        {
            // For moves the origin is the midpoint of the offset line, or the shifted vertex for
            // angle measures with more than two points; otherwise, or without a view, the base
            // origin.
            Vector3 mutationOrigin = null;

            if (FlagSet.AnyFlagsSet(modification,
               Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ))
            {
                ViewMan2D viewMan = FindViewMan2D();
                if (viewMan != null)
                {
                    if (type == MeasureType.Angle && points.Count > 2)
                    {
                        // points[1] + points[3] is the shifted vertex, e.g. vertex (2,2,0) with
                        // offset (1,0,0) gives (3,2,0).
                        return points[1] + points[3];
                    }
                    else
                    {
                        Vector2 viewManP1 = new Vector2(viewMan.WCtoViewManC(p1ch));
                        Vector2 viewManP2 = new Vector2(viewMan.WCtoViewManC(p2ch));
                        Vector2 viewDir = viewManP2.SubtractNormalized(viewManP1);
                        if (onLeftSide)
                            viewDir.Perpendicular();
                        else
                            viewDir.PerpendicularRight();

                        viewManP1 = viewManP1.AddedToPoint(distance, viewDir);
                        viewManP2 = viewManP2.AddedToPoint(distance, viewDir);

                        Vector3 textPosWC1 = viewMan.ViewManCtoWC(viewManP1);
                        Vector3 textPosWC2 = viewMan.ViewManCtoWC(viewManP2);

                        mutationOrigin = textPosWC1.MidPoint(textPosWC2);
                    }
                }
            }

            if (mutationOrigin == null)
                mutationOrigin = base.GetMutationOrigin(modification);

            return mutationOrigin;
        }

        //===========================================================================
        /// <summary>
        /// Returns the tool constraint that should be used while the
        /// object is mutated with tool for the modification.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <param name="modification">The modification.</param>
        /// <returns>The constraint.</returns>
        public override ToolConstraint GetMutationConstraint(Tool tool, Modifications modification)
        {
            if (type != MeasureType.Angle && FlagSet.AnyFlagsSet(modification,
               Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ))
            {
                // constraint the mutation along the current measure
                // direction (cf. ToolMoveMeasure)
                ViewMan2D viewMan = FindViewMan2D();
                if (viewMan != null)
                {
                    Vector3 orig = p1ch.MidPoint(p2ch);

                    Vector2 viewManP1 = new Vector2(viewMan.WCtoViewManC(p1ch));
                    Vector2 viewManP2 = new Vector2(viewMan.WCtoViewManC(p2ch));
                    Vector2 viewDir = viewManP2.SubtractNormalized(viewManP1);
                    if (onLeftSide)
                        viewDir.Perpendicular();
                    else
                        viewDir.PerpendicularRight();

                    // A zero distance is replaced by 1.0 so the constraint line has length, e.g. a
                    // measure from (0,0) to (4,0) with distance 0 constrains to the line from
                    // (2,0) to (2,1) or (2,-1), depending on the side.
                    double tmpDistance = distance;
                    if (Util.NearZero(tmpDistance))
                        tmpDistance = 1.0;
                    viewManP1 = viewManP1.AddedToPoint(tmpDistance, viewDir);
                    viewManP2 = viewManP2.AddedToPoint(tmpDistance, viewDir);

                    Vector3 textPosWC1 = viewMan.ViewManCtoWC(viewManP1);
                    Vector3 textPosWC2 = viewMan.ViewManCtoWC(viewManP2);

                    Vector3 target = textPosWC1.MidPoint(textPosWC2);

                    return new ToolConstraintLine(new Line3(orig, target), true);
                }
            }
            // Angle measures and non-move modifications use the base constraint.
            return base.GetMutationConstraint(tool, modification);
        }

        //===========================================================================
        /// <summary>
        /// Returns the tool for the passed modification.
        /// </summary>
        /// <param name="modification">The modification.</param>
        /// <returns>The tool.</returns>
        public override Tool GetMutationTool(Modifications modification)
        {
            // Every modification uses ToolMoveMeasure on this measure's foil.
            return new ToolMoveMeasure(objectDocument, objectFoil);
        }

        //===========================================================================
        /// <summary>
        /// Returns a cursor definition as
        /// visual feedback for the mutation.
        /// </summary>
        /// <param name="modification">The modification type.</param>
        /// <param name="tool">The active tool.</param>
        /// <param name="refPoint">The reference point (mouse position).</param>
        /// <returns>A CursorData instance or null.</returns>
        public override Cad.CyCore.Cursors.Cursor GetMutationCursor(Modifications modification, Tool tool, Vector3 refPoint)
        {
            // For moves the cursor shows the segments, or the angle measure itself; for other
            // modifications it shows the measure.
            if (FlagSet.AnyFlagsSet(modification,
               Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ))
            {
                BaseObjectCollList list = new BaseObjectCollList();
                if (type == MeasureType.Angle)
                    list.Add(this);
                else
                    foreach (BMeasureLine line in lines)
                        list.Add(line);
                return new CursorBaseObject(tool, list, refPoint);
            }

            return new CursorBaseObject(tool, this, refPoint);
        }

        //===========================================================================
        /// <summary>
        /// Moves this instance.
        /// </summary>
        /// <param name="translation">The translation.</param>
        /// <param name="createUndoEntry">If true an undo entry will be created.</param>
        public override void Move(Vector3 translation, bool createUndoEntry)
        {
            // The undo entry is recorded before anything changes.
            if (createUndoEntry)
                Document.DocUndoManager.AddElement(this);

            // The stored points are moved in place; unlike Transform, the segments in lines are
            // not touched here.
            p1ch.Translate(translation);
            p2ch.Translate(translation);
            if (points != null)
                points.Translate(translation);
            if (normal != null)
                normal.Translate(translation);
        }

        //===========================================================================
        /// <summary>
        /// Rotates this instance.
        /// </summary>
        /// <param name="center">The center.</param>
        /// <param name="axis">The axis.</param>
        /// <param name="angle">The angle.</param>
        /// <param name="createUndoEntry">If true an undo entry will be created.</param>
        public override void Rotate(Vector3 center, Vector3 axis, double angle,
           bool createUndoEntry)
        {
        }

        //===========================================================================
        /// <summary>
        /// Mirrors this instance.
        /// </summary>
        /// <param name="center">The center.</param>
        /// <param name="axis">The axis.</param>
        /// <param name="createUndoEntry">If true an undo entry will be created.</param>
        public override void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry)
        {
        }

        //===========================================================================
        public override void Mirror(Plane plane, bool createUndoEntry)
        {
        }

        //===========================================================================
        /// <summary>
        /// Transforms this instance.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <param name="createUndoEntry">If true an undo entry will be created.</param>
        public override void Transform(Matrix4 matrix, bool createUndoEntry)
        {
            // The undo entry is recorded before anything changes.
            if (createUndoEntry)
                Document.DocUndoManager.AddElement(this);

            p1ch.Transform(matrix);
            p2ch.Transform(matrix);
            if (points != null)
                points.Transform(matrix);
            if (normal != null)
                normal.Transform(matrix);

            // Unlike Move, each segment is transformed too, with the same undo setting.
            foreach (BMeasureLine line in lines)
                line.Transform(matrix, createUndoEntry);
        }

        //===========================================================================
        /// <summary>
        /// Inserts this instance's 2D representation into the passed view man.
        /// Derived classes should override this method and implement insertion
        /// of their plan representation.
        /// </summary>
        /// <param name="viewMan">The view man.</param>
        public override void Insert2DRep(ViewMan2D viewMan)
        {
            // Draws only in views whose view-specific preference matches this measure's.
            if ((viewMan.PrefersViewSpecific && !IsViewSpecific)
               || (!viewMan.PrefersViewSpecific && IsViewSpecific))
                return;

            if (isHeightMeasureType)
            {
                PaintHeightMeasure(viewMan);
                return;
            }
            if (type == MeasureType.Angle)
            {
                PaintAngleMeasure(viewMan);
                return;
            }
            // With insertionBeforeUpdate set, lines is drawn as it is, even when empty; otherwise
            // missing segments are built first and nothing is drawn if none result.
            if (!insertionBeforeUpdate)
            {
                if (lines.Count == 0)
                    CreateLines(viewMan);

                if (lines.Count == 0)
                    return;
            }

            BaseObject obj;
            // Inside a multi measure the parent is passed to each segment's Insert2DRep instead of
            // this measure.
            if (parent == null)
                obj = this;
            else
                obj = parent;
            DrawMeasureLines(obj, viewMan);
        }

        /// <summary>
        /// Draws the offset line, shown only when selected, a small filled tick at each original
        /// point or segment start, one more at the last segment end when there are no original
        /// points, and then each segment.
        /// </summary>
        private void DrawMeasureLines(BaseObject obj, ViewMan2D viewMan)
        {
            Vector2 viewManP1 = new Vector2(viewMan.WCtoViewManC(p1ch));
            Vector2 viewManP2 = new Vector2(viewMan.WCtoViewManC(p2ch));
            // Ends that coincide in the view draw nothing at all.
            if (!viewManP1.NearEqual(viewManP2))
            {
                Vector2 viewDir = viewManP2.SubtractNormalized(viewManP1);

                // The offset line is p1ch–p2ch moved distance to the chosen side, e.g. p1ch (0,0),
                // p2ch (4,0) and distance 1 give (0,1)–(4,1) or (0,-1)–(4,-1).
                Vector2 newLineP1 = viewManP1.AddedToPoint(distance, viewDir.Perpendiculared());
                Vector2 newLineP2 = viewManP2.AddedToPoint(distance, viewDir.Perpendiculared());

                if (!onLeftSide)
                {
                    newLineP1 = viewManP1.AddedToPoint(distance, viewDir.PerpendicularedRight());
                    newLineP2 = viewManP2.AddedToPoint(distance, viewDir.PerpendicularedRight());
                }

                Vector3 newLine1WC = viewMan.ViewManCtoWC(newLineP1);
                Vector3 newLine2WC = viewMan.ViewManCtoWC(newLineP2);

                // The midpoint is kept in normal, which GetAutoPosition returns as the text
                // position.
                normal = newLine1WC.MidPoint(newLine2WC);

                if (viewMan is ViewManSection)
                {
                    ((ViewManSection)viewMan).InsertLineSegmentNoClip(this,
                       newLine1WC,
                       newLine2WC,
                       LineProperties.Default,
                       V2DObjectBehaviorFlags.DrawSelectedOnly);
                }
                else
                {
                    viewMan.InsertLineSegment(this,
                       newLine1WC,
                       newLine2WC,
                       LineProperties.Default,
                       V2DObjectBehaviorFlags.DrawSelectedOnly);
                }

                // Ticks go at OrigPoints plus p1ch and p2ch when missing; without OrigPoints each
                // segment's P1 is used.
                Vector3List origPointsList = new Vector3List();
                if (this.OrigPoints != null)
                {
                    origPointsList.AddRange(OrigPoints);
                    if (!origPointsList.Contains(p1ch))
                        origPointsList.Add(p1ch);
                    if (!origPointsList.Contains(p2ch))
                        origPointsList.Add(p2ch);
                }

                int count = origPointsList.Count > 0 ? origPointsList.Count : lines.Count;

                // Ticks are drawn as part of the parent multi measure when there is one.
                BaseObject _parent = this.ParentMeasure ?? (BaseObject)this;
                for (int i = 0; i < count; ++i)
                {
                    Vector3 pos = origPointsList.Count > i ? origPointsList[i] : lines[i].P1;
                    Vector2 viewManP = new Vector2(viewMan.WCtoViewManC(pos));

                    // Each tick is a four-point box: its start is stepped 0.05 back against the
                    // measure direction, it spans 0.05 to each side across it and distanceToText
                    // (0.1) along it, so it is centred on the point.
                    viewManP.AddToPoint(0.05, viewDir.Inverted());

                    Poly2 triangle = new Poly2();
                    triangle.Points.Add(viewManP.AddedToPoint(0.05, viewDir.Perpendiculared()));
                    triangle.Points.Add(viewManP.AddedToPoint(0.05, viewDir.PerpendicularedRight()));
                    triangle.Points.Add(triangle.Points[1].AddedToPoint(distanceToText, viewDir));
                    triangle.Points.Add(triangle.Points[0].AddedToPoint(distanceToText, viewDir));

                    triangle.Closed = true;
                    viewMan.InsertPoly2(_parent, triangle, LineProperties.Default,
                                        fillProps,
                                        V2DObjectBehaviorFlags.DrawSelectedOnly | V2DObjectBehaviorFlags.DrawAsMeasure);
                }


                if (lines.Count > 0)
                {
                    // Without original points the loop above covers only segment starts, so the
                    // last segment end gets its own tick.
                    if (OrigPoints == null || OrigPoints.Count == 0)
                    {
                        Vector2 viewManP3 = new Vector2(viewMan.WCtoViewManC(lines[lines.Count - 1].P2));
                        viewManP3.AddToPoint(0.05, viewDir.Inverted());

                        Poly2 triangle = new Poly2();
                        triangle.Points.Add(viewManP3.AddedToPoint(0.05, viewDir.Perpendiculared()));
                        triangle.Points.Add(viewManP3.AddedToPoint(0.05, viewDir.PerpendicularedRight()));
                        triangle.Points.Add(triangle.Points[1].AddedToPoint(distanceToText, viewDir));
                        triangle.Points.Add(triangle.Points[0].AddedToPoint(distanceToText, viewDir));

                        triangle.Closed = true;
                        viewMan.InsertPoly2(_parent,
                                            triangle, LineProperties.Default, fillProps,
                                            V2DObjectBehaviorFlags.DrawSelectedOnly | V2DObjectBehaviorFlags.DrawAsMeasure);
                    }

                    foreach (BMeasureLine line in lines)
                    {
                        // Each segment draws itself with obj as owner, this measure or its parent.
                        line.Insert2DRep(viewMan, obj);
                    }
                }
            }
        }

        //===========================================================================
        /// <summary>
        /// Inserts this instance's 3D representation into the passed view man.
        /// Derived classes should override this method and implement insertion
        /// of their 3D representation.
        /// </summary>
        /// <param name="viewMan">The view man.</param>
        public override void Insert3DRep(ViewMan3D viewMan)
        {
        }

        //===========================================================================
        /// <summary>
        /// Removes the representation.
        /// </summary>
        /// <param name="viewMan">The viewman.</param>
        /// <param name="updateOnly">If true remove update only.</param>
        public override void RemoveRepresentation(ViewMan viewMan, bool updateOnly)
        {
            // The base representation goes first, then each segment's, with the same updateOnly
            // flag.
            base.RemoveRepresentation(viewMan, updateOnly);

            foreach (BMeasureLine line in lines)
            {
                line.RemoveRepresentation(viewMan, updateOnly);
            }
        }

        //===========================================================================
        /// <summary>
        /// This method was overriden because of a distance offset bug. Hopefully it does not have any
        /// side effect on the objects hit polygon calculation.
        /// </summary>
        /// <param name="viewMan">The ViewMan2D instance.</param>
        /// <returns>The polygon.</returns>
        public override Poly2 GetPoly2D(ViewMan2D viewMan)
        {
            // Returns the hit polygon: the height triangle, the angle outline, or for the other
            // kinds the convex hull of the offset line; null without a view.
            if (viewMan == null)
                return null;

            if (isHeightMeasureType)
            {
                // In view-specific views the triangle is rebuilt exactly as in PaintHeightMeasure.
                if (IsViewSpecific && viewMan.PrefersViewSpecific)
                {
                    Vector2 viewManP1 = new Vector2(viewMan.WCtoViewManC(p1ch));
                    Vector2 viewManP2 = new Vector2(viewMan.WCtoViewManC(p2ch));
                    viewManP2.y = viewManP1.y;
                    Vector2 viewDir = viewManP2.SubtractNormalized(viewManP1);
                    if (p1ch.NearEqual(p2ch))
                    {
                        viewDir = new Vector2(viewMan.WCtoViewManC(viewMan.Transform.XAxis));
                        viewDir.Normalize();
                    }
                    if (onLeftSide)
                        viewDir = viewDir.Perpendiculared();
                    else
                        viewDir = viewDir.PerpendicularedRight();

                    Poly2 triangle = new Poly2();

                    triangle.Points.Add(viewManP2);
                    Vector2 middlePoint = viewManP2.AddedToPoint(heightTextDistance, viewDir);
                    triangle.Points.Add(middlePoint.AddedToPoint(extensionLength, viewDir.Perpendiculared()));
                    triangle.Points.Add(middlePoint.AddedToPoint(extensionLength, viewDir.PerpendicularedRight()));
                    triangle.Closed = true;
                    return triangle;
                }
                else
                {
                    // Elsewhere the polygon takes the start point of each cursor line the view
                    // holds for this measure.
                    Line2List p = viewMan.GetCursorLines(this);
                    Poly2 polygon = new Poly2();
                    foreach (Line2 l in p)
                    {
                        polygon.Points.Add(l.p1);
                    }
                    polygon.Closed = true;
                    return polygon;
                }
            }



            if (type == MeasureType.Angle)
            {
                // A three-point list has no display offset, so a zero vector is used.
                Vector3 translation = this.Points.Count == 3 ? new Vector3() : this.Points[3];
                Line3 line2 = new Line3(Points[2], Points[1]);
                Line3 line1 = new Line3(Points[1], Points[0]);
                line1.Translate(translation.x, translation.y, translation.z);
                line2.Translate(translation.x, translation.y, translation.z);
                line2.Extend(-(line2.Length - 1.5), 0.0);
                line1.Extend(0.0, -(line1.Length - 1.5));

                Poly2 poly2D = new Poly2();
                poly2D.AddPoint(new Vector2(viewMan.WCtoViewManC(line2.p1)));
                poly2D.AddPoint(new Vector2(viewMan.WCtoViewManC(line2.p2)));
                poly2D.AddPoint(new Vector2(viewMan.WCtoViewManC(line1.p2)));
                poly2D.Closed = true;
                return poly2D;
            }

            // Only the offset line forms the polygon, not the measured points; coincident ends
            // leave the list empty.
            Line2List polygons = new Line2List();

            Vector2 viewManP1a = new Vector2(viewMan.WCtoViewManC(p1ch));
            Vector2 viewManP2a = new Vector2(viewMan.WCtoViewManC(p2ch));

            if (!viewManP1a.NearEqual(viewManP2a))
            {
                Vector2 viewDira = viewManP2a.SubtractNormalized(viewManP1a);

                Vector2 leftNewLinePoint = viewManP1a.AddedToPoint(distance, viewDira.Perpendiculared());
                Vector2 rightNewLinePoint = viewManP2a.AddedToPoint(distance, viewDira.Perpendiculared());

                if (!onLeftSide)
                {
                    leftNewLinePoint = viewManP1a.AddedToPoint(distance, viewDira.PerpendicularedRight());
                    rightNewLinePoint = viewManP2a.AddedToPoint(distance, viewDira.PerpendicularedRight());
                }

                polygons.Add(new Line2(leftNewLinePoint.x, leftNewLinePoint.y,
                   rightNewLinePoint.x, rightNewLinePoint.y));

            }

            Poly2 poly;

            // If the hull cannot be built, the failure is logged and the bounding box of the lines
            // is used.
            try
            {
                poly = Poly2.ConvexHull(polygons);
            }
            catch (Exception e)
            {
                Logging.Log(this, "GetPoly2D", e.ToString(), LoggingType.Debug);
                poly = new Poly2(polygons.GetBBox());
            }

            return poly;
        }

        //===========================================================================
        /// <summary>
        /// Receives and handles a notification from another object representing
        /// an important change. Derived classes may handle notification
        /// according to their needs.
        /// </summary>
        /// <param name="eventArgs">The data passed with the event.</param>
        protected override void OnBaseObjectNotification(BaseObjectEventArgs eventArgs)
        {
            base.OnBaseObjectNotification(eventArgs);

            // Deleted notifications are handled by the base class only.
            if (eventArgs.Description == BaseObjectEventDescription.ObjectDeleted)
                return;

            // View updates are off for the whole switch and restored in finally when they were on
            // before.
            bool backViewManUpdates = Document.DisableAllViewMans(ViewManUpdateFlags);
            try
            {
                switch (eventArgs.Description)
                {
                    case BaseObjectEventDescription.ObjectChanged:
                    case BaseObjectEventDescription.ObjectFinalizedUpdate:
                    case BaseObjectEventDescription.ObjectFinalizedTransform:

                        // Changes to anchored or referenced objects rebuild only standalone
                        // measures; on a foil the same remove, re-anchor and reinsert order as
                        // OnChangedObjects is used.
                        if (IsInteresting(eventArgs.Sender, false) && parent == null)
                        {
                            if (Foil != null)
                            {
                                Document.ViewManRemove(this, false);
                                RemoveLines(Document.UndoMode.None);
                                FindLinesIntersection();
                                InsertLines(Document.UndoMode.None);
                                Document.ViewManInsert(this, false);
                            }
                            else
                                if (eventArgs.Description == BaseObjectEventDescription.ObjectChanged)
                            {
                                if (parent?.Foil != null)
                                {
                                    RemoveLines(Document.UndoMode.None);
                                    FindLinesIntersection();
                                    CreateLines(null);
                                    this.Document.ViewManRemove(parent, updateOnly: true);
                                    this.Document.ViewManInsert(parent, updateOnly: true);
                                }
                            }
                        }
                        break;

                    case BaseObjectEventDescription.ObjectUndoChanged:
                        // When undo replaces an object with another instance passed in Data, the
                        // reference and any anchors move to that instance.
                        BaseObject newRef = eventArgs.Data as BaseObject;
                        if (newRef != null)
                        {
                            ExChangeReference(eventArgs.Sender, newRef);

                            if (anchorObject1 != null && anchorObject1.Obj == eventArgs.Sender)
                                anchorObject1.Obj = newRef;
                            if (anchorObject2 != null && anchorObject2.Obj == eventArgs.Sender)
                                anchorObject2.Obj = newRef;
                        }
                        break;

                    case BaseObjectEventDescription.ObjectUndoInserted:
                        // Undo that reinserts an anchored or sole referenced object brings the
                        // measure back onto that object's foil; otherwise a placed measure only
                        // rebuilds its segments.
                        if (IsInteresting(eventArgs.Sender, true))
                        {
                            CreateLines(null);
                            Document.Insert(this, eventArgs.Sender.Foil, Document.UndoMode.None);
                        }
                        else if (Foil != null)
                        {
                            Document.ViewManRemove(this, false);
                            RemoveLines(Document.UndoMode.None);
                            CreateLines(null);
                            InsertLines(Document.UndoMode.None);
                            Document.ViewManInsert(this, false);
                        }

                        break;

                    case BaseObjectEventDescription.ObjectDocRemoved:
                    case BaseObjectEventDescription.ObjectUndoRemoved:
                        // When such an object leaves the document the measure is removed without
                        // an undo entry; otherwise a placed measure rebuilds its segments.
                        if (IsInteresting(eventArgs.Sender, true))
                        {
                            Document.Remove(this, Document.UndoMode.None);
                        }
                        else if (Foil != null)
                        {
                            Document.ViewManRemove(this, false);
                            RemoveLines(Document.UndoMode.None);
                            CreateLines(null);
                            InsertLines(Document.UndoMode.None);
                            Document.ViewManInsert(this, false);
                        }
                        break;

                    // The remaining notifications need no action here.
                    case BaseObjectEventDescription.ObjectUndoMaterialDropped:
                        break;

                    case BaseObjectEventDescription.ObjectReferenceDetached:
                        break;

                    case BaseObjectEventDescription.ObjectReferenceReAttached:
                        break;

                    case BaseObjectEventDescription.ObjectAutoUpdated:
                        break;
                }
            }
            finally
            {
                if (backViewManUpdates)
                    Document.EnableAllViewMans(true);
            }
        }

        //===========================================================================
        /// <summary>
        /// Clone this object. Derived classes should override this method
        /// and return a copy of themselves. The clone is used for undo
        /// history (cf. UndoManager.UndoEntry).
        /// </summary>
        /// <returns>The clone.</returns>
        public override object CloneUndo()
        {
            // Unlike Clone, no new GUID is assigned.
            return new BMeasure(this);
        }

        //===========================================================================
        /// <summary>
        /// Returns the type name used in the user interface, cf. PlugInAppKernel.dll, PlugInApp.cs
        /// </summary>
        /// <param name="nameCase">The requested name case.</param>
        /// <returns>The type name as string.</returns>
        public override string GetTypeName(TypeNameCase nameCase)
        {
            // Singular, plural and genitive names come from resources; every other case uses the
            // base name.
            switch (nameCase)
            {
                default:
                    return base.GetTypeName(nameCase);

                case TypeNameCase.Singular:
                    return ResourceHelper.GetString("strMeasureSingular");

                case TypeNameCase.Plural:
                    return ResourceHelper.GetString("strMeasurePlural");

                case TypeNameCase.Genitive:
                    return ResourceHelper.GetString("strMeasureGenitive");
            }
        }

        //===========================================================================
        public override IList PreparePageDialog(CyDialogPageArgs args)
        {
            // Without a page dialog no pages are added; otherwise the title is set and all data
            // events go to the pages.
            if (args.PageDialog == null)
                return null;

            args.PageDialog.Text = ResourceHelper.GetString("strMeasure");
            IList pageList = AddDialogPages(args);
            args.PageDialog.DataEventHandling = PageEventHandlingType.All;

            return pageList;
        }

        //===========================================================================
        public override void OnReconstructReferences()
        {
            // Runs after loading: turns the saved anchor GUIDs and indices into anchor objects,
            // and searches again with FindAnchors when neither main anchor was restored.
            base.OnReconstructReferences();

            // An anchor is restored only when its saved index is non-negative and its GUID finds
            // an object in the document.
            if (anchorObject1Guid != Guid.Empty && anchorObject1Index >= 0)
            {
                BaseObject anchorObject = objectDocument.FindBaseObjectByGuid(anchorObject1Guid) as BaseObject;
                if (anchorObject != null)
                {
                    anchorObject1 = new BaseObjectAnchorPointIndex(anchorObject, anchorObject1Index);
                }
            }
            if (anchorObject2Guid != Guid.Empty && anchorObject2Index >= 0)
            {
                BaseObject anchorObject = objectDocument.FindBaseObjectByGuid(anchorObject2Guid) as BaseObject;
                if (anchorObject != null)
                {
                    anchorObject2 = new BaseObjectAnchorPointIndex(anchorObject, anchorObject2Index);
                }
            }
            if (anchorObject1 == null && anchorObject2 == null)
                FindAnchors(null);

            try
            {
                // Reference pairs are rebuilt in saved order and appended to referenceAnchors; a
                // pair is created even when a lookup finds no object, and any failure is logged
                // and stops the loop.
                for (int i = 0; i < refAnchorObjectsIndeces?.Count; ++i)
                {
                    BaseObject anchorObject1 = objectDocument.FindBaseObjectByGuid(this.refAnchorObjectsGuids[i][0]) as BaseObject;
                    BaseObject anchorObject2 = objectDocument.FindBaseObjectByGuid(this.refAnchorObjectsGuids[i][1]) as BaseObject;
                    BaseObjectAnchorPointIndex anchor1 = new BaseObjectAnchorPointIndex(anchorObject1, this.refAnchorObjectsIndeces[i][0]);
                    BaseObjectAnchorPointIndex anchor2 = new BaseObjectAnchorPointIndex(anchorObject2, this.refAnchorObjectsIndeces[i][1]);
                    this.referenceAnchors.Add(new BaseObjectAnchorPointIndex[] { anchor1, anchor2 });

                }
            }
            catch (Exception e)
            {
                Logging.Log(this, "Couldn't deserialize anchor references: " + e.Message);
            }


            // The deserialization constructor does not subscribe to ChangedObjects, so loaded
            // measures subscribe here.
            Document.ChangedObjects += new ChangeObjectsEventHandler(OnChangedObjects);
        }



        /// <summary>
        /// Cleans a loaded point list: drops points that repeat an earlier one, drops points lying
        /// on the segment from the first point to the point before them, and resets coincident ends
        /// to the first and last remaining points.
        /// </summary>
        public override void OnDeserializationFinished()
        {
            base.OnDeserializationFinished();
            if (points != null && points.Count > 1)
            {
                // Example: points a, b, a, c lose the second a because it matches index 0.
                for (int i = points.Count - 1; i > 0; --i)
                {
                    for (int j = 0; j < i; ++j)
                    {
                        if (points[j].NearEqual(points[i]))
                        {
                            points.RemoveAt(i);
                            break;
                        }
                    }
                }
                // Example: (0,0), (4,0), (2,0) loses (2,0), which lies on (0,0)–(4,0); (0,0),
                // (2,0), (4,0) keeps all three.
                for (int i = points.Count - 1; i > 1; --i)
                {
                    if (new Line3(points[0], points[i - 1]).OnLineSegment(points[i]))
                        points.RemoveAt(i);
                }
            }
            if (p1ch.NearEqual(p2ch) && points != null && points.Count > 0)
            {
                p1ch = points[0];
                p2ch = points[points.Count - 1];
            }
        }
        //===========================================================================
        /// <summary>
        /// Notifies this instance that the passed object has been inserted
        /// into the document.
        /// </summary>
        /// <param name="sendEvents">If true send notification events</param>
        public override void FinalizeInsert(bool sendEvents)
        {
            base.FinalizeInsert(sendEvents);
            // Once inserted, the measure adds its segments to the document as well.
            InsertLines(Document.UndoMode.None);
        }

        //===========================================================================
        /// <summary>
        /// Notifies this instance that the passed object has been removed
        /// from the document.
        /// </summary>
        /// <param name="sendEvents">If true send notification events</param>
        /// <param name="foil">The foil that contains the object.</param>
        public override void FinalizeRemove(bool sendEvents, BFoil foil)
        {
            base.FinalizeRemove(sendEvents, foil);

            // Once removed, the measure takes its segments out of the document as well.
            RemoveLines(Document.UndoMode.None);
        }

        //===========================================================================
        /// <summary>
        /// Called after a foil changed foil.
        /// </summary>
        /// <param name="sourceFoil">The foil the object was a part of.</param>
        /// <param name="destinationFoil">The foil the object is a part of now.</param>
        public override void OnFoilChangedObject(BFoil sourceFoil, BFoil destinationFoil)
        {
            base.OnFoilChangedObject(sourceFoil, destinationFoil);

            // BMeasureText children move with the measure: texts whose parent is this measure, or
            // one of its segments when not already on the destination, change foils with their
            // view representation refreshed.
            var objectsToMove = Document.FindBaseObjectsByType<BMeasureText>(false, null, true);
            foreach (BMeasureText measureText in objectsToMove)
            {
                if (measureText.Parent == this ||
                   (measureText.Parent is BMeasureLine
                      && ((BMeasureLine)measureText.Parent).Parent == this
                      && measureText.Foil != destinationFoil))
                {
                    Document.ViewManRemove(measureText, false);
                    sourceFoil.RemoveBaseObject(measureText);
                    destinationFoil.AddBaseObject(measureText);
                    Document.ViewManInsert(measureText, false);
                }
            }

            // Segments not yet on the destination foil are moved the same way.
            foreach (BMeasureLine line in Lines)
            {
                if (line.Foil != destinationFoil)
                {
                    Document.ViewManRemove(line, false);
                    sourceFoil.RemoveBaseObject(line);
                    destinationFoil.AddBaseObject(line);
                    Document.ViewManInsert(line, false);
                }
            }
        }

        //===========================================================================
        /// <summary>
        /// Serializes the specified info.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // ObjectVersion is set to cClassVersion before the base writes its data, so the
            // deserialization constructor reads every optional field back.
            ObjectVersion = cClassVersion;
            base.GetObjectData(info, context);
            info.AddValue("MeasureType", type);
            info.AddValue("LinesBounded", linesBounded);
            info.AddValue("P1", p1ch);
            info.AddValue("P2", p2ch);
            info.AddValue("Distance", distance);
            info.AddValue("OnLeftSide", onLeftSide);

            // Missing anchors are written with index -1, which OnReconstructReferences skips.
            if (anchorObject1 != null)
            {
                info.AddValue("AnchorObject1Guid", anchorObject1.Obj.ObjectGuid);
                info.AddValue("AnchorObject1Index", anchorObject1.Index);
            }
            else
            {
                info.AddValue("AnchorObject1Guid", Guid.Empty);
                info.AddValue("AnchorObject1Index", -1);
            }
            if (anchorObject2 != null)
            {
                info.AddValue("AnchorObject2Guid", anchorObject2.Obj.ObjectGuid);
                info.AddValue("AnchorObject2Index", anchorObject2.Index);
            }
            else
            {
                info.AddValue("AnchorObject2Guid", Guid.Empty);
                info.AddValue("AnchorObject2Index", -1);
            }

            // Each reference pair is written under index-suffixed keys that match the ones the
            // deserialization constructor reads.
            info.AddValue("refLinesCount", referenceAnchors.Count);
            for (int i = 0; i < referenceAnchors.Count; ++i)
            {
                BaseObjectAnchorPointIndex[] item = referenceAnchors[i];

                info.AddValue("refAnchorObject1Guid" + i, item[0]?.Obj.ObjectGuid);
                info.AddValue("AnchorObject1Index" + i, item[0]?.Index);


                info.AddValue("refAnchorObject2Guid" + i, item[1]?.Obj.ObjectGuid);
                info.AddValue("AnchorObject2Index" + i, item[1]?.Index);
            }

            // Points are saved only for point-list and angle kinds; the others save null.
            Vector3List newPoints = null;
            if (type == MeasureType.MultiNPoints || type == MeasureType.CumulativeNPoints
               || type == MeasureType.Angle)
            {
                newPoints = points;
            }
            info.AddValue("Points", newPoints);
            info.AddValue("Angle", angle);

            info.AddValue("origPoints", OrigPoints);
            info.AddValue("ReferenceLines", ReferenceLines);

            info.AddValue("parentMeasureDisplayType", (int)parentMeasureDisplayType);
            info.AddValue("ShowWrongImperial", ShowWrongImperial);
        }

        /// <summary>
        /// Offers the split into single measures only for MultiAuto and MultiNPoints measures and
        /// returns whether a task was added; a null list throws.
        /// </summary>
        public virtual bool AddCustomTasks(CustomTaskList customTasks)
        {
            if (customTasks == null)
                throw new BaseArgumentNullException("customTasks");

            if (Type != MeasureType.MultiAuto && Type != MeasureType.MultiNPoints)
                return false;

            string separateText = ResourceHelper.GetString("strSeparateToSingleMeasures");
            customTasks.Add(new CustomTask(separateText,
               new EventHandler(OnSeparateToSingleMeasures), Shortcut.None));

            return true;
        }
        #endregion

        #region properties

        public MeasureType Type
        {
            get
            {
                return type;
            }
        }

        /// <summary>
        /// The live segment list, not a copy; CreateLines clears and refills it.
        /// </summary>
        public MeasureLineList Lines
        {
            get
            {
                return lines;
            }
        }

        /// <summary>
        /// Null for measures defined only by their two ends.
        /// </summary>
        public Vector3List Points
        {
            get { return points; }
        }

        public bool LinesBounded
        {
            get
            {
                return linesBounded;
            }
            set
            {
                linesBounded = value;
            }
        }

        /// <summary>
        /// Reads the MeasureProperties the private constructor placed in objectProps.
        /// </summary>
        [AssignableProperty(typeof(ResourceHelper), "strCommonProps", AssignablePropertyType.Base)]
        public MeasureProperties Props
        {
            get
            {
                return objectProps.GetTypedObject(typeof(MeasureProperties)) as MeasureProperties;
            }
        }

        /// <summary>
        /// Offset of the drawn line from the measured points, applied in view coordinates;
        /// MoveDistance recomputes it.
        /// </summary>
        public double Distance
        {
            get
            {
                return distance;
            }
            set
            {
                distance = value;
            }
        }

        public bool OnLeftSide
        {
            get
            {
                return onLeftSide;
            }
        }

        /// <summary>
        /// Returns the stored vector itself, so changes through it move the end.
        /// </summary>
        public Vector3 P1
        {
            get { return p1ch; }
        }

        public Vector3 P2
        {
            get { return p2ch; }
        }

        /// <summary>
        /// When true, Insert2DRep draws lines as they are without building missing segments.
        /// </summary>
        public bool InsertionBeforeUpdate
        {
            get
            {
                return insertionBeforeUpdate;
            }
            set
            {
                insertionBeforeUpdate = value;
            }
        }

        public MultiMeasureDisplayOptions ParentDisplayType
        {
            get { return parentMeasureDisplayType; }
        }

        #endregion

        #region private data
        //=========================================================================
        readonly MeasureType type;
        /// <summary>
        /// distance and onLeftSide place the offset line: onLeftSide picks Perpendicular over
        /// PerpendicularRight.
        /// </summary>
        double distance;
        bool onLeftSide;
        readonly MeasureLineList lines;
        bool linesBounded;
        /// <summary>
        /// The measured ends, moved in place by anchors, Move and Transform.
        /// </summary>
        Vector3 p1ch;
        Vector3 p2ch;
        /// <summary>
        /// Optional point list; for angle measures: leg point, vertex, leg point, display offset.
        /// </summary>
        readonly Vector3List points;
        /// <summary>
        /// Midpoint of the offset line from the last DrawMeasureLines call.
        /// </summary>
        Vector3 normal;
        /// <summary>
        /// The object and anchor point index that p1ch and p2ch follow.
        /// </summary>
        BaseObjectAnchorPointIndex anchorObject1;
        BaseObjectAnchorPointIndex anchorObject2;
        /// <summary>
        /// Saved anchor data read while loading and used only by OnReconstructReferences.
        /// </summary>
        readonly Guid anchorObject1Guid;
        readonly Guid anchorObject2Guid;
        readonly int anchorObject1Index;
        readonly int anchorObject2Index;
        /// <summary>
        /// Saved reference anchor data, one entry per pair, resolved in OnReconstructReferences.
        /// </summary>
        readonly List<Guid[]> refAnchorObjectsGuids;
        readonly List<int[]> refAnchorObjectsIndeces;
        bool insertionBeforeUpdate;
        bool isDisposed;
        /// <summary>
        /// Angle in radians, set by PaintAngleMeasure and wrapped there into 0 to 2π.
        /// </summary>
        double angle;
        MultiMeasureDisplayOptions parentMeasureDisplayType;

        /// <summary>
        /// Set only while loading; saved and restored as it is.
        /// </summary>
        public bool ShowWrongImperial { get; private set; }
        /// <summary>
        /// Points where end ticks are drawn; CreateMeasureTypes rebuilds the list.
        /// </summary>
        internal Vector3List OrigPoints { get; private set; }
        private bool isHeightMeasureType
        {
            get { return type == MeasureType.Height1 || type == MeasureType.Height2; }
        }

        /// <summary>
        /// One solid black fill shared by every instance for ticks and the angle outline.
        /// </summary>
        protected static readonly HatchFillProperties fillProps =
           new HatchFillProperties(FillStyle.Solid, System.Drawing.Color.Black);

        /// <summary>
        /// Set for measures that are part of a BMeasureMulti.
        /// </summary>
        BMeasureMulti parent = null;
        public BMeasureMulti ParentMeasure
        {
            get { return parent; }
            set { parent = value; }
        }
        /// <summary>
        /// Get-only, so only constructors assign it; FindLinesIntersection edits its lines in
        /// place.
        /// </summary>
        public Line3List ReferenceLines { get; }

        /// <summary>
        /// Replaces a multi measure with one Single measure per segment inside one undo entry, then
        /// removes this measure.
        /// </summary>
        void OnSeparateToSingleMeasures(object sender, EventArgs e)
        {
            if (Type != MeasureType.MultiAuto && Type != MeasureType.MultiNPoints)
                return;
            if (this.Document == null || Lines == null)
                return;
            string separateText = ResourceHelper.GetString("strSeparateToSingleMeasures");
            Document.DocUndoManager.OpenEntry(UndoManager.UndoType.Inserted, separateText);
            ViewMap2D viewMap = null;
            // View-specific copies go only into the view map of a BView2D foil; without one they
            // are not inserted.
            if (IsViewSpecific && Foil != null)
            {
                BView2D view2D = Foil as BView2D;
                if (view2D != null && view2D.View != null)
                {
                    viewMap = view2D.View.ViewMap as ViewMap2D;
                }
            }
            foreach (BMeasureLine line in Lines)
            {
                // A failure on one segment is logged and the remaining segments continue.
                try
                {
                    if (line == null)
                        continue;
                    Vector3 p = new Vector3(line.P1);
                    Vector3 p2 = new Vector3(line.P2);
                    // This constructor takes no view, so each new measure anchors its ends through
                    // FindViewMan2D.
                    BMeasure singleMeasure = new BMeasure(Document, IsViewSpecific,
                       p, p2, Distance, OnLeftSide,
                       MeasureType.Single, new MeasureProperties(this.Props));
                    if (singleMeasure.IsViewSpecific)
                    {
                        if (viewMap != null)
                            Document.InsertExclusively(singleMeasure, viewMap, Document.UndoMode.CreateItem);
                    }
                    else
                    {
                        Document.Insert(singleMeasure, Foil, Document.UndoMode.CreateItem);
                    }
                }
                catch (Exception me)
                {
                    Logging.Log(this, "OnSeparateToSingleMeasures", me.Message, LoggingType.Debug);
                }
            }
            // The undo entry is closed before this measure is removed.
            Document.DocUndoManager.CloseEntry();
            Document.Remove(this);
        }
        #endregion
        //=========================================================================
        /// <summary>
        /// Gets the (draw) Vector3 of the different Height From <paramref name="p1"/> to
        /// <paramref name="p2"/>.
        /// </summary>
        /// <param name="obj">BaseObject containing the measure Props.</param>
        /// <param name="p1">Vector 1</param>
        /// <param name="p2">Vector 2</param>
        /// <returns>Vector3 diferenzially to levels.</returns>
        internal static Vector3 GetPairLineDisplayInUnit(BaseObject obj, Vector3 p1, Vector3 p2)
        {
            // Returns p2 - p1 projected onto the view plane for view-specific objects, otherwise
            // with z set to 0; null when either point is null. Example outside view-specific use:
            // p1 (0,0,1), p2 (3,4,5) gives (3,4,0).
            if (p1 == null || p2 == null)
                return null;

            if (obj == null)
                return p2 - p1;

            try
            {
                // For view specific BObject cases we use the view plane to
                // create the correct text line.
                if (obj.IsViewSpecific)
                {
                    // The foil comes from the object, else from a segment's parent measure, else
                    // from the active view.
                    BFoil foil = obj.objectFoil;
                    if (foil == null)
                    {
                        BMeasureLine line = obj as BMeasureLine;
                        if (line != null && line.Parent != null)
                            foil = line.Parent.Foil;
                    }
                    if (foil == null)
                    {
                        foil = Application.ActiveView.ViewMap.ViewFoil;
                    }
                    var view = foil as BView;
                    if (view != null && view.View != null)
                    {
                        var vMan2d = view.View.ViewMap.ViewMan as ViewMan2D;
                        if (vMan2d != null)
                        {
                            Plane viewPln;
                            // Plan views on a child foil that implements IFoilPlane use that
                            // foil's child view plane.
                            if (vMan2d is ViewManPlan)
                            {
                                if (obj.objectFoil is IFoilPlane)
                                {
                                    // for child foils we use the child plane
                                    var childPlane = obj.objectFoil as IFoilPlane;
                                    viewPln = childPlane.ChildViewPlane;
                                }
                                else
                                {
                                    viewPln = vMan2d.ViewPlane;
                                }
                            }
                            else
                            {
                                viewPln = vMan2d.ViewPlane;
                            }

                            if (viewPln != null)
                            {
                                // The projected start is subtracted, so only in-plane movement
                                // remains.
                                var pr0 = viewPln.Project(p1);
                                return viewPln.Project(p2) - pr0;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error falls through to the flattened difference below.
                Logging.Log(null, ex);
            }
            var l = p2 - p1;
            l.z = 0;
            return l;
        }
        /// <summary>
        /// Angle measures offer two offsets, Points[2] with y negated and Points[0] with x negated,
        /// e.g. Points[2] (1,2,0) gives (1,-2,0); other kinds add nothing and return false.
        /// </summary>
        public bool AddToggleOffsets(Vector3List toggleOffsets, Modifications modification)
        {
            if (type != MeasureType.Angle)
                return false;

            toggleOffsets.Add(new Vector3(Points[2].x, -Points[2].y, Points[2].z));
            toggleOffsets.Add(new Vector3(-Points[0].x, Points[0].y, Points[0].z));

            return true;
        }
        public void TransformToggleOffset(Vector3 toggleOffset)
        {

        }
    }
}
