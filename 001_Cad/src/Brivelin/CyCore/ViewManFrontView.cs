using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Drawing;

using Brivelin.CyUtil;

using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyMath.Collections;

using Brivelin.CyGUI.Drawing;

using Brivelin.CyCore.Hatchures;
using Brivelin.CyCore.CyGuiObjects;
using Brivelin.CyCore.Foils;
using Brivelin.CyCore.Collections;
using Brivelin.CyCore.V2D;
using Brivelin.CyCore.Text;
using Brivelin.CyCore.Objects;

namespace Brivelin.CyCore
{
    /// <summary>
    /// Class <c>ViewManFrontView</c> is a <c>ViewMan</c> responsible for two-dimensional
    /// screen views.
    /// A front view in its behavior is somewhat comparable to a standard two-dimensional
    /// CAD program, but also in concept much different from them. Most obvious thing is
    /// that the view window can be interactively rotated and perspectives can quickly
    /// and flexible be changed by rotating the object in spherical coordinates.
    /// </summary>
    [Serializable]
    public class ViewManFrontView : ViewMan2D
    {
        #region Concstructors

        /// <summary>
        /// Creates a new instance of class <c>ViewManFrontView</c>.
        /// <param name="viewTrans">View behavior template.</pa>
        /// <param name="doc">Document to which the created <c>ViewMan</c> instance belongs to.</param>
        /// </summary>
        public ViewManFrontView (Matrix4 viewTrans, Document doc) : base (doc, viewTrans) { }

        /// <summary>
        /// Creates a new instance of class <c>ViewManFrontView</c> by copying another <c>ViewManFrontView</c> object.
        /// <param name="source">Source object (must not be <c>null</c>).</param>
        /// </summary>
        public ViewManFrontView (ViewManFrontView source) : base (source) { }

        #endregion

        #region Serialization

        /// <summary>
        /// Protected constructor for reserialization of ViewManFrontView objects.
        /// </summary>
        protected ViewManFrontView (SerializationInfo info, StreamingContext context) : base (info, context) { }
        #endregion

        /// <summary>
        /// Creates a copy of this view manager that gets a new identity.
        /// </summary>
        /// <returns>The copy.</returns>
        public override object Clone ()
        {
            // The copy constructor carries over all state, including the identity; a fresh Guid
            // keeps the clone from being mistaken for this view manager.
            ViewManFrontView clone = new ViewManFrontView (this);
            clone.viewManGuid = Guid.NewGuid ();
            return clone;
        }

