using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyCore.Groups;
using Cad.CyCore.Serialization;
using Cad.CyCore.V2D;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyUtil;
using Cad.CyUtil.Drawing;
using Cad.CyUtil.Globalization;
using Cad.CyUtil.IO;
using Cad.CyUtil.Serialization;
using Util = Cad.CyUtil.Serialization.Util;
using Cad.CyVisu;
using Cad.CyVisu.Collections;
using Cad.CyVisu.Files;
using Cad.CyVisu.Public;
using Cad.MiveTro;

namespace Cad.CyCore.Serialization
{
    /// <summary>
    /// Represents a serializable container for a collection of grouped base objects within the CyCore framework.
    /// </summary>
    /// <remarks>Use this class to store, transfer, or manipulate a group of related objects as a single
    /// unit. Each instance maintains a collection of IGroupableBaseObject instances, allowing operations that apply to the entire
    /// group. This class is especially useful in scenarios where grouped elements need to be managed together, such as
    /// object selection, transformation, or persistence. The class supports serialization through ISerializable,
    /// enabling the group to be saved to disk or transmitted across application boundaries. All members are designed to
    /// be used in scenarios that require consistent handling of related object sets.</remarks>
    [Serializable]
    public class PersistentObjectGroup : ISerializable
    {
        private const int CurrentVersionLow = 0;

        private readonly int _fileVersionLow = 0;
        private readonly List<IGroupableBaseObject> _groupObjects;
        private readonly List<IGroupableBaseObject> _rawGroupObjects;
        private readonly Matrix4 _transformation;
        private readonly SaveGroupOptions _options;
        private readonly ISceneNode _rootNode;
        private Poly2List _displayPolys = new Poly2List();

        private int _textureCounter;

        // ------------ serialized
        internal readonly List<string> _textureRemainingPaths;
        private readonly V2DObjectList _replacement2DObjects;
        private readonly List<MaterialCreationData> _serializedMaterials;
        private readonly PostProcessData _data;
        private string _logicalName;

        private Dictionary<string, ITexture> _loadedTextures;

        private readonly List<KeyValuePair<ISceneNode, ITexture>> _strippedTextures = new List<KeyValuePair<ISceneNode, ITexture>>();

        /// <summary>
        /// Initializes a new instance of the PersistentObjectGroup class using the specified collection of groupable
        /// objects and transformation matrix.
        /// </summary>
        /// <param name="objects">The list of groupable base objects to associate with this persistent object group. Each object in the list must
        /// implement IGroupableBaseObject. Cannot be null.</param>
        /// <param name="transformation">The transformation matrix to apply to the group and its child objects. Must not be null.</param>
        /// <exception cref="BaseArgumentNullException"><paramref name="objects"/> is null.</exception>
        public PersistentObjectGroup(List<IGroupableBaseObject> objects, Matrix4 transformation, Poly2List polys, V2DObjectList v2dObjects, SaveGroupOptions options, Matrix4 v2dTransformation)
        {
            if (objects == null)
                throw new BaseArgumentNullException("objects");

            _textureRemainingPaths = new List<string>();

            // Polygons and the root node both get the inverse of transformation, so stored
            // geometry is relative to it. The transformation itself is kept to place the group
            // again.
            polys.Transform(transformation.Inverse());
            _displayPolys = new Poly2List(polys);

            this._data = new PostProcessData();

            _fileVersionLow = CurrentVersionLow;

            _groupObjects = new List<IGroupableBaseObject>();

            _rootNode = SceneManager.CreateGeometryNode();

            // Non-excluded objects are handed allObjects for their children. Later loops treat any
            // entry not in the caller's list as such an added child.
            var allObjects = new List<IGroupableBaseObject>(objects);

            foreach (var current in objects)
            {
                // Excluded objects attach their live visual node to the root directly, uncloned,
                // and are not asked for children.
                if (current.Exclude)
                {
                    // add node but to not export to iv
                    ClearNonSerializableFields(current.VisuObject);
                    _rootNode.AddChild(current.VisuObject);
                }
                else
                {
                    current.GroupAddChildren(allObjects);
                }
            }

            var vm2d = Application.ActiveViewMan as ViewMan2D;
            foreach (var current in allObjects)
            {
                // 2D copies are gathered only for added, non-hidden entries, and only when the
                // active view manager is a ViewMan2D.
                if (objects.Contains(current))
                    continue;

                if (current.HideInGroup)
                    continue;

                if (vm2d == null)
                    continue;

                // A failure for one object is swallowed so that the remaining objects still
                // contribute their 2D copies.
                try
                {
                    if (vm2d.ObjectV2DDictionary.ContainsKey(current as BaseObject))
                        v2dObjects.AddRange((V2DObjectCollList)vm2d.ObjectV2DDictionary[current as BaseObject].Clone());
                }
                catch
                {
                }
            }

            // Applied after all clones are added, so the caller's and the gathered 2D objects get
            // the same transformation.
            v2dObjects.Transform(v2dTransformation);

            objects = allObjects;
            foreach (var current in objects)
            {
                if (current.HideInGroup)
                    continue;

                // add nodes
                ClearNonSerializableFields(current.VisuObject);

                // The live node was reset just before this, so the caller's node is left
                // unselected, non-internal and without non-visual chunks. The clone bakes its
                // transform into geometry and is cleared again.
                ISceneNode clone = current.VisuObject.Clone(true, true);
                clone.ApplyTransformToGeometry();

                ClearNonSerializableFields(clone);
                _rootNode.AddChild(clone);
            }

            // ElementList keeps only non-excluded objects, while _rawGroupObjects keeps every
            // entry, added children included.
            for (var i = 0; i < objects.Count; i++)
            {
                if (!objects[i].Exclude)
                {
                    _groupObjects.Add(objects[i]);
                }
            }
            for (var i = 0; i < objects.Count; i++)
            {
                objects[i].IsCloned = false;
            }

            _rootNode.TransformControl.SetTransform(transformation.Inverse());

            this._replacement2DObjects = new V2DObjectList(v2dObjects);

            _rawGroupObjects = objects;

            _transformation = transformation;

            _options = options;
        }

