using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Drawing;

using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.IO;
using Cad.CyUtil.Serialization;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyMath.Collections;
using Util = Cad.CyMath.Util;
using Cad.CyVisu.Public;
using Cad.CyVisu.Collections;
using Cad.CyVisu.Files;
using Cad.CyGUI.Drawing;
using Cad.CyGUI.Base;

using Cad.CyCore.Cursors;
using Cad.CyCore.Tools;
using Cad.CyCore.Hatchures;
using Cad.CyCore.Serialization;
using Cad.CyCore.Collections;
using Cad.CyCore.V2D;
using Cad.CyCore.Text;
using Cad.CyCore.Resources;
using Cad.MiveTro;
using Cad.CyCore.BaseObjects;

namespace Cad.CyCore.Graphics3D
{
    [Serializable()]
    [ClassVersionAttribute(100)]
    public class BMeshObject : BConstructionalElement, IItemTextProvider, IDrawingPropsTarget, ISnapable, IReshapeable
    {
#region static members
        /// <summary>
        /// Line style given to every mesh projection this class inserts into 2D and section views:
        /// width 0.01, black.
        /// </summary>
        public static readonly LineProperties MeshLineProps = new LineProperties(0.01f, Color.Black);

#endregion //static members

        /// <summary>
        /// 2D symbol built by BuildReplacement2D from a symbol chunk of the scene node. It is null
        /// when the node carries no symbol or reading the symbol threw, and the 2D methods then
        /// fall back to projecting the mesh itself.
        /// </summary>
        private Replacement2D replacement2D;
        /// <summary>
        /// Extents of the mesh right after loading. It is the divisor that turns the requested
        /// Width, Depth and Height into scale factors, and ScaleToObject symbols are stretched to
        /// its x and y. After a reload its components are overwritten in place.
        /// </summary>
        private readonly Vector3 replacementDim;
        /// <summary>
        /// Diagonal entries [0,0], [1,1] and [2,2] of the node's world matrix at load time. New
        /// scale factors are this value times requested size over replacementDim; for example
        /// visuScale.x 1, replacementDim.x 2 and Width 4 give scale.x 2.
        /// </summary>
        private readonly Vector3 visuScale;
        /// <summary>
        /// Free text exposed through IItemTextProvider. It is empty for new meshes, copied by the
        /// copy constructor and saved under "ItemText".
        /// </summary>
        private string itemText;

        /// <summary>
        /// Sollen Abbildungsmaterialien uebernommen werden?
        /// </summary>
        private readonly bool takeOverMaterials = true;
        /// <summary>
        /// Flipped by each Mirror call and saved as "isMirrored". After loading,
        /// OnDeserializationFinished reverts the mesh faces again when it is set, and
        /// VisuObjectReverted and IsMirrored report it.
        /// </summary>
        private bool isMirrored;
        /// <summary>
        /// When false, top views project the mesh even though a replacement symbol exists. It is
        /// saved and loaded as "UseReplacement2D".
        /// </summary>
        private bool useReplacement2D = true;
        /// <summary>
        /// Footprint rectangle built from the node's world bounds (minimum corner, width, depth)
        /// and carried in document coordinates. The constructors transform it by the element
        /// matrix, Move translates it, Rotate rotates it, and GeometricData uses its corners when
        /// there is no symbol.
        /// </summary>
        private Rect3 objectRect;
        /// <summary>
        /// Transform saved with the element as "Replacement2DTrans". The constructors assign a
        /// fresh identity instance again, and a mesh reload resets it to identity.
        /// </summary>
        private readonly Transform3D replacement2DTrans = new Transform3D();
        /// <summary>
        /// Set only by the deserialization constructor, when the mesh came from the
        /// "EmbeddedObjectData" bytes. For a mirrored object OnDeserializationFinished then makes
        /// an extra RevertFaces(true) call.
        /// </summary>
        private bool isEmbeddedObject;
        /// <summary>
        /// Raised by OnApplyingData when incoming MeshObjectProperties name a different file, read
        /// by OnAppliedData to trigger a reload, and cleared in OnAppliedData's finally block
        /// whatever happens.
        /// </summary>
        private bool fileNameChanged;
        /// <summary>
        /// Geometry path, made relative to the default geometry paths when GetRelativePath returns
        /// a non-empty result and kept as given otherwise. It stays empty for scene nodes built
        /// without a file name.
        /// </summary>
        protected string fileName = "";

        /// <summary>
        /// Serialization Object Version
        /// </summary>
        private const int SerializationVersion = 100;

        /// <summary>
        /// Object will be created from a geometry file
        /// </summary>
        public BMeshObject(Document doc, string objectFileName):
            base(doc)
        {
            // Loading must succeed; a null node throws, so an element built this way always has a
            // visualization.
            this.visualizationObject = SceneManager.LoadSceneNode(objectFileName);
            if (this.visualizationObject == null)
                throw new BaseInvalidOperationException();


            // A loaded node that is not a group is parented under a new group, and the group
            // becomes the visualization. The element then drives the group's transform while the
            // loaded node keeps its own transform as a child. Deserialization and reload use the
            // same wrapping.
            if (!(this.visualizationObject is IGroupNode))
            {
                IGroupNode groupNode = SceneManager.CreateGroupNode();
                this.visualizationObject.Parent = groupNode;

                this.visualizationObject = groupNode;
            }

            // Centering happens before the bounds, scale and extents below are read, so all of
            // them describe the node as centered.
            this.visualizationObject.HardCenterObject();

            // Rect3 takes the bounds' minimum corner with width along x and depth along y; height
            // is not kept.
            IBounds box = this.visualizationObject.WorldBounds;
            this.objectRect = new Rect3(box.BoxMin, box.BoxWidth, box.BoxDepth);

            // Only the diagonal is read, which gives the axis scales when the world matrix carries
            // no rotation.
            this.visuScale = new Vector3(this.visualizationObject.WorldTransform.Matrix[0, 0],
                this.visualizationObject.WorldTransform.Matrix[1, 1],
                this.visualizationObject.WorldTransform.Matrix[2, 2]);

            // Taken after centering; used later as the reference size for scaling and for
            // ScaleToObject symbols.
            this.replacementDim = this.visualizationObject.GetWorldExtends();

            // The element transformation starts as the node's world transform, and the footprint
            // rectangle is moved into that same frame.
            this.transformation.CopyValuesFrom(this.visualizationObject.WorldTransform);
            this.objectRect.Transform(this.transformation.Matrix);

            // GetRelativePath resolves against the default geometry paths; an empty or null result
            // keeps the full name so the mesh can still be found on load.
            this.fileName = IOManager.IORegistry[CyFileType.Geometry].DefaultPaths.GetRelativePath(objectFileName);
            if (string.IsNullOrEmpty(this.fileName))
            {
                this.fileName = objectFileName;
            }

            // The node carries the element GUID so the two can be matched. Clone and
            // UpdateObjectGuid keep them in step when the GUID changes.
            this.visualizationObject.GUID = this.ObjectGuid;
            this.visualizationObject.Selectable = true;
            this.visualizationObject.LockDispose = true;

            // Properties generieren
            this.CreateProps();

            // empty op for tranformation matrix
            this.replacement2DTrans = new Transform3D();
            // Replacement-2D-Aufbereitung
            this.BuildReplacement2D();

            // The element's material list is cleared and then filled from the node.
            // OnDeserializationFinished later reassigns these materials back onto the scene nodes.
            if (this.takeOverMaterials)
            {
                this.ClearVisualizationMaterials();
                this.visualizationObject.ExtractMaterials(this.visualizationMaterials);
            }

            // New meshes start with no item text.
            this.itemText = String.Empty;
        }

        /// <summary>
        /// Object will be created from a scene node
        /// </summary>
        public BMeshObject(Document doc, ISceneNode sceneNode, string objectFileName):
            base(doc)
        {
            // Same steps as the file constructor, but the node is supplied by the caller; a null
            // node throws.
            this.visualizationObject = sceneNode;
            if (this.visualizationObject == null)
                throw new BaseInvalidOperationException();


            if (!(this.visualizationObject is IGroupNode))
            {
                IGroupNode groupNode = SceneManager.CreateGroupNode();
                this.visualizationObject.Parent = groupNode;

                this.visualizationObject = groupNode;
            }

            this.visualizationObject.HardCenterObject();

            IBounds box = this.visualizationObject.WorldBounds;
            this.objectRect = new Rect3(box.BoxMin, box.BoxWidth, box.BoxDepth);

            this.visuScale = new Vector3(this.visualizationObject.WorldTransform.Matrix[0, 0],
                this.visualizationObject.WorldTransform.Matrix[1, 1],
                this.visualizationObject.WorldTransform.Matrix[2, 2]);

            this.replacementDim = this.visualizationObject.GetWorldExtends();

            this.transformation.CopyValuesFrom(this.visualizationObject.WorldTransform);
            this.objectRect.Transform(this.transformation.Matrix);

            // With no file name the element keeps an empty path and skips path resolution.
            // GetObjectData and Mirror then see whatever GetAbsolutePath returns for that path.
            if (string.IsNullOrEmpty(objectFileName))
            {
                this.fileName = string.Empty;
            }
            else
            {
                this.fileName = IOManager.IORegistry[CyFileType.Geometry].DefaultPaths.GetRelativePath(objectFileName);
                if (string.IsNullOrEmpty(this.fileName))
                {
                    this.fileName = objectFileName;
                }
            }

            this.visualizationObject.GUID = this.objectGuid;
            this.visualizationObject.Selectable = true;
            this.visualizationObject.LockDispose = true;

            // Properties generieren
            this.CreateProps();

            // empty op for tranformation matrix
            this.replacement2DTrans = new Transform3D();
            // Replacement-2D-Aufbereitung
            this.BuildReplacement2D();

            if (this.takeOverMaterials)
            {
                this.ClearVisualizationMaterials();
                this.visualizationObject.ExtractMaterials(this.visualizationMaterials);
            }

            this.itemText = String.Empty;
        }

