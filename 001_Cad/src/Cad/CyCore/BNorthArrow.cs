using System;
using System.IO;

using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyCore.Resources;

namespace Cad.CyCore {
	/// <summary>
	/// Represents a north arrow object inside a foil.
	/// </summary>
	[Serializable]
	[ClassVersion(3)]
	public class BNorthArrow : BVisuObject {
		private double zPosition;
		private const string cyGeometryFile = "NorthArrow.cyg";

		/// <summary>
		/// Initializes a new instance of the <see cref="Cad.CyCore.BNorthArrow"/> class.
		/// </summary>
		/// <param name="doc">Document object.</param>
		public BNorthArrow(Document doc)
			: base(doc, false) {
			// A newly created arrow is always version 3, so the upgrade in ApplyDeserialization
			// never runs for it.
			ObjectVersion = 3;
			objectFoilSpecific = true;

			NorthArrowProperties nap = new NorthArrowProperties();
			objectProps.Add(nap);

			fileName = Path.Combine(GlobalConfig.AppDataPath, cyGeometryFile);
			LoadVisuObject();
			
			// Scaling from the loaded geometry's extents to the configured size: for example,
			// extents 2 × 4 and size 1 × 1 give scale 0.5 × 0.25. A zero extent would divide by
			// zero.
			// Without its geometry file the arrow has no node to scale, as in the other members.
			if (visualizationObject != null) {
			Vector3 modelExtents = visualizationObject.GetWorldExtends();
			Vector3 napSize = nap.Size;
			// Only x and y are stored as the property scale; CalcTransformation and
			// SetVisuObjectTransformation then always use 1 for z.
			nap.Scale = new Vector2(napSize.x / modelExtents.x, napSize.y / modelExtents.y);
			visualizationObject.TransformControl.ScaleBy(napSize.x / modelExtents.x, napSize.y / modelExtents.y, napSize.z / modelExtents.z);
			}

			// Must run before CalcTransformation, because it sets zPosition, which the
			// transformation uses as its height.
			InitVisuObjectProps();
			CalcTransformation();
			SetVisuObjectTransformation();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cad.CyCore.BNorthArrow"/> class.
		/// </summary>
		/// <param name="source">Source.</param>
		public BNorthArrow(BNorthArrow source)
			: base(source) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cad.CyCore.BNorthArrow"/> class.
		/// </summary>
		protected BNorthArrow(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context) {
			// The foil-specific flag is not taken from the stream, so it is set again on every
			// load.
			objectFoilSpecific = true;
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="Cad.CyCore.BNorthArrow"/> is mutable.
		/// </summary>
		/// <param name="modification">Modification.</param>
		public override bool IsMutableBy(Modifications modification) {
			// only move modifications are allowed, and only while a 2D view map is active
			if(FlagSet.AnyFlagsSet(modification, Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ) && Application.ActiveViewMap is ViewMap2D) {
				// Moving is allowed only while the active view map is 2D, so the arrow cannot be
				// dragged in a 3D view.
				return true;
			}

			return false;
		}

		/// <summary>
		/// calculate all values which depend on chanes in other objects
		/// </summary>
		/// <param name="eventArgs">Eventargs.</param>
		public override void UpdateModified(BaseObjectEventArgs eventArgs) {
			// nothing to do
		}

		/// <summary>
		/// Handles evenrts after new appliedData object was set
		/// </summary>
		/// <param name="eventArgs">Eventargs.</param>
		protected override void OnAppliedData(AppliedDataEventArgs eventArgs) {
			base.OnAppliedData(eventArgs);
			CalcTransformation();
			SetVisuObjectTransformation();
		}

		/// <summary>
		/// Functionality to move this instance.
		/// </summary>
		/// <param name="translation">The translation vector.</param>
		/// <param name="createUndoEntry">If true an undo entry is created.</param>
		public override void Move(Vector3 translation, bool createUndoEntry) {
			base.Move(translation, createUndoEntry);

			// set new position in ObjectProperties
			NorthArrowProperties nap = NorthArrowProps;
			if(nap != null) {
				// Only x and y are copied back; z stays fixed at zPosition, so the properties
				// never record a height.
				Vector3 pos = transformation.ExtractTranslate();
				nap.Position.x = pos.x;
				nap.Position.y = pos.y;
			}
		}

		/// <summary>
		/// Functionality to mirror this instance.
		/// </summary>
		/// <param name="center">A center point.</param>
		/// <param name="axis">The mirror axis.</param>
		/// <param name="createUndoEntry">If true an undo entry is created.</param>
		public override void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry) {
			// no mirror operation allowed for this kind of object
		}

		/// <summary>
		/// Functionality to mirror this instance.
		/// </summary>
		/// <param name="plane">The mirror plane.</param>
		/// <param name="createUndoEntry">If true an undo entry is created.</param>
		public override void Mirror(Plane plane, bool createUndoEntry) {
			// no mirror operation allowed for this kind of object
		}

		/// <summary>
		/// Functionality to transform this instance.
		/// </summary>
		/// <param name="matrix">Transformation matrix.</param>
		/// <param name="createUndoEntry">If true an undo entry is created.</param>
		public override void Transform(Matrix4 matrix, bool createUndoEntry) {
			// no transformation operation allowed for this kind of object
		}

		/// <summary>
		/// Insert the representation of a basic object flat on the working plane.
		/// </summary>
		/// <param name="viewMan">A ViewManager2D object.</param>
		public override void Insert2DRep(ViewMan2D viewMan) {
			// The arrow is drawn only in top views; other 2D views get no representation.
			if(viewMan is ViewManTopView && visualizationObject != null) {
				V2D.V2DObjectBehaviorFlags behaviorFlags = V2D.V2DObjectBehaviorFlags.Visible | V2D.V2DObjectBehaviorFlags.Selectable;
				V2D.V2DMeshObject v2DMeshObject = new V2D.V2DMeshObject(visualizationObject, visualizationObject.GetWorldPosition(), viewMan.Transform.Inverse(), LineProperties.Default, behaviorFlags, ViewMan2D.Representation2D.MeshObjectsExact | ViewMan2D.Representation2D.MeshObjectsContour);
				viewMan.InsertV2DObject(this, v2DMeshObject);
			}
		}

		#region ICloneable Members
		/// <summary>
		/// Creates a copy of the instance.
		/// </summary>
		public override object Clone() {
			return new BNorthArrow(this) { objectGuid = Guid.NewGuid() };
		}

		/// <summary>
		/// This initializes a new instance for undo-operations which is a true copy of the current
		/// instance.
		/// </summary>
		/// <returns>
		/// Creates a new <see cref="P:BaseObject"/> that is an exact copy of the current instance!
		/// </returns>
		public override object CloneUndo() {
			return new BNorthArrow(this);
		}

		/// <summary>
		/// Reconstruct references.
		/// </summary>
		public override void OnReconstructReferences() {
			base.OnReconstructReferences();

			// The geometry is reloaded from the application data file instead of being taken from
			// the stream, so edits to that file change every saved arrow.
			fileName = Path.Combine(GlobalConfig.AppDataPath, cyGeometryFile);
			LoadVisuObject();
			InitVisuObjectProps();
			// CalcTransformation is not called here, so the transformation restored by the base
			// class is kept while the visual object is rebuilt from the properties.
			SetVisuObjectTransformation();
		}

		/// <summary>
		/// Performs setting object state.
		/// </summary>
		public override void OnDeserializationFinished() {
			base.OnDeserializationFinished();

			if(ObjectVersion < 3) {
				// Objects saved before version 3 are moved once the whole document has been
				// loaded, because the foil shell may not exist yet at this point.
				Application.DocManager.DocumentDeserialized += ApplyDeserialization;
			}
		}

		/// <summary>
		/// applyies the deserialization.
		/// </summary>
		/// <param name="e">Event args.</param>
		private void ApplyDeserialization(DocumentEventArgs e) {
			if(ObjectVersion < 3) {
				// we move this object into the new foilshell or create one if it doesn't exists
				BFoilShell newHull = Foil as BFoilShell;
				// The move happens only when the arrow is not already in a foil shell.
				if(newHull == null) {
					// A foil shell is created only when the document has none; otherwise the
					// existing one receives the arrow.
					if(e.Document.FoilShell == null) {
						newHull = new BFoilShell(e.Document, new WorkingPlane(ResourceHelper.GetString("strFoilSingular")));
						e.Document.AddFoil(newHull, true);
					}

					Foil.RemoveBaseObject(this);
					this.Document.FoilShell.AddBaseObject(this);
				}

				// Unsubscribes after the first run, so the move happens once per loaded arrow
				// rather than on every later document load.
				Application.DocManager.DocumentDeserialized -= ApplyDeserialization;
			}
		}
		#endregion

		#region ICyName Members
		/// <summary>
		/// Gets the type name of this object in multiple settings and cases.
		/// </summary>
		/// <param name="nameCase">Which option to return.</param>
		/// <returns>The type name of this object.</returns>
		public override string GetTypeName(CyGUI.Base.TypeNameCase nameCase) {
			switch(nameCase) {
				case CyGUI.Base.TypeNameCase.singularCase:
					return ResourceHelper.GetString("strNorthArrowSingular");
				case CyGUI.Base.TypeNameCase.pluralCase:
					return ResourceHelper.GetString("strNorthArrowPlural");
				case CyGUI.Base.TypeNameCase.genetiveCase:
					return ResourceHelper.GetString("strNorthArrowGenitive");
				default:
					return base.GetTypeName(nameCase);
			}
		}
		#endregion

		/// <summary>
		/// Called when [get object data].
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
			// Always written as version 3, so files saved again no longer trigger the
			// pre-version-3 move.
			ObjectVersion = 3;
			base.GetObjectData(info, context);
		}

