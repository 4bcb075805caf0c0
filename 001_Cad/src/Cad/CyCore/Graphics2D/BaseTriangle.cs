using Cad.CyCore.Collections;
using Cad.CyCore.Hatchures;
using Cad.CyCore.Resources;
using Cad.CyCore.Tools;
using Cad.CyCore.UndoRedo;
using Cad.CyCore.V2D;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using static Cad.CyMath.Util;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Cad.MiveTro.Graphics2D;

namespace Cad.CyCore.Graphics2D
{
	[Serializable]
	[ClassVersion(1)]
	public class BaseTriangle:BaseObject, ICustomTaskProvider, IGrapics2DElement, IToggleOffsetProvider, IReshapeable, ISnapable, ICustom2DRepProvider
	{
		/// <summary>
		/// The triangle this class represents.
		/// </summary>
		protected Triangle3 triangle;
		/// <summary>
		/// The type of the triangle.
		/// </summary>
		private readonly TriangleType triangleType;

		public BaseTriangle(Document doc, bool viewSpecific, Triangle3 triangle, Filled2DProperties properties, TriangleType triangleType) : base(doc)
		{
			this.triangleType = triangleType;
			ObjectVersion = 1;
			// The geometry is cloned so the caller's triangle and this object never share points.
			this.triangle = (Triangle3)triangle.Clone();

			// The object's transformation is placed at the triangle's centre, which later move and
			// rotate operations work from.
			transformation.Move(triangle.GetCenter());

			Filled2DProperties props = (Filled2DProperties)properties.Clone();
			// Width and Height are read from the triangle just set; OnAppliedData treats nonzero
			// stored values as the reference when checking for user changes.
			props.Width = Width;
			props.Height = Height;
			objectProps.Add(props);

			objectViewSpecific = viewSpecific;
		}

		public BaseTriangle(BaseTriangle source)
			: base(source)
		{
			triangle = (Triangle3)source.triangle.Clone();
			triangleType = source.triangleType;
		}

		/// <summary>
		/// Serialization constructor.  Used internally by .Net Framework.
		/// </summary>
		protected BaseTriangle(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			triangle = (Triangle3)info.GetValue("triangle", typeof(Triangle3));
			triangleType = (TriangleType)info.GetInt32("triangleType");
		}

		/// <summary>
		/// Checks for modifications made to an object and attaches update flags to the eventArgs.DirtyArgs parameter.
		/// </summary>
		/// <param name="eventArgs">The event arguments.</param>
		public override void UpdateModified(BaseObjectEventArgs eventArgs)
		{
		}

		/// <summary>
		/// Move the object by a translation vector.
		/// </summary>
		/// <remarks>Also moves all the children by the given translation vector.</remarks>
		/// <param name="translation">The movement translation.</param>
		/// <param name="createUndoEntry">A boolean determining if an entry should be created.</param>
		public override void Move(Vector3 translation, bool createUndoEntry)
		{
			// create undo stuff
			base.Move(translation, createUndoEntry);

			// The base call handles the transformation and undo; the triangle geometry is kept in
			// step with it separately.
			triangle.Translate(translation);
		}

		/// <summary>
		/// Rotate the object by an angle and a center and axis of rotation.
		/// </summary>
		/// <remarks>Also rotates all the children around the given center position.</remarks>
		/// <param name="center">The vector determining the center point for the rotation.</param>
		/// <param name="axis">The vector determining the axis for the rotation.</param>
		/// <param name="angle">The angle of the rotation.</param>
		/// <param name="createUndoEntry">A boolean determining if an undo entry should be created.</param>
		public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
		{
			// create undo stuff
			base.Rotate(center, axis, angle, createUndoEntry);
				
			triangle.Rotate(center, axis, angle);

			// Add the rotation into the fill props.
			Props2D.FillProps.Rotation -= angle;
		}

