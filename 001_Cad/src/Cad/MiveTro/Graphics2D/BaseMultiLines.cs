using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyGUI.Base;
using Cad.MiveTro.Collections;
using Cad.MiveTro.V2D;
using Cad.CyCore;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.Resources;
using Cad.CyCore.Collections;
using Cad.CyCore.V2D;

namespace Cad.MiveTro.Graphics2D
{
	/// <summary>
	/// Defines a group of freely placed, independent lines
	/// </summary>
	[Serializable]
	[ClassVersion(1)]
	public class BaseMultiLines : BaseObject, IGrapics2DElement, IToggleOffsetProvider, ICustomTaskProvider, ICustom2DRepProvider
	{
		#region private members
		/// <summary>
		/// Defines the lines.
		/// </summary>
		private readonly Line3List lines;
		#endregion

		#region construction/deletion
		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="doc">Document the entity can be inserted into.</param>
		/// <param name="viewSpecific">Defines whether the line set is plan specific or not.</param>
		/// <param name="lines">List of lines.</param>
		/// <param name="properties">Line properties.</param>
		/// <param name="cloneProps"><c>True</c> to use a copy of the passed property object, otherwise <c>false</c>.</param>
		public BaseMultiLines(Document doc, bool viewSpecific, Line3List lines, Line2DProperties properties, bool cloneProps)
			: base(doc)
		{
			// Marks the stored layout as version 1, for matching when the saved data is read back.
			ObjectVersion = 1;

			// check parameters
			if(lines == null)
				throw new BaseArgumentNullException("lines");
			// An empty list is refused because the bounding box and the centre need at least one
			// line.
			if(lines.Count <= 0)
				throw new BaseInvalidOperationException("list contains no lines");
			if(properties == null)
				throw new BaseArgumentNullException("properties");

			// The list is taken by reference, so the caller's Line3List is moved or transformed
			// together with this object.
			this.lines = lines;

			// move transformation matrix to center of the lines
			transformation.Move(lines.GetBBox().GetCenter());

			Line2DProperties lineProps = cloneProps ? (Line2DProperties)properties.Clone() : properties;
			// A group has no single length, so it is always stored as 0, and the length editing in
			// BaseLine treats 0 as "no value".
			lineProps.Length = 0.0;
			objectProps.Add(lineProps);

			objectViewSpecific = viewSpecific;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="source">Source object to copy.</param>
		public BaseMultiLines(BaseMultiLines source)
			: base(source)
		{
			// The lines are copied, so transforming a clone or an undo copy never moves the
			// source's lines.
			lines = source.lines.Copy();
		}

		/// <summary>
		/// Serialization constructor.
		/// </summary>
		/// <param name="info">Serialization info.</param>
		/// <param name="context">Streaming context.</param>
		protected BaseMultiLines(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The key must match "Lines" in GetObjectData.
			lines = (Line3List)info.GetValue("Lines", typeof(Line3List));
		}
		#endregion

		#region public methods
		/// <summary>
		/// Checks whether or not an object can accept a certain modification.
		/// </summary>
		/// <param name="modification">Modification flags.</param>
		/// <returns><c>True</c> if the modification is supported, otherwise <c>false</c>.</returns>
		public override bool IsMutableBy(Modifications modification)
		{
			// Only moves within the plan are allowed; any rotation about an axis is refused.
			if(FlagSet.AnyFlagsSet(modification, Modifications.RotateX | Modifications.RotateY | Modifications.RotateZ))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Updates the object representations of this BaseObject in 2D and 3D after the
		/// document has been modified.
		/// </summary>
		/// <param name="eventArgs">Event arguments.</param>
		public override void UpdateModified(BaseObjectEventArgs eventArgs)
		{
			// Lines do not need to be updated on modifications, because they are drawn 1:1
		}

		/// <summary>
		/// Moves an entity by a certain translation vector.
		/// </summary>
		/// <param name="translation">Translation vector.</param>
		/// <param name="createUndoEntry">Indicates whether or not an undo entry should be created.</param>
		public override void Move(Vector3 translation, bool createUndoEntry)
		{
			// The base call comes first so that undo captures the lines before they move.
			base.Move(translation, createUndoEntry);

			foreach(Line3 line in lines)
			{
				line.Translate(translation);
			}
		}

		/// <summary>
		/// Rotates an entity by a certain angle around a certain axis and center point.
		/// </summary>
		/// <param name="center">Center point.</param>
		/// <param name="axis">Rotation axis.</param>
		/// <param name="angle">Rotation angle in radian.</param>
		/// <param name="createUndoEntry">Indicates whether or not an undo entry should be created.</param>
		public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
		{
			base.Rotate(center, axis, angle, createUndoEntry);

			foreach(Line3 line in lines)
			{
				line.Rotate(center, axis, angle);
			}
		}

		/// <summary>
		/// Transforms an entity by a given transformation matrix.
		/// </summary>
		/// <param name="matrix">Transformation matrix.</param>
		/// <param name="createUndoEntry">Indicates whether or not an undo entry should be created.</param>
		public override void Transform(Matrix4 matrix, bool createUndoEntry)
		{
			base.Transform(matrix, createUndoEntry);

			foreach(Line3 line in lines)
			{
				line.Transform(matrix);
			}
		}

		/// <summary>
		/// Inserts the 2d representations of the entity into a given view.
		/// </summary>
		/// <param name="viewMan">The view to insert the representations into.</param>
		public override void Insert2DRep(ViewMan2D viewMan)
		{
			// only insert 2d rep into plan views or custom object specific sections
			if (!IsViewSpecific && !(viewMan is ViewManTopView)) return;

			// When custom drawing is used, a copy is made below, so the stored properties are
			// never recoloured.
			LineProperties lineProps = this.LineProps.LineProps;

			if (this.DrawCustom)
			{
				lineProps = new LineProperties(lineProps);
				lineProps.LineColor = this.CustomDrawColor;
			}

			Line2List lines2D = new Line2List();
			foreach (Line3 line in this.lines)
			{
				// The lines are converted to view coordinates here, so other 2D views get their
				// own projection.
				lines2D.Add(new Line2(viewMan.WCtoViewManC(line)));
			}
			V2DMultiLines v2DLines = new V2DMultiLines(lines2D, lineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
			viewMan.InsertV2DObject(this, v2DLines);
		}

		/// <summary>
		/// Inserts the 3d representation of the entity into a given view.
		/// </summary>
		/// <param name="viewMan">The view to insert the representation into.</param>
		public override void Insert3DRep(ViewMan3D viewMan)
		{
			// no 3d representation for line objects
		}

		/// <summary>
		/// Returns a 2D poly of the geometric bounding box.
		/// </summary>
		/// <param name="viewMan">Viewman which is asking for the bounding box.</param>
		/// <returns>Bounding box as Poly2.</returns>
		public override Poly2 GetPoly2D(ViewMan2D viewMan)
		{
			if(viewMan == null || viewMan is ViewManTopView)
			{
				Line2List lines2D = new Line2List(lines.Count);

				foreach(Line3 line in lines)
				{
					lines2D.Add(new Line2(line));
				}
				Poly2 convexHull;
				try
				{
					// The hull of all line end points gives a tight outline; if it cannot be
					// formed, for example when the points are collinear, the code falls back to
					// the box.
					convexHull = Poly2.ConvexHull(lines2D);
				}
				catch(Exception e)
				{
					Logging.Log(this, "GetPoly2D", e.ToString(), LoggingType.Error);
					// fallback: return bounding box
					convexHull = new Poly2(lines2D.GetBBox());
				}
				return convexHull;
			}
			return base.GetPoly2D(viewMan);
		}
		#endregion

		#region operators
		/// <summary>
		/// Clones an entity.
		/// </summary>
		/// <returns>The cloned entity.</returns>
		public override object Clone()
		{
			// creates a copy with a new unique id
			return new BaseMultiLines(this) { objectGuid = Guid.NewGuid() };
		}

		/// <summary>
		/// Clones an entity for use in undo/redo operations.
		/// The passed id will be assigned to the entity.
		/// </summary>
		/// <returns>The cloned entity.</returns>
		public override object CloneUndo()
		{
			// creates a copy with the same guid
			return new BaseMultiLines(this);
		}
		#endregion

		#region public properties
		/// <summary>
		/// Returns the type names for the entity.
		/// </summary>
		/// <param name="nameCase">Name case.</param>
		/// <returns>Type name.</returns>
		public override string GetTypeName(TypeNameCase nameCase)
		{
			switch(nameCase)
			{
				case TypeNameCase.Singular:
					return ResourceHelper.GetString("strMultiLinesSingular");
				case TypeNameCase.Plural:
					return ResourceHelper.GetString("strMultiLinesPlural");
				case TypeNameCase.Genitive:
					return ResourceHelper.GetString("strMultiLinesGenitive");
				default:
					return base.GetTypeName(nameCase);
			}
		}

		/// <summary>
		/// Reads all property data from the object and returns a copy of the data collection.
		/// </summary>
		/// <param name="deepCopyDataObjects">
		/// <c>True</c> to obtain a deep copy of the property objects.
		/// Deep copies should not be altered and passed to <see cref="BaseObject.AssignData"/> again.
		/// If <c>False</c>, references to the property objects of the <see cref="BaseObject"/>
		/// itself are returned which can be easily assigned to the <see cref="BaseObject"/> and stored in undo stacks.
		/// </param>
		/// <returns>A list of objects which contains the data of all property objects.</returns>
		public override System.Collections.IList GetDataFromObject(bool deepCopyDataObjects)
		{
			System.Collections.IList list = base.GetDataFromObject(deepCopyDataObjects);

			BasePropertiesCollList propList = list as BasePropertiesCollList;
			if (propList != null)
			{
				// set the length property
				Line2DProperties line2DProps = propList.GetTypedObject(typeof(Line2DProperties)) as Line2DProperties;
				if (line2DProps != null)
				{
					// The length is forced to 0 each time data is read out, so an edited length
					// never takes effect for a group.
					line2DProps.Length = 0.0;
				}
			}

			return list;
		}
		#endregion

		#region IToggleOffsetProvider Members
		/// <summary>
		/// Adds toggle offset points, that allow the user to shift the object
		/// at a given set of offsets.
		/// </summary>
		/// <param name="toggleOffsets">Point collection to add the offsets to.</param>
		/// <param name="modification">Modifications flags.</param>
		public bool AddToggleOffsets(Vector3List toggleOffsets, Modifications modification)
		{
			// box points for 8 corners
			BBox3 bbox = lines.GetBBox();
			// Each offset carries one of the eight corners of the bounding box onto its centre.
			Vector3 center = bbox.GetCenter();
			Vector3 min = new Vector3(bbox.min);
			Vector3 minMaxMin = new Vector3(bbox.min.x, bbox.max.y, bbox.min.z);
			Vector3 max = new Vector3(bbox.max);
			Vector3 maxMaxMin = new Vector3(bbox.max.x, bbox.max.y, bbox.min.z);
			Vector3 maxMinMin = new Vector3(bbox.max.x, bbox.min.y, bbox.min.z);
			Vector3 minMinMax = new Vector3(bbox.min.x, bbox.min.y, bbox.max.z);
			Vector3 minMaxMax = new Vector3(bbox.min.x, bbox.max.y, bbox.max.z);
			Vector3 maxMinMax = new Vector3(bbox.max.x, bbox.min.y, bbox.max.z);

			toggleOffsets.Add(center - min);
			toggleOffsets.Add(center - minMaxMin);
			toggleOffsets.Add(center - maxMaxMin);
			toggleOffsets.Add(center - maxMinMin);
			toggleOffsets.Add(center - minMinMax);
			toggleOffsets.Add(center - minMaxMax);
			toggleOffsets.Add(center - maxMinMax);
			toggleOffsets.Add(center - max);
			return true;
		}

		/// <summary>
		/// Transforms a given toggle offset by the transformation of entity.
		/// </summary>
		/// <param name="toggleOffset">Toggle offset to transform.</param>
		public void TransformToggleOffset(Vector3 toggleOffset)
		{
			// lines are not transformable personally, dont need a transformation method
		}
		#endregion

		#region ISerializable Members
		/// <summary>
		/// Raises a serialization call.
		/// </summary>
		/// <param name="info">The serialization info object.</param>
		/// <param name="context">The specified serialization context.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			info.AddValue("Lines", lines);
		}
		#endregion

		#region IDXFLoadable Members
		/// <summary>
		/// Rotates an entity by a certain angle around a central point in the current view plane.
		/// </summary>
		/// <param name="center">Central point.</param>
		/// <param name="angle">Rotation angle in radian.</param>
		public void RotateInViewPlane(Vector3 center, double angle)
		{
		}
		#endregion

		#region ICustomTaskProvider Members

		/// <summary>
		/// Provides some additional tasks that should be included in the draw objects
		/// list contextmenu.
		/// </summary>
		/// <param name="customTasks">Collection to add menu items to.</param>
		public virtual bool AddCustomTasks(CustomTaskList customTasks)
		{
			if(customTasks == null)
			{
				throw new BaseArgumentNullException("customTasks");
			}
			ViewMan vm = Application.ActiveViewMan;
			// The split task is only offered while a 2D view is active, since the split needs its
			// view map.
			if (vm != null && vm is ViewMan2D)
			{
				string measureText = this.GetTypeName(TypeNameCase.Singular) + " " + ResourceHelper.GetString("strSeparateToBaseObjects");
				customTasks.Add(new CustomTask(measureText + "...", new EventHandler(separate_Click), System.Windows.Forms.Shortcut.None));
				return true;
			}
			return false;
		}
		#endregion

		#region public properties
		/// <summary>
		/// Returns readonly access to the lines.
		/// </summary>
		public Line3List Lines { get { return Line3List.ReadOnly(lines); } }

		/// <summary>
		/// Returns the line properties for the single line.
		/// </summary>
		[AssignableProperty(typeof(ResourceHelper), "strLineProperties")]
		public Line2DProperties LineProps
		{
			get { return objectProps.GetTypedObject(typeof(Line2DProperties)) as Line2DProperties; }
		}
		#endregion

		#region private methods
		private void separate_Click(object sender, EventArgs e)
		{
			ViewMan2D viewMan2D = Application.ActiveViewMan as ViewMan2D;
			ViewMap2D viewMap = Application.ActiveViewMap as ViewMap2D;
			if(viewMan2D == null || viewMap == null)
			{
				return;
			}
			// A group that is no longer in a document cannot be split, so the method stops here.
			Document doc = objectDocument;
			if(doc == null)
			{
				return;
			}
			string text = this.GetTypeName(TypeNameCase.Singular) + " " + ResourceHelper.GetString("strSeparateToBaseObjects");
			// Creating the lines and removing the group belong to one undo entry, so a single undo
			// restores the group.
			doc.DocUndoManager.OpenEntry(CyCore.UndoRedo.UndoManager.UndoType.Inserted, text);
			BaseObjectCollList objColl = new BaseObjectCollList();
			foreach(Line3 line in lines)
			{
				BaseObject obj = null;
				try
				{
					// no clone necessary because the object properties are cloned in the constructor
					obj = new BaseLine(objectDocument, objectViewSpecific, line.p1, line.p2, this.LineProps, true);
				}
				catch(Exception ex)
				{
					// A line that fails to build is skipped and logged, and the remaining lines
					// are still created.
					Logging.Log(this, ex);
				}
				if(obj != null)
				{
					objColl.Add(obj);
				}
			}
			if(objColl.Count > 0)
			{
				try
				{
					if(this.IsViewSpecific)
					{
						// A plan-specific group goes only into the current map; otherwise the new
						// lines go onto this object's foil.
						doc.InsertExclusively(objColl, viewMap, Document.UndoMode.CreateItem,true);
					}
					else
					{
						doc.Insert(objColl, this.objectFoil, Document.UndoMode.CreateItem, true);
					}
				}
				catch(Exception ex1)
				{
					Logging.Log(this, ex1);
				}
			}
			// The entry is closed even when the insert failed, so the undo manager never stays
			// open.
			doc.DocUndoManager.CloseEntry();

			// The group is removed even if no lines were made.
			doc.Remove(this);
		}
		#endregion

		/// <summary>
		/// Gets the <see cref="LineProperties"/> of this object.
		/// </summary>
		public override LineProperties OrigLineProps
        {
			get { return this.LineProps.LineProps; }
        }

		/// <summary>
		/// Gets whether this object is flagged with <see cref="Document.RearDrawMode"/> or not.
		/// </summary>
		public override bool AllowDrawCustom
        {
			get { return true; }
        }
	}
}