        /// <summary>
        /// Initializes a new instance of the PersistentObjectGroup class by copying the values from the specified
        /// source group.
        /// </summary>
        /// <remarks>Only elements that are BConstructionalElement instances are cloned into the new instance.
        /// Modifications to the new instance's elements do not affect the original source group.</remarks>
        /// <param name="source">The PersistentObjectGroup instance to copy from. The new instance will contain copies of the source group's
        /// transformation and elements.</param>
        public PersistentObjectGroup(PersistentObjectGroup source)
        {
            _fileVersionLow = source._fileVersionLow;

            _groupObjects = new List<IGroupableBaseObject>();

            this._data = new PostProcessData();

            // copy source values
            if (source._groupObjects != null && source._groupObjects.Count > 0)
            {
                foreach (var current in source._groupObjects)
                {
                    // Elements that are not BConstructionalElement are dropped from the copy.
                    var element = current as BConstructionalElement;
                    if (element != null)
                    {
                        var child = (IGroupableBaseObject)element.Clone();
                        _groupObjects.Add(child);
                    }
                }
            }

            // A null source transformation leaves the copy's transformation null.
            if (source._transformation != null)
            {
                _transformation = new Matrix4();
                _transformation.CopyValuesFrom(source._transformation);
            }

            _options = source._options;
            // The scene node is deep-cloned. Display polygons start empty, and replacement 2D
            // objects, serialized materials, logical name and chunks are not copied.
            _rootNode = source._rootNode != null ? source._rootNode.Clone(true, true) : null;
            _textureRemainingPaths = new List<string>();
        }

