using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Cad.MiveTro.Collections;
using Cad.CyCore.Groups;
using Cad.CyCore.Collections;
using Cad.CyCore.Hatchures;
using Cad.CySolid;
using Cad.CySolid.Collections;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.Serialization;
using Util = Cad.CyUtil.Serialization.Util;
using Cad.CyVisu.Collections;

using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyMath.Collections;
using Cad.CyGUI.Drawing;

using Cad.CyVisu.Public;

using Cad.MiveTro.V2D;
using Cad.CyCore;
using Cad.CyCore.V2D;

namespace Cad.MiveTro
{
	/// <summary>
	/// Basisklasse für Bauteile basierend auf Festköpern
	/// </summary>
	[Serializable]
	[ClassVersion(110)]
	public abstract class BConstructionalElement : BaseObject, IToggleOffsetProvider, IMutatorTarget, IGroupableBaseObject
	{
		/// <summary>
		/// Current serialization version
		/// </summary>
		private const int CurrentVersion = 110;

		/// <summary>
		/// Referenzen der Materialien
		/// </summary>
		private GuidCollList materialGuids;

		/// <summary>
		/// Basematerials
		/// </summary>
		protected MaterialList visualizationMaterials;

		/// <summary>
		/// Festköper, wenn solche mit diesem Bauteil verknüpft sind
		/// </summary>
		protected SolidCollList solids;

		/// <summary>
		/// Visualisierungsobjekt, wenn dieses speziell erstellt wird
		/// </summary>
		protected ISceneNode visualizationObject;
        
		/// <summary>
		/// Polygone, die die Flächen der solids repräsentieren
		/// </summary>
		protected Poly3ExList solidFacePolys;

		/// <summary>
		/// Visualization object of the measures
		/// </summary>
		protected ISceneNode measureVisuObject;

		/// <summary>
		/// Base textures for group comparison symbols
		/// </summary>
		private List<string> baseTextures;

		// MUTATOR
		private IList<IMutatorObject> mutatorReferences;
		private bool hasBeenMutated;


		// objects marked to be disposed
		private bool disposed;

		public event EventHandler TransparentVisualizationChanged;


		/// <summary>
		/// Constructor
		/// </summary>
		protected BConstructionalElement(Document doc) : base(doc)
		{
			// leere Festköpergruppe
			solids = new SolidCollList();

			solidFacePolys = new Poly3ExList();

			// visualisierbarkeit
			visualizationMaterials = new MaterialList();
		}
        
		/// <summary>
		/// Copy-Constructor
		/// </summary>
		protected BConstructionalElement(BConstructionalElement element) : base(element)
		{
            // Festkörper kopieren
            try
            {
                // falls Festköper vorhanden, diese klonen
                if (element.solids != null)
                {
					solids = element.solids.Copy();
                }
            }
            catch
            {
                // falls Festkörper fehleranfällig,
				// lieber leere Liste
				solids = new SolidCollList();
            }

			// Festkörperflächen kopieren
			if (element.solidFacePolys != null)
			{
				solidFacePolys = element.solidFacePolys.Copy();
			}

			// Materials klonen
			if (element.visualizationMaterials != null)
			{
				visualizationMaterials = element.visualizationMaterials.Copy();
			}

			// falls schon ein Visualisierungsobjekt vorhanden ist, die Verwaltung beim Kopierobjekt belassen (mehrfache referenzen vermeiden)
			visualizationObject = null;

			// Group state and material GUIDs are only copied for group members, since only these
			// save their stored GUIDs unchanged.
			isGroup = element.IsGroupObject;
			if (IsGroupObject)
			{
				// Die Guids der Materalien auch bei einem clonen  Übergeben
				materialGuids = new GuidCollList();
				if (element.materialGuids != null)
					materialGuids.AddRange(element.materialGuids);

				// auch alle BaseTextures für Vergleichssymbole übernehmen
				if (element.baseTextures != null)
					baseTextures = new List<string>(element.baseTextures);
			}

		}
        
		/// <summary>
		/// Deserializing constructor
		/// </summary>
		protected BConstructionalElement(SerializationInfo info, StreamingContext context) : base(info, context)
        {
			// Deserialisierung handeln
			try
			{
				// Festkörpergruppe 
				solids = new SolidCollList();

				solidFacePolys = new Poly3ExList();

				// Referenzen werden zunächst als Guids deserialisiert
				materialGuids = (GuidCollList) info.GetValue("MaterialGuids", typeof(GuidCollList));

				// Visualisierungsobjekt(e) wird bei Bedarf neu erstellt
				visualizationObject = null;

				// Versions up to 109 stored no group flag. The enumerator is used because the
				// entry may be missing, and GetBoolean would throw on a missing name.
				if (ObjectVersion > 109)
				{
					SerializationInfoEnumerator seInfoEnum = info.GetEnumerator();
					bool groupFlagFound = false;
					while (seInfoEnum.MoveNext() && !groupFlagFound)
					{
						if (seInfoEnum.Name == "IsGroupObject")
						{
							isGroup = info.GetBoolean("IsGroupObject");
							if (IsGroupObject)
							{
								baseTextures = (List<string>) info.GetValue("BaseTextures", typeof (List<string>));
							}
							groupFlagFound = true;
						}
					}
				}
			}
			catch {}
		}

