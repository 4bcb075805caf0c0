using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Cad.CyCore.Collections;
using Cad.CyCore.Graphics3D;
using Cad.CyCore.Resources;
using Cad.CyCore.Serialization;
using Cad.CyCore.Shadowing;
using Cad.CyCore.V2D;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.HiddenLine;
using Cad.CyVisu.Files;
using Cad.CyVisu.Public;
using Cad.CyUtil;
using Cad.CyUtil.IO;
using Cad.CyUtil.Serialization;

using R = Cad.CyCore.Resources;
using Cad.MiveTro;
using Cad.CyCore.BaseObjects;
using Cad.CyCore.Hatchures;

namespace Cad.CyCore.Groups
{
	/// <summary>
	/// Implements a base class for base object groups. A base object group collects its children for transformations and
	/// fulfils draw and save related operations.
	/// </summary>
	/// <remarks>
	/// For changes in the group hierarchy you may override the functionality implemented in
	/// <see cref="AfterGroupsElementDocInserted"/> or <see cref="AfterGroupDissolved"/>.
	/// </remarks>
	[Serializable()]
	public class BBaseObjectGroup : BConstructionalElement
	{
		#region Public Members

		readonly List<IGroupableBaseObject> m_children = new List<IGroupableBaseObject> ();
		PersistentObjectGroup m_savedGroup;
		string m_groupFileName;
		readonly Poly2List m_displayPolys;
		readonly Graphics3D.Replacement2D m_replacement2d;

		#endregion

		#region Constructors

		/// <summary>
		/// Copying constructor.
		/// </summary>
		/// <param name="source">The source to copy.</param>
		public BBaseObjectGroup (BBaseObjectGroup source)
			: base (source)
		{
			visualizationObject = source.visualizationObject.Clone (false, false);
			m_replacement2d = new Graphics3D.Replacement2D (source.m_replacement2d);
			m_groupFileName = source.m_groupFileName;
			m_savedGroup = source.m_savedGroup;
			if (source.m_displayPolys != null) {
				m_displayPolys = new Poly2List (source.m_displayPolys);
			}
		}

		/// <summary>
		/// Instantiates this class by restoring the serialized data in the serialization info class.
		/// </summary>
		/// <param name="info">A serialization info class containing the serialized data.</param>
		/// <param name="context">The serialization context, where the data was serialized.</param>
		public BBaseObjectGroup (SerializationInfo info, StreamingContext context)
			: base (info, context)
		{
			string relativePath = null;
			SerializationInfoEnumerator enu = info.GetEnumerator ();
			while (enu.MoveNext ()) {
				switch (enu.Name) {
					case "children":
						m_children = info.GetValue (enu.Name, typeof (List<IGroupableBaseObject>)) as List<IGroupableBaseObject>;
						break;
					case "replacement2d":
						m_replacement2d = info.GetValue (enu.Name, typeof (Graphics3D.Replacement2D)) as Graphics3D.Replacement2D;
						break;
					case "fileName":
						m_groupFileName = info.GetString (enu.Name);
						break;
					case "VisuObject":
						{
							byte[] buffer = (byte[])info.GetValue (enu.Name, typeof (byte[]));

							// The loader is looked up by a dummy file name only to pick it by its
							// extension; if none is found, the visualization stays null and the
							// group file is tried after the loop.
							ISceneNodeLoader loader = Cad.CyUtil.IO.IOManager.IORegistry [CyFileType.EntireScene].FindLoaderByExtension ("x.cyg") as ISceneNodeLoader;
							MemoryStream ms = new MemoryStream (buffer);
							if (loader != null) {
								visualizationObject = loader.Load (ms);
							}
							if (visualizationObject == null) {
								CyUtil.Logging.Log (this, "No visu object found.");
							} else {
								// The loaded scene node takes this object's GUID so that picking
								// in the scene maps back to this group.
								visualizationObject.GUID = objectGuid;
							}

							break;
						}
					case "relativeFile":
						relativePath = info.GetString (enu.Name);
						break;
				}
			}

			try {
				// A stored absolute path that no longer exists is resolved again from the relative
				// path against each default group-object folder; the first folder that holds the
				// file wins.
				if (!File.Exists (m_groupFileName) && relativePath != null) {
					// The first two characters of the stored relative path are a prefix that has
					// to be removed before Path.Combine.
					relativePath = relativePath.Remove (0, 2);
					m_groupFileName = ObjectGroupLoader.GetAbsoluteProfilePath (m_groupFileName);

					foreach (PathListItem item in CyUtil.IO.IOManager.IORegistry [CyUtil.IO.CyFileType.GroupObject].DefaultPaths) {
						string filePath = Path.Combine (item.Path, relativePath);
						if (File.Exists (filePath)) {
							m_groupFileName = filePath;
							break;
						}
					}
				}

				// The group file is read only when no embedded visualization was restored.
				if ((visualizationObject == null) && File.Exists (m_groupFileName)) {
					ObjectGroupLoader groupLoader = new ObjectGroupLoader ();
					m_savedGroup = groupLoader.Load (m_groupFileName, true);
					visualizationObject = m_savedGroup.SceneNode;
					visualizationObject.GUID = objectGuid;
					visualizationObject.Selectable = true;
					// A scene node loaded from file has no placement of its own, so the group's
					// current transformation is applied to it.
					visualizationObject.TransformControl.SetTransform (transformation.Matrix);
				}
			} catch { }
		}