        /// <summary>
        /// Initializes a new instance of the PersistentObjectGroup class by deserializing its state from serialized
        /// data.
        /// </summary>
        /// <param name="info">The SerializationInfo object containing the serialized data for this instance.</param>
        /// <param name="context">The StreamingContext that describes the source and destination of the serialized data.</param>
        protected PersistentObjectGroup(SerializationInfo info, StreamingContext context)
        {
            try
            {
                bool readingPreview = false;
                // readingPreview stays false unless the streaming context carries a
                // SerializationContext whose current loader is an ObjectGroupLoader in preview
                // mode.
                if (context.Context is SerializationContext serContext)
                if (serContext.CurrentLoader is ObjectGroupLoader group)
                    readingPreview = group.PreviewOnly;

                _fileVersionLow = (int)info.GetValue("Version", typeof(int));

                _transformation = (Matrix4)info.GetValue("Transformation", typeof(Matrix4));

                _options = info.GetValue("Options", typeof(SaveGroupOptions)) as SaveGroupOptions;

                this._data = new PostProcessData();

                // In preview mode this branch restores the scene, texture paths, 2D replacements
                // and display polygons, then returns early with an empty object list.
                if (readingPreview)
                {
                    _groupObjects = new List<IGroupableBaseObject>();

                    var scene = IOManager.IORegistry[CyFileType.Scene].FindLoaderByExtension("x.cyg") as ISceneNodeLoader;

                    byte[] bytData = (System.Byte[])info.GetValue("SceneNode", typeof(byte[]));
                    _textureRemainingPaths = (List<string>)info.GetValue("VisuMaterials", typeof(List<string>));
#pragma warning disable CA2000 // Dispose objects before losing scope
                    var stream = new MemoryStream(bytData);
#pragma warning restore CA2000 // Dispose objects before losing scope

                    _rootNode = scene != null ? scene.Load(stream) : null;

                    _rootNode.ApplyTransformToGeometry();

                    _loadedTextures = new Dictionary<string, ITexture>();
                    // The texture list must be applied to the tree exactly as loaded, because its
                    // order follows the node walk done at write time. Welding runs only
                    // afterwards.
                    RestoreScene(_rootNode);

                    _rootNode.WeldMaterials();
                    _rootNode.WeldGeometry();

                    _replacement2DObjects = info.GetValue("Replacement2D", typeof(V2DObjectList)) as V2DObjectList;
                    _transformation = (Matrix4)info.GetValue("Transformation", typeof(Matrix4));
                    _displayPolys = (Poly2List)info.GetValue("DisplayPolys", typeof(Poly2List));
                    _serializedMaterials = new List<MaterialCreationData>();
                    return;
                }

                // Outside preview mode only the object list is read. The scene node, replacement
                // objects and serialized materials stay null, and DisplayPolys stays an empty
                // list.
                _groupObjects = (List<IGroupableBaseObject>)info.GetValue("V2DObjects", typeof(List<IGroupableBaseObject>));
            }
            catch (Exception e)
            {
                // A read failure is logged and swallowed, so the remaining fields keep their
                // defaults.
                Logging.Log(this, e);
            }
        }

        private void RestoreScene(ISceneNode node)
        {
            if (node.Material != null && node.Material.BaseTexture == null)
            {
                // _textureRemainingPaths is consumed through _textureCounter in the same
                // depth-first order in which Replace filled it. There is one entry for each node
                // whose material was written without a base texture. The two walks must stay in
                // step, or textures land on the wrong nodes. A null or empty entry only advances
                // the counter.
                if (!string.IsNullOrEmpty(_textureRemainingPaths[_textureCounter]))
                {
                    // Textures are cached by their stored path, so nodes naming the same path
                    // share one texture. For example, three nodes naming one image load it once
                    // and reuse it twice.
                    if (_loadedTextures.TryGetValue(_textureRemainingPaths[_textureCounter], out var found))
                    {
                        node.Material.BaseTexture = found;
                    }
                    else
                    {
                        var absPath = IOManager.IORegistry[CyFileType.Image].DefaultPaths.GetAbsolutePath(_textureRemainingPaths[_textureCounter]);
                        // When the path does not resolve against the image default paths, the
                        // stored string is passed to LoadTexture unchanged.
                        node.Material.BaseTexture = SceneManager.LoadTexture(string.IsNullOrEmpty(absPath) ? _textureRemainingPaths[_textureCounter] : absPath);
                        _loadedTextures.Add(_textureRemainingPaths[_textureCounter], node.Material.BaseTexture);
                    }
                }
                // Advanced once for every textureless material, skipped empty entries included, so
                // the index keeps matching the list that Replace wrote.
                _textureCounter++;
            }
            for (int eqp = 0; eqp < node.ChildCount; eqp++)
            {
                var child = node.GetChild(eqp);
                RestoreScene(child);
            }
        }

