using Cad.CyCore.Hatchures;
using Cad.CyCore.Sections;
using Cad.CyCore.V2D;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyMath.HiddenLine;
using Cad.CySolid;
using Cad.CyUtil;
using Cad.CyVisu.Public;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Cad.CyCore.Shadowing;

namespace Cad.CyCore
{
    [Serializable]
    public class ViewManSection : ViewMan2D
    {
        #region Members
        protected SectionData sectionData;

        private ViewDependentEntityList mDeferredMeshInserter;

        /// <summary>
        /// Flag, that recalculate content should be performed.
        /// </summary>
        private bool mRecalculateContent = false;

        /// <summary>
        /// <see cref="ClipLineProps"/>.
        /// </summary>
        private LineProperties mClipLineProps;
        /// <summary>
        /// <see cref="ClipDefaultFillProps"/>.
        /// </summary>
        private HatchFillProperties mClipDefaultFillProps;
        /// <summary>
        /// Linestyle for line-traces of section planes that are cropped by section-box.
        /// </summary>
        private LineProperties mNoClipLineProps;
        /// <summary>
        /// Fillstyle for section-traces of section planes that are cropped by section-box.
        /// </summary>
        private HatchFillProperties mNoClipFillProps;
        /// <summary>
        /// <see cref="ApplyClipFillPropsGenerally"/>
        /// </summary>
        private bool mApplyClipFillPropsGenerally = false;

        /// <summary>
        /// Triangulated objects per base object, used for the hidden line section.
        /// </summary>
        private TriangledObjectDictionary mBaseObjectMesh = new TriangledObjectDictionary();
        #endregion
        public ViewManSection(
            Document doc,
            Matrix4 viewTrans,
            SectionData sectionData)
            : base(doc, viewTrans)
        {
            if (sectionData == null)
                throw new BaseArgumentNullException("sectionData");
            this.sectionData = sectionData;

            // Every application-wide invisible type except the BaseCeiling type is excluded from
            // this view, so section views show ceilings. The Contains check keeps the set free of
            // duplicates when several views share it.
            foreach (Type invisibleType in Application.InvisibleTypes)
            {
                if (
                    (invisibleType.ToString() != "Cad.CyAEC.Elements.BaseCeiling")
                    &&
                    !ViewVisibilities.ExcludedBaseObjectTypes.Contains(invisibleType)
                    )
                {
                    ViewVisibilities.ExcludedBaseObjectTypes.Add(invisibleType);
                }
            }

            mDeferredMeshInserter = new ViewDependentEntityList(this);
            // The default styles are set after the inserter is created, so a new view always
            // starts with the clip and no-clip props filled in.
            CreateDefaultProps();
        }
        public ViewManSection(ViewManSection source)
            : base(source)
        {
            // The copy takes its own section data and style objects, so editing the copy does not
            // change the source. The copy gets a new deferred inserter, which means entries still
            // pending in the source are not carried over.
            this.sectionData = (SectionData)source.sectionData.Clone();
            this.mClipDefaultFillProps = new HatchFillProperties(source.mClipDefaultFillProps);
            this.mClipLineProps = new LineProperties(source.mClipLineProps);
            this.mNoClipFillProps = new HatchFillProperties(source.mNoClipFillProps);
            this.mNoClipLineProps = new LineProperties(source.mNoClipLineProps);

            mDeferredMeshInserter = new ViewDependentEntityList(this);
            this.mApplyClipFillPropsGenerally = source.mApplyClipFillPropsGenerally;
        }
        protected ViewManSection(SerializationInfo info, StreamingContext context):base(info, context)
        {
            sectionData = (SectionData)info.GetValue("SectionData", typeof(SectionData));
            // The clip-fill switch exists only from format version 3. If it is missing, a warning
            // is logged and the field stays false.
            if (ViewManVersion >= 3)
            {
                try
                {
                    mApplyClipFillPropsGenerally = (bool)info.GetValue("ApplyClipFill", typeof(bool));
                }
                catch (SerializationException ex)
                {
                    Logging.Log(this, "Deserialization constructor", ex.Message, LoggingType.Warning);
                }
            }
            // Line styles are read from version 1 on. For version 0 they come from the defaults
            // set below.
            if (ViewManVersion >= 1)
            {
                mClipLineProps = (LineProperties)info.GetValue("ClipLineProps", typeof(LineProperties));
                mNoClipLineProps = (LineProperties)info.GetValue("NoClipLineProps", typeof(LineProperties));
            }

            // Reset to default props in case of older format:
            if (ViewManVersion == 0)
            {
                // This also sets the fill styles, but the fill reading below then overwrites them
                // again.
                CreateDefaultProps();
            }

            try
            {
                // Before version 4, fills were stored as plain FillProperties and are wrapped into
                // hatch fills here.
                if (ViewManVersion < 4)
                {
                    mClipDefaultFillProps = new HatchFillProperties((FillProperties)info.GetValue("ClipDefaultFillProps", typeof(FillProperties)));
                    mNoClipFillProps = new HatchFillProperties((FillProperties)info.GetValue("NoClipFillProps", typeof(FillProperties)));
                }
                else
                {
                    mClipDefaultFillProps = (HatchFillProperties)info.GetValue("ClipDefaultFillProps", typeof(HatchFillProperties));
                    mNoClipFillProps = (HatchFillProperties)info.GetValue("NoClipFillProps", typeof(HatchFillProperties));
                }
                // IsHidden is read only for versions above 5.
                if (ViewManVersion > 5)
                    IsHidden = info.GetBoolean("IsHidden");
            }
            catch (Exception ex)
            {
                Logging.Log(this, ex);
                // If any fill or IsHidden value cannot be read, the error is logged and both fills
                // fall back to empty hatch fills, so the view still loads.
                mClipDefaultFillProps = new HatchFillProperties();
                mNoClipFillProps = new HatchFillProperties();
            }

            // The inserter is not part of the stream and must be recreated here.
            mDeferredMeshInserter = new ViewDependentEntityList(this);
        }

        #region IViewMan implementation
        /// <summary>
        /// <see cref="IViewMan.PrefersViewSpecific"/>
        /// </summary>
        public override bool PrefersViewSpecific
        {
            get
            {
                return true;
            }
        }
        #endregion
        #region Properties

        /// <summary>
        /// Section definition.
        /// </summary>
        public SectionData SectionData
        {
            get { return sectionData; }
            set { this.sectionData = value; }
        }
        /// <summary>
        /// <see cref="ViewMan2D.Representation2D.HiddenLineSection"/>.
        /// </summary>
        public bool HiddenLineRemoval
        {
            get
            {
                // True only when the HiddenLineSection bit is set. The setter changes that one bit
                // and leaves the other flags alone.
                return ((Representation2D.HiddenLineSection == (Representation2D.HiddenLineSection & RepresentationFlags)));
            }
            set
            {
                if (value)
                {
                    RepresentationFlags |= Representation2D.HiddenLineSection;
                }
                else
                {
                    RepresentationFlags &= ~Representation2D.HiddenLineSection;
                }
            }
        }

