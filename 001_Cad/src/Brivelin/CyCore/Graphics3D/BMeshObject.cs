/*
 * Wraps a 3D model, loaded from a model file, from data embedded in a saved document, or from a
 * given scene node, as a placeable plan element that can resize, drop, mirror, snap and serialize.
 * Every construction path makes the node a group root, centers it (the plain scene-node wrap skips
 * this), records its base scale and extents, and tags it with the element GUID. Then LoadProps
 * builds the dimension and light properties and LoadReplacement2D reads an optional 2D top-view
 * symbol. Property edits reach OnAppliedData, which rebuilds the transformation from those stored
 * base values. The 2D path either draws the symbol or projects the mesh, and GetObjectData decides
 * whether the model bytes are embedded in the saved document.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using Brivelin.CyUtil.Serialization;

using Brivelin.CyCore.Collections;
using Brivelin.CyCore.Cursors;
using Brivelin.CyCore.Serialization;
using Brivelin.CyCore.V2D;
using Brivelin.CyCore.Text;
using Brivelin.CyGUI.Base;
using Brivelin.CyGUI.Drawing;
using Brivelin.CyMath;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Attributes;
using Brivelin.CyUtil.IO;
using Brivelin.CyVisu.Collections;
using Brivelin.CyVisu.Files;
using Brivelin.CyVisu.Mutators;
using Brivelin.CyVisu.Public;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyCore.Hatchures;

//! \defgroup BasicIO_Meshobject Meshobject
//! \ingroup BasicIO
//!
//! Class: \ref CyCore.Meshobject.BMeshObject "BMeshObject"

//! \defgroup CyCore_Meshobject Meshobject
//! \ingroup CyCore
//! This is somewhat like BRoom, just that this class is used for .cyg models.
//! For instance furniture.



namespace Brivelin.CyCore.Graphics3D
{
    /// <summary>
    /// This Object type represents single mesh objects within the plan, as for example furniture.
    /// A BMeshObject is either loaded from a .cyg file (or its embedded copy) or created from a scene node.
    /// This class contains methods to create a 2D representation for all current \link CyCore_Views viewports\endlink,
    /// and to provide the visualization tree.
    /// </summary>
    //! \ingroup BasicIO_Meshobject
    // @cond VER_8_0
    [Serializable]
    [ClassVersion(100)]
    // @endcond
    public class BMeshObject : BConstructionalElement, IItemTextProvider, IDrawingPropsTarget, ISnapable
    {
        #region Private Fields
        /// <summary>
        /// Optional 2D symbol read from the model's symbol chunk; stays null when the model carries
        /// none or reading fails, and every 2D path then falls back to projecting the mesh.
        /// </summary>
        private Replacement2D his;
        /// <summary>
        /// World extents of the centered model at load time; OnAppliedData divides the requested
        /// dimensions by these, and LoadReplacement2D scales the symbol to them.
        /// </summary>
        private readonly Vector3 visualizationObjectRealDim;
        /// <summary>
        /// Diagonal entries of the loaded node's world matrix, taken as the base scale that
        /// OnAppliedData multiplies by the ratio of requested to loaded size.
        /// </summary>
        private readonly Vector3 visualizationObjectScale;
        private string itemText;
        /// <summary>
        /// Toggled by both Mirror overloads, saved as "isMirrored", and used after loading to
        /// reverse the faces again.
        /// </summary>
        private bool mirrored;
        private const int CurrentObjectVersion = 100;
        /// <summary>
        /// Set only by the deserialization constructor, and true only when the model was read from
        /// embedded bytes rather than from a file.
        /// </summary>
        private bool embeddedObject;
        /// <summary>
        /// Path relative to the model default paths when one can be computed, otherwise the path as
        /// given; it also serves as the key into the placement cursor's 2D cache.
        /// </summary>
        protected string fileName = "";
        /// <summary>
        /// Lets the top-view paths choose the 2D symbol over the projected mesh; it is copied and
        /// serialized as "UseReplacement2D".
        /// </summary>
        private bool use_his = true;
        private readonly Transform3D his_trans = new Transform3D();
        /// <summary>
        /// Always true here; it makes clones deep-copy materials and makes constructors collect the
        /// node's materials into visualizationMaterials.
        /// </summary>
        private readonly bool SearchableMaterials = true;
        #endregion

        #region Public Constructors
        /// <summary>
        /// Initialize MeshObject
        /// </summary>
        /// <param name="doc"> Document </param>
        /// <param name="objectFileName"> Path and file name of the .cyg file to load from. </param>
        public BMeshObject(Document doc, string objectFileName)
            : base(doc)
        {
            // The model is loaded first because every later step reads the node's transform,
            // extents, name and chunks.
            visualizationObject = Brivelin.CyVisu.Public.SceneManager.LoadSceneNode(objectFileName);
            if (visualizationObject == null)
            {
                // A file that cannot be loaded aborts construction instead of leaving an element
                // without geometry.
                throw new BaseInvalidOperationException();
            }

            // A lone mesh node is placed under a new group so the root is always a group;
            // LoadReplacement2D relies on this when it looks one level down for the symbol chunk.
            if (!(visualizationObject is IGroupNode))
            {
                IGroupNode group = SceneManager.CreateGroupNode();
                visualizationObject.Parent = group;
                visualizationObject = group;
            }

            // Centering comes before the scale and extents are read, so both describe the centered
            // model.
            visualizationObject.HardCenterObject();

            // Only the matrix diagonal is kept; OnAppliedData later multiplies these values by the
            // size ratios.
            visualizationObjectScale = new Vector3(
                visualizationObject.WorldTransform.Matrix[0, 0],
                visualizationObject.WorldTransform.Matrix[1, 1],
                visualizationObject.WorldTransform.Matrix[2, 2]
                );

            // These extents are the reference size: later property widths, depths and heights are
            // divided by them.
            visualizationObjectRealDim = visualizationObject.GetWorldExtends();

            // The element transformation starts out equal to the node's world transform, so the
            // element and the node agree before any property edit.
            transformation.CopyValuesFrom(visualizationObject.WorldTransform);

            // Storing a relative path keeps the reference portable across installations; an empty
            // result means no default path applies, and the full path is kept instead.
            fileName =
                IOManager.IORegistry[CyFileType.Model].DefaultPaths.GetRelativePath(objectFileName);
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = objectFileName;
            }
            // The node carries the element GUID so a pick in the 3D view can be traced back to
            // this element.
            visualizationObject.GUID = ObjectGuid;
            visualizationObject.Selectable = true;
            visualizationObject.LockDispose = true;

            // LoadProps needs fileName and the centered node, so it must follow both; it also adds
            // one light property per light in the model.
            LoadProps();

            // Test if we could load a replacement file
            his_trans = new Transform3D();
            // The extents above are already set, which the symbol's ScaleToObject option needs.
            LoadReplacement2D();

            if (SearchableMaterials)
            {
                // The list is cleared first so that only this node's materials are collected.
                ClearVisualizationMaterials();
                visualizationObject.ExtractMaterials(visualizationMaterials);
            }

            // A new element starts with no item text; only the copy constructor and
            // deserialization restore a stored one.
            itemText = string.Empty;
        }

        /// <summary>
        /// Builds the element from an existing scene node; unlike the file constructor, an empty
        /// file name is allowed and stored as empty, which then matches no cache entry and no
        /// resolvable model file.
        /// </summary>
        public BMeshObject(Document doc, ISceneNode sceneNode, string objectFileName) : base(doc)
        {
            // The given node itself becomes the visualization object; it is not cloned, so this
            // element changes that node directly.
            visualizationObject = sceneNode;
            if (visualizationObject == null)
            {
                throw new BaseInvalidOperationException();
            }

            if (!(visualizationObject is IGroupNode))
            {
                IGroupNode group = SceneManager.CreateGroupNode();
                visualizationObject.Parent = group;
                visualizationObject = group;
            }

            visualizationObject.HardCenterObject();

            visualizationObjectScale = new Vector3(
                visualizationObject.WorldTransform.Matrix[0, 0],
                visualizationObject.WorldTransform.Matrix[1, 1],
                visualizationObject.WorldTransform.Matrix[2, 2]
                );

            visualizationObjectRealDim = visualizationObject.GetWorldExtends();

            transformation.CopyValuesFrom(visualizationObject.WorldTransform);

            // An element built from a node has no file behind it, so no relative path is computed.
            if (string.IsNullOrEmpty(objectFileName))
            {
                fileName = "";
            }
            else
            {
                fileName =
                    IOManager.IORegistry[CyFileType.Model].DefaultPaths.GetRelativePath(objectFileName);
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = objectFileName;
                }
            }
            // Uses the objectGuid field directly, where the file constructor reads the ObjectGuid
            // property.
            visualizationObject.GUID = objectGuid;
            visualizationObject.Selectable = true;
            visualizationObject.LockDispose = true;

            LoadProps();

            // Test if we could load a replacement file
            his_trans = new Transform3D();
            LoadReplacement2D();

            if (SearchableMaterials)
            {
                ClearVisualizationMaterials();
                visualizationObject.ExtractMaterials(visualizationMaterials);
            }

            itemText = string.Empty;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="source"> Source MeshObject </param>
        public BMeshObject(BMeshObject source)
            : base(source)
        {
            // Copied first so any file-based step that follows sees the source's model path.
            fileName = source.fileName;

            // Deep copy required for section visualizations, esp. for material replacement.
            visualizationObject = source.visualizationObject.Clone(SearchableMaterials, false);
            if (visualizationObject == null)
            {
                throw new BaseInvalidOperationException();
            }
            visualizationObject.GUID = ObjectGuid;
            visualizationObject.Selectable = true;
            visualizationObject.LockDispose = true;

            // The clone's own transform is reset and replaced by the copied element
            // transformation, so the copy sits exactly where the source did.
            visualizationObject.TransformControl.Reset();
            visualizationObject.TransformControl.SetTransform(transformation);

            // Base scale and extents are copied, not re-measured, because the clone already
            // carries the source's scaling and would give different values.
            visualizationObjectScale = new Vector3(source.visualizationObjectScale);

            // The properties come from the base copy; without a MeshObjectProperties entry the
            // element cannot be sized or dropped, so construction fails.
            MeshObjectProperties props = Props;
            if (props == null)
            {
                throw new BaseInvalidOperationException();
            }
            visualizationObject.Name = props.ObjectName;
            // Recomputes the face, point, material, texture and subobject counts from the cloned
            // node.
            UpdateProps();
            visualizationObject.DropMode = props.DropMode;
            visualizationObject.DefaultZ = props.HeightFloor;
            // Points the properties at the clone's chunks instead of the source node's.
            props.ObjectInfo = visualizationObject.NonVisualChunks;

            use_his = source.use_his;
            visualizationObjectRealDim = new Vector3(source.visualizationObjectRealDim);
            his_trans = new Transform3D(source.his_trans);

            // The 2D representation may not have been loaded.
            if (source.his != null)
            {
                his = new Replacement2D(source.his);
            }

            if (SearchableMaterials)
            {
                ClearVisualizationMaterials();
                visualizationObject.ExtractMaterials(visualizationMaterials);
            }

            // Item text and mirror state are plain values and are copied as they are.
            itemText = source.itemText;

            mirrored = source.mirrored;
        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        protected BMeshObject(SerializationInfo info, StreamingContext c) : base(info, c)
        {



            // This local shadows the field; it may be replaced by a migration path below and is
            // written to the field only once loading has succeeded.
            string fileName = (String) info.GetValue("FileName", typeof (String));

            embeddedObject = false;
            try
            {
                // Only files of version 0.5 or later store the embedded flag; for older files, or
                // if reading it throws, the flag stays false and the model is loaded by path.
                if (DocumentLoader.CheckFileVersion(c, 0, 5)) // file version 0.5 was used as release for the new file format
                {
                    embeddedObject = (bool) info.GetValue("EmbeddedObject", typeof (bool));
                }
            }
            catch
            {
            }


            if (embeddedObject)
            {
                // Embedded data is read with the loader registered for the model extension, found
                // by a sample file name.
                Byte[] data = (byte[]) info.GetValue("EmbeddedObjectData", typeof (byte[]));
                if (data == null)
                {
                    // A missing data entry is reported with the stored file name so the error can
                    // name the model.
                    throw new ObjectFileNotFoundException("Object file not found.", fileName);
                }
                ISceneNodeLoader loader = IOManager.IORegistry[CyFileType.Model].FindLoaderByExtension("x.cyg") as ISceneNodeLoader;
                if (loader == null)
                {
                    throw new ObjectFileNotFoundException("Object file not found.", fileName);
                }
                MemoryStream ms = new MemoryStream(data);

                // The embedded node is used as loaded: it is neither wrapped in a group nor
                // centered here.
                visualizationObject = loader.Load(ms);
                if (visualizationObject == null)
                {
                    throw new ObjectFileNotFoundException("Object file not found.", fileName);
                }
            }
            else
            {
                // Without embedded data, the file name is the only way to locate the model.
                if (string.IsNullOrEmpty(fileName))
                {
                    throw new BaseInvalidOperationException();
                }

                visualizationObject = SceneManager.LoadSceneNode(fileName);
                if (visualizationObject == null)
                {
                    // When the stored path no longer loads, a file name supplied through migration
                    // options in the serialization context is tried; if that succeeds, it replaces
                    // the stored name.
                    SerializationContext context = c.Context as SerializationContext;
                    if (context != null)
                    {
                        MigrationOptions migOpts = context.Tag as MigrationOptions;
                        if (migOpts != null)
                        {
                            visualizationObject = SceneManager.LoadSceneNode(migOpts.FileName);
                            if (visualizationObject != null)
                            {
                                fileName = migOpts.FileName;
                            }
                        }
                    }
                    // Thrown only when both the stored path and any migration path have failed.
                    if (visualizationObject == null)
                    {
                        throw new ObjectFileNotFoundException("Object file not found.", fileName);
                    }
                }

                if (!(visualizationObject is IGroupNode))
                {
                    IGroupNode group = SceneManager.CreateGroupNode();
                    visualizationObject.Parent = group;
                    visualizationObject = group;
                }

                visualizationObject.HardCenterObject();
            }

		 // The base scale is read only when the file name resolves to an absolute path under the
		 // model default paths.
		 if (IOManager.IORegistry[CyFileType.Model].DefaultPaths.GetAbsolutePath(fileName) != null)

		 {
		     visualizationObjectScale = new Vector3(
		         visualizationObject.WorldTransform.Matrix[0, 0],
		         visualizationObject.WorldTransform.Matrix[1, 1],
		         visualizationObject.WorldTransform.Matrix[2, 2]
		         );
		 }

		// Extents are measured after loading and centering, so OnAppliedData and the symbol
		// scaling use the model's current size.
		visualizationObjectRealDim = visualizationObject.GetWorldExtends();

		this.fileName = fileName;

		visualizationObject.GUID = ObjectGuid;
		visualizationObject.Selectable = true;
		visualizationObject.LockDispose = true;

		// The deserialized element transformation is pushed onto the fresh node, which places the
		// model where it was saved.
		visualizationObject.TransformControl.SetTransform(transformation);

		// As in the copy constructor, the properties come from the base and are required.
		MeshObjectProperties props = Props;
		if (props == null)
		{
		  throw new BaseInvalidOperationException();
		}
		visualizationObject.Name = props.ObjectName;
		UpdateProps();
		visualizationObject.DropMode = props.DropMode;
		visualizationObject.DefaultZ = props.HeightFloor;
		props.ObjectInfo = visualizationObject.NonVisualChunks;

		// Both values are written unconditionally by GetObjectData, so they are read without a
		// version check.
		use_his = (bool)info.GetValue("UseReplacement2D", typeof(bool));
		his_trans = (Transform3D)info.GetValue("Replacement2DTrans", typeof(Transform3D));
		// The symbol is read after the extents are set, which the symbol's ScaleToObject option
		// needs.
		LoadReplacement2D();

		// Item text is stored only in files of version 0.4 or later; older files get an empty
		// text.
		if (DocumentLoader.CheckFileVersion(c, 0, 4))
		{
		    itemText = info.GetString("ItemText");
		}
		else
		{
		    itemText = string.Empty;
		}

		// The mirror flag exists only from object version 100 on; reading errors are swallowed and
		// leave it false.
		try
		{
		    if (base.ObjectVersion >= 100)
		    {
		        this.mirrored = info.GetBoolean("isMirrored");
		    }
		}
		catch
		{

		}

		}
        #endregion


        #region Public Properties
        /// <summary>
        /// Shows the model's own name when one is set, and falls back to the base description when
        /// the name is null or empty.
        /// </summary>
        public override string ItemDescription
        {
            get
            {
                MeshObjectProperties props = Props;
                if (props != null && !string.IsNullOrEmpty(props.ObjectName))
                {
                    return props.ObjectName;
                }
                return base.ItemDescription;
            }
        }
        #endregion


        #region Protected Methods
        /// <summary>
        /// Rebuilds the element transformation from edited properties: the size comes from the
        /// ratio of requested to loaded dimensions, rotation and x/y position are kept, and z
        /// follows the drop mode.
        /// </summary>
        protected override void OnAppliedData(AppliedDataEventArgs eventArgs)
        {
            base.OnAppliedData(eventArgs);
            // Get all light sources.
            ISceneNodeList lights = new SceneNodeList();
            this.visualizationObject.ExtractLights(lights);
            foreach (BaseProperties baseProperty in this.objectProps)
            {
                MeshObjectProperties props = baseProperty as MeshObjectProperties;
                if (props != null)
                {
                    // Name, drop mode and floor height are pushed to the node so it agrees with
                    // the edited properties.
                    this.visualizationObject.Name = props.ObjectName;
                    this.visualizationObject.DropMode = props.DropMode;
                    this.visualizationObject.DefaultZ = props.HeightFloor;

                    Vector3 sca = new Vector3();
                    Vector3 pos = new Vector3();
                    Vector3 rot = new Vector3();
                    Vector3 rsv = new Vector3();

                    // Decomposing keeps the current rotation and position; only the scale is
                    // replaced below.
                    Matrix4.Decompose(this.transformation.Matrix, sca, pos, rot, rsv);

                    // Worked example: base scale 1.0, loaded width 2.0, requested width 3.0 gives
                    // a scale of 1.5. A near-zero loaded extent keeps the base scale, which avoids
                    // dividing by zero.
                    sca.x = Util.NearZero(this.visualizationObjectRealDim.x) ? visualizationObjectScale.x : visualizationObjectScale.x * props.Width / this.visualizationObjectRealDim.x;
                    sca.y = Util.NearZero(this.visualizationObjectRealDim.y) ? visualizationObjectScale.y : visualizationObjectScale.y * props.Depth / this.visualizationObjectRealDim.y;
                    sca.z = Util.NearZero(this.visualizationObjectRealDim.z) ? visualizationObjectScale.z : visualizationObjectScale.z * props.Height / this.visualizationObjectRealDim.z;

                    // Order matters: the transformation is reset, scaled, rotated, then moved, so
                    // the scale applies in the model's own axes before rotation.
                    this.transformation.Reset();
                    this.transformation.Scale(sca);
                    this.transformation.Rotate(rot);

                    // With no foil both drop levels stay 0.0, so every drop mode measures from
                    // zero height.
                    double curDropLevel = 0.0;
                    double objectDropLevel = 0.0;
                    if (this.objectFoil != null)
                    {
                        curDropLevel = this.objectFoil.GetDropLevel(pos.x, pos.y, true);
                        // This call passes pos.y as its second coordinate, like the call above.
                        objectDropLevel = this.objectFoil.GetDropLevel(pos.x, pos.y, false);
                    }
                    // Positions are model centers, hence the half heights. Worked example: height
                    // 0.8, foil level 0.0, floor height 0.4 in DropOnFoil gives a center at 0.0 +
                    // 0.4 + 0.4 = 0.8. In DropFromAbove the top sits at the object drop level, and
                    // NoDrop keeps the current z.
                    double posZ = pos.z;
                    switch (props.DropMode)
                    {
                        case DropMode.DropFromAbove:
                            posZ = objectDropLevel - 0.5 * props.Height;
                            break;
                        case DropMode.DropOnFoil:
                            posZ = curDropLevel + props.HeightFloor + 0.5 * props.Height;
                            break;
                        case DropMode.DropOnRooms:
                            posZ = curDropLevel + 0.5 * props.Height;
                            break;
                        case DropMode.NoDrop:
                            break;
                    }
                    pos.z = posZ;

                    this.transformation.Move(pos);

                    // The node transform is reset before applying, so the new transformation
                    // replaces the old one instead of stacking on it.
                    this.visualizationObject.TransformControl.Reset();
                    this.visualizationObject.TransformControl.SetTransform(this.transformation);
                }
                LightSourceProperties lightProps = baseProperty as LightSourceProperties;
                // A light property changes a light only when its index is inside the extracted
                // list; out-of-range indices are skipped.
                if ((lightProps != null) && (lightProps.PreviewIndex >= 0) && (lightProps.PreviewIndex < lights.Count))
                {
                    lightProps.CopyValuesTo(lights[lightProps.PreviewIndex]);
                }
            }
        }

        /// <summary>
        /// For moves, the origin is shifted from the model center to the face the drop mode rests
        /// on. Worked example: center z 1.0 and height 0.8 give 0.6 (the bottom), or 1.4 (the top)
        /// for DropFromAbove.
        /// </summary>
        public override Vector3 GetMutationOrigin(Modifications modification)
        {
            Vector3 result = base.GetMutationOrigin(modification);

            if (FlagSet.AnyFlagsSet(modification, Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ))
            {
                MeshObjectProperties props = Props;
                if (props != null)
                {
                    if (this.Props.DropMode == DropMode.DropFromAbove)
                    {
                        result.z += 0.5 * props.Height;
                    }
                    else
                    {
                        result.z -= 0.5 * props.Height;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Maps each drop mode to a height constraint for tools: drop levels for DropFromAbove and
        /// DropOnRooms, a fixed level at the floor height for DropOnFoil, and no constraint for
        /// NoDrop. Missing properties or an unlisted mode fall back to the base.
        /// </summary>
        public override Brivelin.CyCore.Tools.ToolConstraint GetMutationConstraint(Brivelin.CyCore.Tools.Tool tool, Modifications modification)
        {
            MeshObjectProperties props = Props;
            if (props != null)
            {
                switch (props.DropMode)
                {
                    case DropMode.DropFromAbove:
                        return new Brivelin.CyCore.Tools.ToolConstraintDropLevel(false);
                    case DropMode.DropOnFoil:
                        return new Brivelin.CyCore.Tools.ToolConstraintFixedLevel(props.HeightFloor);
                    case DropMode.DropOnRooms:
                        return new Brivelin.CyCore.Tools.ToolConstraintDropLevel(true);
                    case DropMode.NoDrop:
                        return null;
                }
            }
            return base.GetMutationConstraint(tool, modification);
        }

        public override void Move(Vector3 translation, bool createUndoEntry)
        {
            base.Move(translation, createUndoEntry);
        }

        public override void Rotate(Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
        {
            base.Rotate(center, axis, angle, createUndoEntry);
        }

        public override void Transform(Matrix4 matrix, bool createUndoEntry)
        {
            base.Transform(matrix, createUndoEntry);
        }

        /// <summary>
        /// Returns a standalone 2D list for a view: in a top view with a symbol, the symbol is
        /// rotated about z by the element's z rotation only, with no move or scale. Other views get
        /// one projected mesh object. A null view gives null, and an exception is logged and yields
        /// whatever list existed at that point.
        /// </summary>
        public virtual V2DObjectList Get2DRep(ViewMan2D viewMan)
        {
            V2DObjectList list = null;

            if (viewMan == null) return list;

            try
            {
                if (viewMan is ViewManTopView && his != null && use_his)
                {
                    list = his.CreateV2DObjectList();
                    Vector3 sca = new Vector3();
                    Vector3 pos = new Vector3();
                    Vector3 rot = new Vector3();
                    Vector3 rsv = new Vector3();

                    // Only the rotation part of the decomposition is used here.
                    Matrix4.Decompose(transformation.Matrix, sca, pos, rot, rsv);
                    Matrix4 trans = new Matrix4();
                    trans.InitAxisRotated( new Vector3(0.0, 0.0, 1.0), rot.z);
                    list.Transform(trans);
                }
                else
                {
                    list = new V2DObjectList();
                    V2DMeshObject meshobject = new V2DMeshObject(
                        this.visualizationObject,
                        this.visualizationObject.GetWorldPosition(),
                        viewMan.Transform.Inverse(),
                        MeshLineProps,
                        V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable,
                        viewMan.RepresentationFlags);

                    list.Add(meshobject);

                }
            }
            catch (Exception ense)
            {
                Logging.Log(this, "Get2DRep", ense, LoggingType.Error);
            }

            return list;
        }

        /// <summary>
        /// Inserts this element's 2D drawing into a view manager. Mutator-hidden elements insert
        /// nothing; top views prefer the symbol, moved by the full transformation; section views
        /// delegate to the section's own mesh insertion; everything else projects the mesh.
        /// </summary>
        public override void Insert2DRep(ViewMan2D viewMan)
        {
            if (viewMan == null || IsInvisibleByMutator())
            {
                return;
            }
            if (viewMan is ViewManTopView && his != null && use_his)
            {
                V2DObjectList list = his.CreateV2DObjectList();
                list.Transform(this.transformation.Matrix);

                viewMan.InsertV2DObjectList(this, list);
            }
            else
            {
                // The inverse view transform maps world coordinates into this view's coordinates
                // for the projected mesh.
                Matrix4 viewPortMat = viewMan.Transform.Inverse();
                // While the place-object tool is active in a top view, a projection already cached
                // by the cursor for this view and model file is cloned and moved, instead of the
                // mesh being projected again.
                if (viewMan is ViewManTopView && this.Document != null && this.Document.ToolStack != null)
                {
                    Tools.Tool lastTool = this.Document.ToolStack.Peek();
                    if (lastTool != null && lastTool is Tools.ToolPlaceObject)
                    {
                        CursorBaseObject curMeshObj = lastTool.Cursor as CursorBaseObject;
                        if (curMeshObj != null)
                        {
                            // The cache is nested: the outer key is the view manager GUID, the
                            // inner key is the model file name.
                            StringObjectDictionary meshObjectDictionary = curMeshObj.MeshObjectCache;
                            if (meshObjectDictionary != null)
                            {
                                if (meshObjectDictionary.ContainsKey(viewMan.ViewManGuid.ToString()))
                                {
                                    if (this.visualizationObject != null)
                                    {
                                        meshObjectDictionary = meshObjectDictionary.GetByKey(viewMan.ViewManGuid.ToString()) as StringObjectDictionary;
                                        if (meshObjectDictionary != null && meshObjectDictionary.ContainsKey(this.fileName))
                                        {
                                            V2DMeshObject meshObject = meshObjectDictionary.GetByKey(this.fileName) as V2DMeshObject;
                                            if (meshObject != null)
                                            {
                                                V2DMeshObject clone = (V2DMeshObject)meshObject.Clone();

                                                // The cached projection is moved to the element's
                                                // translation, converted into view coordinates;
                                                // rotation and scale are not applied to the clone.
                                                Vector3 newPos = this.transformation.ExtractTranslate();
                                                newPos.Transform(viewPortMat);

                                                Matrix4 tmpMat = new Matrix4();
                                                tmpMat.InitTranslated(newPos.x, newPos.y, newPos.z);
                                                clone.Transform(tmpMat);
                                                viewMan.InsertV2DObject(this, clone);
                                                // Returning here skips the full projection at the
                                                // end of the method.
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (viewMan is ViewManSection)
                {
                    ((ViewManSection)viewMan).InsertMeshObject(this, this.visualizationObject, MeshLineProps, HatchFillProperties.Empty,
                        V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable);
                    // The section view handles clipping and insertion itself, with an empty hatch,
                    // so the generic projection below is skipped.
                    return;
                }

                // Fallback for side views, and for top views without a symbol or a cache hit: the
                // whole mesh is projected with the shared thin black line style.
                V2DMeshObject meshobject = new V2DMeshObject(
                    this.visualizationObject,
                    this.visualizationObject.GetWorldPosition(),
                    viewPortMat,
                    MeshLineProps,
                    V2DObjectBehaviorFlags.Visible | V2DObjectBehaviorFlags.Selectable | V2DObjectBehaviorFlags.Snapable,
                    viewMan.RepresentationFlags);

                viewMan.InsertV2DObject(this, meshobject);
            }
        }

        /// <summary>
        /// Hands the visualization node itself to the 3D view with the element's current selection
        /// and highlight flags; mutator-hidden elements are not inserted.
        /// </summary>
        public override void Insert3DRep(ViewMan3D viewMan)
        {
            if (IsInvisibleByMutator())
            {
                return;
            }
            ISceneNode vObject = this.GetVisualizationObject();
            vObject.Selected = this.objectSelected;
            vObject.Highlighted = this.objectHighlighted;
            viewMan.InsertVisualizationObject(this, vObject);
        }

        /// <summary>
        /// Builds the pick outline from the eight world bounding-box corners projected into view
        /// coordinates, taking their 2D box as a rectangle; without a node, the base outline is
        /// used.
        /// </summary>
        public override Poly2 GetPoly2D(ViewMan2D viewMan)
        {
            if (visualizationObject != null)
            {
                Vector3 min = visualizationObject.WorldBounds.BoxMin;
                Vector3 max = visualizationObject.WorldBounds.BoxMax;
                Vector3List objBounds = new Vector3List(8);

                objBounds.Add(new Vector3(min.x, min.y, min.z));
                objBounds.Add(new Vector3(max.x, min.y, min.z));
                objBounds.Add(new Vector3(max.x, max.y, min.z));
                objBounds.Add(new Vector3(min.x, max.y, min.z));

                objBounds.Add(new Vector3(min.x, min.y, max.z));
                objBounds.Add(new Vector3(max.x, min.y, max.z));
                objBounds.Add(new Vector3(max.x, max.y, max.z));
                objBounds.Add(new Vector3(min.x, max.y, max.z));

                foreach (Vector3 v in objBounds)
                {
                    // Each corner is overwritten in place with its view coordinates.
                    v.CopyValuesFrom(viewMan.WCtoViewManC(v));
                }
                /*We need to modify the bounding box if we hit the building exactly from top*/
                BBox3 bbox = objBounds.GetBBox();
                // A box seen edge-on collapses to a line and could not be picked; that flat side
                // is widened on both sides.
                if (Util.NearZero(bbox.Depth) || Util.NearZero(bbox.Width))
                {
                    // The widening defaults to 0.1 view units; when the first map is a ViewMap2D,
                    // it becomes the selection radius in pixels converted to view distance.
                    double extentIncrement = 0.1;

                    ViewMap2D curViewMap2D = viewMan[0] as ViewMap2D;
                    if (curViewMap2D != null)
                    {

                        Vector2 ViewMan2DPt1 = curViewMap2D.DCtoViewManC(new Point(0, 0));
                        Vector2 ViewMan2DPt2 = curViewMap2D.DCtoViewManC(new Point(Application.Settings.Selection.SelectionRadius, 0));

                        extentIncrement = ViewMan2DPt1.GetDistanceTo(ViewMan2DPt2);

                    }



                    //we hit building from exact top
                    if (Util.NearZero(bbox.Width))
                    {
                        return Poly2.CreateShapeRectangular(
                                    bbox.min.x - extentIncrement,
                                    bbox.min.y,
                                    bbox.max.x + extentIncrement,
                                    bbox.max.y);
                    }
                    else //we hit building from exact front
                    {
                        return Poly2.CreateShapeRectangular(
                                    bbox.min.x,
                                    bbox.min.y - extentIncrement,
                                    bbox.max.x,
                                    bbox.max.y + extentIncrement);
                    }

                }
                return Poly2.CreateShapeRectangular(
                    bbox.min.x, bbox.min.y,
                    bbox.max.x, bbox.max.y);
            }
            return base.GetPoly2D(viewMan);
        }

        /// <summary>
        /// Tooltip data comes from the model's info chunk; when several info chunks decode, the
        /// last one wins. A missing or empty result falls back to the base tooltip.
        /// </summary>
        public override ObjectToolTipInfo GetToolTipInfo()
        {
            ObjectToolTipInfo ret = null;

            if (visualizationObject != null)
            {
                if (visualizationObject.NonVisualChunks != null)
                {
                    foreach (FileChunk c in visualizationObject.NonVisualChunks)
                    {
                        if (c.ChunkID == BrivelinChunkIDs.CYG_CHUNK_ID_INFO)
                        {
                            Brivelin.CyVisu.Files.CygFileInfo cygFileInfo = CygFile.DecodeInfoChunk(c);
                            if (cygFileInfo != null)
                            {
                                ret = new ObjectToolTipInfo();
                                ret.ToolTipTitle = cygFileInfo.ToolTipTitle;
                                ret.ToolTipText = cygFileInfo.ToolTipText;
                                if (cygFileInfo.ToolTipImage != null)
                                {
                                    // The image is cloned before the decoded info is disposed, so
                                    // the tooltip keeps a live image.
                                    ret.ToolTipImage = (Image)cygFileInfo.ToolTipImage.Clone();
                                    cygFileInfo.Dispose();
                                }
                            }
                        }
                    }
                }
            }

            if (ret == null || ret.IsEmpty)
            {
                ret = base.GetToolTipInfo();
            }
            return ret;

        }

        public override string GetToolTipInfoObjectText()
        {
            return string.Format("{0}: {1}", base.GetToolTipInfoObjectText(), this.Props.ObjectName);
        }

        /// <summary>
        /// Runs after the whole document has loaded: it reapplies the material list, copies each
        /// light property onto its light by PreviewIndex, and reverses faces for mirrored elements.
        /// </summary>
        public override void OnDeserializationFinished()
        {
            base.OnDeserializationFinished();
            if (this.visualizationObject != null)
            {
                if (SearchableMaterials)
                {
                    this.visualizationObject.ReassignMaterials(this.visualizationMaterials);
                }

                ISceneNodeList lights = new SceneNodeList();
                this.visualizationObject.ExtractLights(lights);
                foreach (BaseProperties prop in this.objectProps)
                {
                    LightSourceProperties lightProps = prop as LightSourceProperties;
                    if ((lightProps != null) && (lightProps.PreviewIndex >= 0) && (lightProps.PreviewIndex < lights.Count))
                    {
                        lightProps.CopyValuesTo(lights[lightProps.PreviewIndex]);
                    }
                }

                // Faces are stored unmirrored, so a mirrored element's faces are reversed again
                // after loading; for an embedded model a second reversal with the flag set is also
                // made.
                if (this.mirrored)
                {
                    this.visualizationObject.RevertFaces();
                    if (this.embeddedObject)
                    {
                        this.visualizationObject.RevertFaces(true);
                    }
                }
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Undo snapshots use the copy constructor directly, without the fresh GUID that Clone
        /// assigns.
        /// </summary>
        public override object CloneUndo()
        {
            return new BMeshObject(this);
        }

        public override string GetTypeName(TypeNameCase nameCase)
        {
            switch (nameCase)
            {
                case TypeNameCase.Singular:
                    return ResourceHelper.GetString("strMeshObjectSingular");

                case TypeNameCase.Plural:
                    return ResourceHelper.GetString("strMeshObjectPlural");

                case TypeNameCase.Genitive:
                    return ResourceHelper.GetString("strMeshObjectGenitive");

                default:
                    return base.GetTypeName(nameCase);
            }
        }

        /// <summary>
        /// Returns the live node, not a copy, so callers change this element's geometry directly.
        /// </summary>
        public override ISceneNode GetVisualizationObject()
        {
            return this.visualizationObject;
        }

        /// <summary>
        /// Intentionally empty, so the node and its materials are not released through this call;
        /// the constructors also set LockDispose on the node.
        /// </summary>
        public override void DisposeVisualizationObject(bool disposeVisualizationMaterials)
        {
        }

        public override IBounds GetBounds()
        {
            if (this.visualizationObject != null)
            {
                return this.visualizationObject.WorldBounds;
            }
            return base.GetBounds();
        }

        /// <summary>
        /// Hidden when any referenced mutator returns anything other than IncludeObject for the
        /// bounds. Without mutators, without a node, or with null or empty bounds, the element is
        /// visible.
        /// </summary>
        public override bool IsInvisibleByMutator()
        {
            if (this.MutatorReferences != null && this.visualizationObject != null)
            {
                IBounds bounds = GetBounds();
                if (bounds == null || bounds.Empty)
                {
                    return false;
                }
                foreach (IMutatorObject mutator in this.MutatorReferences)
                {
                    if (mutator.CheckBounds(bounds) != MutatorBoundsResult.IncludeObject)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike CloneUndo, the copy gets a new GUID, and its node is re-tagged so picks resolve
        /// to the copy, not to the source.
        /// </summary>
        public override object Clone()
        {
            BMeshObject obj = new BMeshObject(this);
            obj.objectGuid = Guid.NewGuid();
            if (obj.visualizationObject != null)
            {
                obj.visualizationObject.GUID = obj.objectGuid;
            }
            return obj;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The version is set before the base call so the base writes 100, which the
            // deserialization constructor checks before reading "isMirrored".
            this.ObjectVersion = 100;
            base.GetObjectData(info, context);

            info.AddValue("FileName", this.fileName);
            info.AddValue("UseReplacement2D", this.use_his);
            info.AddValue("Replacement2DTrans", this.his_trans);
            info.AddValue("ItemText", this.itemText);

            // Embedding follows the writer's "IncludeObjects" option: Yes always embeds, No never
            // does, and ZipArchiveOnly and AppDataFolder embed only models whose file name cannot
            // be resolved under the model default paths. Without a DocumentWriter, nothing is
            // embedded.
            bool writeEmbedded = false;
            SerializationContext ctx = context.Context as SerializationContext;
            DocumentWriter docWriter = ctx != null ? ctx.CurrentWriter as DocumentWriter : null;
            if (docWriter != null)
            {
                FileEmbeddingType embedded = (FileEmbeddingType)docWriter.WriterOptions["IncludeObjects"];
                if (embedded == FileEmbeddingType.Yes)
                {
                    writeEmbedded = true;
                }
                else if (embedded == FileEmbeddingType.No)
                {
                    writeEmbedded = false;
                }
                else if (embedded == FileEmbeddingType.ZipArchiveOnly || embedded == FileEmbeddingType.AppDataFolder)
                {
                    writeEmbedded = IOManager.IORegistry[CyFileType.Model].DefaultPaths.GetAbsolutePath(fileName) == null;
                }
                if (writeEmbedded)
                {
                    ISceneNodeWriter writer = IOManager.IORegistry[CyFileType.Model].FindWriterByExtension("x.cyg") as ISceneNodeWriter;
                    if (writer != null)
                    {
                        MemoryStream ms = new MemoryStream();
                        if (writer.Write(this.visualizationObject, ms, null))
                        {
                            info.AddValue("EmbeddedObjectData", ms.ToArray());
                        }
                        else
                        {
                            // If the writer fails or is missing, the flag is cleared, so loading
                            // falls back to the file name instead of expecting data that was never
                            // written.
                            writeEmbedded = false;
                        }
                    }
                    else
                    {
                        writeEmbedded = false;
                    }
                }
            }
            // The flag is always written, even when false, so files of version 0.5 or later always
            // carry it.
            info.AddValue("EmbeddedObject", writeEmbedded);
            info.AddValue("isMirrored", this.mirrored);
        }
        #endregion

        #region Public Properties
        public string ItemText
        {
            get
            {
                return this.itemText;
            }
            set
            {
                this.itemText = value;
            }
        }

        /// <summary>
        /// Applies the given drawing properties to each object of the 2D symbol; without a symbol
        /// it does nothing, and the projected mesh keeps the shared line style.
        /// </summary>
        public void ApplyDrawingProps(ApplyDrawingPropsFlags flags, LineProperties lineProps, FillProperties fillProps)
        {
            if (his != null)
            {
                foreach (V2DObject curV2DObject in his.V2DObjects)
                {
                    DrawUtil.ApplyDrawingProps(flags, lineProps, fillProps, curV2DObject.LineProps, curV2DObject.FillProps);
                }
            }
        }

        /// <summary>
        /// Exposes the loaded extents, not the current size after property edits.
        /// </summary>
        public Vector3 ReplacementDim
        {
            get
            {
                return this.visualizationObjectRealDim;
            }
        }

        /// <summary>
        /// Shared by all instances and passed to every projected mesh and to section insertion.
        /// </summary>
        public static readonly LineProperties MeshLineProps = new LineProperties(0.01f, Color.Black);


        /// <summary>
        /// Lets material assignment copy materials index by index between two models' material
        /// lists.
        /// </summary>
        public class MaterialProxy : ICopyable<MaterialProxy>
        {
            private MaterialList materials;

            public MaterialProxy(MaterialList materialList)
            {
                materials = materialList;
            }

            public MaterialList Materials
            {
                get { return materials; }
                set { materials = value; }
            }

            /// <summary>
            /// Copies this list's materials onto the destination, up to the shorter list's length;
            /// any pair with a null entry is skipped. Worked example: 5 source and 3 destination
            /// materials copy indices 0 to 2.
            /// </summary>
            public void CopyValuesTo(MaterialProxy destination)
            {
                if (destination == null || destination.materials == null)
                {
                    throw new CyUtil.BaseArgumentNullException("destination");
                }
                MaterialList src = this.materials;
                MaterialList dst = destination.materials;
                int num = Math.Min(src.Count, dst.Count);
                for (int index = 0; index < num; index++)
                {
                    if (src[index] != null && dst[index] != null)
                    {
                        src[index].CopyTo(dst[index], false);
                    }
                }
            }

            /// <summary>
            /// Same as CopyValuesTo with the roles swapped: the source's materials are written into
            /// this list.
            /// </summary>
            public void CopyValuesFrom(MaterialProxy source)
            {
                if (source == null || source.materials == null)
                {
                    throw new BaseArgumentNullException("source");
                }
                MaterialList src = source.materials;
                MaterialList dst = this.materials;
                int num = Math.Min(src.Count, dst.Count);
                for (int index = 0; index < num; index++)
                {
                    if (src[index] != null && dst[index] != null)
                    {
                        src[index].CopyTo(dst[index], false);
                    }
                }
            }
        }

		/// <summary>
		/// Gets a list of all (transformed) faces; these are introduced by recursing over the visualization object tree.
		/// </summary>
		/// <returns> list with 3D polygons </returns>
		public override Poly3ExList FacesPolys
		{
		    // Builds the triangle list on first use; while it holds any entry it is returned
		    // without being rebuilt.
		    get
		    {
		        InitFacesPolys();
		        return solidFacePolys;
		    }
		}


        [AssignableProperty(typeof(ResourceHelper), "strMeshObjectDimensions", AssignablePropertyType.BaseObject)]
        public MeshObjectProperties Props
        {
            get
            {
                // Returns the first MeshObjectProperties in the property collection, or null when
                // there is none, which several methods treat as "no sizing information".
                return objectProps.GetTypedObject(typeof(MeshObjectProperties)) as MeshObjectProperties;
            }
        }

        [AssignableProperty(typeof(ResourceHelper), "strMeshObjectMaterials", AssignablePropertyType.Materials)]
        public MaterialProxy TransferMaterials
        {
            get
            {
                // A new proxy wraps the live material list each time, so copies through it change
                // this element's materials directly.
                return new MaterialProxy(this.visualizationMaterials);
            }
        }

        public string Filename
        {
            get
            {
                return this.fileName;
            }
        }

        #endregion


        #region Private Methods
        /// <summary>
        /// Walks the node tree depth first and adds one single-triangle Poly3Ex per display-list
        /// face, with vertices moved into world coordinates by each node's own world matrix.
        /// </summary>
        private void InitFacesPolys(ISceneNode node1)
        {
            if (node1 == null)
            {
                return;
            }
            if (solidFacePolys == null)
            {
                solidFacePolys = new Poly3ExList();
            }

            IDisplayList dl = node1.DisplayList;
            if (dl != null)
            {
                Matrix4 mat = new Matrix4(node1.WorldTransform.Matrix);

                Vector3 v1 = new Vector3();
                Vector3 v2 = new Vector3();
                Vector3 v3 = new Vector3();

                for (int i = 0; i < dl.FaceCount; i++)
                {
                    int itmp1 = 0;
                    int itmp2 = 0;
                    int itmp3 = 0;

                    // The face gives three vertex indices, which are resolved against the same
                    // display list.
                    dl.GetFace(i, ref itmp1, ref itmp2, ref itmp3);

                    dl.GetVertex(itmp1, v1);
                    dl.GetVertex(itmp2, v2);
                    dl.GetVertex(itmp3, v3);

                    Vector3 nv1 = v1.Transformed(mat);
                    Vector3 nv2 = v2.Transformed(mat);
                    Vector3 nv3 = v3.Transformed(mat);

                    Poly3 pol = new Poly3();
                    Poly3Ex poex = new Poly3Ex();

                    pol.Points.Add(nv1);
                    pol.Points.Add(nv2);
                    pol.Points.Add(nv3);
                    poex.AddPoly(pol);

                    solidFacePolys.Add(poex);
                }
            }

            for (int j = 0; j < node1.ChildCount; j++)
            {
                InitFacesPolys(node1.GetChild(j));
            }
        }

        /// <summary>
        /// Does nothing when the list is already filled or no node exists; otherwise it fills the
        /// list from the root.
        /// </summary>
        private void InitFacesPolys()
        {
            if (solidFacePolys.Count > 0 || visualizationObject == null)
            {
                return;
            }



            InitFacesPolys(visualizationObject);
        }

        /// <summary>
        /// Adds up face and vertex counts over the whole tree. Materials are counted once each by
        /// list identity, and textures (base texture and normal map) are counted only for materials
        /// seen for the first time, and only once each.
        /// </summary>
        private void UpdateMaterialProps(ISceneNode node, IMaterialList materials, ITextureList textures)
        {
            if (node == null)
            {
                return;
            }
            MeshObjectProperties props = Props;
            if (props == null)
            {
                return;
            }

            IDisplayList dispList = node.DisplayList;
            if (dispList != null)
            {
                props.AreaCount += dispList.FaceCount;
                props.PointCount += dispList.VertexCount;
                if (materials.IndexOf(dispList.Material) < 0)
                {
                    props.MaterialCount++;
                    materials.Add(dispList.Material);

                    if (dispList.Material.BaseTexture != null &&
                        textures.IndexOf(dispList.Material.BaseTexture) < 0)
                    {
                        props.TextureCount++;
                        textures.Add(dispList.Material.BaseTexture);
                    }

                    if (dispList.Material.NormalMap != null &&
                        textures.IndexOf(dispList.Material.NormalMap) < 0)
                    {
                        props.TextureCount++;
                        textures.Add(dispList.Material.NormalMap);
                    }
                }
            }
            // Each non-null child at any depth adds one subobject, but the root does not. Worked
            // example: a root with two children, each with one child, gives 4.
            for (int index = 0; index < node.ChildCount; index++)
            {
                if (node.GetChild(index) != null)
                {
                    props.SubobjectCount++;
                    UpdateMaterialProps(node.GetChild(index), materials, textures);
                }
            }
        }

        /// <summary>
        /// Counters are reset before the walk, so repeated calls recount from zero instead of
        /// adding up.
        /// </summary>
        private void UpdateProps()
        {
            MeshObjectProperties props = Props;
            if (props == null)
            {
                return;
            }
            props.SubobjectCount = 0;
            props.AreaCount = 0;
            props.PointCount = 0;
            props.MaterialCount = 0;
            props.TextureCount = 0;
            IMaterialList materials = new MaterialList();
            ITextureList textures = new TextureList();
            UpdateMaterialProps(visualizationObject, materials, textures);
        }

        /// <summary>
        /// Reads the optional 2D symbol chunk; when the root has no non-visual chunks and is a
        /// group with exactly one child, the chunk is read from that child, which covers the group
        /// added around a single loaded mesh.
        /// </summary>
        private void LoadReplacement2D()
        {
            try
            {
                ISceneNode node = visualizationObject;
                if (node.NonVisualChunks == null || node.NonVisualChunks.Count < 1)
                {
                    IGroupNode group = node as IGroupNode;
                    if (group != null && group.ChildCount == 1)
                    {
                        node = group.GetChild(0);
                    }
                }
                PersistentSymbol symbol = SymbolLoader.ReadSymbolChunkFromSceneNode(node);

                if (symbol == null)
                {
                    return;
                }

                // The symbol's own transformation is applied first, then the optional scaling to
                // the model size.
                his = new Replacement2D(symbol.V2DObjects);
                if (his.V2DObjects.Count > 0)
                {
                    if (symbol.Transformation != null && symbol.Transformation != Matrix4.identityMatrix)
                    {
                        his.Transform(symbol.Transformation);
                    }
                    if (symbol.ScaleToObject)
                    {
                        V2DBoundingBox his_dim = his.V2DObjects.GetBoundingBox();
                        if (visualizationObjectRealDim != null)
                        {
                            // Worked example: loaded width 2.0 and symbol width 1.0 give fx = 2.0;
                            // y is scaled the same way against the depth, and z is left at 1.
                            double fx = visualizationObjectRealDim.x / his_dim.Width;
                            double fy = visualizationObjectRealDim.y / his_dim.Height;
                            Matrix4 matrix_scale = new Matrix4();
                            matrix_scale.InitScaled(fx, fy, 1);
                            his.Transform(matrix_scale);
                        }
                    }
                }
            }
            catch (Exception ense)
            {
                // Any failure leaves no symbol, so the 2D paths project the mesh instead.
                his = null;
                Logging.Log(this, ense);
            }
        }
        /// <summary>
        /// Creates the sizing properties from the loaded node and appends one light property per
        /// light in the model, each indexed by its position in the extraction order.
        /// </summary>
        private void LoadProps()
        {
            MeshObjectProperties props = new MeshObjectProperties();
            props.FileName = fileName;
            props.ObjectName = visualizationObject.Name;
            Vector3 bbox_max = visualizationObject.GetWorldExtends();
            // The model's y extent is stored as depth and its z extent as height, matching how
            // OnAppliedData scales them.
            props.Width = bbox_max.x;
            props.Height = bbox_max.z;
            props.Depth = bbox_max.y;
            props.DropMode = visualizationObject.DropMode;
            // Floor height is the bottom of the model. Worked example: default z 1.0 and a height
            // of 0.8 give 0.6.
            props.HeightFloor = visualizationObject.DefaultZ - 0.5 * bbox_max.z;
            props.ObjectInfo = visualizationObject.NonVisualChunks;
            props.ScaleDistorted = false;
            objectProps.Add(props);

            // Add light source properties
            ISceneNodeList lights = new SceneNodeList();
            visualizationObject.ExtractLights(lights);
            if (lights.Count > 0)
            {
                int index = 0;
                foreach (ISceneNode nd in lights)
                {
                    ILightNode lightNode = (ILightNode)nd;
                    LightSourceProperties lprops = new LightSourceProperties(typeof(BMeshObject), 0);
                    lprops.CopyValuesFrom(lightNode);
                    lprops.PreviewIndex = index;
                    objectProps.Add(lprops);
                    index++;
                }
            }

            UpdateProps();
        }

        /// <summary>
        /// Returns false when the model lies wholly above some non-null plane (all eight
        /// bounding-box corners above it); a corner below or on a plane lets that plane pass. An
        /// empty array gives true, a null array throws, and a missing node gives false.
        /// </summary>
        protected bool InsideClipPlanes(Plane[] clippingPlanes)
        {
            if (clippingPlanes == null)
            {
                throw new BaseArgumentNullException("clippingPlanes");
            }
            if (this.visualizationObject == null)
            {
                return false;
            }
            IBounds bounds = this.visualizationObject.WorldBounds;
            Vector3 min = bounds.BoxMin;
            Vector3 max = bounds.BoxMax;

            Vector3 cMin = new Vector3(min.x, min.y, min.z);
            Vector3 cMinYMax = new Vector3(min.x, max.y, min.z);
            Vector3 cMinMaxMax = new Vector3(max.x, max.y, min.z);
            Vector3 cMaxMin = new Vector3(max.x, min.y, min.z);
            Vector3 cMinZMax = new Vector3(min.x, min.y, max.z);
            Vector3 cMinYMaxZMax = new Vector3(min.x, max.y, max.z);
            Vector3 cMax = new Vector3(max.x, max.y, max.z);
            Vector3 cMaxMinZMax = new Vector3(max.x, min.y, max.z);
            foreach (Plane plane in clippingPlanes)
            {
                if (plane == null)
                {
                    continue;
                }
                Util.PlaneSide side = plane.GetPlaneSide(cMin);
                if (side == Util.PlaneSide.Below || side == Util.PlaneSide.On)
                {
                    continue;
                }
                side = plane.GetPlaneSide(cMinYMax);
                if (side == Util.PlaneSide.Below || side == Util.PlaneSide.On)
                {
                    continue;
                }
                side = plane.GetPlaneSide(cMinMaxMax);
                if (side == Util.PlaneSide.Below || side == Util.PlaneSide.On)
                {
                    continue;
                }
                side = plane.GetPlaneSide(cMaxMin);
                if (side == Util.PlaneSide.Below || side == Util.PlaneSide.On)
                {
                    continue;
                }
                side = plane.GetPlaneSide(cMinZMax);
                if (side == Util.PlaneSide.Below || side == Util.PlaneSide.On)
                {
                    continue;
                }
                side = plane.GetPlaneSide(cMinYMaxZMax);
                if (side == Util.PlaneSide.Below || side == Util.PlaneSide.On)
                {
                    continue;
                }
                side = plane.GetPlaneSide(cMax);
                if (side == Util.PlaneSide.Below || side == Util.PlaneSide.On)
                {
                    continue;
                }
                side = plane.GetPlaneSide(cMaxMinZMax);
                if (side == Util.PlaneSide.Below || side == Util.PlaneSide.On)
                {
                    continue;
                }
                return false;
            }
            return true;
        }
        #endregion


        #region Mirror capability
        /// <summary>
        /// Overridden method to mirror the object across a plane.
        /// After calling the base implementation the mirror flag is toggled if the object's file can be resolved.
        /// </summary>
        /// <param name="plane"> The plane to mirror at </param>
        /// <param name="createUndoEntry"> Whether we want an undo entry or not </param>
        public override void Mirror(Plane plane, bool createUndoEntry)
        {
            // The mirror flag is toggled only when the model file resolves to an absolute path;
            // this overload does not reverse faces itself.
            base.Mirror(plane, createUndoEntry);

            if (IOManager.IORegistry[Brivelin.CyUtil.IO.CyFileType.Model].DefaultPaths.GetAbsolutePath(fileName) != null)
            {
                this.mirrored = !this.mirrored;
            }
        }

        /// <summary>
        /// Overridden method to mirror the object across a specified center and axis. We call the base
        /// implementation, revert the faces of the visualization object and record the mirror status afterwards.
        /// </summary>
        /// <param name="center"> The center to mirror at </param>
        /// <param name="axis"> The axis to mirror at </param>
        /// <param name="createUndoEntry"> Whether we want an undo entry or not </param>
        public override void Mirror(Brivelin.CyMath.Vector3 center, Brivelin.CyMath.Vector3 axis, bool createUndoEntry)
        {
            // This overload always reverses the faces and toggles the flag, and the node is
            // assumed to exist.
            base.Mirror(center, axis, createUndoEntry);
            this.visualizationObject.RevertFaces();
            this.mirrored = !this.mirrored;
        }
        #endregion


        /// <summary>
        /// Accepts snapping against any other snappable object.
        /// </summary>
        public bool CheckValid(ISnapable otherSnabObject)
        {
            return true;
        }

        public SnapOptions SnapOptions
        {
            get
            {
                return global::SnapOptions.Snapable;
            }
        }

        public CyMath.Collections.Vector3List RestrictedDirs
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Snap geometry exists only in 2D views, where it is the pick outline from GetPoly2D as a
        /// 3D polygon; any other view, including the default null, gives null.
        /// </summary>
        public IGeo3D GetSnapGeo(ViewMan viewMan = null)
        {
            if (!(viewMan is ViewMan2D))
                return null;
            return new Poly3(GetPoly2D((ViewMan2D)viewMan));
        }

        public List< Type > IncludeSnapTypes
        {
            get
            {
                return null;
            }
        }
    }
}