        /// <summary>
        /// See method GetAnchorPointIndex of <c>base class</c> for information.
        /// </summary>
        /// <param name="viewMap">See method GetAnchorPointIndex of <c>base class</c> for information.</param>
        /// <param name="baseObject">See method GetAnchorPointIndex of <c>base class</c> for information.</param>
        /// <param name="point">See method GetAnchorPointIndex of <c>base class</c> for information.</param>
        /// <returns>See method GetAnchorPointIndex of <c>base class</c> for information.</returns>
        public override int GetAnchorPointIndex (ViewMap2D viewMap, BaseObject baseObject, Vector3 point)
        {
            // All three arguments are required; a null one throws instead of returning -1, so
            // callers can tell a bad call from a point that is not an anchor.
            if (viewMap == null)
            {
                throw new BaseArgumentNullException ("viewMap");
            }

            if (baseObject == null)
            {
                throw new BaseArgumentNullException ("baseObject");
            }

            if (point == null)
            {
                throw new BaseArgumentNullException ("point");
            }

            // Objects that offer no anchor points give -1 rather than an exception; -1 is the "not
            // found" value for every later exit too.
            if (! (baseObject is IAnchorPointsProvider))
            {
                return -1;
            }

            IAnchorPointsProvider provider = baseObject as IAnchorPointsProvider;

            if (provider.AnchorPoints == null)
            {
                return -1;
            }

            // The anchor point list is given in BConstructionalElement coordinates, so the points
            // have to be transformed with the inverted object's transformation matrix.

            DefaultFrontViewObject front = baseObject as DefaultFrontViewObject;
            // Only a DefaultFrontViewObject whose parent is a BConstructionalElement has a
            // transformation to undo; any other provider yields -1 before the anchor list is
            // touched.
            BConstructionalElement con = null;

            if (front != null)
            {
                con = front.ParentObject as BConstructionalElement;
            }

            if (front == null || con == null)
            {
                return -1;
            }

            // The same matrix is used to undo the change below, so the list ends up in its stored
            // coordinates again if it is read only once here.
            Matrix4 modelTrans = con.Transformation.Matrix;

            // The anchor points are stored in parent coordinates, we need local concstructional element coordinates.
            provider.AnchorPoints.Transform (modelTrans.Inverse ());

            // The search point and each anchor point are both projected into view manager
            // coordinates and compared as 2D points, so depth along the viewing direction is
            // ignored and two anchors differing only in depth match alike.
            Vector2 vmcPoint = new Vector2 (WCtoViewManC (point));

            // Find it...
            for (int i = 0; i < provider.AnchorPoints.Count; ++i)
            {
                // NearEqual is a tolerance test, so the first anchor within tolerance wins; with
                // several close anchors the lowest index is returned.
                if (new Vector2 (WCtoViewManC (provider.AnchorPoints [i])).NearEqual (vmcPoint))
                {
                    // The anchor list is shared object state and was changed in place above; it
                    // must be transformed back before every return, or the object keeps the
                    // inverted coordinates.
                    provider.AnchorPoints.Transform (modelTrans);
                    return i;
                }
            }

            // Set back the anchor points.
            provider.AnchorPoints.Transform (modelTrans);

            // Reached when no anchor matches, and also when the anchor list is empty.
            return -1;
        }

        /// <summary>
        /// See method GetMeasureIntersectionPoints of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method GetMeasureIntersectionPoints of <c>base class</c> for information.</param>
        /// <param name="ml">See method GetMeasureIntersectionPoints of <c>base class</c> for information.</param>
        /// <returns>See method GetMeasureIntersectionPoints of <c>base class</c> for information.</returns>
        protected override Vector3List GetMeasureIntersectionPoints (BaseObject baseObject, Line3 ml)
        {
            // Returns null, not an empty list, when the object has no measure lines, is not a
            // front view object, or no line crosses; callers must test for null.
            IMeasureIntersectionLinesProvider mp = baseObject as IMeasureIntersectionLinesProvider;

            if (mp == null)
            {
                return null;
            }

            // Same parent rule as in GetAnchorPointIndex: without a BConstructionalElement parent
            // there is no transformation to undo, so nothing is computed.
            DefaultFrontViewObject front = mp as DefaultFrontViewObject;
            BConstructionalElement con = null;

            if (front != null)
            {
                con = front.ParentObject as BConstructionalElement;
            }

            if (front == null || con == null)
            {
                return null;
            }

            // The measure intersection lines are relative to the transformation of the construction 
            // element we need to transform them temporarily to fit the context.

            Matrix4 modelTrans = con.Transformation.Matrix;

            // The measure intersection lines are stored in parent coordinates, we need local concstructional element coordinates.
            mp.MeasureIntersectionLines.Transform (modelTrans.Inverse ());

            // Created lazily on the first crossing, so null means "no crossing" and an empty list
            // never comes back.
            Vector3List retList = null;
            // The measuring line and each object line are projected to 2D, so crossings are found
            // in the plane of this view and then mapped back to world coordinates.
            Line2 vml = new Line2 (WCtoViewManC (ml));

            foreach (Line3 ol in mp.MeasureIntersectionLines)
            {
                Line2 vol = new Line2 (WCtoViewManC (ol));

                Intersection2.LineIntersectionResult resultVol = Intersection2.IntersectionTwoLines (vml, vol);

                // Only a proper crossing counts; lines that merely hit in another way, such as
                // overlapping ones, add no point.
                if (resultVol.Hit && resultVol.Type == Intersection2.LineIntersectionType.Cross)
                {
                    Vector3 pointSol = ViewManCtoWC (resultVol.IntersectionPoint);

                    if (retList == null)
                    {
                        retList = new Vector3List ();
                    }

                    // Several object lines can cross the measuring line at nearly the same place,
                    // for example at a shared corner; points within NearEqual tolerance of one
                    // already found are dropped, so each spot appears once.
                    bool add = true;

                    foreach (Vector3 p2 in retList)
                    {
                        if (p2.NearEqual (pointSol))
                        {
                            add = false;
                            break;
                        }
                    }

                    if (add)
                    {
                        retList.Add (pointSol);
                    }
                }
            }

            // Restore old transformation.
            mp.MeasureIntersectionLines.Transform (modelTrans);

            // Restoring the lines above must run before this return; an exception inside the loop
            // would leave them in local coordinates.
            return retList;
        }