		private bool isCloned;
		/// <summary>
		/// Gets/Sets the IsCloned property
		/// </summary>
		public bool IsCloned
		{
			get { return isCloned; }
			set { isCloned = value; }
		}

		/// <summary>
		/// DisposeManagement
		/// </summary>
		protected override void Dispose(bool disposing) 
		{
			try
			{
				// to prevent executing "dispose" logic twice (if both Dispose() and Finalize() has been explicitly called)
				if (!disposed) 
				{
					if (disposing) 
					{
						// clear visualization object
						DisposeVisualizationObject(true);

						// dispose materials
						if (visualizationMaterials != null)
						{
							for (int i = 0; i < visualizationMaterials.Count; ++i)
							{
								if (visualizationMaterials[i] != null)
								{
									// Unlock first, so the scene manager really disposes the
									// material and does not skip it as locked.
									visualizationMaterials[i].LockDispose = false;
									SceneManager.DisposeMaterial(visualizationMaterials[i]);
									visualizationMaterials[i] = null;
								}
							}
							visualizationMaterials = null;
						}

						// clear solid geometry objects
						foreach (Solid solid in solids)
						{
							solid.Dispose();
						}
					}

					// mark as disposed to prevent re-entrancy
					disposed = true;
				}
			}
			// base dispose always in finally block
			finally 
			{
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// Updatemethode für Observer
		/// </summary>
		/// <param name="eventArgs"></param>
		public override void UpdateModified(BaseObjectEventArgs eventArgs)
		{
		}
        
		/// <summary>
		/// Löscht das Objekt aus der views (push das in rep)
		/// </summary>
		public override void Delete(bool createUndoEntry)
		{ 
			// inherited
			base.Delete(createUndoEntry);

			// clear solid geometry
			ClearSolidGeometry();
		}
		
		/// <summary>
		/// Mutabilitätsprüfung
		/// </summary>
		/// <param name="modification"></param>
		/// <returns></returns>
		public override bool IsMutableBy(Modifications modification)
		{
			// per default
			return true;
		}

		/// <summary>
		/// Verschiebung
		/// </summary>
		/// <param name="translation"></param>
		/// <param name="createUndoEntry"></param>
		public override void Move(Vector3 translation, bool createUndoEntry)
		{
			// undo in Basismethode
			base.Move(translation, createUndoEntry);

			foreach(Solid solid in solids)
			{
				solid.Translate (translation);
			}

			foreach (Poly3Ex poly in solidFacePolys)
			{
				poly.Translate(translation);
			}

			if (visualizationObject != null)
			{
				visualizationObject.TransformControl.MoveBy(translation);
			}
		}
		
		/// <summary>
		/// Drehung
		/// </summary>
		/// <param name="center"></param>
		/// <param name="axis"></param>
		/// <param name="angle"></param>
		/// <param name="createUndoEntry"></param>
		public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
		{
			// undo in Basismethode
			base.Rotate(center, axis, angle, createUndoEntry);

			foreach(Solid solid in solids)
			{
				solid.Rotate (center, axis, angle);
			}

			foreach (Poly3Ex poly in solidFacePolys)
			{
				poly.Rotate(center, axis, angle);
			}


			if (visualizationObject != null)
			{
				visualizationObject.TransformControl.Rotate(center, axis, angle);
			}
		}

		/// <summary>
		/// Spiegelung
		/// </summary>
		/// <param name="center"></param>
		/// <param name="axis"></param>
		/// <param name="createUndoEntry"></param>
		public override void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry)
		{
			base.Mirror (center, axis, createUndoEntry);
		}

		/// <summary>
		/// Spiegelung an einer Ebene
		/// </summary>
		public override void Mirror (Plane plane, bool createUndoEntry)
		{
			base.Mirror (plane, createUndoEntry);
		}

		/// <summary>
		/// Transformation
		/// </summary>
		/// <param name="matrix"></param>
		/// <param name="createUndoEntry"></param>
		public override void Transform (Matrix4 matrix, bool createUndoEntry)
		{
			// inherited
			base.Transform (matrix, createUndoEntry);
			
			// Solids
			foreach (Solid solid in solids)
			{
				solid.Transform(matrix);
			}

			// solid faces
			foreach (Poly3Ex poly in solidFacePolys)
			{
				poly.Transform(matrix);
			}

			// visualization object if available
			if (visualizationObject != null)
			{
				// transform stored transform
				Transform3D transform = visualizationObject.TransformControl.GetTransform ();
				transform.Transform (matrix);
				visualizationObject.TransformControl.SetTransform (transform);
			}
		}

		/// <summary>
		/// 2D-Repräsentation einfügen
		/// </summary>
		public override void Insert2DRep (ViewMan2D viewMan)
		{
            // evaluate mutator effect
            if (IsInvisibleByMutator ())
            {
                // object invisible
                return;
            }

			try
			{
				// fill properties
				HatchFillProperties hatchProps = viewMan is ViewManTopView ? HatchFillProperties.DefaultHatch : HatchFillProperties.Default;

				// representation
				InsertSolid2DRep (viewMan, LineProperties.Default, hatchProps);
			}
			catch(Exception ex)
			{
				Logging.Log (this, ex);
			}
		}


		/// <summary>
		/// Workaround Method, if a derived class 
		/// wants to call InsertSolid2DRep of its base class twice from its own implementation
		/// </summary>
		/// <param name="viewMan"></param>
		/// <param name="lineProperties"></param>
		/// <param name="fillProperties"></param>
		protected void BConstructionalElementInsertSolid2DRep(ViewMan2D viewMan, LineProperties lineProperties, HatchFillProperties fillProperties)
		{
			try
			{
				// Section views draw every solid with its own material hatch. All other views draw
				// the cached face polygons with one fill.
				ViewManSection viewManSection = viewMan as ViewManSection;
				if (viewManSection != null)
				{
					foreach (Solid solid in solids)
					{
						// different fill props for different solids
						HatchFillProperties viewFillProperties;
						GetSolidFillProperties (solid, out viewFillProperties);

						// api call
						viewManSection.InsertSolid (this, solid, lineProperties, viewFillProperties, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable, drawingPriority);
					}
				}
				else
				{
					// create the poly list
					if (solidFacePolys.Count <= 0)
					{
						foreach (Solid solid in solids)
						{
							solidFacePolys.AddRange (solid.FacesPolys ());
						}
					}

					// sichtbar und selektierbar
					viewMan.InsertPoly3ExList (this, solidFacePolys, lineProperties, fillProperties, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable, drawingPriority);
				}
			}
			catch (Exception ex)
			{
				Logging.Log (this, ex);
			}
		}

		/// <summary>
		/// Solid insertion
		/// </summary>
		/// <param name="viewMan"></param>
		/// <param name="lineProperties"></param>
		/// <param name="fillProperties"></param>
		public virtual void InsertSolid2DRep(ViewMan2D viewMan, LineProperties lineProperties, HatchFillProperties fillProperties)
        {
            // evaluate mutator effect
            if (IsInvisibleByMutator ())
            {
                // object invisible
                return;
            }

			BConstructionalElementInsertSolid2DRep(viewMan, lineProperties, fillProperties);
		}

		/// <summary>
		/// 3D-Repräsentation einfügen
		/// </summary>
		public override void Insert3DRep (ViewMan3D viewMan)
		{
            // evaluate mutator effect
            if (IsInvisibleByMutator ())
            {
                // object invisible
                return;
            }

			try
			{
				// visualization object
				ISceneNode node = GetVisualizationObject ();
				if (node != null)
				{
					node.Selected = objectSelected;
					node.Highlighted = objectHighlighted;
					viewMan.InsertVisualizationObject (this, node);
				}
			}
			catch(Exception ex)
			{
				Logging.Log (this, ex);
			}
		}

		/// <summary>
		/// Updates the representation of this objects
		/// </summary>
		public override void UpdateRepresentation(ViewMan viewMan)
		{
			base.UpdateRepresentation(viewMan);

			// clear visualization
			DisposeVisualizationObject(false);
		}

		/// <summary>
		/// behandeln bei der Deserialisierung
		/// </summary>
		public override void OnReconstructReferences()
		{
			// superclass
			base.OnReconstructReferences ();

			// allocate list
			visualizationMaterials = new MaterialList ();

			// den Lock auf die Materialien setzen.
			if (materialGuids.Count > 0)
			{
				foreach (Guid guid in materialGuids)
				{
					IMaterial m = SceneManager.FindMaterial(Util.GetFixedUpGuid(guid));
					if (m != null)
					{
						m.LockDispose = true;
						visualizationMaterials.Add (m);
					}
				}
			}
			else
			{
				// create one material in case that no one has yet been created
				IMaterial m = SceneManager.CreateBaseMaterial ();
				m.LockDispose = true;
				visualizationMaterials.Add (m);
			}
		}

		/// <summary>
		/// Creates and return the visualization object
		/// </summary>
		public virtual ISceneNode CreateVisualizationObject()
		{
			// sichergehen, dass ein ggf. vorhandenes Visualisierungsobjekt gelöscht wird
			DisposeVisualizationObject(false);
			return GetVisualizationObject();
		}

		/// <summary>
		/// Creates and return the visualization object
		/// </summary>
		/// <returns>re</returns>
		public virtual ISceneNode GetVisualizationObject()
		{
			// Built lazily and cached until DisposeVisualizationObject clears it. Move, rotate and
			// transform then change this node in place instead of rebuilding it.
			if (visualizationObject == null)
			{
				// die Geometrievisualisierungsobjekte
				IGroupNode groupNode = SceneManager.CreateGroupNode();

				// visualization object has same guid as this instance
				((ISceneNode) groupNode).GUID = this.ObjectGuid;
				
					// versuchen die Geometrie zu ermitteln
					foreach (Solid solid in solids)
					{
                        // Erstelle nur die Visualisierung fuer die Aussenflaechenpolygone
                        ISceneNode node = solid.VisualizationObject(this.VisualizationMaterials);
						((ISceneNode) groupNode).AddChild (node);
					}
				
				visualizationObject = groupNode;

				// mark as selectable, at least in terms of socket validation
				((ISceneNode) groupNode).Selectable = true;

				// clear ptr-lock, we lock managed
				((ISceneNode) groupNode).LockDispose = true;

                // measure visulization object
                if (measureVisuObject != null && measureVisuObject.ChildCount > 0)
                {
                    // add measure visual object
                    ((ISceneNode) groupNode).AddChild (measureVisuObject);
                }
			}
			return visualizationObject;
		}

		/// <summary>
		/// Visualisierungsobjekt deaktivieren
		/// </summary>
		/// <param name="disposeVisualizationMaterials"></param>
		public virtual void DisposeVisualizationObject(bool disposeVisualizationMaterials)
		{
			// Nothing is released while no node exists. With disposeVisualizationMaterials false,
			// the materials stay locked so disposing the node keeps them for a rebuild.
			if (visualizationObject != null && visualizationMaterials != null)
			{
				// lock dispose on materials
				foreach (IMaterial m in visualizationMaterials)
				{
					// if not dispose materials, lock it from node dispose
					m.LockDispose = !disposeVisualizationMaterials;
				}

				// unlock the visualization object
				visualizationObject.LockDispose = false;

				// scenemanager dispose
				SceneManager.DisposeSceneNode (visualizationObject);
				visualizationObject = null;

				// dispose construction materials if it it desired
				if (disposeVisualizationMaterials)
				{
					// Only the list is cleared. The materials were unlocked above, so the node
					// dispose has already released them.
					visualizationMaterials.Clear ();
				}
			}
		}


		/// <summary>
		/// Erlaubt es die referenzierten MaterialList zu löschen und neue Materialien für das Bauteil festzulegen
		/// Ausserdem erfolgt das Dispose der einzelnen Materials
		/// </summary>
		public void ClearVisualizationMaterials()
		{
			visualizationMaterials.ClearAndDispose();
		}
		
		/// <summary>
		/// Creates the solid geometry for the construction element if possible
		/// </summary>
		public virtual void ConstructSolidGeometry()
		{
			// nothing by default
		}
		/// <summary>
		/// Re-constructs some objects needed after deserialization
		/// </summary>
		public virtual void OnReconstructSolidGeometry()
		{
			// nothing by default
		}

		/// <summary>
		/// Löscht die aktuelle Festködergruppe.
		/// Wird z.B. zum Recomputing der Festkörper aus parametrischen Dialogen benötigt
		/// </summary>
		public void ClearSolidGeometry()
		{
			foreach(Solid solid in solids)
			{
				solid.Dispose();
			}

			solids.Clear();

			if (solidFacePolys != null)
			{
				solidFacePolys.Clear();
			}
		}

		/// <summary>
		/// Gets the fill properties of a solid
		/// </summary>
		/// <param name="solid"></param>
		/// <param name="fillProps"></param>
		public virtual void GetSolidFillProperties (Solid solid, out HatchFillProperties fillProps)
		{
			// A null solid, a missing material info or a missing fill style all fall back to empty
			// fill properties.
			if (solid != null)
			{
				IMaterialInfo matInfo = solid.MaterialInfo as IMaterialInfo;
				if (matInfo != null)
				{
					// get fill props
					fillProps = matInfo.FillStyle;
					if (fillProps != null)
					{
						// all ok, return...
						return;
					}
				}
			}

			// fill with empty props
			fillProps = HatchFillProperties.Empty;
		}
        
		/// <summary>
		/// Gets the referencedMaterials property (read only)
		/// </summary>
		public IMaterialList VisualizationMaterials
		{
			get {return MaterialList.ReadOnly(visualizationMaterials);}
		}

		private List<int> groupVisuMaterialIds;
		public List<int> GroupVisuMaterialIds
		{
			get { return groupVisuMaterialIds; }
			set { groupVisuMaterialIds = value; }
		}

        /// <summary>
        /// Gets the solids property.
        /// Normally stores the acuatal geometry of the BConstructionalElement,
        /// but can be also redefined to achive easy access for child classes
        /// that contain collections of solids.
        /// </summary>
		public virtual SolidCollList Solids
		{
			get {return solids;}
		}
		/// <summary>
		/// Gets/sets the faces of teh solids list
		/// </summary>
		public virtual Poly3ExList FacesPolys
		{
			get {return solidFacePolys;}
		}

		/// <summary>
		/// Gets or sets transparent property
		/// </summary>
		public virtual bool TransparentVisualization
		{
			get
			{
				return visualizationObject != null && visualizationObject.Transparent;
			}
			set
			{
				bool triggerEvent = false;
				if (visualizationObject != null) 
				{
					// The event is only raised when a node exists and the value really changed.
					// Without a node the setter does nothing.
					triggerEvent = visualizationObject.Transparent != value;
					visualizationObject.Transparent = value;
				}
				if (triggerEvent && TransparentVisualizationChanged != null)
				{
					TransparentVisualizationChanged(this, null);
				}
			}
		}
        
		/// <summary>
		/// Serializing method
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// set current version
			ObjectVersion = CurrentVersion;
                
			// serialize as base
			base.GetObjectData (info, context);

			// materials
			if (materialGuids == null)
			{
				materialGuids = new GuidCollList();
			}
			// Group members keep the material GUIDs they were loaded with. Other elements write
			// the GUIDs of their current materials.
			if (!SaveAsGroup)
			{
				materialGuids.Clear ();
				foreach (IMaterial m in visualizationMaterials )
				{
					materialGuids.Add (m.GUID);
				}
			}
			info.AddValue ("MaterialGuids", materialGuids);

			if (SaveAsGroup)
			{
				info.AddValue("IsGroupObject", true);
				info.AddValue("BaseTextures", baseTextures, typeof(List<string>));
			}
			else
			{
				info.AddValue("IsGroupObject", false);
			}
		}
		