        /// <summary>
        /// Copy constructor used by CloneUndo and Clone. The scene node is cloned rather than
        /// shared, and every mutable vector, transform and symbol is copied, so later edits to the
        /// copy do not reach the source.
        /// </summary>
        public BMeshObject(BMeshObject source):
            base(source)
        {
            this.fileName = source.fileName;

            // The node is cloned with material takeover; a null clone throws.
            this.visualizationObject = source.visualizationObject.Clone(this.takeOverMaterials, false);
            if (this.visualizationObject == null)
                throw new BaseInvalidOperationException();


            // The rectangle is copied, not recomputed, so it keeps the source's current placement.
            this.objectRect = new Rect3(source.objectRect);

            // The copy's node gets this element's GUID. Clone replaces that GUID again afterwards,
            // while CloneUndo keeps it.
            this.visualizationObject.GUID = this.ObjectGuid;
            this.visualizationObject.Selectable = true;
            this.visualizationObject.LockDispose = true;

            this.visualizationObject.TransformControl.Reset();  // must be ; wegen parent
            // The cloned node's transform control is cleared and then given this element's
            // transformation, so the node follows the copy's placement.
            this.visualizationObject.TransformControl.SetTransform (transformation);

            this.visuScale = new Vector3(source.visuScale);

            // The copy needs a MeshObjectProperties entry in its property list, otherwise it
            // throws. Name, drop mode and default Z then go from the properties to the node, and
            // the node's info chunks go back into the properties.
            MeshObjectProperties props = this.Props;
            if (props == null)
                throw new BaseInvalidOperationException();


            this.visualizationObject.Name = props.ObjectName;
            // Resets and recounts sub-objects, faces, points, materials and textures for the
            // cloned node.
            this.RecalculateObjectData(); // recalculate objects data
            this.visualizationObject.DropMode = props.DropMode;
            this.visualizationObject.DefaultZ = props.HeightFloor;
            props.ObjectInfo = this.visualizationObject.NonVisualChunks;

            // Symbol settings are copied from the source instead of being rebuilt from the cloned
            // node.
            this.useReplacement2D = source.useReplacement2D;

            this.replacementDim = new Vector3(source.replacementDim);

            this.replacement2DTrans = new Transform3D(source.replacement2DTrans);

            // A source without a symbol leaves the copy's symbol null, so the copy also projects
            // the mesh.
            if (source.replacement2D != null)
                this.replacement2D = new Replacement2D(source.replacement2D);

            // The material list is rebuilt from the cloned node, so the copy owns its own material
            // entries.
            if (this.takeOverMaterials)
            {
                this.ClearVisualizationMaterials();
                this.visualizationObject.ExtractMaterials(this.visualizationMaterials);
            }

            this.itemText = source.itemText;

            // Only the flag is copied; no RevertFaces call is made here.
            isMirrored = source.isMirrored;
        }

#region Serialization

        /// <summary>
        /// Konstruktor fuer die Deserialisierung
        /// </summary>
        protected BMeshObject(SerializationInfo info, StreamingContext streamingContext):
            base(info, streamingContext)
        {
            // During a preview-only ObjectGroupLoader pass the constructor returns right after the
            // base constructor. No mesh is loaded and none of this class's fields are set.
            ObjectGroupLoader tag = null;
            SerializationContext ctx = streamingContext.Context as SerializationContext;
            if (ctx != null)
            {
                tag = ctx.CurrentLoader as ObjectGroupLoader;
                if (tag != null && tag.PreviewOnly)
                    return;
            }

            // Read first so that every "Object file not found" exception below can report the
            // stored name.
            string cachedFileName = (string)info.GetValue("FileName", typeof(string));

            this.isEmbeddedObject = false;
            // EmbeddedObject is read only when the version check for 0 and 5 passes or a group
            // loader is active. Any exception from the read is swallowed, which leaves the flag
            // false and takes the external-file path.
            try
            {
                if (Cad.CyCore.Serialization.DocumentLoader.CheckFileVersion(streamingContext, 0, 5) || tag != null)
                {
                    this.isEmbeddedObject = (bool)info.GetValue("EmbeddedObject", typeof(bool));
                }
            }
            catch
            {
            }

            // Embedded meshes are decoded from the stored byte array with the geometry loader
            // registered for the .cyg extension; the name passed only serves the extension lookup.
            // Missing data, a missing loader or a null result all throw with the stored name. This
            // path skips the group wrapping and centering done for external files.
            if (this.isEmbeddedObject)   // load embedded
            {
                byte[] data = (byte[])info.GetValue("EmbeddedObjectData", typeof(byte[]));
                if (data == null)
                    throw new ObjectFileNotFoundException("Object file not found.", cachedFileName);

                ISceneNodeLoader cygLoader = IOManager.IORegistry[CyFileType.Geometry].FindLoaderByExtension("x.cyg") as
                    ISceneNodeLoader;

                if (cygLoader == null)
                    throw new ObjectFileNotFoundException("Object file not found.", cachedFileName);

                MemoryStream stream = new MemoryStream(data);
                this.visualizationObject = cygLoader.Load(stream);
                if (this.visualizationObject == null)
                    throw new ObjectFileNotFoundException("Object file not found.", cachedFileName);
            }
            else
            {
                // External meshes need a stored name; an empty one throws.
                if (string.IsNullOrEmpty(cachedFileName))
                    throw new BaseInvalidOperationException();

                // When the stored name does not load, the IFileInfo in the context Tag is tried.
                // If it works, its name replaces cachedFileName, which becomes the element's
                // fileName below.
                this.visualizationObject = SceneManager.LoadSceneNode(cachedFileName);
                if (this.visualizationObject == null)
                {
                   // not loaded -> fallback; prueft ob relativer Pfad gesetzt werden kann
                   SerializationContext context = streamingContext.Context as SerializationContext;
                   if (context != null)
                   {
                      IFileInfo cachedResolver =  context.Tag as
                         IFileInfo;
                      if (cachedResolver != null)
                      {
                         this.visualizationObject = SceneManager.LoadSceneNode(cachedResolver.FileName);
                         if (this.visualizationObject != null)
                            cachedFileName = cachedResolver.FileName;
                      }
                   }

                   if (this.visualizationObject == null)
                   {
                      // Under a group loader a mesh that cannot be found makes the constructor
                      // return quietly with no visualization; in a normal document load it throws.
                      if (tag != null)
                         return;

                      throw new ObjectFileNotFoundException("Object file not found.", cachedFileName);
                   }
                }


                // External meshes get the same group wrapping and centering as the other
                // constructors.
                if (!(this.visualizationObject is IGroupNode))
                {
                    IGroupNode groupNode = SceneManager.CreateGroupNode();
                    this.visualizationObject.Parent = groupNode;

                    this.visualizationObject = groupNode;
                }

                this.visualizationObject.HardCenterObject();
            }

            IBounds box = this.visualizationObject.WorldBounds;
            this.objectRect = new Rect3(box.BoxMin, box.BoxWidth, box.BoxDepth);

            // The restored element transformation is decomposed, and the footprint polygon is
            // divided by its scale. Transforming the rectangle by the full matrix further down
            // then applies that scale only once: with scale.x 2 and bounds width 4 the rectangle
            // shrinks to 2 here and returns to 4 after the transform.
            Vector3 scale = new Vector3();
            Vector3 translation = new Vector3();
            Vector3 rotation = new Vector3();
            Vector3 shear = new Vector3();
            Matrix4.Decompose(this.transformation.Matrix,
                scale, translation, rotation, shear);
            Poly3 edit_Poly = this.objectRect.CreatePolygon();

            edit_Poly.Scale(1 / scale.x, 1 / scale.y, 1 / scale.z);
            BBox3 bb = edit_Poly.GetBBox();
            this.objectRect = new Rect3(bb.min, bb.Width, bb.Depth);
            // weil Filename wohl gleich null ist -> wird in GetAbsolutePath null geliefert
            if (IOManager.IORegistry[CyFileType.Geometry].DefaultPaths.GetAbsolutePath(this.fileName) != null)
            {
                this.visuScale = new Vector3(this.visualizationObject.WorldTransform.Matrix[0, 0],
                   this.visualizationObject.WorldTransform.Matrix[1, 1],
                   this.visualizationObject.WorldTransform.Matrix[2, 2]);
            }
            // Extents are taken from the loaded node, not from the saved properties.
            this.replacementDim = this.visualizationObject.GetWorldExtends();

            // fileName takes the name that actually loaded, which may be the fallback from the
            // context.
            this.fileName = cachedFileName;

            this.visualizationObject.GUID = this.ObjectGuid;
            this.visualizationObject.Selectable = true;
            this.visualizationObject.LockDispose = true;

            // The node takes the element transformation restored by the base constructor, and the
            // footprint rectangle is moved into document coordinates with it.
            this.visualizationObject.TransformControl.SetTransform (this.transformation);
            this.objectRect.Transform(this.transformation.Matrix);

            // Properties come from the base constructor's data and must include a
            // MeshObjectProperties entry, otherwise this throws. Their name, drop mode and default
            // Z are then pushed onto the loaded node.
            MeshObjectProperties props = this.Props;
            if (props == null)
                throw new BaseInvalidOperationException();

            this.visualizationObject.Name = props.ObjectName;
            this.RecalculateObjectData(); // recalculate objects data
            this.visualizationObject.DropMode = props.DropMode;
            this.visualizationObject.DefaultZ = props.HeightFloor;
            props.ObjectInfo = this.visualizationObject.NonVisualChunks;

            // The symbol flag and transform are read from the stream, but the symbol itself is
            // rebuilt from the node's chunks, not loaded.
            this.useReplacement2D = (bool)info.GetValue("UseReplacement2D", typeof(bool));

            this.replacement2DTrans = (Transform3D)info.GetValue("Replacement2DTrans", typeof(Transform3D));
            this.BuildReplacement2D(); // Replacement-2D-Aufbereitung

            // ItemText is read only when the version check for 0 and 4 passes; older data gets
            // empty text.
            if (DocumentLoader.CheckFileVersion(streamingContext, 0, 4))
            {
                this.itemText = info.GetString("ItemText");
            }
            else
            {
                this.itemText = string.Empty;
            }

            // isMirrored is read only for ObjectVersion 100 or higher, and a failed read leaves it
            // false.
            try
            {
               if(ObjectVersion >= 100)
                  isMirrored = info.GetBoolean("isMirrored");
            }
            catch
            {
            }
        }

#endregion