        /// <summary>
        /// Populates a SerializationInfo object with the data needed to serialize the current instance.
        /// </summary>
        /// <remarks>Override this method to add custom values to the serialization data or to modify the
        /// serialized representation. This method is typically called by the runtime during serialization.</remarks>
        /// <param name="info">The SerializationInfo object that will contain the serialized data for this instance.</param>
        /// <param name="context">The StreamingContext that describes the source and destination of the serialized data.</param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Version", _fileVersionLow);
            // The group objects go under the key "V2DObjects", which the deserializing constructor
            // reads. Key names here and there must change together.
            info.AddValue("V2DObjects", _groupObjects);
            info.AddValue("Transformation", _transformation);
            info.AddValue("DisplayPolys", _displayPolys);
            info.AddValue("Options", _options);

            if (IOManager.IORegistry[CyFileType.Scene].FindWriterByExtension("x.cyg") is ISceneNodeWriter scene)
            {
                var previousWithPreview = scene.WriterOptions["WithPreview"];
                scene.WriterOptions["WithPreview"] = false;
                var previousIncludeTextures = scene.WriterOptions["IncludeTextures"];
                scene.WriterOptions["IncludeTextures"] = FileEmbeddingType.Embedded;

                MemoryStream stream = SaveScene();

                // Puts back the option values this writer had before, because SaveScene also sets
                // options on the writer it looks up.
                scene.WriterOptions["WithPreview"] = previousWithPreview;
                scene.WriterOptions["IncludeTextures"] = previousIncludeTextures;

                if (stream != null)
                {
                    info.AddValue("SceneNode", stream.ToArray());
                }

                // Written after SaveScene, which rebuilds _textureRemainingPaths; writing it
                // earlier would store the previous save's list.
                info.AddValue("VisuMaterials", _textureRemainingPaths); // remaining path
                info.AddValue("Replacement2D", _replacement2DObjects);

            }
        }

        /// <summary>
        /// Gets the list of groupable base objects contained in this persistent object group.
        /// </summary>
        public List<IGroupableBaseObject> ElementList
        {
            get { return _groupObjects; }
        }

        /// <summary>
        /// Gets the matrix that defines the spatial transformation (translation, rotation, and scaling) applied to geometry data.
        /// </summary>
        public Matrix4 Transformation
        {
            get { return _transformation; }
        }

        /// <summary>
        /// Gets the list of 2D display polygons associated with this instance.
        /// </summary>
        public Poly2List DisplayPolys
        {
            get { return _displayPolys; }
        }

        /// <summary>
        /// Gets the scene node associated with this instance.
        /// </summary>
        public ISceneNode SceneNode
        {
            get { return _rootNode; }
        }

        /// <summary>
        /// Gets the collection of 2D objects used to replace existing objects in the current context.
        /// </summary>
        public V2DObjectList Replacement2D
        {
            get { return _replacement2DObjects; }
        }

        /// <summary>
        /// Gets the list of material creation data for all serialized materials.
        /// </summary>
        public List<MaterialCreationData> SerializedMaterials
        {
            get { return _serializedMaterials; }
        }

        /// <summary>
        /// Gets the post-processing data associated with this object.
        /// </summary>
        public PostProcessData PostProcessData
        {
            get { return _data; }
        }

        /// <summary>
        /// Gets the options used to configure the behavior of the group save operation.
        /// </summary>
        public SaveGroupOptions Options
        {
            get { return _options; }
        }

        /// <summary>
        /// Gets or sets the logical name that identifies the object or resource within the application's naming
        /// convention.
        /// </summary>
        public string LogicalName
        {
            get { return _logicalName; }
            set { _logicalName = value; }
        }

        /// <summary>
        /// Gets or sets the file chunk that contains infos about the original file that created this group
        /// </summary>
        /// <value>
        /// The current infos about the original file that created this group, or null if no chunk
        /// has yet been loaded or assigned.
        /// </value>
        public FileChunk Info { get; set; }

        /// <summary>
        /// Gets or sets the PDF file chunk of this group.
        /// </summary>
        public FileChunk PDFChunk { get; set; }

        /// <summary>
        /// Gets or sets the symbol file chunk of this group.
        /// </summary>
        public FileChunk SymbolChunk { get; set; }

        /// <summary>
        /// Clears non-serializable fields from the specified scene node and its children.
        /// </summary>
        /// <param name="node">The scene node whose non-serializable fields are to be cleared. If the node or any of its children are null, no
        /// fields are cleared for those nodes.</param>
        private void ClearNonSerializableFields(ISceneNode node)
        {
            if (node == null)
                return;

            node.IsInternal = false;
            node.Selected = false;
            node.NonVisualChunks.Clear();

            for (var i = 0; i < node.ChildCount; i++)
            {
                ClearNonSerializableFields(node.GetChild(i));
            }
        }