		/// <summary>
		/// Standard constructor.
		/// </summary>
		/// <param name="doc">The document this instance belongs to.</param>
		/// <param name="groupableBaseObjects">A list of group-able child instances.</param>
		public BBaseObjectGroup (Document doc, List<IGroupableBaseObject> groupableBaseObjects)
			: base (doc)
		{
			m_children = groupableBaseObjects;
			foreach (IGroupableBaseObject child in m_children) {
				// Children point back to this group; the list is taken over, not copied.
				child.ParentGroupObject = this;
			}
		}

		/// <summary>
		/// Standard constructor.
		/// </summary>
		/// <param name="doc">The document this instance belongs to.</param>
		/// <param name="group">The saved condensed group.</param>
		/// <param name="fileName">The path of the group file.</param>
		/// <param name="propsList">The list of properties from the persistent group.</param>
		public BBaseObjectGroup (Document doc, PersistentObjectGroup group, string fileName, BasePropertiesCollList propsList)
			: this (doc, group.ElementList)
		{
			foreach (BaseProperties properties in propsList) {
				BaseProperties baseProperties = properties as BaseProperties;
				if (baseProperties != null) {
					objectProps.Add ((BaseProperties)baseProperties.Clone ());
				}
			}

			BaseObjectGroupProperties groupProperties = Properties.GetTypedObject (typeof (BaseObjectGroupProperties)) as BaseObjectGroupProperties;
			if ((groupProperties != null) && (group.Options != null)) {
				groupProperties.ObjectName = group.Options.LogicalName;
				if (group.PDFChunk != null) {
					groupProperties.AdditionalInformation.Add (group.PDFChunk);
				}
				if (group.Info != null) {
					groupProperties.AdditionalInformation.Add (group.Info);
				}
			}

			m_savedGroup = group;
			m_groupFileName = fileName;
			m_displayPolys = new Poly2List (group.DisplayPolys);
			// Only the XY part of the group's position shifts the 2D display polygons; z is zeroed
			// because they are flat.
			Vector3 translate = transformation.ExtractTranslate ();
			translate.z = 0;
			m_displayPolys.Translate (new Vector2 (translate));
			visualizationObject = group.SceneNode;
			visualizationObject.GUID = ObjectGuid;
			visualizationObject.Selectable = true;

			// A symbol chunk, when it can be read, takes priority over the stored replacement
			// objects. Otherwise clones of the group's replacement list are used, so the group
			// never shares them.
			if (group.SymbolChunk != null) {
				PersistentSymbol sym = Cad.CyCore.Serialization.SymbolLoader.ReadSymbolChunk (group.SymbolChunk);
				if (sym != null) {
					m_replacement2d = new Graphics3D.Replacement2D (sym.V2DObjects);
				}
			}
			if (m_replacement2d == null) {
				V2DObjectList objectList = new V2DObjectList ();
				foreach (V2DObject obj in group.Replacement2D) {
					objectList.Add ((V2DObject)obj.Clone ());
				}
				m_replacement2d = new Graphics3D.Replacement2D (objectList);
			}
		}