        /// <summary>
        /// See method CreateViewMap of <c>base class</c> for information.
        /// </summary>
        /// <param name="view">The view for which a <c>ViewMap</c> object shall be created.</param>
        /// <returns>The created <c>ViewMap</c>. May not be <c>null</c>.</returns>
        public override IViewMap CreateViewMap (IView view)
        {
            // A null view is rejected so the created map never lacks its view.
            if (view == null)
            {
                throw new BaseArgumentNullException ("view");
            }

            // Every view of this manager gets a front view map tied to this manager instance.
            return new Brivelin.CyCore.V2D.FrontViewMap2D (view, this);
        }

        /// <summary>
        /// Delete all objects in view specific foils. Baseobjects have to be removed.
        /// </summary>
        /// <param name="updateOnly">Set to <c>True</c> if objects are only updated.</param>
        public override void RemoveAllObjects (bool updateOnly)
        {
            // Every base object of the document group is visited, not only those drawn here; each
            // one drops only its representation in this view manager.
            foreach (IBaseObject bo in document.DocumentGroup.BaseObjectList)
            {
                // Delete this instance of the image object in each view
                ((BaseObject)bo).RemoveRepresentation (this, updateOnly);
            }
        }

        /// <summary>
        /// See method FindBaseObjectsIntersectedByLine of <c>base class</c> for information.
        /// </summary>
        /// <param name="line2D">See method FindBaseObjectsIntersectedByLine of <c>base class</c> for information.</param>
        /// <param name="filterType">See method FindBaseObjectsIntersectedByLine of <c>base class</c> for information.</param>
        /// <returns>See method FindBaseObjectsIntersectedByLine of <c>base class</c> for information.</returns>
        protected override BaseObjectCollList FindBaseObjectsIntersectedByLine (Line2 line2D, Type filterType)
        {
            // Returns null, not an empty list, when nothing is stored or nothing is hit.
            if (ObjectV2DDictionary.Count == 0)
            {
                return null;
            }

            // At currently only one object a time is stored in this type of ViewMan...

            // Find first DefaultFrontViewObject
            DefaultFrontViewObject froObj = null;

            // Only the first DefaultFrontViewObject is used; any further objects in the dictionary
            // are not tested.
            foreach (BaseObjectV2DObjectListPair kvp in ObjectV2DDictionary)
            {
                froObj = kvp.Key as DefaultFrontViewObject;

                if (froObj != null)
                {
                    break;
                }
            }

            if (froObj == null)
            {
                return null;
            }

            BaseObjectCollList retList = null;

            // Set the measure intersection lines in world coordinates:
            Line3List mes = new Line3List ();

            foreach (Line3 l in froObj.MeasureIntersectionLines)
            {
                // Each line is copied before transforming, so the object's own measure lines stay
                // unchanged, unlike the in-place transform in GetMeasureIntersectionPoints.
                Line3 l2 = new Line3 (l);
                l2.Transform (froObj.Transformation.InverseMatrix);
                mes.Add (l2);
            }

            foreach (Line3 l in mes)
            {
                // The Line3 is turned into a Line2 directly, with no WCtoViewManC step, so line2D
                // must already be in the same plane coordinates as these transformed lines.
                Intersection2.LineIntersectionResult attemptLw = Intersection2.IntersectionTwoLines (line2D,  new Line2 (l));

                if (attemptLw.Hit && attemptLw.Type == Intersection2.LineIntersectionType.Cross)
                {
                    if (retList == null)
                    {
                        retList = new BaseObjectCollList ();
                    }

                    // One crossing is enough to report the object; the break keeps it from being
                    // added once per crossing line.
                    retList.Add (froObj);
                    break;
                }
            }

            return retList;
        }

