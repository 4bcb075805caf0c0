/*
 * Defines two 2D drawing objects kept in a Document. One is a single point drawn as a filled
 * circle, a diagonal cross or a plain marker. The other is a group of Poly3Ex polygons drawn with
 * one shared Filled2DProperties. Both keep their geometry in a field, move it in step with the
 * base transformation, refuse rotation about the X, Y and Z axes, and draw into a 2D view only
 * when they are view specific or the view is a top view. Clone gives a copy a new Guid while
 * CloneUndo does not, and the group can replace itself with one BasePolyEx per polygon inside a
 * single undo entry.
 */
using System;
using System.Runtime.Serialization;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyCore.Collections;
using Cad.CyCore.V2D;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;

namespace Cad.CyCore.Graphics2D
{
	[Serializable]
	public class BasePoint : BaseObject, IGrapics2DElement
	{
		#region Members

		/// <summary>
		/// Position of the point in document space; Move, Rotate and Transform update it after the
		/// base transformation so the two stay in step.
		/// </summary>
		protected Vector3 point;
		/// <summary>
		/// Half the width of the cross marker in both x and y, so each cross arm spans 0.2 per axis
		/// around the point.
		/// </summary>
		private const double markerLen = 0.1;

		#endregion

		#region CTOR / DTOR

		public BasePoint(Document doc, bool viewSpecific, Vector3 p, Point2DProperties properties, bool cloneProps) : base(doc)
		{
			point = p;
			// The base transformation starts at the point itself, so its origin and the point
			// field agree from the start.
			transformation.Move(p);
			// With cloneProps false the caller's property object is stored as is and shared with
			// the caller.
			objectProps.Add(cloneProps ? (Point2DProperties)properties.Clone() : properties);
			objectViewSpecific = viewSpecific;
		}

		#endregion

		#region BasePoint: CopyCTOR

		public BasePoint(BasePoint source) : base(source)
		{
			// The vector is cloned so that moving the copy does not move the source point.
			point = (Vector3)source.point.Clone();
		}

		#endregion

		#region BasePoint: DeserializationCTOR

		protected BasePoint(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Read all saved public data members and properties into the new object
			point = (Vector3)info.GetValue("Point", typeof(Vector3));
		}

		#endregion


		#region Class Methods

		#region ICyDialogPageProvider: CopyValuesTo