        /// <summary>
        /// <see cref="ViewMan2D.Representation2D.EnhancedHiddenLine"/>.
        /// </summary>
        public bool EnhancedHiddenLineRemoval
        {
            get
            {
                return ((Representation2D.EnhancedHiddenLine == (Representation2D.EnhancedHiddenLine & RepresentationFlags)));
            }
            set
            {
                if (value)
                {
                    RepresentationFlags |= Representation2D.EnhancedHiddenLine;
                }
                else
                {
                    RepresentationFlags &= ~Representation2D.EnhancedHiddenLine;
                }
            }
        }
        /// <summary>
        /// This is the LineProperties-object that is used for section-elements that are clipped 
        /// by the currently used section-box. These section-elements become a new section trace
        /// in the 2D section preview.
        /// </summary>
        public LineProperties ClipLineProps
        {
            get { return mClipLineProps; }
            set { mClipLineProps = value; }
        }
        /// <summary>
        /// This is the HatchFillProperties-object that defines the fill hatch of section-elements 
        /// that are clipped by the currently used section-box. It is used if 
        /// <see cref="ApplyClipFillPropsGenerally"/> is set to true or if an inserted object 
        /// provides no clipped fill properties of its own.
        /// </summary>
        public HatchFillProperties ClipDefaultFillProps
        {
            get { return mClipDefaultFillProps; }
            set { mClipDefaultFillProps = value; }
        }
        /// <summary>
        /// If true, <see cref="ClipDefaultFillProps"/> are used for all clipped section areas. 
        /// If false, the clipped fill properties given with an inserted object are used, 
        /// where present.
        /// </summary>
        public bool ApplyClipFillPropsGenerally
        {
            get { return mApplyClipFillPropsGenerally; }
            set { mApplyClipFillPropsGenerally = value; }
        }
        #endregion Properties
        /// <summary>
        /// Gets the clipping planes of the currently used section.
        /// </summary>
        /// <returns></returns>
        public Plane[] GetClippingPlanes()
        {
            Plane[] result = null;
            if (this.sectionData != null)
            {
                result = this.sectionData.GetClippingPlanes();
            }
            return result;
        }
        /// <summary>
        /// Tests whether the given BBox3 is not completely outside the
        /// section box defined by the sectionData, i.e. whether none of the
        /// clipping planes has all corners of the box on its positive side.
        /// </summary>
        /// <param name="bBox"></param>
        /// <returns>False, if the given BBox3 lies completely on the outer side
        /// of one of the clipping planes of the current section-box.</returns>
        public bool InsideClippingPlanes(CyMath.Geo3D.BBox3 bBox)
        {
            if (bBox == null)
            {
                throw new BaseArgumentNullException("bBox");
            }
            Plane[] clippingPlanes = null;
            if (this.sectionData != null)
            {
                clippingPlanes = this.sectionData.GetClippingPlanes();
            }
            if (clippingPlanes == null)
            {
                // An array of clipping planes is required. Without one, the method throws rather
                // than treating the box as inside.
                throw new BaseNullReferenceException("ViewManSection: Clipping-Planes unexpectedly null");
            }

            // Create aux points around bBox:
            Vector3 A1 = bBox.min;
            Vector3 A5 = bBox.max;
            Vector3 A2 = new Vector3(A1.x, A1.y, A1.z);
            Vector3 A3 = new Vector3(A1.x, A5.y, A1.z);
            Vector3 A4 = new Vector3(A5.x, A5.y, A1.z);
            Vector3 A6 = new Vector3(A5.x, A1.y, A1.z);
            Vector3 A7 = new Vector3(A1.x, A1.y, A5.z);
            Vector3 A8 = new Vector3(A1.x, A5.y, A5.z);
            Vector3 A9 = new Vector3(A5.x, A5.y, A5.z);
            Vector3 A10 = new Vector3(A5.x, A1.y, A5.z);

            // Null entries are skipped. If any corner is on the plane or on its negative side, the
            // next plane is tested.
            foreach (Plane cp in clippingPlanes)
            {
                if (cp == null)
                    continue;
                Util.PlaneSide ps = cp.GetPlaneSide(A2);
                if (
                    ps == Util.PlaneSide.Negative
                    ||
                    ps == Util.PlaneSide.Intersect
                    )
                    continue;

                ps = cp.GetPlaneSide(A3);
                if (
                    ps == Util.PlaneSide.Negative
                    ||
                    ps == Util.PlaneSide.Intersect
                    )
                    continue;

                ps = cp.GetPlaneSide(A4);
                if (
                    ps == Util.PlaneSide.Negative
                    ||
                    ps == Util.PlaneSide.Intersect
                    )
                    continue;

                ps = cp.GetPlaneSide(A6);
                if (
                    ps == Util.PlaneSide.Negative
                    ||
                    ps == Util.PlaneSide.Intersect
                    )
                    continue;

                ps = cp.GetPlaneSide(A7);
                if (
                    ps == Util.PlaneSide.Negative
                    ||
                    ps == Util.PlaneSide.Intersect
                    )
                    continue;

                ps = cp.GetPlaneSide(A8);
                if (
                    ps == Util.PlaneSide.Negative
                    ||
                    ps == Util.PlaneSide.Intersect
                    )
                    continue;

                ps = cp.GetPlaneSide(A9);
                if (
                    ps == Util.PlaneSide.Negative
                    ||
                    ps == Util.PlaneSide.Intersect
                    )
                    continue;

                ps = cp.GetPlaneSide(A10);
                if (
                    ps == Util.PlaneSide.Negative
                    ||
                    ps == Util.PlaneSide.Intersect
                    )
                    continue;

                // All corners are on the outer side of this plane:
                return false;
            }

            return true;
        }

        #region ViewManTC implementation
        public override void Enable(bool immediateUpdate)
        {
            if (!IsFrozen)
            {
                // Force complete inserting of all deferred-inserter meshes.
                mDeferredMeshInserter.InsertAllEntries();
                if (HiddenLineRemoval)
                {
                    RecalculateContent();
                }
            }
            // The base Enable runs last, after the content is complete.
            base.Enable(immediateUpdate);
        }

        public override void RemoveBaseObject(BaseObject baseObject, bool updateOnly)
        {
            // A recalculation is flagged only when the object had hidden line meshes. Its pending
            // deferred entry is dropped in all cases.
            if (mBaseObjectMesh.ContainsKey(baseObject))
            {
                mBaseObjectMesh.Remove(baseObject);
                mRecalculateContent = true;
            }
            mDeferredMeshInserter.RemoveEntry(baseObject);

            base.RemoveBaseObject(baseObject, updateOnly);
        }

        /// <summary>
        /// <see cref="IViewMan.InsertAllObjects"/>
        /// </summary>
        public override void InsertAllObjects()
        {
            bool iViewManWasEnabled = false;
            // The view is disabled during the bulk insert to avoid recursive updates for every
            // object. Only a view that was enabled before is re-enabled, and that also flushes the
            // deferred meshes.
            if (viewManagerEnabled)
            { // to avoid stack overflow (Disable/InsertPoly/RemoveV2DObject/ReenableMOs)
                Disable(false);
                iViewManWasEnabled = true;
            }
            foreach (IBaseObject iBo in document.DocumentGroup.BaseObjectList)
            {
                BaseObject baseObject = (BaseObject)iBo;
                InsertRepresentation(baseObject);
            }
            if (iViewManWasEnabled)
            {
                Enable(true);
            }
        }