		/// <summary>
		/// Get the object properties representing this north arrow.
		/// </summary>
		/// <value>The properties.</value>
		public NorthArrowProperties NorthArrowProps {
			get {
				return this.objectProps.GetTypedObject(typeof(NorthArrowProperties)) as NorthArrowProperties;
			}
		}

		/// <summary>
		/// Find the first NorthArrow associated with the document.
		/// </summary>
		/// <returns>The northarrow or null if no NorthArrow could be found.</returns>
		/// <param name="doc">A document.</param>
		public static BNorthArrow FindNorthArrow(Document doc) {
			if(doc == null) {
				return null;
			}

			// The foil shell is searched before the internal foil, and the first arrow found wins,
			// so any further arrows are ignored.
			if(doc.FoilShell != null) {
				foreach(BaseObject bo in doc.FoilShell.BaseObjectList) {
					if(bo is BNorthArrow) {
						return bo as BNorthArrow;
					}
				}
			}

			if(doc.FoilInternal != null) {
				foreach(BaseObject bo in doc.FoilInternal.BaseObjectList) {
					if(bo is BNorthArrow) {
						return bo as BNorthArrow;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Initializes the properties of the visualization object.
		/// </summary>
		private void InitVisuObjectProps() {
			if(visualizationObject != null) {
				// Half the model height lifts the arrow so its base sits on the working plane,
				// assuming the geometry is centred at its origin. For example, a height of 0.2
				// gives z 0.1.
				zPosition = 0.5 * visualizationObject.GetWorldExtends().z;
				visualizationObject.IsInternal = true;
				visualizationObject.Selectable = true;
			}
		}

		/// <summary>
		/// calculates the Transformation matrix for this dynamic
		/// </summary>
		private void CalcTransformation() {
			// The order is rotate, then scale, then move; with a non-uniform scale, swapping
			// rotate and scale would shear the arrow.
			transformation.Reset();

			NorthArrowProperties nap = NorthArrowProps;
			if(nap != null) {
				transformation.RotateZ(nap.Rotation);
				transformation.Scale(nap.Scale.x, nap.Scale.y, 1);
				transformation.MoveTo(nap.Position.x, nap.Position.y, zPosition);
			}
		}

		/// <summary>
		/// Sets the transformation matrix for the visualization object.
		/// </summary>
		private void SetVisuObjectTransformation() {
			if(visualizationObject == null) {
				return;
			}

			visualizationObject.TransformControl.Reset();
			NorthArrowProperties nap = NorthArrowProps;
			visualizationObject.TransformControl.ResetScale();
			if(nap != null) {
				visualizationObject.TransformControl.ScaleBy(nap.Scale.x, nap.Scale.y, 1);
				visualizationObject.TransformControl.RotateZ(nap.Rotation);
				visualizationObject.TransformControl.MoveTo(nap.Position.x, nap.Position.y, zPosition);
			} else {
				// Without properties the precomputed transformation is used; with a reset
				// CalcTransformation this is the identity.
				visualizationObject.TransformControl.SetTransform(transformation);
			}
		}
	}
}