        private MemoryStream SaveScene()
        {
            // Welding happens before Replace, so the texture list is recorded against the same
            // node tree that is written out.
            _rootNode.WeldMaterials();
            _rootNode.WeldGeometry();

            _textureRemainingPaths.Clear();
            _strippedTextures.Clear();
            // Replace strips from the live nodes the textures whose relative names resolve to
            // existing files, and records those names. The finally block puts the textures back.
            Replace(_rootNode);

            try
            {
                var sceneWriter = IOManager.IORegistry[CyFileType.Scene].FindWriterByExtension("x.cyg") as ISceneNodeWriter;
                sceneWriter.WriterOptions["WithPreview"] = false;
                sceneWriter.WriterOptions["IncludeTextures"] = FileEmbeddingType.None;
                MemoryStream sceneStream = new MemoryStream();
                if (!sceneWriter.Write(_rootNode, sceneStream, null))
                    throw new BaseInvalidOperationException("'ISceneNodeWriter.Write' failed.");
                return sceneStream;
            }
            finally
            {
                // Runs even when writing throws, so the caller's scene nodes always get their
                // stripped textures back. The list is emptied so the next save starts from
                // nothing.
                foreach (var stripped in _strippedTextures)
                    stripped.Key.Material.BaseTexture = stripped.Value;
                _strippedTextures.Clear();
            }
        }