		/// <summary>
		/// Transform the object corresponding to the given four by four matrix.
		/// </summary>
		/// <remarks>Also transforms all the children with the given matrix.</remarks>
		/// <param name="matrix">The four by four transformation matrix.</param>
		/// <param name="createUndoEntry">A boolean determining if an undo entry should be created.</param>
		public override void Transform(Matrix4 matrix, bool createUndoEntry)
		{
			// create undo stuff
			base.Transform(matrix, createUndoEntry);

			// transform
			triangle.Transform(matrix);
		}

		/// <summary>
		/// Restore the component from new reshape data.
		/// </summary>
		/// <param name="reshapeData">A CySurfaceEventData object this means that the boundary was changed.</param>
		/// <param name="createUndoEntry">A boolean determining if an undo entry should be created.</param>
		public override void Reshape(BaseObjectEventDataReshaped reshapeData, bool createUndoEntry)
		{
			base.Reshape(reshapeData, createUndoEntry);

			if (reshapeData != null && reshapeData.newGeo != null) {

				Triangle3 triangle;

				Poly3 temp = reshapeData.newGeo as Poly3;
				// Reshape data may arrive as a polygon; only one with exactly three points is
				// turned into a triangle, and other shapes are ignored.
				if (temp != null && temp.PointCount == 3)
					triangle = new Triangle3(temp);
				else
					triangle = reshapeData.newGeo as Triangle3;

				if (triangle != null)
					this.triangle.CopyValuesFrom(triangle);

				return;
			}
		}

		public Triangle3 TransformPoint(Vector3 newPos, int index)
		{
			// Works on a copy; the stored triangle is unchanged and the caller decides whether to
			// apply the result.
			Triangle3 copy = new Triangle3(this.triangle);
			
			Vector3 v1 = null;
			// v1 is the moved corner and v2, v3 follow in cyclic order, so index 2 gives p3, p1,
			// p2; any index above 1 counts as 2.
			switch (index) {
				case 0: v1 = copy.p1; break;
				case 1: v1 = copy.p2; break;
				default: v1 = copy.p3; break;
			}

			Vector3 v2 = null;
			switch (index) {
				case 0: v2 = copy.p2; break;
				case 1: v2 = copy.p3; break;
				default: v2 = copy.p1; break;
			}

			Vector3 v3 = null;
			switch (index) {
				case 0: v3 = copy.p3; break;
				case 1: v3 = copy.p1; break;
				default: v3 = copy.p2; break;
			}

			Line3 baseLine = new Line3(v1, v2);
			// The new position is projected onto the line through the moved corner and the next
			// corner, so the corner can only slide along that edge.
			newPos = baseLine.PerpendicularPoint(newPos);
			copy.SetPoint(index, newPos);

			baseLine.p1 = newPos;

			// For an equilateral triangle the following edge is stretched by the difference so it
			// matches the new length of the moved edge.
			if (triangleType == TriangleType.EquiLateral) {
				// the edge to change length:
				Line3 newLine = new Line3(v2, v3);
				newLine.Extend(0, baseLine.Length - newLine.Length);
				copy.SetPoint(index == 0 ? 2 : (index == 1 ? 0 : 1), newLine.p2);
				baseLine.CreateCollinearPoint(baseLine.Length / 2);
			}

			return copy;
		}

		/// <summary>
		/// Checks if the object is mutable by a modification type.
		/// </summary>
		/// <param name="modification">This parameter checks for all of the modification types given.</param>
		/// <returns>Returns true only if the object is mutable by all of the flags set in the 'modification' parameter.</returns>
		public override bool IsMutableBy(Modifications modification)
		{
			return true;
		}