		#endregion

		#region Public Virtual Members

		/// <summary>
		/// Gets the group-able child instances.
		/// </summary>
		public List<IGroupableBaseObject> Children {
			get { return m_children; }
		}

		/// <summary>
		/// Gets the 2D elements of the saved group to be displayed.
		/// </summary>
		public Poly2List DisplayPolys {
			get { return m_displayPolys; }
		}

		/// <summary>
		/// Gets the saved group file name.
		/// </summary>
		public string FileName {
			get { return m_groupFileName; }
		}

		/// <summary>
		/// Gets the saved group object.
		/// </summary>
		public PersistentObjectGroup SavedGroup {
			get { return m_savedGroup; }
		}

		/// <summary>
		/// Gets a reference to the 2D replacement of this instance.
		/// </summary>
		public V2DObjectList Replacement2D {
			// Each call builds a new list, so changes to the result do not reach the stored
			// replacement.
			get { return m_replacement2d.CreateV2DObjectList (); }
		}

		#endregion

		#region Base Class Members Overrides

		/// <summary>
		/// This function should be called after the properties of an object were modified.
		/// </summary>
		public override void UpdateModified (BaseObjectEventArgs eventArgs)
		{
		}

		#endregion

		#region IBaseObject Members

		/// <summary>
		/// Clone for Undo/Redo commands.
		/// </summary>
		/// <returns>A clone of this instance for Undo/Redo commands.</returns>
		public override object CloneUndo ()
		{
			return new BBaseObjectGroup (this);
		}

		/// <summary>
		/// Clone for Cut/Paste commands.
		/// </summary>
		/// <returns>A clone of this instance for Cut/Paste commands.</returns>
		public override object  Clone ()
		{
			BBaseObjectGroup groupObject = new BBaseObjectGroup (this);
			// A pasted copy needs its own identity; the GUID of its visualization is updated too
			// so picking stays consistent.
			groupObject.objectGuid = Guid.NewGuid ();
			groupObject.visualizationObject.GUID = groupObject.objectGuid;

			return groupObject;
		}

		/// <overloads>
		/// Checks whether this element can be modified according to settings in the modification system.
		/// </overloads>
		/// <summary>
		/// Checks whether this element can be modified according to settings in the modification system.
		/// </summary>
		public override bool IsMutableBy (Modifications modification)
		{
			return true;
		}
		#endregion

		#region ISerializable Members

		/// <summary>
		/// Implements ISerializable interface.
		/// Stores data of this object.
		/// </summary>
		/// <param name="info">Serialization info class for storing persistent data.</param>
		/// <param name="context">Streaming context, where the persistent data should be stored.</param>
		public override void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			info.AddValue ("children", m_children);
			info.AddValue ("replacement2d", m_replacement2d);
			// Both the absolute and the relative path are saved, so the deserializing constructor
			// can find the file again when the absolute path no longer exists.
			string relativePath = ObjectGroupLoader.GetRelativeGroupPath (m_groupFileName, true);
			info.AddValue ("fileName", m_groupFileName);
			info.AddValue ("relativeFile", relativePath);

			base.GetObjectData (info, context);
		}
		#endregion

		#region dXF Export Support