		#region Snap Points
		/// <summary>
		/// Adds the snap points of the visualization object
		/// </summary>
		/// <param name="toggleOffsets"></param>
		/// <param name="modification"></param>
		/// <returns></returns>
		public virtual bool AddToggleOffsets(Vector3List toggleOffsets, Modifications modification)
		{
			// get transform from document (without 2d shift)
			ISceneNode visualization = GetVisualizationObject ();
			if (visualization != null)
			{
				// get element bounds
				IBounds bounds = visualization.WorldBounds;

				// get element transform
				Vector3 scale, translation, shear, rotation;
				// Only the translation of the element transform is used. The world bounds are
				// shifted back by it, so the snap points are relative to the element position.
				transformation.Matrix.Decompose (out scale, out translation, out shear, out rotation);

				// back transform
				Transform3D deShift = new Transform3D ();
				deShift.Move (translation);
				bounds.InverseTransform (deShift);

				// extract center points
				Vector3 boxMin = bounds.BoxMin;
				Vector3 boxMax = bounds.BoxMax;
				Vector3 sphereCenter = bounds.SphereCenter;

				// add snap points
				toggleOffsets.Add (new Vector3 (boxMin.x, boxMin.y, boxMin.z));
				toggleOffsets.Add (new Vector3 (boxMax.x, boxMin.y, boxMin.z));
				toggleOffsets.Add (new Vector3 (boxMax.x, boxMax.y, boxMin.z));
				toggleOffsets.Add (new Vector3 (boxMin.x, boxMax.y, boxMin.z));
				toggleOffsets.Add (new Vector3 (boxMin.x, boxMin.y, boxMax.z));
				toggleOffsets.Add (new Vector3 (boxMax.x, boxMin.y, boxMax.z));
				toggleOffsets.Add (new Vector3 (boxMax.x, boxMax.y, boxMax.z));
				toggleOffsets.Add (new Vector3 (boxMin.x, boxMax.y, boxMax.z));
				toggleOffsets.Add (new Vector3 (sphereCenter.x, sphereCenter.y, boxMin.z));
				toggleOffsets.Add (new Vector3 (sphereCenter.x, sphereCenter.y, boxMax.z));
				toggleOffsets.Add (new Vector3 (sphereCenter.x, boxMin.y, sphereCenter.z));
				toggleOffsets.Add (new Vector3 (sphereCenter.x, boxMax.y, sphereCenter.z));
				toggleOffsets.Add (new Vector3 (boxMin.x, sphereCenter.y, sphereCenter.z));
				toggleOffsets.Add (new Vector3 (boxMax.x, sphereCenter.y, sphereCenter.z));

				// Add vertex and edge points
				visualization.ExtractSnapPoints (toggleOffsets, false);  // including detailed vertex and edge points

				// False means no visualization exists, so no points were added.
				return true;
			}

            return false;
		}
		/// <summary>
		/// Modify toggle offset
		/// </summary>
		public virtual void TransformToggleOffset(Vector3 toggleOffset)
		{
		}
		#endregion