        #region ViewMan Member Overrides

        //-----------------------------------
        // ViewMan Member Overrides
        //-----------------------------------
        #region Object Insertion

        /// <summary>
        /// Property <c>PrefersViewSpecific</c> overrides the virtual <c>ViewMan</c> base class property
        /// in order to tell that a <c>ViewManFrontView</c> object prefers view-specific inserting
        /// data if some <c>BaseObject</c> is inserting data. It means that objects inserted by
        /// <c>ViewManFrontView</c> will not be visible by objects of other <c>ViewMan</c> types
        /// and vice versa these will not be visible by this type.
        /// </summary>
        public override bool PrefersViewSpecific
        {
            get
            {
                // Always true, so inserted data stays on this view's own foil and is not shared
                // with other view manager types.
                return true;
            }
        }
        #endregion
        /// <summary>
        /// See method InsertPoint of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertPoint of <c>base class</c> for information.</param>
        /// <param name="point">See method InsertPoint of <c>base class</c> for information.</param>
        /// <param name="markerProps">See method InsertPoint of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertPoint of <c>base class</c> for information.</param>
        /// <param name="priority">See method InsertPoint of <c>base class</c> for information.</param>
        public override void InsertPoint (BaseObject  baseObject, Vector3 point, MarkerProperties markerProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // Every insert override applies this gate: only objects whose foil name equals the
            // view foil name are drawn here, and objects with no foil are skipped without error.
            // Names are compared, not foil instances, so two foils with the same name both pass.
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoint (baseObject, point, markerProps, objectBehaviorFlags, priority);
            }
        }

