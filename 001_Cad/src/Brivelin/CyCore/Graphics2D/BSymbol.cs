using Brivelin.CyCore.Collections;
using Brivelin.CyCore.Serialization;
using Brivelin.CyCore.Text;
using Brivelin.CyCore.Tools;
using Brivelin.CyCore.UndoRedo;
using Brivelin.CyCore.V2D;
using Brivelin.CyGUI.Base;
using Brivelin.CyGUI.Drawing;
using Brivelin.CyMath;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Attributes;
using Brivelin.CyUtil.Drawing;
using Brivelin.CyUtil.IO;
using Brivelin.CyUtil.Serialization;
using Brivelin.CyVisu.Files;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Security;
using System.Windows.Forms;

namespace Brivelin.CyCore.Graphics2D
{
	/// <summary>
	/// represents a plotted block containing 2D-Objects of type V2DObject
	/// </summary>
	[Serializable]
	[ClassVersion(12)]
	public class BSymbol : BaseObject, IGrapics2DElement, IToggleOffsetProvider, ICustomTaskProvider, IItemTextProvider, IReshapeable, ISnapable
	{
		#region attributes

		/// <summary>
		/// given file name
		/// </summary>
		protected string fileName;

		/// <summary>
		/// represents the items (2D-objects) belonging to this symbol
		/// </summary>
		protected V2DObjectList v2dObjects;

		/// <summary>
		/// contains the text of a BLocation object
		/// </summary>
		private string itemText;

		private const int currentClassVersion = 12;

		// contains all non visual info for a symbol
		private readonly IFileChunkList nonVisualChunks = new FileChunkList();

		// represents the object current mutation
		private readonly Matrix4 mirrorMatrix = new Matrix4();

		#endregion attributes

		#region methods

		/// <summary>
		/// Constructs a new symbol
		/// </summary>
		/// <param name="doc">reference to a document</param>
		public BSymbol(Document doc, V2DObjectCollList v2dObjectList, string symbolFile)
			: base(doc)
		{
			if (string.IsNullOrEmpty(symbolFile))
				throw new BaseInvalidOperationException("No source-file present for BSymbol");
			if (v2dObjectList == null) {
				// load objects from file...
				IGraphics2DLoader loader = IOManager.IORegistry[CyFileType.Graphics2D].FindLoaderByExtension(symbolFile) as IGraphics2DLoader;
				if (loader == null) {
					throw new BaseArgumentOutOfRangeException("symbolFile", "No loader for source-file available.");
				}

				v2dObjects = loader.Load(symbolFile);
				if (v2dObjects == null)
					v2dObjects = new V2DObjectList();
			}
			else {
				v2dObjects = new V2DObjectList(v2dObjectList.Count);
				v2dObjects.AddRange(v2dObjectList.Copy());
			}

			v2dObjects.PromoteOwner(this);

			// remember relative path
			this.fileName = IOManager.IORegistry[CyFileType.Graphics2D].DefaultPaths.GetRelativePath(symbolFile);
			if (string.IsNullOrEmpty(this.fileName))
				this.fileName = symbolFile;

			V2DBoundingBox bbox = v2dObjects.GetBoundingBox();
			SymbolProperties props = new SymbolProperties(typeof(BSymbol), 0, bbox.Width, bbox.Height);
			objectProps.Add(props);

			// now look for fileinfo chunks
			GetNonVisualFileChunks(symbolFile);
			// and create properties if there are infochunks...
			if (nonVisualChunks.Count > 0) {
				SymbolFileInfoProperties fileInfoProps = new SymbolFileInfoProperties(nonVisualChunks, fileName);
				objectProps.Add(fileInfoProps);
			}

			itemText = string.Empty;
			CheckEmptyFills();
			ObjectVersion = 12;
		}

		/// <summary>
		/// Records the indices of objects whose fill style is Empty. Only those objects take the
		/// symbol-wide fill later; the others keep their own fill. The indices are only valid while
		/// the object order matches the loaded file.
		/// </summary>
		private void CheckEmptyFills()
		{
			// wir merken uns nur noch die items, die leere FillProps haben!
			for (int i = 0; i < v2dObjects.Count; i++) {
				V2DObject obj = v2dObjects[i];
				if (obj.FillProps != null && obj.FillProps.FillStyle == FillStyle.Empty) {
					Props.EmptyFillPropsIndizies.Add(i);
				}
			}
		}