		#region IMutatorTarget Members
		/// <summary>
		/// Adds a mutator reference
		/// </summary>
		public virtual void AddMutatorReference (IMutatorObject mutatorObject)
		{
			if (mutatorObject == null)
			{
				throw new BaseArgumentNullException ("mutatorObject");
			}
			if (mutatorReferences == null)
			{
				mutatorReferences = new List<IMutatorObject>(4);
			}
			// The same mutator is stored only once, so it is never applied twice.
			if (! mutatorReferences.Contains (mutatorObject))
			{
				mutatorReferences.Add (mutatorObject);
			}
		}

		/// <summary>
		/// Removes a mutator reference (all, if null)
		/// </summary>
		/// <param name="mutatorObject"></param>
		public void RemoveMutatorReference (IMutatorObject mutatorObject)
		{
			if (mutatorReferences == null)
			{
				return;
			}
			// A null argument clears all references. A list that was never created is a no-op.
			if (mutatorObject == null)
			{
				// clear all
				mutatorReferences.Clear ();
			}
			else
			{
				mutatorReferences.Remove (mutatorObject);
			}
		}

		/// <summary>
		/// Applies the mutator effect
		/// </summary>
		public virtual void DoMutation ()
		{
			// reset mutated flag
			hasBeenMutated = false;

			// check intersection
			if (! IsIntersectedByMutator ())
			{
				// check enclosure
				if (IsInvisibleByMutator ())
				{
					// remove
					objectDocument.ViewManRemove (this, false);
				}

				// done
				return;
			}

			// check und reference exist
			if (MutatorReferences != null)
			{                
				// flag for negotiation
				bool intersected = false;

                // Etwas platt, da die Element-Bounding-Box nicht direkt
                // angegeben werden kann.
                // Der Test mit der Mutator-Boundibox muss am letzlichen
                // Ergebnis mit den Zielbounds implementiert werden.
                // Wenn es einen Sinn gibt, kann die Mutator-Bounding-Box
                // am Subplane zur Verfuegung gestellt werden.
                IBounds bounds = GetBounds();
                // Without usable bounds nothing can be tested against the mutators, so the element
                // is left as it is and hasBeenMutated stays false.
                if (bounds == null || bounds.Empty) return;

				// check mutators
				foreach (IMutatorObject mutatorObject in MutatorReferences)
				{
					// check bounds again
					if (mutatorObject.CheckBounds (bounds) == BoundsIntersectionType.Intersection)
					{
						// first time, remove object (as long as previous undisposedly visualization is needed)
						if (! intersected)
						{
							// remove
							objectDocument.ViewManRemove (this, false);

							// flag for negotiation
							intersected = true;
						}

						// get subtraction solid
						Solid subSolid = mutatorObject.GetSubtractionSolid ();

						// subsolid mutation if it is not a null reference
						if (subSolid != null)
						{
							// check solid bounds
							IBounds subBounds = subSolid.GetBounds ();

							// solids to be removed instead of boolean operation
							SolidCollList solidsToRemove = null;

							// process
							foreach (Solid solid in solids)
							{
								try
								{
									// check bounds
									IBounds solidBounds = solid.GetBounds ();

									// fast processing for solids enclosing sub solid
									if (subBounds.EnclosesBounds (solidBounds))
									{
										// remove alias for solid
										if (solidsToRemove == null)
										{
											solidsToRemove = new SolidCollList ();
										}
										solidsToRemove.Add (solid);
									}
									else if (subBounds.IntersectsBounds (solidBounds))
									{
										// substract 
										Solid checkSolid = (Solid) subSolid.Clone ();

										// consistence check
										if (checkSolid.Volume () > 0.000010)
										{
											if (checkSolid.IntegrityTest)
											{
												// do the boolean substraction
												solid.Difference (checkSolid);
											}
										}

										// dispose the check volume
										checkSolid.Dispose ();
									}
								}
								catch (BaseException)
								{
								}
								catch(Exception ex)
								{
									Logging.Log (this, ex);
								}
							}

							// disopose sub solid
							subSolid.Dispose ();

							// execute removal of disused solids
							if (solidsToRemove != null)
							{
								foreach (Solid solid in solidsToRemove)
								{
									// Removed after the foreach over solids, since changing the
									// collection while enumerating it would throw. These solids
									// are taken out of the list but not disposed here.
									solids.Remove (solid);
								}
							}
						}

						// get sub plane
						Plane subPlane = mutatorObject.GetSubtractionPlane ();
						
						// subplane mutation if it is not a null reference
						if (subPlane != null)
						{
							// List of obsolved solids for removal
							SolidCollList solidsToRemove = null;

							// foreach solid
							for (int i = 0; i < solids.Count; i++)
							{
								try
								{
									// check bounds
									IBounds bBounds = solids[i].GetBounds ();
									Vector3 boxMin = bBounds.BoxMin;
									Vector3 boxMax = bBounds.BoxMax;

									// evaluate bounds
									if (subPlane.EnclosesBounds (boxMin, boxMax))
									{
										// obsolve this solid for removal
										if (solidsToRemove == null)
										{
											solidsToRemove = new SolidCollList ();
										}
										// Removal is deferred until after the loop, because
										// removing inside an index loop would skip the next solid.
										solidsToRemove.Add (solids[i]);
									}
									else if (subPlane.IntersectsBounds (boxMin, boxMax))
									{
										// planar block split
										Solid originalSolid = new Solid (solids[i]);
										Solid frontSolid = new Solid ();
										Solid backSolid = new Solid ();

										// split
										originalSolid.Split (subPlane, frontSolid, backSolid, SplitOptions.KeepSource | SplitOptions.SplitAtPlane | SplitOptions.Cap);
										// The split keeps the source, so the temporary copy and
										// the unused back part must be disposed here, or their
										// geometry stays allocated.
										originalSolid.Dispose ();
										backSolid.Dispose ();

										// replace original with split result, if valid, otherwise remove
										if (! frontSolid.IsEmpty)
										{
											// Dispose the old solid before replacing it in the
											// list, because nothing else holds it once it is
											// overwritten.
											solids[i].Dispose ();
											solids[i] = frontSolid;
										}
										else
										{
											frontSolid.Dispose ();

											// check, whether it should be removed
											if (subPlane.GetPlaneSide (bBounds.SphereCenter) == Cad.CyMath.Util.PlaneSide.Back)
											{
												// obsolve this solid for removal
												if (solidsToRemove == null)
												{
													solidsToRemove = new SolidCollList ();
												}
												solidsToRemove.Add (solids[i]);
											}
										}
									}
								}
								catch (BaseException)
								{
								}
								catch(Exception ex)
								{
									Logging.Log (this, ex);
								}
							}

							// exceute removal of obsolved solids
							if (solidsToRemove != null)
							{
								// remove all obsolved solids
								foreach (Solid solid in solidsToRemove)
								{
									solids.Remove (solid);
									solid.Dispose ();
								}
							}
						}// end if ( subPlane != null )
					}
				}
				
				// if object has been intersected, update object in according views
				if (intersected)
				{
					// set flag for immediate rebuild
					hasBeenMutated = true;

					// remove old
					DisposeVisualizationObject (false);
					solidFacePolys.Clear ();

					// update representation
					objectDocument.ViewManInsert (this, false);
				}
			}
		}
		