		/// <summary>
		/// This function creates drawing elements for a lconv file.
		/// </summary>
		/// <param name="viewMan">The actual viewman that should paint the drawing.</param>
		public override void Insert2DRep (ViewMan2D viewMan)
		{
			SymbolLoader.ReadSymbolChunkFromSceneNode (visualizationObject);

			// The top view draws the 2D replacement moved by the group transformation; section
			// views draw the 3D mesh; other views insert nothing.
			if (viewMan is ViewManTopView) {
				V2DObjectList v2dObjectList = m_replacement2d.CreateV2DObjectList ();
				foreach (V2DObject obj in v2dObjectList) {
					obj.Transform (transformation.Matrix);
					V2DPolyList poly = obj as V2DPolyList;
					if (poly != null) {
						// Transforming moves the geometry, so poly lists need their bounding boxes
						// recomputed for picking and drawing.
						poly.UpdateBoundingBox ();
					}
				}
				viewMan.InsertV2DObjectList (this, v2dObjectList);
			} else if (viewMan is ViewManSection) {
				((ViewManSection)viewMan).InsertMeshObject (this, visualizationObject, BMeshObject.MeshLineProps, HatchFillProperties.Empty, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
			}
		}

		#endregion

		#region Transformations Support

		/// <summary>
		/// Translates the current component by the given values.
		/// </summary>
		/// <param name="translation">The translation values <c>(x,y,z)</c>.</param>
		/// <param name="createUndoEntry">
		/// <c>true</c> if a new <see cref="ICommand.UndoEntry">UndoEntry</see> will be created; otherwise, <c>false</c>.
		/// </param>
		public override void Move (Vector3 translation, bool createUndoEntry)
		{
			base.Move (translation, createUndoEntry);
		}

		/// <summary>
		/// Calculates the transformation matrix.
		/// </summary>
		/// <param name="viewMan"></param>
		/// <param name="coordinateReferenceUse">
		/// <c>true</c> if the model transformation should be applied; otherwise, <c>false</c>.
		/// </param>
		/// <returns>The calculated <see cref="Matrix4">transformation matrix</see>.</returns>
		private Matrix4 calcViewManTransformation (ViewMan2D viewMan, bool coordinateReferenceUse)
		{
			if (viewMan == null)
				return null;

			Vector3 scale = new Vector3 ();
			Vector3 translation = new Vector3 ();
			Vector3 rotation = new Vector3 ();
			Vector3 shear = new Vector3 ();

			Matrix4.Decompose (transformation.Matrix, scale, translation, rotation, shear);

			Vector3 position = new Vector3 ();
			position.Translate (translation);
			Vector3 viewManPos = viewMan.WCtoViewManC (position);

			Matrix4 viewTransform;
			if (coordinateReferenceUse)
				viewTransform = new Matrix4 ();
			else
				viewTransform = Matrix4.Scaling (scale.x, scale.y, scale.z);
			Matrix4 rotationMatrix = new Matrix4 ();
			rotationMatrix.InitZRotated (rotation.z);

			viewTransform.PostConcat (rotationMatrix);

			viewTransform.PostTranslate (viewManPos);

			return viewTransform;
		}
		#endregion

		/// <summary>
		/// Replaces the group with its parts: the group file is reloaded, the dissolvable children
		/// are inserted into the document on this group's foil, and the loaded group is released.
		/// Returns false, after telling the user, when the file cannot be loaded.
		/// </summary>
		public bool UnGroup ()
		{
			ObjectGroupLoader loader = CyUtil.IO.IOManager.IORegistry [CyUtil.IO.CyFileType.GroupObject].FindLoaderByExtension (m_groupFileName) as ObjectGroupLoader;
			if (loader != null) {
				m_savedGroup = loader.Load (m_groupFileName, false);
				if (m_savedGroup == null) {
					if (loader.MissingObjects) {
						MessageBox.Show (R.Strings.msgMissing3DGroupObjects);
					} else {
						MessageBox.Show (R.Strings.msgErrorGroupDissolving);
					}
					return false;
				}

				// Post-processing runs before any child is handed the parent link or inserted.
				m_savedGroup.PostProcessData.DoPostProcessing (null);
			}
			if (m_savedGroup == null) {
				MessageBox.Show (R.Strings.msgErrorGroupDissolving);
				return false;
			}

			if (SavedGroup != null) {
				foreach (IGroupableBaseObject child in SavedGroup.ElementList) {
					if (child.Dissolve) {
						child.ParentGroupObject = this;
					}
				}
			}

			// Every child, dissolvable or not, gets this group as parent before
			// AfterGroupDissolved runs, so the hook can reach the group.
			foreach (IGroupableBaseObject child in m_savedGroup.ElementList) {
				child.ParentGroupObject = this;
				child.AfterGroupDissolved ();
			}

			for (int i = 0; i < m_savedGroup.ElementList.Count; i++) {
				IGroupableBaseObject child = SavedGroup.ElementList [i];
				if (child.Dissolve) {
					child.FinalizeGroupDissolving (true);
				}
			}

			// Creates object Guids for child objects.
			for (int i = 0; i < m_savedGroup.ElementList.Count; i++) {
				m_savedGroup.ElementList [i].UpdateObjectGuid ();
			}

			foreach (IGroupableBaseObject child in m_savedGroup.ElementList) {
				// Only dissolvable children not yet on the foil are inserted, so nothing is
				// inserted twice.
				if (!Foil.BaseObjectList.Contains ((IBaseObject)child) && child.Dissolve) {
					child.IsCloned = false;
					Document.Insert ((BaseObject)child, Foil);
					((child as BaseObject)).FinalizeUpdate (false);
				}
			}

			foreach (IGroupableBaseObject child in m_savedGroup.ElementList) {
				child.AfterGroupsElementDocInserted ();
				// The parent link is cleared only after every child has been inserted and
				// notified.
				child.ParentGroupObject = null;
			}

			// m_savedGroup is null again after a successful dissolve.
			m_savedGroup = null;
			return true;
		}

		public override string GetTypeName (TypeNameCase nameCase)
		{
			if (nameCase == TypeNameCase.Singular) {
				return R.Strings.strObjectGroupSingular;
			} else {
				return base.GetTypeName (nameCase);
			}
		}

		#region IDisplaceable Members

		public override bool AddToggleOffsets (Vector3List toggleOffsets, Modifications modification)
		{
			return false;
		}
		#endregion

		#region IVisu Members

		public override void UpdateObjectGuid ()
		{
			base.UpdateObjectGuid ();
			visualizationObject.GUID = ObjectGuid;
			visualizationObject.Selectable = true;
		}

		#endregion

		#region IDeserializationCallback Members

		public override void OnDeserialization (object sender)
		{
			base.OnDeserialization (sender);

			// Runs only when neither an embedded visualization nor the stored file exists. During
			// a profile change, the task in the serialization context names the replacement file
			// to load.
			if ((visualizationObject == null) && !File.Exists (m_groupFileName)) {
				//Profile was switched, FileName has the path from original profile.
				SerializationContext serializationContext = Cad.CyUtil.Serialization.Util.DefaultFormatter.Context.Context as SerializationContext;
				if (serializationContext != null) {
					string absolutePath;
					Cad.DalraVel.Tasks.ChangeProfileTask changeTask = serializationContext.Tag as Cad.DalraVel.Tasks.ChangeProfileTask;
					if (changeTask != null) {
						if (PathListItem.IsRelativePath (changeTask.FileName)) {
							absolutePath = IOManager.IORegistry [CyFileType.GroupObject].DefaultPaths.GetAbsolutePath (changeTask.FileName);
						} else {
							absolutePath = changeTask.FileName;
						}
						//Load the new scene node directly.
						ObjectGroupLoader groupLoader = IOManager.IORegistry [CyFileType.GroupObject].FindLoaderByExtension (m_groupFileName) as ObjectGroupLoader;
						m_savedGroup = groupLoader.Load (absolutePath);
						if (m_savedGroup != null) {
							visualizationObject = m_savedGroup.SceneNode;
							m_groupFileName = absolutePath;
						}
					}
				}
				if ((visualizationObject == null) && !File.Exists (m_groupFileName)) {
					string relativePath = ObjectGroupLoader.GetRelativeGroupPath (m_groupFileName, false);
					if (relativePath == null) {
						relativePath = m_groupFileName;
					}
					// The exception carries the relative path when one can be derived, otherwise
					// the stored path.
					throw new GroupFileNotFoundException ("Group file not found during deserialization.", relativePath);
				}
			}
		}
		#endregion
	}
}