		/// <summary>
		/// Insert the 2D representations of 'this' into a raster plan.
		/// </summary>
		/// <param name="viewMan">The raster plan to add a representation to.</param>
		public override void Insert2DRep(ViewMan2D viewMan)
		{
			// A model-wide triangle appears only in top views; a view-specific one appears in
			// whatever 2D view holds it.
			if (!IsViewSpecific && !(viewMan is ViewManTopView)) {
				return;
			}
			Filled2DProperties props2D = Props2D;
			if (props2D == null) {
				return;
			}

			LineProperties lineProps = props2D.LineProps;
			HatchFillProperties fillProps = props2D.FillProps;
			// Custom draw settings may replace the line and fill properties before insertion.
			CreateCustomDrawProps(ref lineProps, ref fillProps);

			// Need to use insertion that does not clip to outline.
			ViewManSection viewManSection = viewMan as ViewManSection;
			if (viewManSection != null) {
				// Sections use the non-clipping insert so the triangle is not cut by the section
				// outline.
				viewManSection.InsertPoly3NoClip(this, triangle.CreatePolygon(), lineProps, fillProps,
					V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
				return;
			}
			viewMan.InsertPoly3(this, triangle.CreatePolygon(), lineProps, fillProps,
				V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
		}

		/// <summary>
		/// Insert the 3D representations of 'this' into a scene graph.
		/// </summary>
		/// <param name="viewMan">The scene graph controller to add 'this' to.</param>
		public override void Insert3DRep(ViewMan3D viewMan)
		{
		}

		public override Poly2 GetPoly2D(ViewMan2D viewMan)
		{
			// Without a view, or in a top view, world XY coordinates are used directly; sections
			// first convert into view coordinates.
			if (viewMan == null || viewMan is ViewManTopView) {
				return new Poly2(triangle.CreatePolygon(), AxisType.XY);
			} 
			if (viewMan is ViewManSection) {
				return new Poly2(viewMan.WCtoViewManC(triangle.CreatePolygon()), AxisType.XY);
			}

			return base.GetPoly2D(viewMan);
		}

		/// <summary>
		/// Mirrors an object about a given mirror plane.
		/// </summary>
		/// <param name="center">The mirror center.</param>
		/// <param name="axis">The mirror plane.</param>
		/// <param name="createUndoEntry">Whether to create a single entry for undo/redo.</param>
		/// <remarks>The children are mirrored so that they don't change position.</remarks>
		public override void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry)
		{
			base.Mirror(center, axis, createUndoEntry);
			new Matrix4().InitMirrored(center, axis);

			if (Props2D != null && Props2D.FillProps.Image != null) {
				Props2D.FillProps.Image.RotateFlip(RotateFlipType.RotateNoneFlipX);
			}
		}
				
		/// <summary>
		/// Clone a BaseTriangle instance.
		/// </summary>
		/// <returns>The resulting triangle.</returns>
		public override object Clone()
		{
			// Deep copy
			BaseTriangle clone = new BaseTriangle(this);
			// A clone gets a new identity; CloneUndo keeps the GUID so undo can match the stored
			// copy to the original.
			clone.objectGuid = System.Guid.NewGuid();
			return clone;
		}

		/// <summary>
		/// Clone a BaseTriangle instance for undo / redo purpose to save storage space.
		/// Returns a BaseTriangle where only minimal infos for undo / redo are copied.
		/// </summary>
		/// <returns>The resulting object, only containing infos necessary for undo / redo.</returns>
		public override object CloneUndo()
		{
			// Deep copy
			return new BaseTriangle(this);
		}

		public override string GetTypeName(TypeNameCase nameCase)
		{
			switch (nameCase) {
				case TypeNameCase.Singular: return Strings.strTriangle;
				case TypeNameCase.Plural: return Strings.strTrianglePlural;
				case TypeNameCase.Genitive: return Strings.strTriangleGenitive;
				default: return base.GetTypeName(nameCase);
			}
		}

		public override string DialogTitle
		{
			get 
			{
				if (triangleType == TriangleType.EquiLateral)
					return Strings.strTriangleEquilateral;
				return Strings.strTriangleIsoCeles;
			}
		}

		/// <summary>
		/// Gets or sets an optional list of values relevant to the object type.
		/// </summary>
		/// <remarks>This is used to transfer data for multi select dialogs.</remarks>
		public override IList GetDataFromObject(bool deepCopyDataObjects)
		{
			// Next make a default implementation.
			IList coll = base.GetDataFromObject(deepCopyDataObjects);
			BasePropertiesCollList propColl = coll as BasePropertiesCollList;
			if (propColl != null) {
				// The dialog fields are filled with the live size so multi-select dialogs show the
				// current geometry.
				Filled2DProperties graphics2DProps = propColl.GetTypedObject(typeof(Filled2DProperties)) as Filled2DProperties;
				if (graphics2DProps != null) {
					graphics2DProps.Width = Width;
					graphics2DProps.Height = Height;
				}
			}

			return coll;
		}

		protected override void OnAppliedData(AppliedDataEventArgs eventArgs)
		{
			base.OnAppliedData(eventArgs);

			Filled2DProperties props = Props2D;
			if (props != null) {
				double width = Width;
				double heigth = Height;

				// The triangle is rescaled only when a stored size is nonzero and differs from the
				// geometry; zero values mean properties that were never set.
				if ((!props.Width.NearZero() && !width.NearEqual(props.Width)) || (!props.Height.NearZero() && !heigth.NearEqual(props.Height))) {
					// User has changed the dimensions, so scale the triangle accordingly (but only if the properties are not 'new')
					if (!Props2D.Height.NearZero())
						triangle.SetHeight(Props2D.Height);
					// Only an isosceles triangle takes a separate width; an equilateral one is set
					// by its height alone.
					if (triangleType == TriangleType.IsoCeles && !Props2D.Width.NearZero()) {
						triangle.SetWidth(Props2D.Width);
					}
				}
			}
		}

		public virtual bool AddCustomTasks(CustomTaskList customTasks)
		{
			if (customTasks == null) {
				throw new BaseArgumentNullException("customTasks");
			}

			ViewMan viewMan = Application.ActiveViewMan;
			// These tasks are offered only in 2D views; false tells the caller nothing was added.
			if (viewMan != null && viewMan is ViewMan2D) {
				customTasks.Add(new CustomTask(ResourceHelper.GetString("mnuAdjustScaling"), ScaleTriangle, Shortcut.None));
				string commandText = string.Format("{0} {1}...", GetTypeName(TypeNameCase.Singular), ResourceHelper.GetString("strSeparateToLineSegments"));
				customTasks.Add(new CustomTask(commandText, SeparateToLineSegments, Shortcut.None));
				customTasks.Add(new CustomTask(ResourceHelper.GetString("mnuSaveSelectionAsProfile"), OnSavingPolyAsProfile, Shortcut.None));
				return true;
			} 
			return false;
		}

		/// <summary>
		/// Method is used in order to check if the object is modifiable by modification, figure out what kind of 
		/// modification should be performed on it.
		/// </summary>
		/// <param name="modification">The kind of modification this object is supposed to undergo.</param>
		/// <returns>True if the object is modifiable by this type of modification</returns>
		public virtual bool IsModifiableBy(ReshapeModifications modification)
		{
			// Resizing and adding, moving or deleting single points are refused so the shape stays
			// a three-point triangle.
			if (FlagSet.AnyFlagsSet(modification, ReshapeModifications.Resize | ReshapeModifications.PointTranslation
				| ReshapeModifications.PointInsertion | ReshapeModifications.PointDeletion)) {
				return false;
			}
			return true;
		}

		public bool AlwaysReshape3D
		{
			get { return false; }
		}

		/// <summary>
		/// Checks if the object is modifiable by means of numbers.
		/// </summary>
		public virtual bool AllowsNumericModifications { get { return true; } }

		/// <summary>
		/// Gets the geometric data the object represents.
		/// </summary>
		public virtual IGeo3D GeometricData { get { return triangle; } }

		/// <summary>
		/// Gets the plane the object must be reshaped on for restricted modifications.
		/// </summary>
		public virtual Plane ReshapePlane
		{
			get { return triangle.CreatePolygon().GetPolygonPlane(); }
		}


		/// <summary>
		/// Gets or sets wether the dialog can be resized.
		/// </summary>
		public virtual bool IsReshapeableNumeric { get { return true; } }

		/// <summary>
		/// Gets the allowed views of the reshaping.
		/// </summary>
		public virtual AllowedReshapeViews AllowedViews
		{
			get { return AllowedReshapeViews.View2D; }
			set { }
		}

		/// <summary>
		/// Determines whether to reshape objects at once.
		/// </summary>
		public bool ResizeAtOnce
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Adds the toggle offsets to a list given depending on the modification type.
		/// </summary>
		/// <param name="toggleOffsets">A list to add the toggle offsets to.</param>
		/// <param name="modification">The type of modification.  Allows to add different toggle offsets depending on the modification.</param>
		/// <returns>false when a specific modification does not allow ducking, otherwise true.</returns>
		public bool AddToggleOffsets(Vector3List toggleOffsets, Modifications modification)
		{
			Vector3 center = triangle.GetCenter();

			// Offsets point from each corner to the centre, one per corner.
			toggleOffsets.Add(center - triangle.p1);
			toggleOffsets.Add(center - triangle.p2);
			toggleOffsets.Add(center - triangle.p3);
			return true;
		}

		/// <summary>
		/// Transforms the toggle offsets added in AddToggleOffsets in order to use it in e.g. ducking.
		/// </summary>
		/// <param name="toggleOffset">The vector to transform.</param>
		public void TransformToggleOffset(Vector3 toggleOffset)
		{
		}
		#region ISerializable members

		/// <summary>
		/// Called when instance is to be serialized.  Used internally by .Net Framework.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The streaming context</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// serialize the base types
			base.GetObjectData(info, context);
			
			// write in order of serialization
			info.AddValue("triangle", triangle);
			info.AddValue("triangleType", (int)triangleType);
		}