        public override void RemoveAllObjects(bool updateOnly)
        {
            bool viewmanWasEnabled = false;
            if (viewManagerEnabled)
            { // to avoid stack overflow (Disable/InsertPoly/RemoveV2DObject/ReenableMOs)
                Disable(false);
                viewmanWasEnabled = true;
            }

            foreach (IBaseObject iBo in document.DocumentGroup.BaseObjectList)
            {
                ((BaseObject)iBo).RemoveRepresentation( this, updateOnly);
            }

            if (viewmanWasEnabled)
            {
                Enable(true);
            }
        }

        protected override void FrozenStateChanged(bool toFrozen)
        {
            if (!toFrozen)
            {
                // On unfreezing an enabled view, the disable and enable pair inserts the meshes
                // deferred while frozen and reruns hidden line removal.
                if (ViewManagerEnabled)
                {
                    Disable(true);
                    Enable(true);
                }
            }
            base.FrozenStateChanged(toFrozen);
        }

        protected override void AdjustToRepresentationFlags()
        {
            // A change of representation flags can switch between direct drawing and hidden line
            // removal, so all objects are inserted again.
            ReInsertAllObjects();
        }
        #endregion ViewManTC implementation
        /// <summary>
        /// Generalized method to test where a point is in relation to clipping planes.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="clippingPlanes"></param>
        /// <returns></returns>
        protected virtual Util.PlaneSide GetClipPlanesSide(Vector3 point, Plane[] clippingPlanes)
        {
            // Rules: a plane that reports Positive for the point decides at once. Intersect is
            // returned only if no plane is Positive and at least one plane has the point on it.
            // Null planes are skipped, so an array that is empty or all null returns Negative.
            if (point == null)
                throw new BaseArgumentNullException("point");
            if (clippingPlanes == null)
                throw new BaseArgumentNullException("clippingPlanes");
            bool onPlane = false;
            foreach (Plane plane in clippingPlanes)
            {
                if (plane == null)
                    continue;
                Util.PlaneSide psClipPlane = plane.GetPlaneSide(point);
                if (psClipPlane == Util.PlaneSide.Positive)
                {
                    return Util.PlaneSide.Positive;
                }
                else if (psClipPlane == Util.PlaneSide.Intersect)
                {
                    onPlane = true;
                    continue;
                }
            }
            if (onPlane)
                return Util.PlaneSide.Intersect;

            return Util.PlaneSide.Negative;
        }