        /// <summary>
        /// liefert die Beschreibung des Grundobjektes
        /// </summary>
        public override string ItemDescription
        {
            // Returns the mesh's ObjectName when properties exist and the name is non-empty,
            // otherwise the base description.
            get
            {
                MeshObjectProperties props = this.Props;
                if (props != null)
                {
                    if (!string.IsNullOrEmpty(props.ObjectName))
                        return props.ObjectName;
                }
                return base.ItemDescription;
            }
        }

        /// <summary>
        /// Runs before new data is applied. It looks for a MeshObjectProperties among the incoming
        /// objects and, at the first one whose FileName differs from the current properties, raises
        /// fileNameChanged and stops scanning. It never cancels the operation.
        /// </summary>
        protected override void OnApplyingData(ApplyingDataCancelEventArgs cancelEventArgs)
        {
            foreach (object item in cancelEventArgs.DataObjects)
            {
                MeshObjectProperties props = item as MeshObjectProperties;
                if (props != null)
                {
                    if (!props.FileName.Equals(Props.FileName))
                    {
                        fileNameChanged= true;
                        return;
                    }
                }
            }

        }


      /// <summary>
      /// Runs after the base has applied the new data. If the file name changed, the mesh is
      /// replaced first. Then, for each property object, mesh properties rebuild the node's scale,
      /// rotation and height, and light properties are copied onto the matching light node.
      /// </summary>
      protected override void OnAppliedData(AppliedDataEventArgs eventArgs)
        {
            base.OnAppliedData(eventArgs);

            if (fileNameChanged) // load new mesh
            {
                // The new file name is resolved to an absolute path and loaded. If loading fails,
                // the flag is cleared and an exception is thrown before anything is replaced, so
                // the old node, file name and transform stay as they were.
                string newFilename =
                   IOManager.IORegistry[CyFileType.Geometry].DefaultPaths.GetAbsolutePath(Props.FileName);

                ISceneNode newNode = SceneManager.LoadSceneNode(newFilename);
                if (newNode == null)
                {
                    fileNameChanged = false;
                    throw new BaseInvalidOperationException();
                }

                // fileName is updated only after the new mesh has loaded.
                this.fileName = Props.FileName;
                DisposeVisualizationObject(true);
                this.visualizationObject = newNode;
                   

                // The replacement node goes through the same wrapping, centering and measuring as
                // in the constructors.
                if (!(this.visualizationObject is IGroupNode))
                {
                    IGroupNode groupNode = SceneManager.CreateGroupNode();
                    this.visualizationObject.Parent = groupNode;

                    this.visualizationObject = groupNode;
                }

                this.visualizationObject.HardCenterObject();

                IBounds box = this.visualizationObject.WorldBounds;
                this.objectRect = new Rect3(box.BoxMin, box.BoxWidth, box.BoxDepth);

                Vector3 visuSize = new Vector3(this.visualizationObject.WorldTransform.Matrix[0, 0],
                    this.visualizationObject.WorldTransform.Matrix[1, 1],
                    this.visualizationObject.WorldTransform.Matrix[2, 2]);
                // visuScale and replacementDim are readonly references, so their components are
                // overwritten in place with the new mesh's values.
                this.visuScale.CopyValuesFrom(visuSize);

                Vector3 worldExtents = this.visualizationObject.GetWorldExtends();
                this.replacementDim.CopyValuesFrom(worldExtents);
                this.objectRect.Transform(this.transformation.Matrix);

                // The new node is tagged with the element GUID and made selectable, like a freshly
                // constructed one.
                this.visualizationObject.GUID = this.ObjectGuid;
                this.visualizationObject.Selectable = true;
                this.visualizationObject.LockDispose = true;

                // rebuild Props
                this.ResetProps();

                // empty op for tranformation matrix
                this.replacement2DTrans.Reset();
                // rebuild Replacement-2D-Aufbereitung
                this.BuildReplacement2D();

                // The old materials are dropped and the new mesh's materials collected; the counts
                // are then recomputed for the new node.
                if (this.takeOverMaterials)
                {
                    this.ClearVisualizationMaterials();
                    this.visualizationObject.ExtractMaterials(this.visualizationMaterials);
                }
                this.RecalculateObjectData(); // recalculate objects data
            }

            // Light nodes are gathered once, in the order ExtractLights returns them, so that each
            // light property's PreviewIndex addresses the same entry as in InitProps.
            try
            {
                ISceneNodeList nodeList = new SceneNodeList();
                this.visualizationObject.ExtractLights(nodeList);

                foreach (BaseProperties objProps in this.objectProps)
                {
                    MeshObjectProperties meshObjProps = objProps as MeshObjectProperties;
                    if (meshObjProps != null)
                    {
                        // Name, drop mode and floor height go from the edited properties onto the
                        // node.
                        this.visualizationObject.Name = meshObjProps.ObjectName;
                        this.visualizationObject.DropMode = meshObjProps.DropMode;
                        this.visualizationObject.DefaultZ = meshObjProps.HeightFloor;

                        Vector3 scale = new Vector3();
                        Vector3 pos = new Vector3();
                        Vector3 rotation = new Vector3();
                        Vector3 shear = new Vector3();
                        // Only rotation and position from the current transformation are kept; the
                        // scale is recomputed from the requested size.
                        Matrix4.Decompose(this.transformation.Matrix,
                            scale, pos, rotation, shear);

                        // Each axis scale is visuScale times requested size over loaded extent. A
                        // near-zero extent, such as a flat mesh's height, keeps the load-time
                        // scale and avoids dividing by it. Example: visuScale.z 1,
                        // replacementDim.z 0.5 and Height 1 give scale.z 2.
                        scale.x = Util.NearZero(replacementDim.x) ? visuScale.x : visuScale.x * meshObjProps.Width / replacementDim.x;
                        scale.y = Util.NearZero(replacementDim.y) ? visuScale.y : visuScale.y * meshObjProps.Depth / replacementDim.y;
                        scale.z = Util.NearZero(replacementDim.z) ? visuScale.z : visuScale.z * meshObjProps.Height / replacementDim.z;

                        // The transformation is rebuilt in the order scale, rotate, move.
                        transformation.Reset();
                        transformation.Scale(scale);
                        transformation.Rotate(rotation);

                        // The drop levels are looked up at the object's x,y on its foil: the true
                        // call fills the floor level and the false call the middle level. Without
                        // a foil both stay 0.
                        double vFloorHeight = 0;
                        double vMidHeight = 0;
                        if (objectFoil != null)
                        {
                            vFloorHeight = this.objectFoil.GetDropLevel(pos.x, pos.y, true);
                            vMidHeight = this.objectFoil.GetDropLevel(pos.x, pos.y, false);
                        }

                        double vNewHeight = pos.z;
                        // The object's origin height is chosen per drop mode; other modes keep the
                        // current z. MidHeight puts it half a height below the middle level
                        // (middle level 2.0, Height 0.6 gives 1.7). FloorDistance adds HeightFloor
                        // plus half a height to the floor level (floor 0, HeightFloor 0.9, Height
                        // 0.8 gives 1.3). DropToMidLevel sets it half a height above the floor
                        // level.
                        switch(meshObjProps.DropMode)
                        {
                            case DropMode.MidHeight:
                            {
                                vNewHeight = vMidHeight - 0.5 *  meshObjProps.Height;
                                break;
                            }
                            case DropMode.FloorDistance:
                            {
                                vNewHeight = vFloorHeight + meshObjProps.HeightFloor + 0.5 *  meshObjProps.Height;
                                break;
                            }
                            case DropMode.DropToMidLevel:
                            {
                                vNewHeight = vFloorHeight + 0.5 *  meshObjProps.Height;
                                break;
                            }
                        }
                        pos.z = vNewHeight;
                        transformation.Move(pos);

                        // The node's transform control is cleared and then given the rebuilt
                        // transformation.
                        this.visualizationObject.TransformControl.Reset();  // must be ; wegen parent
                        this.visualizationObject.TransformControl.SetTransform(this.transformation);
                    }
                    // A light property is copied to the light node at its PreviewIndex only when
                    // that index is within the extracted list. Properties marked -1 by InitProps
                    // are skipped.
                    LightSourceProperties objLight = objProps as LightSourceProperties;
                    if (objLight != null)
                    {
                        if (objLight.PreviewIndex >= 0 && objLight.PreviewIndex < nodeList.Count)
                            objLight.CopyValuesTo((ILightNode) nodeList[objLight.PreviewIndex]);
                    }
                }
            }
            finally
            {
                // Cleared in finally, so a failure while applying does not leave a reload pending
                // for the next apply.
                fileNameChanged = false;
            }
        }