		/// <summary>
		/// Constructs a new object as a copy from the given object.
		/// The new object must be deep enough that changes won't affect the source.
		/// </summary>
		/// <param name="source">instance to take data from</param>
		public BSymbol(BSymbol source)
			: base(source)
		{
			v2dObjects = new V2DObjectList(source.v2dObjects.Count);
			v2dObjects.AddRange(source.v2dObjects.Copy());
			for (int i = 0; i < v2dObjects.Count; i++) {
				V2DObject obj = v2dObjects[i];
				if (obj.FillProps != null && obj.FillProps.FillStyle == FillStyle.Empty) {
					Props.EmptyFillPropsIndizies.Add(i);
				}
			}

			fileName = source.fileName;
			itemText = source.itemText;
			foreach (FileChunk chunk in source.nonVisualChunks)
				this.nonVisualChunks.Add(chunk);
			mirrorMatrix.CopyValuesFrom(source.mirrorMatrix);
		}

		/// <summary>
		/// Serialization constructor.
		/// </summary>
		/// <param name="info">serialization info (provided by .NET internally)</param>
		/// <param name="context">serialization context (provided by .NET internally)</param>
		[SecuritySafeCritical()]
		protected BSymbol(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			try {
				v2dObjects = null; // set after deserialization!
				this.fileName = info.GetString("SourceFile");
				// Item text is only read for document versions that store it; otherwise it starts
				// empty, which matches a newly constructed symbol.
				if (DocumentLoader.CheckFileVersion(context, 0, 4))
					itemText = info.GetString("ItemText");
				else
					itemText = string.Empty;
				// The mirror matrix is only stored from class version 11 on. Older data keeps the
				// identity matrix set by the field initializer.
				if (ObjectVersion > 10) {
					this.mirrorMatrix = info.GetValue("mirrorMatrix4", typeof(Matrix4)) as Matrix4; 
				}
			}
			catch { }
		}
		#endregion constructors

		#region overrides
		public override bool IsMutableBy(Modifications modification)
		{
			// Rotation about the axes is refused, because the symbol only keeps a rotation within
			// its plane.
			if (FlagSet.AnyFlagsSet(modification, Modifications.RotateX | Modifications.RotateY | Modifications.RotateZ))
				return false;
			return true;
		}

		public override void UpdateModified(BaseObjectEventArgs eventArgs)
		{
		}

		public override Vector3 GetMutationOrigin(Modifications modification)
		{
			Matrix4 mat = new Matrix4(transformation.Matrix);
			mat.PostConcat(mirrorMatrix);
			return mat.Origin;
		}

		public override void Move(Vector3 translation, bool createUndoEntry)
		{
			if (createUndoEntry)
				this.Document.DocUndoManager.AddElement(this);

			// This local matrix is built but never read; only the transformation itself is changed
			// below.
			Matrix4 mat = new Matrix4(transformation.Matrix);
			mat.PostConcat(mirrorMatrix);
			mat.PostTranslate(translation);

			// The mirror matrix is appended before the move and its inverse appended after, so the
			// translation is applied in the mirrored frame and the mirror part of the stored
			// matrix is left as it was.
			transformation.Matrix.PostConcat(mirrorMatrix);
			transformation.Move(translation);
			transformation.Matrix.PostConcat(mirrorMatrix.Inverse());
		}

		public override void Reshape(BaseObjectEventDataReshaped reshapeData, bool createUndoEntry)
		{
			base.Reshape(reshapeData, createUndoEntry);
			if (reshapeData != null && reshapeData.newGeo != null) {
				Rect3 r3 = reshapeData.newGeo as Rect3;
				if (r3 != null) {
					SymbolProperties props = Props;
					if (props != null) {
						props.Height = r3.Height;
						props.Width = r3.Width;

						// The reshaped rectangle's center becomes the new origin. The following
						// update then rescales the objects to the new width and height.
						transformation.Move(r3.GetCenter() - transformation.Matrix.Origin);
						UpdateTransformationAndOffsets();
					}
				}
			}
		}