        /// <summary>
        /// Gets whether the point is on the inside of the half-spaces defined by the clipping planes
        /// </summary>
        /// <param name="point"></param>
        /// <param name="clippingPlanes"></param>
        /// <returns></returns>
        protected virtual bool InsideClipPlanes(Vector3 point, Plane[] clippingPlanes)
        {
            // A point counts as inside when no plane has it on the positive side. A point lying
            // exactly on a clipping plane therefore counts as inside.
            return Util.PlaneSide.Positive != GetClipPlanesSide(point, clippingPlanes);
        }
        /// <summary>
        /// Test if the line between point1 & point2 traverses the clipping planes,
        /// if so, reduce length and return modified line.
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="clippingPlanes"></param>
        /// <returns></returns>
        protected virtual Line3 GetClippedLineSegment(Vector3 point1, Vector3 point2, Plane[] clippingPlanes)
        {
            // Calculate whether either point is "inside" the clipping volume; 
            // if both are inside the clipping volume then we can exit early:
            bool point1Inside = InsideClipPlanes(point1, clippingPlanes);
            bool point2Inside = InsideClipPlanes(point2, clippingPlanes);
            // Optimization: if both points are inside the clipping volume, just return.
            if (true == (point1Inside & point2Inside))
                return new Line3(point1, point2);

            Vector3 pt1 = new Vector3(point1); // will thus likely be to a point on a plane (or is simply point1)
            Vector3 pt2 = new Vector3(point2);
            Vector3List pts = new Vector3List();
            foreach (Plane plane in clippingPlanes)
            {
                if (plane == null)
                    continue;
                Vector3 n = new Vector3(plane.Normal); // Distance D is always positive
                // The point on the plane is taken as origin + Normal * D. For example, Normal
                // (0,0,1) with D = 3 gives p0 = (0,0,3). The line-plane intersection needs a point
                // on the plane together with its normal.
                Vector3 p0 = new Vector3() + n * plane.D; // line coincident with a plane
                Vector3 iP = Vector3.IntersectionLinePlane(pt1, pt2, p0, n); // find intersection of infinite line & plane

                if (iP != null) // some value found for intersection if lines are not parallel
                {
                    // Only hits between the two current end points count. When one end is inside,
                    // the outside end moves to the hit, and later planes test against the segment
                    // that has already been shortened.
                    if (Vector3.OnLineSegment(iP, pt1, pt2))
                    {
                        // This test uses the inside flags of the original end points, not of the
                        // moved ones.
                        if (point1Inside | point2Inside) // partially within clipping volume
                        {
                            if (point1Inside) // put intersection step short of point 2
                                pt2 = iP;
                            else // put intersection step short of point 1
                                pt1 = iP;
                        }
                        else // add to pts to do further testing later:
                        {
                            pts.Add(iP);
                        }
                    }
                }
            }
            if (point1Inside | point2Inside) // we are done, one of the modified points is inside
            {
                return new Line3(pt1, pt2);
            }
            else // neither point was inside, need to see if any of the intersections were also inside:
            {
                // When neither end is inside, the segment is kept only if exactly two of its plane
                // hits lie inside the box. With no hits, one hit, or more than two hits, the
                // result is null and nothing is drawn.
                Vector3List pts2 = new Vector3List();
                foreach (Vector3 pt in pts)
                {
                    if (InsideClipPlanes(pt, clippingPlanes))
                        pts2.Add(pt);
                }
                // if only 2 points remain inside the line then return them:
                // Only return if line segment was completely contained inside clipping box
                if (2 == pts2.Count)
                    return new Line3(pts2[0], pts2[1]);
                else
                    return null;
            }
        }
        /// <summary>
        /// Compute clip of infinite line.
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="clippingPlanes"></param>
        /// <returns></returns>
        protected virtual Line3 ClipInfiniteLine(Vector3 point1, Vector3 point2, Plane[] clippingPlanes)
        {
            Vector3List pts = new Vector3List();
            foreach (Plane plane in clippingPlanes)
            {
                if (plane == null)
                    continue;
                Vector3 n = new Vector3(plane.Normal); // Distance D is always positive
                Vector3 p0 = new Vector3() + n * plane.D; // line coincident with a plane
                Vector3 iP = Vector3.IntersectionLinePlane(point1, point2, p0, n); // find intersection of infinite line & plane

                if (iP != null) // some value found for intersection if lines are not parallel
                {
                    pts.Add(iP);
                }
            }
            // Every non-null plane that is not parallel to the line adds a hit. Hits that lie
            // outside the box fail the test against the other planes. For a line crossing a
            // six-plane box, two hits remain and they bound the visible part. Any other count
            // gives null.
            Vector3List pts2 = new Vector3List();
            foreach (Vector3 pt in pts)
            {
                if (InsideClipPlanes(pt, clippingPlanes))
                    pts2.Add(pt);
            }
            // if only 2 points remain inside the line then return them:
            // Only return if line segment was completely contained inside clipping box
            if (2 == pts2.Count)
                return new Line3(pts2[0], pts2[1]);
            else
                return null;
        }
        /// <summary>
        /// Clip a rectangle to the clipping planes:
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="point3"></param>
        /// <param name="point4"></param>
        /// <param name="clippingPlanes"></param>
        /// <returns></returns>
        protected virtual Poly2Ex GetClippedRect(Vector3 point1
            , Vector3 point2
            , Vector3 point3
            , Vector3 point4
            , Plane[] clippingPlanes)
        {
            // Calculate whether either point is "inside" the clipping volume; 
            // if all points are inside the clipping volume then we can exit early:
            bool p1_inside = InsideClipPlanes(point1, clippingPlanes);
            bool p2_inside = InsideClipPlanes(point2, clippingPlanes);
            bool p3_inside = InsideClipPlanes(point3, clippingPlanes);
            bool p4_inside = InsideClipPlanes(point4, clippingPlanes);
            // When all four corners are inside, they are projected directly and no solid is built.
            // Otherwise the rectangle is clipped through ClipPoly3, which may return a polygon
            // with more or fewer than four points.
            if (true == (p1_inside & p2_inside & p3_inside & p4_inside))
            {
                // Create a 2d polygon
                Vector2List poly2DPts = new Vector2List();
                poly2DPts.Add(new Vector2(WCtoViewManC(point1)));
                poly2DPts.Add(new Vector2(WCtoViewManC(point2)));
                poly2DPts.Add(new Vector2(WCtoViewManC(point3)));
                poly2DPts.Add(new Vector2(WCtoViewManC(point4)));

                return new Poly2Ex(new Poly2(poly2DPts, true));
            }

            // Just get the polygon clipped to the plane:
            Vector3List pts3d = new Vector3List();
            pts3d.Add(point1);
            pts3d.Add(point2);
            pts3d.Add(point3);
            pts3d.Add(point4);
            Poly3 poly3 = new Poly3(pts3d, true);
            Poly3 clippedPoly = ClipPoly3(poly3, clippingPlanes);
            // ClipPoly3 returns null when the rectangle lies wholly on the discarded side of a plane.
            if (clippedPoly == null)
                return null;

            // Create a 2d polygon
            Vector2List poly2DPts2 = new Vector2List();
            // Null points are skipped so that the projection never receives a null value.
            foreach (Vector3 pt in clippedPoly.Points)
            {
                if (pt == null)
                    continue;
                poly2DPts2.Add(new Vector2(WCtoViewManC(pt)));
            }
            // Return a PolyEx2, as the Poly2 object does not support non-rectangular polygons:
            return new Poly2Ex(new Poly2(poly2DPts2, true));
        }
        /// <summary>
        /// Clip a closed Poly3 to all clipping planes. A thin solid is built from the polygon
        /// and split at each clipping plane; the first contour of the resulting faces is returned.
        /// If nothing was cut, the given polygon is returned.
        /// </summary>
        /// <param name="poly"></param>
        /// <param name="clippingPlanes"></param>
        /// <returns></returns>
        protected virtual Poly3 ClipPoly3(Poly3 poly, Plane[] clippingPlanes)
        {
            // An open polygon, a null polygon or a null plane array gives null, not the input.
            if (poly == null || !poly.Closed || clippingPlanes == null)
                return null;
            // Create a thin solid out of the polygon and its reversed copy:
            Solid partSolid = new Solid();
            // The thin solid is built from the polygon plus a copy with its points in reverse
            // order. This gives two faces with opposite orientation that Solid.Construct can
            // close. The copy keeps the caller's point list from being reversed in place.
            Vector3List reversedPoints = poly.Points.Copy();
            reversedPoints.Reverse();
            Poly3 poly2 = new Poly3(reversedPoints, true);
            Poly3List polyList = new Poly3List();
            polyList.Add(poly);
            polyList.Add(poly2);
            partSolid.Construct(polyList);
            // Slice the part solid with each clipping plane and keep the low half:
            bool Sliced = false;
            Solid newSolid = new Solid(partSolid);
            foreach (Plane cp in clippingPlanes)
            {
                if (cp == null)
                    continue;
                Solid nSolid = new Solid(newSolid);
                Solid highHalf = new Solid();
                Solid lowHalf = new Solid();
                // The low half is kept, as in InsertSolid. Each plane cuts the result left by the
                // previous plane, so after the loop the solid lies on the negative side of every
                // plane that cut it. If only the high half remains, nothing is visible.
                nSolid.Split(cp, highHalf, lowHalf, -4711);
                if (!(lowHalf.IsEmpty))
                {
                    newSolid.Dispose();
                    highHalf.Dispose();
                    newSolid = lowHalf;
                    Sliced = true;
                }
                else if (!highHalf.IsEmpty)
                {
                    newSolid.Dispose();
                    highHalf.Dispose();
                    return null;
                }
            }
            // Derive the polygon from the faces of the clipped solid:
            if (Sliced)
            {
                Poly3ExList p3exs = newSolid.FacesPolys();
                if (p3exs != null && p3exs.Count > 0)
                    return p3exs[0].Contours[0]; // Assume planar convex or concave cross-section polygon (no holes)
                else
                    return poly;
            }
            else
            {
                return poly;
            }
        }
        /// <summary>
        /// Calculate hidden line section.
        /// </summary>
        protected void RecalculateContent()
        {
            // The calculation runs only when the view is not frozen, hidden line removal is on and
            // a change has been flagged. The flag is cleared before the work starts, so a failure
            // partway through is not retried until something flags it again.
            if (IsFrozen || !HiddenLineRemoval || !mRecalculateContent)
                return;

            mRecalculateContent = false;
            HiddenLineProcessor hlp = new HiddenLineProcessor(eUnitOfMeasurement.Meter);

            foreach (BaseObject bobj in mBaseObjectMesh.Keys)
            {
                if (bobj == null)
                    continue;

                // Remove all hidden line representations of this object from the view:
                V2DObjectList v2dObjList = baseObjV2dObjListDict[bobj];
                if (v2dObjList != null)
                {
                    // The list is walked backwards so that RemoveAt does not shift entries that
                    // have not been visited yet. Only entries tagged TriangleOwner are removed.
                    // Other drawing of the object stays in place.
                    for (int i = v2dObjList.Count - 1; i >= 0; --i)
                    {
                        V2DObject obj = v2dObjList[i];
                        if (obj != null && obj.Tag is TriangleOwner)
                        {
                            v2dObjList.RemoveAt(i);
                            // When updates are accumulated, the area of each removed drawing is
                            // recorded so that it gets redrawn.
                            if (accumulateUpdates)
                            {
                                V2DBoundingBox bbox1 = obj.GetDrawingRect(this, null);
                                invalidationRects.Add(bbox1);
                            }
                        }
                    }
                }

                // Feed all triangles of the object into the hidden line processor:
                TriangledObjectList triangledObjects = mBaseObjectMesh[bobj];
                if (triangledObjects == null)
                    continue;
                foreach (TriangledObject tObj in triangledObjects)
                {
                    if (tObj.faceTris != null)
                    {
                        foreach (Triangle3 tri in tObj.faceTris)
                        {
                            TriangleOwner tag = new TriangleOwner();
                            tag.baseObject = bobj;
                            tag.triangledObject = tObj;
                            // The clipped flag tells whether a triangle comes from the original
                            // faces or from faces created by the section cut. Later it decides
                            // which line and fill properties are used.
                            tag.clipped = false;
                            tag.poly = tri.Tag as Poly3Ex;
                            // A flag set by TriangleNeighbours on an edge marks that edge as not
                            // visible. Edges without the flag are passed to the processor as
                            // visible outlines.
                            bool edge0Visible = !TriangleNeighbours.TriangleGetFlag(tri, 0);
                            bool edge1Visible = !TriangleNeighbours.TriangleGetFlag(tri, 1);
                            bool edge2Visible = !TriangleNeighbours.TriangleGetFlag(tri, 2);
                            hlp.AddTriangle(tri.p1, tri.p2, tri.p3, edge0Visible, edge1Visible, edge2Visible, false, tag);
                        }
                    }
                    if (tObj.clippedFaceTris != null)
                    {
                        foreach (Triangle3 tri in tObj.clippedFaceTris)
                        {
                            TriangleOwner tag = new TriangleOwner();
                            tag.baseObject = bobj;
                            tag.triangledObject = tObj;
                            tag.clipped = true;
                            tag.poly = tri.Tag as Poly3Ex;
                            bool edge0Visible = !TriangleNeighbours.TriangleGetFlag(tri, 0);
                            bool edge1Visible = !TriangleNeighbours.TriangleGetFlag(tri, 1);
                            bool edge2Visible = !TriangleNeighbours.TriangleGetFlag(tri, 2);
                            hlp.AddTriangle(tri.p1, tri.p2, tri.p3, edge0Visible, edge1Visible, edge2Visible, false, tag);
                        }
                    }
                }
            }

            Poly2List visiblePolys = hlp.Compute();
            if (visiblePolys == null)
                return;

            // Group the resulting polylines by their base object:
            Dictionary<BaseObject, List<KeyValuePair<hPolyLine, TriangleOwner>>> linesByObject =
                new Dictionary<BaseObject, List<KeyValuePair<hPolyLine, TriangleOwner>>>();
            foreach (Poly2 poly in visiblePolys)
            {
                // Entries returned by Compute are expected to be hPolyLine. The tag carried by
                // each line groups it back to its base object.
                hPolyLine hLine = (hPolyLine)poly;
                if (hLine == null)
                    continue;
                TriangleOwner tag = hLine.HiddenTag as TriangleOwner;
                if (tag == null)
                    continue;
                List<KeyValuePair<hPolyLine, TriangleOwner>> lines;
                if (linesByObject.ContainsKey(tag.baseObject))
                {
                    lines = linesByObject[tag.baseObject];
                }
                else
                {
                    lines = new List<KeyValuePair<hPolyLine, TriangleOwner>>();
                    linesByObject.Add(tag.baseObject, lines);
                }
                lines.Add(new KeyValuePair<hPolyLine, TriangleOwner>(hLine, tag));
            }

            foreach (BaseObject bobj in linesByObject.Keys)
            {
                List<KeyValuePair<hPolyLine, TriangleOwner>> lines = linesByObject[bobj];
                if (lines == null)
                    continue;

                // Visible, unclipped parts:
                foreach (KeyValuePair<hPolyLine, TriangleOwner> line in lines)
                {
                    Poly2 outline = line.Key;
                    TriangleOwner tag = line.Value;
                    if (outline != null && tag != null && !tag.clipped && outline.Points != null && outline.Points.Count > 0)
                    {
                        Poly2Ex polyEx = new Poly2Ex();
                        polyEx.Contours.Add(outline);
                        V2DPolygon v2dPoly = new V2DPolygon(polyEx, tag.triangledObject.fillProps, tag.triangledObject.lineProps,
                            tag.triangledObject.objectBehaviorFlags, tag.baseObject.DrawingPriority);
                        // The tag is shared with the entries grouped for this object. Marking it
                        // as clipped here makes the clipped-parts loop below also treat this line
                        // as a section face, so its face is drawn with the clip fill.
                        if (bobj.ShowFillPropsInSectionView)
                        {
                            tag.clipped = true;
                        }
                        v2dPoly.Tag = tag;
                        InsertV2DObject(tag.baseObject, v2dPoly);
                    }
                }

                // Clipped parts: collect the section faces once each
                Dictionary<Poly3Ex, TriangleOwner> sectionFaces = new Dictionary<Poly3Ex, TriangleOwner>();
                foreach (KeyValuePair<hPolyLine, TriangleOwner> line in lines)
                {
                    TriangleOwner tag = line.Value;
                    if (tag == null || !tag.clipped)
                        continue;
                    // Lines without a source face are drawn one by one with the clip style. Lines
                    // with a source face are collected so that each face is inserted only once,
                    // however many lines share it.
                    Poly3Ex face = tag.poly;
                    if (face == null)
                    {
                        Poly2 outline = line.Key;
                        if (outline != null && outline.Points != null && outline.Points.Count > 0)
                        {
                            Poly2Ex polyEx = new Poly2Ex();
                            polyEx.Contours.Add(outline);
                            V2DPolygon v2dPoly = new V2DPolygon(polyEx, tag.triangledObject.clippedFillProps, tag.triangledObject.clippedLineProps,
                                tag.triangledObject.objectBehaviorFlags, tag.baseObject.DrawingPriority);
                            v2dPoly.Tag = tag;
                            InsertV2DObject(tag.baseObject, v2dPoly);
                        }
                    }
                    else if (!sectionFaces.ContainsKey(face))
                    {
                        Plane facePlane = face.GetPolygonPlane();
                        if (facePlane == null)
                            continue;
                        // Single contours must face upwards, faces with holes downwards:
                        bool take = face.ContourCount == 1
                            ? !(facePlane.Normal.z <= 0d)
                            : !(facePlane.Normal.z >= 0d);
                        if (take)
                            sectionFaces.Add(face, tag);
                    }
                }

                foreach (KeyValuePair<Poly3Ex, TriangleOwner> entry in sectionFaces)
                {
                    Poly3Ex face = entry.Key;
                    TriangleOwner tag = entry.Value;
                    Poly2Ex polyEx = new Poly2Ex();
                    if (face.ContourCount == 1)
                    {
                        polyEx.AddContour(ToPoly2(face.Contours[0]));
                    }
                    else
                    {
                        // The last contour is the outer one, all others are holes:
                        polyEx.AddContour(ToPoly2(face.Contours[face.ContourCount - 1]));
                        for (int c = 0; c < face.ContourCount - 1; c++)
                        {
                            polyEx.AddHole(ToPoly2(face.Contours[c]));
                        }
                    }
                    // A polygon is inserted only if it has an outer contour with points.
                    if (polyEx.Contours != null && polyEx.Contours.Count > 0 && polyEx.Contours[0].Points != null)
                    {
                        V2DPolygon v2dPoly = new V2DPolygon(polyEx, tag.triangledObject.clippedFillProps, tag.triangledObject.clippedLineProps,
                            tag.triangledObject.objectBehaviorFlags, tag.baseObject.DrawingPriority);
                        v2dPoly.Tag = tag;
                        InsertV2DObject(tag.baseObject, v2dPoly);
                    }
                }
            }
        }
        /// <summary>
        /// Creates a 2D polygon from the x and y coordinates of a 3D contour.
        /// </summary>
        private static Poly2 ToPoly2(Poly3 contour)
        {
            Poly2 result = new Poly2();
            foreach (Vector3 pt in contour.Points)
            {
                // Only x and y are kept. The contours are expected to be in view coordinates
                // already.
                result.Points.Add(new Vector2(pt));
            }
            return result;
        }
        /// <summary>
        /// Creates the default line and fill properties for clipped and unclipped section areas.
        /// </summary>
        private void CreateDefaultProps()
        {
            // Default: When enabling cross-sections for display, display clipped areas in 
            // a special way:
            mClipLineProps = new LineProperties(LineProperties.Default);
            // Cut edges are drawn at width 0.5. Uncut areas get no fill by default.
            mClipLineProps.Width = 0.5f;
            mNoClipLineProps = new LineProperties(LineProperties.Default);
            mClipDefaultFillProps = new HatchFillProperties(HatchFillProperties.DefaultHatch);
            mNoClipFillProps = new HatchFillProperties(HatchFillProperties.Empty);
        }
        #region Serialization
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The version is set before the base call so that it is stored with the current value.
            // The deserialization constructor branches on it. Raise it together with any new
            // branch there.
            ViewManVersion = 6;
            base.GetObjectData(info, context);
            info.AddValue("SectionData", sectionData);
            info.AddValue("ClipLineProps", mClipLineProps);
            info.AddValue("ClipDefaultFillProps", mClipDefaultFillProps);
            info.AddValue("NoClipLineProps", mNoClipLineProps);
            info.AddValue("NoClipFillProps", mNoClipFillProps);
            info.AddValue("ApplyClipFill", mApplyClipFillPropsGenerally);
        }
        #endregion
        /// <summary>
        /// <see cref="ViewMan.Clone"/>
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            ViewManSection ret = new ViewManSection(this);
            // The clone gets a new id so that it counts as a separate view from its source.
            ret.viewManGuid = Guid.NewGuid();
            return ret;
        }
        #region Insert primitive V2D-Objects

        public override void InsertPoint(BaseObject baseObject, Vector3 point, MarkerProperties markerProps,
            V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            Plane[] clippingPlanes = GetClippingPlanes();
            // Points on a clipping plane count as inside and are drawn.
            if (InsideClipPlanes(point, clippingPlanes))
            {
                base.InsertPoint(baseObject, point, markerProps, objectBehaviorFlags, priority);
            }
            else
            {
                // Outside the viewing frustum
            }
        }
        /// <summary>
        /// <see cref="ViewMan.InsertPoint(BaseObject baseObject, Vector3 point, MarkerProperties markerProps, V2DObjectBehaviorFlags objectBehaviorFlags)"/>
        /// </summary>
        /// <param name="baseObject"></param>
        /// <param name="point"></param>
        /// <param name="markerProps"></param>
        /// <param name="objectBehaviorFlags"></param>
        public override void InsertPoint(BaseObject baseObject, Vector3 point, MarkerProperties markerProps,
            V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            this.InsertPoint(baseObject, point, markerProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        public override void InsertLineSegment(BaseObject baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps,
            V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            Plane[] clippingPlanes = GetClippingPlanes();
            // A null result means no part of the segment lies inside the box.
            Line3 clippedLine = GetClippedLineSegment(point1, point2, clippingPlanes);
            if (clippedLine != null)
            {
                base.InsertLineSegment(baseObject, clippedLine.p1, clippedLine.p2, lineProps, objectBehaviorFlags, priority);
            }
            else
            {
                // Outside the viewing frustum...
            }
        }
        /// <summary>
        /// <see cref="ViewMan.InsertLineSegment(BaseObject baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags)"/>
        /// </summary>
        /// <param name="baseObject"></param>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="lineProps"></param>
        /// <param name="objectBehaviorFlags"></param>
        public override void InsertLineSegment(BaseObject baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps,
            V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            this.InsertLineSegment(baseObject, point1, point2, lineProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        public void InsertLineSegmentNoClip(BaseObject baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps,
            V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // The NoClip variants go straight to the base view and skip the section box. They are
            // used for geometry that has already been cut, such as the solid faces above.
            base.InsertLineSegment(baseObject, point1, point2, lineProps, objectBehaviorFlags, priority);
        }
        /// <summary>
        /// Insert unclipped into hidden line section preview.
        /// </summary>
        /// <param name="baseObject"></param>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="lineProps"></param>
        /// <param name="objectBehaviorFlags"></param>
        public void InsertLineSegmentNoClip(BaseObject baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps,
            V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            base.InsertLineSegment(baseObject, point1, point2, lineProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }
        public void InsertLineSegmentNoClip(BaseObject baseObject, Vector2 point1, Vector2 point2, LineProperties lineProps,
            V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            base.InsertLineSegment(baseObject, point1, point2, lineProps, objectBehaviorFlags, priority);
        }
        public void InsertLineSegmentNoClip(BaseObject baseObject, Vector2 point1, Vector2 point2, LineProperties lineProps,
            V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            base.InsertLineSegment(baseObject, point1, point2, lineProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        public override void InsertInfiniteLine(BaseObject baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps,
            V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // Get clipping planes:
            Plane[] clippingPlanes = GetClippingPlanes();
            // Compute clip:
            Line3 clipLine3 = ClipInfiniteLine(point1, point2, clippingPlanes);
            // No usable pair of hits means the line crosses the box fewer than two times. It is
            // then drawn unclipped only if both defining points are inside; otherwise nothing is
            // drawn.
            if (clipLine3 == null)
            {
                // If no intersection, test if inside (i.e. entirely clipped):
                if (InsideClipPlanes(point1, clippingPlanes) && InsideClipPlanes(point2, clippingPlanes))
                    base.InsertInfiniteLine(baseObject, point1, point2, lineProps, objectBehaviorFlags, priority);
                // else: Wholly outside of section volume: don't draw, return without doing so:
                return;
            }
            else
            {
                base.InsertLineSegment(baseObject, clipLine3.p1, clipLine3.p2, lineProps, objectBehaviorFlags, priority);
            }
        }
        public override void InsertInfiniteLine(BaseObject baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps,
            V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            this.InsertInfiniteLine(baseObject, point1, point2, lineProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        public void InsertInfiniteLineNoClip(BaseObject baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps,
            V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            base.InsertInfiniteLine(baseObject, point1, point2, lineProps, objectBehaviorFlags, priority);
        }
        public void InsertInfiniteLineNoClip(BaseObject baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps,
            V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            base.InsertInfiniteLine(baseObject, point1, point2, lineProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        public override void InsertRect(BaseObject baseObject, Vector3 pt1, Vector3 pt2, Vector3 pt3, Vector3 pt4,
            LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // Get clipping planes:
            Plane[] clippingPlanes = GetClippingPlanes();
            // Compute clip:
            Poly2Ex clippedPoly = GetClippedRect(pt1, pt2, pt3, pt4, clippingPlanes);
            if (clippedPoly != null)
            {
                V2DPolygon v2dClippedPoly = new V2DPolygon(clippedPoly, fillProps, lineProps, objectBehaviorFlags, priority);
                InsertV2DObject(baseObject, v2dClippedPoly);
            }
        }
        public override void InsertRect(BaseObject baseObject, Vector3 pt1, Vector3 pt2, Vector3 pt3, Vector3 pt4,
            LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            this.InsertRect(baseObject, pt1, pt2, pt3, pt4, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        public void InsertRectNoClip(BaseObject baseObject, Vector3 pt1, Vector3 pt2, Vector3 pt3, Vector3 pt4,
            LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            base.InsertRect(baseObject, pt1, pt2, pt3, pt4, lineProps, fillProps, objectBehaviorFlags, priority);
        }
        public void InsertRectNoClip(BaseObject baseObject, Vector3 pt1, Vector3 pt2, Vector3 pt3, Vector3 pt4,
            LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            base.InsertRect(baseObject, pt1, pt2, pt3, pt4, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        public override void InsertPoly3Ex(BaseObject baseObject, Poly3Ex poly, LineProperties lineProps, HatchFillProperties fillProps,
            V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            base.InsertPoly3Ex(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, priority);
        }
        public override void InsertPoly3Ex(BaseObject baseObject, Poly3Ex poly, LineProperties lineProps, HatchFillProperties fillProps,
            V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            this.InsertPoly3Ex(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        public void InsertPoly3ExNoClip(BaseObject baseObject, Poly3Ex poly, LineProperties lineProps, HatchFillProperties fillProps,
            V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            base.InsertPoly3Ex(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, priority);
        }
        public void InsertPoly3ExNoClip(BaseObject baseObject, Poly3Ex poly, LineProperties lineProps, HatchFillProperties fillProps,
            V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            base.InsertPoly3Ex(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        public override void InsertPoly3(BaseObject baseObject, Poly3 poly, LineProperties lineProps, HatchFillProperties fillProps,
            V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            base.InsertPoly3(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, priority);
        }
        public override void InsertPoly3(BaseObject baseObject, Poly3 poly, LineProperties lineProps, HatchFillProperties fillProps,
            V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            this.InsertPoly3(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        public void InsertPoly3NoClip(BaseObject baseObject, Poly3 poly, LineProperties lineProps, HatchFillProperties fillProps,
            V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            base.InsertPoly3(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, priority);
        }
        public void InsertPoly3NoClip(BaseObject baseObject, Poly3 poly, LineProperties lineProps, HatchFillProperties fillProps,
            V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            base.InsertPoly3(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        public override void InsertPoly2Ex(BaseObject baseObject, Poly2Ex poly, LineProperties lineProps, HatchFillProperties fillProps,
            V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            base.InsertPoly2Ex(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, priority);
        }
        public override void InsertPoly2Ex(BaseObject baseObject, Poly2Ex poly, LineProperties lineProps, HatchFillProperties fillProps,
            V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            this.InsertPoly2Ex(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        public void InsertPoly2ExNoClip(BaseObject baseObject, Poly2Ex poly, LineProperties lineProps, HatchFillProperties fillProps,
            V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            base.InsertPoly2Ex(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, priority);
        }
        public void InsertPoly2ExNoClip(BaseObject baseObject, Poly2Ex poly, LineProperties lineProps, HatchFillProperties fillProps,
            V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            base.InsertPoly2Ex(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        public void InsertPoly2NoClip(BaseObject baseObject, Poly2 poly, LineProperties lineProps, HatchFillProperties fillProps,
            V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            // The object's own drawing priority is used.
            Poly2Ex polyEx = new Poly2Ex(poly);
            this.InsertPoly2ExNoClip(baseObject, polyEx, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }
        #endregion
        #region Insert complex Objects
        /// <summary>
        /// <see cref="ViewMan.InsertSolid(BaseObject baseObject, Solid solid, LineProperties unClippedLineProps, 
        /// HatchFillProperties clippedFillProps, V2DObjectBehaviorFlags objectBehaviorFlags)"/>
        /// </summary>
        /// <param name="baseObject"></param>
        /// <param name="solid"></param>
        /// <param name="unClippedLineProps"></param>
        /// <param name="clippedFillProps"></param>
        /// <param name="objectBehaviorFlags"></param>
        public virtual void InsertSolid(BaseObject baseObject, Solid solid, LineProperties unClippedLineProps,
            HatchFillProperties clippedFillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            this.InsertSolid(baseObject, solid, unClippedLineProps, clippedFillProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }
        /// <summary>
        /// Before inserting a solid it is first tested whether the polygons thereof are 'sliced' at all.
        /// This is important because Solid.Sections and Solid.Split both reconstruct from scratch. 
        /// </summary>
        /// <param name="baseObject"></param>
        /// <param name="solid"></param>
        /// <param name="unClippedLineProps"></param>
        /// <param name="clippedFillProps"></param>
        /// <param name="objectBehaviorFlags"></param>
        public virtual void InsertSolid(BaseObject baseObject, Solid solid, LineProperties unClippedLineProps,
            HatchFillProperties clippedFillProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            bool clip = false;
            Plane[] clippingPlanes = GetClippingPlanes();
            Poly3ExList p3exs = new Poly3ExList();
            p3exs.AddRange(solid.FacesPolys());

            // skip outside Poly3List
            foreach (Plane cp in clippingPlanes)
            {
                clip = false;
                if (cp != null)
                {
                    foreach (Poly3Ex p3ex in p3exs)
                    {
                        if (p3ex != null)
                        {
                            foreach (Poly3 p3 in p3ex.Contours)
                            {
                                if (p3 != null)
                                {
                                    foreach (Vector3 v3 in p3.Points)
                                    {
                                        if (v3 != null)
                                        {
                                            Util.PlaneSide ps = cp.GetPlaneSide(v3);
                                            if (ps == Util.PlaneSide.Intersect || ps == Util.PlaneSide.Negative)
                                            {
                                                clip = true;
                                                break;
                                            }
                                        }
                                    } // foreach Vector3
                                    if (clip)
                                        break;
                                }
                            } // foreach Poly3
                            if (clip)
                                break;
                        }
                    } // foreach Poly3Ex
                    if (!clip)
                        return; // Nothing to cut
                }
            } // foreach clippingPlanes

            // We're going to need to cut this object.
            bool Sliced = false;
            Solid newSolid = new Solid(solid);
            // The view's default clip fill is used unless per-object fills are allowed and the
            // caller supplied one. A supplied fill is copied, so later changes to the caller's
            // instance do not reach this view.
            HatchFillProperties fillProps = mClipDefaultFillProps;
            if (!ApplyClipFillPropsGenerally && clippedFillProps != null)
                fillProps = new HatchFillProperties(clippedFillProps);
            foreach (Plane cp in clippingPlanes)
            {
                if (cp != null)
                {
                    Solid nSolid = new Solid(newSolid);
                    Solid highHalf = new Solid();
                    Solid lowHalf = new Solid();
                    // Only a non-empty low half replaces the working solid. If the low half is
                    // empty, this plane is skipped and the solid is left as it was. The value
                    // -4711 is passed to Split and must match the value given to
                    // GetFacesPolysMaterialSpecific below; that call uses it to tell the faces
                    // created by the cuts apart from the solid's own faces.
                    nSolid.Split(cp, highHalf, lowHalf, -4711);
                    nSolid.Dispose();
                    if (!(lowHalf.IsEmpty))
                    {
                        newSolid.Dispose();
                        highHalf.Dispose();
                        newSolid = lowHalf;
                        Sliced = true;
                    }
                    else
                    {
                        highHalf.Dispose();
                        lowHalf.Dispose();
                    }
                }
            }
            if (!HiddenLineRemoval)
            {
                Poly3ExList p3eInside = new Poly3ExList();
                Poly3ExList p3eOutsides = new Poly3ExList();
                if (Sliced)
                {
                    // Faces not created by the cuts (the false argument) are drawn with the uncut
                    // line and fill style. The next call takes the cut faces (the true argument),
                    // which get the clip style. Both calls depend on the same -4711 value that was
                    // used in Split.
                    p3eOutsides.AddRange(newSolid.GetFacesPolysMaterialSpecific(-4711, false));
                    p3eInside.AddRange(newSolid.GetFacesPolysMaterialSpecific(-4711, true));
                }
                else
                {
                    p3eOutsides.AddRange(newSolid.FacesPolys());
                }
                // Objects that show their fill in the section view use the clip fill on uncut
                // faces too. All other objects use the uncut fill.
                HatchFillProperties locFProps = baseObject.ShowFillPropsInSectionView ? fillProps : mNoClipFillProps;
                foreach (Poly3Ex poly in p3eOutsides)
                {
                    // A null line style from the caller falls back to the view's uncut line style.
                    InsertPoly3ExNoClip(baseObject, poly,
                        (unClippedLineProps != null ? unClippedLineProps : mNoClipLineProps),
                        locFProps,
                        objectBehaviorFlags,
                        priority);
                }
                foreach (Poly3Ex poly in p3eInside)
                {
                    InsertPoly3ExNoClip(baseObject, poly, mClipLineProps, fillProps, objectBehaviorFlags, priority);
                }
            }
            else
            {
                #region HLR-Algorithm
                TriangledObjectList triangledObjects;
                // Each base object can collect several triangulated parts. They accumulate until
                // RemoveBaseObject drops the whole entry.
                if (mBaseObjectMesh.ContainsKey(baseObject))
                {
                    triangledObjects = mBaseObjectMesh[baseObject];
                }
                else
                {
                    triangledObjects = new TriangledObjectList();
                    mBaseObjectMesh.Add(baseObject, triangledObjects);
                }
                // The solid is triangulated in view coordinates. Uncut faces get the uncut fill,
                // cut faces get the clip line style and the fill chosen above.
                TriangledSolid tO = new TriangledSolid(newSolid, matrixWC_ViewManC);
                tO.lineProps = unClippedLineProps != null ? unClippedLineProps : mNoClipLineProps;
                tO.fillProps = mNoClipFillProps;
                tO.clippedLineProps = mClipLineProps;
                tO.clippedFillProps = fillProps;
                tO.objectBehaviorFlags = objectBehaviorFlags;
                triangledObjects.Add(tO);
                this.mRecalculateContent = true;
                // The calculation runs at once only while the view is enabled. Otherwise the flag
                // keeps it pending until Enable.
                if (viewManagerEnabled)
                {
                    RecalculateContent();
                }
                #endregion
            }
        }
        #endregion
        #region Insert MeshObject
        /// <summary>
        /// <see cref="ViewMan.InsertMeshObject(BaseObject baseObject, ISceneNode meshObject, LineProperties lineProps, 
        /// HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)"/>
        /// </summary>
        /// <param name="baseObject"></param>
        /// <param name="meshObject"></param>
        /// <param name="lineProps"></param>
        /// <param name="fillProps"></param>
        /// <param name="objectBehaviorFlags"></param>
        public virtual void InsertMeshObject(BaseObject baseObject, ISceneNode meshObject, LineProperties lineProps,
            HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            this.InsertMeshObject(baseObject, meshObject, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }
        /// <summary>
        /// Inserts a mesh into the section view. While the view is frozen or disabled, the 
        /// insertion is deferred. Meshes outside the section box are skipped. Without hidden 
        /// line removal the mesh is inserted directly, otherwise it is stored for the hidden 
        /// line calculation.
        /// </summary>
        ///
        /// <param name="meshObject">The new object to draw.</param>
        /// <param name="lineProps">The <see cref="LineProperties"/>.</param>
        /// <param name="fillProps">The <see cref="HatchFillProperties"/>.</param>
        /// <param name="objectBehaviorFlags">The <see cref="V2DObjectBehaviorFlags"/> that determine 
        /// the behavior for filling the visualized 2d-area visible in the section preview.</param>
        public virtual void InsertMeshObject(BaseObject baseObject, ISceneNode meshObject, LineProperties lineProps,
            HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            if (baseObject == null || meshObject == null)
                return;
            // Check if "deferred insertion" is required:
            if (!mDeferredMeshInserter.Inserting)
            {
                // A frozen or disabled view only stores the mesh. Enable inserts all stored
                // entries later.
                if (IsFrozen || !ViewManagerEnabled) // i.e. default behavior for 2d-preview!
                {
                    mDeferredMeshInserter.AddEntry(new ViewDependentMeshEntity(
                        baseObject, meshObject, lineProps, fillProps, objectBehaviorFlags, priority));
                    return;
                }
            }
            IBounds bounds = meshObject.WorldBounds;
            // Meshes with empty world bounds are skipped.
            if (bounds.Empty)
                return;
            CyMath.Geo3D.BBox3 localBounds = new BBox3(bounds.BoxMin, bounds.BoxMax);
            // Skip mesh if outside the clipping volume:
            if (false == InsideClippingPlanes(localBounds))
                return;
            // A null line style is replaced by a default LineProperties instance, because the mesh
            // and its triangulation need one.
            if (lineProps == null)
                lineProps = new LineProperties();
            if (!HiddenLineRemoval)
            {
                // Insert new mesh:
                V2DMeshObject mo = new V2DMeshObject(meshObject, meshObject.GetWorldPosition(), matrixWC_ViewManC,
                    lineProps, objectBehaviorFlags, RepresentationFlags);
                InsertV2DObject(baseObject, mo);
                return;
            }

            TriangledObjectList triangledObjects;
            if (mBaseObjectMesh.ContainsKey(baseObject))
            {
                triangledObjects = mBaseObjectMesh[baseObject];
            }
            else
            {
                triangledObjects = new TriangledObjectList();
                mBaseObjectMesh.Add(baseObject, triangledObjects);
            }
            V2D_Mesh tO = new V2D_Mesh(meshObject, matrixWC_ViewManC, RepresentationFlags);
            tO.lineProps = lineProps;
            tO.fillProps = fillProps;
            // Meshes use the same line and fill properties for cut and uncut parts. The view's
            // clip styles do not apply to them.
            tO.clippedLineProps = lineProps;
            tO.clippedFillProps = fillProps;
            tO.objectBehaviorFlags = objectBehaviorFlags;
            triangledObjects.Add(tO);
            mRecalculateContent = true;
            // The hidden line result is rebuilt right away only while the view is enabled.
            if (viewManagerEnabled)
            {
                RecalculateContent();
            }
        }
        #endregion
    }

    /// <summary>
    /// The triangulated objects of each base object, for the hidden line calculation.
    /// </summary>
    internal class TriangledObjectDictionary : Dictionary<BaseObject, TriangledObjectList>
    {
    }
}