        /// <summary>
        /// liefert den Punkt des Mutationsursprungs
        /// </summary>
        public override Vector3 GetMutationOrigin(Modifications modification)
        {
            // For move modifications the origin's z is shifted by half the mesh height: up in
            // MidHeight mode and down in every other mode. Example: base z 1.0 with Height 0.8
            // gives 1.4 in MidHeight mode and 0.6 otherwise.
            Vector3 position = base.GetMutationOrigin(modification);

            if (FlagSet.AnyFlagsSet(modification,
                Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ))
            {
                MeshObjectProperties meshProps = this.Props;
                if (meshProps != null)
                {
                    if (this.Props.DropMode == DropMode.MidHeight)
                    {
                        position.z += 0.5 * meshProps.Height;
                    }
                    else
                    {
                        position.z -= 0.5 * meshProps.Height;
                    }
                }
            }
            return position;
        }

        /// <summary>
        /// Maps the drop mode to a tool constraint. MidHeight and DropToMidLevel get a drop-level
        /// constraint (false and true respectively), FloorDistance gets a fixed level at
        /// HeightFloor, and None gets no constraint. Missing properties or any other mode fall back
        /// to the base constraint.
        /// </summary>
        public override ToolConstraint GetMutationConstraint(Tool tool, Modifications modification)
        {
            MeshObjectProperties meshProps = this.Props;
            if (meshProps != null)
            {
                switch(this.Props.DropMode)
                {
                    case DropMode.MidHeight:
                    {
                        return new ToolConstraintDropLevel(false);
                    }
                    case DropMode.FloorDistance:
                    {
                        return new ToolConstraintFixedLevel(meshProps.HeightFloor);
                    }
                    case DropMode.DropToMidLevel:
                    {
                        return new ToolConstraintDropLevel(true);
                    }
                    case DropMode.None:
                    {
                        return null;
                    }
                }
            }
            return base.GetMutationConstraint(tool, modification);
        }


        /// <summary>
        /// Verschiebt das Objekt um translation
        /// </summary>
        public override void Move(Vector3 translation, bool createUndoEntry)
        {
            // The footprint rectangle is translated together with the base transformation so the
            // two stay in the same frame.
            base.Move(translation, createUndoEntry);
            this.objectRect.Translate(translation);
        }

        /// <summary>
        /// Rotiert das Objekt um center um die Achse axis und dem Winkel angle
        /// Der Winkel muss im Bogenmass uebergeben werden.
        /// </summary>
        public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
        {
            // The footprint rectangle is rotated about the same center, axis and angle as the
            // element.
            base.Rotate(center, axis, angle, createUndoEntry);
            this.objectRect.Rotate(center, axis, angle);
        }

        /// <summary>
        /// Transformiert das Objekt mit matrix
        /// </summary>
        public override void Transform(Matrix4 matrix, bool createUndoEntry)
        {
            base.Transform(matrix, createUndoEntry);
        }

        #region virtual 2D Methods

        /// <summary>
        /// liefert die 2D-Darstellung des Objekts
        /// </summary>
        public virtual V2DObjectList Get2DRep(ViewMan2D viewMan)
        {
            // Builds a standalone 2D list and returns null for a null view. In a top view with an
            // enabled symbol, the symbol is rotated by the z part of the transformation only, with
            // no scaling or translation. Every other case gets one projected mesh at the node's
            // world position. Exceptions are logged at debug level and whatever list exists at
            // that point is returned, possibly null.
            V2DObjectList v2DObjectList = null;
            if (viewMan == null)
                return v2DObjectList;

            try
            {
                if (viewMan is ViewManTopView && this.replacement2D != null && useReplacement2D)
                {
                    v2DObjectList = this.replacement2D.CreateV2DObjectList();

                    Vector3 objScale = new Vector3();
                    Vector3 objPos = new Vector3();
                    Vector3 objRotation = new Vector3();
                    Vector3 objShear = new Vector3();
                    Matrix4.Decompose(transformation.Matrix,
                        objScale, objPos, objRotation, objShear);

                    Matrix4 matRot = new Matrix4();
                    matRot.InitAxisRotated(new Vector3(0, 0, 1), objRotation.z);
                    v2DObjectList.Transform(matRot);
                }
                else
                {
                    v2DObjectList = new V2DObjectList();
                    V2DMeshObject mesh = new V2DMeshObject(visualizationObject, visualizationObject.GetWorldPosition(),
                        viewMan.Transform.Inverse(), MeshLineProps, V2DObjectBehaviorFlags.Visible
                        | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable, viewMan.RepresentationFlags);
                    v2DObjectList.Add(mesh);
                }
            }
            catch (Exception ex)
            {
                Logging.Log(this, "Get2DRep", ex, LoggingType.Debug);
            }

            return v2DObjectList;
        }

