/*
 * Keeps the 2D display list of a document view: for each base object it holds a list of flat
 * drawing objects in view-manager coordinates, built by the Insert methods from world geometry
 * through the matrix pair kept here. Picking, frame selection, line tests and snapping run against
 * these lists or the objects' 2D polygons, and the first ViewMap2D of the manager receives hook
 * and button updates. While updates are accumulated, each change queues its drawing rectangle, and
 * Enable later turns that queue into repaints of every 2D map. Selected shapes can also be
 * rendered to bitmaps and saved as symbols, object groups or profiles, and scale, view matrix,
 * representation flags and print foil order are serialized.
 */
using Cad.CyCore.Collections;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.Hatchures;
using Cad.CyCore.Measurement;
using Cad.CyCore.Serialization;
using Cad.CyCore.Settings;
using Cad.CyCore.Text;
using Cad.CyCore.V2D;
using Cad.CyGUI;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;
using Cad.CyUtil.IO;
using Cad.CyVisu.Public;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Cad.CyCore.BaseObjects;
using Cad.MiveTro.Collections;
using Cad.MiveTro.Graphics2D;
using Cad.MiveTro.Measurement;

namespace Cad.CyCore
{
    /// <summary>
    /// A view manager whose display list is flat; ViewManSection and ViewManTopView are tested for
    /// by type in several methods, so behavior branches on those subclasses.
    /// </summary>
    [Serializable]
    public class ViewMan2D : ViewManGeo, IV2DMan
    {
        /// <summary>
        /// Scale given to a manager built from a document and matrix; copies and deserialized
        /// managers take the stored value instead.
        /// </summary>
        public const double DefaultScale = 50d;
        /// <summary>
        /// Bit set of 2D drawing modes. Changing it through RepresentationFlags rebuilds objects
        /// whose display list starts with a mesh object, and new managers start with
        /// MeshObjectsContour set.
        /// </summary>
        [Flags]
        public enum Representation2D : uint
        {
            MeshObjectsExact = 0x1,
            MeshObjectsContour = 0x2,
            HiddenLineSection = 0x4,
            EnhancedHiddenLine = 0x8
        }
        /// <summary>
        /// Cached inverse of matrixViewManC_WC, used by every WCtoViewManC overload. The
        /// constructors and the deserialization path recompute it whenever the forward matrix is
        /// set, so the two stay paired.
        /// </summary>
        protected Matrix4 matrixWC_ViewManC;
        /// <summary>
        /// View-to-world matrix: its origin and Z axis define ViewPlane, and it is the one of the
        /// pair that is serialized.
        /// </summary>
        protected Matrix4 matrixViewManC_WC;
        protected double scale;
        private Representation2D representationFlags;
        /// <summary>
        /// Foils in print order; saved as their GUIDs and rebuilt from sequenceFoilGuids once
        /// deserialization has finished.
        /// </summary>
        public List<BFoil> PrintFoilSequence;
        /// <summary>
        /// GUID bridge for PrintFoilSequence: filled when saving, read in the deserialization
        /// constructor and turned back into foils in OnDeserializationFinished.
        /// </summary>
        private GuidCollList sequenceFoilGuids;

        /// <summary>
        /// Exposes the display-list dictionary itself; SelectByRect and the V2DObjects search
        /// methods enumerate it.
        /// </summary>
        public BaseObjectV2DObjectListDictionary ObjectV2DDictionary
        {
            get { return baseObjV2dObjListDict; }
        }