		public override void Insert2DRep(ViewMan2D viewMan)
		{
			if (!IsViewSpecific && viewMan.PrefersViewSpecific)
				return;

			if (v2dObjects != null) {
				V2DObjectList clone = new V2DObjectList(v2dObjects);
				Matrix4 transform = CalculateTransformationMatrix2D(viewMan, false);
				clone.Transform(transform);
				viewMan.InsertV2DObjectList(this, clone);
			}
		}

		public override void Insert3DRep(ViewMan3D viewMan)
		{
		}

		public override Poly2 GetPoly2D(ViewMan2D viewMan)
		{
			SymbolProperties props = Props;
			if (viewMan != null && props != null) {
				Poly2 poly = Poly2.CreateShapeRectangular(-0.5 * props.Width, -0.5 * props.Height, 0.5 * props.Width, 0.5 * props.Height);
				Matrix4 transform = CalculateTransformationMatrix2D(viewMan, true);
				poly.Transform(transform);
				return poly;
			}
			return base.GetPoly2D(viewMan);
		}

		public override object Clone()
		{
			// Clone gives the copy a new identity; CloneUndo keeps the same identity so the undo
			// step can put the original object back.
			return new BSymbol(this) { objectGuid = Guid.NewGuid() };
		}

		public override object CloneUndo()
		{
			return new BSymbol(this);
		}