        /// <summary>
        /// laedt die 2D-Darstllung des Objekts im angegebenen ViewMan
        /// </summary>
        public override void Insert2DRep(ViewMan2D viewMan)
        {
            // Nothing is inserted for a null view or when a mutator fully encloses the object.
            if (viewMan == null)
                return;

            if(IsInvisibleByMutator())
                return;

            // In a top view with an enabled symbol, the symbol list gets the full element matrix
            // (scale, rotation and position) and is inserted in place of a mesh projection.
            if (viewMan is ViewManTopView && this.replacement2D != null && useReplacement2D)
            {
                V2DObjectList v2DObjectList = this.replacement2D.CreateV2DObjectList();
                v2DObjectList.Transform(this.transformation.Matrix);
                viewMan.InsertV2DObjectList(this, v2DObjectList);

                return;
            }

            //By now in viewman new mesh object was created and representation
            //of object was inserted with "viewMan.InsertRepresentation(this);"
            //This needs to be changed to add objects to cache of TopView cursor by "Place/Copy object"-tool.
            Matrix4 invViewTrans = viewMan.Transform.Inverse();
            // While the top-view place-object tool is active, its cursor cache is tried first: a
            // dictionary keyed by the view's GUID string, holding a dictionary keyed by fileName.
            // A cached projection is cloned and moved to the element's translation, mapped into
            // view coordinates by the inverse view transform, which skips projecting the mesh
            // again. Any miss along the way falls through to the projection below.
            if(viewMan is ViewManTopView && Document != null && Document.ToolStack != null)
            {
                Tool currentTool = Document.ToolStack.Peek();
                if(currentTool != null && currentTool is ToolPlaceObject)
                {
                    CursorBaseObject cursorBaseObj = currentTool.Cursor as CursorBaseObject;
                    if(cursorBaseObj != null)
                    {
                        StringObjectDictionary dict = cursorBaseObj.MeshObjectCache;
                        if(dict != null)
                        {
                            if(dict.ContainsKey(viewMan.ViewManGuid.ToString()) && visualizationObject != null)
                            {
                                dict = dict.GetByKey(viewMan.ViewManGuid.ToString()) as StringObjectDictionary;
                                if(dict != null && dict.ContainsKey(fileName))
                                {
                                    V2DMeshObject oldMesh = dict.GetByKey(fileName) as V2DMeshObject;
                                    if(oldMesh != null)
                                    {
                                        V2DMeshObject newMesh = (V2DMeshObject)oldMesh.Clone();
                                        Vector3 position = transformation.ExtractTranslate();
                                        position.Transform(invViewTrans);
                                        Matrix4 move = new Matrix4();
                                        move.InitTranslated(position.x, position.y, position.z);
                                        newMesh.Transform(move);
                                        viewMan.InsertV2DObject(this, newMesh);
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if(viewMan is ViewManSection)
            {
                ((ViewManSection)viewMan).InsertMeshObject(this, visualizationObject, MeshLineProps,
                    HatchFillProperties.Empty, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable
                    | V2DObjectBehaviorFlags.Snapable);
                return;
            }

            // Generic case, also reached on a cache miss: the mesh is projected at its world
            // position with the inverse view transform and made visible, selectable and snappable.
            V2DMeshObject mesh = new V2DMeshObject(visualizationObject, visualizationObject.GetWorldPosition(),
                invViewTrans, MeshLineProps, V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable
                | V2DObjectBehaviorFlags.Snapable, viewMan.RepresentationFlags);

            viewMan.InsertV2DObject(this, mesh);
        }

        #endregion //virtual 2D Methods

        #region virtual 3D Methods

        /// <summary>
        /// erzeugt die 3D-Darstellung des Raumelements
        /// </summary>
        public override void Insert3DRep(ViewMan3D viewMan)
        {
            // Skipped when a mutator fully encloses the object. Otherwise the element's selection
            // and highlight state is copied onto the node before the node is handed to the 3D
            // view.
            if(IsInvisibleByMutator())
                return;

            ISceneNode node = this.GetVisualizationObject();
            node.Selected = this.objectSelected;
            node.Highlighted = this.objectHighlighted;
            viewMan.InsertVisualizationObject(this, node);
        }

        /// <summary>
        /// liefert die konturformende 2D-Polylinie in der XY-Ebene
        /// </summary>
        public override Poly2 GetPoly2D(ViewMan2D viewMan)
        {
            // When a node exists the outline comes from the mesh through the helper; otherwise the
            // base outline is used.
            if (visualizationObject != null)
            {
                return MeshObjectHelper.GetPoly2DFromVisuObject(viewMan, visualizationObject);
            }
            return base.GetPoly2D(viewMan);
        }

        /// <summary>
        /// liefert Informationen fuer das ToolTip-Fenster
        /// </summary>
        public override ObjectToolTipInfo GetToolTipInfo()
        {
            // Scans the node's non-visual chunks for the info chunk ID and builds tooltip data
            // from each one that decodes. A later matching chunk replaces an earlier result. The
            // image is cloned before the decoded chunk is disposed, so the tooltip keeps its own
            // copy. With no usable result, or an empty one, the base tooltip is returned.
            ObjectToolTipInfo info = null;
            if(visualizationObject != null)
            {
                if(visualizationObject.NonVisualChunks != null)
                {
                    foreach(FileChunk chunk in visualizationObject.NonVisualChunks)
                    {
                        if(chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_INFO)
                        {
                            CygFileInfo infoChunk = CygFile.DecodeInfoChunk(chunk);
                            if(infoChunk != null)
                            {
                                info = new ObjectToolTipInfo();
                                info.ToolTipTitle = infoChunk.ToolTipTitle;
                                info.ToolTipText = infoChunk.ToolTipText;
                                if(infoChunk.ToolTipImage != null)
                                {
                                    info.ToolTipImage = (Image)infoChunk.ToolTipImage.Clone();
                                    infoChunk.Dispose();
                                }
                            }
                        }
                    }
                }
            }
            if(info == null || info.IsEmpty)
            {
                info = base.GetToolTipInfo();
            }

            return info;
        }

        public override string GetToolTipInfoObjectText()
        {
            // Appends the mesh ObjectName to the base text, separated by a colon.
            return string.Format("{0}: {1}", base.GetToolTipInfoObjectText(), Props.ObjectName);
        }

        #endregion //vitual 3D Methods


        /// <summary>
        /// wird entweder durch das Laden oder durch den BUC-Konstruktor aufgerufen und ist ideal um die
        /// Grundstuktur wiederaufzubauen
        /// </summary>
        public override void OnDeserializationFinished()
        {
            // Runs after loading or after the undo constructor. Materials restored into the
            // element list are reassigned to the scene nodes. Light properties with a valid
            // PreviewIndex are written to their light nodes. Mirrored objects get their faces
            // reverted, with an extra RevertFaces(true) for embedded meshes.
            base.OnDeserializationFinished();

            if (visualizationObject != null)
            {
               // Restore references to materials in scene nodes.
               if (this.takeOverMaterials)
               {
                  visualizationObject.ReassignMaterials(this.visualizationMaterials);
               }

                ISceneNodeList nodeList = new SceneNodeList();
                visualizationObject.ExtractLights(nodeList);

               foreach (BaseProperties objProps in this.objectProps)
               {
                   LightSourceProperties objLight = objProps as LightSourceProperties;
                   if (objLight != null)
                   {
                        if (objLight.PreviewIndex >= 0 && objLight.PreviewIndex < nodeList.Count)
                            objLight.CopyValuesTo((ILightNode) nodeList[objLight.PreviewIndex]);
                   }
               }

               if (isMirrored)
               {
                   visualizationObject.RevertFaces();     //< invertieren der Facenwerte

                   if(isEmbeddedObject)
                      visualizationObject.RevertFaces(true);
               }
            }

            // Inside a parent group only the footprint rectangle is adjusted: it is rotated about
            // its own center around the z axis by the z component of the group matrix's decomposed
            // shear vector. The node and transformation are left unchanged.
            if (this.parentGroup != null)
            {
                // Um den Betrag D wird das Objekt beim Laden einer Datei korrekt verschoben.
                // Innerhalb der Gruppe ist es jedoch verdreht, deshalb wird der Winkel
                // anschliessend um D rueck-rotiert.
                Vector3 groupScale;
                Vector3 groupTranslation;
                Vector3 groupRotation;
                Vector3 groupShear;

                this.parentGroup.Transformation.Matrix.Decompose(out groupScale, out groupTranslation, out groupRotation, out groupShear);
                this.objectRect.Rotate(this.objectRect.GetCenter (), Vector3.unitZ, groupShear.z);
            }
        }

        /// <summary>
        /// erstellt eine Kopie des Objektes (fuer die Undo-Verwaltung)
        /// </summary>
        public override object CloneUndo()
        {
            // Undo copy through the copy constructor; unlike Clone, it keeps the same GUID.
            return new BMeshObject(this);
        }

        /// <summary>
        /// liefert den vollstaendigen Namen des Objektes (z.B. innere Tuer)
        /// je nach Sprache
        /// </summary>
        public override string GetTypeName(TypeNameCase nameCase)
        {
            // Singular, plural and genitive names come from resources; any other case goes to the
            // base.
            switch(nameCase)
            {
                case TypeNameCase.Singular:
                {
                    return ResourceHelper.GetString("strMeshObjectSingular");
                }
                case TypeNameCase.Plural:
                {
                    return ResourceHelper.GetString("strMeshObjectPlural");
                }
                case TypeNameCase.Genitive:
                {
                    return ResourceHelper.GetString("strMeshObjectGenitive");
                }
            }
            return base.GetTypeName(nameCase);
        }

        #region create visualization object
        /// <summary>
        /// liefert das 3D-Modell fuer die Visualisierung.
        /// Es muss zuvor durch BuildModel erzeugt werden.
        /// </summary>
        public override ISceneNode GetVisualizationObject()
        {
            // Returns the stored node without building it. It may be missing after a preview-only
            // load or a group load whose mesh was not found.
            return this.visualizationObject;
        }

        /// <summary>
        /// Die Darstellung wird entweder beim Laden eines neuen Projektes oder beim Beenden des
        /// Programms notwendig. Beim Laden kann dabei bereits auf neue Darstellungen umgeschaltet
        /// worden sein, die mit dem Aufruf von DisposeRep nicht freigegeben werden duerfen. Dies ist
        /// sichergestellt, falls die Darstellungsvariablen null gesetzt werden.
        /// </summary>
        public override void DisposeVisualizationObject(bool disposeVisualizationMaterials)
        {
        }
        #endregion

        #region get/set
        /// <summary>
        /// liefert die Umhuellende des Objektes nur bezogen auf die Breite und Tiefe
        /// </summary>
        public override IBounds GetBounds()
        {
            // Uses the node's world bounds when there is a node, otherwise the base bounds.
            if (visualizationObject != null)
            {
                return visualizationObject.WorldBounds;
            }
            return base.GetBounds();
        }

        /// <summary>
        /// abfrage, ob das Element nicht dargestellt werden darf
        /// </summary>
        public override bool IsInvisibleByMutator()
        {
            // True when any referenced mutator reports that it fully encloses the node's non-empty
            // world bounds. With no mutators, no node or empty bounds the object counts as
            // visible. Both insert methods stop early on true.
            if(MutatorReferences != null && visualizationObject != null)
            {
                IBounds box = GetBounds();
                if(box != null && !box.Empty)
                {
                    foreach(IMutatorObject mutator in MutatorReferences)
                    {
                        if(mutator.CheckBounds(box) == BoundsIntersectionType.Enclosure)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// liefert eine Kopie des Grundobjektes ohne Bindung an das BUS
        /// </summary>
        public override object Clone()
        {
            // Unlike CloneUndo, the copy gets a fresh GUID, and its node is restamped so it is not
            // matched with the source.
            BMeshObject newBase = new BMeshObject(this);
            newBase.objectGuid = Guid.NewGuid();

            if (newBase.visualizationObject != null)
            {
                newBase.visualizationObject.GUID = newBase.objectGuid;
            }

            return newBase;
        }

        /// <summary>
        /// speichert das Objekt
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The version is set before the base writes it, so saved data carries ObjectVersion
            // 100, which the loader needs before it reads "isMirrored".
            base.ObjectVersion = BMeshObject.SerializationVersion;
            base.GetObjectData(info, context);
            info.AddValue("FileName", this.fileName);
            info.AddValue("UseReplacement2D", this.useReplacement2D);
            info.AddValue("Replacement2DTrans", this.replacement2DTrans);
            info.AddValue("ItemText", this.itemText);

            // Decides whether mesh bytes go into the stream. A group writer decides first. With
            // OnlyUser it embeds only when the path does not resolve to an absolute name. With any
            // other type, an unresolved path embeds, and otherwise only All embeds. A document
            // writer's "IncludeObjects" option then overrides that choice.
            bool embeddObject = false;

            SerializationContext sContext = context.Context as SerializationContext;
            DocumentWriter documentWriter = (sContext != null) ? sContext.CurrentWriter as DocumentWriter : null;

            string filename = IOManager.IORegistry[CyFileType.Geometry].DefaultPaths.GetAbsolutePath(this.fileName);

            if (sContext?.CurrentWriter is ObjectGroupWriter)
            {
                ObjectGroupWriter groupWriter = (ObjectGroupWriter) sContext?.CurrentWriter;
                if (groupWriter.MeshEmbeddingType == FileEmbeddingType.OnlyUser)
                {
                    embeddObject = (filename == null);
                }
                else if (filename == null || !filename.ToLower().StartsWith (GlobalConfig.CatalogPath.ToLower())&& groupWriter.MeshEmbeddingType == FileEmbeddingType.OnlyUser)
                {
                    embeddObject = true;
                }
                else
                {
                   embeddObject = groupWriter.MeshEmbeddingType == FileEmbeddingType.All;
                }
            }

            // All always embeds and None never does. OnlyUser and ReadOnlyFiles embed only when
            // the path does not resolve. Any other value keeps the earlier decision.
            if(documentWriter != null)
            {
                FileEmbeddingType type = (FileEmbeddingType) documentWriter.WriterOptions["IncludeObjects"];
                if(type == FileEmbeddingType.All)
                {
                    embeddObject = (true);
                }
                else if(type == FileEmbeddingType.None)
                {
                    embeddObject = (false);
                }
                else if(type == FileEmbeddingType.OnlyUser || type == FileEmbeddingType.ReadOnlyFiles)
                {
                    embeddObject = (filename == null);
                }
            }

            // Embedding writes the node with the geometry writer registered for the .cyg extension
            // into memory. If the writer is missing or Write reports failure, the flag is cleared,
            // so the stored flag always matches whether "EmbeddedObjectData" was written.
            if (embeddObject)
            {
                ISceneNodeWriter sceneWriter =
                    IOManager.IORegistry[CyFileType.Geometry].FindWriterByExtension("x.cyg") as ISceneNodeWriter;

                if (sceneWriter != null)
                {
                    MemoryStream stream = new MemoryStream();
                    if (sceneWriter.Write(this.visualizationObject, stream, null))
                    {
                        info.AddValue("EmbeddedObjectData", stream.ToArray());
                    }
                    else
                    {
                        embeddObject = false;
                    }
                }
                else
                {
                    embeddObject = false;
                }
            }

            // Written after the embedding attempt so it records the real outcome; the loader reads
            // it only when its version check passes or a group loader is active.
            info.AddValue("EmbeddedObject", embeddObject);
            info.AddValue("isMirrored", isMirrored);
        }
        #endregion //get/set

        #region IItemTextProvider interface

        public string ItemText
        {
            get { return itemText; }
            set { itemText = value; }
        }

        #endregion //IItemTextProvider interface

        #region IDrawingPropsTarget interface

        /// <summary>
        /// Only the replacement symbol's objects take the new line and fill properties, each
        /// through DrawUtil. Without a symbol nothing changes, and mesh projections keep the shared
        /// line style.
        /// </summary>
        public void ApplyDrawingProps(ApplyDrawingPropsFlags flags, LineProperties lineProps, FillProperties fillProps)
        {
            if (this.replacement2D != null)
            {
                foreach(V2DObject v2dObject in this.replacement2D.V2DObjects)
                {
                    DrawUtil.ApplyDrawingProps(flags, lineProps, fillProps, v2dObject.LineProps, v2dObject.FillProps);
                }
            }
        }

        #endregion //IDrawingPropsTarget interface

        #region properties

        /// <summary>
        /// liefert die Naehrungsabmessungen des Objekts
        /// </summary>
        public Vector3 ReplacementDim
        {
            get
            {
                // Load-time extents of the mesh, the same values the scale calculation divides by.
                return this.replacementDim;
            }
        }

        public override Poly3ExList FacesPolys
        {
            get
            {
                // Face polygons are built on first access and then reused; BuildFacePolys returns
                // early while the list holds entries.
                BuildFacePolys();
                return this.solidFacePolys;
            }
        }

        [AssignableProperty(typeof(ResourceHelper), "strMeshObjectDimensions",
            AssignablePropertyType.Spatial)]
        public MeshObjectProperties Props
        {
            get
            {
                // First MeshObjectProperties in the property list, or null when there is none;
                // many callers throw or return early on null.
                return this.objectProps.GetTypedObject(typeof(MeshObjectProperties)) as MeshObjectProperties;
            }
        }

        [AssignableProperty(typeof(ResourceHelper), "strMeshObjectMaterials", AssignablePropertyType.Materials)]
        public MaterialProxy TransferMaterials
        {
            get
            {
                // Wraps the element's material list for material assignment.
                return new MaterialProxy(this.visualizationMaterials);
            }
        }

        public string Filename
        {
            get
            {
                return fileName;
            }
        }

        #endregion //properties


        #region private Methods
        /// <summary>
        /// Walks the node tree depth-first. Each face of a node's display list becomes one Poly3Ex
        /// holding a single triangle, with its three vertices transformed by that node's world
        /// matrix into world space. The list is created on first use and then appended to for every
        /// node and child.
        /// </summary>
        private void BuildFacePolys(ISceneNode currentNode)
        {
            if(currentNode == null)
                return;

            if(this.solidFacePolys == null)
            {
                this.solidFacePolys = new Poly3ExList();
            }

            IDisplayList displaylist = currentNode.DisplayList;
            if(displaylist != null)
            {
                Matrix4 matrix = new Matrix4(currentNode.WorldTransform.Matrix);
                Matrix4 rot_Matrix = new Matrix4(matrix);
                rot_Matrix[3, 0] = 0;
                rot_Matrix[3, 1] = 0;
                rot_Matrix[3, 2] = 0;

                Vector3 pt1 = new Vector3();
                Vector3 pt2 = new Vector3();
                Vector3 pt3 = new Vector3();


                for(int i = 0; i < displaylist.FaceCount; i++)
                {
                    int v1 = 0,
                        v2 = 0,
                        v3 = 0;

                    displaylist.GetFace(i, ref v1, ref v2, ref v3);

                    displaylist.GetVertex(v1, pt1);
                    displaylist.GetVertex(v2, pt2);
                    displaylist.GetVertex(v3, pt3);

                    Vector3 pt1_trans = pt1.Transformed(matrix);
                    Vector3 pt2_trans = pt2.Transformed(matrix);
                    Vector3 pt3_trans = pt3.Transformed(matrix);

                    Poly3 edit_Poly = new Poly3();
                    Poly3Ex edit_PolyEx = new Poly3Ex();
                    edit_Poly.Points.Add(pt1_trans);
                    edit_Poly.Points.Add(pt2_trans);
                    edit_Poly.Points.Add(pt3_trans);
                    edit_PolyEx.AddPoly(edit_Poly);

                    this.solidFacePolys.Add(edit_PolyEx);
                }
            }

            // Account for child nodes
            for(int i=0; i<currentNode.ChildCount; i++)
            {
                BuildFacePolys (currentNode.GetChild(i));
            }
        }

        private void BuildFacePolys()
        {
            // A non-empty list means the faces were already built, so nothing is added twice.
            if(this.solidFacePolys.Count > 0)
            {
                return;
            }

            if(this.visualizationObject == null)
            {
                return;
            }

            BuildFacePolys(this.visualizationObject);
        }

        /// <summary>
        /// Adds each node's face and vertex counts to the properties and recurses into every
        /// non-null child. Each recursed child adds one to SubobjectCount at any depth, and the
        /// root itself is not counted. Materials are counted once across the tree through
        /// matListAll. Base textures and normal maps are counted once through texListAll, and only
        /// when their material is first seen. Example: a root with two mesh children sharing one
        /// textured material gives 2 sub-objects, 1 material and 1 texture.
        /// </summary>
        private void CountObjectData(ISceneNode currentNode, IMaterialList matListAll, ITextureList texListAll)
        {
            if(currentNode == null)
                return;

            MeshObjectProperties props = this.Props;
            if(props == null)
                return;

            IDisplayList displaylist = currentNode.DisplayList;
            if(displaylist != null)
            {
                props.AreaCount += displaylist.FaceCount;
                props.PointCount += displaylist.VertexCount;

                if(matListAll.IndexOf(displaylist.Material) < 0)
                {
                    props.MaterialCount += 1;

                    matListAll.Add(displaylist.Material);

                    if (displaylist.Material.BaseTexture != null &&
                        texListAll.IndexOf(displaylist.Material.BaseTexture) < 0)
                    {
                        props.TextureCount += 1;

                        texListAll.Add(displaylist.Material.BaseTexture);
                    }
                    if (displaylist.Material.NormalMap != null &&
                        texListAll.IndexOf(displaylist.Material.NormalMap) < 0)
                    {
                        props.TextureCount += 1;

                        texListAll.Add(displaylist.Material.NormalMap);
                    }

                }
            }

            // Account for child nodes
            for(int i=0; i<currentNode.ChildCount; i++)
            {
                if(currentNode.GetChild(i) != null)
                {
                    props.SubobjectCount += 1;
                    CountObjectData(currentNode.GetChild(i), matListAll, texListAll);
                }
            }
        }

        /// <summary>
        /// Zeroes all counters and counts from the root with fresh lists, so repeated calls do not
        /// accumulate. Without properties it does nothing.
        /// </summary>
        private void RecalculateObjectData()
        {
            MeshObjectProperties props = this.Props;
            if(props == null)
                return;

            props.SubobjectCount = 0;
            props.AreaCount = 0;
            props.PointCount = 0;
            props.MaterialCount = 0;
            props.TextureCount = 0;

            IMaterialList matListAll = new MaterialList();
            ITextureList texListAll = new TextureList();

            CountObjectData(this.visualizationObject, matListAll, texListAll);
        }

        /// <summary>
        /// berechnet die Replacement-2D-Darstellung der Oberflaechen OL, UL und OZ
        /// </summary>
        private void BuildReplacement2D()
        {
            // If the root has no non-visual chunks and exactly one child, the child is searched
            // for the symbol chunk instead. That is the shape the group wrapping produces when it
            // wraps a loaded node.
            try
            {
                ISceneNode visu = this.visualizationObject;
                if((visu.NonVisualChunks == null || visu.NonVisualChunks.Count < 1)
                    && visu is IGroupNode && (visu as IGroupNode).ChildCount == 1)
                {
                    visu = (visu as IGroupNode).GetChild(0);
                }
                PersistentSymbol symbolChunk = SymbolLoader.ReadSymbolChunkFromSceneNode(visu);
                // Without a symbol chunk the symbol is cleared, and the 2D methods project the
                // mesh instead.
                if (symbolChunk == null)
                {
                    // wenn kein Symbol im CYG-File definiert ist, Symbol aus Geometrie des Objektes
                    // ermitteln
                    this.replacement2D = null;
                    return;
                }
                else
                {
                    // A symbol with no objects is kept but gets neither its own transformation nor
                    // scaling.
                    this.replacement2D = new Replacement2D(symbolChunk.V2DObjects);
                    if (this.replacement2D.V2DObjects.Count > 0)
                    {
                        // The symbol chunk's own transformation is applied unless it is null or
                        // the identity matrix.
                        if ((symbolChunk.Transformation != null) && (symbolChunk.Transformation != Matrix4.identityMatrix))
                        {
                            this.replacement2D.Transform(symbolChunk.Transformation);
                        }

                        // ScaleToObject stretches the symbol's bounding box to the mesh extents in
                        // x and y, leaving z at 1. Example: a box of 1 by 0.5 and extents of 2 by
                        // 1 give factors 2 and 2.
                        if (symbolChunk.ScaleToObject)
                        {
                            V2DBoundingBox boundingBox = this.replacement2D.V2DObjects.GetBoundingBox();

                            if (replacementDim != null)
                            {
                                double scaleX = replacementDim.x / boundingBox.Width;
                                double scaleY = replacementDim.y / boundingBox.Height;

                                Matrix4 scaleMatrix = new Matrix4();
                                scaleMatrix.InitScaled(scaleX, scaleY, 1);
                                this.replacement2D.Transform(scaleMatrix);
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception leaves the object without a symbol and is logged.
                this.replacement2D = null;
                Logging.Log(this, ex);
            }
        }

        /// <summary>
        /// initialisiert die Eigenschaften der Datenstruktur
        /// </summary>
        private void CreateProps()
        {
            // The new properties are added to the list before they are filled, because InitProps
            // walks objectProps for existing light properties.
            MeshObjectProperties meshProps = new MeshObjectProperties();
            objectProps.Add (meshProps);
            InitProps(meshProps);
        }

        /// <summary>
        /// Aktualisiert das Props-Objekt mit den Angaben aus der Visualisierung.
        /// </summary>
        private void ResetProps()
        {
            // Refills the existing MeshObjectProperties from the current node, as after a mesh
            // reload.
            InitProps(Props);
        }

        /// <summary>
        /// Fills the properties from the node. Extents x, y and z become Width, Depth and Height.
        /// HeightFloor is the node's DefaultZ minus half the height, so DefaultZ 1.2 and Height 0.8
        /// give 0.8. ScaleDistorted is reset to false.
        /// </summary>
        private void InitProps(MeshObjectProperties meshProps)
        {
            meshProps.FileName = this.fileName;
            meshProps.ObjectName = this.visualizationObject.Name;

            Vector3 extends = visualizationObject.GetWorldExtends();
            meshProps.Width = extends.x;
            meshProps.Height = extends.z;
            meshProps.Depth = extends.y;
            meshProps.DropMode = visualizationObject.DropMode;
            meshProps.HeightFloor = visualizationObject.DefaultZ - 0.5 * extends.z;
            meshProps.ObjectInfo = visualizationObject.NonVisualChunks;
            // nur zur Sicherheit noch einmal setzen
            meshProps.ScaleDistorted = false;

            // Existing light properties are collected in list order and reused, by position, for
            // the node's lights in ExtractLights order. Lights beyond the existing count get new
            // properties added to objectProps.
            List<LightSourceProperties> oldLights = new List<LightSourceProperties>();
            foreach (BaseProperties objProps in objectProps)
            {
                LightSourceProperties oldLight = objProps as LightSourceProperties;
                if (oldLight != null)
                    oldLights.Add(oldLight);
            }

            ISceneNodeList nodeList = new SceneNodeList();
            visualizationObject.ExtractLights(nodeList);

            if(nodeList.Count > 0)
            {
                int previewIndex = 0;
                foreach(ISceneNode node in nodeList)
                {
                    // Each extracted node is cast directly to ILightNode, and each light
                    // property's PreviewIndex is its position in the extracted list.
                    ILightNode lightNode = (ILightNode) node;
                    LightSourceProperties lightProps = previewIndex < oldLights.Count ? oldLights[previewIndex] :
                        new LightSourceProperties(typeof(BMeshObject), 0);
                    lightProps.CopyValuesFrom(lightNode);

                    lightProps.PreviewIndex = previewIndex;
                    if (previewIndex >= oldLights.Count)
                        objectProps.Add(lightProps);

                    previewIndex += 1;
                }
            }

            // Light properties left over after the node's lights have been matched get
            // PreviewIndex -1, which the range checks elsewhere skip. Example: three old
            // properties and two lights leave the third at -1.
            for (int i = nodeList.Count; i < oldLights.Count; i++)
                oldLights[i].PreviewIndex = -1;

            // Counts are refreshed, since the properties may belong to a new mesh.
            RecalculateObjectData(); // rekalkulieren von Flaechen
        }

        /// <summary>
        /// Tests the eight corners of the node's world bounding box against each plane. A null
        /// plane array throws. Null planes are skipped. With no node the result is false.
        /// </summary>
        protected bool InsideClipPlanes(Plane[] clippingPlanes)
        {
            if (clippingPlanes == null)
                throw new BaseArgumentNullException("clippingPlanes");

            if (this.visualizationObject == null)
            {
                return false;
            }

            IBounds box = this.visualizationObject.WorldBounds;
            Vector3 minBox = box.BoxMin;
            Vector3 maxBox = box.BoxMax;

            Vector3 point1 = new Vector3(minBox.x, minBox.y, minBox.z);
            Vector3 point2 = new Vector3(minBox.x, maxBox.y, minBox.z);
            Vector3 point3 = new Vector3(maxBox.x, maxBox.y, minBox.z);
            Vector3 point4 = new Vector3(maxBox.x, minBox.y, minBox.z);

            Vector3 point5 = new Vector3(minBox.x, minBox.y, maxBox.z);
            Vector3 point6 = new Vector3(minBox.x, maxBox.y, maxBox.z);
            Vector3 point7 = new Vector3(maxBox.x, maxBox.y, maxBox.z);
            Vector3 point8 = new Vector3(maxBox.x, minBox.y, maxBox.z);

            foreach (Plane clipPlane in clippingPlanes)
            {
                if (clipPlane != null)
                {
                    // The nested checks return false as soon as one plane has all eight corners on
                    // a side other than Back or OnPlane. If no plane does, the result is true,
                    // which also holds for an empty array.
                    Util.PlaneSide point1_side = clipPlane.GetPlaneSide(point1);
                    if (point1_side != Util.PlaneSide.Back && point1_side != Util.PlaneSide.OnPlane)
                    {

                        Util.PlaneSide point2_side = clipPlane.GetPlaneSide(point2);
                        if (point2_side != Util.PlaneSide.Back && point2_side != Util.PlaneSide.OnPlane)
                        {
                            Util.PlaneSide point3_side = clipPlane.GetPlaneSide(point3);
                            if (point3_side != Util.PlaneSide.Back && point3_side != Util.PlaneSide.OnPlane)
                            {
                                Util.PlaneSide point4_side = clipPlane.GetPlaneSide(point4);
                                if (point4_side != Util.PlaneSide.Back && point4_side != Util.PlaneSide.OnPlane)
                                {
                                    Util.PlaneSide point5_side = clipPlane.GetPlaneSide(point5);
                                    if (point5_side != Util.PlaneSide.Back && point5_side != Util.PlaneSide.OnPlane)
                                    {
                                        Util.PlaneSide point6_side = clipPlane.GetPlaneSide(point6);
                                        if (point6_side != Util.PlaneSide.Back && point6_side != Util.PlaneSide.OnPlane)
                                        {
                                            Util.PlaneSide point7_side = clipPlane.GetPlaneSide(point7);
                                            if (point7_side != Util.PlaneSide.Back && point7_side != Util.PlaneSide.OnPlane)
                                            {
                                                Util.PlaneSide point8_side = clipPlane.GetPlaneSide(point8);
                                                if (point8_side != Util.PlaneSide.Back && point8_side != Util.PlaneSide.OnPlane)
                                                {
                                                    return false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        #endregion //private Methods

        /// <summary>
        /// After the base mirror, the flag flips only when GetAbsolutePath returns a non-null path
        /// for fileName. This overload makes no RevertFaces call.
        /// </summary>
        public override void Mirror(Plane plane, bool createUndoEntry)
        {
            base.Mirror(plane, createUndoEntry);

            string filename = IOManager.IORegistry[CyFileType.Geometry].DefaultPaths.GetAbsolutePath(this.fileName);
            // weil Filename wohl gleich null ist -> wird in GetAbsolutePath null geliefert
            if (filename != null)
                this.isMirrored = !this.isMirrored;
        }

        /// <summary>
        /// Reverts the faces right away and flips the flag, which OnDeserializationFinished uses to
        /// revert them again after a reload.
        /// </summary>
        public override void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry)
        {
            base.Mirror(center, axis, createUndoEntry);
            this.visualizationObject.RevertFaces();     //< invertieren der Facenwerte

            isMirrored = !isMirrored;
        }

        /// <summary>
        /// Keeps the node's GUID equal to the element's new GUID.
        /// </summary>
        public override void UpdateObjectGuid()
        {
            base.UpdateObjectGuid();
            this.visualizationObject.GUID = ObjectGuid;
        }

        /// <summary>
        /// Mirrored state, reported so callers can tell the node's faces are reverted.
        /// </summary>
        public override bool VisuObjectReverted
        {
            get
            {
                return isMirrored;
            }
        }

        #region ISnapable interface

        /// <summary>
        /// Snapping is accepted against any other snappable object.
        /// </summary>
        public bool CheckValid(ISnapable otherSnabObject)
        {
            return true;
        }

        /// <summary>
        /// Object can be snapable, but snaping is only possible if position i changed.
        /// </summary>
        public SnapOptions SnapOptions
        {
            get
            {
                return global::SnapOptions.Snapable;
            }
        }

        /// <summary>
        /// Restriction of position change in direction of bounding box.
        /// </summary>
        public Vector3List RestrictedDirs
        {
             get
             {
                return null;
             }
        }

        /// <summary>
        /// Snap geometry exists only in 2D views, as a polygon built from the object's 2D outline;
        /// other views get null.
        /// </summary>
        public IGeo3D GetSnapGeo(ViewMan viewMan = null)
        {
            if (!(viewMan is ViewMan2D))
            {
                return null;
            }
            return new Poly3(GetPoly2D((ViewMan2D) viewMan));
        }

        public List<Type> IncludeSnapTypes
        {
            get
            {
               return null;
            }
        }

        public bool IsMirrored
        {
            get { return isMirrored; }

        }
        #endregion

        #region IReshapeable interface

        /// <summary>
        /// Every reshape modification is allowed.
        /// </summary>
        public bool IsModifiableBy(ReshapeModifications modification)
        {
            return true;
        }

        public bool AlwaysReshape3D
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gives the reshape frame. With a symbol, the untransformed bounding box of a fresh symbol
        /// list is turned into a rectangle and transformed by the element matrix. Without one, the
        /// corners of the footprint rectangle are moved to the origin, rotated back by the z
        /// rotation of the transformation, and then transformed by the full matrix. The result is a
        /// Rect3 built from the polygon's first three points.
        /// </summary>
        public IGeo3D GeometricData
        {
            get
            {
                if (replacement2D != null)
                {  // zweidimensionale Darstellung
                    BBox2 bb = replacement2D.CreateV2DObjectList().GetBoundingBox();
                    Rect3 objectBox = new Rect3(new Vector3(bb.min), bb.Width, bb.Height);

                    objectBox.Transform(transformation.Matrix);
                    return objectBox;
                }
                else // dreidimensionale Darstellung
                {
                    Vector3 objScale;
                    Vector3 objPos;
                    Vector3 objRotation;
                    Vector3 objShear;
                    transformation.Matrix.Decompose(out objScale, out objPos, out objRotation, out objShear);

                    ISceneNode node = this.GetVisualizationObject();
                    Poly3 reshapePoly = null;
                    if (objectRect != null)
                    {
                        Vector3List pts = new Vector3List();
                        pts.Add(new Vector3(objectRect.leftBottom));
                        pts.Add(new Vector3(objectRect.leftTop));
                        pts.Add(new Vector3(objectRect.rightTop));
                        pts.Add(new Vector3(objectRect.RightBottom));

                        reshapePoly = new Poly3(pts);
                        reshapePoly.Closed = true;
                        reshapePoly.Translate(-reshapePoly.GetCenter());
                        reshapePoly.Rotate(reshapePoly.GetCenter (), Vector3.unitZ, -objRotation.z);
                    }
                    else
                    {
                        // Without a footprint rectangle, the node's world bounding box corners are
                        // used.
                        reshapePoly = Poly3.CreateShapeRectangular (
                           node.WorldBounds.BoxMin,
                           node.WorldBounds.BoxMax);
                    }
                    reshapePoly.Transform(transformation.Matrix);

                    return new Rect3(reshapePoly.Points[0], reshapePoly.Points[1], reshapePoly.Points[2]);
                }
            }
        }

        /// <summary>
        /// The plane comes from the symbol's bounding box polygon when there is a symbol, otherwise
        /// from a width-by-depth rectangle at height 0.
        /// </summary>
        public Plane ReshapePlane
        {
            get
            {
                if (replacement2D != null)
                {
                    // zweidimensionale Darstellung
                    BBox2 bb = this.replacement2D.CreateV2DObjectList().GetBoundingBox();
                    return new Plane(new Poly3(bb.CreatePolygon()));
                }
                else
                {
                    // dreidimensionale Darstellung
                    ISceneNode node = this.GetVisualizationObject();
                    return new Plane(Poly3.CreateShapeRectangular(node.WorldBounds.BoxWidth,
                                                                    node.WorldBounds.BoxDepth,
                                                                    0.0));
                }
            }
        }

        public bool IsReshapeableNumeric
        {
           get
           {
              return true;
           }
        }

        /// <summary>
        /// Reshaping is offered in 2D views only.
        /// </summary>
        public AllowedReshapeViews AllowedViews
        {
            get
            {
                return AllowedReshapeViews.View2D;
            }
        }

        public bool ResizeAtOnce
        {
            get
            {
                return false;
            }
        }

        public override void Select(ViewMan viewMan)
        {
            base.Select(viewMan);
        }

        /// <summary>
        /// In a 2D view the representation is removed and inserted again on deselect, so the view
        /// holds a freshly built one.
        /// </summary>
        public override void Deselect(ViewMan viewMan)
        {
            base.Deselect (viewMan);
            if (viewMan is ViewMan2D)
            {
                // representation destroy, rebuild in void OnMouseDown(MouseEventArgs e)
                   viewMan.RemoveBaseObject (this, true); // vormals: true
                   viewMan.InsertRepresentation(this);
            }
        }

        /// <summary>
        /// Reshaping needs old and new Rect3 frames and does nothing after the base call otherwise.
        /// The new rectangle's width and height become Width and Depth, and the shift of its center
        /// moves the position in x and y only. For example, a center moving from (0,0) to (1,0.5)
        /// moves the object by 1 and 0.5. The scale is recomputed like in OnAppliedData, and the
        /// transformation is rebuilt as scale, rotate, move.
        /// </summary>
        public override void Reshape(BaseObjectEventDataReshaped reshapeData, bool createUndoEntry)
        {
            base.Reshape(reshapeData, createUndoEntry);

            Rect3 oldGeo = reshapeData.oldGeo as Rect3;
            Rect3 newGeo = reshapeData.newGeo as Rect3;
            if (newGeo == null || oldGeo == null)
            {
                return;
            }

            MeshObjectProperties props = this.Props;

            Line3 centerTransLine = new Line3(oldGeo.GetCenter(), newGeo.GetCenter());
            double movex = centerTransLine.p2.x - centerTransLine.p1.x;
            double movey = centerTransLine.p2.y - centerTransLine.p1.y;
            props.Width = newGeo.Width;
            props.Depth = newGeo.Height;

            Vector3 objScale;
            Vector3 objPos;
            Vector3 objRotation;
            Vector3 objShear;
            transformation.Matrix.Decompose(out objScale, out objPos, out objRotation, out objShear);

            objScale.x = Util.NearZero(replacementDim.x) ? visuScale.x : visuScale.x * props.Width / replacementDim.x;
            objScale.y = Util.NearZero(replacementDim.y) ? visuScale.y : visuScale.y * props.Depth / replacementDim.y;
            objScale.z = Util.NearZero(replacementDim.z) ? visuScale.z : visuScale.z * props.Height / replacementDim.z;

            objPos.x += movex;
            objPos.y += movey;

            transformation.Reset();
            transformation.Scale(objScale);
            transformation.Rotate(objRotation);
            transformation.Move(objPos);

            this.visualizationObject.TransformControl.Reset();  // must be ; wegen parent
            this.visualizationObject.TransformControl.SetTransform(this.transformation);

            // ScaleDistorted is set when any two axis scales differ by more than 1e-05, as with 2,
            // 2 and 1. It is never cleared here; InitProps resets it.
            if (Util.Abs(objScale.x - objScale.y) > 1e-05
                || Util.Abs(objScale.x - objScale.z) > 1e-05
                || Util.Abs(objScale.y - objScale.z) > 1e-05)
            {
                this.Props.ScaleDistorted = true;
            }
        }
        #endregion
    }
}
