/*
 * Orders and groups V2DObject instances. V2DObjectComparer and V2DObjectListComparer sort by the
 * DrawingPriority of the owning BaseObject, and the list comparer uses the first item of each
 * list. V2DObjectList extends the typed collection with an infinite marker that Add sets, two
 * lazily filled drawing-rectangle caches (one for all objects, one for snapable objects), and line
 * extraction that can collapse to a convex hull. Its serialization defers re-adding items until
 * the whole object graph has been restored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

using Cad.CyUtil;

using Cad.CyMath.Geo2D;
using Cad.CyMath.Collections;

using Cad.CyCore.Collections;

namespace Cad.CyCore.V2D {
	// **************************************************
	// V2DObjectComparer
	public class V2DObjectComparer: IComparer {
		/// <summary>
		/// Sorts by the owner's priority, not the object's own DrawingPriority; objects whose
		/// owners have equal priority compare as 0.
		/// </summary>
		public int Compare(Object obj1, Object obj2) {
			if (!(obj1 is V2DObject)) {
				throw new BaseArgumentException("The objects to compare must be of type 'V2DObject'.", "obj1");
			}
			if (!(obj2 is V2DObject)) {
				throw new BaseArgumentException("The objects to compare must be of type 'V2DObject'.", "obj2");
			}

			BaseObject owner1 = (obj1 as V2DObject).Owner;
			BaseObject owner2 = (obj2 as V2DObject).Owner;
			if (owner1.DrawingPriority < owner2.DrawingPriority) {
				return -1;
			}
			if (owner1.DrawingPriority > owner2.DrawingPriority) {
				return 1;
			}
			return 0;
		}
	}

	// **************************************************
	// V2DObjectList
	[Serializable]
    [SuppressMessage("Microsoft.Design", "CA1035:ICollectionImplementationsHaveStronglyTypedMembers")]
    public class V2DObjectList : V2DObjectCollList, ISerializable, IDeserializationCallback {
		/// <summary>
		/// Becomes true once an infinite object is added through Add or AddRange; neither of them
		/// resets it.
		/// </summary>
		bool infinite = false;
		
		// due to serialization
		readonly V2DObjectCollList deserializedItems;

		// bounding box caches
		V2DBoundingBox boundingBox = null;
		/// <summary>
		/// Separate cache for GetDrawingRect with SnapableObjectsOnly; the other cache covers every
		/// object.
		/// </summary>
		V2DBoundingBox boundingBoxSnap = null;

		public V2DObjectList() {
            infinite = false;
		}
		public V2DObjectList(int capacity) : base(capacity) {
			infinite = false;
		}
		/// <summary>
		/// Uses base.AddRange, which bypasses this class's Add override, so the infinite flag is
		/// copied from source instead of being recomputed.
		/// </summary>
		public V2DObjectList(V2DObjectList source) {
			base.AddRange(source.Copy());
			infinite = source.infinite;
		}
        [SuppressMessage("Microsoft.Usage", "CA2229:ImplementSerializationConstructors")]
        protected V2DObjectList(SerializationInfo info, StreamingContext context) {
			// The items are only stored here, because the formatter may not have finished filling
			// this collection yet; OnDeserialization adds them.
			deserializedItems = (V2DObjectCollList)info.GetValue("V2DObjectCollection", typeof(V2DObjectCollList));
			infinite = (bool)info.GetValue("IsInfinite", typeof(bool));
		}

		// properties
		public bool IsInfinite { get { return infinite; } }
		public bool IsSelected {
			get {
				if (Count == 0) {
					return false;
				}
				// Uses only the first item's owner; PromoteOwner is what gives every item the same
				// owner.
				return this[0].Owner.IsSelected;
			}
		}
		// This objectlist is too complex to be displayed by visualstyle styling like shadow etc.
		public bool IsComplex { get { return (Count > 1000); } }

		// delegates
		public override int Add(V2DObject v2dObject) {
			if (v2dObject == null) {
				throw new BaseArgumentNullException("v2dObject");
			}
			if (v2dObject.Infinite) {
				infinite = true;
			}
			return base.Add(v2dObject);
		}
		public override void AddRange(V2DObjectCollList collection) {
			if (collection == null) {
				throw new BaseArgumentNullException("collection");
			}
			// Goes through Add so each item is null-checked and can set the infinite flag.
			foreach (V2DObject o in collection) {
				Add(o);
			}
		}

		// drawing rect
		public V2DBoundingBox GetDrawingRect(ViewMan2D viewMan, ViewMap2D viewMap) {
			return GetDrawingRect(viewMan, viewMap, GetDrawingRectFlags.None);
		}
		public V2DBoundingBox GetDrawingRect(ViewMan2D viewMan, ViewMap2D viewMap, GetDrawingRectFlags behaviorFlags) {
			// Add does not reset the caches, so callers must pass InvalidateCache after the
			// contents or the view change to get a fresh rectangle.
			if ((behaviorFlags & GetDrawingRectFlags.InvalidateCache) == GetDrawingRectFlags.InvalidateCache) {
				boundingBox = null;
				boundingBoxSnap = null;
			}

			// With no view at all, an empty box is returned and the caches are left as they are,
			// apart from any invalidation above.
			if (viewMan == null && viewMap == null) {
				return new V2DBoundingBox();
			}

			V2DBoundingBox rect;
			bool refresh = false;

			bool snapOnly = (behaviorFlags & GetDrawingRectFlags.SnapableObjectsOnly) == GetDrawingRectFlags.SnapableObjectsOnly;
			if (snapOnly) {
				if (boundingBoxSnap == null) {
					boundingBoxSnap = new V2DBoundingBox();
					refresh = true;
				}
				rect = boundingBoxSnap;
			} else {
				if (this.boundingBox == null) {
					this.boundingBox = new V2DBoundingBox();
					refresh = true;
				}
				rect = this.boundingBox;
			}
            // A cache is filled only on the call that created it. Later calls return the same
            // instance, so a caller that modifies the returned box also modifies the cache.
            if (refresh) {
				foreach (V2DObject o in this) {
                    if (!snapOnly || o.Snapable) {
						rect.Add(o.GetDrawingRect(viewMan, viewMap));
					}
				}
			}
			return rect;
		}
		public V2DBoundingBox GetBoundingBox() {
			V2DBoundingBox boundingBox = new V2DBoundingBox();
			foreach (V2DObject o in this) {
				boundingBox.Add(o.GetBoundingBox(null, null));
			}
			return boundingBox;
		}

		// line features
		public Line2List GetLines() {
			return GetLines(false, false);
		}
		/// <summary>
		/// isMeasuredObj drops items that are drawn only when selected; null or empty line lists
		/// from items are skipped.
		/// </summary>
		public Line2List GetLines(bool limitToMaxCursorLineCount, bool isMeasuredObj) {
			Line2List lines = new Line2List();
			foreach (V2DObject o in this) {
				if (isMeasuredObj && o.DrawSelectedOnly) { continue; }

                Line2List l = o.GetLines();
                if (l != null && l.Count > 0) {
                    lines.AddRange(l);
                }
			}

			// Too many lines are replaced by the outline of their convex hull. Both endpoints of
			// every line go into the hull, consecutive hull points become edges, and a closed hull
			// gets a closing edge, so a closed four-point hull yields 3 + 1 = 4 lines.
			if (limitToMaxCursorLineCount && lines.Count > Application.Settings.Common.MaxCursorLineCount) {
				Vector2List pts = new Vector2List(lines.Count * 2);
				foreach (Line2 l in lines) {
					pts.Add(l.p1);
					pts.Add(l.p2);
				}
				Poly2 hull = Poly2.ConvexHull(pts);
				lines.Clear();
				for (int i = 1; i < hull.PointCount; i++) {
					lines.Add(new Line2(hull.Points[i - 1], hull.Points[i]));
				}
				if (hull.Closed) {
					lines.Add(new Line2(hull.Points[hull.PointCount - 1], hull.Points[0]));
				}
			}
			return lines;
		}

		// owner
		public void PromoteOwner(BaseObject newOwner) {
			if (newOwner == null) {
				throw new BaseArgumentNullException("newOwner");
			}
			foreach (V2DObject o in this) {
				o.Owner = newOwner;
			}
		}

		// disposing
		public void ClearAndDispose() {
			// Disposes only the items that implement IDisposable, then empties the list.
			foreach (V2DObject o in this) {
				if (o is IDisposable) {
					((IDisposable)o).Dispose();
				}
			}
			Clear();
		}

		// from ICloneable
		public override Object Clone() {
			return new V2DObjectList(this);
		}

		// from ISerializable
		public virtual void GetObjectData(SerializationInfo info,
		                                    StreamingContext context) {
			info.AddValue("V2DObjectCollection", Copy());
			info.AddValue("IsInfinite", infinite);
		}
		/// <summary>
		/// Runs after the formatter has restored the whole graph; base.AddRange is used so infinite
		/// keeps its serialized value.
		/// </summary>
		public void OnDeserialization(Object sender) {
			if (deserializedItems != null) {
				base.AddRange(deserializedItems);
			}
		}
	}

	// **************************************************
	// V2DObjectListComparer
	public class V2DObjectListComparer: IComparer {
		public int Compare(Object obj1, Object obj2) {
            if (!(obj1 is V2DObjectList)) {
                Logging.Log(this, "Compare", "The objects to compare must be of type 'V2DObjectList'", LoggingType.Error);
				throw new ArgumentException("The objects to compare must be of type 'V2DObjectList'");
			}
			if (!(obj2 is V2DObjectList)) {
                Logging.Log(this, "Compare", "The objects to compare must be of type 'V2DObjectList'", LoggingType.Error);
				throw new ArgumentException("The objects to compare must be of type 'V2DObjectList'");
			}

			// An empty list compares equal to any list because it has no first item to take an
			// owner from.
			if ((obj1 as V2DObjectList).Count == 0 || (obj2 as V2DObjectList).Count == 0) {
				return 0;
			}

			V2DObject v1 = (obj1 as V2DObjectList)[0];
			V2DObject v2 = (obj2 as V2DObjectList)[0];
			BaseObject owner1 = v1.Owner;
			BaseObject owner2 = v2.Owner;
			if (owner1.DrawingPriority < owner2.DrawingPriority) {
				return -1;
			}
			if (owner1.DrawingPriority > owner2.DrawingPriority) {
				return 1;
			}
			// Equal priorities return 0.
			return 0;
		}
	}
}