		public override string GetTypeName(TypeNameCase nameCase)
		{
			switch (nameCase) {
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

		protected override void OnAppliedData(AppliedDataEventArgs eventArgs)
		{
			base.OnAppliedData(eventArgs);
			UpdateTransformationAndOffsets();

			// wichtig beim Laden aus v3.x Dateien!
			SymbolProperties props = Props;
			// With no symbol fill set, the recorded objects get their Empty style back. This
			// assumes every recorded index still has FillProps.
			if (props.FillProps == null) {
				// jetzt wg. Rückwärtskompatibilität nur leere FillProps-Indizies zurück setzen...
				// empty props dürfen angepasst werden!
				foreach (int idx in props.EmptyFillPropsIndizies) {
					v2dObjects[idx].FillProps.FillStyle = FillStyle.Empty;
				}
			}
			else {
				for (int i = 0; i < v2dObjects.Count; i++) {
					V2DObject obj = v2dObjects[i];
					if (props.EmptyFillPropsIndizies.Contains(i)) {
						if (obj.FillProps != null) {
							obj.FillProps.CopyValuesFrom(Props.FillProps);
						}
					}
				}
			}
			// jetzt auch die LineProps alle gleich setzen
			if (props.LineProps != null) {
				foreach (V2DObject obj in v2dObjects) {
					if (obj.LineProps != null)
						obj.LineProps.CopyValuesFrom(Props.LineProps);
				}
			}
		}

		public override void OnDeserializationFinished()
		{
			base.OnDeserializationFinished();
			// at this time we must have deserialized a Symbol object
			SymbolProperties props = Props;
			if (props != null && v2dObjects != null) {
				// traverse all V2DObjects and scale them accordingly
				V2DBoundingBox bbox = v2dObjects.GetBoundingBox();
				Vector3 scale = new Vector3();
				scale.x = props.Width / bbox.Width;
				scale.y = props.Height / bbox.Height;
				scale.z = 1.0;
				// now scale the v2d-objects
				for (int i = 0; i < v2dObjects.Count; i++) {
					V2DObject obj = v2dObjects[i];
					V2DText txt = obj as V2DText;
					if (txt != null)
						txt.Scale(scale.y);
					if (obj.FillProps != null) {
						// Achtung: ==>  Hier alle FillProps setzen aber vorher von "leere" zu getrennt markierte wieder mit eigenen Props ausstatten
						if (props.FillProps != null) {
							if (props.EmptyFillPropsIndizies.Contains(i)) {
								obj.FillProps.CopyValuesFrom(props.FillProps);
							}
							else if (ObjectVersion < 10 && obj.FillProps != null && obj.FillProps.FillStyle == FillStyle.Empty) {
								props.EmptyFillPropsIndizies.Add(i);
							}
						}
						// jetzt auch die LineProps alle gleich setzen
						if (props.LineProps != null) {
							// Inside this block LineProps is null-checked, as in
							// OnAppliedData.
							if (obj.LineProps != null)
								obj.LineProps.CopyValuesFrom(props.LineProps);
						}
					}
				}
			}
		}

		[SecurityCritical()]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The version is forced to the current class version before the base writes it, so a
			// save always marks the data as having the mirror matrix.
			ObjectVersion = 12;
			base.GetObjectData(info, context);
			info.AddValue("SourceFile", this.fileName);
			info.AddValue("ItemText", itemText);
			info.AddValue("mirrorMatrix4", mirrorMatrix);
		}

		[SecurityCritical()]
		public override void OnDeserialization(object sender)
		{
			base.OnDeserialization(sender);
			// try to re-load the v2d-objects from source file
			IGraphics2DLoader loader = IOManager.IORegistry[CyFileType.Graphics2D].FindLoaderByExtension(fileName) as IGraphics2DLoader;
			if (loader == null)
				throw new SerializationException("No Loader present to deserialize this BSymbol!");
			string path;
			if (PathListItem.IsRelativePath(fileName))
				path = IOManager.IORegistry[CyFileType.Graphics2D].DefaultPaths.GetAbsolutePath(fileName);
			else
				path = fileName;
			v2dObjects = loader.Load(path);

			// As a fallback the document's own file info from the serialization context is tried.
			// The stored file name is only replaced when that load succeeds.
			if (v2dObjects == null) {
				// as fallback try to load from context (CyPlottFolder)
				SerializationContext context = Util.DefaultFormatter.Context.Context as SerializationContext;
				if (context != null) {
					DocFileInfo fileInfo = context.Tag as DocFileInfo;
					if (fileInfo != null) {
						if (PathListItem.IsRelativePath(fileInfo.FileName))
							path = IOManager.IORegistry[CyFileType.Graphics2D].DefaultPaths.GetAbsolutePath(fileInfo.FileName);
						else
							path = fileInfo.FileName;
						v2dObjects = loader.Load(path);
						if (v2dObjects != null)
							fileName = fileInfo.FileName;
					}
				}
			}

			if (v2dObjects != null)
				v2dObjects.PromoteOwner(this);
			// The exception is only thrown when the file is really missing. If the file exists but
			// the loader returned null, v2dObjects becomes an empty list.
			if (v2dObjects == null && (string.IsNullOrEmpty(path) || !File.Exists(path))) {
				throw new SymbolFileNotFoundException("Symbol file not found during deserialization.", fileName);
			}
			if (v2dObjects == null)
				v2dObjects = new V2DObjectList();
			
			// jetzt bei jeder Deserialisierung frisch einlesen, wenn Datei vorhanden
			SymbolFileInfoProperties fileInfoProps = objectProps.GetTypedObject(typeof(SymbolFileInfoProperties)) as SymbolFileInfoProperties;
			if (fileInfoProps != null) {
				GetNonVisualFileChunks(path);
				objectProps.Remove(fileInfoProps);
				objectProps.Add(new SymbolFileInfoProperties(nonVisualChunks, fileName));
			}
		}

		/// <summary>
		/// Adds a security point dependent toggle offset using the given collection.
		/// </summary>
		/// <param name="toggleOffsets">instance of type Vector3List to add offsets to</param>
		/// <param name="modification">modification needed for obtaining suitable offsets</param>
		/// <returns>true if offsets could be determined or false otherwise</returns>
		public bool AddToggleOffsets(Vector3List toggleOffsets, Modifications modification)
		{
			SymbolProperties props = Props;
			if (props != null) {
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
			return false;
		}

		public void TransformToggleOffset(Vector3 toggleOffset)
		{
			SymbolProperties props = Props;
			if (props != null) {
				// Offsets are given in the symbol's local frame, so they are turned back by the
				// negative angle into the frame of the view or the world.
				Matrix4 mat = Matrix4.RotationZ(-props.Angle);
				if (IsViewSpecific) {
					// lieber ViewManSection nehmen!
					ViewManSection viewManSection = Application.ActiveViewMan as ViewManSection;
					if (viewManSection != null) {
						Vector3 viewSpacePos = transformation.ExtractTranslate();
						Vector3 viewManCPos = viewManSection.WCtoViewManC(viewSpacePos);
						toggleOffset.Transform(mat);
						viewManCPos += toggleOffset;
						Vector3 worldPos = viewManSection.ViewManCtoWC(viewManCPos);
						toggleOffset.CopyValuesFrom(worldPos - viewSpacePos);
					}
				}
				else {
					// 2D only? rotate in world coords!
					toggleOffset.Transform(mat);
				}
			}
		}

		/// <summary>
		/// Adds a tasks this object want's to make available through the ToolBox.
		/// </summary>
		/// <param name="customTasks">tasklist to be added to</param>
		/// <returns>true if task(s) could be added or false if not</returns>
		public virtual bool AddCustomTasks(CustomTaskList customTasks)
		{
			if (customTasks == null)
				throw new BaseArgumentNullException("customTasks");
			ViewMan vm = Application.ActiveViewMan;

			// add new task depending on current viewman
			if (vm != null && vm is ViewMan2D) {
				string taskText = string.Format("{0} {1}...", GetTypeName(TypeNameCase.Singular), ResourceHelper.GetString("strSeparateToBaseObjects"));
				CustomTask task = new CustomTask(taskText, new EventHandler(OnSeparateSymbol));
				customTasks.Add(task);
				// nicht für BLocation, das ist hier ZU einfach
				if (this.GetType() == typeof(BSymbol)) {
					task = new CustomTask(ResourceHelper.GetString("mnuAdjustScaling"), new EventHandler(OnAdjustScaling));
					customTasks.Add(task);
				}
				return true;
			}
			return false;
		}
		#endregion overrides

		#region public members
		public string ItemText
		{
			get { return this.itemText; }
			set { this.itemText = value; }
		}

		public void RotateInViewPlane(Vector3 center, Double angle)
		{
		}

		public bool IsModifiableBy(ReshapeModifications modification)
		{
			if ((modification & ReshapeModifications.PointTranslation) == ReshapeModifications.PointTranslation)
				return true;
			return false;
		}

		public bool AllowsNumericModifications
		{
			get { return false; }
		}

		public IGeo3D GeometricData
		{
			get {
				ViewMan2D viewMan;
				BView bview = objectFoil as BView;
				if (bview != null) {
					viewMan = bview.View.ViewMap.ViewMan as ViewMan2D;
				}
				else
					viewMan = Application.ActiveViewMan as ViewMan2D;
				if (viewMan == null)
					return null;

				SymbolProperties props = Props;
				if (props != null) {
					// Named tl, br and rb, these are top-left, bottom-left and top-right. With the
					// center they fix the rectangle's size and orientation.
					Vector3 tl = new Vector3(-0.5 * props.Width, 0.5 * props.Height, 0.0);
					Vector3 br = new Vector3(-0.5 * props.Width, -0.5 * props.Height, 0.0);
					Vector3 rb = new Vector3(0.5 * props.Width, 0.5 * props.Height, 0.0);
					Matrix4 transform = CalculateTransformationMatrix2D(viewMan, true);
					tl.Transform(transform);
					br.Transform(transform);
					rb.Transform(transform);
					Rect3 rectData = new Rect3(viewMan.ViewManCtoWC(br), viewMan.ViewManCtoWC(tl), viewMan.ViewManCtoWC(rb));
					return rectData;
				}
				return null;
			}
		}

		public Plane ReshapePlane
		{
			get { return null; }
		}

		public bool IsReshapeableNumeric
		{
			get { return false; }
		}

		public AllowedReshapeViews AllowedViews
		{
			get { return AllowedReshapeViews.View2D; }
			set { } // empty!! it's a const!
		}
		#endregion public members

		#region annotation/information (tooltip) support
		/// <summary>
		/// Implements the IInfoElement-Interface.
		/// </summary>
		/// <returns>tooltip info taken from the file's info chunk or the base info.</returns>
		public override ObjectToolTipInfo GetToolTipInfo()
		{
			// versuchen, es aus nonvisualchunks herauszulesen
			ObjectToolTipInfo tipInfo = null;
			// The last info chunk that decodes wins. The image is cloned before the decoded info
			// is disposed, so the tooltip keeps its own copy.
			foreach (FileChunk chunk in nonVisualChunks) {
				CygFileInfo info = null;
				if (chunk.ChunkID == BrivelinChunkIDs.CYG_CHUNK_ID_INFO)
					info = CygFile.DecodeInfoChunk(chunk);
				if (info != null) {
					tipInfo = new ObjectToolTipInfo();
					tipInfo.ToolTipTitle = info.ToolTipTitle;
					tipInfo.ToolTipText = info.ToolTipText;
					if (info.ToolTipImage != null) {
						tipInfo.ToolTipImage = (Image)info.ToolTipImage.Clone();
						info.Dispose();
					}
				}
			}
			// nur, wenn keine Infos, sonst wird ObjectDescription in den tooltip gesetzt
			if (tipInfo == null || tipInfo.IsEmpty)
				tipInfo = base.GetToolTipInfo();
			return tipInfo;
		}
		#endregion annotation/information (tooltip) support

		#region internal stuff
		/// <summary>
		/// Reads all non visual chunks of a given file and stores them away,
		/// thus allowing writing with plot instruction.
		/// </summary>
		/// <param name="fileName">name of file containing non-visual info</param>
		private void GetNonVisualFileChunks(string fileName)
		{
			// Only info and PDF chunks are kept; every other chunk in the file is dropped.
			BrivelinFile file = new BrivelinFile();
			file.Read(fileName);
			foreach (FileChunk chunk in file.Chunks) {
				if (chunk.ChunkID == BrivelinChunkIDs.CYG_CHUNK_ID_INFO ||
					chunk.ChunkID == BrivelinChunkIDs.CYG_CHUNK_ID_PDF) {
					nonVisualChunks.Add(chunk);
				}
			}
		}

		private Matrix4 CalculateTransformationMatrix2D(ViewMan2D viewMan, bool forGeo)
		{
			// Symbol mal auf den Kopf gestellt, hier also auch beim Drucken der y-Wert "umgekehrt" werden muß
			// Symbol gleich auf  Symbolposition bringen für Geopositions: muß dann bei PostDraw auch noch z-Offset gesetzt werden
			if (viewMan == null)
				return null;

			Vector3 scale = new Vector3();
			Vector3 pos = new Vector3();
			Vector3 rot = new Vector3();
			Vector3 lookAt = new Vector3();

			// just 2-Ddetailobject suitable position
			Matrix4.Decompose(transformation.Matrix, scale, pos, rot, lookAt);
			Vector3 plotPos = new Vector3();
			plotPos.Translate(pos);

			// convert it to planar WPS
			Vector3 transl = viewMan.WCtoViewManC(plotPos);

			Matrix4 mirrorMat;
			// The geometry outline is already built from Width and Height, so for geometry the
			// scale is left out so it is not applied twice.
			if (forGeo == false)
                mirrorMat = Matrix4.Scaling(scale.x, scale.y, scale.z);
			else
				mirrorMat = new Matrix4();
			// Winkel berücksichtigen...
			Matrix4 mat = new Matrix4();
			mat.InitZRotated(rot.z);
			mirrorMat.PostConcat(mat);
			mirrorMat.PostTranslate(transl);

			// The mirror is appended last, after scale, rotation and translation. Mirror() appends
			// to the same matrix, so mirrors build up in the order they were applied.
			mirrorMat.PostConcat(mirrorMatrix);

			return mirrorMat;
		}

		internal void UpdateTransformationAndOffsets()
		{
			SymbolProperties props = Props;
			if (props != null) {
				V2DBoundingBox bbox = v2dObjects.GetBoundingBox();
				Vector3 scale = new Vector3();
				Vector3 pos = new Vector3();
				Vector3 rot = new Vector3();
				Vector3 lookAt = new Vector3();
				// Only the position and rotation are kept from the decomposed matrix. The scale is
				// rebuilt from the properties, e.g. Width 2.0 over a 0.5 wide bounding box gives
				// scale.x 4.0.
				Matrix4.Decompose(transformation.Matrix, scale, pos, rot, lookAt);
				// A bounding box with zero width or height gives an infinite or NaN scale here.
				scale.x = props.Width / bbox.Width;
				scale.y = props.Height / bbox.Height;
				scale.z = 1.0;

				// The transformation is rebuilt as scale, then rotate, then move, then mirror.
				// Putting the mirror earlier would scale and rotate the mirror center as well.
				transformation.Reset();
				transformation.Scale(scale);
				transformation.Rotate(rot);
				transformation.Move(pos);

				// for mirroring and shifting
				transformation.Matrix.PostConcat(mirrorMatrix);

				// die Symbole sollen immer ungespiegelt eingefügt werden,
				// von daher sind Texte zu korrigieren...
                foreach (V2DObject obj in v2dObjects) {
					V2DText txt = obj as V2DText;
					if (txt != null)
						txt.Scale(scale.y);
				}
			}
		}

		public virtual V2DObjectList V2DObjects
		{
			get { return v2dObjects; }
		}

		public IFileChunkList NonVisualChunks
		{
			get { return nonVisualChunks; }
		}

		public string FileName { get { return fileName; } }

		/// <summary>
		/// gets the symbol properties of this object.
		/// Note: this property is visible only through PropertyDescriptorCollection!
		/// </summary>
		[AssignableProperty(typeof(ResourceHelper), "strCommonProps", AssignablePropertyType.PropertyGridOnly)]
		public virtual SymbolProperties Props
		{
			get { return (objectProps.GetTypedObject(typeof(SymbolProperties)) as SymbolProperties); }
		}

		//*********************************************************************
		private void OnSeparateSymbol(object sender, EventArgs e)
		{
			// create new V2D-objects at position of inserted symbol
			// Achtung, ViewMan-DC kann die Inverse von DB sein, daher Umrechnung nötig
			ViewMan2D viewMan = Application.ActiveViewMan as ViewMan2D;
			ViewMap2D viewMap = Application.ActiveViewMap as ViewMap2D;
			if (viewMan == null || viewMap == null)
				return;
			Document doc = this.objectDocument;
			if (doc == null)
				return;
			// calculate 2D-offsets
			string undoEntryText = string.Format("{0} {1}", GetTypeName(TypeNameCase.Singular), ResourceHelper.GetString("strSeparateToBaseObjects"));
			// All created objects go into one undo entry. The entry is closed before the symbol is
			// removed.
			doc.DocUndoManager.OpenEntry(UndoManager.UndoType.Inserted, undoEntryText);
			V2DBoundingBox bbox = new V2DBoundingBox();
			foreach (Vector2 pt in GetPoly2D(viewMan).Points)
				bbox.Add(pt);
			// clone orig pos, must be transformed later
			Vector3 centerPt = viewMap.ViewMapCtoWC(bbox.GetCenter());
			// orientation im Section-Fall beachten!
			Vector3 orientation = new Vector3(viewMan.Transform.ZAxis);
			// In a section view looking along -Y the axis is flipped so that the rotation turns
			// the same way as in the plan.
			if (viewMan is ViewManSection && orientation.NearEqual(new Vector3(0, -1, 0)))
				orientation.Invert();

			BaseObjectCollList resultingObjects = new BaseObjectCollList();
			foreach (V2DObject v2dObj in v2dObjects) {
				BaseObject bo = null;
				// Objects that fail to convert are logged and skipped, so a partial split can
				// still go ahead.
				try {
					bo = v2dObj.CreateBaseObject(viewMan);
				}
				catch (Exception ex) {
					Logging.Log(this, ex);
				}
				if (bo != null) {
					// move object to current position, rotate if needed, etc.
					Vector3 scale = new Vector3();
					Vector3 transl = new Vector3();
					Vector3 rot = new Vector3();
					Vector3 shear = new Vector3();
					Matrix4.Decompose(transformation.Matrix, scale, transl, rot, shear);
					// euler rotation
					Matrix4 mat;
					ViewManSection viewManSection = viewMan as ViewManSection;
					if (viewManSection != null) {
						Vector3 transl2 = viewManSection.WCtoViewManC(Vector3.zeroVector);
						Vector3 dir = viewManSection.SectionData.TotalSectionLine.p2 - viewManSection.SectionData.TotalSectionLine.p1;
						dir.Normalize();
						mat = Matrix4.Translation(transl + dir * transl2.x);
						// noch drehen...
						Matrix4 rmat = new Matrix4();
						rmat.InitAxisRotated(orientation, rot.z);
						mat.PostTranslate(centerPt.Inverted());
						mat.PostConcat(rmat);
						mat.PostTranslate(centerPt);
						mat.PostConcat(mirrorMatrix);
					}
					else {
						mat = Matrix4.Scaling(scale.x, scale.y, scale.z);
						Matrix4 mat2 = new Matrix4();
						mat2.InitZRotated(rot.z);
						mat.PostConcat(mat2);
						mat.PostTranslate(transl);
						mat.PostConcat(mirrorMatrix);
					}
					bo.Transform(mat, false);
					bo.IsViewSpecific = this.IsViewSpecific;
					resultingObjects.Add(bo);
				}
			}
			// now insert all resulting bobjects into document
			if (resultingObjects.Count > 0) {
				try {
					if (this.IsViewSpecific)
						doc.InsertExclusively(resultingObjects, viewMap, Document.UndoMode.CreateItem, true);
					else
						doc.Insert(resultingObjects, this.objectFoil, Document.UndoMode.CreateItem, true);
				}
				catch (Exception ex) {
					Logging.Log(this, ex);
					doc.DocUndoManager.CloseEntry();
					return;
				}
			}
			doc.DocUndoManager.CloseEntry();
			// now remove this symbol
			doc.Remove(this);
		}

		//*********************************************************************
		private void OnAdjustScaling(object sender, EventArgs e)
		{
			// add new tool
			ToolScaleGraphics2D tool = new ToolScaleGraphics2D(this, ResourceHelper.GetString("mnuAdjustScaling"));
			this.objectDocument.ToolStack.Push(tool, true);
		}
		#endregion

		#region mirror methods
		/// <summary>
		/// Creates a mirror along a specific mirroring plane.
		/// </summary>
		public void Mirror(Boolean createUndoEntry)
		{
			Mirror((Plane)null, createUndoEntry);
		}

		public override void Mirror(Vector3 center, Vector3 axis, bool createUndoEntry)
		{
			if (createUndoEntry)
				this.Document.DocUndoManager.AddElement(this);
            Matrix4 mat = new Matrix4();
			mat.InitMirrored(center, axis);
			// Mirrors add up. Left and right text alignment is swapped so the text stays readable
			// and is not drawn backwards.
			mirrorMatrix.PostConcat(mat);

			// jetzt auch Texte spiegeln (d.h. die Ausrichtung beachten)
			// hier auf jeden Fall TextAlign
            foreach (V2DObject obj in v2dObjects) {
				V2DText txt = obj as V2DText;
				if (txt != null) {
					if (txt.HAlign == HAlignment.Left)
						txt.HAlign = HAlignment.Right;
					else if (txt.HAlign == HAlignment.Right)
						txt.HAlign = HAlignment.Left;
				}
			}
		}
		#endregion mirror methods

		#region ISnapable Members
		public bool CheckValid(ISnapable otherSnabObject)
		{
			return true;
		}

		public SnapOptions SnapOptions
		{
			get { return SnapOptions.Snapable | SnapOptions.SnapAllways; }
		}

		public Vector3List RestrictedDirs
		{
			get { return null; }
		}

		public IGeo3D GetSnapGeo(ViewMan viewMan = null)
		{
			if (!(viewMan is ViewMan2D))
				return null;
			return new Poly3(GetPoly2D((ViewMan2D)viewMan));
		}

		public List<Type> IncludeSnapTypes
		{
			get { return null; }
		}
		#endregion
	}
}