		public override bool IsMutableBy(Modifications modification)
		{
			// Any rotation flag rejects the change, even when mixed with others: RotateZ together
			// with a move flag still returns false.
			if (FlagSet.AnyFlagsSet(modification, Modifications.RotateX | 
				Modifications.RotateY | Modifications.RotateZ))
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		#endregion
		#region BaseObject: Overrides

		public override void UpdateModified(BaseObjectEventArgs eventArgs)
		{
		}

		public override void Move(Vector3 translation, bool createUndoEntry)
		{
			// The base updates the transformation and the undo entry first; the point field is
			// then translated by the same vector.
			base.Move(translation, createUndoEntry);

			point.Translate(translation);
		}

		public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
		{
			base.Rotate(center, axis, angle, createUndoEntry);

			point.Rotate(center, axis, angle);
		}

		public override void Transform(Matrix4 matrix, bool createUndoEntry)
		{
			base.Transform(matrix, createUndoEntry);

			point.Transform(matrix);
		}

		#endregion
		#region IGraphics2DElement: Methods

		public override void Insert2DRep(ViewMan2D viewMan)
		{
			if (!(IsViewSpecific || viewMan is ViewManTopView))
			{
				return;
			}

			Point2DProperties pointProps = this.PointProps;

			// Circle gives a filled, snappable disc, Cross gives two unsnappable default-styled
			// lines, and every other drawing type falls back to a point marker with the marker
			// properties.
			if (pointProps.DrawingType == PointDrawingType.Circle)
			{
				// A throwaway property object supplies the segment count and styles; its
				// NumSegments starts at the Filled2DProperties default of 32.
				Filled2DProperties fillProps = new Filled2DProperties(typeof(BasePoint), 0);
				fillProps.Filled2DType = Graphics2D.Filled2DType.Circle;
				Poly2 points = new Circle2(new Vector2(point), pointProps.Diameter).Discretize(fillProps.NumSegments, true);
				fillProps.FillProps.FillStyle = FillStyle.ColorFill;
				// Fill and outline both take the marker colour, so the disc shows as a single
				// solid colour.
				fillProps.FillProps.FillColor = pointProps.MarkerProps.MarkerColor;
				fillProps.LineProps.LineColor = pointProps.MarkerProps.MarkerColor;

				ViewManSection vms = viewMan as ViewManSection;
				// Section views get the no-clip insert, so the disc is not clipped away by the
				// section; other views use the normal insert.
				if (vms != null)
				{
					vms.InsertPoly2ExNoClip(this, new Poly2Ex(points), fillProps.LineProps, fillProps.FillProps,
						V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
				}
				else
				{
					viewMan.InsertPoly2Ex(this, new Poly2Ex(points), fillProps.LineProps, fillProps.FillProps,
						V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
				}
			}
			else if (pointProps.DrawingType == PointDrawingType.Cross)
			{
				LineProperties lineProps = new LineProperties(Cad.CyGUI.Drawing.LineProperties.Default);

				// First arm runs from lower left to upper right: for a point at (5,5) it goes from
				// (4.9,4.9) to (5.1,5.1) at the point's z.
				viewMan.InsertLineSegment(this, new Vector3(point.x - markerLen, point.y - markerLen, point.z),
					new Vector3(point.x + markerLen, point.y + markerLen, point.z), lineProps,
					V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);

				// Second arm crosses the first from lower right (5.1,4.9) to upper left (4.9,5.1)
				// for the same point.
				viewMan.InsertLineSegment(this, new Vector3(point.x + markerLen, point.y - markerLen, point.z),
					new Vector3(point.x - markerLen, point.y + markerLen, point.z), lineProps,
					V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable);
			}
			else
			{
				viewMan.InsertPoint(this, point, pointProps.MarkerProps,
					V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
			}
		}

		public override void Insert3DRep(ViewMan3D viewMan)
		{
			// does nothing
		}

		#endregion

		public override Poly2 GetPoly2D(ViewMan2D viewMan)
		{
			Point2DProperties props = this.PointProps;

			Poly2 p = new Poly2();

			// A null view manager is treated like a top view; any other view uses the base
			// outline.
			if (viewMan == null || viewMan is ViewManTopView)
			{
				// The cross outline is the square the arms fit in: for a point at (5,5) its
				// corners are (4.9,4.9), (5.1,4.9), (5.1,5.1) and (4.9,5.1).
				if (props.DrawingType == PointDrawingType.Cross)
				{
					p.Points.Add(new Vector2(point.x - markerLen, point.y - markerLen));
					p.Points.Add(new Vector2(point.x + markerLen, point.y - markerLen));
					p.Points.Add(new Vector2(point.x + markerLen, point.y + markerLen));
					p.Points.Add(new Vector2(point.x - markerLen, point.y + markerLen));
					return p;
				}
				else
				{
					// Every non-cross drawing type, the plain marker included, gets a circle of
					// the point's diameter, discretized with the library's default segment count.
					return new Circle2(new Vector2(point), props.Diameter).Discretize();
				}
			}
			else
			{
				return base.GetPoly2D(viewMan);
			}
		}

		public override object Clone()
		{
			BasePoint clone = new BasePoint(this);

			// The copy gets its own identity
			clone.objectGuid = Guid.NewGuid();

			return clone;
		}

		public override object CloneUndo()
		{
			// No new Guid is assigned here, unlike Clone.
			return new BasePoint(this);
		}


		public override string GetTypeName(TypeNameCase nameCase)
		{
			switch (nameCase)
			{
				case TypeNameCase.Singular:
					return ResourceHelper.GetString("strPointSingular");
				case TypeNameCase.Plural:
					return ResourceHelper.GetString("strPointPlural");
				case TypeNameCase.Genitive:
					return ResourceHelper.GetString("strPointGenitive");
				default:
					return base.GetTypeName(nameCase);
			}
		}

		#endregion Class Methods


		#region IDataSerialization: GetObjectData Implementation

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			// Save all public data members and properties
			info.AddValue("Point", point);
		}

		#endregion


		#region Methods

		public void RotateInViewPlane(Vector3 center, double angle) {}
		
		#endregion


		#region Properties

		public Vector3 Point
		{
			// Returns the stored vector itself, not a copy.
			get { return point; }
		}

		[AssignableProperty(typeof(ResourceHelper), "strCommonProps", AssignablePropertyType.Shortcut)]
		public Point2DProperties PointProps
		{
			get
			{
				// Looks up the Point2DProperties stored by the constructor; the result is null if
				// the collection holds no such object.
				return objectProps.GetTypedObject(typeof(Point2DProperties)) as Point2DProperties;
			}
		}

		#endregion
	}

	#region poly ex objects

	[Serializable, ClassVersion(BasePolyExList.DATA_VERSION)]
	public class BasePolyExList : BaseObject, IGrapics2DElement, IToggleOffsetProvider, ICustomTaskProvider
	{
		#region Members

		/// <summary>
		/// The polygons owned by this group; each is expected to have at least one contour, since
		/// GetPoly2D reads Contours[0].
		/// </summary>
		private readonly Poly3ExList m_Polys;
		private const int DATA_VERSION = 1;

		#endregion


		#region CTOR / DTOR

		public BasePolyExList(Document doc, bool viewSpecific, Poly3ExList polys, Filled2DProperties properties, bool cloneProps) : base(doc)
		{
			ObjectVersion = DATA_VERSION;

			// A null or empty list is rejected before anything is stored, so the group always
			// holds at least one polygon.
			if (polys == null)
			{
				throw new BaseArgumentNullException("polys");
			}
			else if (polys.Count <= 0)
			{
				throw new BaseInvalidOperationException("list contains no polys");
			}

			if (properties == null)
			{
				throw new BaseArgumentNullException("properties");
			}

			m_Polys = polys;

			// The transformation is placed at the centre of the polygons' common bounding box.
			transformation.Move(m_Polys.GetBBox().GetCenter());

			Filled2DProperties props2D = cloneProps ? (Filled2DProperties)properties.Clone() : properties;
			// Width and height are forced to zero on the stored properties; GetDataFromObject
			// zeroes them again in exported data.
			props2D.Height = 0.0;
			props2D.Width = 0.0;

			objectProps.Add(props2D);
			objectViewSpecific = viewSpecific;
		}

		#endregion

		#region BasePolyExList: CopyCTOR

		public BasePolyExList(BasePolyExList source) : base(source)
		{
			// The list is copied so the clone's polygons can be moved without changing the
			// source's.
			m_Polys = source.m_Polys.Copy();
		}

		#endregion

		#region BasePolyExList: DeserializationCTOR

		protected BasePolyExList(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Read all saved public data members and properties into the new object
			m_Polys = (Poly3ExList)info.GetValue("Polys", typeof(Poly3ExList));
		}

		#endregion


		#region Class Methods

		#region ICyDialogPageProvider: CopyValuesTo

		public override bool IsMutableBy(Modifications modification)
		{
			if (FlagSet.AnyFlagsSet(modification, Modifications.RotateX | 
				Modifications.RotateY | Modifications.RotateZ))
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		#endregion
		#region BaseObject: Overrides

		public override void UpdateModified(BaseObjectEventArgs eventArgs)
		{
		}

		public override void Move(Vector3 translation, bool createUndoEntry)
		{
			base.Move(translation, createUndoEntry);

			// Each polygon is translated by the same vector the base applied to the
			// transformation.
			foreach (Poly3Ex poly in m_Polys)
			{
				poly.Translate(translation);
			}
		}

		public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
		{
			base.Rotate(center, axis, angle, createUndoEntry);

			foreach (Poly3Ex poly in m_Polys)
			{
				poly.Rotate(center, axis, angle);
			}

			Filled2DProperties props = Props2D;
			// The fill rotation is reduced by the rotation angle to keep the hatch pattern's
			// orientation in the drawing fixed.
			props.FillProps.Rotation -= angle;
			if (angle > 2 * Math.PI) props.FillProps.Rotation -= 2 * Math.PI;
			if (angle < 0.0 && angle < -2 * Math.PI) props.FillProps.Rotation += 2 * Math.PI;
		}

		public override void Transform(Matrix4 matrix, bool createUndoEntry)
		{
			base.Transform(matrix, createUndoEntry);

			foreach (Poly3Ex poly in m_Polys)
			{
				poly.Transform(matrix);
			}
		}

		#endregion
		#region IGraphics2DElement: Methods

		public override void Insert2DRep(ViewMan2D viewMan)
		{
			if (!(IsViewSpecific || viewMan is ViewManTopView))
			{
				return;
			}

			// The whole list goes in as one element with this group's line and fill styles,
			// selectable and snappable.
			viewMan.InsertPoly3ExList(this, m_Polys, this.Props2D.LineProps, this.Props2D.FillProps, V2DObjectBehaviorFlags.Visible 
				| V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
		}

		public override void Insert3DRep(ViewMan3D viewMan)
		{
			// does nothing
		}

		#endregion

		public override Poly2 GetPoly2D(ViewMan2D viewMan)
		{
			if (viewMan == null || viewMan is ViewManTopView)
			{
				Line2List lines = new Line2List();
				// Only the outer contour of each polygon contributes edges; inner contours do not
				// affect the outline.
				foreach (Poly3Ex poly in m_Polys)
				{
					lines.AddRange(poly.Contours[0].GetEdges2());
				}

				Poly2 pBBox;
				try
				{
					// The outline is the convex hull of all collected edges; if the hull fails,
					// the error is logged and the edges' bounding rectangle is returned instead.
					pBBox = Poly2.ConvexHull(lines);
				}
				catch (Exception ex)
				{
					Logging.Log(this, ex);
					pBBox = new Poly2(lines.GetBBox());
				}

				return pBBox;
			}
			else
			{
				return base.GetPoly2D(viewMan);
			}
		}

		public override object Clone()
		{
			BasePolyExList clone = new BasePolyExList(this);

			// The copy gets its own identity
			clone.objectGuid = Guid.NewGuid();

			return clone;
		}

		public override object CloneUndo()
		{
			return new BasePolyExList(this);
		}


		public override string GetTypeName(TypeNameCase nameCase)
		{
			switch (nameCase)
			{
				case TypeNameCase.Singular:
					return ResourceHelper.GetString("strPolyListSingular");
				case TypeNameCase.Plural:
					return ResourceHelper.GetString("strPolyListPlural");
				case TypeNameCase.Genitive:
					return ResourceHelper.GetString("strPolyListGenitive");
				default:
					return base.GetTypeName(nameCase);
			}
		}

		public override System.Collections.IList GetDataFromObject(bool deepCopyDataObjects)
		{
			System.Collections.IList list = base.GetDataFromObject(deepCopyDataObjects);

			// Only a BasePropertiesCollList is touched; any other list type is returned unchanged.
			BasePropertiesCollList bpl = list as BasePropertiesCollList;
			if (bpl != null)
			{
				Filled2DProperties fill2DProps = bpl.GetTypedObject(typeof(Filled2DProperties)) as Filled2DProperties;
				if (fill2DProps != null)
				{
					fill2DProps.Height = 0.0;
					fill2DProps.Width = 0.0;
				}
			}

			return list;
		}

		#endregion Class Methods


		#region IToggleOffsetProvider: Methods

		public bool AddToggleOffsets(Vector3List toggleOffsets, Modifications modification)
		{
			// The offsets run from each of the eight bounding-box corners to the centre: for a box
			// from (0,0,0) to (2,4,0) the centre is (1,2,0), so v1 gives (1,2,0) and v3 gives
			// (-1,-2,0).
			BBox3 b3 = m_Polys.GetBBox();
			Vector3 center = b3.GetCenter();

			Vector3 v1 = new Vector3(b3.min);
			Vector3 v2 = new Vector3(b3.min.x, b3.max.y, b3.min.z);
			Vector3 v3 = new Vector3(b3.max.x, b3.max.y, b3.min.z);
			Vector3 v4 = new Vector3(b3.max.x, b3.min.y, b3.min.z);
			Vector3 v5 = new Vector3(b3.min.x, b3.min.y, b3.max.z);
			Vector3 v6 = new Vector3(b3.min.x, b3.max.y, b3.max.z);
			Vector3 v7 = new Vector3(b3.max.x, b3.min.y, b3.max.z);
			Vector3 v8 = new Vector3(b3.max);
			
			toggleOffsets.Add(center - v1);
			toggleOffsets.Add(center - v2);
			toggleOffsets.Add(center - v3);
			toggleOffsets.Add(center - v4);
			toggleOffsets.Add(center - v5);
			toggleOffsets.Add(center - v6);
			toggleOffsets.Add(center - v7);
			toggleOffsets.Add(center - v8);

			// Always reports that offsets were added.
			return true;
		}

		public void TransformToggleOffset(Vector3 toggleOffset) {}

		#endregion


		#region IDataSerialization: GetObjectData Implementation

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			// Save all public data members and properties
			info.AddValue("Polys", m_Polys);
		}

		#endregion


		#region Methods

		public void RotateInViewPlane(Vector3 center, double angle) {}

		#endregion


		#region ICustomTaskProvider Members

		public virtual bool AddCustomTasks(CustomTaskList customTasks)
		{
			if (customTasks == null)
			{
				throw new BaseArgumentNullException("customTasks");
			}

			// The separate task is offered only while a 2D view manager is active; the return
			// value tells whether it was added.
			ViewMan vm = Application.ActiveViewMan;
			if (vm != null && vm is ViewMan2D)
			{
				string strItem = string.Format("{0} {1}...", this.GetTypeName(TypeNameCase.Singular), 
					ResourceHelper.GetString("strSeparateToBaseObjects"));
				customTasks.Add(new CustomTask(strItem, OnSeparateToBaseObjects, System.Windows.Forms.Shortcut.None));

				return true;
			}

			return false;
		}

		#endregion


		#region Properties

		public Poly3ExList Polys
		{
			// Callers get a read-only wrapper, so they cannot add or remove polygons.
			get { return Poly3ExList.ReadOnly(m_Polys); }
		}

		[AssignableProperty(typeof(ResourceHelper), "strProps2D", AssignablePropertyType.Shortcut)]
		public Filled2DProperties Props2D
		{
			get
			{
				return objectProps.GetTypedObject(typeof(Filled2DProperties)) as Filled2DProperties;
			}
		}

		#endregion

		#region Handler for tasks

		private void OnSeparateToBaseObjects(object sender, EventArgs e)
		{
			// Both the active 2D view manager and the 2D view map are required; the map is the
			// target when the group is view specific.
			ViewMan2D vm = Application.ActiveViewMan as ViewMan2D;
			ViewMap2D vmap = Application.ActiveViewMap as ViewMap2D;

			if (vm == null || vmap == null)
			{
				return;
			}

			Document doc = this.objectDocument;
			if (doc == null)
			{
				return;
			}

			string strUndoMessage = string.Format("{0} {1}", this.GetTypeName(TypeNameCase.Singular), ResourceHelper.GetString("strSeparateToBaseObjects"));
			// Everything inserted below is grouped under this one undo entry, which is closed
			// whether or not insertion succeeds.
			doc.DocUndoManager.OpenEntry(UndoRedo.UndoManager.UndoType.Inserted, strUndoMessage);

			BaseObjectCollList list = new BaseObjectCollList();
			foreach (Poly3Ex poly in m_Polys)
			{
				BaseObject newObj = null;
				try
				{
					// Each part gets its own clone of this group's property object; a part
					// that fails to build is logged and skipped.
					newObj = new BasePolyEx(this.objectDocument, this.objectViewSpecific, poly, this.Props2D, false, true);
				}
				catch (Exception ex)
				{
					Logging.Log(this, ex);
				}

				if (newObj != null)
				{
					list.Add(newObj);
				}
			}
			bool inserted = false;
			if (list.Count > 0)
			{
				try
				{
					if (this.IsViewSpecific)
					{
						// A view-specific group puts its parts into the active view map only;
						// otherwise the parts go onto this object's foil.
						doc.InsertExclusively(list, vmap, Document.UndoMode.CreateItem, true);
					}
					else
					{
						doc.Insert(list, this.objectFoil, Document.UndoMode.CreateItem, true);
					}
					// Set only after the insert call returns without throwing, so a failed insert
					// leaves the group in place.
					inserted = true;
				}
				catch (Exception ex)
				{
					Logging.Log(this, ex);
				}
			}

			doc.DocUndoManager.CloseEntry();

			// The group is removed after the undo entry is closed, and only if its parts were
			// inserted.
			if (inserted)
			{
				doc.Remove(this);
			}
		}

		#endregion
	}
	#endregion
}
