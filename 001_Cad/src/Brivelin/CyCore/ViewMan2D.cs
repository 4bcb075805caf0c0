/*
 * Keeps a 2D display list for one document view. Each document object maps to a list of 2D
 * primitives in view-manager coordinates, and a view-to-world matrix with a cached inverse defines
 * that frame. Objects build their primitives through the Insert* methods, which project world
 * geometry with WCtoViewManC and all end in InsertV2DObject. While updates are accumulated, every
 * insertion, removal or state change records a drawing rectangle, and Enable later turns those
 * rectangles into repaints of each ViewMap2D. Hit testing, rectangle selection, snapping and
 * measure intersections search the same dictionary, and export helpers render chosen primitives to
 * bitmaps for symbol and profile files. The first view map in the collection serves for hooks,
 * text tagging and image rendering.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Brivelin.CyUtil;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyMath.Collections;
using Brivelin.CyGUI;
using Brivelin.CyGUI.Drawing;
using Brivelin.CyCore.Collections;
using Brivelin.CyCore.V2D;
using Brivelin.CyCore.Serialization;
using Brivelin.CyCore.Text;
using Brivelin.CyCore.Graphics2D;
using Brivelin.CyCore.Hatchures;
using Brivelin.CyCore.Measurement;
using Brivelin.CyCore.Settings;
using Brivelin.CyUtil.IO;

namespace Brivelin.CyCore
{
	/// <summary>
	/// Beyond the base data, GetObjectData here writes only the scale, the view-to-world matrix and
	/// the representation flags. The display dictionary and pending invalidation rectangles are not
	/// written, and a deserialized instance recomputes the world-to-view inverse from the stored
	/// matrix.
	/// </summary>
	[Serializable]
	public class ViewMan2D : ViewManGeo, IV2DMan
	{
		/// <summary>
		/// Initial scale for managers built from a document; copies and deserialized instances take
		/// the scale of their source instead.
		/// </summary>
		public const double DefaultScale = 50.0;
		/// <summary>
		/// Bit flags that choose how mesh objects and sections are drawn. The document constructor
		/// turns on MeshObjectsContour, and assigning a different combination through
		/// RepresentationFlags rebuilds the mesh representations while the manager is enabled.
		/// </summary>
		[Flags]
		public enum Representation2D : uint
		{
			MeshObjectsExact = (uint)0x00000001,
			MeshObjectsContour = (uint)0x00000002,
			HiddenLineSection = (uint)0x00000004
		}

		/// <summary>
		/// The display list: each document object maps to its 2D primitives, ordered by the
		/// drawing-priority comparer, so enumeration follows DrawingPriority. Throughout the class,
		/// a null result from the indexer is treated as "this object has no representation".
		/// </summary>
		protected BaseObjectV2DObjectListDictionary baseObjV2dObjListDict = new BaseObjectV2DObjectListDictionary (new BaseObjectDrawingPriorityComparer ());
		/// <summary>
		/// Cached inverse of matrixViewManC_WC that maps world coordinates into view-manager
		/// coordinates. It must be recomputed whenever the forward matrix is replaced, as each
		/// constructor does.
		/// </summary>
		protected Matrix4 matrixWC_ViewManC;
		/// <summary>
		/// Maps view-manager coordinates to world coordinates; its origin and Z axis define
		/// ViewPlane, and it is the only matrix that is serialized.
		/// </summary>
		protected Matrix4 matrixViewManC_WC;
		protected double scale;
		/// <summary>
		/// When true, insertions, removals and state changes record their drawing rectangles in
		/// invalidationRects. Disable sets it from its argument, and Enable leaves it unchanged.
		/// </summary>
		protected bool accumulateUpdates = true;
		/// <summary>
		/// Screen areas waiting to be repainted; only Enable drains and clears them.
		/// </summary>
		protected V2DBoundingBoxCollList invalidationRects = new V2DBoundingBoxCollList ();
		/// <summary>
		/// Persisted under the key ReprFlags and applied through AdjustToRepresentationFlags when
		/// changed via the property.
		/// </summary>
		private Representation2D representationFlags;


		//--------------------------------------------------

		public ViewMan2D (Document doc, Matrix4 viewTrans) : base(doc)
		{
			// A null view transform makes the view-manager frame coincide with the world frame.
			if (viewTrans == null)
				this.matrixViewManC_WC = new Matrix4 (Matrix4.identityMatrix);
			else
				this.matrixViewManC_WC = new Matrix4 (viewTrans);
			// The inverse is computed once here, so each WCtoViewManC call costs a single matrix
			// transform.
			this.matrixWC_ViewManC = new Matrix4 (this.matrixViewManC_WC.Inverse ());
			this.scale = ViewMan2D.DefaultScale;
			this.representationFlags |= Representation2D.MeshObjectsContour;
		}

		/// <summary>
		/// Copies frame, scale and flags. The display dictionary and invalidation list are not
		/// copied: the field initializers give the copy empty ones, and accumulateUpdates starts as
		/// true.
		/// </summary>
		public ViewMan2D (ViewMan2D source) : base (source)
		{
			this.matrixViewManC_WC = new Matrix4 (source.matrixViewManC_WC);
			this.matrixWC_ViewManC = new Matrix4 (source.matrixWC_ViewManC);
			this.scale = source.scale;
			this.representationFlags = source.representationFlags;
		}

		protected ViewMan2D (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base (info, context)
		{
			this.scale = (double)info.GetValue ("Scale", typeof(double));
			this.matrixViewManC_WC = (Matrix4)info.GetValue ("matrixViewManC_WC", typeof(Matrix4));
			this.representationFlags = (Representation2D)info.GetValue ("ReprFlags", typeof(Representation2D));
			// Only the view-to-world matrix is stored, so the inverse is rebuilt here the same way
			// the document constructor builds it.
			this.matrixWC_ViewManC = new Matrix4 (this.matrixViewManC_WC.Inverse ());
		}

		#region Properties ...
		//----------------------------------------------------------------------
		public BaseObjectV2DObjectListDictionary ObjectV2DDictionary {
			get { return this.baseObjV2dObjListDict; }
		}

		public double Scale {
			get { return this.scale; }
			// Setting the scale only stores the value; nothing is invalidated or redrawn here.
			set { this.scale = value;}
		}

		public Representation2D RepresentationFlags {
			get { return this.representationFlags; }
			set {
				// Assigning an equal value does nothing. A new value rebuilds mesh representations
				// at once only while the manager is enabled; while it is disabled, the flags are
				// just stored.
				if (this.representationFlags != value) {
					this.representationFlags = value;
					if (this.viewManagerEnabled)
						this.AdjustToRepresentationFlags ();
				}
			}
		}

		public Plane ViewPlane {
			get {
				// Builds a new plane on every call from the origin and the normalized Z axis of
				// the view-to-world matrix: the view-manager XY plane expressed in world
				// coordinates.
				Vector3 origin = this.matrixViewManC_WC.Origin;
				Vector3 normal = this.matrixViewManC_WC.ZAxis;
				normal.Normalize ();
				Plane plane = new Plane (normal, origin);
				return plane;
			}
		}

		public Matrix4 Transform {
			// Returns the stored matrix itself. Callers must not modify it, because the cached
			// inverse would then no longer match.
			get { return this.matrixViewManC_WC; }
		}
		#endregion 

		#region IViewManager Members
		//------------------------------------------------------
		public override IViewMap CreateViewMap (IView view)
		{
			// Each view gets its own ViewMap2D bound to this manager; a null view is rejected
			// before any map is created.
			if (view == null)
				throw new BaseArgumentNullException("view");
			
			return new ViewMap2D (view, this);
		}
		#endregion 
	
		#region IV2DMan Members
		public virtual Vector3 WCtoViewManC (Vector3 worldPoint)
		{
			// Transforms a copy, so the caller's point is unchanged. The Line3 and Poly3 overloads
			// follow the same copy-then-transform pattern.
			Vector3 v = new Vector3 (worldPoint);
			v.Transform (this.matrixWC_ViewManC);
			return v;
		}

		public virtual Line3 WCtoViewManC (Line3 worldLine)
		{
			Line3 l = new Line3 (worldLine);
			l.Transform (this.matrixWC_ViewManC);
			return l;
		}

		public virtual Poly3 WCtoViewManC (Poly3 worldPoly)
		{
			Poly3 p = new Poly3 (worldPoly);
			p.Transform (this.matrixWC_ViewManC);
			return p;
		}

		public virtual Vector3 ViewManCtoWC (Vector3 viewManPoint)
		{
			// Converts the other way using the forward matrix. The Vector2, Line2 and Poly2
			// overloads below first build 3D copies of the 2D view-manager geometry and then
			// transform them the same way.
			Vector3 v = new Vector3 (viewManPoint);
			v.Transform (this.matrixViewManC_WC);
			return v;
		}
		
		public virtual Line3 ViewManCtoWC (Line3 viewManLine)
		{
			Line3 l = new Line3 (viewManLine);
			l.Transform (this.matrixViewManC_WC);
			return l;
		}

		public virtual Poly3 ViewManCtoWC (Poly3 viewManPoly)
		{
			Poly3 p = new Poly3 (viewManPoly);
			p.Transform (this.matrixViewManC_WC);
			return p;
		}

		public virtual Vector3 ViewManCtoWC (Vector2 viewManPoint)
		{
			Vector3 v = new Vector3 (viewManPoint);
			v.Transform (this.matrixViewManC_WC);
			return v;
		}

		public virtual Line3 ViewManCtoWC (Line2 viewManLine)
		{
			Line3 l = new Line3 (viewManLine);
			l.Transform (this.matrixViewManC_WC);
			return l;
		}

		public virtual Poly3 ViewManCtoWC (Poly2 viewManPoly)
		{
			Poly3 p = new Poly3 (viewManPoly);
			p.Transform (this.matrixViewManC_WC);
			return p;
		}
		#endregion 

		#region ViewManGeo Members
		public override void InsertRepresentation (BaseObject baseObject)
		{
			try {
				// Only visible objects get a representation; the object receives this manager
				// through Insert2DRep. Any exception is logged and not rethrown, so a failing
				// object simply ends up without 2D primitives.
				if (this.IsObjectVisible (baseObject))
					baseObject.Insert2DRep (this);
			}
			catch(Exception exc) {
				Logging.Log (this, exc);
			}
		}

		public override void RemoveBaseObject (BaseObject baseObject, bool updateOnly)
		{
			// Objects without a display list skip straight to the hook handling below.
			V2DObjectList v2DObjList = this.baseObjV2dObjListDict [baseObject];
			if (v2DObjList != null) {
				this.baseObjV2dObjListDict.Remove (baseObject);
				if (this.accumulateUpdates) {
					// The drawing rectangle is taken before the primitives are disposed, because
					// it is computed from the list. The first view map then adjusts its hooks to
					// that rectangle, and the rectangle is queued for repaint in Enable.
					V2DBoundingBox drawingRect = v2DObjList.GetDrawingRect (this, null);
					ViewMap2D viewMap2D = (ViewMap2D)((this.Count > 0) ? (this [0] as ViewMap2D) : null);
					if (viewMap2D != null)
						viewMap2D.AdjustToHooks (baseObject, drawingRect);
					this.invalidationRects.Add (drawingRect);
					v2DObjList.ClearAndDispose();
				}
			}
			// Hooks of reshapeable objects are hidden on the first view map even when the object
			// had no display list.
			if (baseObject != null && baseObject is IReshapeable && this.Count > 0) {
				ViewMap2D viewMap2D2 = (this [0] as ViewMap2D);
				if (viewMap2D2 != null)
					viewMap2D2.HideHooks (baseObject);
			}
		}

		public override bool Disable (bool accumulateUpdates)
		{
			// Returns true only on the transition from enabled to disabled. A second call returns
			// false and leaves accumulateUpdates as it was.
			if (this.viewManagerEnabled) {
				this.viewManagerEnabled = false;
				this.accumulateUpdates = accumulateUpdates;
				return true;
			}
			return false;
		}

		public override void Enable (bool immediateUpdate)
		{
			// Does nothing when the manager is already enabled.
			if (!this.viewManagerEnabled) {
				this.viewManagerEnabled = true;
				// Pending rectangles take priority: they are pushed to every ViewMap2D and then
				// cleared. The method then returns without the full UpdateAllViews, even when
				// immediateUpdate is true.
				if (this.invalidationRects.Count > 0) {
					foreach (IViewMap viewMap in this) {
						ViewMap2D viewMap2D = viewMap as ViewMap2D;
						if (viewMap2D != null) {
							foreach (V2DBoundingBox v2DBoundingBox in this.invalidationRects) {
								// An empty box makes the whole control invalidate and skips the
								// remaining rectangles for that map. When the map has no control,
								// the empty box is still passed to InvalidateRect.
								if (v2DBoundingBox.IsEmpty) {
									Control viewControl = viewMap2D.ViewControl;
									if (viewControl != null) {
										viewControl.Invalidate ();
										break;
									}
								}
								viewMap2D.InvalidateRect (v2DBoundingBox, true, false);
							}
						}
					}
					this.invalidationRects.Clear ();
					return;
				}
				// With nothing pending, a full view update happens only when requested.
				if (immediateUpdate)
					this.UpdateAllViews (ViewUpdateReason.InvalidateView, null);
			}
		}
		#endregion 

		#region Object Access Methods
		public virtual bool SelectByPoint (ViewMap2D viewMap, Vector2 point, SelectionList selectedObjects, double selectionRadius)
		{
			// point is in view-manager coordinates. Hits among the objects allowed by the
			// selection settings and the active foil are appended as zero-distance Selections;
			// selectedObjects is not cleared first.
			if (viewMap == null)
				throw new BaseArgumentNullException ("viewMap");
			if (point == null)
				throw new BaseArgumentNullException ("point");
			if (selectedObjects == null)
				throw new BaseArgumentNullException ("selectedObjects");
			
			ObjectDetectionArgs objDetectArgs = 
				new ObjectDetectionArgs (Application.Settings.Selection.SelectableObjectsList);
			objDetectArgs.ActiveFoil = viewMap.ActiveFoil;
			// The hit radius is taken from the view map, so open outlines are widened by an amount
			// that depends on that map.
			objDetectArgs.UpdateHitRadius (viewMap);
			
			BaseObjectCollList l = this.FindBaseObjectsAt (point, objDetectArgs);
			// FindBaseObjectsAt returns null instead of an empty list when nothing is hit, which
			// makes this the only false path after the argument checks.
			if (l == null)
				return false;
			
			foreach (IBaseObject obj in l) {
				Selection sel = new Selection ((BaseObject)obj, 0.0);
				selectedObjects.Add (sel);
			}
			return (l.Count > 0);
		}

		public virtual bool SelectByRect (ViewMap2D viewMap, BBox2 selectionRect, SelectionList selectedObjects)
		{
			if (viewMap == null)
				throw new BaseArgumentNullException ("viewMap");
			if (selectionRect == null)
				throw new BaseArgumentNullException ("selectionRect");
			if (selectedObjects == null)
				throw new BaseArgumentNullException ("selectedObjects");
			
			// retVal becomes true as soon as one object is added; selectedObjects is never cleared
			// here.
			bool retVal = false;
			AppSettings appSettings = Application.Settings;
			ObjectDetectionArgs objDetectArgs = 
				new ObjectDetectionArgs (Application.Settings.Selection.SelectableObjectsList);
			objDetectArgs.ActiveFoil = viewMap.ActiveFoil;
			objDetectArgs.UpdateHitRadius (viewMap);
			
			// Every object in the display list is considered, in drawing-priority order, and
			// filtered by the selection settings and the active foil.
			foreach (BaseObjectV2DObjectListPair pair in this.ObjectV2DDictionary) {
				BaseObject bObj = pair.Key as BaseObject;
				if (objDetectArgs.Matches (bObj)) {
					Poly2 objPoly = bObj.GetPoly2D (this);
					if (objPoly != null) {
						// Open outlines have no inside, so they are widened by the hit radius into
						// a closed polygon before they are tested against the frame.
						if (!objPoly.Closed) 
							objPoly = objPoly.CreateBoundingPolygon (objDetectArgs.HitRadius);
						
						// The two frame modes exclude each other, so an object is added at most
						// once. HitByFrame compares only the polygon's bounding box with the
						// rectangle, so an object whose box overlaps the frame is selected even if
						// its outline does not cross it. InsideFrame requires the whole polygon to
						// lie inside.
						if (appSettings.Selection.FrameSelection == SelectionSettings.FrameSelectionType.HitByFrame
							&& objPoly.GetBBox ().Intersect (selectionRect)) {
							//We want to select this bObj
							Selection sel = new Selection (bObj, 0.0);
							selectedObjects.Add (sel);
							retVal = true;
						}
                                        
						if (appSettings.Selection.FrameSelection == SelectionSettings.FrameSelectionType.InsideFrame 
							&& objPoly.IsInside (selectionRect)) {
							//We want to select this bObj
							Selection sel = new Selection (bObj, 0.0);
							selectedObjects.Add (sel);
							retVal = true;
						}
					}
				}
			}
			return retVal;
		}
		#endregion 

		#region Selection Methods
		public override void SelectObject (BaseObject baseObject)
		{
			// Only the first view map shows hooks. Hooks appear before the object's area is queued
			// for repaint.
			ViewMap2D viewMap2D = (ViewMap2D)((this.Count > 0) ? (this [0] as ViewMap2D) : null);
			if (viewMap2D != null && baseObject is IReshapeable)
				viewMap2D.ShowHooks (baseObject);
			this.UpdateObjectState (baseObject);
		}

		public override void DeselectObject (BaseObject baseObject)
		{
			// The area is queued before the hooks are hidden, mirroring SelectObject in reverse
			// order.
			this.UpdateObjectState (baseObject);
			ViewMap2D viewMap2D = (this.Count > 0) ? (this [0] as ViewMap2D) : null;
			if (viewMap2D != null && baseObject is IReshapeable)
				viewMap2D.HideHooks (baseObject);
		}

		public virtual void UpdateObjectState(BaseObject baseObject)
		{
			// Queues the object's current drawing rectangle so that a state change such as
			// selection is repainted. Objects without a representation are ignored, and so is
			// every call while accumulateUpdates is false.
			V2DObjectList l = this.baseObjV2dObjListDict[baseObject];
			if (l == null)
				return;
			
			if (this.accumulateUpdates) {
				V2DBoundingBox vbBox = l.GetDrawingRect(this, null);
				ViewMap2D activeViewMap = (this.Count > 0) ? this[0] as ViewMap2D : null;
				if (activeViewMap != null)
					activeViewMap.AdjustToHooks(baseObject, vbBox);
				
				this.invalidationRects.Add(vbBox);
			}
		}
		#endregion
	
		#region SnapRelated ...
		public virtual BaseObjectCollList ObjectsUnderCursor(ViewMap2D viewMap, Point point, ObjectDetectionArgs args)
		{
			// Screen-point variant: the device coordinates are converted through the view map. A
			// null args is replaced by a default detection set. The hit radius is refreshed from
			// the view map on every call, so a caller's args object is modified.
			if (viewMap == null)
				throw new BaseArgumentNullException("viewMap");
			
			if (args == null)
				args = new ObjectDetectionArgs ();
			args.UpdateHitRadius (viewMap);
			
			Vector2 v = viewMap.DCtoViewManC (point);
			return this.FindBaseObjectsAt (v, args);
		}

		public virtual BaseObjectCollList ObjectsUnderCursor(ViewMap2D viewMap, Vector3 point, ObjectDetectionArgs args)
		{
			// World-point variant: the point is projected through the view map; otherwise
			// identical to the Point overload.
			if (viewMap == null)
				throw new BaseArgumentNullException ("viewMap");
			
			if (args == null)
				args = new ObjectDetectionArgs ();
			args.UpdateHitRadius (viewMap);
			
			Vector2 v = viewMap.WCtoViewManC (point);
			return this.FindBaseObjectsAt (v, args);
		}

		public virtual IBaseObject ObjectUnderCursor(ViewMap2D viewMap, Point point, ObjectDetectionArgs args)
		{
			// Returns the first matching object in drawing-priority order. ObjectsUnderCursor
			// instead returns all hits, in reversed order.
			if (viewMap == null)
				throw new BaseArgumentNullException("viewMap");
			
			if (args == null)
				args = new ObjectDetectionArgs();
			args.UpdateHitRadius(viewMap);
			
			Vector2 v = viewMap.DCtoViewManC(point);
			return this.FindBaseObjectAt (v, args);
		}

		public virtual IBaseObject ObjectUnderCursor(ViewMap2D viewMap, Vector3 point, ObjectDetectionArgs args)
		{
			if (viewMap == null)
				throw new BaseArgumentNullException("viewMap");
			
			if (args == null)
				args = new ObjectDetectionArgs();
			args.UpdateHitRadius(viewMap);
			
			Vector2 v = viewMap.WCtoViewManC(point);
			return this.FindBaseObjectAt (v, args);
		}

		public virtual BaseObjectCollList ObjectsIntersectedByLine (ViewMap2D viewMap, Line3 line, Type filterType)
		{
			// Projects both endpoints into view-manager coordinates and tests the resulting 2D
			// segment against the outline edges of each visible object. Returns null when nothing
			// is crossed.
			if (viewMap == null)
				throw new BaseArgumentNullException ("viewMap");
			if (line == null)
				throw new BaseArgumentNullException ("line");
			Vector2 p1 = viewMap.WCtoViewManC (line.p1);
			Vector2 p2 = viewMap.WCtoViewManC (line.p2);
			Line2 line2D = new Line2 (p1, p2);
			return this.FindBaseObjectsIntersectedByLine (line2D, filterType);
		}

		public virtual int GetAnchorPointIndex (ViewMap2D viewMap, BaseObject baseObject, Vector3 point)
		{
			if (viewMap == null)
				throw new BaseArgumentNullException ("viewMap");
			if (baseObject == null)
				throw new BaseArgumentNullException ("baseObject");
			if (point == null)
				throw new BaseArgumentNullException ("point");
			// Objects that provide no anchor points, or a null list of them, yield -1 just like a
			// miss.
			if (baseObject is IAnchorPointsProvider == false)
				return -1;
			
			IAnchorPointsProvider anchorPointsProvider = baseObject as IAnchorPointsProvider;
			if (anchorPointsProvider.AnchorPoints == null)
				return -1;
			
			// Both the point and each anchor are projected into the view-manager frame and
			// compared as Vector2 values with NearEqual.
			Vector2 checkPoint = new Vector2 (this.WCtoViewManC (point));
			// The first anchor that matches wins, so duplicate anchors resolve to the lower index.
			for (int i = 0; i < anchorPointsProvider.AnchorPoints.Count; i++) {
				Vector2 anchorPt = new Vector2 (this.WCtoViewManC (anchorPointsProvider.AnchorPoints [i]));
				if (anchorPt.NearEqual (checkPoint))
					return i;
			}
			return -1;
		}

		public virtual bool GetMeasureIntersectionPoints (BaseObject baseObject, Line3 ml, Vector3List iPoints)
		{
			// Fills iPoints with the distinct crossings between ml and the object's measure lines,
			// in the order they are found.
			if (baseObject == null)
				throw new BaseArgumentNullException ("baseObject");
			if (ml == null)
				throw new BaseArgumentNullException ("ml");
			if (iPoints == null)
				throw new BaseArgumentNullException ("iPoints");
			
			// Objects that are not providers return false with iPoints left as it was. Otherwise
			// iPoints is cleared first, so its old contents are lost even when no crossing exists.
			if (baseObject is IMeasureIntersectionLinesProvider == false)
				return false;
			
			iPoints.Clear ();
			
			Vector3List l = this.GetMeasureIntersectionPoints (baseObject, ml);
			if (l != null) {
				foreach (Vector3 pt in l) {
					// Points within NearEqual tolerance of one already collected are kept only
					// once.
					bool alreadyExisting = false;
					foreach (Vector3 pt2 in iPoints) {
						if (pt.NearEqual(pt2))
						{
							alreadyExisting = true;
							break;
						}
					}
					if (alreadyExisting == false)
						iPoints.Add(pt);
				}
			}
			return (iPoints.Count > 0);
		}

		public virtual Line2List GetCursorLines(BaseObject baseObject)
		{
			// Cursor lines are the snap lines of the object's current display list.
			return this.Get2DLines(baseObject);
		}
		#endregion 

		#region Utility Methods (pdf export & co...)
		public virtual V2DObjectList GetSelectedV2DObjects(bool cloneObjects)
		{
			// Collects the primitives of the document's selected objects. With cloneObjects the
			// caller gets copies that it may transform; otherwise the display list's own
			// primitives are shared.
			V2DObjectList v2DObjList = new V2DObjectList();

			// share objects from view manager
			foreach (IBaseObject baseObject in this.ViewManDoc.SelectedObjects) {
				BaseObject bObj = (BaseObject)baseObject;
				V2DObjectList objList = this.baseObjV2dObjListDict[bObj];
				// Empty lists and lists containing infinite primitives are skipped.
				if (objList != null && objList.Count > 0 && !objList.IsInfinite)
					v2DObjList.AddRange(cloneObjects ? objList.Copy() : objList);
				
				// Measure lines sit under their own BMeasureLine keys. For a selected BMeasure,
				// the whole dictionary is therefore scanned for lines whose Parent is that
				// measure, and their primitives are added under the same empty and infinite rules.
				if (bObj is BMeasure) {
					foreach (BaseObjectV2DObjectListPair pair in baseObjV2dObjListDict) {
						BMeasureLine ml = pair.Key as BMeasureLine;
						if (ml != null && ml.Parent == bObj) {
							objList = this.baseObjV2dObjListDict[ml];
							if (objList != null && objList.Count > 0 && !objList.IsInfinite)
								v2DObjList.AddRange(cloneObjects ? objList.Copy() : objList);
						}
					}
				}
			}
			return v2DObjList;
		}

		public virtual Image DrawObjectsToImage(V2DObjectList objectsToDraw, int imageWidth, int imageHeight)
		{
			// Returns null for no objects, for a manager without a ViewMap2D, or on any drawing
			// failure.
			if (objectsToDraw == null || objectsToDraw.Count == 0)
				return null;
			
			ViewMap2D viewMap = (ViewMap2D)((this.Count > 0) ? (this [0] as ViewMap2D) : null);
			if (viewMap == null)
				return null;
			
			Image img;
			try {
				// Drawing uses the first view map's current zoom and pan on a bitmap the size of
				// its client area, so parts of objects outside that area are cut off.
				using (Image imageOfControl = new Bitmap (viewMap.ViewForm.ClientRectangle.Width, viewMap.ViewForm.ClientRectangle.Height)) {
					using (Graphics g = Graphics.FromImage (imageOfControl)) {
						g.Clear (Color.White);
						foreach (V2DObject v2DObj in objectsToDraw)
							v2DObj.Draw (viewMap, g, V2DObjectDrawingFlags.None);
						g.Flush ();
					}
					
					// The objects' drawing rectangle is mapped to device pixels, and min and max
					// are sorted per axis because the mapping may flip an axis.
					V2DBoundingBox vbBox = objectsToDraw.GetDrawingRect (this, viewMap);
					Point ptMin = viewMap.ViewManCtoDC (vbBox.min);
					Point ptMax = viewMap.ViewManCtoDC (vbBox.max);
					Point dcMin = new Point (Util.Min (ptMin.X, ptMax.X), Util.Min (ptMin.Y, ptMax.Y));
					Point dcMax = new Point (Util.Max (ptMin.X, ptMax.X), Util.Max (ptMin.Y, ptMax.Y));
					int width = dcMax.X - dcMin.X;
					int height = dcMax.Y - dcMin.Y;
					
					// adjust both dimension to be equally big
					if (width > height) {
						int offset = Math.Abs (width - height);
						dcMin.Y -= offset / 2;
						dcMax.Y += offset / 2;
					}
					else if (height > width) {
						int offset = Math.Abs (height - width);
						dcMin.X -= offset / 2;
						dcMax.X += offset / 2;
					}

					Rectangle src = new Rectangle (dcMin.X, dcMin.Y, dcMax.X - dcMin.X, dcMax.Y - dcMin.Y);
					// The cropped area is copied 1:1 into imgNew and then scaled to imageWidth by
					// imageHeight with GetThumbnailImage, using myCallBack as its abort callback.
					using (Image imgNew = new Bitmap (src.Width, src.Height)) {
						using (Graphics g = Graphics.FromImage (imgNew)) {
							g.Clear (Color.White);

							Rectangle drawDest = new Rectangle (0, 0, src.Width, src.Height);
							Rectangle drawSrc = new Rectangle (src.X, src.Y, src.Width, src.Height);
							g.DrawImage (imageOfControl, drawDest, drawSrc, GraphicsUnit.Pixel);
							g.Flush ();
						}
						
						// when the export resolution is too low the annotation and the dimension are disappearing
						// therefore we draw first to a larger image and aftwerwards we resize it 
						img = imgNew.GetThumbnailImage (imageWidth, imageHeight, new Image.GetThumbnailImageAbort (ViewMan2D.myCallBack), IntPtr.Zero);
					}
				}
			}
			catch (Exception exc) {
				// Any failure is logged and yields null. This includes a crop of zero width or
				// height, which Bitmap rejects.
				Logging.Log (this, exc);
				img = null;
			}
			return img;
		}

		public virtual Image DrawObjectsToHatchStyle(V2DObjectList objectsToDraw, int imageWidth, int imageHeight,
			Color fillColor, double lineWidth, float dpiX, float dpiY)
		{
			// Unlike DrawObjectsToImage, this method moves the caller's objects in place before
			// drawing them.
			if (objectsToDraw == null || objectsToDraw.Count == 0)
				return null;
			
			ViewMap2D viewMap = (ViewMap2D)((this.Count > 0) ? (this [0] as ViewMap2D) : null);
			if (viewMap == null)
				return null;
			
			// The hatch style is centered at the insertion point. Therefore we must move
			// all the objects in such a way that the base point lies in the middle of the bounding box.
			// So what we do is moving all the objects to avoid border effects.
			Point ptMIN = new Point(0, viewMap.ViewForm.ClientRectangle.Height);
			// Device point (0, client height) is the bottom-left corner of the client area; its
			// view-manager position becomes the anchor for the objects.
			Vector2 basePoint = viewMap.DCtoViewManC(ptMIN);
			BBox2 objBoundingBox = objectsToDraw.GetBoundingBox();

			// here we move all the objectsToDraw to a certain direction
			// and get a new bounding box afterwards
			Vector2 offset = new Vector2 (basePoint.x - objBoundingBox.min.x, basePoint.y - objBoundingBox.min.y);
			objectsToDraw.Translate(offset);
			objBoundingBox = objectsToDraw.GetBoundingBox();

			Image img;
			try {
				// One pixel larger than the client area in each direction, and tagged with the
				// requested dpi before drawing.
				using (Bitmap imageOfControl = new Bitmap(viewMap.ViewForm.ClientRectangle.Width+1, viewMap.ViewForm.ClientRectangle.Height+1))
				{
					imageOfControl.SetResolution(dpiX, dpiY);

					using (Graphics g = Graphics.FromImage(imageOfControl)) {
						// if we print, we have to take the printer-graphics context
						if (Application.IsPrinting) {
							g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
							g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
							g.PageUnit = GraphicsUnit.Pixel;
						}
						
						// The background takes fillColor instead of white, so the result can serve
						// as a filled tile.
						g.Clear(fillColor);
						foreach (V2DObject v2DObj in objectsToDraw) {
							// Lines with an empty colour are not drawn.
							if (v2DObj is V2DLine && v2DObj.LineProps.LineColor == Color.Empty)
								continue;
							V2DPolygon polyc = v2DObj as V2DPolygon;
							if (polyc != null) {
								// A polygon whose box matches the whole set's box within 0.001 in
								// both width and height is treated as the enclosing outline and
								// left out of the image. The set's box is recomputed for every
								// polygon.
								BBox2 line_box = polyc.Poly.GetBBox ();
								BBox2 all_box = objectsToDraw.GetBoundingBox ();
								if (Math.Abs (line_box.Width - all_box.Width) < 0.001
									&& Math.Abs (line_box.Height - all_box.Height) < 0.001)
									continue;
							}
							v2DObj.Draw(viewMap, g, V2DObjectDrawingFlags.None);
							g.Flush();
						}
					}
					
					BBox2 boundingBox = objectsToDraw.GetBoundingBox();
					// compute bounding box with respect to current window dimensions
					Point ptMin = viewMap.ViewManCtoDC(boundingBox.min);
					Point ptMax = viewMap.ViewManCtoDC(boundingBox.max);
					// The crop starts at x = 0 and spans ptMax.X + 1 pixels across and ptMin.Y -
					// ptMax.Y + 1 pixels down, clamped to the bitmap. Example: with a 401x301
					// bitmap, ptMax = (120, 200) and ptMin.Y = 300 give a 121x101 crop.
					Rectangle rectTEMP = new Rectangle(0, 0,
						(ptMax.X + 1),
						(ptMin.Y + 1) - ptMax.Y);
					if(imageOfControl.Width  < rectTEMP.Width)
						rectTEMP.Width = imageOfControl.Width;
					if(imageOfControl.Height < rectTEMP.Height)
						rectTEMP.Height = imageOfControl.Height;
					Image bmpTEMP = new Bitmap(rectTEMP.Width,	rectTEMP.Height);
				
					// The crop is read from the bottom of the bitmap (source y = bitmap height -
					// crop height; 301 - 101 = 200 in the example), where the objects were
					// anchored.
					Graphics.FromImage(bmpTEMP).DrawImage(imageOfControl, 
						new Rectangle(0, 0, rectTEMP.Width, rectTEMP.Height),
						rectTEMP.X, imageOfControl.Height - rectTEMP.Height, rectTEMP.Width, rectTEMP.Height,
						GraphicsUnit.Pixel);
						img = bmpTEMP;
				}
			}
			catch (Exception exc) {
				Logging.Log (this, exc);
				img = null;
			}
			return img;
		}

		public virtual void SaveSelectedObjectsAsSymbol ()
		{
			// Copies are requested so that the translation below does not move the displayed
			// primitives.
			V2DObjectList v2DObjList = this.GetSelectedV2DObjects (true);

			if (v2DObjList == null || v2DObjList.Count == 0)
				return;
			// The 48x48 preview is drawn before the shift, so it shows the objects as they sit in
			// the view.
			Image img = this.DrawObjectsToImage (v2DObjList, 48, 48);
			
			try {
				// shift all the objects such that the base point is identically to the world origin
				// when reading a symbol-file this base point should be used as insertion point
				// in order to get the same dimensions as those of the symbol at the time of saving
				Vector2 baseArea = v2DObjList.GetBoundingBox ().GetCenter ();
				Vector2 offset = new Vector2 (0.0 - baseArea.x, 0.0 - baseArea.y);
				Matrix4 matrix = new Matrix4 ();
				matrix.InitTranslated (offset.x, offset.y, 0.0);
				v2DObjList.Transform (matrix);
				// Offers the writers registered for the symbol file type; only a chosen
				// SymbolWriter writes anything, together with the preview image.
				IORegister symbReg = IOManager.IORegistry[(CyFileType)CyCore.CustomFiles.Symbol0];
				CySaveFileDialog fileDialog = new CySaveFileDialog ((CyFileType)CyCore.CustomFiles.Symbol0, symbReg.Writers);
				if (DialogResult.OK == ((CyFileDialog)fileDialog).ShowDialog (CyCore.Application.MDIWindow)) {
					SymbolWriter writer = fileDialog.ChosenWriter as SymbolWriter;
					if (writer != null) {
						PersistentSymbol pSymb = new PersistentSymbol(v2DObjList);
						writer.Write(pSymb, ((CyFileDialog)fileDialog).ChosenFile, img);
					}
				}
			}
			catch (SystemException exc) {
				Logging.Log (this, exc); 
			}
			finally {
				// Only SystemException is caught; the preview is disposed in every case, including
				// a cancelled dialog.
				if (img != null)
					img.Dispose();
			}
		}
		public void SavePolygonAsProfile(BaseObject baseObject, Poly3 poly3)
		{
			// The object's display list is used only for the 48x48 preview. The profile itself
			// comes from poly3, projected into view-manager coordinates, with its origin set to
			// the polygon's centre.
			V2DObjectList objectsToDraw = this.baseObjV2dObjListDict[baseObject];

			// An object without primitives produces no preview and nothing is written.
			if (objectsToDraw == null || objectsToDraw.Count == 0)
				return;
			Image img = this.DrawObjectsToImage(objectsToDraw, 48, 48);
			
			try {
				Poly2 poly2d = new Poly2(this.WCtoViewManC (poly3), Util.AxisType.Z);
				Vector2 base_point = poly2d.GetCenter();
				Profile2 profile = new Profile2(poly2d);
				profile.origin.CopyValuesFrom(base_point);
				// The category is looked up under the key 109.
				IFileTypeCategory profileCategory = IOManager.IOCategories[109];
				// Returning here still runs the finally block, so the preview is disposed.
				if (profileCategory == null)
					return;
				CySaveFileDialog fileDialog = new CySaveFileDialog (profileCategory.CustomFileTypeID, profileCategory.IORegister.Writers);
				if (DialogResult.OK == ((CyFileDialog)fileDialog).ShowDialog (CyCore.Application.MDIWindow)) {
					// Only writers implementing IObjectWriter receive the profile and its preview.
					IObjectWriter writer = fileDialog.ChosenWriter as IObjectWriter;
                    if (writer != null)
                    {
                        writer.Write(profile, ((CyFileDialog)fileDialog).ChosenFile, img);
                    }
				}
			}
			catch (SystemException exc) {
				Logging.Log (this, exc);
			}
			finally {
				if (img != null)
					img.Dispose ();
			}
		}
		#endregion

		#region protected Methods
		protected virtual void AdjustToRepresentationFlags ()
		{
			bool wasEnabled = false;
			// The manager is disabled with accumulateUpdates set to false, so the remove and
			// insert calls below queue no rectangles.
			if (this.viewManagerEnabled) {
				this.Disable (false);
				wasEnabled = true;
			}

            // Objects are collected first and reprocessed afterwards, so the dictionary is not
            // changed while it is being enumerated.
            System.Collections.Generic.List<BaseObject> meshObjects = new System.Collections.Generic.List<BaseObject> ();
            foreach (BaseObjectV2DObjectListPair item in this.baseObjV2dObjListDict)
            {
                BaseObject baseObj = item.Key;
                foreach (V2DObject v2Dobj in item.Value)
                {
                    // Only the first primitive of each list is inspected, because both branches
                    // break: an object counts as a mesh object when its list starts with a
                    // V2DMeshObject.
                    if (! (v2Dobj is V2DMeshObject))
                        break;
                    meshObjects.Add(baseObj);
                    break;
                }
            }
            foreach (BaseObject baseObj in meshObjects)
            {
                // Removing and re-inserting rebuilds the primitives under the current flags
                // through the object's Insert2DRep.
                RemoveBaseObject(baseObj, false);
                InsertRepresentation(baseObj);
            }

			// Enable(true) repaints either by flushing rectangles that were already pending or,
			// when none were, by a full view update.
			if (wasEnabled)
				this.Enable (true);
		}

		protected virtual BaseObjectCollList FindBaseObjectsIntersectedByLine(Line2 line2D, Type filterType)
		{
			BaseObjectCollList l = null;
			// Searches the document group directly instead of the display list, so it finds
			// objects whether or not they have primitives here.
			foreach (IBaseObject generic in this.document.DocumentGroup.BaseObjectList) {
				BFoil generics = generic as BFoil;
				// Only selectable foils that are not BView objects are searched, and within them
				// only visible members.
				if (generics != null && generics.IsSelectable && !(generic is BView)) {
					foreach (IBaseObject obj in generics.BaseObjectList) {
						if (this.IsObjectVisible(obj as BaseObject) == false)
							continue;
						
						// filterType matches the exact type or any subclass of it; a null filter
						// accepts every type.
						if (filterType != null) {
							Type objType = obj.GetType ();
							if (objType != filterType && !objType.IsSubclassOf (filterType))
								continue;
						}
						
						Poly2 obbPoly = obj.GetPoly2D(this);
						if (obbPoly == null)
							continue;
						
						Line2 currentLine = new Line2 ();
						for (int i = 0; i < obbPoly.EdgeCount; ++i) {
							obbPoly.GetEdge (i, currentLine);
							Intersection2.LineIntersectionResult intersection = Intersection2.IntersectionTwoLines (line2D, currentLine);
							// Only hits with a known intersection point count. The first crossing
							// edge adds the object and ends its edge loop, so each object appears
							// at most once; no hits leaves the result null.
							if (intersection.Hit && intersection.Type == Intersection2.LineIntersectionType.Known) {
								if (l == null)
									l = new BaseObjectCollList ();
								l.Add (obj);
								break;
							}
						}
					}
				}
			}
			return l;
		}
		#endregion

		#region Drawing Methods ...
		//static methods themself have no this pointer!!
		private static bool myCallBack ()
		{
			// Abort callback that Image.GetThumbnailImage requires; returning false never cancels.
			return false;
		}

		public virtual void InsertPoint(BaseObject baseObject, Vector3 point, MarkerProperties markerProps,
			V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
		{
			// Projects the world point into view-manager 2D and stores it as a V2DPoint with the
			// given marker and priority.
			V2DPoint v2DPnt = new V2DPoint(new Vector2(this.WCtoViewManC(point)), markerProps, objectBehaviorFlags, priority);
			this.InsertV2DObject(baseObject, v2DPnt);
		}

		public virtual void InsertPoint(BaseObject baseObject, Vector3 point, MarkerProperties markerProps,
			V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			// The overloads without a priority argument use the owning object's DrawingPriority.
			this.InsertPoint(baseObject, point, markerProps, objectBehaviorFlags, baseObject.DrawingPriority);
		}

		public virtual void InsertLineSegment(BaseObject baseObject, Vector3 point1, Vector3 point2,
			LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
		{
			// Length is measured after projection, so a segment whose projected endpoints coincide
			// is dropped. The warning is logged only for ViewManTopView instances.
			Line2 line = new Line2(this.WCtoViewManC(point1), this.WCtoViewManC(point2));
			if (Util.NearZero (line.Length)) {
				if (this is ViewManTopView)
					Logging.Log (this, "InsertLineSegment", "Trying to insert a zero-length-line into a 2D-view!", LoggingType.Warning);
				return;
			}
			V2DLine v2DLine = new V2DLine(line, lineProps, objectBehaviorFlags, priority);
			this.InsertV2DObject(baseObject, v2DLine);
		}

		public virtual void InsertLineSegment(BaseObject baseObject, Vector3 point1, Vector3 point2,
			LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertLineSegment(baseObject, point1, point2, lineProps, objectBehaviorFlags,
				baseObject.DrawingPriority);
		}

		public virtual void InsertLineSegment(BaseObject baseObject, Vector2 point1, Vector2 point2,
			LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
		{
			// The 2D overload always warns about a zero-length segment and inserts nothing.
			if(point1.NearEqual(point2)) {
				Logging.Log (this, "InsertLineSegment", "Trying to insert a zero-length-line into a 2D-view!", LoggingType.Warning);
				return;
			}
			
			V2DLine v2DLine = new V2DLine (new Line2 (point1, point2), lineProps, objectBehaviorFlags, priority);
			this.InsertV2DObject(baseObject, v2DLine);
		}

		public virtual void InsertLineSegment(BaseObject baseObject, Vector2 point1, Vector2 point2,
			LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertLineSegment(baseObject, point1, point2, lineProps, objectBehaviorFlags,
				baseObject.DrawingPriority);
		}

		public virtual void InsertInfiniteLine(BaseObject baseObject, Vector3 point1, Vector3 point2,
			LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
		{
			// There is no length check here. The Infinite flag makes V2DObjectsContainingPoint and
			// V2DObjectsIntersecting return this line no matter where it lies.
			Line2 line = new Line2 (new Vector2 (this.WCtoViewManC (point1)), new Vector2 (this.WCtoViewManC (point2)));
			// Infinite is always added to the given flags.
			objectBehaviorFlags |= V2DObjectBehaviorFlags.Infinite;
			V2DLine v2DLine = new V2DLine (line, lineProps, objectBehaviorFlags, priority);
			this.InsertV2DObject(baseObject, v2DLine);
		}

		public virtual void InsertInfiniteLine(BaseObject baseObject, Vector3 point1, Vector3 point2,
			LineProperties lineProps, V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertInfiniteLine(baseObject, point1, point2, lineProps, objectBehaviorFlags,
				baseObject.DrawingPriority);
		}

		public virtual void InsertArc3(BaseObject baseObject, Arc3 arc, int numSegments,
			LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags,
			int priority)
		{
			Poly2Ex poly2DEx = new Poly2Ex ();
			// The arc is discretized into numSegments pieces in world space, projected, and stored
			// as the single contour of a V2DArc.
			Poly2 poly2D = new Poly2 (WCtoViewManC (arc.Discretize (false, numSegments)), Util.AxisType.Z);
			poly2DEx.Contours.Add (poly2D);

			V2DArc v2DArc = new V2DArc (poly2DEx, fillProps, lineProps, objectBehaviorFlags, priority);
			this.InsertV2DObject (baseObject, v2DArc);
		}

		public virtual void InsertArc3(BaseObject baseObject, Arc3 arc, int numSegments,
			LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertArc3(baseObject, arc, numSegments, lineProps, fillProps, objectBehaviorFlags,
				baseObject.DrawingPriority);
		}

		public virtual void InsertRect(BaseObject baseObject, Vector3 pt1, Vector3 pt2, Vector3 pt3, Vector3 pt4,
			LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags,
			int priority)
		{
			// The four corners are projected in the given order and used as the outline in that
			// order.
			Vector2List points = new Vector2List();
			points.Add(new Vector2(this.WCtoViewManC(pt1)));
			points.Add(new Vector2(this.WCtoViewManC(pt2)));
			points.Add(new Vector2(this.WCtoViewManC(pt3)));
			points.Add(new Vector2(this.WCtoViewManC(pt4)));

            Poly2Ex poly = new Poly2Ex(new Poly2(points, true));
            poly.Contours[0].Closed = true; // for proper line rendering (I-shape)
            
            V2DPolygon v2dPoly = new V2DPolygon(poly, fillProps, lineProps, objectBehaviorFlags, priority);
            this.InsertV2DObject(baseObject, v2dPoly);
		}
        
		public virtual void InsertRect(BaseObject baseObject, Vector3 pt1, Vector3 pt2, Vector3 pt3, Vector3 pt4,
			LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertRect(baseObject, pt1, pt2, pt3, pt4, lineProps, fillProps, objectBehaviorFlags,
				baseObject.DrawingPriority);
		}

		public virtual void InsertImage(BaseObject baseObject, Vector3 pt1, Vector3 pt2, Vector3 pt3, Vector3 pt4,
			LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags,
			int priority)
		{
			// Same corner handling as InsertRect, but the result is a V2DImage primitive.
			Vector2List points = new Vector2List();
			points.Add(new Vector2(this.WCtoViewManC(pt1)));
			points.Add(new Vector2(this.WCtoViewManC(pt2)));
			points.Add(new Vector2(this.WCtoViewManC(pt3)));
			points.Add(new Vector2(this.WCtoViewManC(pt4)));

            Poly2Ex poly = new Poly2Ex(new Poly2(points, true));
            poly.Contours[0].Closed = true; // for proper line rendering (I-shape)
            
            V2DImage v2dImage = new V2DImage(poly, fillProps, lineProps, objectBehaviorFlags, priority);
            this.InsertV2DObject(baseObject, v2dImage);
		}

		public virtual void InsertImage(BaseObject baseObject, Vector3 pt1, Vector3 pt2, Vector3 pt3, Vector3 pt4,
			LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertImage(baseObject, pt1, pt2, pt3, pt4, lineProps, fillProps, objectBehaviorFlags,
				baseObject.DrawingPriority);
		}

		public virtual void InsertPoly3Ex(BaseObject baseObject, Poly3Ex poly,
			LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags,
			int priority)
		{
			// contour_index keeps pace with poly.Contours, so ContourIsHole classifies each
			// projected contour as a hole or an outer contour.
			int contour_index = 0;
			Poly2Ex poly2D = new Poly2Ex();
			foreach(Poly3 cont3d in poly.Contours) {
				Poly2 cont = new Poly2();
				foreach (Vector3 pt in cont3d.Points) {
					Vector2 v2 = new Vector2 (this.WCtoViewManC (pt));
					// Two consecutive points that coincide after projection end the whole method:
					// nothing is inserted for the polygon, not even the contours already
					// converted.
					if (cont.Points.Count > 0 && Vector2.NearEqual (cont.Points [cont.Points.Count - 1], v2))
						return;
					cont.Points.Add (v2);
				}
				if (poly.ContourIsHole (contour_index++))
					poly2D.AddHole (cont);
				else
					poly2D.AddContour (cont);
			}

			V2DPolygon v2DPoly = new V2DPolygon (poly2D, fillProps, lineProps, objectBehaviorFlags, priority);
			this.InsertV2DObject (baseObject, v2DPoly);
		}
        
		public virtual void InsertPoly3Ex(BaseObject baseObject, Poly3Ex poly,
			LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertPoly3Ex(baseObject, poly, lineProps, fillProps, objectBehaviorFlags, baseObject.DrawingPriority);
		}

		public virtual void InsertPoly3(BaseObject baseObject, Poly3 poly, LineProperties lineProps,
			HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
		{
			// Null or empty polygons are ignored without a warning.
			if (poly == null || poly.PointCount == 0)
				return;
			
			Poly2Ex poly2D = new Poly2Ex ();
			Poly2 cont = new Poly2 (poly.PointCount, poly.Closed);
			foreach (Vector3 pt3d in poly.Points) {
				Vector2 pt = new Vector2 (this.WCtoViewManC (pt3d));
				// A repeated consecutive point after projection ends the method without inserting
				// the polygon; the contour keeps the source polygon's Closed state otherwise.
				if (cont.Points.Count > 0 && Vector2.NearEqual (cont.Points [cont.Points.Count - 1], pt))
					return;
				cont.Points.Add (pt);
			}
			poly2D.Contours.Add (cont);

			V2DPolygon v2DPoly = new V2DPolygon (poly2D, fillProps, lineProps, objectBehaviorFlags, priority);
			this.InsertV2DObject (baseObject, v2DPoly);
		}

		public virtual void InsertPoly3(BaseObject baseObject, Poly3 poly, LineProperties lineProps,
			HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertPoly3(baseObject, poly, lineProps, fillProps, objectBehaviorFlags,
				baseObject.DrawingPriority);
		}

		public virtual void InsertPoly2Ex(BaseObject baseObject, Poly2Ex poly,
			LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags,
			int priority)
		{
			// No contours, or an empty first contour, logs a warning and inserts nothing; later
			// contours are not checked.
			if (poly.ContourCount == 0 || (poly.ContourCount > 0 && poly.Contours[0].PointCount == 0)) {
				Logging.Log (this, "InsertPoly2Ex", "Trying to insert an invalid polygon into a 2D-view!", LoggingType.Warning);
				return;
			}
			
			V2DPolygon v2DPoly = new V2DPolygon (poly, fillProps, lineProps, objectBehaviorFlags, priority);
			this.InsertV2DObject (baseObject, v2DPoly);
		}

		public virtual void InsertPoly2Ex(BaseObject baseObject, Poly2Ex poly,
			LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertPoly2Ex(baseObject, poly, lineProps, fillProps, objectBehaviorFlags,
				baseObject.DrawingPriority);
		}

		public virtual void InsertPoly2(BaseObject baseObject, Poly2 poly,
			LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags,
			int priority)
		{
			Poly2Ex poly2D = new Poly2Ex ();
			poly2D.Contours.Add (poly);
			// A single 2D contour passes through the same validity check as a full Poly2Ex.
			this.InsertPoly2Ex (baseObject, poly2D, lineProps, fillProps, objectBehaviorFlags, priority);
		}

		public virtual void InsertPoly2(BaseObject baseObject, Poly2 poly,
			LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertPoly2(baseObject, poly, lineProps, fillProps, objectBehaviorFlags,
				baseObject.DrawingPriority);
		}

		public virtual void InsertPoly3ExList (BaseObject baseObject, Poly3ExList polyList,
			LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags,
			int priority)
		{
			// The view normal points the opposite way for section views before faces are compared
			// with it.
			Plane viewPlane = this.ViewPlane;
			if (this is ViewManSection)
				viewPlane.Normal.Invert ();
			
			Poly2ExList poly2DExList = new Poly2ExList (polyList.Count);
			foreach (Poly3Ex poly3DEx in polyList) {
				// Faces without contours are skipped before their plane is computed.
				if (poly3DEx.ContourCount == 0)
					continue;
                Plane polyPlan = poly3DEx.GetPolygonPlane();
                // Back-face culling: a face is kept when the dot product of the normals is
                // positive and not near zero. Example: 0.7 keeps the face, while -0.7, or 1e-12
                // for an edge-on face, drops it.
                double normalDot = viewPlane.Normal.DotProduct(polyPlan.Normal);
                if(normalDot >= 0.0 && ! Util.NearZero(normalDot)) 
                {
                    Poly2Ex poly2DEx = new Poly2Ex(poly3DEx.ContourCount);
					foreach (Poly3 poly3D in poly3DEx.Contours)
						poly2DEx.Contours.Add (new Poly2 (this.WCtoViewManC (poly3D), Util.AxisType.Z));
					poly2DExList.Add (poly2DEx);
				}
			}

			// All surviving faces go into one V2DPolyList primitive, which is inserted even when
			// every face was culled.
			V2DPolyList v2DPolyList = new V2DPolyList (poly2DExList, fillProps, lineProps, objectBehaviorFlags, priority);
			this.InsertV2DObject (baseObject, v2DPolyList);
		}
        
		public virtual void InsertPoly3ExList (BaseObject baseObject, Poly3ExList polyList,
			LineProperties lineProps, HatchFillProperties fillProps, V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertPoly3ExList (baseObject, polyList, lineProps, fillProps, objectBehaviorFlags,
				baseObject.DrawingPriority);
		}

		public virtual void InsertText(BaseObject baseObject, Vector3 position, string text, Font font,
			double worldHeight, double worldWidth, double angle, Color color, int lineCount,
			V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
		{
			// The position is projected into view-manager 2D. PrepareText tags the text with the
			// first view map's view before insertion.
			V2DText v2DText = new V2DText(new Vector2(this.WCtoViewManC(position)), text, font, worldHeight,
				worldWidth, angle, color, lineCount, objectBehaviorFlags, priority);
			this.PrepareText(v2DText);
			this.InsertV2DObject(baseObject, v2DText);
		}

		public virtual void InsertText(BaseObject baseObject, Vector3 position, string text, Font font,
			double worldHeight, double worldWidth, double angle, Color color, int lineCount,
			V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertText(baseObject, position, text, font, worldHeight, worldWidth, angle, color, lineCount,
				objectBehaviorFlags, baseObject.DrawingPriority);
		}

		public virtual void InsertText(BaseObject baseObject, Vector3 position, string text, Font font,
			double worldHeight, double worldWidth, TextData textData, V2DObjectBehaviorFlags objectBehaviorFlags,
			int priority)
		{
			// The line count is derived from the text itself and the angle is fixed at 0; colour,
			// scaling and alignment come from textData.
			int numLines = V2DText.GetLineCount(text);

			V2DText v2DText = new V2DText(new Vector2(this.WCtoViewManC(position)), text, font, worldHeight,
				worldWidth, textData.Scaled, 0.0, textData.Color, numLines, textData.HAlign, textData.VAlign,
				objectBehaviorFlags, priority);
			this.PrepareText(v2DText);
			this.InsertV2DObject(baseObject, v2DText);
		}

		public virtual void InsertText(BaseObject baseObject, Vector3 position, string text, Font font,
			double worldHeight, double worldWidth, TextData textData, V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertText(baseObject, position, text, font, worldHeight, worldWidth, textData,
				objectBehaviorFlags, baseObject.DrawingPriority);
		}

		public virtual void InsertText(BaseObject baseObject, Vector3 position, TextProperties textProps,
			double worldHeight, double worldWidth, V2DObjectBehaviorFlags objectBehaviorFlags)
		{
			this.InsertText(baseObject, position, textProps, worldHeight, worldWidth, objectBehaviorFlags,
				baseObject.DrawingPriority);
		}

		public virtual void InsertText(BaseObject baseObject, Vector3 position, TextProperties textProps,
			double worldHeight, double worldWidth, V2DObjectBehaviorFlags objectBehaviorFlags, int priority)
		{
			V2DText v2DText = new V2DText(new Vector2(this.WCtoViewManC(position)), textProps.Text,
				textProps.Font, worldHeight, worldWidth, textProps.TextData.Scaled, textProps.Angle, textProps.Color,
				textProps.LineCount, textProps.TextData.HAlign, textProps.TextData.VAlign, objectBehaviorFlags, priority);
			// Carries the owner's OldTextMeasure setting onto the primitive; no other InsertText
			// overload does this.
			v2DText.OldTextMeasure = baseObject.OldTextMeasure;
			this.PrepareText(v2DText);
			this.InsertV2DObject(baseObject, v2DText);
		}

		public virtual void InsertV2DObject (BaseObject baseObject, V2DObject v2dObject)
		{
			// Every primitive-insertion path ends here. Null arguments throw the standard
			// ArgumentNullException, not the library's own variant.
			if (baseObject == null)
				throw new ArgumentNullException ("baseObject", "during displaylist insertion");
			if (v2dObject == null)
				throw new ArgumentNullException ("v2dObject", "during displaylist insertion");
			
			// Owner links each primitive back to its document object.
			v2dObject.Owner = baseObject;
			
			V2DObjectList v2DObjList = this.baseObjV2dObjListDict[baseObject];
			// The first primitive for an object registers a new list. A selected reshapeable
			// object then gets its hooks shown on the first view map right away.
			if (v2DObjList == null) {
				v2DObjList = new V2DObjectList();
				this.baseObjV2dObjListDict.Add (baseObject, v2DObjList);
				if (baseObject.IsSelected && baseObject is IReshapeable) {
					ViewMap2D viewMap = (ViewMap2D)((this.Count > 0) ? (this[0] as ViewMap2D) : null);
					if (viewMap != null)
						viewMap.ShowHooks(baseObject);
				}
			}
			v2DObjList.Add (v2dObject);
				
			if (this.accumulateUpdates) {
				// The cache is invalidated because the list just changed. The resulting rectangle
				// covers all of the object's primitives, not only the new one, and is queued for
				// Enable.
				V2DBoundingBox vbBox = v2DObjList.GetDrawingRect(this, null, GetDrawingRectFlags.InvalidateCache);
				ViewMap2D activeViewMap = (this.Count > 0) ? this[0] as ViewMap2D : null;
				if (activeViewMap != null)
					activeViewMap.AdjustToHooks(baseObject, vbBox);

				this.invalidationRects.Add(vbBox);
			}
		}

		public virtual void InsertV2DObjectList (BaseObject baseObject, V2DObjectList v2dObjectList)
		{
			if (baseObject == null)
				throw new ArgumentNullException ("baseObject", "during displaylist insertion");
			if (v2dObjectList == null)
				throw new ArgumentNullException ("v2dObjectList", "during displaylist insertion");
			
			// The incoming list receives baseObject through PromoteOwner, and its items are then
			// copied into the object's own list; the passed list object itself is not registered.
			v2dObjectList.PromoteOwner(baseObject);
			
			V2DObjectList v2DObjList = this.baseObjV2dObjListDict[baseObject];
			if (v2DObjList == null) {
				v2DObjList = new V2DObjectList();
				this.baseObjV2dObjListDict.Add (baseObject, v2DObjList);
				if(baseObject.IsSelected && baseObject is IReshapeable) {
					ViewMap2D viewMap = (ViewMap2D)((this.Count > 0) ? (this [0] as ViewMap2D) : null);
					if (viewMap != null) 
						viewMap.ShowHooks(baseObject);
				}
			}
			v2DObjList.AddRange((V2DObjectCollList)v2dObjectList);
			
			if (this.accumulateUpdates) {
				// As in InsertV2DObject, the whole list's rectangle is recomputed with a fresh
				// cache and queued.
				V2DBoundingBox vbBox = v2DObjList.GetDrawingRect(this, null, GetDrawingRectFlags.InvalidateCache);
				ViewMap2D activeViewMap = (this.Count > 0) ? this[0] as ViewMap2D : null;
				if (activeViewMap != null)
					activeViewMap.AdjustToHooks(baseObject, vbBox);
				
				this.invalidationRects.Add(vbBox);
			}

		}

		public override void ChangeBaseObjectDrawingPriority(BaseObject baseObject, int priority)
		{
			if (baseObject == null) 
				throw new ArgumentNullException("baseObject", "during drawing priority changing");
			
			V2DObjectList v2dObjList = this.baseObjV2dObjListDict[baseObject];
			// When the object has no display list, nothing happens: its DrawingPriority is not
			// even updated.
			if (v2dObjList != null)
			{
				// adjusting the dictionarys ordering
				this.baseObjV2dObjListDict.Remove(baseObject);
				// The priority changes while the object is out of the dictionary. The comparer
				// orders entries by it, so re-adding places the entry at its new position.
				baseObject.DrawingPriority = priority;
				this.baseObjV2dObjListDict.Add(baseObject, v2dObjList);
			}
			
			if (v2dObjList != null && this.accumulateUpdates) {
				V2DBoundingBox vbBox = v2dObjList.GetDrawingRect(this, null);
				// do not InvalidateView to keep order, it will be changed when clicking
				this.invalidationRects.Add(vbBox);
			}
		}
		#endregion

		#region Snap Handling
		public virtual V2DObjectCollList V2DObjectsContainingPoint (ViewMap2D viewMap, Vector2 point)
		{
			// point is in view-manager coordinates, and the rectangles are computed for viewMap.
			// Returns null, not an empty list, when nothing contains the point.
			if (point == null)
				throw new BaseArgumentNullException ("point");
			
			V2DObjectCollList l = new V2DObjectCollList();
			foreach (BaseObjectV2DObjectListPair pair in this.ObjectV2DDictionary) {
				V2DObjectList v2DObjList = pair.Value as V2DObjectList;
				
				// Lists with infinite members cannot be pre-filtered by their overall rectangle,
				// so each member is checked: infinite ones always match, finite ones by their own
				// rectangle.
				if (v2DObjList.IsInfinite) {
					foreach (V2DObject v2dObj in v2DObjList) {
						if (v2dObj.Infinite)
							l.Add(v2dObj);
						else if (v2dObj.GetDrawingRect(this, viewMap).PointInside(point))
							l.Add(v2dObj);
					}
					continue;
				}
			
				// Finite lists are first rejected by their combined rectangle; only then is each
				// member tested.
				if (v2DObjList.GetDrawingRect(this, viewMap).PointInside(point)) {
					foreach (V2DObject v2dObj in v2DObjList) {
						if (v2dObj.GetDrawingRect(this, viewMap).PointInside(point))
							l.Add(v2dObj);
					}
				}
			}
			
			if (l.Count <= 0)
				l = null;
			return l;
		}
		
		public virtual V2DObjectCollList V2DObjectsIntersecting(ViewMap2D viewMap, BBox2 bBox, bool snapableObjectsOnly)
		{
			// Box counterpart of V2DObjectsContainingPoint, returning null when nothing
			// intersects.
			if (bBox == null)
				throw new BaseArgumentNullException ("bBox");
			
			V2DObjectCollList foundObjects = new V2DObjectCollList();

			foreach (BaseObjectV2DObjectListPair pair in this.ObjectV2DDictionary) {
				V2DObjectList v2DObjList = pair.Value as V2DObjectList;
				
				if (v2DObjList.IsInfinite) {
					foreach (V2DObject v2dObj in v2DObjList) {
						if (v2dObj.Infinite)
							foundObjects.Add(v2dObj);
						else if (v2dObj.GetDrawingRect(this, viewMap).Intersect(bBox))
							foundObjects.Add(v2dObj);
					}
					continue;
				}
				
				// With snapableObjectsOnly, the finite-list pre-check uses only the rectangles of
				// snapable members, and non-snapable members are skipped below.
				if (v2DObjList.GetDrawingRect(this, viewMap, snapableObjectsOnly ? GetDrawingRectFlags.SnapableObjectsOnly : GetDrawingRectFlags.None).Intersect(bBox)) {
					foreach (V2DObject v2dObj in v2DObjList) {
						if (snapableObjectsOnly && !v2dObj.Snapable)
							continue;
						
						if (v2dObj.GetDrawingRect(this, viewMap).Intersect(bBox))
							foundObjects.Add(v2dObj);
					}
				}
			}
			
			if (foundObjects.Count <= 0)
				foundObjects = null;
			return foundObjects;
		}
		#endregion 
		
		#region Getting Lines for Snap
		public virtual Line2List Get2DLines(BaseObject baseObject)
		{
			// Never returns null: an object without a representation yields an empty list.
			if (baseObject == null)
				throw new BaseArgumentNullException("baseObject");

			Line2List l = new Line2List();
			V2DObjectList v2dObjList = this.baseObjV2dObjListDict[baseObject];
			if (v2dObjList != null)
				l.AddRange(v2dObjList.GetLines());

			return l;
		}
		#endregion 

		#region Serialization
		public override void GetObjectData (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// The keys must match those read by the serialization constructor. The inverse matrix
			// is not written, because it is derived.
			base.GetObjectData (info, context);
			info.AddValue("Scale", this.scale);
			info.AddValue ("matrixViewManC_WC", this.matrixViewManC_WC);
			info.AddValue ("ReprFlags", this.representationFlags);
		}
		#endregion

		#region ICloneable ...
		//----------------------------------------------------------
		// Cloning...
		//----------------------------------------------------------
		public override object Clone ()
		{
			// The copy constructor supplies frame, scale and flags. A new Guid gives the clone its
			// own identity, and its display list starts empty.
			ViewMan2D vMan2D = new ViewMan2D(this);
			vMan2D.viewManGuid = Guid.NewGuid();
			return vMan2D;
		}
		#endregion

		#region Private Methods
		private BaseObject FindBaseObjectAt (Vector2 point, ObjectDetectionArgs args)
		{
			// Scans in drawing-priority order and returns the first object whose outline contains
			// the point, or null.
			foreach (BaseObjectV2DObjectListPair pair in this.baseObjV2dObjListDict) {
				BaseObject baseObject = pair.Key as BaseObject;
				if (baseObject != null) {
					try {
						// A null args turns off both the filtering and the widening of open
						// outlines.
						if (args != null && ! args.Matches(baseObject))
                            continue;

						Poly2 objectPoly = baseObject.GetPoly2D (this);
						if (objectPoly == null)
							continue;
						
						if (objectPoly.Closed == false && args != null)								// if we snap to a BaseLine
							objectPoly = objectPoly.CreateBoundingPolygon (args.HitRadius);
					
						if (objectPoly.IsPointInside (point, true, true))						// tests both break angles and lines
							return baseObject;
					} catch (Exception exc) {
						Logging.Log (this, "FindBaseObjectAt", exc.Message, LoggingType.Error);
					}
				}
			}
			return null;
		}

		private BaseObjectCollList FindBaseObjectsAt(Vector2 point, ObjectDetectionArgs args)
		{
			// Collects every object whose outline, widened by the hit radius when open, contains
			// the point. Lines and line paths also get a band test based on their pen width.
			BaseObjectCollList retVal = new BaseObjectCollList();

			foreach (BaseObjectV2DObjectListPair pair in this.baseObjV2dObjListDict) {
				BaseObject baseObject = pair.Key as BaseObject;
				if (baseObject != null) {
					try {
						if (args != null && ! args.Matches (baseObject))
							continue;

						Poly2 objectPoly = baseObject.GetPoly2D (this);
						if (objectPoly == null)
							continue;
						
						if (objectPoly.Closed == false && args != null)			// if we snap to a BaseLine
							objectPoly = objectPoly.CreateBoundingPolygon (args.HitRadius);
						
						if (objectPoly.IsPointInside (point, true, true))	// tests both break angles and lines
							retVal.Add (baseObject);
						else {
							// consider also the width of a baseline when selecting
							if (baseObject is BaseLine) {
								BaseLine line = baseObject as BaseLine;
								// The pen width in pixels is converted to a world length by
								// mapping device points (0,0) and (0,width) through the view map
								// and taking the y difference. Example: a 4-pixel pen spanning 0.8
								// world units gives parallels at ±0.4 around the centre line,
								// forming a four-point band.
								Vector3 p_00 = this.ViewMap.DCtoWC(new Point(0, 0));
								Vector3 p_02 = this.ViewMap.DCtoWC(new Point(0, (int)line.LineProps.LastPenWidth));
								p_02.y -= p_00.y;

								Line2 center_line = new Line2(line.StartPoint, line.EndPoint);
								Line2 line_left = center_line.CreateParallel(p_02.y / 2.0);
								Line2 line_right = center_line.CreateParallel(-p_02.y / 2.0);

								Poly2 lineswide = new Poly2();
								lineswide.Points.Add (line_left.p1);
								lineswide.Points.Add (line_left.p2);
								lineswide.Points.Add (line_right.p2);
								lineswide.Points.Add (line_right.p1);
								if (lineswide.IsPointInside (point, true, true))
									retVal.Add (baseObject);
							} else if (baseObject is BaseLinePath) {
								BaseLinePath path = baseObject as BaseLinePath;
								Line2List edges = new Line2List(path.Polygon.GetEdges());
								foreach (Line2 edge in edges) {
									Vector3 p_00 = this.ViewMap.DCtoWC(new Point(0, 0));
									Vector3 p_02 = this.ViewMap.DCtoWC(new Point(0, (int)path.LineProps.LastPenWidth));
									p_02.y -= p_00.y;

									Line2 line_left = edge.CreateParallel(p_02.y / 2.0);
									Line2 line_right = edge.CreateParallel(-p_02.y / 2.0);

									Poly2 lineswide = new Poly2();
									lineswide.Points.Add (line_left.p1);
									lineswide.Points.Add (line_left.p2);
									lineswide.Points.Add (line_right.p2);
									lineswide.Points.Add (line_right.p1);
									if (lineswide.IsPointInside (point, true, true)) {
										retVal.Add (baseObject);
										break;
									}
								}
							}
						}
					} catch (Exception exc) {
						Logging.Log (this, "FindBaseObjectsAt", exc.Message, LoggingType.Error);
					}
				}
			}
			
			// The hits are reversed, so they run against the dictionary's priority order; no hits
			// gives null.
			if (retVal.Count > 0) {
				retVal.Reverse ();
				return retVal;
			}
			return null;
		}

		protected virtual Vector3List GetMeasureIntersectionPoints(BaseObject baseObject, Line3 ml)
		{
			// Returns null for objects that are not providers and when no crossing exists.
			IMeasureIntersectionLinesProvider mil = baseObject as IMeasureIntersectionLinesProvider;
			if (mil == null)
				return null;
			
			Vector3List retVector = null;
			// Both the measurement line and each provider line are projected into the view-manager
			// frame and intersected as 2D lines.
			Line2 line = new Line2(this.WCtoViewManC(ml));
			
			foreach (Line3 islLine in mil.MeasureIntersectionLines) {
				Line2 line2 = new Line2(this.WCtoViewManC(islLine));
				Intersection2.LineIntersectionResult intersection =
					Intersection2.IntersectionTwoLines(line, line2);
				if (intersection.Hit == true && intersection.Type == Intersection2.LineIntersectionType.Known) {
					// Each known crossing is mapped back to world coordinates with the 2D
					// ViewManCtoWC overload and kept only if no NearEqual point was collected
					// before.
					Vector3 point = ViewManCtoWC(intersection.IntersectionPoint);
					if (retVector == null)
						retVector = new Vector3List();
					
					bool alreadyExisting = false;
					foreach (Vector3 posAlreadyExisting in retVector) {
						if (posAlreadyExisting.NearEqual(point)) {
							alreadyExisting = true;
							break;
						}
					}
					if (alreadyExisting == false)
						retVector.Add(point);
				}
			}
			return retVector;
		}

		private void PrepareText (V2DText text)
		{
			// Tags text with the view of the first view map; with no view maps, the tag is left
			// unchanged.
			if (text != null && this.Count > 0)
				text.Tag = this [0].View;
		}
		#endregion 

	}
}