        /// <summary>
        /// See method InsertPoint of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertPoint of <c>base class</c> for information.</param>
        /// <param name="point">See method InsertPoint of <c>base class</c> for information.</param>
        /// <param name="markerProps">See method InsertPoint of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertPoint of <c>base class</c> for information.</param>
        public override void InsertPoint (BaseObject baseObject, Vector3 point, MarkerProperties markerProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                // Overloads without a priority use the object's own DrawingPriority.
                base.InsertPoint (baseObject, point, markerProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        /// <summary>
        /// See method InsertLineSegment of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertLineSegment of <c>base class</c> for information.</param>
        /// <param name="point1">See method InsertLineSegment of <c>base class</c> for information.</param>
        /// <param name="point2">See method InsertLineSegment of <c>base class</c> for information.</param>
        /// <param name="lineProps">See method InsertLineSegment of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertLineSegment of <c>base class</c> for information.</param>
        /// <param name="priority">See method InsertLineSegment of <c>base class</c> for information.</param>
        public override void InsertLineSegment (BaseObject  baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertLineSegment (baseObject, point1, point2, lineProps, objectBehaviorFlags, priority);
            }
        }

        /// <summary>
        /// See method InsertLineSegment of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertLineSegment of <c>base class</c> for information.</param>
        /// <param name="point1">See method InsertLineSegment of <c>base class</c> for information.</param>
        /// <param name="point2">See method InsertLineSegment of <c>base class</c> for information.</param>
        /// <param name="lineProps">See method InsertLineSegment of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertLineSegment of <c>base class</c> for information.</param>
        public override void InsertLineSegment (BaseObject  baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertLineSegment (baseObject, point1, point2, lineProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        /// <summary>
        /// See method InsertLineSegment of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertLineSegment of <c>base class</c> for information.</param>
        /// <param name="point1">See method InsertLineSegment of <c>base class</c> for information.</param>
        /// <param name="point2">See method InsertLineSegment of <c>base class</c> for information.</param>
        /// <param name="lineProps">See method InsertLineSegment of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertLineSegment of <c>base class</c> for information.</param>
        /// <param name="priority">See method InsertLineSegment of <c>base class</c> for information.</param>
        public override void InsertLineSegment (BaseObject  baseObject, Vector2 point1, Vector2 point2, LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertLineSegment (baseObject, point1, point2, lineProps, objectBehaviorFlags, priority);
            }
        }

        /// <summary>
        /// See method InsertLineSegment of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertLineSegment of <c>base class</c> for information.</param>
        /// <param name="point1">See method InsertLineSegment of <c>base class</c> for information.</param>
        /// <param name="point2">See method InsertLineSegment of <c>base class</c> for information.</param>
        /// <param name="lineProps">See method InsertLineSegment of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertLineSegment of <c>base class</c> for information.</param>
        public override void InsertLineSegment (BaseObject baseObject, Vector2 point1, Vector2 point2, LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertLineSegment (baseObject, point1, point2, lineProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        /// <summary>
        /// See method InsertInfiniteLine of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertInfiniteLine of <c>base class</c> for information.</param>
        /// <param name="point1">See method InsertInfiniteLine of <c>base class</c> for information.</param>
        /// <param name="point2">See method InsertInfiniteLine of <c>base class</c> for information.</param>
        /// <param name="lineProps">See method InsertInfiniteLine of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertInfiniteLine of <c>base class</c> for information.</param>
        /// <param name="priority">See method InsertInfiniteLine of <c>base class</c> for information.</param>
        public override void InsertInfiniteLine (BaseObject  baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertInfiniteLine (baseObject, point1, point2, lineProps, objectBehaviorFlags, priority);
            }
        }

        /// <summary>
        /// See method InsertInfiniteLine of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertInfiniteLine of <c>base class</c> for information.</param>
        /// <param name="point1">See method InsertInfiniteLine of <c>base class</c> for information.</param>
        /// <param name="point2">See method InsertInfiniteLine of <c>base class</c> for information.</param>
        /// <param name="lineProps">See method InsertInfiniteLine of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertInfiniteLine of <c>base class</c> for information.</param>
        public override void InsertInfiniteLine (BaseObject  baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertInfiniteLine (baseObject, point1, point2, lineProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        /// <summary>
        /// See method InsertArc3 of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertArc3 of <c>base class</c> for information.</param>
        /// <param name="arc">See method InsertArc3 of <c>base class</c> for information.</param>
        /// <param name="numSegments">See method InsertArc3 of <c>base class</c> for information.</param>
        /// <param name="lineProps">See method InsertArc3 of <c>base class</c> for information.</param>
        /// <param name="fillProps">See method InsertArc3 of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertArc3 of <c>base class</c> for information.</param>
        /// <param name="priority">See method InsertArc3 of <c>base class</c> for information.</param>
        public override void InsertArc3 (BaseObject baseObject, Arc3 arc, int numSegments, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertArc3 (baseObject, arc, numSegments, lineProps, fillProps, objectBehaviorFlags, priority);
            }
        }

        /// <summary>
        /// See method InsertArc3 of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertArc3 of <c>base class</c> for information.</param>
        /// <param name="arc">See method InsertArc3 of <c>base class</c> for information.</param>
        /// <param name="numSegments">See method InsertArc3 of <c>base class</c> for information.</param>
        /// <param name="lineProps">See method InsertArc3 of <c>base class</c> for information.</param>
        /// <param name="fillProps">See method InsertArc3 of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertArc3 of <c>base class</c> for information.</param>
        public override void InsertArc3 (BaseObject baseObject, Arc3 arc, int numSegments, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertArc3 (baseObject, arc, numSegments, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        /// <summary>
        /// See method InsertRect of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertRect of <c>base class</c> for information.</param>
        /// <param name="pt1">See method InsertRect of <c>base class</c> for information.</param>
        /// <param name="pt2">See method InsertRect of <c>base class</c> for information.</param>
        /// <param name="pt3">See method InsertRect of <c>base class</c> for information.</param>
        /// <param name="pt4">See method InsertRect of <c>base class</c> for information.</param>
        /// <param name="lineProps">See method InsertRect of <c>base class</c> for information.</param>
        /// <param name="fillProps">See method InsertRect of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertRect of <c>base class</c> for information.</param>
        /// <param name="priority">See method InsertRect of <c>base class</c> for information.</param>
        public override void InsertRect (BaseObject baseObject, Vector3 pt1, Vector3 pt2, Vector3 pt3, Vector3 pt4, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertRect (baseObject, pt1, pt2, pt3, pt4, lineProps, fillProps, objectBehaviorFlags, priority);
            }
        }

        /// <summary>
        /// See method InsertRect of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertRect of <c>base class</c> for information.</param>
        /// <param name="pt1">See method InsertRect of <c>base class</c> for information.</param>
        /// <param name="pt2">See method InsertRect of <c>base class</c> for information.</param>
        /// <param name="pt3">See method InsertRect of <c>base class</c> for information.</param>
        /// <param name="pt4">See method InsertRect of <c>base class</c> for information.</param>
        /// <param name="lineProps">See method InsertRect of <c>base class</c> for information.</param>
        /// <param name="fillProps">See method InsertRect of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertRect of <c>base class</c> for information.</param>
        public override void InsertRect (BaseObject baseObject, Vector3 pt1, Vector3 pt2, Vector3 pt3, Vector3 pt4, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertRect (baseObject, pt1, pt2, pt3, pt4, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        /// <summary>
        /// See method InsertImage of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertImage of <c>base class</c> for information.</param>
        /// <param name="pt1">See method InsertImage of <c>base class</c> for information.</param>
        /// <param name="pt2">See method InsertImage of <c>base class</c> for information.</param>
        /// <param name="pt3">See method InsertImage of <c>base class</c> for information.</param>
        /// <param name="pt4">See method InsertImage of <c>base class</c> for information.</param>
        /// <param name="lineProps">See method InsertImage of <c>base class</c> for information.</param>
        /// <param name="fillProps">See method InsertImage of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertImage of <c>base class</c> for information.</param>
        /// <param name="priority">See method InsertImage of <c>base class</c> for information.</param>
        public override void InsertImage (BaseObject baseObject, Vector3 pt1, Vector3 pt2, Vector3 pt3, Vector3 pt4, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertImage (baseObject, pt1, pt2, pt3, pt4, lineProps, fillProps, objectBehaviorFlags, priority);
            }
        }

        /// <summary>
        /// See method InsertImage of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertImage of <c>base class</c> for information.</param>
        /// <param name="pt1">See method InsertImage of <c>base class</c> for information.</param>
        /// <param name="pt2">See method InsertImage of <c>base class</c> for information.</param>
        /// <param name="pt3">See method InsertImage of <c>base class</c> for information.</param>
        /// <param name="pt4">See method InsertImage of <c>base class</c> for information.</param>
        /// <param name="lineProps">See method InsertImage of <c>base class</c> for information.</param>
        /// <param name="fillProps">See method InsertImage of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertImage of <c>base class</c> for information.</param>
        public override void InsertImage (BaseObject baseObject, Vector3 pt1, Vector3 pt2, Vector3 pt3, Vector3 pt4, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertImage (baseObject, pt1, pt2, pt3, pt4, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        /// <summary>
        /// See method InsertPoly3Ex of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertPoly3Ex of <c>base class</c> for information.</param>
        /// <param name="poly">See method InsertPoly3Ex of <c>base class</c> for information.</param>
        /// <param name="lineProps">See method InsertPoly3Ex of <c>base class</c> for information.</param>
        /// <param name="fillProps">See method InsertPoly3Ex of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertPoly3Ex of <c>base class</c> for information.</param>
        /// <param name="priority">See method InsertPoly3Ex of <c>base class</c> for information.</param>
        public override void InsertPoly3Ex (BaseObject baseObject, Poly3Ex poly, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoly3Ex (baseObject, poly, lineProps, fillProps, objectBehaviorFlags, priority);
            }
        }

        /// <summary>
        /// See method InsertPoly3Ex of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertPoly3Ex of <c>base class</c> for information.</param>
        /// <param name="poly">See method InsertPoly3Ex of <c>base class</c> for information.</param>
        /// <param name="lineProps">See method InsertPoly3Ex of <c>base class</c> for information.</param>
        /// <param name="fillProps">See method InsertPoly3Ex of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertPoly3Ex of <c>base class</c> for information.</param>
        public override void InsertPoly3Ex (BaseObject baseObject, Poly3Ex poly, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoly3Ex (baseObject, poly, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        /// <summary>
        /// See method InsertPoly3 of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertPoly3 of <c>base class</c> for information.</param>
        /// <param name="poly">See method InsertPoly3 of <c>base class</c> for information.</param>
        /// <param name="lineProps">See method InsertPoly3 of <c>base class</c> for information.</param>
        /// <param name="fillProps">See method InsertPoly3 of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertPoly3 of <c>base class</c> for information.</param>
        /// <param name="priority">See method InsertPoly3 of <c>base class</c> for information.</param>
        public override void InsertPoly3 (BaseObject baseObject, Poly3 poly, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoly3 (baseObject, poly, lineProps, fillProps, objectBehaviorFlags, priority);
            }
        }

        /// <summary>
        /// See method InsertPoly3 of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertPoly3 of <c>base class</c> for information.</param>
        /// <param name="poly">See method InsertPoly3 of <c>base class</c> for information.</param>
        /// <param name="lineProps">See method InsertPoly3 of <c>base class</c> for information.</param>
        /// <param name="fillProps">See method InsertPoly3 of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertPoly3 of <c>base class</c> for information.</param>
        public override void InsertPoly3 (BaseObject baseObject, Poly3 poly, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoly3 (baseObject, poly, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        /// <summary>
        /// See method InsertPoly2Ex of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertPoly2Ex of <c>base class</c> for information.</param>
        /// <param name="poly">See method InsertPoly2Ex of <c>base class</c> for information.</param>
        /// <param name="lineProps">See method InsertPoly2Ex of <c>base class</c> for information.</param>
        /// <param name="fillProps">See method InsertPoly2Ex of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertPoly2Ex of <c>base class</c> for information.</param>
        /// <param name="priority">See method InsertPoly2Ex of <c>base class</c> for information.</param>
        public override void InsertPoly2Ex (BaseObject baseObject, Poly2Ex poly, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoly2Ex (baseObject, poly, lineProps, fillProps, objectBehaviorFlags, priority);
            }
        }

        /// <summary>
        /// See method InsertPoly2Ex of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertPoly2Ex of <c>base class</c> for information.</param>
        /// <param name="poly">See method InsertPoly2Ex of <c>base class</c> for information.</param>
        /// <param name="lineProps">See method InsertPoly2Ex of <c>base class</c> for information.</param>
        /// <param name="fillProps">See method InsertPoly2Ex of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertPoly2Ex of <c>base class</c> for information.</param>
        public override void InsertPoly2Ex (BaseObject baseObject, Poly2Ex poly, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoly2Ex (baseObject, poly, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        /// <summary>
        /// See method InsertPoly2 of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertPoly2 of <c>base class</c> for information.</param>
        /// <param name="poly">See method InsertPoly2 of <c>base class</c> for information.</param>
        /// <param name="lineProps">See method InsertPoly2 of <c>base class</c> for information.</param>
        /// <param name="fillProps">See method InsertPoly2 of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertPoly2 of <c>base class</c> for information.</param>
        /// <param name="priority">See method InsertPoly2 of <c>base class</c> for information.</param>
        public override void InsertPoly2 (BaseObject baseObject, Poly2 poly, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoly2 (baseObject, poly, lineProps, fillProps, objectBehaviorFlags, priority);
            }
        }

        /// <summary>
        /// See method InsertPoly2 of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertPoly2 of <c>base class</c> for information.</param>
        /// <param name="poly">See method InsertPoly2 of <c>base class</c> for information.</param>
        /// <param name="lineProps">See method InsertPoly2 of <c>base class</c> for information.</param>
        /// <param name="fillProps">See method InsertPoly2 of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertPoly2 of <c>base class</c> for information.</param>
        public override void InsertPoly2 (BaseObject baseObject, Poly2 poly, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoly2 (baseObject, poly, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        /// <summary>
        /// See method InsertPoly3ExList of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertPoly3ExList of <c>base class</c> for information.</param>
        /// <param name="polyList">See method InsertPoly3ExList of <c>base class</c> for information.</param>
        /// <param name="lineProps">See method InsertPoly3ExList of <c>base class</c> for information.</param>
        /// <param name="fillProps">See method InsertPoly3ExList of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertPoly3ExList of <c>base class</c> for information.</param>
        /// <param name="priority">See method InsertPoly3ExList of <c>base class</c> for information.</param>
        public override void InsertPoly3ExList (BaseObject baseObject, Poly3ExList polyList, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoly3ExList (baseObject, polyList, lineProps, fillProps, objectBehaviorFlags, priority);
            }
        }

        /// <summary>
        /// See method InsertPoly3ExList of <c>base class</c> for information.
        /// </summary>
        /// <param name="baseObject">See method InsertPoly3ExList of <c>base class</c> for information.</param>
        /// <param name="polyList">See method InsertPoly3ExList of <c>base class</c> for information.</param>
        /// <param name="lineProps">See method InsertPoly3ExList of <c>base class</c> for information.</param>
        /// <param name="fillProps">See method InsertPoly3ExList of <c>base class</c> for information.</param>
        /// <param name="objectBehaviorFlags">See method InsertPoly3ExList of <c>base class</c> for information.</param>
        public override void InsertPoly3ExList (BaseObject baseObject, Poly3ExList polyList, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertPoly3ExList (baseObject, polyList, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        /// <summary>
        /// Text is gated by the same foil name test as the shapes.
        /// </summary>
        public override void InsertText (BaseObject baseObject, Vector3 position, string text, Font font, double worldHeight, double worldWidth, double angle, Color color, int lineCount, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertText (baseObject, position, text, font, worldHeight, worldWidth, angle, color, lineCount, objectBehaviorFlags, priority);
            }
        }

        public override void InsertText (BaseObject baseObject, Vector3 position, string text, Font font, double worldHeight, double worldWidth, double angle, Color color, int lineCount, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertText (baseObject, position, text, font, worldHeight, worldWidth, angle, color, lineCount, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        public override void InsertText (BaseObject baseObject, Vector3 position, string text, Font font, double worldHeight, double worldWidth, TextData textData, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertText (baseObject, position, text, font, worldHeight, worldWidth, textData, objectBehaviorFlags, priority);
            }
        }

        public override void InsertText (BaseObject baseObject, Vector3 position, TextProperties textProps, double worldHeight, double worldWidth, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertText (baseObject, position, textProps, worldHeight, worldWidth, objectBehaviorFlags, baseObject.DrawingPriority);
            }
        }

        public override void InsertText (BaseObject baseObject, Vector3 position, TextProperties textProps, double worldHeight, double worldWidth, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertText (baseObject, position, textProps, worldHeight, worldWidth, objectBehaviorFlags, priority);
            }
        }

        /// <summary>
        /// Prebuilt V2D objects and lists are subject to the foil test too, so they cannot bypass
        /// the view foil rule.
        /// </summary>
        public override void InsertV2DObject (BaseObject baseObject, V2DObject v2dObject)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertV2DObject (baseObject, v2dObject);
            }
        }

        public override void InsertV2DObjectList (BaseObject baseObject, V2DObjectList v2dObjectList)
        {
            if (baseObject.Foil != null && baseObject.Foil.Name == ViewMap.ViewFoil.Name)
            {
                base.InsertV2DObjectList (baseObject, v2dObjectList);
            }
        }

        #endregion
    }
}