		#endregion
		
		public void RotateInViewPlane(Vector3 center, double angle)
		{
		}

		#region Properties

		/// <summary>
		/// The line and fill properties used for rendering the geometry.
		/// </summary>
		[AssignableProperty(typeof(ResourceHelper), "strProps2D", AssignablePropertyType.Objects)]
		public Filled2DProperties Props2D
		{
			get { return objectProps.GetTypedObject(typeof(Filled2DProperties)) as Filled2DProperties; }
		}

		/// <summary>
		/// Gets the triangle this class represents.
		/// </summary>
		public Triangle3 Triangle
		{
			get { return triangle; }
		}

		/// <summary>
		/// Gets the width of the triangle.
		/// </summary>
		public double Width
		{
			get 
			{
				// Width is the length of the p1 to p2 edge.
				Line3 l = new Line3(triangle.p1, triangle.p2);
				return l.Length;
			}
		}

		/// <summary>
		/// Gets the height of the triangle.
		/// </summary>
		public double Height
		{
			get { return triangle.Height; }
		}

		/// <summary>
		/// Gets the angle of the angled triangle.
		/// </summary>
		public double Angle
		{
			get 
			{
				Poly3 poly = triangle.CreatePolygon();
				return poly.FlatAngle;
			}
		}

		#endregion Properties		

