/*
 * Abstract base for document objects displayed by a scene node loaded from a file, together with
 * the materials that node uses. GetVisualizationObject loads the node lazily from fileName, wraps
 * it in a group node when needed, tags it with the object guid, locks it against disposal and
 * extracts its materials into visualizationMaterials. Move, Rotate and Transform change both the
 * node and the stored transformation. Materials persist only as guids: GetObjectData writes them,
 * and OnReconstructReferences looks them up again in SceneManager after loading, while the
 * deserializing constructor leaves the node null so it is reloaded on demand.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Cad.CyCore.Collections;
using Cad.CyCore.Graphics3D;
using Cad.CyCore.Hatchures;
using Cad.CyCore.Serialization;
using Cad.CyCore.Settings;
using Cad.CyCore.V2D;
using Cad.CyGUI;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.IO;
using Cad.CyUtil.Serialization;
using Cad.CyVisu.Collections;
using Cad.CyVisu.Public;

namespace Cad.CyCore
{
	/// <summary>
	/// Streams with ObjectVersion 2 or higher carry the SerializeMaterials flag; for lower versions
	/// the flag keeps its default false, so no material guids are read.
	/// </summary>
	[Serializable]
	[ClassVersion(2)]
    public abstract class BVisuObject: Cad.CyCore.BaseObject
    {
	    #region fields
        /// <summary>
        /// Path of the scene file; a relative path is resolved against the particle file type's
        /// default paths in LoadVisuObject.
        /// </summary>
        protected string fileName;
		protected Cad.CyVisu.Public.ISceneNode visualizationObject;
		protected Cad.CyVisu.Collections.MaterialList visualizationMaterials;

        /// <summary>
        /// Material guids read from the stream; they are used by OnReconstructReferences and
        /// rebuilt from the current materials on every save.
        /// </summary>
        private GuidCollList visuMaterialGuids;
		/// <summary>
		/// Decides whether material guids are written and read.
		/// </summary>
		private bool serializeMaterials;
		/// <summary>
		/// Makes Dispose run its cleanup at most once.
		/// </summary>
		private bool disposed;
		#endregion

		#region constructors
		/// <summary>
		/// New objects start at version 2 with an empty material list and no node until one is
		/// requested.
		/// </summary>
		protected BVisuObject(Document doc, bool serializeMaterials) : base(doc)
		{
			this.serializeMaterials=serializeMaterials;
			this.visualizationMaterials=new MaterialList();
			this.ObjectVersion=2;
		}
		protected BVisuObject(BVisuObject source) : base(source)
		{
                // The source node is cloned and given this object's guid below, so picks on the
                // copy map to the copy rather than the source.
                this.visualizationObject = source.visualizationObject != null ? source.visualizationObject.Clone(true, false) : null;
			this.fileName=source.fileName;
			this.serializeMaterials=source.serializeMaterials;
			if(source.visualizationMaterials!=null)
			{
				this.visualizationMaterials=source.visualizationMaterials.Copy();
			}
			if(this.visualizationObject!=null)
			{
				this.visualizationObject.GUID=this.ObjectGuid;
				this.visualizationObject.Selectable=true;
				this.visualizationObject.LockDispose=true;
			}
		}

		protected BVisuObject(SerializationInfo info, StreamingContext context) : base(info,context)
		{
			if(this.ObjectVersion>=2)
			{
				try
				{
					this.serializeMaterials=(bool)info.GetValue("SerializeMaterials",typeof(bool));
				}
				catch
				{
					// A version 2 stream without the flag is treated as having serialized
					// materials.
					this.serializeMaterials=true;
				}
			}

			if(this.serializeMaterials)
				this.visuMaterialGuids=(GuidCollList)info.GetValue("MaterialGuids",typeof(GuidCollList));
			// Guarantees a non-null list for OnReconstructReferences when nothing was read.
			if(this.visuMaterialGuids==null)
				this.visuMaterialGuids=new GuidCollList();
			this.visualizationObject=null;
		}
		#endregion

		#region Dispsoe
		protected override void Dispose(bool disposing)
		{
			try
			{
				// The disposed flag prevents a second cleanup, and base.Dispose in the finally
				// block runs even if a SceneManager call throws.
				if(!disposed)
				{
					if(disposing)
					{
						if(this.visualizationObject!=null)
						{
							this.visualizationObject.IsInternal=false;
							this.DisposeVisualizationObject(true);
						}
						// When a node existed, DisposeVisualizationObject(true) has already
						// emptied the list, so this loop mainly handles materials left without a
						// node; each is unlocked, disposed and its slot nulled.
						if(this.visualizationMaterials!=null)
						{
							for(int i = 0; i<this.visualizationMaterials.Count; i++)
							{
								if(this.visualizationMaterials[i]!=null)
								{
									this.visualizationMaterials[i].LockDispose=false;
									Cad.CyVisu.Public.SceneManager.DisposeMaterial(this.visualizationMaterials[i]);
									this.visualizationMaterials[i]=null;
								}
							}
							this.visualizationMaterials=null;
						}
					}
					this.disposed=true;
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
		#endregion

		public override bool IsMutableBy(Cad.CyCore.Modifications  modification)
		{
			return true;
		}

		public override void UpdateModified(BaseObjectEventArgs  eventArgs)
		{
		}

		/// <summary>
		/// Moves the object
		/// </summary>
		/// <param name="translation">The translation vector</param>
		/// <param name="createUndoEntry">True to create an entry in the undo list</param>
        public override void Move(Vector3 translation, bool createUndoEntry)
        {
            // The undo entry is added before either the node or the stored transformation changes.
            if (createUndoEntry)
            {
                this.Document.DocUndoManager.AddElement(this);
            }

			// Without a loaded node only the stored transformation moves.
			if(this.visualizationObject!=null)
			{
				this.visualizationObject.TransformControl.MoveBy(translation);
			}

            this.transformation.Move(translation);
		}

		/// <summary>
		/// Rotates the object
		/// </summary>
		/// <param name="center">Center of the rotation</param>
		/// <param name="axis">Axis vector</param>
		/// <param name="angle">Angle in radiant</param>
		/// <param name="createUndoEntry">True to create an entry in the undo list</param>
        public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
        {
            if (createUndoEntry)
            {
                this.Document.DocUndoManager.AddElement(this);
            }

			if(this.visualizationObject!=null)
				this.visualizationObject.TransformControl.Rotate(center, axis, angle);
            this.transformation.Rotate(center, axis, angle);
		}

		/// <summary>
		/// Mirrors the object
		/// </summary>
		/// <param name="center">Center of the mirror plane</param>
		/// <param name="axis">Normal vector of the mirror plane</param>
		/// <param name="createUndoEntry">True to create an entry in the undo list</param>
        public override void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry)
        {
		}


		/// <summary>
		/// Mirrors the object
		/// </summary>
		/// <param name="plane">The plane the object is mirrored at</param>
		/// <param name="createUndoEntry">True to create an entry in the undo list</param>
        public override void Mirror(Plane plane, bool createUndoEntry)
        {
		}


        /// <summary>
        /// Transforms the object
        /// </summary>
        /// <param name="matrix">The transformation matrix</param>
        /// <param name="createUndoEntry">True to create an entry in the undo list</param>
        public override void Transform(Matrix4 matrix, bool createUndoEntry)
        {
            if (createUndoEntry)
            {
                this.Document.DocUndoManager.AddElement(this);
            }

			if(this.visualizationObject!=null)
			{
				// The node's transform is read, transformed by the matrix and set back with
				// SetTransform.
				Transform3D tra3D=this.visualizationObject.TransformControl.GetTransform();
				tra3D.Transform(matrix);
				this.visualizationObject.TransformControl.SetTransform(tra3D);
			}
            this.transformation.Transform(matrix);
		}

		public override void Insert2DRep(ViewMan2D  viewMan)
		{
			// Section views receive the mesh with default lines, empty hatch and visible plus
			// selectable flags; other views get a V2DMeshObject built from the node's world
			// position and the inverse of the view manager's transform, which is also snappable.
			ViewManSection viewManSection = viewMan as ViewManSection;
			ISceneNode node=this.GetVisualizationObject();
			if(viewManSection!=null)
			{
				viewManSection.InsertMeshObject(this,node,LineProperties.Default,HatchFillProperties.Empty,V2DObjectBehaviorFlags.Visible|V2DObjectBehaviorFlags.Selectable);
			}
			else
			{
				Matrix4 transInv = viewMan.Transform.Inverse();
				V2DMeshObject v2dObj=new V2DMeshObject(node,node.GetWorldPosition(),transInv,LineProperties.Default,V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable,viewMan.RepresentationFlags);
				viewMan.InsertV2DObject(this,v2dObj);
			}
		}

		public override void Insert3DRep(ViewMan3D  viewMan)
		{
			// Selection and highlight state are copied to the node before insertion; nothing is
			// inserted when loading produced no node.
			ISceneNode node=this.GetVisualizationObject();
			if(node!=null)
			{
				node.Selected=this.objectSelected;
				node.Highlighted=this.objectHighlighted;
                viewMan.InsertVisualizationObject(this, node);
			}
		}

		public override void OnReconstructReferences()
		{
			base.OnReconstructReferences();
            // The list is rebuilt from the stored guids after fix-up; guids that SceneManager
            // cannot find are skipped, so the list may hold fewer materials than were saved.
            this.visualizationMaterials = new MaterialList();
            if (this.visuMaterialGuids.Count > 0)
			{
                foreach (Guid guid in this.visuMaterialGuids)
				{
                    Cad.CyVisu.Public.IMaterial material = SceneManager.FindMaterial(Cad.CyUtil.Serialization.Util.GetFixedUpGuid(guid));
					if(material!=null)
					{
						this.visualizationMaterials.Add(material);
					}
				}
			}
		}

		public virtual Cad.CyVisu.Public.ISceneNode CreateVisualizationObject()
		{
			// Forces a reload: the current node is disposed with its materials kept locked, then a
			// new node is loaded from the file.
			this.DisposeVisualizationObject(false);
			return this.GetVisualizationObject();
		}

		public virtual Cad.CyVisu.Public.ISceneNode GetVisualizationObject()
		{
            // Loads only when no node exists; a missing file or failed load returns null, and the
            // next call tries again.
            if (this.visualizationObject == null)
            {
                this.LoadVisuObject();
            }
			return this.visualizationObject;
		}

		public virtual void DisposeVisualizationObject(bool  disposeVisualizationMaterials)
		{
			// Nothing happens without a node. Materials are locked when
			// disposeVisualizationMaterials is false and unlocked when true before the node is
			// unlocked and passed to DisposeSceneNode; with true the list is emptied afterwards.
			if(this.visualizationObject!=null)
			{
				foreach(Cad.CyVisu.Public.IMaterial mat in this.visualizationMaterials)
				{
					mat.LockDispose=!disposeVisualizationMaterials;
				}
				this.visualizationObject.LockDispose=false;
				Cad.CyVisu.Public.SceneManager.DisposeSceneNode(this.visualizationObject);
				this.visualizationObject=null;

				if(disposeVisualizationMaterials)
				{
					this.visualizationMaterials.Clear();
				}
			}
		}

		protected void LoadVisuObject()
		{
            string absFileName;
            // Relative paths are resolved through the particle file type's default paths; absolute
            // paths are used as given.
            if (PathListItem.IsRelativePath(this.fileName))
            {
                absFileName = IOManager.IORegistry[CyFileType.Particle].DefaultPaths.GetAbsolutePath(this.fileName);
            }
            else
            {
                absFileName = this.fileName;
            }

            // A missing file leaves the node null without logging.
            if (File.Exists(absFileName))
			{
				try
				{
					this.visualizationObject=Cad.CyVisu.Public.SceneManager.LoadSceneNode(absFileName);
					// A null result from the loader is turned into an exception so it takes the
					// same logging path as other load failures.
					if(this.visualizationObject==null)
						throw new BaseInvalidOperationException();
					// A loaded node that is not a group node is parented under a new group node,
					// and the group is stored instead, so after a successful load the node is
					// always an IGroupNode.
					if(!(this.visualizationObject is IGroupNode))
					{
						IGroupNode gpNode=Cad.CyVisu.Public.SceneManager.CreateGroupNode();
						this.visualizationObject.Parent=gpNode;
						this.visualizationObject=gpNode;
					}
					this.visualizationObject.GUID=this.ObjectGuid;
					this.visualizationObject.Selectable=true;
					this.visualizationObject.LockDispose=true;
					// Previous materials are cleared and disposed, then replaced by the materials
					// extracted from the new node.
					this.visualizationMaterials.ClearAndDispose();
					this.visualizationObject.ExtractMaterials(this.visualizationMaterials);
				}
				catch(Exception e)
				{
					// Any failure is logged and the node reset to null.
					Logging.Log(this,"LoadVisuObject",e.ToString(),LoggingType.Error);
					this.visualizationObject=null;
				}
			}
		}
		
		/// <summary>
		/// Gets the visualization materials of the <see cref="Cad.CyVisu.Public.IGroupNode"/> object
		/// </summary>
		public Cad.CyVisu.Collections.IMaterialList VisualizationMaterials
		{
			// Callers get a read-only wrapper, so the list can be changed only through this class.
			get { return Cad.CyVisu.Collections.MaterialList.ReadOnly(this.visualizationMaterials); }
		}

		public bool TransparentVisualization
		{
			get 
			{
				// Reads false when no node is loaded; the setter is ignored in that case.
				return this.visualizationObject != null && this.visualizationObject.Transparent;
			}
			set
			{
				if(this.visualizationObject!=null)
				{
					this.visualizationObject.Transparent=value;
				}
			}
		}

		private NorthArrowProperties NorthArrowProps
		{
			get { return this.Properties.GetTypedObject(typeof(NorthArrowProperties)) as NorthArrowProperties; }
		}

		#region Serialization
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The version is forced to 2 before the base writes, so the SerializeMaterials key is
			// always present on reload.
			this.ObjectVersion=2;
			base.GetObjectData (info, context);
			info.AddValue("SerializeMaterials",this.serializeMaterials);
			if(this.serializeMaterials)
			{
				// The guid list is rebuilt from the current materials on each save, e.g. two
				// materials produce two guids; when the flag is false neither key is written and
				// the loaded list stays empty.
				if(this.visuMaterialGuids==null)
					this.visuMaterialGuids=new GuidCollList();
				else
					this.visuMaterialGuids.Clear();
                foreach (Cad.CyVisu.Public.IMaterial mat in this.visualizationMaterials)
				{
					this.visuMaterialGuids.Add(mat.GUID);
				}

				info.AddValue("MaterialGuids",this.visuMaterialGuids);
			}
		}
		#endregion
	}
}