        public double Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        /// <summary>
        /// Setting a different value stores it and, only while the manager is enabled, rebuilds the
        /// mesh-based representations at once; setting the same value does nothing.
        /// </summary>
        public Representation2D RepresentationFlags
        {
            get { return representationFlags; }
            set
            {
                if (representationFlags != value)
                {
                    representationFlags = value;
                    if (viewManagerEnabled)
                    {
                        AdjustToRepresentationFlags();
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new plane from the view matrix on each call: its origin is the matrix origin
        /// and its normal the matrix Z axis scaled to unit length. InsertPoly3ExList uses it for
        /// its facing test.
        /// </summary>
        public Plane ViewPlane
        {
            get
            {
                Vector3 origin = matrixViewManC_WC.Origin;
                Vector3 normal = matrixViewManC_WC.ZAxis;
                normal.Normalize();
                return new Plane(normal, origin);
            }
        }

        /// <summary>
        /// The view-to-world matrix; the world-to-view direction uses the separately cached
        /// inverse.
        /// </summary>
        public Matrix4 Transform
        {
            get { return matrixViewManC_WC; }
        }

        /// <summary>
        /// Serialized with the manager and copied by the copy constructor; nothing in this class
        /// reads it.
        /// </summary>
        public bool UsePrintingSequence { get; set; }

        /// <summary>
        /// Display list: one V2DObjectList per base object, built with a drawing-priority comparer,
        /// which is why ChangeBaseObjectDrawingPriority removes and re-adds an entry around a
        /// priority change.
        /// </summary>
        protected BaseObjectV2DObjectListDictionary baseObjV2dObjListDict = new BaseObjectV2DObjectListDictionary(new BaseObjectDrawingPriorityComparer());
        /// <summary>
        /// When true, inserts, removals and state changes queue their drawing rectangles in
        /// invalidationRects; Disable sets it from its argument.
        /// </summary>
        protected bool accumulateUpdates = true;
        /// <summary>
        /// Dirty rectangles waiting for Enable, which turns them into repaints of every ViewMap2D
        /// and then clears the list.
        /// </summary>
        protected V2DBoundingBoxCollList invalidationRects = new V2DBoundingBoxCollList();

        /// <summary>
        /// A null matrix gives an identity view, so view-manager and world coordinates coincide.
        /// The inverse is computed once here from the copied matrix.
        /// </summary>
        public ViewMan2D(Document doc, Matrix4 viewTrans)
            : base(doc)
        {
            if (viewTrans == null)
            {
                matrixViewManC_WC = new Matrix4(Matrix4.identityMatrix);
            }
            else
            {
                matrixViewManC_WC = new Matrix4(viewTrans);
            }
            matrixWC_ViewManC = new Matrix4(matrixViewManC_WC.Inverse());
            scale = DefaultScale;

            // Only the contour mode is set; the other flags start cleared.
            representationFlags |= Representation2D.MeshObjectsContour;
        }

        /// <summary>
        /// Copies matrices, scale, flags and print settings; the print foil list is a new list
        /// holding the same foil objects.
        /// </summary>
        public ViewMan2D(ViewMan2D source)
            : base(source)
        {
            matrixViewManC_WC = new Matrix4(source.matrixViewManC_WC);
            matrixWC_ViewManC = new Matrix4(source.matrixWC_ViewManC);
            scale = source.scale;
            representationFlags = source.representationFlags;
            PrintFoilSequence = source.PrintFoilSequence != null ? new List<BFoil>(source.PrintFoilSequence) : null;
            UsePrintingSequence = source.UsePrintingSequence;
        }

        /// <summary>
        /// Reads entries by name, so any subset may be present in the stream; an entry that is
        /// absent leaves its field at its default value.
        /// </summary>
        protected ViewMan2D(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            try
            {
                SerializationInfoEnumerator sie = info.GetEnumerator();
                while (sie.MoveNext())
                {
                    switch (sie.Name)
                    {
                        case "Scale":
                            scale = (double)info.GetValue(sie.Name, typeof(double));
                            break;
                        case "matrixViewManC_WC":
                            matrixViewManC_WC = (Matrix4)info.GetValue("matrixViewManC_WC", typeof(Matrix4));
                            // The inverse is rebuilt here because only the view-to-world matrix is
                            // written by GetObjectData.
                            matrixWC_ViewManC = new Matrix4(matrixViewManC_WC.Inverse());
                            break;
                        case "ReprFlags":
                            representationFlags = (Representation2D)info.GetValue("ReprFlags", typeof(Representation2D));
                            break;
                        case "UsePrintingSequence":
                            UsePrintingSequence = info.GetBoolean(sie.Name);
                            break;
                        case "sequenceFoilGuids":
                            // The GUIDs are only kept here; OnDeserializationFinished resolves
                            // them to foils.
                            sequenceFoilGuids = (GuidCollList)info.GetValue("sequenceFoilGuids", typeof(GuidCollList));
                            break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps a world point into view-manager coordinates through the cached inverse,
        /// transforming a new Vector3 built from the argument rather than the argument itself.
        /// </summary>
        public virtual Vector3 WCtoViewManC(Vector3 worldPoint)
        {
            Vector3 viewManPoint = new Vector3(worldPoint);
            viewManPoint.Transform(matrixWC_ViewManC);
            return viewManPoint;
        }

        /// <summary>
        /// Same mapping applied to both endpoints of a new Line3 built from the argument.
        /// </summary>
        public virtual Line3 WCtoViewManC(Line3 worldLine)
        {
            Line3 viewLine = new Line3(worldLine);
            viewLine.Transform(matrixWC_ViewManC);
            return viewLine;
        }

        /// <summary>
        /// Same mapping applied to every vertex of a new Poly3 built from the argument.
        /// </summary>
        public virtual Poly3 WCtoViewManC(Poly3 worldPoly)
        {
            Poly3 viewManPoly = new Poly3(worldPoly);
            viewManPoly.Transform(matrixWC_ViewManC);
            return viewManPoly;
        }

        /// <summary>
        /// Opposite direction: view-manager coordinates to world through matrixViewManC_WC.
        /// </summary>
        public virtual Vector3 ViewManCtoWC(Vector3 viewManPoint)
        {
            Vector3 worldPoint = new Vector3(viewManPoint);
            worldPoint.Transform(matrixViewManC_WC);
            return worldPoint;
        }

        /// <summary>
        /// Line version of the view-to-world mapping, applied to a new Line3.
        /// </summary>
        public virtual Line3 ViewManCtoWC(Line3 viewManLine)
        {
            Line3 worldLine = new Line3(viewManLine);
            worldLine.Transform(matrixViewManC_WC);
            return worldLine;
        }

        /// <summary>
        /// Polygon version of the view-to-world mapping, applied to a new Poly3.
        /// </summary>
        public virtual Poly3 ViewManCtoWC(Poly3 viewManPoly)
        {
            Poly3 worldPoly = new Poly3(viewManPoly);
            worldPoly.Transform(matrixViewManC_WC);
            return worldPoly;
        }

        /// <summary>
        /// The 2D overloads lift the input into a 3D value first, so the depth of the result comes
        /// from that conversion and the view origin.
        /// </summary>
        public virtual Vector3 ViewManCtoWC(Vector2 viewManPoint)
        {
            Vector3 worldPoint = new Vector3(viewManPoint);
            worldPoint.Transform(matrixViewManC_WC);
            return worldPoint;
        }

        public virtual Line3 ViewManCtoWC(Line2 viewManLine)
        {
            Line3 worldLine = new Line3(viewManLine);
            worldLine.Transform(matrixViewManC_WC);
            return worldLine;
        }

        public virtual Poly3 ViewManCtoWC(Poly2 viewManPoly)
        {
            Poly3 worldPoly = new Poly3(viewManPoly);
            worldPoly.Transform(matrixViewManC_WC);
            return worldPoly;
        }

        /// <summary>
        /// Only visible objects get a 2D representation; the object is handed this manager to add
        /// its shapes. A selected object also gets its view-map buttons, except in ViewManSection
        /// managers. Exceptions are logged and not rethrown, so a loop such as
        /// AdjustToRepresentationFlags goes on with the next object.
        /// </summary>
        public override void InsertRepresentation(BaseObject baseObject)
        {
            try
            {
                if (IsObjectVisible(baseObject))
                {
                    baseObject.Insert2DRep(this);
                    if (baseObject.IsSelected && !(this is ViewManSection))
                    {
                        ((ViewMap2D)ViewMap).ShowViewMapButtons(baseObject);
                    }
                }
            }
            catch (Exception e)
            {
                Logging.Log(this, e);
            }
        }

        /// <summary>
        /// Drops the object's display list and, while updates are accumulated, queues the area it
        /// covered (passed through AdjustToHooks on the first 2D map) and disposes the list's
        /// contents.
        /// </summary>
        public override void RemoveBaseObject(BaseObject baseObject, bool updateOnly)
        {
            V2DObjectList v2dObjectList = baseObjV2dObjListDict[baseObject];
            if (v2dObjectList != null)
            {
                baseObjV2dObjListDict.Remove(baseObject);
                if (accumulateUpdates)
                {
                    // The rectangle is taken from the removed list while it still holds its
                    // shapes, before ClearAndDispose empties it.
                    V2DBoundingBox dr = v2dObjectList.GetDrawingRect(this, null);
                    ViewMap2D v2dMap = Count > 0 ? this[0] as ViewMap2D : null;
                    if (v2dMap != null)
                    {
                        v2dMap.AdjustToHooks(baseObject, dr);
                    }
                    invalidationRects.Add(dr);
                    v2dObjectList.ClearAndDispose();
                }
            }
            // Runs whether or not a list was found, so hooks and buttons of an object with no 2D
            // shapes are still hidden.
            if (baseObject != null)
            {
                if (baseObject is IReshapeable || baseObject is IViewMapButtonProvider)
                {
                    if (Count > 0)
                    {
                        ViewMap2D v2dMap = this[0] as ViewMap2D;
                        if (v2dMap != null)
                        {
                            v2dMap.HideHooksAndViewButtons(baseObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only on a change from enabled to disabled; a second call returns false and
        /// keeps the accumulate setting chosen by the first. Passing false stops the queueing of
        /// drawing rectangles.
        /// </summary>
        public override bool Disable(bool accumulateUpdates)
        {
            if (viewManagerEnabled)
            {
                viewManagerEnabled = false;
                this.accumulateUpdates = accumulateUpdates;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Calling it while already enabled does nothing. Otherwise queued rectangles are flushed
        /// to every ViewMap2D, and only when nothing is queued does immediateUpdate request a full
        /// InvalidateView update.
        /// </summary>
        public override void Enable(bool immediateUpdate)
        {
            if (!viewManagerEnabled)
            {
                viewManagerEnabled = true;
                if (invalidationRects.Count > 0)
                {
                    foreach (IViewMap iViewMap in this)
                    {
                        ViewMap2D v2dMap = iViewMap as ViewMap2D;
                        if (v2dMap != null)
                        {
                            // An empty rectangle repaints the whole control and ends the walk over
                            // the rectangles for that map, since the whole control is then
                            // invalid; without a control it falls through to InvalidateRect.
                            foreach (V2DBoundingBox rect in invalidationRects)
                            {
                                if (rect.IsEmpty)
                                {
                                    Control control = v2dMap.ViewControl;
                                    if (control != null)
                                    {
                                        control.Invalidate();
                                        break;
                                    }
                                }
                                v2dMap.InvalidateRect(rect, true, false);
                            }
                        }
                    }
                    // Cleared only after all maps are served, so every map sees the same set of
                    // rectangles.
                    invalidationRects.Clear();
                }
                else if (immediateUpdate)
                {
                    UpdateAllViews(ViewUpdateReason.InvalidateView, null);
                }
            }
        }

        /// <summary>
        /// Rejects a null view; each view gets its own ViewMap2D bound to this manager.
        /// </summary>
        public override IViewMap CreateViewMap(IView view)
        {
            if (view == null)
            {
                throw new BaseArgumentNullException("view");
            }
            return new ViewMap2D(view, this);
        }

        /// <summary>
        /// Hit-tests a view-manager point with the current selection filter, the map's active foil
        /// and a hit radius sized for that map, then appends a Selection with index 0 for each hit.
        /// Returns false when nothing was hit; selectedObjects is appended to, never cleared.
        /// </summary>
        public virtual bool SelectByPoint(ViewMap2D viewMap, Vector2 point, SelectionList selectedObjects, double selectionRadius)
        {
            if (viewMap == null)
            {
                throw new BaseArgumentNullException("viewMap");
            }
            if (point == null)
            {
                throw new BaseArgumentNullException("point");
            }
            if (selectedObjects == null)
            {
                throw new BaseArgumentNullException("selectedObjects");
            }
            // The selectable object types come from the application's selection settings, so point
            // and frame selection use the same filter.
            ObjectDetectionArgs objArgs = new ObjectDetectionArgs(Application.Settings.Selection.SelectableObjectsList);
            objArgs.ActiveFoil = viewMap.ActiveFoil;
            objArgs.UpdateHitRadius(viewMap);
            BaseObjectCollList list = FindBaseObjectsAt(point, objArgs);
            if (list == null)
            {
                return false;
            }
            else
            {
                foreach (IBaseObject iBaseObject in list)
                {
                    Selection newSelection = new Selection((BaseObject)iBaseObject, 0);
                    selectedObjects.Add(newSelection);
                }
                return (list.Count > 0);
            }
        }

        /// <summary>
        /// Walks the whole display list and appends every matching base object whose 2D polygon
        /// satisfies the frame rule; the return value says whether anything was appended.
        /// </summary>
        public virtual bool SelectByRect(ViewMap2D viewMap, BBox2 selectionRect, SelectionList selectedObjects)
        {
            if (viewMap == null)
            {
                throw new BaseArgumentNullException("viewMap");
            }
            if (selectionRect == null)
            {
                throw new BaseArgumentNullException("selectionRect");
            }
            if (selectedObjects == null)
            {
                throw new BaseArgumentNullException("selectedObjects");
            }
            // Open polygons are widened by the hit radius so that thin lines can be framed.
            // HitByFrame needs the polygon's bounding box to touch the frame. CompleteInFrame needs the
            // polygon to lie inside it. Any other setting selects nothing.
            bool selected = false;
            AppSettings settings = Application.Settings;
            ObjectDetectionArgs objArgs = new ObjectDetectionArgs(Application.Settings.Selection.SelectableObjectsList);
            objArgs.ActiveFoil = viewMap.ActiveFoil;
            objArgs.UpdateHitRadius(viewMap);
            foreach (BaseObjectV2DObjectListPair pair in ObjectV2DDictionary)
            {
                BaseObject baseObject = pair.Key;
                if (objArgs.Matches(baseObject))
                {
                    // Objects without a 2D polygon cannot be framed and are passed over.
                    Poly2 poly = baseObject.GetPoly2D(this);
                    if (poly != null)
                    {
                        if (!poly.Closed)
                        {
                            poly = poly.CreateBoundingPolygon(objArgs.HitRadius);
                        }
                        if (settings.Selection.FrameSelection == SelectionSettings.FrameSelectionType.HitByFrame)
                        {
                            if (poly.GetBBox().Intersect(selectionRect))
                            {
                                Selection newSelection = new Selection(baseObject, 0);
                                selectedObjects.Add(newSelection);
                                selected = true;
                            }
                        }
                        if (settings.Selection.FrameSelection == SelectionSettings.FrameSelectionType.CompleteInFrame)
                        {
                            if (poly.IsInside(selectionRect))
                            {
                                Selection newSelection = new Selection(baseObject, 0);
                                selectedObjects.Add(newSelection);
                                selected = true;
                            }
                        }
                    }
                }
            }
            return selected;
        }

        /// <summary>
        /// Hooks and view buttons are shown on the first 2D map before UpdateObjectState queues the
        /// object's area, so AdjustToHooks runs with them already shown.
        /// </summary>
        public override void SelectObject(BaseObject baseObject)
        {
            ViewMap2D mainView = Count > 0 ? this[0] as ViewMap2D : null;
            if (mainView != null)
            {
                if (baseObject is IReshapeable)
                {
                    mainView.ShowHooks(baseObject);
                }
                if (baseObject is IViewMapButtonProvider)
                {
                    mainView.ShowViewMapButtons(baseObject);
                }
            }
            UpdateObjectState(baseObject);
        }

        /// <summary>
        /// Reverse order of SelectObject: the area is queued while hooks are still shown, then they
        /// are hidden, so in both directions AdjustToHooks is called with the hooks present.
        /// </summary>
        public override void DeselectObject(BaseObject baseObject)
        {
            UpdateObjectState(baseObject);
            ViewMap2D mainView = Count > 0 ? this[0] as ViewMap2D : null;
            if (mainView != null)
            {
                if (baseObject is IReshapeable || baseObject is IViewMapButtonProvider)
                {
                    mainView.HideHooksAndViewButtons(baseObject);
                }
            }
        }

        /// <summary>
        /// Queues the object's current drawing area for repaint without changing its display list;
        /// does nothing for an object with no list or while updates are not accumulated.
        /// </summary>
        public virtual void UpdateObjectState(BaseObject baseObject)
        {
            V2DObjectList v2dObjectList = baseObjV2dObjListDict[baseObject];
            if (v2dObjectList == null)
            {
                return;
            }
            if (accumulateUpdates)
            {
                V2DBoundingBox dr = v2dObjectList.GetDrawingRect(this, null);
                ViewMap2D v2dMap = Count > 0 ? this[0] as ViewMap2D : null;
                if (v2dMap != null)
                {
                    v2dMap.AdjustToHooks(baseObject, dr);
                }
                invalidationRects.Add(dr);
            }
        }

        /// <summary>
        /// Converts a device pixel to view-manager coordinates and returns every object hit there,
        /// the last one enumerated first, or null. A null args gets defaults; a given args object
        /// has its hit radius overwritten for this map.
        /// </summary>
        public virtual BaseObjectCollList ObjectsUnderCursor(ViewMap2D viewMap, Point point, ObjectDetectionArgs args)
        {
            if (viewMap == null)
            {
                throw new BaseArgumentNullException("viewMap");
            }
            if (args == null)
            {
                args = new ObjectDetectionArgs();
            }
            args.UpdateHitRadius(viewMap);
            Vector2 pointWC = viewMap.DCtoViewManC(point);
            return FindBaseObjectsAt(pointWC, args);
        }

        /// <summary>
        /// World-point variant: the point is projected through the map into view-manager
        /// coordinates, then handled like the pixel overload.
        /// </summary>
        public virtual BaseObjectCollList ObjectsUnderCursor(ViewMap2D viewMap, Vector3 point, ObjectDetectionArgs args)
        {
            if (viewMap == null)
            {
                throw new BaseArgumentNullException("viewMap");
            }
            if (args == null)
            {
                args = new ObjectDetectionArgs();
            }
            args.UpdateHitRadius(viewMap);
            Vector2 pointViewManC = viewMap.WCtoViewManC(point);
            return FindBaseObjectsAt(pointViewManC, args);
        }

        /// <summary>
        /// Returns the first hit in dictionary order using only the 2D polygon test; unlike
        /// ObjectsUnderCursor it has no pen-width band test for lines.
        /// </summary>
        public virtual IBaseObject ObjectUnderCursor(ViewMap2D viewMap, Point point, ObjectDetectionArgs args)
        {
            if (viewMap == null)
            {
                throw new BaseArgumentNullException("viewMap");
            }
            if (args == null)
            {
                args = new ObjectDetectionArgs();
            }
            args.UpdateHitRadius(viewMap);
            Vector2 pointWC = viewMap.DCtoViewManC(point);
            return FindBaseObjectAt(pointWC, args);
        }

        /// <summary>
        /// World-point variant of the single-object lookup.
        /// </summary>
        public virtual IBaseObject ObjectUnderCursor(ViewMap2D viewMap, Vector3 point, ObjectDetectionArgs args)
        {
            if (viewMap == null)
            {
                throw new BaseArgumentNullException("viewMap");
            }
            if (args == null)
            {
                args = new ObjectDetectionArgs();
            }
            args.UpdateHitRadius(viewMap);
            Vector2 pointViewManC = viewMap.WCtoViewManC(point);
            return FindBaseObjectAt(pointViewManC, args);
        }

        /// <summary>
        /// Projects the world line's endpoints through the map into view-manager coordinates and
        /// returns the objects whose 2D outline it crosses, or null when none do. A null filterType
        /// accepts every type.
        /// </summary>
        public virtual BaseObjectCollList ObjectsIntersectedByLine(ViewMap2D viewMap, Line3 line, Type filterType)
        {
            if (viewMap == null)
            {
                throw new BaseArgumentNullException("viewMap");
            }
            if (line == null)
            {
                throw new BaseArgumentNullException("line");
            }
            Vector2 p1 = viewMap.WCtoViewManC(line.p1);
            Vector2 p2 = viewMap.WCtoViewManC(line.p2);
            Line2 line2D = new Line2(p1, p2);
            return FindBaseObjectsIntersectedByLine(line2D, filterType);
        }

        #region API: View manipulation

        /// <summary>
        /// Gets the index of the anchor point.
        /// </summary>
        /// <param name="viewMap">The view map.</param>
        /// <param name="baseObject">The base object.</param>
        /// <param name="point">The point.</param>
        /// <returns></returns>
        public virtual int GetAnchorPointIndex(ViewMap2D viewMap, BaseObject baseObject, Vector3 point)
        {
            // Compares in view-manager coordinates with the depth dropped by the Vector2
            // conversion, so points that differ only along the view direction match. Returns the
            // first matching index, or -1 for objects without anchor points or when none matches.
            if (viewMap == null)
            {
                throw new BaseArgumentNullException("viewMap");
            }
            if (baseObject == null)
            {
                throw new BaseArgumentNullException("baseObject");
            }
            if (point == null)
            {
                throw new BaseArgumentNullException("point");
            }
            if (!(baseObject is IAnchorPointsProvider))
            {
                return -1;
            }
            IAnchorPointsProvider apProvider = baseObject as IAnchorPointsProvider;
            if (apProvider.AnchorPoints == null)
            {
                return -1;
            }
            Vector2 p = new Vector2(WCtoViewManC(point));
            for (int idx = 0; idx < apProvider.AnchorPoints.Count; idx++)
            {
                Vector2 ap = new Vector2(WCtoViewManC(apProvider.AnchorPoints[idx]));
                if (ap.NearEqual(p))
                {
                    return idx;
                }
            }
            return -1;
        }

        /// <summary>
        /// Fills iPoints with the distinct crossings of measure line ml with the object's
        /// measure-intersection lines and returns whether any exist. iPoints is cleared only after
        /// the provider check, so for other object types the caller's list is left as it was and
        /// false is returned.
        /// </summary>
        public virtual bool GetMeasureIntersectionPoints(BaseObject baseObject, Line3 ml, Vector3List iPoints)
        {
            if (baseObject == null)
            {
                throw new BaseArgumentNullException("baseObject");
            }
            if (ml == null)
            {
                throw new BaseArgumentNullException("ml");
            }
            if (iPoints == null)
            {
                throw new BaseArgumentNullException("iPoints");
            }
            if (!(baseObject is IMeasureIntersectionLinesProvider))
            {
                return false;
            }
            iPoints.Clear();
            // The protected overload returns world points or null; each is added only if no point
            // already in iPoints is NearEqual to it.
            Vector3List tmpList = GetMeasureIntersectionPoints(baseObject, ml);
            if (tmpList != null)
            {
                foreach (Vector3 p in tmpList)
                {
                    bool isNew = true;
                    foreach (Vector3 p2 in iPoints)
                    {
                        if (p.NearEqual(p2))
                        {
                            isNew = false;
                            break;
                        }
                    }
                    if (isNew)
                    {
                        iPoints.Add(p);
                    }
                }
            }
            return (iPoints.Count > 0);
        }

        /// <summary>
        /// Returns all v2d lines as a single list without any 2d object styles set (i.e. user defined dash/dot patterns).
        /// </summary>
        /// <param name="baseObject">The base object.</param>
        /// <returns>Line2List.</returns>
        public virtual Line2List GetCursorLines(BaseObject baseObject)
        {
            // Cursor mode leaves out measure parts, texts with a hidden selection rectangle and
            // shapes that yield no lines.
            return Get2DLines(baseObject, true);
        }

        /// <summary>
        /// Gets the selected v2d objects.
        /// </summary>
        /// <param name="cloneObjects">if set to <c>true</c> a clone of the v2dobjectlist is returned.</param>
        /// <param name="includeMeasures">if set to <c>true</c> measures are included.</param>
        /// <param name="includeInvisble">if set to <c>true</c> invisible objects are included.</param>
        /// <returns></returns>
        public virtual V2DObjectList GetSelectedV2DObjects(bool cloneObjects, bool includeMeasures = true, bool includeInvisble = true)
        {
            // Collects the display-list shapes of every selected object in selection order; lists
            // marked infinite are never included. With cloneObjects false the result holds the
            // live shapes of the display list, not copies.
            V2DObjectList v2dObjectList = new V2DObjectList();

            foreach (IBaseObject ibo in ViewManDoc.SelectedObjects)
            {
                BaseObject baseObject = (BaseObject)ibo;
                V2DObjectList tmpObjectList = baseObjV2dObjListDict[baseObject];

                // Fast path when nothing is filtered: whole lists are appended, through Copy when
                // cloning.
                if (includeMeasures && includeInvisble)
                {
                    if (tmpObjectList != null && tmpObjectList.Count > 0)
                    {
                        if (!tmpObjectList.IsInfinite)
                        {
                            v2dObjectList.AddRange(cloneObjects ? tmpObjectList.Copy() : tmpObjectList);
                        }
                    }
                }
                else
                {
                    if (tmpObjectList != null && tmpObjectList.Count > 0)
                    {
                        if (!tmpObjectList.IsInfinite)
                        {
                            foreach (V2DObject v2dObject in tmpObjectList)
                            {
                                // Per-shape filter: with includeMeasures false measure parts are
                                // dropped, with includeInvisble false hidden ones are.
                                if (includeMeasures || !v2dObject.DrawAsMeasure)
                                {
                                    if (includeInvisble || v2dObject.Visible)
                                    {
                                        v2dObjectList.Add(cloneObjects ? (V2DObject)v2dObject.Clone() : v2dObject);
                                    }
                                }
                            }
                        }
                    }
                }

                // A selected measure also brings in the lists of every BMeasureLine whose Parent
                // is that measure, found by scanning the whole dictionary; these lists are added
                // whole, without the measure and visibility filters.
                if (baseObject is BMeasure)
                {
                    foreach (BaseObjectV2DObjectListPair pair in baseObjV2dObjListDict)
                    {
                        BMeasureLine measureLine = pair.Key as BMeasureLine;
                        if (measureLine != null && measureLine.Parent == baseObject)
                        {
                            tmpObjectList = baseObjV2dObjListDict[measureLine];
                            if (tmpObjectList != null && tmpObjectList.Count > 0)
                            {
                                if (!tmpObjectList.IsInfinite)
                                {
                                    v2dObjectList.AddRange(cloneObjects ? tmpObjectList.Copy() : tmpObjectList);
                                }
                            }
                        }
                    }
                }
            }
            return v2dObjectList;
        }

        /// <summary>
        /// Draws the objects to image.
        /// </summary>
        /// <param name="objectsToDraw">The objects to draw.</param>
        /// <param name="imageWidth">Width of the image.</param>
        /// <param name="imageHeight">Height of the image.</param>
        /// <returns></returns>
        public virtual Image DrawObjectsToImage(V2DObjectList objectsToDraw, int imageWidth, int imageHeight)
        {
            // Renders the shapes with the first 2D map's current view transform, crops a square
            // around them and scales it to the requested size. Returns null for an empty list,
            // without a 2D map, or when drawing fails; the caller owns the returned image.
            if (objectsToDraw == null || objectsToDraw.Count == 0)
            {
                return null;
            }
            ViewMap2D viewMap = Count > 0 ? this[0] as ViewMap2D : null;
            if (viewMap == null)
            {
                return null;
            }
            try
            {
                // The scratch bitmap has the size of the view's client area, so shape parts
                // outside the visible area are not captured.
                using (Image tempImage = new Bitmap(viewMap.ViewForm.ClientRectangle.Width, viewMap.ViewForm.ClientRectangle.Height))
                {
                    using (Graphics graphics = Graphics.FromImage(tempImage))
                    {
                        graphics.Clear(Color.White);
                        foreach (V2DObject v2dObject in objectsToDraw)
                        {
                            v2dObject.Draw(viewMap, graphics, V2DObjectDrawingFlags.None);
                        }
                        graphics.Flush();
                    }

                    //now copy the square area around the objects from tempImage to finalImage
                    V2DBoundingBox dr = objectsToDraw.GetDrawingRect(this, viewMap);
                    // Both corners are mapped to pixels and re-sorted with Min and Max, because
                    // the mapped corners need not keep min at the top left, for instance when the
                    // device Y axis runs opposite to the view's.
                    Point tl = viewMap.ViewManCtoDC(dr.min);
                    Point br = viewMap.ViewManCtoDC(dr.max);
                    Point min = new Point(Util.Min(tl.X, br.X), Util.Min(tl.Y, br.Y));
                    Point max = new Point(Util.Max(tl.X, br.X), Util.Max(tl.Y, br.Y));
                    int width = max.X - min.X;
                    int height = max.Y - min.Y;
                    // Pads the shorter side evenly to make a square: a 100 x 60 pixel area gives
                    // diff 40, so min.Y moves up 20 and max.Y down 20, giving 100 x 100. An odd
                    // difference loses one pixel to integer division, so 101 x 60 becomes 101 x
                    // 100.
                    if (width > height)
                    {
                        int diff = width - height;
                        min.Y -= diff / 2;
                        max.Y += diff / 2;
                    }
                    else if (height > width)
                    {
                        int diff = height - width;
                        min.X -= diff / 2;
                        max.X += diff / 2;
                    }
                    Rectangle rect = new Rectangle(min.X, min.Y, max.X - min.X, max.Y - min.Y);

                    // The square is copied from the scratch bitmap at the same pixel position onto
                    // a white background.
                    using (Image finalImage = new Bitmap(rect.Width, rect.Height))
                    {
                        using (Graphics finalGraphics = Graphics.FromImage(finalImage))
                        {
                            finalGraphics.Clear(Color.White);
                            Rectangle destRect = new Rectangle(0, 0, rect.Width, rect.Height);
                            Rectangle sourceRect = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
                            finalGraphics.DrawImage(tempImage, destRect, sourceRect, GraphicsUnit.Pixel);
                            finalGraphics.Flush();
                        }

                        // GetThumbnailImage creates a separate image, so the result outlives
                        // finalImage and tempImage, which the using blocks dispose; CheckAbortSave
                        // is the abort callback that signature requires.
                        return finalImage.GetThumbnailImage(imageWidth, imageHeight, CheckAbortSave, IntPtr.Zero);
                    }
                }
            }
            catch (Exception e)
            {
                Logging.Log(this, e);
                return null;
            }
        }

        /// <summary>
        /// Abort callback for GetThumbnailImage; returning false lets the thumbnail always be
        /// completed.
        /// </summary>
        private static bool CheckAbortSave()
        {
            return false;
        }

        /// <summary>
        /// Draws the objects to hatch style.
        /// </summary>
        /// <param name="objectsToDraw">The objects to draw.</param>
        /// <param name="imageWidth">Width of the image.</param>
        /// <param name="imageHeight">Height of the image.</param>
        /// <param name="fillColor">The fill color.</param>
        /// <param name="lineWidth">Width of the line.</param>
        /// <param name="dpiX">The dp ix.</param>
        /// <param name="dpiY">The dp iy.</param>
        /// <returns></returns>
        public virtual Image DrawObjectsToHatchStyle(V2DObjectList objectsToDraw, int imageWidth, int imageHeight, Color fillColor,
            double lineWidth, float dpiX, float dpiY)
        {
            // Renders the shapes into a bitmap whose lower-left corner is the lower-left pixel of
            // the first 2D map's client area, on the given background color and at the given
            // resolution. Returns null on empty input, a missing 2D map or a drawing error; the
            // returned bitmap is not disposed here and belongs to the caller.
            if (objectsToDraw == null || objectsToDraw.Count == 0)
            {
                return null;
            }
            ViewMap2D viewMap = Count > 0 ? this[0] as ViewMap2D : null;
            if (viewMap == null)
            {
                return null;
            }

            // The view-manager point under the bottom-left pixel of the client area is the target
            // for the shapes' lower-left corner.
            Vector2 targetOrigin = viewMap.DCtoViewManC(new Point(0, viewMap.ViewForm.ClientRectangle.Height));
            viewMap.DCtoViewManC(new Point(viewMap.ViewForm.ClientRectangle.Width, 0));

            //move origin of drawing to lower left corner (targetOrigin)
            BBox2 objectBBox = objectsToDraw.GetBoundingBox();
            // Translates the caller's list in place: with a bounding box starting at (10, 5) and a
            // target of (-3, -2), every shape moves by (-13, -7). The box is then read again from
            // the moved shapes.
            Vector2 originDiff = new Vector2(targetOrigin.x - objectBBox.min.x, targetOrigin.y - objectBBox.min.y);
            objectsToDraw.Translate(originDiff);
            objectBBox = objectsToDraw.GetBoundingBox();

            try
            {
                // The scratch bitmap is one pixel larger than the client area in each direction
                // and takes the requested DPI.
                using (Bitmap tempImage = new Bitmap(viewMap.ViewForm.ClientRectangle.Width + 1, viewMap.ViewForm.ClientRectangle.Height + 1))
                {
                    tempImage.SetResolution(dpiX, dpiY);
                    //draw objects
                    using (Graphics graphics = Graphics.FromImage(tempImage))
                    {
                        // While printing, high-quality pixel offset and smoothing are used and
                        // pixels are the page unit.
                        if (Application.IsPrinting)
                        {
                            graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                            graphics.SmoothingMode = SmoothingMode.HighQuality;
                            graphics.PageUnit = GraphicsUnit.Pixel;
                        }
                        graphics.Clear(fillColor);

                        foreach (V2DObject v2dObject in objectsToDraw)
                        {
                            V2DLine line = v2dObject as V2DLine;
                            // Lines with an empty color are left out of the picture.
                            if (line != null && line.LineProps.LineColor == Color.Empty)
                            {
                                continue;
                            }
                            V2DPolygon polygon = v2dObject as V2DPolygon;
                            if (polygon != null)
                            {
                                // A polygon whose bounding box matches that of all shapes in width
                                // and height, within 0.001, is skipped; the overall box is
                                // recomputed for each polygon met.
                                BBox2 objBBox = polygon.Poly.GetBBox();
                                BBox2 objBBoxAll = objectsToDraw.GetBoundingBox();
                                if (System.Math.Abs(objBBox.Width - objBBoxAll.Width) < 0.001 &&
                                    System.Math.Abs(objBBox.Height - objBBoxAll.Height) < 0.001)
                                {
                                    continue; //draw without marker center polygon
                                }
                            }
                            v2dObject.Draw(viewMap, graphics, V2DObjectDrawingFlags.None);
                            graphics.Flush();
                        }
                    }

                    //now copy the area from bottom left of tempImage to finalImage
                    objectBBox = objectsToDraw.GetBoundingBox();
                    // The shapes' lower-left corner sits on the client area's bottom-left pixel,
                    // so the crop starts at column 0, is br.X + 1 wide and tl.Y - br.Y + 1 high; a
                    // box mapped from (0, 599) to (79, 560) gives 80 x 40 pixels.
                    Point tl = viewMap.ViewManCtoDC(objectBBox.min);
                    Point br = viewMap.ViewManCtoDC(objectBBox.max);
                    Rectangle rect = new Rectangle(0, 0, (1 + br.X), (1 + tl.Y - br.Y));
                    // The crop is clamped to the scratch bitmap so the copy never reaches past its
                    // edges.
                    if (tempImage.Width < rect.Width)
                    {
                        rect.Width = tempImage.Width;
                    }
                    if (tempImage.Height < rect.Height)
                    {
                        rect.Height = tempImage.Height;
                    }

                    Image finalImage = new Bitmap(Util.Abs(rect.Width), Util.Abs(rect.Height));
                    using (Graphics finalGraphics = Graphics.FromImage(finalImage))
                    {
                        Rectangle destRect = new Rectangle(0, 0, rect.Width, rect.Height);
                        // The source rectangle is taken from the bottom of the scratch bitmap,
                        // where the shapes were placed.
                        Rectangle sourceRect = new Rectangle(0, tempImage.Height - rect.Height, rect.Width, rect.Height);
                        finalGraphics.DrawImage(tempImage, destRect, sourceRect, GraphicsUnit.Pixel);
                    }
                    return finalImage;
                }
            }
            catch (Exception e)
            {
                Logging.Log(this, e);
                return null;
            }
        }

        /// <summary>
        /// Saves cloned selection shapes, without measure parts, as a symbol file: a 48 x 48
        /// preview is drawn first, then the shapes are centred on the origin and the user picks
        /// file and options. Nothing is written if the selection yields no shapes or either dialog
        /// is cancelled, and the preview is disposed in every case.
        /// </summary>
        public virtual void SaveSelectedObjectsAsSymbol()
        {
            V2DObjectList selectedObjects = GetSelectedV2DObjects(true);

            if (selectedObjects == null || selectedObjects.Count == 0)
            {
                return;
            }

            // measurement are not saved
            for (int i = 0; i < selectedObjects.Count; i++)
            {
                // Removing at i and then stepping i back re-examines the same index, which now
                // holds the next shape; for [M, M, L] both measures go and L stays.
                if (selectedObjects[i].DrawAsMeasure)
                {
                    selectedObjects.Remove(selectedObjects[i--]);
                }
            }

            // The preview uses the shapes at their view positions, before the centring below.
            Image iconImage = DrawObjectsToImage(selectedObjects, 48, 48);
            try
            {
                //move center of all selected objects to origin
                Vector2 objectsCenter = selectedObjects.GetBoundingBox().GetCenter();
                // Offsets by the negated centre: a bounding box centred at (40, 10) gives a
                // translation of (-40, -10).
                Vector2 centerToOriginDiff = new Vector2(0 - objectsCenter.x, 0 - objectsCenter.y);
                Matrix4 centerToOriginMatrix = new Matrix4();
                centerToOriginMatrix.InitTranslated(centerToOriginDiff.x, centerToOriginDiff.y, 0);
                selectedObjects.Transform(centerToOriginMatrix);

                IORegister ioRegister = IOManager.IORegistry[CyFileType.Symbol];
                CySaveFileDialog saveDialog = new CySaveFileDialog(CyFileType.Symbol, ioRegister.Writers);
                string logicalName = null;
                if (DialogResult.OK == saveDialog.ShowDialog(Application.MDIWindow))
                {
                    // Check if all selected objects belong to the same Bsymbol
                    bool updateBsymbol = false;
                    // When every shape belongs to the same BSymbol with a non-empty ObjectName,
                    // that name is offered as the logical name; otherwise the chosen file name
                    // without its extension is.
                    BSymbol bSymbol = selectedObjects[0].Owner as BSymbol;
                    if (bSymbol != null)
                    {
                        updateBsymbol = true;
                        for (int i = 1; i < selectedObjects.Count; i++)
                        {
                            if (!ReferenceEquals(selectedObjects[i].Owner, bSymbol))
                            {
                                updateBsymbol = false;
                                break;
                            }
                        }
                    }
                    logicalName = updateBsymbol && !string.IsNullOrEmpty(bSymbol.Props.ObjectName) ? bSymbol.Props.ObjectName :
                        System.IO.Path.GetFileNameWithoutExtension(saveDialog.ChosenFile);

                    SaveSymbolOptions opt = new SaveSymbolOptions();
                    opt.FileName = saveDialog.ChosenFile;
                    opt.Writer = saveDialog.ChosenWriter;
                    opt.LogicalName = logicalName;
                    if (opt.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }

                    // Only a SymbolWriter writes the symbol; with any other writer type the
                    // dialogs complete but no file is written.
                    SymbolWriter symbolWriter = saveDialog.ChosenWriter as SymbolWriter;
                    if (symbolWriter != null)
                    {
                        PersistentSymbol symbol = new PersistentSymbol(selectedObjects, opt.LogicalName);
                        symbolWriter.Write(symbol, opt.FileName, iconImage);
                    }
                }

            }
            catch (SystemException ex)
            {
                // Only SystemException-derived errors are logged here; others leave the method,
                // with the preview still disposed by finally.
                Logging.Log(this, ex);
            }
            finally
            {
                if (iconImage != null)
                {
                    iconImage.Dispose();
                }
            }
        }

        /// <summary>
        /// Saves the selection as an object group: shapes exclude measures and invisible parts, the
        /// group holds every selected groupable object not marked Exclude, and a 64 x 64 preview is
        /// rendered from the group's scene node. Returns early on an empty selection or a cancelled
        /// dialog.
        /// </summary>
        public virtual void SaveSelectedObjectsAsObjectGroup()
        {
            V2DObjectList selectedObjects = GetSelectedV2DObjects(true, false, false);

            if (selectedObjects == null || selectedObjects.Count == 0)
            {
                return;
            }

            Image iconImage = null;
            try
            {
                IORegister ioRegister = IOManager.IORegistry[CyFileType.ObjectGroup];
                CySaveFileDialog saveDialog = new CySaveFileDialog(CyFileType.ObjectGroup, ioRegister.Writers);
                if (DialogResult.OK == saveDialog.ShowDialog(Application.MDIWindow))
                {
                    Groups.SaveGroupOptions options = new Groups.SaveGroupOptions();
                    // Defaults are read into the options before the dialog-derived fields are set,
                    // so file name, writer and logical name always come from the save dialog.
                    options.ReadDefaults(new CyDialogDefaultsEventArgs(options, false));
                    options.FileName = saveDialog.ChosenFile;
                    options.Writer = saveDialog.ChosenWriter;
                    options.LogicalName = System.IO.Path.GetFileNameWithoutExtension(saveDialog.ChosenFile);
                    if (options.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }

                    ObjectGroupWriter writer = saveDialog.ChosenWriter as ObjectGroupWriter;
                    // Outlines of the grouped objects, handed to the group and used to find its
                    // centre.
                    Poly2List baseObjectIconPolyList = new Poly2List();
                    if (writer != null)
                    {
                        List<Groups.IGroupableBaseObject> objects = new List<Groups.IGroupableBaseObject>();
                        foreach (IBaseObject ibo in ViewManDoc.SelectedObjects)
                        {
                            Groups.IGroupableBaseObject baseObject = ibo as Groups.IGroupableBaseObject;
                            if (baseObject != null && !baseObject.Exclude)
                            {
                                objects.Add((Groups.IGroupableBaseObject)ibo);
                                if (baseObject.GetPoly2D(this) != null)
                                {
                                    baseObjectIconPolyList.Add(baseObject.GetPoly2D(this));
                                }
                            }
                        }
                        // Group placement: a translation to the centre of the outlines' bounding
                        // box, with z taken from the active foil's working-plane point.
                        Matrix4 groupMatrix = new Matrix4();
                        Vector3 iconCenter = new Vector3(baseObjectIconPolyList.GetBBox().GetCenter());
                        iconCenter.z = Application.ActiveFoil.WorkingPlane.PlanePoint.z;
                        groupMatrix.PostTranslate(iconCenter);

                        // Texts are removed from a clone only for the centre calculation below;
                        // the group still receives the unfiltered selectedObjects.
                        V2DObjectList selectedObjectsClone = (V2DObjectList)selectedObjects.Clone();

                        for (int i = 0; i < selectedObjectsClone.Count; i++)
                        {
                            // Same remove-and-step-back pattern as in SaveSelectedObjectsAsSymbol,
                            // so adjacent texts are all removed.
                            if (selectedObjectsClone[i].Owner is BText)
                                selectedObjectsClone.Remove(selectedObjectsClone[i--]);
                        }

                        // Translation that moves the centre of the non-text shapes to the origin,
                        // handed to the group with the other data.
                        Vector2 objectsCenter = selectedObjectsClone.GetBoundingBox().GetCenter();
                        Vector2 centerToOriginDiff = new Vector2(0 - objectsCenter.x, 0 - objectsCenter.y);
                        Matrix4 centerToOriginMatrix = new Matrix4();
                        centerToOriginMatrix.InitTranslated(centerToOriginDiff.x, centerToOriginDiff.y, 0);

                        PersistentObjectGroup group = new PersistentObjectGroup(objects, groupMatrix, baseObjectIconPolyList, selectedObjects,
                            options, centerToOriginMatrix);
                        iconImage = SceneManager.CreatePreviewForObject(group.SceneNode, 64, 64);
                        // Mesh embedding starts at none; the Meshs flag turns it on, and with
                        // MeshsNotFound also set only meshes that are not found are embedded,
                        // otherwise all are.
                        writer.MeshEmbeddingType = FileEmbeddingType.NoEmbedding;
                        if (group.Options.ImbedFlags.HasFlag(Groups.GroupImbedFlags.Meshs))
                        {
                            if (group.Options.ImbedFlags.HasFlag(Groups.GroupImbedFlags.MeshsNotFound))
                            {
                                writer.MeshEmbeddingType = FileEmbeddingType.EmbedMeshesNotFound;
                            }
                            else
                            {
                                writer.MeshEmbeddingType = FileEmbeddingType.EmbedAllMeshes;
                            }
                        }
                        writer.Write(group, options.FileName, iconImage);
                        // After writing, each grouped object has SaveAsGroup cleared, chosen by
                        // the same Exclude test used when collecting them.
                        foreach (IBaseObject ibo in ViewManDoc.SelectedObjects)
                        {
                            Groups.IGroupableBaseObject baseObject = ibo as Groups.IGroupableBaseObject;
                            if (baseObject != null && !baseObject.Exclude)
                            {
                                ((Groups.IGroupableBaseObject)ibo).SaveAsGroup = false;
                            }
                        }
                    }
                }
            }
            catch (SystemException ex)
            {
                Logging.Log(this, ex);
            }
            finally
            {
                if (iconImage != null)
                {
                    iconImage.Dispose();
                }
            }
        }

        /// <summary>
        /// Writes a world polygon as a profile after moving it into view-manager coordinates, with
        /// the profile origin at the polygon centre. The base object's display list only supplies
        /// the 48 x 48 preview, but without one nothing is saved.
        /// </summary>
        public void SavePolygonAsProfile(BaseObject baseObject, Poly3 poly3)
        {
            V2DObjectList objectList = baseObjV2dObjListDict[baseObject];
            if (objectList == null || objectList.Count == 0)
            {
                return;
            }
            Image iconImage = DrawObjectsToImage(objectList, 48, 48);
            try
            {
                // The polygon is moved into view-manager coordinates before it is flattened to 2D.
                Poly2 poly2 = new Poly2(WCtoViewManC(poly3), Util.AxisType.Z);
                Vector2 polyCenter = poly2.GetCenter();
                Profile2 profile = new Profile2(poly2);
                profile.origin.CopyValuesFrom(polyCenter);

                IFileTypeCategory category = IOManager.IOCategories[109]; // Profile
                // If the category lookup gives null, the method returns and finally still disposes
                // the preview.
                if (category == null)
                {
                    return;
                }

                CySaveFileDialog saveDialog = new CySaveFileDialog(category.CustomFileTypeID, category.IORegister.Writers);
                if (DialogResult.OK == saveDialog.ShowDialog(Application.MDIWindow))
                {
                    IObjectWriter objectWriter = saveDialog.ChosenWriter as IObjectWriter;
                    if (objectWriter != null)
                    {
                        objectWriter.Write(profile, saveDialog.ChosenFile, iconImage);
                    }
                }
            }
            catch (SystemException ex)
            {
                Logging.Log(this, ex);
            }
            finally
            {
                if (iconImage != null)
                {
                    iconImage.Dispose();
                }
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds every object whose display list begins with a V2DMeshObject by removing and
        /// reinserting it, so the current flags take effect. An enabled manager is disabled without
        /// accumulation for the rebuild and re-enabled afterwards with immediateUpdate true.
        /// </summary>
        protected virtual void AdjustToRepresentationFlags()
        {
            bool reenable = false;
            if (viewManagerEnabled)
            {
                Disable(false);
                reenable = true;
            }
            // The objects are rebuilt after the walk, so the dictionary is not changed while it
            // is enumerated.
            List<BaseObject> meshObjects = new List<BaseObject>();
            foreach (BaseObjectV2DObjectListPair pair in baseObjV2dObjListDict)
            {
                BaseObject baseObject = pair.Key;
                V2DObjectList v2dObjectList = pair.Value;
                // Only the first shape of each list decides, since both branches break after one
                // step; an empty list adds nothing.
                foreach (V2DObject v2dObject in v2dObjectList)
                {
                    if (!(v2dObject is V2DMeshObject))
                    {
                        break;
                    }
                    else
                    {
                        meshObjects.Add(baseObject);
                        break;
                    }
                }
            }
            foreach (BaseObject baseObject in meshObjects)
            {
                RemoveBaseObject(baseObject, false);
                InsertRepresentation(baseObject);
            }
            // Enable(true) flushes rectangles queued before the rebuild, or requests a full
            // InvalidateView update if none were queued.
            if (reenable)
            {
                Enable(true);
            }
        }

        /// <summary>
        /// Walks the document's foils rather than the display list: BView and unselectable foils
        /// are skipped, visible objects of filterType or a subclass are kept, and each object is
        /// added once, at its first polygon edge the line intersects. Returns null, not an empty
        /// list, when nothing is hit.
        /// </summary>
        protected virtual BaseObjectCollList FindBaseObjectsIntersectedByLine(Line2 line2D, Type filterType)
        {
            BaseObjectCollList collList = null;
            foreach (IBaseObject foil in document.DocumentGroup.BaseObjectList)
            {
                BFoil baseFoil = foil as BFoil;
                if (baseFoil != null && baseFoil.IsSelectable && !(baseFoil is BView))
                {
                    foreach (IBaseObject baseObjectIb in baseFoil.BaseObjectList)
                    {
                        if (IsObjectVisible(baseObjectIb as BaseObject))
                        {
                            if (filterType != null)
                            {
                                Type baseObjectType = baseObjectIb.GetType();
                                if (baseObjectType != filterType && !baseObjectType.IsSubclassOf(filterType))
                                {
                                    continue;
                                }
                            }

                            Poly2 objectPoly = baseObjectIb.GetPoly2D(this);
                            if (objectPoly != null)
                            {
                                Line2 edge = new Line2();
                                for (int edgeIdx = 0; edgeIdx < objectPoly.EdgeCount; edgeIdx++)
                                {
                                    objectPoly.GetEdge(edgeIdx, edge);
                                    Intersection2.LineIntersectionResult irs = Intersection2.IntersectionTwoLines(line2D, edge);
                                    // Only results of type Intersection count; other result types
                                    // are ignored even when Hit is set.
                                    if (irs.Hit && irs.Type == Intersection2.LineIntersectionType.Intersection)
                                    {
                                        if (collList == null)
                                        {
                                            collList = new BaseObjectCollList();
                                        }
                                        collList.Add(baseObjectIb);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return collList;
        }

        #region 2D-version of IBaseObject.Insert3DRep

        /// <summary>
        /// Inserts a point into the display list.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="point">The point.</param>
        /// <param name="markerProps">The marker props.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        /// <param name="priority">The priority.</param>
        public virtual void InsertPoint(BaseObject baseObject, Vector3 point, MarkerProperties markerProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // The point is stored in view-manager coordinates with its depth dropped;
            // InsertV2DObject then attaches it to its owner.
            V2DPoint v2dPoint = new V2DPoint(new Vector2(WCtoViewManC(point)), markerProps, objectBehaviorFlags, priority);
            InsertV2DObject(baseObject, v2dPoint);
        }

        /// <summary>
        /// Inserts a point into the display list with the priority of the passed base object.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="point">The point.</param>
        /// <param name="markerProps">The marker props.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        public virtual void InsertPoint(BaseObject baseObject, Vector3 point, MarkerProperties markerProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            // Overloads without a priority use the base object's DrawingPriority.
            InsertPoint(baseObject, point, markerProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        /// <summary>
        /// Inserts a line segment into the display list.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="point1">The first point of the segment.</param>
        /// <param name="point2">The second point of the segment.</param>
        /// <param name="lineProps">The line properties.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        /// <param name="priority">The priority.</param>
        public virtual void InsertLineSegment(BaseObject baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // The zero-length test runs after projection, so a segment whose ends differ only in
            // view depth is dropped too; the debug log is written only for ViewManTopView
            // managers.
            Line2 line2D = new Line2(WCtoViewManC(point1), WCtoViewManC(point2));
            if (Util.NearZero(line2D.Length))
            {
                if (this is ViewManTopView)
                {
                    Logging.Log(this,
                        "InsertLineSegment",
                        "Trying to insert a zero-length-line into a 2D-view!",
                        LoggingType.Debug);
                }
                return;
            }
            V2DLine v2dLine = new V2DLine(line2D, lineProps, objectBehaviorFlags, priority);
            InsertV2DObject(baseObject, v2dLine);
        }

        /// <summary>
        /// Inserts a line segment into the display list with the priority of the passed base object.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="point1">The first point of the segment.</param>
        /// <param name="point2">The second point of the segment.</param>
        /// <param name="lineProps">The line properties.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        public virtual void InsertLineSegment(BaseObject baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            InsertLineSegment(baseObject, point1, point2, lineProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        public virtual void InsertLineSegment(BaseObject baseObject, Vector2 point1, Vector2 point2, LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            InsertLineSegment(baseObject, point1, point2, lineProps, objectBehaviorFlags, priority, false);
        }

        public virtual void InsertLineSegment(BaseObject baseObject, Vector2 point1, Vector2 point2, LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority, bool isMeasureObj)
        {
            // 2D overload: a segment with near-equal ends is always logged and skipped.
            if (point1.NearEqual(point2))
            {
                Logging.Log(this,
                        "InsertLineSegment",
                        "Trying to insert a zero-length-line into a 2D-view!",
                        LoggingType.Debug);
                return;
            }
            Line2 line2D = new Line2(point1, point2);

            // Objects drawing in a custom color get fresh default line properties carrying only
            // that color, replacing the ones passed in.
            ICustom2DRepProvider custom2dp = baseObject as ICustom2DRepProvider;
            if (custom2dp != null && custom2dp.DrawCustom)
            {
                lineProps = new LineProperties();
                lineProps.LineColor = custom2dp.CustomDrawColor;
            }

            V2DLine v2dLine = new V2DLine(line2D, lineProps, objectBehaviorFlags, priority);
            InsertV2DObject(baseObject, v2dLine);
        }

        /// <summary>
        /// Inserts a line segment into the display list with the priority of the passed base object.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="point1">The first point of the segment.</param>
        /// <param name="point2">The second point of the segment.</param>
        /// <param name="lineProps">The line properties.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        public virtual void InsertLineSegment(BaseObject baseObject, Vector2 point1, Vector2 point2, LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            InsertLineSegment(baseObject, point1, point2, lineProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        /// <summary>
        /// Inserts an infinite line into the display list.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="point1">The point1.</param>
        /// <param name="point2">The point2.</param>
        /// <param name="lineProps">The line properties.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        /// <param name="priority">The priority.</param>
        public virtual void InsertInfiniteLine(BaseObject baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            Line2 line2D = new Line2(new Vector2(WCtoViewManC(point1)), new Vector2(WCtoViewManC(point2)));
            // The Infinite behavior flag is set whatever the caller passed; a zero-length line is
            // not rejected here.
            if ((objectBehaviorFlags & V2DObjectBehaviorFlags.Infinite) != V2DObjectBehaviorFlags.Infinite)
            {
                objectBehaviorFlags |= V2DObjectBehaviorFlags.Infinite;
            }
            V2DLine v2dLine = new V2DLine(line2D, lineProps, objectBehaviorFlags, priority);
            InsertV2DObject(baseObject, v2dLine);
        }

        /// <summary>
        /// Inserts an infinite line into the display list with the priority of the passed base object.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="point1">The point1.</param>
        /// <param name="point2">The point2.</param>
        /// <param name="lineProps">The line properties.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        public virtual void InsertInfiniteLine(BaseObject baseObject, Vector3 point1, Vector3 point2, LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            InsertInfiniteLine(baseObject, point1, point2, lineProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        /// <summary>
        /// Inserts an arc into the display list.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="arc">The arc.</param>
        /// <param name="numSegments">The number segments.</param>
        /// <param name="lineProps">The line properties.</param>
        /// <param name="fillProps">The fill properties.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        /// <param name="priority">The priority.</param>
        public virtual void InsertArc3(BaseObject baseObject, Arc3 arc, int numSegments, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // The arc is discretized in world space into numSegments segments, projected, and
            // stored as the single contour of a V2DArc.
            Poly2Ex arcPoly2Ex = new Poly2Ex();
            Poly2 arcPoly = new Poly2(WCtoViewManC(arc.Discretize(false, numSegments, true)), Util.AxisType.Z);
            arcPoly2Ex.Contours.Add(arcPoly);
            V2DArc v2dArc = new V2DArc(arcPoly2Ex, fillProps, lineProps, objectBehaviorFlags, priority);
            InsertV2DObject(baseObject, v2dArc);
        }

        /// <summary>
        /// Inserts an arc into the display list with the priority of the passed base object.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="arc">The arc.</param>
        /// <param name="numSegments">The number segments.</param>
        /// <param name="lineProps">The line properties.</param>
        /// <param name="fillProps">The fill properties.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        public virtual void InsertArc3(BaseObject baseObject, Arc3 arc, int numSegments, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            InsertArc3(baseObject, arc, numSegments, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        /// <summary>
        /// Inserts a rectangle into the display list.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="pt1">The pt1.</param>
        /// <param name="pt2">The pt2.</param>
        /// <param name="pt3">The pt3.</param>
        /// <param name="pt4">The pt4.</param>
        /// <param name="lineProps">The line properties.</param>
        /// <param name="fillProps">The fill properties.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        /// <param name="priority">The priority.</param>
        public virtual void InsertRect(BaseObject baseObject, Vector3 pt1, Vector3 pt2, Vector3 pt3, Vector3 pt4, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // The four corners keep the given order and the contour is marked closed, so they
            // should be passed in order around the rectangle.
            Vector2List pts = new Vector2List();
            pts.Add(new Vector2(WCtoViewManC(pt1)));
            pts.Add(new Vector2(WCtoViewManC(pt2)));
            pts.Add(new Vector2(WCtoViewManC(pt3)));
            pts.Add(new Vector2(WCtoViewManC(pt4)));
            Poly2Ex poly = new Poly2Ex(new Poly2(pts, true));
            poly.Contours[0].Closed = true;
            V2DPolygon v2dPoly = new V2DPolygon(poly, fillProps, lineProps, objectBehaviorFlags, priority);
            InsertV2DObject(baseObject, v2dPoly);
        }

        /// <summary>
        /// Inserts a rectangle into the display list with the priority of the passed base object.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="pt1">The pt1.</param>
        /// <param name="pt2">The pt2.</param>
        /// <param name="pt3">The pt3.</param>
        /// <param name="pt4">The pt4.</param>
        /// <param name="lineProps">The line properties.</param>
        /// <param name="fillProps">The fill properties.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        public virtual void InsertRect(BaseObject baseObject, Vector3 pt1, Vector3 pt2, Vector3 pt3, Vector3 pt4, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            InsertRect(baseObject, pt1, pt2, pt3, pt4, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        /// <summary>
        /// Inserts a rectangle with an image into the display list.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="pt1">The pt1.</param>
        /// <param name="pt2">The pt2.</param>
        /// <param name="pt3">The pt3.</param>
        /// <param name="pt4">The pt4.</param>
        /// <param name="lineProps">The line properties.</param>
        /// <param name="fillProps">The fill properties.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        /// <param name="priority">The priority.</param>
        public virtual void InsertImage(BaseObject baseObject, Vector3 pt1, Vector3 pt2, Vector3 pt3, Vector3 pt4, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // Same outline as InsertRect, wrapped in a V2DImage instead of a V2DPolygon.
            Vector2List pts = new Vector2List();
            pts.Add(new Vector2(WCtoViewManC(pt1)));
            pts.Add(new Vector2(WCtoViewManC(pt2)));
            pts.Add(new Vector2(WCtoViewManC(pt3)));
            pts.Add(new Vector2(WCtoViewManC(pt4)));
            Poly2Ex poly = new Poly2Ex(new Poly2(pts, true));
            poly.Contours[0].Closed = true;
            V2DImage v2dPoly = new V2DImage(poly, fillProps, lineProps, objectBehaviorFlags, priority);
            InsertV2DObject(baseObject, v2dPoly);
        }

        /// <summary>
        /// Inserts a rectangle with an image into the display list with the priority of the passed base object.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="pt1">The pt1.</param>
        /// <param name="pt2">The pt2.</param>
        /// <param name="pt3">The pt3.</param>
        /// <param name="pt4">The pt4.</param>
        /// <param name="lineProps">The line properties.</param>
        /// <param name="fillProps">The fill properties.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        public virtual void InsertImage(BaseObject baseObject, Vector3 pt1, Vector3 pt2, Vector3 pt3, Vector3 pt4, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            InsertImage(baseObject, pt1, pt2, pt3, pt4, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        /// <summary>
        /// Inserts a polygon into the display list.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="poly">The poly.</param>
        /// <param name="lineProps">The line properties.</param>
        /// <param name="fillProps">The fill properties.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        /// <param name="priority">The priority.</param>
        public virtual void InsertPoly3Ex(BaseObject baseObject, Poly3Ex poly, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // Each contour is projected point by point with consecutive near-equal points merged,
            // and its hole flag is taken from the source contour at the same index. Unlike
            // InsertPoly3 there is no minimum point count.
            int conIdx = 0;
            Poly2Ex poly2DEx = new Poly2Ex();
            foreach (Poly3 con in poly.Contours)
            {
                Poly2 con2D = new Poly2();
                foreach (Vector3 p in con.Points)
                {
                    Vector2 p2D = new Vector2(WCtoViewManC(p));
                    if (con2D.Points.Count > 0 && Vector2.NearEqual(con2D.Points[con2D.Points.Count - 1], p2D)) //Remove verticies if near equal (2D sanity)
                    {
                        continue;
                    }
                    con2D.Points.Add(p2D);
                }
                if (poly.ContourIsHole(conIdx++))
                {
                    poly2DEx.AddHole(con2D);
                }
                else
                {
                    poly2DEx.AddContour(con2D);
                }
            }

            V2DPolygon v2dPoly = new V2DPolygon(poly2DEx, fillProps, lineProps, objectBehaviorFlags, priority);
            InsertV2DObject(baseObject, v2dPoly);
        }

        /// <summary>
        /// Inserts a polygon into the display list with the priority of the passed base object.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="poly">The poly.</param>
        /// <param name="lineProps">The line properties.</param>
        /// <param name="fillProps">The fill properties.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        public virtual void InsertPoly3Ex(BaseObject baseObject, Poly3Ex poly, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            InsertPoly3Ex(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        /// <summary>
        /// Inserts a polygon into the display list.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="poly">The poly.</param>
        /// <param name="lineProps">The line properties.</param>
        /// <param name="fillProps">The fill properties.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        /// <param name="priority">The priority.</param>
        public virtual void InsertPoly3(BaseObject baseObject, Poly3 poly, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // A null or empty polygon inserts nothing.
            if (poly == null || poly.PointCount == 0)
            {
                return;
            }
            Poly2Ex poly2DEx = new Poly2Ex();
            Poly2 contour2D = new Poly2(poly.PointCount, poly.Closed);
            foreach (Vector3 p in poly.Points)            
            {
                Vector2 p2D = new Vector2(WCtoViewManC(p));
                // Only neighbouring points are compared, so the closing point of a closed contour
                // is not checked against the first.
                if (contour2D.Points.Count > 0 && Vector2.NearEqual(contour2D.Points[contour2D.Points.Count - 1], p2D))
                {
                    continue;
                }
                contour2D.Points.Add(p2D);
            }
            // A closed contour needs three points after merging: projected points A, A, B leave A,
            // B, so the polygon is not inserted.
            if (contour2D.Closed && contour2D.Points.Count < 3)
            {
                return;
            }
            poly2DEx.Contours.Add(contour2D);
            V2DPolygon v2dPoly = new V2DPolygon(poly2DEx, fillProps, lineProps, objectBehaviorFlags, priority);
            InsertV2DObject(baseObject, v2dPoly);
        }

        /// <summary>
        /// Inserts a polygon into the display list.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="poly">The poly.</param>
        /// <param name="lineProps">The line properties.</param>
        /// <param name="fillProps">The fill properties.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        public virtual void InsertPoly3(BaseObject baseObject, Poly3 poly, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            InsertPoly3(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        /// <summary>
        /// Inserts a polygon into the display list.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="poly">The poly.</param>
        /// <param name="lineProps">The line properties.</param>
        /// <param name="fillProps">The fill properties.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        /// <param name="priority">The priority.</param>
        public virtual void InsertPoly2Ex(BaseObject baseObject, Poly2Ex poly, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // Only the first contour is checked for points; later contours are accepted as they
            // are.
            if (poly.ContourCount == 0 || (poly.ContourCount > 0 && poly.Contours[0].PointCount == 0))
            {
                Logging.Log(this,
                        "InsertPoly2Ex",
                        "Trying to insert an invalid polygon into a 2D-view!",
                        LoggingType.Debug);
                return;
            }

            V2DPolygon v2dPoly = new V2DPolygon(poly, fillProps, lineProps, objectBehaviorFlags, priority);
            InsertV2DObject(baseObject, v2dPoly);
        }

        /// <summary>
        /// Inserts a polygon into the display list with the priority of the passed base object.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="poly">The poly.</param>
        /// <param name="lineProps">The line properties.</param>
        /// <param name="fillProps">The fill properties.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        public virtual void InsertPoly2Ex(BaseObject baseObject, Poly2Ex poly, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            InsertPoly2Ex(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        /// <summary>
        /// Inserts a polygon into the display list.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="poly">The poly.</param>
        /// <param name="lineProps">The line properties.</param>
        /// <param name="fillProps">The fill properties.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        /// <param name="priority">The priority.</param>
        public virtual void InsertPoly2(BaseObject baseObject, Poly2 poly, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // Wraps the polygon as the only contour of a Poly2Ex and reuses that overload's
            // validity check.
            Poly2Ex poly2DEx = new Poly2Ex();
            poly2DEx.Contours.Add(poly);
            InsertPoly2Ex(baseObject, poly2DEx, lineProps, fillProps, objectBehaviorFlags, priority);
        }

        /// <summary>
        /// Inserts a polygon into the display list with the priority of the passed base object.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="poly">The poly.</param>
        /// <param name="lineProps">The line properties.</param>
        /// <param name="fillProps">The fill properties.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        public virtual void InsertPoly2(BaseObject baseObject, Poly2 poly, LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            InsertPoly2(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        /// <summary>
        /// Inserts a polygon list to the display list.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="polyList">The polygon list.</param>
        /// <param name="lineProps">The line properties.</param>
        /// <param name="fillProps">The fill properties.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        /// <param name="priority">The priority.</param>
        public virtual void InsertPoly3ExList(BaseObject baseObject, Poly3ExList polyList, LineProperties lineProps,
            HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // Contours facing away from the view are dropped. A ViewManSection flips the view
            // normal first, so it keeps the faces the other managers drop.
            Plane viewPlane = ViewPlane;
            if (this is ViewManSection)
            {
                viewPlane.Normal.Invert();
            }
            Poly2ExList newPoly2ExList = new Poly2ExList(polyList.Count);
            foreach (Poly3Ex poly3Ex in polyList)
            {
                if (poly3Ex.ContourCount == 0)
                {
                    continue;
                }
                Plane polyPlane = poly3Ex.GetPolygonPlane();
                double dot = viewPlane.Normal.DotProduct(polyPlane.Normal);
                // A face with normal (0,0,-1) against a view normal of (0,0,1) gives dot -1 and is
                // skipped; faces seen edge-on, with a dot near zero, are skipped too.
                if (dot < 0 || Util.NearZero(dot)) // not visible
                {
                    continue;
                }
                else
                {
                    Poly2Ex newPoly2Ex = new Poly2Ex(poly3Ex.ContourCount);
                    foreach (Poly3 poly3 in poly3Ex.Contours)
                    {
                        newPoly2Ex.Contours.Add(new Poly2(WCtoViewManC(poly3), Util.AxisType.Z));
                    }
                    newPoly2ExList.Add(newPoly2Ex);
                }
            }
            // All remaining faces go into one V2DPolyList, which is inserted even when every face
            // was skipped.
            V2DPolyList v2dPolyList = new V2DPolyList(newPoly2ExList, fillProps, lineProps, objectBehaviorFlags, priority);
            InsertV2DObject(baseObject, v2dPolyList);
        }

        /// <summary>
        /// Inserts a polygon list to the display list.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="polyList">The polygon list.</param>
        /// <param name="lineProps">The line properties.</param>
        /// <param name="fillProps">The fill properties.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        public virtual void InsertPoly3ExList(BaseObject baseObject, Poly3ExList polyList, LineProperties lineProps,
            HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            InsertPoly3ExList(baseObject, polyList, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        /// <summary>
        /// Inserts a text into the display list.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="position">The position.</param>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        /// <param name="worldHeight">Height of the world.</param>
        /// <param name="worldWidth">Width of the world.</param>
        /// <param name="angle">The angle.</param>
        /// <param name="color">The color.</param>
        /// <param name="lineCount">The line count.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        /// <param name="priority">The priority.</param>
        /// <param name="hideSelectionRectangle"></param>
        public virtual void InsertText(BaseObject baseObject, Vector3 position, string text, Font font,
            double worldHeight, double worldWidth, double angle, Color color, int lineCount,
            V2DObjectBehaviorFlags objectBehaviorFlags, int priority, bool hideSelectionRectangle = false)
        {
            V2DText v2dText = new V2DText(new Vector2(WCtoViewManC(position)), text, font, worldHeight, worldWidth,
                angle, color, lineCount, objectBehaviorFlags, priority);
            // A hidden selection rectangle also makes Get2DLines leave this text out in cursor
            // mode.
            v2dText.HideSelectedRectangle = hideSelectionRectangle;
            SetTagForV2DText(v2dText);

            InsertV2DObject(baseObject, v2dText);
        }

        /// <summary>
        /// Inserts a text into the display list with the priority of the passed base object.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="position">The position.</param>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        /// <param name="worldHeight">Height of the world.</param>
        /// <param name="worldWidth">Width of the world.</param>
        /// <param name="angle">The angle.</param>
        /// <param name="color">The color.</param>
        /// <param name="lineCount">The line count.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        public virtual void InsertText(BaseObject baseObject, Vector3 position, string text, Font font,
            double worldHeight, double worldWidth, double angle, Color color, int lineCount,
            V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            InsertText(baseObject, position, text, font, worldHeight, worldWidth, angle, color,
                lineCount, objectBehaviorFlags, baseObject.DrawingPriority, false);
        }

        /// <summary>
        /// Inserts a text into the display list.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="position">The position.</param>
        /// <param name="text">The text.</param>
        /// <param name="font">The font.</param>
        /// <param name="worldHeight">Height of the world.</param>
        /// <param name="worldWidth">Width of the world.</param>
        /// <param name="textData">The text data.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        /// <param name="priority">The priority.</param>
        public virtual void InsertText(BaseObject baseObject, Vector3 position, string text, Font font,
            double worldHeight, double worldWidth, TextData textData,
            V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            // This overload draws unrotated text, counts lines from the text itself, and takes
            // scaling, color and alignment from textData.
            Vector2 pos = new Vector2(WCtoViewManC(position));
            int lineCount = V2DText.GetLineCount(text);
            V2DText v2dText = new V2DText(pos, text, font, worldHeight, worldWidth, textData.Scaled, 0.0, textData.Color,
                lineCount, textData.HAlign, textData.VAlign, objectBehaviorFlags, priority);
            SetTagForV2DText(v2dText);

            InsertV2DObject(baseObject, v2dText);
        }

        /// <summary>
        /// Inserts a text into the display list.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="position">The position.</param>
        /// <param name="textProps">The text props.</param>
        /// <param name="worldHeight">Height of the world.</param>
        /// <param name="worldWidth">Width of the world.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        public virtual void InsertText(BaseObject baseObject, Vector3 position, TextProperties textProps,
            double worldHeight, double worldWidth,
            V2DObjectBehaviorFlags objectBehaviorFlags)
        {
            InsertText(baseObject, position, textProps, worldHeight, worldWidth, objectBehaviorFlags, baseObject.DrawingPriority);
        }

        /// <summary>
        /// Inserts a text into the display list with the priority of the passed base object.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="position">The position.</param>
        /// <param name="textProps">The text props.</param>
        /// <param name="worldHeight">Height of the world.</param>
        /// <param name="worldWidth">Width of the world.</param>
        /// <param name="objectBehaviorFlags">The object behavior flags.</param>
        /// <param name="priority">The priority.</param>
        public virtual void InsertText(BaseObject baseObject, Vector3 position, TextProperties textProps,
            double worldHeight, double worldWidth,
            V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
        {
            Vector2 posViewMan = new Vector2(WCtoViewManC(position));

            // Reading the font height checks that the font object is usable; if that throws, the
            // font object is recreated from the properties before use.
            try
            {
                textProps.Font.GetHeight();
            }
            catch
            {
                textProps.CreateFontObject();
            }
            V2DText v2dText = new V2DText(posViewMan, textProps.Text, textProps.Font, worldHeight, worldWidth,
                textProps.TextData.Scaled, textProps.Angle, textProps.Color, textProps.LineCount,
                textProps.TextData.HAlign, textProps.TextData.VAlign, objectBehaviorFlags, priority);
            // The owner's OldTextMeasure setting is carried over to the display text.
            v2dText.OldTextMeasure = baseObject.OldTextMeasure;
            SetTagForV2DText(v2dText);

            InsertV2DObject(baseObject, v2dText);
        }

        /// <summary>
        /// Inserts the specified v2d object into the display list.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="v2dObject">The v2d object.</param>
        public virtual void InsertV2DObject(BaseObject baseObject, V2DObject v2dObject)
        {
            // Central insertion point for all Insert methods: it makes baseObject the shape's
            // owner, appends the shape to that object's list (creating the list on first use) and,
            // while accumulating, queues the list's whole drawing rectangle.
            if (baseObject == null)
            {
                throw new ArgumentNullException("baseObject", "during displaylist insertion");
            }
            if (v2dObject == null)
            {
                throw new ArgumentNullException("v2dObject", "during displaylist insertion");
            }
            v2dObject.Owner = baseObject;
            V2DObjectList v2dObjectList = baseObjV2dObjListDict[baseObject];
            if (v2dObjectList == null)
            {
                v2dObjectList = new V2DObjectList();
                baseObjV2dObjListDict.Add(baseObject, v2dObjectList);

                // Hooks are shown only when the list is first created, so a selected reshapeable
                // object gets them once however many shapes it adds.
                if (baseObject.IsSelected && baseObject is IReshapeable)
                {
                    ViewMap2D viewMap = Count > 0 ? this[0] as ViewMap2D : null;
                    if (viewMap != null)
                    {
                        viewMap.ShowHooks(baseObject);
                    }
                }
            }

            v2dObjectList.Add(v2dObject);

            if (accumulateUpdates)
            {
                // The rectangle is requested with InvalidateCache, as the list has just grown.
                V2DBoundingBox dr = v2dObjectList.GetDrawingRect(this, null, GetDrawingRectFlags.InvalidateCache);
                ViewMap2D v2dMap = Count > 0 ? this[0] as ViewMap2D : null;
                if (v2dMap != null)
                {
                    v2dMap.AdjustToHooks(baseObject, dr);
                }
                invalidationRects.Add(dr);
            }
        }

        /// <summary>
        /// Inserts the specified v2d object list into the display list.
        /// </summary>
        /// <param name="baseObject">The owner of the v2dObject to be inserted.</param>
        /// <param name="v2dObjectList">The v2d object list.</param>
        public virtual void InsertV2DObjectList(BaseObject baseObject, V2DObjectList v2dObjectList)
        {
            // Bulk form of InsertV2DObject: the given list's shapes are given baseObject as owner
            // through PromoteOwner and appended to its existing list; the given list itself is not
            // stored.
            if (baseObject == null)
            {
                throw new ArgumentNullException("baseObject", "during displaylist insertion");
            }
            if (v2dObjectList == null)
            {
                throw new ArgumentNullException("v2dObjectList", "during displaylist insertion");
            }

            v2dObjectList.PromoteOwner(baseObject); //v2dObjectList-Elements will be inserted now - and so stuff the baseobject (anyway to be done now)

            V2DObjectList existingV2DObjectList = baseObjV2dObjListDict[baseObject];
            if (existingV2DObjectList == null)
            {
                existingV2DObjectList = new V2DObjectList();
                baseObjV2dObjListDict.Add(baseObject, existingV2DObjectList);

                if (baseObject.IsSelected && baseObject is IReshapeable)
                {
                    ViewMap2D viewMap = Count > 0 ? this[0] as ViewMap2D : null;
                    if (viewMap != null)
                    {
                        viewMap.ShowHooks(baseObject);
                    }
                }
            }
            existingV2DObjectList.AddRange((V2DObjectCollList)v2dObjectList);

            if (accumulateUpdates)
            {
                V2DBoundingBox dr = existingV2DObjectList.GetDrawingRect(this, null, GetDrawingRectFlags.InvalidateCache);
                ViewMap2D v2dMap = Count > 0 ? this[0] as ViewMap2D : null;
                if (v2dMap != null)
                {
                    v2dMap.AdjustToHooks(baseObject, dr);
                }
                invalidationRects.Add(dr);
            }
        }
        #endregion


        /// <summary>
        /// Changes the drawing priority of the base object.
        /// </summary>
        /// <param name="baseObject">The base object.</param>
        /// <param name="priority">The priority.</param>
        public override void ChangeBaseObjectDrawingPriority(BaseObject baseObject, int priority)
        {
            if (baseObject == null)
            {
                throw new ArgumentNullException("baseObject", "during drawing priority changing");
            }
            // The entry is removed while the old priority is still set and added again after the
            // change, so the drawing-priority comparer sees the matching value each time. An
            // object without a display list keeps its old priority.
            V2DObjectList v2dObjectList = baseObjV2dObjListDict[baseObject];
            if (v2dObjectList != null)
            {
                baseObjV2dObjListDict.Remove(baseObject);
                baseObject.DrawingPriority = priority;
                baseObjV2dObjListDict.Add(baseObject, v2dObjectList);
            }
            if (v2dObjectList != null && accumulateUpdates)
            {
                // The area is queued so the object is redrawn in its new stacking order; no hooks
                // adjustment is made here.
                V2DBoundingBox dr = v2dObjectList.GetDrawingRect(this, ((ViewMap2D)null));
                invalidationRects.Add(dr);
            }
        }

        /// <summary>
        /// Returns single shapes whose drawing rectangles, in viewMap's terms, contain the point,
        /// or null if none do. Finite lists are first tested as a whole, so their shapes are
        /// checked only when the list's rectangle holds the point; infinite lists are checked shape
        /// by shape and their infinite shapes always match.
        /// </summary>
        public virtual V2DObjectCollList V2DObjectsContainingPoint(ViewMap2D viewMap, Vector2 point)
        {
            if (point == null)
            {
                throw new BaseArgumentNullException("point");
            }
            V2DObjectCollList v2dObjColl = new V2DObjectCollList();
            foreach (BaseObjectV2DObjectListPair pair in ObjectV2DDictionary)
            {
                V2DObjectList v2dObjList = pair.Value;
                if (v2dObjList.IsInfinite)
                {
                    foreach (V2DObject v2dObj in v2dObjList)
                    {
                        if (v2dObj.Infinite)
                        {
                            v2dObjColl.Add(v2dObj);
                        }
                        else if (v2dObj.GetDrawingRect(this, viewMap).PointInside(point))
                        {
                            v2dObjColl.Add(v2dObj);
                        }
                    }
                }
                else if (v2dObjList.GetDrawingRect(this, viewMap).PointInside(point))
                {
                    foreach (V2DObject v2dObj in v2dObjList)
                    {
                        if (v2dObj.GetDrawingRect(this, viewMap).PointInside(point))
                        {
                            v2dObjColl.Add(v2dObj);
                        }
                    }
                }
            }
            if (v2dObjColl.Count <= 0)
            {
                v2dObjColl = null;
            }
            return v2dObjColl;
        }

        /// <summary>
        /// Rectangle form of the search above; with snapableObjectsOnly a finite list is pre-tested
        /// on the rectangle of its snapable shapes and only snapable shapes are returned from it.
        /// </summary>
        public virtual V2DObjectCollList V2DObjectsIntersecting(ViewMap2D viewMap, BBox2 bBox, bool snapableObjectsOnly)
        {
            if (bBox == null)
            {
                throw new BaseArgumentNullException("bBox");
            }
            V2DObjectCollList v2dObjColl = new V2DObjectCollList();
            foreach (BaseObjectV2DObjectListPair pair in ObjectV2DDictionary)
            {
                V2DObjectList v2dObjList = pair.Value;
                if (v2dObjList.IsInfinite)
                {
                    foreach (V2DObject v2dObj in v2dObjList)
                    {
                        if (v2dObj.Infinite)
                        {
                            v2dObjColl.Add(v2dObj);
                        }
                        else if (v2dObj.GetDrawingRect(this, viewMap).Intersect(bBox))
                        {
                            v2dObjColl.Add(v2dObj);
                        }
                    }
                }
                else if (v2dObjList.GetDrawingRect(this, viewMap, snapableObjectsOnly ?
                        GetDrawingRectFlags.SnapableObjectsOnly : GetDrawingRectFlags.None).Intersect(bBox))
                {
                    foreach (V2DObject v2dObj in v2dObjList)
                    {
                        if (!snapableObjectsOnly || v2dObj.Snapable)
                        {
                            if (v2dObj.GetDrawingRect(this, viewMap).Intersect(bBox))
                            {
                                v2dObjColl.Add(v2dObj);
                            }
                        }
                    }
                }
            }
            if (v2dObjColl.Count <= 0)
            {
                v2dObjColl = null;
            }
            return v2dObjColl;
        }

        /// <summary>
        /// Returns all v2d line-objects, that belongs to a certain base object.
        /// </summary>
        /// <param name="baseObject">The base object.</param>
        /// <returns>Line2List.</returns>
        public virtual Line2List Get2DLines(BaseObject baseObject)
        {
            // Plain mode returns every line of the list, measure parts included.
            return Get2DLines(baseObject, false);
        }

        /// <summary>
        /// Returns all v2d line-objects, that belongs to a certain base object.
        /// </summary>
        /// <param name="baseObject">The base object.</param>
        /// <param name="isCursor">if set to <c>true</c> the line objects are used for cursor generation and should be cleared of
        /// their line style (user defined dash/dot).</param>
        /// <returns>Line2List.</returns>
        public virtual Line2List Get2DLines(BaseObject baseObject, bool isCursor)
        {
            // An object without a display list yields an empty list, not null.
            if (baseObject == null)
            {
                throw new BaseArgumentNullException("baseObject");
            }
            Line2List lines = new Line2List();
            V2DObjectList v2dObjectList = baseObjV2dObjListDict[baseObject];
            if (v2dObjectList != null)
            {
                if (isCursor)
                {
                    foreach (V2DObject v2dObject in v2dObjectList)
                    {
                        if (v2dObject.DrawAsMeasure)
                        {
                            continue;
                        }
                        V2DText v2dText = v2dObject as V2DText;
                        if (v2dText != null && v2dText.HideSelectedRectangle)
                        {
                            continue;
                        }
                        Line2List v2dObjLines = v2dObject.GetLines();
                        if (v2dObjLines == null || v2dObjLines.Count == 0)
                        {
                            continue;
                        }
                        lines.AddRange(v2dObjLines);
                    }
                }
                else
                {
                    lines.AddRange(v2dObjectList.GetLines());
                }
            }
            return lines;
        }

        #region ISerializable Members
        /// <summary>
        /// Writes scale, the view-to-world matrix and flags; the inverse is rebuilt on load. The
        /// foil order is written as GUIDs only when PrintFoilSequence is set, and sequenceFoilGuids
        /// is rebuilt on every save.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("Scale", scale);
            info.AddValue("matrixViewManC_WC", matrixViewManC_WC);
            info.AddValue("ReprFlags", representationFlags);

            sequenceFoilGuids = new GuidCollList();
            if (PrintFoilSequence != null)
            {
                foreach (BFoil baseFoil in PrintFoilSequence)
                {
                    sequenceFoilGuids.Add(baseFoil.ObjectGuid);
                }
                info.AddValue("sequenceFoilGuids", sequenceFoilGuids);
            }
            info.AddValue("UsePrintingSequence", UsePrintingSequence);
        }
        #endregion

        #region ICloneable Overrides
        /// <summary>
        /// Copies through the copy constructor and assigns a new viewManGuid, so source and clone
        /// do not share a GUID.
        /// </summary>
        public override object Clone()
        {
            ViewMan2D clone = new ViewMan2D(this);
            clone.viewManGuid = Guid.NewGuid();
            return clone;
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Returns the first display-list object, in enumeration order, whose 2D polygon contains
        /// p. Open polygons are widened by the hit radius only when args is given, and an error on
        /// one object is logged and that object skipped.
        /// </summary>
        private BaseObject FindBaseObjectAt(Vector2 p, ObjectDetectionArgs args)
        {
            foreach (BaseObjectV2DObjectListPair pair in baseObjV2dObjListDict)
            {
                BaseObject baseObject = pair.Key;
                if (baseObject != null)
                {
                    try
                    {
                        if (args != null && !args.Matches(baseObject))
                        {
                            continue;
                        }
                        Poly2 hitPoly = baseObject.GetPoly2D(this);
                        if (hitPoly == null)
                        {
                            continue;
                        }
                        if (!hitPoly.Closed && args != null)
                        {
                            hitPoly = hitPoly.CreateBoundingPolygon(args.HitRadius);
                        }
                        if (hitPoly.IsPointInside(p, true, true))
                        {
                            return baseObject;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Log(this, "FindBaseObjectAt", ex.Message, LoggingType.Error);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Collects every hit, then reverses the list so the last enumerated object comes first;
        /// returns null instead of an empty list.
        /// </summary>
        private BaseObjectCollList FindBaseObjectsAt(Vector2 p, ObjectDetectionArgs args)
        {
            BaseObjectCollList coll = new BaseObjectCollList();
            foreach (BaseObjectV2DObjectListPair pair in baseObjV2dObjListDict)
            {
                BaseObject baseObject = pair.Key;
                if (baseObject != null)
                {
                    try
                    {
                        if (args != null && !args.Matches(baseObject))
                        {
                            continue;
                        }
                        Poly2 hitPoly = baseObject.GetPoly2D(this);
                        if (hitPoly == null)
                        {
                            continue;
                        }
                        if (!hitPoly.Closed && args != null)
                        {
                            hitPoly = hitPoly.CreateBoundingPolygon(args.HitRadius);
                        }

                        if (hitPoly.IsPointInside(p, true, true))
                        {
                            coll.Add(baseObject);
                        }
                        else
                        {
                            // Fallback for lines missed by the polygon test: a band as wide as the
                            // last pen width used around the line is tested, so a thick stroke can
                            // be hit beyond its outline.
                            BaseLine baseObjectAsLine = baseObject as BaseLine;
                            if (baseObjectAsLine != null)
                            {
                                // The pen width in pixels is turned into world units by mapping
                                // (0,0) and (0,w) and subtracting their y values; if a pixel spans
                                // 0.5 units, a 4-pixel pen gives 2 units and the band reaches 1
                                // unit to each side.
                                Vector3 originWC = ViewMap.DCtoWC(new Point(0, 0));
                                Vector3 penWidthWC = ViewMap.DCtoWC(new Point(0, (int)baseObjectAsLine.LineProps.LastPenWidth));
                                penWidthWC.y -= originWC.y;
                                Line2 line2D = new Line2(baseObjectAsLine.StartPoint, baseObjectAsLine.EndPoint);
                                Line2 line2DParallel1 = line2D.CreateParallel(penWidthWC.y / 2.0);
                                Line2 line2DParallel2 = line2D.CreateParallel(-penWidthWC.y / 2.0);
                                Poly2 band = new Poly2();
                                // Corners go p1, p2 along one side and p2, p1 along the other, so
                                // the four points trace a rectangle rather than a crossed shape.
                                band.Points.Add(line2DParallel1.p1);
                                band.Points.Add(line2DParallel1.p2);
                                band.Points.Add(line2DParallel2.p2);
                                band.Points.Add(line2DParallel2.p1);
                                if (band.IsPointInside(p, true, true))
                                {
                                    coll.Add(baseObject);
                                }
                            }
                            else
                            {
                                // For line paths the same band test runs per polygon edge, and the
                                // first edge hit adds the object once.
                                BaseLinePath baseObjectAsLinePath = baseObject as BaseLinePath;
                                if (baseObjectAsLinePath != null)
                                {
                                    foreach (Line2 line2D in new Line2List(baseObjectAsLinePath.Polygon.GetEdges()))
                                    {
                                        Vector3 originWC = ViewMap.DCtoWC(new Point(0, 0));
                                        Vector3 penWidthWC = ViewMap.DCtoWC(new Point(0, (int)baseObjectAsLinePath.LineProps.LastPenWidth));
                                        penWidthWC.y -= originWC.y;
                                        Line2 line2DParallel1 = line2D.CreateParallel(penWidthWC.y / 2.0);
                                        Line2 line2DParallel2 = line2D.CreateParallel(-penWidthWC.y / 2.0);
                                        Poly2 band = new Poly2();
                                        band.Points.Add(line2DParallel1.p1);
                                        band.Points.Add(line2DParallel1.p2);
                                        band.Points.Add(line2DParallel2.p2);
                                        band.Points.Add(line2DParallel2.p1);
                                        if (band.IsPointInside(p, true, true))
                                        {
                                            coll.Add(baseObject);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Log(this, "FindBaseObjectsAt", ex.Message, LoggingType.Error);
                    }
                }
            }
            if (coll.Count > 0)
            {
                coll.Reverse();
                return coll;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the measure intersection points.
        /// </summary>
        /// <param name="baseObject">The base object.</param>
        /// <param name="ml">The measure line.</param>
        /// <returns>Vector3List.</returns>
        protected virtual Vector3List GetMeasureIntersectionPoints(BaseObject baseObject, Line3 ml)
        {
            // Intersects the measure line with each provider line in view-manager coordinates and
            // maps each crossing back to world space, skipping near-duplicates. Returns null, not
            // an empty list, for non-providers and when nothing crosses.
            IMeasureIntersectionLinesProvider miLinesProvider = baseObject as IMeasureIntersectionLinesProvider;
            if (miLinesProvider == null)
            {
                return null;
            }
            Vector3List pts = null;
            Line2 mlViewManLine = new Line2(WCtoViewManC(ml));
            foreach (Line3 miLine in miLinesProvider.MeasureIntersectionLines)
            {
                Line2 miLineViewMan = new Line2(WCtoViewManC(miLine));
                Intersection2.LineIntersectionResult irs = Intersection2.IntersectionTwoLines(mlViewManLine, miLineViewMan);
                if (irs.Hit && irs.Type == Intersection2.LineIntersectionType.Intersection)
                {
                    // The crossing is lifted from 2D, so its depth comes from that conversion and
                    // not from the original lines.
                    Vector3 ip = ViewManCtoWC(irs.IntersectionPoint);
                    if (pts == null)
                    {
                        pts = new Vector3List();
                    }
                    bool isNew = true;
                    foreach (Vector3 pt in pts)
                    {
                        if (pt.NearEqual(ip))
                        {
                            isNew = false;
                            break;
                        }
                    }
                    if (isNew)
                    {
                        pts.Add(ip);
                    }
                }
            }

            return pts;
        }

        /// <summary>
        /// Tags the text with the View of the first view map; with no view maps the tag is left
        /// unset.
        /// </summary>
        private void SetTagForV2DText(V2DText v2dText)
        {
            if (v2dText != null && Count > 0)
            {
                v2dText.Tag = this[0].View;
            }
        }
        #endregion

        #region Callbacks
        /// <summary>
        /// Resolves the saved foil GUIDs after base deserialization has finished; a GUID with no
        /// matching object is skipped and the rest keep their order.
        /// </summary>
        public override void OnDeserializationFinished()
        {
            base.OnDeserializationFinished();
            if (sequenceFoilGuids != null)
            {
                PrintFoilSequence = new List<BFoil>();
                foreach (Guid guid in sequenceFoilGuids)
                {
                    BaseObject bo = ViewManDoc.FindBaseObjectByGuid(guid) as BaseObject;
                    if (bo != null)
                    {
                        PrintFoilSequence?.Add(bo as BFoil);
                    }
                }
            }
        }

        #endregion
    }
}