		#region Methods and Event Handlers

		/// <summary>
		/// Calls the tool to change the scale factor of 'this'.
		/// </summary>
		/// <param name="obj">The event sender.</param>
		/// <param name="evArgs">The event argument.</param>
		private void ScaleTriangle(object obj, EventArgs evArgs)
		{
			ToolScaleGraphics2D tool = new ToolScaleGraphics2D(this, ResourceHelper.GetString("mnuAdjustScaling"));
			objectDocument.ToolStack.Push(tool, true);
		}

		/// <summary>
		/// Separates 'this' into line segments represented by BaseLine objects and adds them to the current view.
		/// </summary>
		/// <param name="obj">The event sender.</param>
		/// <param name="evArgs">The event argument.</param>
		private void SeparateToLineSegments(object obj, EventArgs evArgs)
		{
			ViewMan2D viewMan = Application.ActiveViewMan as ViewMan2D;
			IViewMap view = Application.ActiveViewMap;
			if (viewMan == null || view == null) {
				return;
			}
			Document doc = objectDocument;
			if (doc == null) {
				return;
			}
			// Don't use internal undo/redo entries, because this probably includes the 
			// delete command.
			string commandText = string.Format("{0} {1}", GetTypeName(TypeNameCase.Singular), ResourceHelper.GetString("strSeparateToLineSegments"));
			// All new lines share one undo entry, which is closed before the triangle is removed.
			doc.DocUndoManager.OpenEntry(UndoManager.UndoType.Inserted, commandText);
			bool isViewManSec = viewMan is ViewManSection;

			Line3List edgeLines = new Line3List();
			edgeLines.Add(new Line3(triangle.p1, triangle.p2));
			edgeLines.Add(new Line3(triangle.p2, triangle.p3));
			edgeLines.Add(new Line3(triangle.p3, triangle.p1));

			BaseObjectCollList newLines = new BaseObjectCollList(edgeLines.Count);
			foreach (Line3 line in edgeLines) {
				try {
					// Zero-length edges are skipped, so a collapsed triangle produces fewer than
					// three lines.
					if (line.p1.NearEqual(line.p2)) {
						continue;
					}
					BaseLine l = new BaseLine(viewMan.ViewManDoc, isViewManSec, line.p1, line.p2, 
											new Line2DProperties(typeof(BaseLine), 0, Props2D.LineProps),
											false);
					// Each line's transformation is placed at its own midpoint, the same
					// convention the constructor uses with the triangle centre.
					l.Transformation.MoveTo(line.p1.MidPoint(line.p2));
					l.IsViewSpecific = IsViewSpecific;
					newLines.Add(l);
				} catch (Exception ex) {
					Logging.Log(this, ex);
				}
			}
			if (newLines.Count > 0) {
				try {
					// View-specific lines go into the active view only; otherwise they go onto the
					// triangle's foil.
					if (IsViewSpecific) {
						doc.InsertExclusively(newLines, view, Document.UndoMode.CreateItem, true);
					} else {
						doc.Insert(newLines, objectFoil, Document.UndoMode.CreateItem, true);
					}
				} catch (Exception ex) {
					Logging.Log(this, ex);
					doc.DocUndoManager.CloseEntry();
					return;
				}
			}
			doc.DocUndoManager.CloseEntry();

			// The triangle is removed even when no lines were created.
			doc.Remove(this);
		}