        internal void Replace(ISceneNode node)
        {
            if ((node.Material != null))
            {
                string abs = null;
                if (node.Material.BaseTexture != null)
                {
                    #pragma warning disable SCS0018 // Detected potential path traversal.
                    // Only relative texture names are resolved. A texture with an absolute name
                    // leaves abs null, stays on the node, and adds no entry to the list.
                    if (PathListItem.IsRelativePath(node.Material.BaseTexture.Name))
                        abs = IOManager.IORegistry[CyFileType.Image].DefaultPaths.GetAbsolutePath(node.Material.BaseTexture.Name);
                    #pragma warning restore SCS0018 // Detected potential path traversal.

                    if (!string.IsNullOrWhiteSpace(abs))
                    {
                        try
                        {
                            // Stripped only when the resolved file exists, so it can be reloaded
                            // by path. Any exception from the check leaves the texture in place.
                            if (File.Exists(abs))
                            {
                                _textureRemainingPaths.Add(node.Material.BaseTexture != null ? node.Material.BaseTexture.Name : string.Empty);
                                _strippedTextures.Add(new KeyValuePair<ISceneNode, ITexture>(node, node.Material.BaseTexture));
                                node.Material.BaseTexture = null; // don't save texture
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                else
                {
                    // A material without a texture still takes a slot (null) so that
                    // RestoreScene's counter stays aligned.
                    _textureRemainingPaths.Add(null);
                }
            }
            for (int eqp = 0; eqp < node.ChildCount; eqp++)
            {
                var child = node.GetChild(eqp);
                Replace(child);
            }
        }
    }

    /// <summary>
    /// Writes a group of objects to a BriveLin object group (.cyo) file.
    /// </summary>
    public class ObjectGroupWriter : Writer, ICadWriter
    {
        /// <summary>
        /// Static, so the value is shared by all writers and is overwritten by every
        /// CreateObjectGroupChunk call.
        /// </summary>
        private static FileEmbeddingType _meshEmbeddingType;

        /// <summary>
        /// Initializes a new instance of the ObjectGroupWriter class, configuring it to write object groups in BriveLin
        /// object group (.cyo) format.
        /// </summary>
        public ObjectGroupWriter()
            : base(1)
        {
            SupportedFileTypes.Add(new FileTypeDescription(Resources.Strings.strObjectGroupWriter, ".cyo"));

            WriterOptions.AddPreviewNameProperty("");
            WriterOptions.AddDefaultIncludeObjectsProperty(FileEmbeddingType.Embedded);
            WriterOptions.AddDefaultIncludeTexturesProperty(FileEmbeddingType.Embedded);
        }

        /// <summary>
        /// Gets the name of the writer.
        /// </summary>
        /// <value>The name of the writer.</value>
        public override string Name
        {
            get { return "BriveLin Object Group Writer"; }
        }

        public int VersionHigh { get { return 0; } }

        public int VersionLow { get { return 2; } }

        /// <summary>
        /// Gets the signature of the <see cref="CadFile"/>.
        /// </summary>
        public FourCC Signature { get { return CadChunkIDs.CYG_CHUNK_ID_CYO_FILEHEAD; } }

        /// <summary>
        /// Gets or sets if meshs should be embedded
        /// </summary>
        public FileEmbeddingType MeshEmbeddingType
        {
            get { return _meshEmbeddingType; }
            set { _meshEmbeddingType = value; }
        }

        public virtual bool Write(PersistentObjectGroup group, string fileName)
        {
            return Write(group, fileName, null);
        }

        public virtual bool Write(PersistentObjectGroup group, string fileName, System.Drawing.Image previewImage)
        {
            if (group == null)
            {
                throw new BaseArgumentNullException("group");
            }

            // A null or empty file name returns false without throwing, unlike a null group.
            if (String.IsNullOrEmpty(fileName))
                return false;

            fileName = this.ValidateFileExtension(fileName);

            FileChunk imageChunk = null;
            var previewBitmap = previewImage as System.Drawing.Bitmap;
            if (previewBitmap != null)
            {
                try
                {
                    // A preview failure is logged, and the file is written without a preview.
                    imageChunk = CadFile.CreatePreviewChunk(previewBitmap, group.Options.LogicalName, fileName);
                }
                catch (Exception e1)
                {
                    Logging.Log(this, e1);
                    // Just don't have a preview
                }
            }

#pragma warning disable CA2000 // Dispose objects before losing scope
            Stream stream = null;
            try
            {
                // FileMode.Create truncates an existing file, and any failure deletes it. A failed
                // write therefore leaves nothing at the path, not the earlier content.
                stream = new FileStream(fileName, FileMode.Create);
                bool result = Write(group, stream, imageChunk);
                stream.Close();
                if (!result)
                {
                    // Delete a partially written file
                    if (System.IO.File.Exists(fileName))
                    {
                        System.IO.File.Delete(fileName);
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                Logging.Log(this, e);

                if (stream != null)
                    stream.Close();


                if (System.IO.File.Exists(fileName))
                {
                    System.IO.File.Delete(fileName);
                }
                return false;
            }
#pragma warning restore CA2000 // Dispose objects before losing scope
        }

        public virtual bool Write(PersistentObjectGroup group, Stream outStream, FileChunk previewChunk)
        {
            // Remember the current serialization context so we can restore it later on.
            var bkpContext = SerializationContext.BackupContext();

            // This method rewrites the default formatter's context, which is why the context was
            // backed up first. The finally block restores it on every path.
            try
            {
                using (var cadFile = new CadFile())
                {
                    cadFile.Header.Signature = Signature;
                    cadFile.Header.VersionHigh = VersionHigh;
                    cadFile.Header.VersionLow = VersionLow;

                    var ctx = Util.DefaultFormatter.Context.Context as SerializationContext;
                    if (ctx != null)
                    {
                        ctx.CurrentLoader = null;
                        ctx.CurrentWriter = this;
                        ctx.FileVersionHigh = cadFile.Header.VersionHigh;
                        ctx.FileVersionLow = cadFile.Header.VersionLow;
                        // Cleared so that the image cache chunk holds only images gathered while
                        // serializing this group.
                        ctx.CachedImages.Clear();
                    }

                    var symbolChunk = CreateObjectGroupChunk(group);
                    if (symbolChunk == null)
                    {
                        throw new BaseNullReferenceException("Creating the symbol file chunk failed.");
                    }

                    cadFile.Chunks.Add(symbolChunk);

                    if (previewChunk != null)
                    {
                        cadFile.Chunks.Add(previewChunk);
                    }

                    // Checked only after CreateObjectGroupChunk, whose serialization is what fills
                    // CachedImages.
                    if (ctx != null && ctx.CachedImages.Count > 0)
                    {
                        var imageCacheChunk = ImageCache.CreateImageCacheChunk(ctx.CachedImages);
                        if (imageCacheChunk != null)
                        {
                            // Inserted at index 0 so the image cache precedes the group chunk in
                            // the file.
                            cadFile.Chunks.Insert(0, imageCacheChunk);
                        }
                    }

                    var entryList = new DictionaryEntryList();
                    var textureList = new TextureList();

                    foreach (var current in group.ElementList)
                    {
                        var element = current as BConstructionalElement;
                        if (element != null)
                        {
                            foreach (var material in element.VisualizationMaterials)
                            {
                                if (material.BaseTexture != null)
                                {
                                    textureList.Add(material.BaseTexture);
                                }

                                var materialChunk = CygFile.CreateMaterialChunk(material);
                                cadFile.Chunks.Add(materialChunk);

                                entryList.AddRange(Dictionary.GetEntries(material.GUID));
                            }
                        }
                    }

                    // Create and append the string chunks for the materials GUIDs
                    var stringChunkList = Dictionary.SplitListByLocale(entryList);
                    if (stringChunkList != null)
                    {
                        for (var i = 0; i < stringChunkList.Length; ++i)
                        {
                            var current = stringChunkList[i];
                            // Each split list takes its locale from its first entry, so every list
                            // must be non-empty.
                            var stringChunk = CadFile.CreateStringChunk(current[0].EntryCultureLCID, current);
                            if (stringChunk != null)
                            {
                                cadFile.Chunks.Add(stringChunk);
                            }
                        }
                    }


                    foreach (var texture in textureList)
                    {
                        // overwrite setting of base options
                        FileEmbeddingType emb = FileEmbeddingType.None;
                        // Textures takes precedence over TexturesNotFound. With neither flag,
                        // textures are written as FileEmbeddingType.None.
                        if ((group.Options.ImbedFlags).HasFlag(GroupImbedFlags.Textures))
                            emb = FileEmbeddingType.Embedded;
                        else if ((group.Options.ImbedFlags).HasFlag(GroupImbedFlags.TexturesNotFound))
                            emb = FileEmbeddingType.Linked;

                        var textureChunk = Cad.CyVisu.Files.CygFile.CreateTextureChunk(texture, emb);
                        if (textureChunk != null)
                        {
                            cadFile.Chunks.Add(textureChunk);
                        }
                    }


                    cadFile.Write(outStream);
                }

                return true;
            }
            catch (Exception e)
            {
                Logging.Log(this, e);
                return false;
            }
            finally
            {
                // Restore the previous serialization context.
                if (bkpContext != null)
                {
                    bkpContext.Restore();
                }
            }
        }

        public virtual bool Write(PersistentObjectGroup group, Stream outStream)
        {
            return Write(group, outStream, null);
        }

        public static FileChunk CreateObjectGroupChunk(PersistentObjectGroup group)
        {
            if (group == null)
            {
                throw new BaseArgumentNullException("objectgroup");
            }

            FileChunk symbolChunk = null;
            try
            {
                symbolChunk = new FileChunk(CadChunkIDs.CYG_CHUNK_ID_OBJECTGROUP);
                BinaryWriter chunkBW = symbolChunk.OpenWrite();

                // Set before the group is serialized, so anything reading MeshEmbeddingType during
                // serialization sees this group's choice. MeshsNotFound takes precedence over
                // Meshs.
                if (group.Options.ImbedFlags.HasFlag(GroupImbedFlags.MeshsNotFound))
                    _meshEmbeddingType = FileEmbeddingType.Linked;
                else if (group.Options.ImbedFlags.HasFlag(GroupImbedFlags.Meshs))
                    _meshEmbeddingType = FileEmbeddingType.Embedded;
                else
                    _meshEmbeddingType = FileEmbeddingType.None;

                var memStr = new MemoryStream();
                Util.DefaultFormatter.Serialize(memStr, group);
                chunkBW.Write((Int32)memStr.Length);
                // GetBuffer can return a buffer longer than the data, so only Length bytes follow
                // the Int32 length prefix. For example, 300 bytes of data in a 512-byte buffer
                // write 4 + 300 bytes.
                chunkBW.Write(memStr.GetBuffer(), 0, (Int32)memStr.Length);

                memStr.Close();

                symbolChunk.Close();

                return symbolChunk;
            }
            catch (Exception e)
            {
                Logging.Log(null, e);
                if (symbolChunk != null)
                {
                    symbolChunk.Close();
                    symbolChunk.Dispose();
                }
            }

            // Failures are logged and yield null; Write turns a null chunk into an exception and
            // reports false.
            return null;
        }
    }
}
