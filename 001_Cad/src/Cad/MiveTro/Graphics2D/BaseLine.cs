using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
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
using Cad.CyCore.Collections;
using Application = Cad.CyCore.Application;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.Resources;
using Cad.CyCore.V2D;

namespace Cad.MiveTro.Graphics2D
{
	/// <summary>
	/// Defines generic base attributes and methods for all 2d lines.
	/// </summary>
	[Serializable]
	[ClassVersion(1)]
	public class BaseLine : BaseObject, IGrapics2DElement, IToggleOffsetProvider, IReshapeable, ISnapable, IDXFLoadable, ICustom2DRepProvider
	{
		#region private members
		/// <summary>
		/// Start point.
		/// </summary>
		protected Vector3 startPoint;

		/// <summary>
		/// End point.
		/// </summary>
		protected Vector3 endPoint;
		#endregion

		#region construction/deletion
		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="doc">Document the entity can be inserted into.</param>
		/// <param name="viewSpecific">Defines whether the entity is plan specific or not.</param>
		/// <param name="p1">First point.</param>
		/// <param name="p2">Second point.</param>
		/// <param name="properties">Line properties.</param>
		/// <param name="cloneProps"><c>True</c> to use a copy of the passed property object, otherwise <c>false</c>.</param>
		public BaseLine(Document doc, bool viewSpecific, Vector3 p1, Vector3 p2, Line2DProperties properties, bool cloneProps)
			: base(doc)
		{
			// Marks the stored layout as version 1, so a later format change can tell these
			// objects apart when they are read back.
			ObjectVersion = 1;

            // The passed vectors are kept as given and not copied, so the caller and this line
            // share them and a later Translate or Rotate here also changes the caller's points.
            startPoint = p1;
            endPoint = p2;
            // The transformation must be centred before the length is read below, and it is
            // rebuilt only from the two end points, so it always sits at their midpoint.
            UpdateTransformation();

            // Without cloning, the property object is shared with the caller, and writing Length
            // below also changes the caller's instance.
            Line2DProperties lineProps = cloneProps ? (Line2DProperties)properties.Clone() : properties;
			// Length is written into the properties so the property dialog shows the current
			// distance between the points; OnAppliedData later compares against this value.
			lineProps.Length = this.Length;
			objectProps.Add(lineProps);

			objectViewSpecific = viewSpecific;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="source">Source object to copy.</param>
		public BaseLine(BaseLine source) : base(source)
		{
			// The points are cloned so that moving the copy never moves the source; the
			// transformation and properties come from the base copy.
			startPoint = (Vector3)source.startPoint.Clone();
			endPoint = (Vector3)source.endPoint.Clone();
		}

		/// <summary>
		/// Serialization constructor.
		/// </summary>
		/// <param name="info">Serialization info.</param>
		/// <param name="context">Streaming context.</param>
		protected BaseLine(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// The keys must match the names written in GetObjectData, or reading a saved file
			// fails.
			startPoint = (Vector3)info.GetValue("StartPoint", typeof(Vector3));
			endPoint = (Vector3)info.GetValue("EndPoint", typeof(Vector3));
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
			// Rotation about an axis would take the line out of the plan plane, so any axis
			// rotation is refused even when combined with other flags.
			if (FlagSet.AnyFlagsSet(modification, Modifications.RotateX | Modifications.RotateY | Modifications.RotateZ))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Checks whether this object is flagged as object for an ReforceRedraw.
		/// </summary>
		public bool ReforceRedraw
        {
			// The 0.9 limit is taken from the code as it stands; only a line that has a symbol and
			// whose symbol y dimension is above it asks for a full redraw.
			get => this.LineProps.Symbol != null && this.LineProps.SymbolDimensions.y > 0.9;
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
		/// Does work after object update is finished.
		/// </summary>
		/// <param name="initializeResult">Initialisation result.</param>
		public override void FinalizeUpdate(bool initializeResult)
		{
			base.FinalizeUpdate(initializeResult);
			if (this.ReforceRedraw)
			{
				// Both the active view and its map may be missing, for example while no plan is
				// open, so the redraw is skipped in that case.
				Application.ActiveView?.ViewMap?.UpdateView(ViewUpdateReason.RedrawAllObjects, null);
			}
		}

		/// <summary>
		/// Moves an entity by a certain translation vector.
		/// </summary>
		/// <param name="translation">Translation vector.</param>
		/// <param name="createUndoEntry">Indicates whether or not an undo entry should be created.</param>
		public override void Move(Vector3 translation, bool createUndoEntry)
		{
			// The base class is called first so the undo entry, if one is asked for, records the
			// state before the points change.
			base.Move(translation, createUndoEntry);

			// The points change in place, so any caller still holding a reference to them sees the
			// move.
			startPoint.Translate(translation);
			endPoint.Translate(translation);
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
			// As in Move, the base call comes first so undo holds the points from before the
			// rotation.
			base.Rotate(center, axis, angle, createUndoEntry);

			startPoint.Rotate(center, axis, angle);
			endPoint.Rotate(center, axis, angle);
		}

		/// <summary>
		/// Transforms an entity by a given transformation matrix.
		/// </summary>
		/// <param name="matrix">Transformation matrix.</param>
		/// <param name="createUndoEntry">Indicates whether or not an undo entry should be created.</param>
		public override void Transform(Matrix4 matrix, bool createUndoEntry)
		{
			// Undo needs the state from before the change, so the base call must come before the
			// points are transformed.
			base.Transform(matrix, createUndoEntry);
			startPoint.Transform(matrix);
			endPoint.Transform(matrix);
		}

		/// <summary>
		/// Reshapes this BaseObject according to a passed reshape data object.
		/// </summary>
		/// <param name="reshapeData">The reshape data for this BaseObject.</param>
		/// <param name="createUndoEntry">Create a buffer entry in the undo stack if undo is enabled.</param>
		public override void Reshape(BaseObjectEventDataReshaped reshapeData, bool createUndoEntry)
		{
			// The base call runs whether or not usable data arrives, so undo bookkeeping happens
			// even when the geometry is not a Line3.
			base.Reshape(reshapeData, createUndoEntry);

			if (reshapeData != null && reshapeData.newGeo != null)
			{
				Line3 line3 = reshapeData.newGeo as Line3;
				if (line3 != null)
				{
					// The values are copied into the existing vectors instead of replacing them,
					// so references held by StartPoint callers stay valid.
					startPoint.CopyValuesFrom(line3.p1);
					endPoint.CopyValuesFrom(line3.p2);
					// The transformation has to follow the new midpoint before the views read it.
					UpdateTransformation();
					// The views are switched off while the representation is removed and inserted
					// again, so they do not redraw a half-updated line, and then switched back on.
					this.Document.DisableAllViewMans(ViewMan.DefaultViewManUpdateFlags);
					this.Document.ViewManRemove(this, true);
					this.Document.ViewManInsert(this, true);
					this.Document.EnableAllViewMans(true);
				}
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

			// A section view takes the no-clip insert so a line lying in its cut plane is not
			// clipped away.
			ViewManSection viewManSection = viewMan as ViewManSection;

			LineProperties lineProps;
			// Custom drawing uses a copy of the line properties, so changing the colour never
			// alters the stored properties.
			if (this.DrawCustom)
			{
				lineProps = new LineProperties(this.LineProps.LineProps);
				lineProps.LineColor = this.CustomDrawColor;
			}
			else
			{
				lineProps = this.LineProps.LineProps;
			}

			if (viewManSection != null)
			{
				viewManSection.InsertLineSegmentNoClip(this, this.startPoint, this.endPoint, lineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
			}
			else
			{
				viewMan.InsertLineSegment(this, this.startPoint, this.endPoint, lineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
			}
			// Arrows are added after the segment and use the same, possibly recoloured,
			// properties.
			Insert2DArrow(viewMan, lineProps);
		}

		/// <summary>
		/// Calculates an enhanced 2D input polyline for a given viewman.
		/// </summary>
		/// <param name="viewMan">The view to draw in.</param>
		/// <param name="lineProps">The line properties.</param>
		private void Insert2DArrow(ViewMan2D viewMan, LineProperties lineProps)
		{
			// Open and closed arrows are built differently: an open arrow is a V with its tip at
			// the line end, while a closed arrow is a triangle whose base sits at the end point.
			Line2DProperties prop = this.LineProps;
			if (prop.ArrowType == LineArrowType.None)
			{
				return;
			}
			ViewManSection viewManSection = viewMan as ViewManSection;
			if (viewManSection != null)
			{
				// calculating direction orientated box around arrow
				Line3 directionLine = new Line3(startPoint, endPoint);
				// An open arrow extends the start by ArrowHeight and a closed one leaves it as is;
				// the end is always pulled back by ArrowHeight. For a 10 long line with
				// ArrowHeight 1, the open case gives 1 beyond the start and ends at 9.
				directionLine.Extend(prop.ClosedArrow ? 0.0 : prop.ArrowHeight, -prop.ArrowHeight);

				Line3 arrowSide2Line = new Line3(directionLine);
				// In a section the arrow's half widths are offset along z, which is treated as the
				// section's in-plane perpendicular direction.
				arrowSide2Line.p1.z += 0.5 * prop.ArrowWidth;
				arrowSide2Line.p2.z += 0.5 * prop.ArrowWidth;
				Line3 arrowSide1Line = new Line3(directionLine);
				arrowSide1Line.p1.z -= 0.5 * prop.ArrowWidth;
				arrowSide1Line.p2.z -= 0.5 * prop.ArrowWidth;

				Vector3 arrowSide1Point = null;
				Vector3 arrowSide2Point = null;
				// decide if start arrow should be drawn
				if (prop.ArrowType == LineArrowType.AtStart || prop.ArrowType == LineArrowType.Both)
				{
					// decide if closed arrow is drawn
					arrowSide1Point = arrowSide1Line.PerpendicularPoint(directionLine.p1);
					// create points of arrow side 2
					arrowSide2Point = arrowSide2Line.PerpendicularPoint(directionLine.p1);

					Poly3 poly3Start = new Poly3();
					poly3Start.Points.Add(arrowSide1Point);
					if (prop.ClosedArrow)
					{
						Line3 line3Closed = new Line3(this.startPoint, this.endPoint);
						// The inner test always takes the closed branch here, because this code
						// only runs when ClosedArrow is true.
						poly3Start.Points.Add(prop.ClosedArrow ? line3Closed.CreateCollinearPoint(prop.ArrowHeight) : this.startPoint);
						poly3Start.Closed = true;
					}
					else
					{
						poly3Start.Points.Add(this.startPoint);
					}
					poly3Start.Points.Add(arrowSide2Point);

					// no clip to avoid clipping because of arrow offset
					viewManSection.InsertPoly3NoClip(this, poly3Start, lineProps, prop.ArrowFillProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
				}
				// At End Arrow
				if (prop.ArrowType == LineArrowType.AtEnd || prop.ArrowType == LineArrowType.Both)
				{
					arrowSide1Point = arrowSide1Line.PerpendicularPoint(directionLine.p2);
					arrowSide2Point = arrowSide2Line.PerpendicularPoint(directionLine.p2);

					Poly3 poly3End = new Poly3();
					poly3End.Points.Add(arrowSide1Point);
					poly3End.Points.Add(endPoint);
					poly3End.Points.Add(arrowSide2Point);
					poly3End.Closed = prop.ClosedArrow;
					viewManSection.InsertPoly3NoClip(this, poly3End, lineProps, prop.ArrowFillProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
				}
			}
			else
			{
				// calculating direction orientated box around arrow
				Line3 directionLine = new Line3(startPoint, endPoint);
				// This uses the same start and end adjustment as the section case, so both views
				// place the arrow base at the same spot.
				directionLine.Extend(prop.ClosedArrow ? 0.0 : prop.ArrowHeight, -prop.ArrowHeight);

				Vector2 p1 = new Vector2(directionLine.p1);
				Vector2 p2 = new Vector2(directionLine.p2);
				// SubtractNormalized gives a unit direction; a zero-length line has no defined
				// direction here.
				Vector2 direction = p2.SubtractNormalized(p1);

				Vector2 normal = direction.Perpendiculared(); // counter clockwise rotated 90°
				Vector2 normalR = direction.PerpendicularedRight(); // clockwise rotated 90°

				// decide if start arrow should be drawn
				if (prop.ArrowType == LineArrowType.AtStart || prop.ArrowType == LineArrowType.Both)
				{
					// The three points form a triangle with its base on p1, half a width on each
					// side, and its tip ArrowHeight along the line direction.
					Vector2 point1 = p1.AddedToPoint(0.5 * prop.ArrowWidth, normalR);
					Vector2 point2 = p1.AddedToPoint(prop.ArrowHeight, direction);
					Vector2 point3 = p1.AddedToPoint(0.5 * prop.ArrowWidth, normal);

					Poly2 poly2Start = new Poly2();
					poly2Start.Points.Add(point1);
					poly2Start.Points.Add(point2);
					poly2Start.Points.Add(point3);
					poly2Start.Closed = prop.ClosedArrow;
					viewMan.InsertPoly2(this, poly2Start, lineProps, prop.ArrowFillProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
				}
				if (prop.ArrowType == LineArrowType.AtEnd || prop.ArrowType == LineArrowType.Both)
				{
					// The tip again points along the line direction, ArrowHeight past p2. Because
					// p2 was pulled back by ArrowHeight, the tip lands on the end point.
					Vector2 point1 = p2.AddedToPoint(0.5 * prop.ArrowWidth, normalR);
					Vector2 point2 = p2.AddedToPoint(prop.ArrowHeight, direction);
					Vector2 point3 = p2.AddedToPoint(0.5 * prop.ArrowWidth, normal);

                    Poly2 poly2End = new Poly2();
					poly2End.Points.Add(point1);
					poly2End.Points.Add(point2);
					poly2End.Points.Add(point3);
					poly2End.Closed = prop.ClosedArrow;
					viewMan.InsertPoly2(this, poly2End, lineProps, prop.ArrowFillProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
				}
			}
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
			// In plan view, or with no view given, the outline is just the two end points, which
			// is tighter than the base bounding box.
			if(viewMan == null || viewMan is ViewManTopView)
			{
				Poly2 poly2 = new Poly2();
				poly2.Points.Add(new Vector2(startPoint));
				poly2.Points.Add(new Vector2(endPoint));
				return poly2;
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
			return new BaseLine(this) { objectGuid = Guid.NewGuid() };
		}

		/// <summary>
		/// Clones an entity for use in undo/redo operations.
		/// The passed id will be assigned to the entity.
		/// </summary>
		/// <returns>The cloned entity.</returns>
		public override object CloneUndo()
		{
			// creates a copy with the same guid
			return new BaseLine(this);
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
					return ResourceHelper.GetString("strLineSingular");
				case TypeNameCase.Plural:
					return ResourceHelper.GetString("strLinePlural");
				case TypeNameCase.Genitive:
					return ResourceHelper.GetString("strLineGenitive");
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
					// The length is refreshed from the current points before the data is handed
					// out, so the dialog shows the real length rather than a stale one.
					line2DProps.Length = this.Length;
				}
			}

			return list;
		}

		/// <summary>
		/// Called after the data of this line has been changed.
		/// If the length has changed, the end points are calculated again.
		/// </summary>
		/// <param name="eventArgs">Event arguments.</param>
		protected override void OnAppliedData(AppliedDataEventArgs eventArgs)
		{
			base.OnAppliedData(eventArgs);

			// The length is read from the points before any change is made to them, so it reflects
			// the geometry from before the edit.
			double oldLength = this.Length;
			Line2DProperties line2Dprops = this.LineProps;
			// A length that is near zero is taken to mean "no length given" and is ignored; a
			// value near the current length means nothing to do.
			if (line2Dprops != null && !Util.NearZero(line2Dprops.Length) && !Util.NearEqual(oldLength, line2Dprops.Length))
			{
				// calc new size
				double deltaLength = line2Dprops.Length - oldLength;
				Line3 dirLine = new Line3(this.startPoint, this.endPoint);
				// The length is changed symmetrically about the midpoint. For example, going from
				// 10 to 14 extends each end by 2, so the midpoint stays where it was.
				dirLine.Extend(0.5 * deltaLength, 0.5 * deltaLength);
				this.startPoint.CopyValuesFrom(dirLine.p1);
				this.endPoint.CopyValuesFrom(dirLine.p2);

				this.UpdateTransformation();
			}
		}
		#endregion

		#region IReshapeable Members
		/// <summary>
		/// Checks whether this object is modifiable via the supported geometry change methods or not.
		/// </summary>
		/// <param name="modification">Modifications flags.</param>
		public bool IsModifiableBy(ReshapeModifications modification)
		{
			// Only moving individual points is supported; a mask that also has other bits set
			// still passes, as long as PointTranslation is among them.
			if ((modification & ReshapeModifications.PointTranslation) == ReshapeModifications.PointTranslation) return true;
			return false;
		}

		/// <summary>
		/// Returns always false, because lines do not need a reshape by 3D objects.
		/// </summary>
		public bool AlwaysReshape3D { get { return false; } }
		/// <summary>
		/// Returns if reshaping by an input dialog is available for this object.
		/// </summary>
		public bool AllowsNumericModifications { get { return true; } }

		/// <summary>
		/// Returns a deep copy of the geometric data of this reshapeable object.
		/// </summary>
		public IGeo3D GeometricData { get { return new Line3(startPoint, endPoint); } }

		/// <summary>
		/// Returns the plane to reshape this element. Null, if this object is not reshapeable.
		/// </summary>
		public Plane ReshapePlane { get { return null; } }

		/// <summary>
		/// Returns if this reshapeable object can be reshaped via numeric input.
		/// </summary>
		public bool IsReshapeableNumeric { get { return true; } }

		/// <summary>
		/// Gets/Sets the allowed views for reshaping.
		/// </summary>
		public AllowedReshapeViews AllowedViews { get { return AllowedReshapeViews.View2D; } set { } }

		/// <summary>
		/// Returns if the reshaping shall be applied at once or stepwise.
		/// </summary>
		public bool ResizeAtOnce { get { return true; } }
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
			// The two offsets carry the end points onto the midpoint, which lets the user snap the
			// line by either of its ends.
			Vector3 midPoint = startPoint.MidPoint(endPoint);
			toggleOffsets.Add(midPoint - endPoint);
			toggleOffsets.Add(midPoint - startPoint);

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

			// The key names must match the serialization constructor.
			info.AddValue("StartPoint", startPoint);
			info.AddValue("EndPoint", endPoint);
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

		#region public properties
		/// <summary>
		/// Returns the start point of the line.
		/// </summary>
		public Vector3 StartPoint { get { return startPoint; } set { startPoint = value; } }

		/// <summary>
		/// Returns the end point of the line.
		/// </summary>
		public Vector3 EndPoint { get { return endPoint; } set { endPoint = value; } }

		/// <summary>
		/// Returns the current length of the line.
		/// </summary>
		public double Length { get { return startPoint.GetDistanceTo(endPoint); } }

		/// <summary>
		/// Returns the line properties for the single line.
		/// </summary>
		[AssignableProperty(typeof(ResourceHelper), "strLineProperties")]
		public virtual Line2DProperties LineProps
		{
			// This returns null if no Line2DProperties object is present; the drawing code reads
			// it without checking for null.
			get { return objectProps.GetTypedObject(typeof(Line2DProperties)) as Line2DProperties; }
		}

		/// <summary>
		/// Defines a list of all types derived from <see cref="BaseSnapable"/>.
		/// If the list is not <c>NULL</c>, only objects of the listed classes will
		/// be considered for snapping.
		/// </summary>
		public List<Type> IncludeSnapTypes { get { return null; } }
		#endregion

		#region private methods
		/// <summary>
		/// Gets the extended polygon for enlarging this <see cref="BaseObject"/>.
		/// </summary>
		public Poly2 DrawPoly { get { return LineProps.DrawnSymbolPolygon; } }
		#endregion

		#region private methods
		/// <summary>
		/// The matrix is reset first so that repeated calls do not build up; only the translation
		/// to the midpoint is kept.
		/// </summary>
		private void UpdateTransformation()
		{
            // reset transformation matrix
            transformation.Reset();

            // move transformation matrix to center of min and max points
            transformation.Move(startPoint.MidPoint(endPoint));
        }
		#endregion

		#region ISnappable Members
		/// <summary>
		/// Checks if object is valid for other BaseObject.
		/// </summary>
		/// <param name="otherSnabObject">Second snapable.</param>
		/// <returns>True if object is valid or false if not.</returns>
		public bool CheckValid(ISnapable otherSnabObject)
		{
			return true;
		}

		/// <summary>
		/// Returns all valid <see cref="SnapOptions"/> for the element.
		/// </summary>
		public SnapOptions SnapOptions { get { return SnapOptions.Snapable; } }

		/// <summary>
		/// If not <c>NULL</c>, only lines paralell to one of the given
		/// restricted directions are used for construction snap.
		/// </summary>
		public Vector3List RestrictedDirs { get { return null; } }

		/// <summary>
		/// Returns the geometry used to snap to other geometries.
		/// </summary>
		/// <param name="viewMan"><see cref="ViewMan"/> to calculate the snap points for. Can be <c>null</c> for global snap points.</param>
		/// <returns>Geometry of snap element.</returns>
		public IGeo3D GetSnapGeo(ViewMan viewMan = null)
		{
			return new Line3(startPoint, endPoint);
		}
		#endregion

		/// <summary>
		/// Gets whether this object is flagged with <see cref="Document.RearDrawMode"/> or not.
		/// </summary>
		public override bool AllowDrawCustom
        {
			get { return true; }
        }

		/// <summary>
		/// Gets the <see cref="LineProperties"/> of this object.
		/// </summary>
		public override LineProperties OrigLineProps
        {
			get { return this.LineProps.LineProps; }
        }
    }
}