		/// <summary>
		/// Saves a profile depending on 'this'.
		/// </summary>
		/// <param name="obj">The event sender.</param>
		/// <param name="evArgs">The event argument.</param>
		private void OnSavingPolyAsProfile(object obj, EventArgs evArgs)
		{
			ViewMan2D viewMan = Application.ActiveViewMan as ViewMan2D;
			if (viewMan == null) {
				return;
			}
			viewMan.SavePolygonAsProfile(this, triangle.CreatePolygon());
		}

		#endregion Methods and Event Handlers


		#region ISnapable Members

		public bool CheckValid(ISnapable otherSnabObject)
		{
			// Valid for any snapable object.
			return true;
		}

		public SnapOptions SnapOptions
		{
			get { return SnapOptions.Snapable; }
		}

		/// <summary>
		/// Points and directions that the cursor must be restricted to while snapped to this object.
		/// </summary>
		public Vector3List RestrictedDirs
		{
			get { return null; }
		}

		/// <summary>
		/// Returns a simplified IGeo3D representation used for the geometric determination.
		/// </summary>
		/// <returns>A Geo3D object.</returns>
		public IGeo3D GetSnapGeo(ViewMan viewMan = null)
		{
			var viewManC = viewMan as ViewMan2D;
			if (viewManC == null) {
				return null;
			}

			// Need to use outer bbox poly at this point.
			return new Poly3(new Poly2(GetPoly2D(viewManC)).GetBBox().CreatePolygon());
		}

		public List<Type> IncludeSnapTypes
		{
			get { return null; }
		}

		#endregion

		#region IGrapics2DElement Members

		public override List<HatchFillProperties> OrigFillProps
		{
			// Props2D is read without a null check, so these members expect the filled properties
			// added by the constructor.
			get { return new List<HatchFillProperties>(new[] { Props2D.FillProps }); }
		}

		public override LineProperties OrigLineProps
		{
			get { return Props2D.LineProps; }
		}

		public override bool AllowDrawCustom
		{
			get { return true; }
		}

		#endregion
	}
}
