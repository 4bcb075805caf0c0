/*
 * Defines a 2D drawing symbol: a list of vector objects loaded from a symbol file and drawn as one
 * placed, scaled, rotated and optionally mirrored element. The object list stays in the symbol's
 * own coordinates. Placement is held in the inherited transformation plus a separately accumulated
 * mirror matrix, and SymbolProperties keeps the target width and height. Drawing, picking,
 * snapping and reshaping build matrices from these on demand, and UpdateTransformationMatrix
 * rebuilds the scale from the properties after size changes. On save only the file name, item text
 * and mirror matrix are written; the geometry is reloaded from the file in OnDeserialization.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;

using Cad.CyUtil;
using Cad.CyUtil.Serialization;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.IO;
using Cad.CyUtil.Collections;

using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyMath.Collections;

using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;

using Cad.CyVisu.Files;

using Cad.CyCore;
using Cad.CyCore.V2D;
using Cad.CyCore.Hatchures;
using Cad.CyCore.Collections;
using Cad.CyCore.Serialization;
using Cad.CyCore.Tools;
using Cad.CyCore.Text;
using Cad.CyCore.UndoRedo;

using Infragistics.Win.UltraWinToolbars;
using Cad.CyCore.Resources;


namespace Cad.CyCore.Graphics2D
{
	/// <summary>
	/// Serialized through ISerializable: GetObjectData writes the keys that the protected
	/// constructor below reads back, and OBJECT_VERSION is stamped into the stream to choose which
	/// keys exist.
	/// </summary>
	[Serializable()]
	[ClassVersion(BSymbol.OBJECT_VERSION)]
	public class BSymbol : BaseObject, IGrapics2DElement, IToggleOffsetProvider, ICustomTaskProvider, IItemTextProvider, IReshapeable, ISnapable, ICustom2DRepProvider
	{
        /// <summary>
        /// Path of the symbol file, stored relative to the default graphics paths when one can be
        /// derived, otherwise as given.
        /// </summary>
        protected string fileName;
        /// <summary>
        /// Geometry in the symbol's local coordinates, owned by this symbol; it is transformed only
        /// on copies for drawing, and its indices are the ones stored in EmptyFillPropsIndizies.
        /// </summary>
        protected V2DObjectList v2dObjects;
		/// <summary>
		/// Deserialization constructor; it reads only scalar data, and the object list is left null
		/// until OnDeserialization reloads it from the file.
		/// </summary>
		protected BSymbol( SerializationInfo info, StreamingContext context ) : base( info, context )
		{
			try
			{
				v2dObjects = null;
				fileName = info.GetString( "SourceFile" );
			    if (DocumentLoader.CheckFileVersion(context, 0, 4))
			    {
			        itemText = info.GetString("ItemText");
			    }
			    else
			    {
			        itemText = string.Empty;
			    }

                // ObjectVersion here is the value present after the base constructor ran; for
                // version 10 or lower the field keeps the new Matrix4 from its initializer.
                if (this.ObjectVersion > 10)
                {
                    mirrorMatrix = info.GetValue("mirrorMatrix4", typeof(Matrix4)) as Matrix4;
                }
			} 
			catch {}
		}

        /// <summary>
        /// Written by GetObjectData and the main constructor; the checks against 10 and 11
        /// elsewhere depend on this ordering of versions.
        /// </summary>
        private const int OBJECT_VERSION = 12;
        /// <summary>
        /// Holds only the info and PDF chunks of the symbol file; they feed the tooltip and the
        /// SymbolFileInfoProperties entry.
        /// </summary>
        private readonly IFileChunkList nonVisualChunks = new FileChunkList();
        private string itemText;
        /// <summary>
        /// Accumulates every mirror applied to the symbol; it is post-concatenated after scale,
        /// rotation and translation whenever a matrix is built.
        /// </summary>
        private readonly Matrix4 mirrorMatrix = new Matrix4();

        /// <summary>
        /// Either loads the objects from symbolFile or copies the given list. The file is read
        /// again for info chunks in both cases, so it must exist and be readable.
        /// </summary>
        public BSymbol(Document doc, V2DObjectCollList v2dObjectList, string symbolFile, BaseProperties symbolProperties = null)
            : base(doc)
        {
            if (string.IsNullOrEmpty(symbolFile))
                throw new BaseInvalidOperationException("No source-file present for BSymbol");
            // With no list, the loader is chosen by file extension; a loader that returns null
            // yields an empty symbol instead of an error.
            if (v2dObjectList == null)
            {
                IGraphics2DLoader graphics2DLoader = IOManager.IORegistry[CyFileType.CyGraphicsFile].FindLoaderByExtension(symbolFile) as IGraphics2DLoader;
                if (graphics2DLoader == null)
                    throw new BaseArgumentOutOfRangeException("symbolFile", "No loader for source-file available.");
                this.v2dObjects = graphics2DLoader.Load(symbolFile);
                if (this.v2dObjects == null)
                    this.v2dObjects = new V2DObjectList();
            }
            else
            {
                // The given list is copied, so later edits to the caller's list do not reach the
                // symbol.
                this.v2dObjects = new V2DObjectList(v2dObjectList.Count);
                this.v2dObjects.AddRange(v2dObjectList.Copy());
            }
            this.v2dObjects.PromoteOwner((BaseObject)this);
            // An empty relative path means none could be derived, and the full path given is kept
            // instead.
            this.fileName = IOManager.IORegistry[CyFileType.CyGraphicsFile].DefaultPaths.GetRelativePath(symbolFile);
            if (string.IsNullOrEmpty(this.fileName))
                this.fileName = symbolFile;
            // Default properties take the size of the bounding box, so the scale computed in
            // UpdateTransformationMatrix starts at 1; for example a 40 by 20 box gives width 40,
            // height 20, scale 40/40 and 20/20.
            V2DBoundingBox boundingBox = this.v2dObjects.GetBoundingBox();
            if (symbolProperties == null)
            {
                BaseProperties properties = (BaseProperties)new SymbolProperties(typeof(BSymbol), 0, boundingBox.Width, boundingBox.Height);
                this.objectProps.Add(properties);
            }
            else
                this.objectProps.Add(symbolProperties.Clone() as SymbolProperties);
            // Fills nonVisualChunks first; the file-info properties are then added only when at
            // least one info or PDF chunk was found.
            this.AddFileInfoAndPdfChunk(symbolFile);
            if (this.nonVisualChunks.Count > 0)
            {
                SymbolFileInfoProperties fileInfoProperties = new SymbolFileInfoProperties(this.nonVisualChunks, this.fileName);
                this.objectProps.Add((BaseProperties)fileInfoProperties);
            }
            this.itemText = string.Empty;
            // Must run after the properties are added, since it writes into
            // Props.EmptyFillPropsIndizies.
            this.InitDrawProps();
            this.ObjectVersion = OBJECT_VERSION;
        }

        /// <summary>
        /// Records the positions of objects whose own fill style is Empty; OnAppliedData and
        /// OnDeserializationFinished apply the symbol's fill only to those positions.
        /// </summary>
        private void InitDrawProps()
        {
            for (int index = 0; index < this.v2dObjects.Count; ++index)
            {
                V2DObject v = this.v2dObjects[index];
                if (v.FillProps != null && v.FillProps.FillStyle == FillStyle.Empty)
                    this.Props.EmptyFillPropsIndizies.Add(index);
            }
        }

        /// <summary>
        /// Copy used by Clone and CloneUndo; each object and its line and fill properties get new
        /// instances, so changing a copy's styling leaves the source untouched.
        /// </summary>
        public BSymbol(BSymbol source) : base(source)
        {
            this.v2dObjects = new V2DObjectList(source.v2dObjects.Count);
            foreach (V2DObject v in source.v2dObjects)
            {
                V2DObject v2Dobject = (V2DObject)v.Clone();
                if (v.LineProps != null)
                    v2Dobject.LineProps = new LineProperties(v.LineProps);
                if (v.FillProps != null)
                    v2Dobject.FillProps = new HatchFillProperties(v.FillProps);
                this.v2dObjects.Add(v2Dobject);
            }
            // Same index collection as InitDrawProps, run over the copied objects.
            for (int index = 0; index < this.v2dObjects.Count; ++index)
            {
                V2DObject v2Dobject = this.v2dObjects[index];
                if (v2Dobject.FillProps != null && v2Dobject.FillProps.FillStyle == FillStyle.Empty)
                    this.Props.EmptyFillPropsIndizies.Add(index);
            }
            this.fileName = source.fileName;
            this.itemText = source.itemText;
            // The chunk entries are added as they are, not cloned; only the list is new.
            foreach (FileChunk d in (IFileChunkCollection)source.nonVisualChunks)
                this.nonVisualChunks.Add(d);
            this.mirrorMatrix.CopyValuesFrom(source.mirrorMatrix);
        }

        /// <summary>
        /// Rotation about any axis is refused; every other modification is allowed.
        /// </summary>
        public override bool IsMutableBy(Modifications modification)
        {
            if (FlagSet.AnyFlagsSet(modification, Modifications.RotateX | Modifications.RotateY | Modifications.RotateZ))
                return false;
            return true;
        }

        public override void UpdateModified(BaseObjectEventArgs eventArgs)
        {
        }

        /// <summary>
        /// A copy of the matrix is used so the stored transformation does not pick up the mirror a
        /// second time.
        /// </summary>
        public override Vector3 GetMutationOrigin(Modifications modification)
        {
            Matrix4 matrix4 = new Matrix4(this.transformation.Matrix);
            matrix4.PostConcat(this.mirrorMatrix);
            return matrix4.Origin;
        }

        /// <summary>
        /// Mutates the transformation in place; the undo entry is recorded before the change so
        /// undo restores the prior state.
        /// </summary>
        public override void Move(Vector3 translation, bool createUndoEntry)
        {
            if (createUndoEntry)
                this.Document.DocUndoManager.AddElement((BaseObject)this);
            // The translation is applied between the mirror and its inverse, so it acts in the
            // mirrored frame while the matrix keeps the same mirror part afterwards.
            this.transformation.Matrix.PostConcat(this.mirrorMatrix);
            this.transformation.Move(translation);
            this.transformation.Matrix.PostConcat(this.mirrorMatrix.Inverse());
        }

        /// <summary>
        /// Only a Rect3 result changes the symbol: its size becomes the new width and height and
        /// its center the new origin. Any other geometry leaves the symbol as the base method left
        /// it.
        /// </summary>
        public override void Reshape(BaseObjectEventDataReshaped reshapeData, bool createUndoEntry)
        {
            base.Reshape(reshapeData, createUndoEntry);
            if (reshapeData == null || reshapeData.newGeo == null)
                return;
            Rect3 rect3 = reshapeData.newGeo as Rect3;
            if (rect3 == null)
                return;
            SymbolProperties props = this.Props;
            if (props == null)
                return;
            // Width and height must be set before UpdateTransformationMatrix, which divides them
            // by the object bounding box; for example a 10 by 5 box reshaped to 20 by 5 gives
            // scale 2 and 1.
            props.Height = rect3.Height;
            props.Width = rect3.Width;
            // Moves by the difference between the rectangle center and the current origin, putting
            // the origin on the center.
            this.transformation.Move(rect3.GetCenter() - this.transformation.Matrix.Origin);
            this.UpdateTransformationMatrix();
        }

        /// <summary>
        /// Hands the view manager a transformed copy of the objects; the stored list is never
        /// changed here.
        /// </summary>
        public override void Insert2DRep(ViewMan2D viewMan) {
            // A symbol that is not view-specific is skipped when the view manager wants only
            // view-specific objects.
            if (!IsViewSpecific && viewMan.PrefersViewSpecific)
            {
                return;
            }

            if(v2dObjects != null) {
                // die Objekte kopieren, da sonst immer am Original transformiert wird!
                V2DObjectList curV2DObjects = new V2DObjectList(v2dObjects);
                // Includes the scale, because the stored objects are still at file size.
                Matrix4 mat = ComputeGlobalMatrix4(viewMan, false);
                curV2DObjects.Transform(mat);
                // Transforming moves the polygons but not their boxes, which drawing and picking use.
                foreach (V2DObject v2dObject in curV2DObjects)
                    (v2dObject as V2DPolyList)?.UpdateBoundingBox();
                // Custom line and fill styling replaces the styles on the copies only, so the
                // stored objects keep their own.
                if (DrawCustom)
                {
                    foreach (V2DObject v2dObject in curV2DObjects)
                    {
                        LineProperties lineProperties = v2dObject.LineProps;
                        HatchFillProperties fillProperties = v2dObject.FillProps;
                        CreateCustomDrawProps(ref lineProperties, ref fillProperties);
                        v2dObject.LineProps = lineProperties;
                        v2dObject.FillProps = fillProperties;
                    }
                }
                viewMan.InsertV2DObjectList(this, curV2DObjects);
            }
        }

		public override void Insert3DRep(ViewMan3D viewMan) { }
		
		/// <summary>
		/// Outline used for picking and snapping: a rectangle of the property size centered on the
		/// origin.
		/// </summary>
		public override Poly2 GetPoly2D(ViewMan2D viewMan) {
			SymbolProperties sProps = Props;
			if(viewMan != null && sProps != null) {
				Poly2 poly = Poly2.CreateShapeRectangular(-0.5*sProps.Width, -0.5*sProps.Height, 0.5*sProps.Width, 0.5*sProps.Height);
				// Scale is left out because the rectangle already has the final width and height;
				// scaling again would apply the size twice.
				Matrix4 mat = ComputeGlobalMatrix4(viewMan, true);
				poly.Transform(mat);
				return poly;
			}
			return base.GetPoly2D(viewMan);
		}

		/// <summary>
		/// A clone is a new object and gets its own identity.
		/// </summary>
		public override object Clone() {
			return new BSymbol( this ){ objectGuid = Guid.NewGuid() };
		}

		/// <summary>
		/// The undo snapshot keeps the identity from the copy, so restoring it replaces the same
		/// object.
		/// </summary>
		public override object CloneUndo() {
			return new BSymbol( this );
		}

        public override string GetTypeName(TypeNameCase nameCase)
        {
            switch (nameCase)
            {
                case TypeNameCase.Singular:
                    return ResourceHelper.GetString("strSymbolSingular");
                case TypeNameCase.Plural:
                    return ResourceHelper.GetString("strSymbolPlural");
                case TypeNameCase.Genitive:
                    return ResourceHelper.GetString("strSymbolGenitive");
                default:
                    return base.GetTypeName(nameCase);
            }
        }

        /// <summary>
        /// Runs after dialog data is applied. The transformation is rebuilt first so a changed
        /// width or height takes effect, and the symbol's fill and line settings are then pushed
        /// down to the objects.
        /// </summary>
        protected override void OnAppliedData(AppliedDataEventArgs eventArgs)
        {
            base.OnAppliedData(eventArgs);
            this.UpdateTransformationMatrix();
            SymbolProperties props = this.Props;
            // Without a symbol fill, objects that started with an empty fill are set back to
            // Empty; their indices were recorded only where fill properties existed.
            if (props.FillProps == null)
            {
                foreach (int index in props.EmptyFillPropsIndizies)
                    this.v2dObjects[index].FillProps.FillStyle = FillStyle.Empty;
            }
            else
            {
                // With a symbol fill, only objects at recorded empty-fill positions take it, so
                // objects with their own fill keep it.
                for (int index = 0; index < this.v2dObjects.Count; ++index)
                {
                    V2DObject v2dObject = this.v2dObjects[index];
                    if (props.EmptyFillPropsIndizies.Contains(index) && v2dObject.FillProps != null)
                        ((CyDialogData)v2dObject.FillProps).CopyValuesFrom((CyDialogData)this.Props.FillProps);
                }
            }
            // No symbol line setting leaves each object's line properties as they are; otherwise
            // every object with line properties takes it.
            if (props.LineProps == null)
                return;
            foreach (V2DObject v2dObject in this.v2dObjects)
            {
                CyDialogData lineProps = (CyDialogData)v2dObject.LineProps;
                if (lineProps != null)
                    lineProps.CopyValuesFrom((CyDialogData)this.Props.LineProps);
            }
        }

		/// <summary>
		/// Reapplies size-derived text scaling and the symbol's styles after loading, since the
		/// reloaded objects come straight from the file.
		/// </summary>
		public override void OnDeserializationFinished() {
			base.OnDeserializationFinished();
			SymbolProperties sProps = Props;
			if(sProps != null && v2dObjects != null) {
				// Scale is the ratio of property size to file size; for example height 30 over a
				// box height of 10 scales text by 3.
				V2DBoundingBox bb = v2dObjects.GetBoundingBox();
				Vector3 scale = new Vector3();
				scale.x = sProps.Width / bb.Width;
				scale.y = sProps.Height / bb.Height;
				scale.z = 1;
				for (int i = 0; i < v2dObjects.Count; i++) {
					V2DObject obj = v2dObjects[i];
					V2DText textObject = obj as V2DText;
					if(textObject != null) {
						textObject.Scale(scale.y);
					}
                    // Fill is handled only when both the object and the symbol have fill
                    // properties.
                    if (obj.FillProps != null && sProps.FillProps != null)
                    {
                        // Recorded positions take the symbol fill; for objects saved below version
                        // 10 the index set is rebuilt here from the objects' Empty fill styles.
                        if (sProps.EmptyFillPropsIndizies.Contains(i))
                        {
                            ((CyDialogData)obj.FillProps).CopyValuesFrom((CyDialogData)sProps.FillProps);
                        }
                        else if (this.ObjectVersion < 10 && obj.FillProps != null && obj.FillProps.FillStyle == FillStyle.Empty)
                        {
                            sProps.EmptyFillPropsIndizies.Add(i);
                        }
                    }
                    if (sProps.LineProps != null && obj.LineProps != null)
                        ((CyDialogData)obj.LineProps).CopyValuesFrom((CyDialogData)sProps.LineProps);
                }
			}
		}

        /// <summary>
        /// The version is set before the base call so the base writes the current value.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            this.ObjectVersion = OBJECT_VERSION;
            base.GetObjectData(info, context);
            // The keys must match those read in the protected constructor; geometry is not written
            // and is reloaded from this file.
            info.AddValue("SourceFile", (object)this.fileName);
            info.AddValue("ItemText", (object)this.itemText);
            info.AddValue("mirrorMatrix4", (object)this.mirrorMatrix);
        }

		/// <summary>
		/// Reloads the geometry from the stored file name, with a second attempt using the file
		/// name from the current serialization context; a file name from that fallback replaces the
		/// stored one.
		/// </summary>
		public override void OnDeserialization( object sender ) {
			base.OnDeserialization(sender);

			// The loader is picked by the stored name's extension before any path resolution, and
			// a missing loader aborts deserialization.
			IGraphics2DLoader loader = IOManager.IORegistry[CyFileType.CyGraphicsFile].FindLoaderByExtension( fileName ) as IGraphics2DLoader;
			if ( loader == null )
				throw new SerializationException( "No Loader present to deserialize this BSymbol!" );

            string absolutePath;
            // Relative names are resolved against the default graphics paths.
            if (PathListItem.IsRelativePath(fileName))
            {
                absolutePath = IOManager.IORegistry[CyFileType.CyGraphicsFile].DefaultPaths.GetAbsolutePath(fileName);
            }
            else
                absolutePath = fileName;
			v2dObjects = loader.Load( absolutePath );
            // A null result triggers the fallback below, which only runs when the formatter's
            // context carries file information in its Tag.
            if (v2dObjects == null)
            {
                SerializationContext serializationContext = Cad.CyUtil.Serialization.Util.DefaultFormatter.Context.Context as SerializationContext;
                if (serializationContext != null)
                {
                    IFileInfo documentLoader = serializationContext.Tag as IFileInfo;
                    if (documentLoader != null)
                    {
                        if (PathListItem.IsRelativePath(documentLoader.FileName))
                        {
                            absolutePath = IOManager.IORegistry[CyFileType.CyGraphicsFile].DefaultPaths.GetAbsolutePath(documentLoader.FileName);
                        }
                        else
                            absolutePath = documentLoader.FileName;
                        this.v2dObjects = loader.Load(absolutePath);
                        if (this.v2dObjects != null)
                        {
                            // The name is replaced only when the fallback load succeeds, so a
                            // later save points at the file that worked.
                            this.fileName = documentLoader.FileName;
                        }
                    }
                }
            }
            if (v2dObjects != null)
            {
                v2dObjects.PromoteOwner(this);
            }
            // The load only throws when no list was loaded and the resolved path is empty or does
            // not exist. If the file exists but its loader returns null, v2dObjects becomes an
            // empty list and deserialization carries on.
            if (v2dObjects == null && (string.IsNullOrEmpty(absolutePath) || !File.Exists(absolutePath)))
            {
                throw new SymbolFileNotFoundException("Symbol file not found during deserialization.", fileName);
            }
            if (v2dObjects == null)
                v2dObjects = new V2DObjectList();
            // A serialized file-info entry is rebuilt from the file, so its chunks reflect the
            // file as it is now and not as it was saved.
            SymbolFileInfoProperties fileInfoProperties = objectProps.GetTypedObject(typeof(SymbolFileInfoProperties)) as SymbolFileInfoProperties;
            if (fileInfoProperties != null)
            {
                AddFileInfoAndPdfChunk(absolutePath);
                objectProps.Remove(fileInfoProperties);
                objectProps.Add(new SymbolFileInfoProperties(nonVisualChunks, fileName));
            }
		}

        /// <summary>
        /// Looked up by type on every access; returns null when the symbol has no SymbolProperties.
        /// </summary>
        [AssignableProperty(typeof(ResourceHelper), "strCommonProps", AssignablePropertyType.Default)]
        public virtual SymbolProperties Props
        {
            get
            {
                return this.objectProps.GetTypedObject(typeof(SymbolProperties)) as SymbolProperties;
            }
        }

        /// <summary>
        /// Adds eight handle offsets around the center, counter-clockwise from top left: corners
        /// and edge midpoints. For width 4 and height 2 they are (-2,1), (-2,0), (-2,-1), (0,-1),
        /// (2,-1), (2,0), (2,1), (0,1). Returns false and adds nothing without properties.
        /// </summary>
        public bool AddToggleOffsets(Vector3List toggleOffsets, Modifications modification)
        {
            SymbolProperties props = this.Props;
            if (props == null)
                return false;
            toggleOffsets.Add(new Vector3(-0.5 * props.Width, 0.5 * props.Height, 0.0));
            toggleOffsets.Add(new Vector3(-0.5 * props.Width, 0.0, 0.0));
            toggleOffsets.Add(new Vector3(-0.5 * props.Width, -0.5 * props.Height, 0.0));
            toggleOffsets.Add(new Vector3(0.0, -0.5 * props.Height, 0.0));
            toggleOffsets.Add(new Vector3(0.5 * props.Width, -0.5 * props.Height, 0.0));
            toggleOffsets.Add(new Vector3(0.5 * props.Width, 0.0, 0.0));
            toggleOffsets.Add(new Vector3(0.5 * props.Width, 0.5 * props.Height, 0.0));
            toggleOffsets.Add(new Vector3(0.0, 0.5 * props.Height, 0.0));
            return true;
        }

        /// <summary>
        /// Rotates an offset by the negative symbol angle. For view-specific symbols the offset is
        /// applied in section view coordinates and converted back into a world-space difference.
        /// </summary>
        public void TransformToggleOffset(Vector3 toggleOffset)
        {
            SymbolProperties props = this.Props;
            if (props == null)
                return;
            Matrix4 matrix4 = Matrix4.RotationZ(-props.Angle);
            // Without an active section view manager a view-specific offset is left unchanged.
            if (this.IsViewSpecific)
            {
                ViewManSection viewMan = Application.ActiveViewMan as ViewManSection;
                if (viewMan == null)
                    return;
                Vector3 position = this.transformation.ExtractTranslate();
                Vector3 viewPosition = viewMan.WCtoViewManC(position);
                toggleOffset.Transform(matrix4);
                Vector3 newViewPosition = viewPosition + toggleOffset;
                Vector3 newPosition = viewMan.ViewManCtoWC(newViewPosition);
                toggleOffset.CopyValuesFrom((IGeo3D)(newPosition - position));
            }
            else
                toggleOffset.Transform(matrix4);
        }

        /// <summary>
        /// Offers tasks only while a 2D view is active; a null list throws.
        /// </summary>
        public virtual bool AddCustomTasks(CustomTaskList customTasks)
        {
            if (customTasks == null)
                throw new BaseArgumentNullException("customTasks");
            if (!(Application.ActiveViewMan is ViewMan2D))
                return false;
            string text = string.Format("{0} {1}...", this.GetTypeName(TypeNameCase.Singular), ResourceHelper.GetString("strSeparateToBaseObjects"));
            customTasks.Add(new CustomTask(text, new EventHandler(this.OnSeparateToBaseObjects), Shortcut.None));
            // The scaling task is offered only for this exact type, not for derived symbol types.
            if (this.GetType() == typeof(BSymbol))
                customTasks.Add(new CustomTask(ResourceHelper.GetString("mnuAdjustScaling"), new EventHandler(this.OnAdjustSize), Shortcut.None));
            return true;
        }

        /// <summary>
        /// Replaces the symbol with separate document objects built from its vector objects, placed
        /// where the symbol shows them, all inside one undo entry.
        /// </summary>
        private void OnSeparateToBaseObjects(object sender, EventArgs e)
        {
            ViewMan2D viewMan = Application.ActiveViewMan as ViewMan2D;
            ViewMap2D viewMap = Application.ActiveViewMap as ViewMap2D;
            if (viewMan == null || viewMap == null)
                return;
            Document objectDocument = this.objectDocument;
            if (objectDocument == null)
                return;
            string undoString = string.Format("{0} {1}", this.GetTypeName(TypeNameCase.Singular), ResourceHelper.GetString("strSeparateToBaseObjects"));
            objectDocument.DocUndoManager.OpenEntry(Cad.CyCore.UndoRedo.UndoManager.UndoType.Inserted, undoString);
            // The center of the symbol outline in view coordinates, converted to world
            // coordinates, is the pivot for rotation in section views.
            V2DBoundingBox bbox = new V2DBoundingBox();
            foreach (Vector2 point in this.GetPoly2D(viewMan).Points)
                bbox.Add(point);
            Vector3 correctDistance = viewMap.ViewManCtoWC(bbox.GetCenter());
            Vector3 rotationAxis = new Vector3(viewMan.Transform.ZAxis);
            // In a section view an axis of (0,-1,0) is flipped to (0,1,0) so the rotation turns
            // the same way as the symbol.
            if (viewMan is ViewManSection && rotationAxis.NearEqual(new Vector3(0.0, -1.0, 0.0)))
                rotationAxis.Invert();
            BaseObjectCollList baseObjectCollList = new BaseObjectCollList();
            foreach (V2DObject v2dObject in this.v2dObjects)
            {
                // An object that fails to convert is logged and skipped; the others are still
                // created.
                BaseObject bObj = null;
                try
                {
                    bObj = v2dObject.CreateBaseObject(viewMan);
                }
                catch (Exception ex)
                {
                    Logging.Log((object)this, ex);
                }
                if (bObj != null)
                {
                    Vector3 scale;
                    Vector3 translation;
                    Vector3 rotate;
                    Vector3 skew;
                    this.transformation.Matrix.Decompose(out scale, out translation, out rotate, out skew);
                    Matrix4 trafo;
                    ViewManSection viewManSection = viewMan as ViewManSection;
                    // The section branch positions and rotates about the pivot but applies no
                    // scale; the plain 2D branch applies scale, Z rotation, translation and the
                    // mirror in that order.
                    if (viewManSection != null)
                    {
                        Vector3 viewOrigin = viewManSection.WCtoViewManC(Vector3.zeroVector);
                        Vector3 sectionDir = viewManSection.SectionData.TotalSectionLine.p2 - viewManSection.SectionData.TotalSectionLine.p1;
                        sectionDir.Normalize();
                        // The view origin's x is added along the normalized section line direction
                        // to place the objects along the section.
                        trafo = Matrix4.Translation(translation + sectionDir * viewOrigin.x);
                        Matrix4 newLoc = new Matrix4();
                        newLoc.InitAxisRotated(rotationAxis, rotate.z);
                        // Moving to the pivot, rotating and moving back rotates about the pivot
                        // instead of the origin.
                        trafo.PostTranslate(correctDistance.Inverted());
                        trafo.PostConcat(newLoc);
                        trafo.PostTranslate(correctDistance);
                        trafo.PostConcat(this.mirrorMatrix);
                    }
                    else
                    {
                        trafo = Matrix4.Scaling(scale.x, scale.y, scale.z);
                        Matrix4 newLoc = new Matrix4();
                        newLoc.InitZRotated(rotate.z);
                        trafo.PostConcat(newLoc);
                        trafo.PostTranslate(translation);
                        trafo.PostConcat(this.mirrorMatrix);
                    }
                    bObj.Transform(trafo, false);
                    // Text receives its rotation through the transform, so the rotation is
                    // subtracted from its angle property as well.
                    BText btextObj = bObj as BText;
                    if (btextObj != null)
                        btextObj.TextProps.Angle -= rotate.z;
                    bObj.IsViewSpecific = this.IsViewSpecific;
                    baseObjectCollList.Add(bObj);
                }
            }
            // Insert errors are logged and keep the symbol. Otherwise it is removed afterwards,
            // even when nothing was created.
            if (baseObjectCollList.Count > 0)
            {
                try
                {
                    // View-specific results go into the active view map only; others go onto the
                    // symbol's foil.
                    if (this.IsViewSpecific)
                        objectDocument.InsertExclusively((BaseObjectCollList)baseObjectCollList, (IViewMap)viewMap, Document.UndoMode.CreateItem, true);
                    else
                        objectDocument.Insert(baseObjectCollList, this.objectFoil, Document.UndoMode.CreateItem, true);
                }
                catch (Exception ex)
                {
                    Logging.Log((object)this, ex);
                    objectDocument.DocUndoManager.CloseEntry();
                    return;
                }
            }
            // The undo entry is closed before the symbol is removed.
            objectDocument.DocUndoManager.CloseEntry();
            objectDocument.Remove((BaseObject)this);
        }

        private void OnAdjustSize(object sender, EventArgs e)
        {
            ToolScaleGraphics2D toolScaleGraphics2D = new ToolScaleGraphics2D((BaseObject)this, ResourceHelper.GetString("mnuAdjustScaling"));
            this.objectDocument.ToolStack.Push((Tool)toolScaleGraphics2D, true);
        }

        /// <summary>
        /// Reads the whole file and keeps only info and PDF chunks; they are appended to
        /// nonVisualChunks, which is not cleared first.
        /// </summary>
        private void AddFileInfoAndPdfChunk(string symbolFile)
        {
            CadFile cadFile = new CadFile();
            cadFile.Read(symbolFile);
            foreach (FileChunk chunk in (IFileChunkCollection)cadFile.Chunks)
            {
                if (chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_INFO || chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_PDF)
                    this.nonVisualChunks.Add(chunk);
            }
        }

        /// <summary>
        /// Builds the placement matrix in view coordinates as scale, Z rotation, move to the
        /// origin's view position, then mirror. Scale is skipped when the caller's geometry already
        /// has its final size. Returns null without a view manager.
        /// </summary>
        private Matrix4 ComputeGlobalMatrix4(ViewMan2D vMan, bool withoutScale)
        {
            if (vMan == null)
                return null;
            Vector3 scale;
            Vector3 translation;
            Vector3 rotate;
            Vector3 skew;
            this.transformation.Matrix.Decompose(out scale, out translation, out rotate, out skew);
            Vector3 translate2 = new Vector3();
            translate2.Translate(translation);
            Vector3 viewPosition = vMan.WCtoViewManC(translate2);
            Matrix4 globalMatrix = withoutScale ? new Matrix4() : Matrix4.Scaling(scale.x, scale.y, scale.z);
            Matrix4 rotationZ = new Matrix4();
            rotationZ.InitZRotated(rotate.z);
            globalMatrix.PostConcat(rotationZ);
            globalMatrix.PostTranslate(viewPosition);
            globalMatrix.PostConcat(this.mirrorMatrix);
            return globalMatrix;
        }

        /// <summary>
        /// Rebuilds the transformation from the current width and height, keeping rotation and
        /// translation. For a 10 by 4 box and properties 20 by 2, the scale is (2, 0.5, 1). Does
        /// nothing without properties.
        /// </summary>
        internal void UpdateTransformationMatrix()
        {
            SymbolProperties props = this.Props;
            if (props == null)
                return;
            V2DBoundingBox boundingBox = this.v2dObjects.GetBoundingBox();
            Vector3 scale;
            Vector3 translate;
            Vector3 rotate;
            Vector3 skew;
            this.transformation.Matrix.Decompose(out scale, out translate, out rotate, out skew);
            scale.x = props.Width / boundingBox.Width;
            scale.y = props.Height / boundingBox.Height;
            scale.z = 1.0;
            this.transformation.Reset();
            this.transformation.Scale(scale);
            this.transformation.Rotate(rotate);
            this.transformation.Move(translate);
            // The mirror is added last, after the matrix was reset, so it is not applied twice.
            this.transformation.Matrix.PostConcat(this.mirrorMatrix);
            // Text is scaled by the height ratio.
            foreach (V2DObject v2dObject in this.v2dObjects)
            {
                V2DText v2Dtext = v2dObject as V2DText;
                if (v2Dtext != null)
                    v2Dtext.Scale(scale.y);
            }
        }

        public virtual Tool GetInsertionTool(string name)
        {
            return (Tool)null;
        }

        public void GetDerivatedTypeBaseOnPath(string symbolFileName)
        {
        }

        /// <summary>
        /// Returns the stored list itself, not a copy; changing it changes the symbol.
        /// </summary>
        public virtual V2DObjectList V2DObjects
        {
            get
            {
                return this.v2dObjects;
            }
        }

        public IFileChunkList NonVisualChunks
        {
            get
            {
                return this.nonVisualChunks;
            }
        }

        public string FileName
        {
            get
            {
                return this.fileName;
            }
        }

        public string ItemText {
            get {
                return itemText;
            }
            set {
                itemText = value;
            }
        }

        public void RotateInViewPlane(Vector3 center, double angle) { }

        /// <summary>
        /// Allowed only when the PointTranslation flag is set.
        /// </summary>
        public bool IsModifiableBy(ReshapeModifications modification)
        {
            return (modification & ReshapeModifications.PointTranslation) == ReshapeModifications.PointTranslation;
        }

        public bool AlwaysReshape3D
        {
            get
            {
                return false;
            }
        }

        public bool AllowsNumericModifications
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Rectangle in world coordinates that Reshape receives back as a Rect3; null without a 2D
        /// view manager or properties.
        /// </summary>
        public virtual IGeo3D GeometricData
        {
            get
            {
                BView objectFoil = this.objectFoil as BView;
                // A symbol on a view foil uses that view's manager; otherwise the active one.
                ViewMan2D viewMan = objectFoil == null ? Application.ActiveViewMan as ViewMan2D : objectFoil.View.ViewMap.ViewMan as ViewMan2D;
                if (viewMan == null)
                    return (IGeo3D)null;
                SymbolProperties props = this.Props;
                if (props == null)
                    return (IGeo3D)null;
                // Three corners fix the rectangle; scale is left out because the corners already
                // use the property size.
                Vector3 topLeft = new Vector3(-0.5 * props.Width, 0.5 * props.Height, 0.0);
                Vector3 bottomLeft = new Vector3(-0.5 * props.Width, -0.5 * props.Height, 0.0);
                Vector3 topRight = new Vector3(0.5 * props.Width, 0.5 * props.Height, 0.0);
                Matrix4 matrix4 = this.ComputeGlobalMatrix4(viewMan, true);
                topLeft.Transform(matrix4);
                bottomLeft.Transform(matrix4);
                topRight.Transform(matrix4);
                // Corners are passed as bottom-left, top-left, top-right after conversion from
                // view to world coordinates.
                return (IGeo3D)new Rect3(viewMan.ViewManCtoWC(bottomLeft), viewMan.ViewManCtoWC(topLeft), viewMan.ViewManCtoWC(topRight));
            }
        }

        public virtual Plane ReshapePlane
        {
            get
            {
                return (Plane)null;
            }
        }

        public bool IsReshapeableNumeric
        {
            get
            {
                return false;
            }
        }

        public AllowedReshapeViews AllowedViews
        {
            get
            {
                return AllowedReshapeViews.View2D;
            }
            // The setter ignores the value, so the getter always returns View2D.
            set
            {
            }
        }

        public bool ResizeAtOnce
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the tooltip from info chunks, where a later decoded chunk replaces an earlier
        /// one; falls back to the base tooltip when none gives a non-empty result.
        /// </summary>
        public override ObjectToolTipInfo GetToolTipInfo()
        {
            ObjectToolTipInfo toolTipInfo = (ObjectToolTipInfo)null;
            foreach (FileChunk chunk in (IFileChunkCollection)this.nonVisualChunks)
            {
                if (chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_INFO)
                {
                    CygFileInfo cygFileInfo = CygFile.DecodeInfoChunk(chunk);
                    if (cygFileInfo != null)
                    {
                        toolTipInfo = new ObjectToolTipInfo();
                        toolTipInfo.ToolTipTitle = cygFileInfo.ToolTipTitle;
                        toolTipInfo.ToolTipText = cygFileInfo.ToolTipText;
                        if (cygFileInfo.ToolTipImage != null)
                        {
                            // The image is cloned before the decoded info is disposed, so the
                            // tooltip keeps its own copy.
                            toolTipInfo.ToolTipImage = (Image)cygFileInfo.ToolTipImage.Clone();
                            cygFileInfo.Dispose();
                        }
                    }
                }
            }
            if (toolTipInfo == null || toolTipInfo.IsEmpty)
                toolTipInfo = base.GetToolTipInfo();
            return toolTipInfo;
        }

        public void Mirror(bool createUndoEntry)
        {
            this.Mirror((Plane)null, createUndoEntry);
        }

        /// <summary>
        /// Adds the mirror to mirrorMatrix only; the transformation is not rebuilt here.
        /// </summary>
        public override void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry)
        {
            if (createUndoEntry)
                this.Document.DocUndoManager.AddElement(this);
            Matrix4 val = new Matrix4();
            val.InitMirrored(center, axis);
            this.mirrorMatrix.PostConcat(val);
            foreach (V2DObject v in this.v2dObjects)
            {
                V2DText v2DText = v as V2DText;
                if (v2DText != null)
                {
                    // Left and right text alignments swap so text keeps its anchor on the mirrored
                    // side; other alignments are unchanged.
                    if (v2DText.HAlign == HAlignment.Left)
                        v2DText.HAlign = HAlignment.Right;
                    else if (v2DText.HAlign == HAlignment.Right)
                        v2DText.HAlign = HAlignment.Left;
                }
            }
        }

        public bool CheckValid(ISnapable otherSnabObject)
        {
            return true;
        }

        public SnapOptions SnapOptions
        {
            get
            {
                return global::SnapOptions.Snapable | global::SnapOptions.SnapAllways;
            }
        }

        public Vector3List RestrictedDirs
        {
            get
            {
                return (Vector3List)null;
            }
        }

        /// <summary>
        /// Snapping works only in 2D views, using the same outline as picking.
        /// </summary>
        public IGeo3D GetSnapGeo(ViewMan viewMan = null)
        {
            if (!(viewMan is ViewMan2D))
                return (IGeo3D)null;
            return (IGeo3D)new Poly3(this.GetPoly2D((ViewMan2D)viewMan));
        }

        public System.Collections.Generic.List<System.Type> IncludeSnapTypes
        {
            get
            {
                return (System.Collections.Generic.List<System.Type>)null;
            }
        }

        /// <summary>
        /// One entry per object in list order, including null fills, so positions match
        /// EmptyFillPropsIndizies.
        /// </summary>
        public override List<HatchFillProperties> OrigFillProps
        {
            get
            {
                List<HatchFillProperties> hatchFillPropertiesList = new BaseList<HatchFillProperties>();
                foreach (V2DObject v in this.v2dObjects)
                    hatchFillPropertiesList.Add(v.FillProps);
                return hatchFillPropertiesList;
            }
        }

        public override LineProperties OrigLineProps
        {
            get
            {
                return LineProperties.Default;
            }
        }

        public override bool AllowDrawCustom
        {
            get
            {
                return true;
            }
        }
    }
}