		/// <summary>
		/// Rebuilds the solid geometry for a mutation
		/// </summary>
		public virtual void RebuildForMutation ()
		{
			// rebuild solid geometry from scratch
			ConstructSolidGeometry ();
		}

        /// <summary>
        /// Gets the bounding box of this object
        /// </summary>
        /// <returns></returns>
        public virtual IBounds GetBounds()
        {
            if (solids != null)
            {
                return solids.GetBounds ();
            }
            return null;
        }

        /// <summary>
        /// return true if object is invisible because of mutator reference
        /// </summary>
        /// <returns></returns>
        public virtual bool IsInvisibleByMutator ()
        {
            // check und reference exist
            if (MutatorReferences != null)
            {
                // cached bounds
                IBounds bounds = GetBounds();

                // empty objects are always visible to be safe if error occurs
                if (bounds == null || bounds.Empty) return false;

                // check mutators
                foreach (IMutatorObject mutatorObject in MutatorReferences)
                {
                    // invisible if enclosed
                    if (mutatorObject.CheckBounds (bounds) == BoundsIntersectionType.Enclosure)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// return true if object is intersected by a mutator reference
        /// </summary>
        /// <returns></returns>
        public virtual bool IsIntersectedByMutator ()
        {
            // check und reference exist
            if (MutatorReferences != null)
            {
                // cached bounds
                IBounds bounds = GetBounds();

                // empty objects are never intersected
                if (bounds == null || bounds.Empty) return false;

                // check mutators
                foreach (IMutatorObject mutatorObject in MutatorReferences)
                {
                    // intersection?
                    if (mutatorObject.CheckBounds (bounds) == BoundsIntersectionType.Intersection)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        
        public IList<IMutatorObject> MutatorReferences
		{
			get
			{
				return mutatorReferences;
			}
		}
        public bool HasBeenMutated
		{
			get
			{
				return hasBeenMutated;
			}
			set
			{
				hasBeenMutated = value;
			}
		}
		#endregion

        #region IGroupableBaseObject Members

        private bool isGroup;
        protected BBaseObjectGroup parentGroup;
        /// <summary>
        /// Gets/sets the parent group
        /// </summary>
        public virtual BBaseObjectGroup ParentGroupObject
        {
            get
            {
                return parentGroup;
            }
            set
            {
                parentGroup = value;
                // Setting a parent marks the element as a group member. Setting null clears the
                // flag.
                isGroup = parentGroup != null;
            }
        }

        public virtual bool Exclude
        {
            get;
            set;
        }

		/// <summary>
		/// Allows pre serialization operations (e.g. cloning a visu node)
		/// </summary>
		/// <param name="parentGroup"></param>
		/// <returns></returns>
		public virtual void AfterGroupSerialization(BBaseObjectGroup parentGroup)
		{
		}

		/// <summary>
		/// Allows post dessolving operations (e.g. recalculate materials)
		/// </summary>
		/// <returns></returns>
		public virtual void AfterGroupDissolved()
		{
			// After dissolving, the element belongs to the active document, and its materials are
			// rebuilt from there.
			this.Document = Application.ActiveDocument;

			// do reference reconstruction
			OnReconstructReferences();
		}

		/// <summary>
		/// Wird aufgerufen, um die abschließenden Arbeiten für einen aufgelösten Graphen auszuführen.
		/// (Einfügen des dissolved Plans)
		/// </summary>
		/// <param name="move">Auch verschieben (false, wenn der neue Plan nicht mehr verschoben werden soll)</param>
		/// <returns></returns>
		public virtual void FinalizeGroupDissolving(bool move)
		{
			// do reference reconstruction
			OnDeserializationFinished();

			if (move)
			{
				// Undo the transform the group had when it was saved, then apply the group's
				// current transform, so the element follows any move or rotation of the group
				// since saving. The order matters: the inverse must come first.
				Transform (this.parentGroup.SavedGroup.Transformation.Inverse (), false);
				Transform (this.parentGroup.Transformation.Matrix, false);
			}

            OnReconstructSolidGeometry();
		}

		/// <summary>
		/// Clone objects, that should be child of the group, but does not allow the group as parent
		/// Because of the multi instance problem (each object can only have on foster parent)
		/// children have to be cloned in this case
		/// </summary>
		/// <param name="objects">The element list, that group wants to check the selected elements for clone needs</param>
		/// <returns></returns>
		public virtual List<IGroupableBaseObject> CloneChildWithChildren(List<IGroupableBaseObject> objects)
		{
			IGroupableBaseObject elem = (IGroupableBaseObject)Clone();
			elem.IsCloned = true;
			return new List<IGroupableBaseObject>() { elem };
		}

		/// <summary>
		/// Gets/sets the Dissolve property
		/// True per default.
		/// </summary>
		public virtual bool Dissolve
		{
			get { return true; }
		}

		/// <summary>
		/// Gets/sets the IsGroup property
		/// </summary>
		public bool SaveAsGroup
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the property, whether the element should be hided as object, when it is a member of a group
		/// </summary>
		public virtual bool HideInGroup
		{
			get { return false; }
		}

		/// <summary>
		/// Override to add childs to a group object
		/// </summary>
		/// <param name="elementList">The list of user selected IGroupableBaseObjects</param>
		public virtual void GroupAddChildren(List<IGroupableBaseObject> elementList)
		{
			// overwrite in derived classes, if group need childs
		}

		/// <summary>
		/// Overwrite in classes, where children must be in the list, too
		/// </summary>
		/// <param name="list"></param>
		public virtual void CheckListforChildren(List<IGroupableBaseObject> list)
		{
			// overwrite in derived classes, where children must be in the list, too
		}

		/// <summary>
		/// New Guid, old group 
		/// </summary>
		public virtual void UpdateObjectGuid()
		{
			// A new identity. Flagged as cloned so it is kept apart from the element it came from.
			objectGuid = Guid.NewGuid();
			IsCloned = true;
		}

		/// <summary>
		/// Override, to set flags, when object is moved to the document
		/// </summary>
		public virtual void AfterGroupsElementDocInserted()
		{
			// per default only setting the flag
			this.isGroup = false;
		}

		/// <summary>
		/// Gets, if the visu object has to be reverted, after it was children of a group
		/// </summary>
		public virtual bool VisuObjectReverted
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the scene node
		/// </summary>
		public virtual ISceneNode VisuObject
		{
			get
			{
				return GetVisualizationObject();
			}
		}

		public bool IsGroupObject
		{
			get { return isGroup; }
		}

        #endregion IGroupableBaseObject Members

	}
}
