/*
 * Holds the catalog text, bounding-box dimensions, drop settings and subobject counts of a mesh
 * object, and serves them to a dialog page and a 3D preview. The serialization constructor and
 * GetObjectData read and write the same named entries, with ScaleDistorted optional on read. The
 * copy constructor, Clone and CopyValuesTo all go through the private Assign. CalculateFloorHeight
 * and ShiftByHalfHeight turn the drop mode and height into vertical offsets. The preview path uses
 * the control stored in Preview3D: CreatePreviewObject builds the preview node, and
 * UpdatePreviewObject rescales that node to width, depth and height, building it first if it is
 * missing.
 */
using System;
using System.Windows.Forms;
using WPF = System.Windows;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Infragistics.Win;

using Cad.CyUtil;
using Cad.CyUtil.Attributes;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.IO;

using Cad.CyMath;
using Cad.CyCore.Controls;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;

using Cad.CyVisu.Public;


using Cad.Preview;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Graphics3D
{
	#region Serialization
	/// <summary>
	/// Serialized through the constructor taking SerializationInfo and through GetObjectData; both
	/// must use the same entry names.
	/// </summary>
	[Serializable()]
	public class MeshObjectProperties : BaseProperties, ICyDialogPageProvider
    {
        private string article, manufacturer, internet, info, fileName;

        /// <summary>
        /// Bounding-box sizes are width along x, depth along y and height along z, as
        /// TakeReplacementDimensions maps them. heightFloor is only returned by
        /// CalculateFloorHeight in OldStandard mode.
        /// </summary>
        private double depth, height, width, heightFloor;
        /// <summary>
        /// Stays false when a stream has no ScaleDistorted entry.
        /// </summary>
        private bool m_bScaleDistorted;
        private DropMode m_dropMode;

        //subObjects
        private int m_iAreaCount = 0, m_iPointCount = 0;
        /// <summary>
        /// These counts are never written by GetObjectData and are reset to zero on
        /// deserialization, but Assign does copy them.
        /// </summary>
        private int m_iMaterialCount = 0, m_iTextureCount = 0, m_iSubobjectCount = 0;

        //ObjectInfo
        IFileChunkList m_objectInfo = null;

        /// <summary>
        /// The preview control and node are neither serialized nor copied by Assign, so clones and
        /// copies start with both null.
        /// </summary>
        private CadPreview m_objectPreview = null;
        private ISceneNode m_previewNode = null;


        #region Konstruktoren & Destruktoren

        /// <summary>
        /// All string fields stay null and all numbers zero until they are set.
        /// </summary>
        public MeshObjectProperties()
            : base(typeof(BMeshObject), 0)
        {
        }

        /// <summary>Copy-Konstruktor..</summary>
        public MeshObjectProperties(MeshObjectProperties source)
            : base(source)
        {
            if (source == null)
            {
                throw new Cad.CyUtil.BaseArgumentNullException("source", "Trying to initialize a 'MeshObjectProperties' object using a null reference.");
            }
            // Copies every field of source into the new instance; the ObjectInfo reference is
            // shared, not duplicated.
            source.Assign(this);
        }

        /// <summary>Serialization-Konstruktor..</summary>
        protected MeshObjectProperties(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // GetValue throws when a named entry is absent, so every entry read up to DropMode
            // must exist in the stream.
            this.article = (string)info.GetValue("Article", typeof(string));
            this.manufacturer = (string)info.GetValue("Manufacturer", typeof(string));
            this.internet = (string)info.GetValue("Internet", typeof(string));
            this.info = (string)info.GetValue("Info", typeof(string));

            this.fileName = (string)info.GetValue("FileName", typeof(string));

            this.depth = (double)info.GetValue("Depth", typeof(double));
            this.height = (double)info.GetValue("Height", typeof(double));
            this.width = (double)info.GetValue("Width", typeof(double));

            heightFloor = (double)info.GetValue("HeightFloor", typeof(double));
            m_dropMode = (DropMode)info.GetValue("DropMode", typeof(DropMode));

            //Subobject Values
            m_iPointCount = 0;
            // The subobject counts are not part of the stream and always start at zero here.
            m_iAreaCount = 0;
            m_iTextureCount = 0;
            m_iMaterialCount = 0;
            m_iSubobjectCount = 0;

            // neu wegen Abwärtskompatibilität
            SerializationInfoEnumerator serInfoEnum = info.GetEnumerator();
            // ScaleDistorted is looked up by scanning the entries, because GetBoolean would throw
            // on streams written without it. The loop stops at the first match.
            m_bScaleDistorted = false;
            while (serInfoEnum.MoveNext())
            {
                if (String.Compare(serInfoEnum.Name, "ScaleDistorted") == 0)
                {
                    m_bScaleDistorted = info.GetBoolean("ScaleDistorted");
                    break;
                }
            }
        }

		#endregion Konstruktoren & Destruktoren

        #region Properties

		/// <summary> 
		/// Gets or sets the object's article number.
		/// </summary>
		public string Article
		{
            get { return article; }
            set { article = value; }
		}

        /// <summary>
        /// Gets or sets the object's manufacturer
        /// </summary>
        public string Manufacturer
        {
            get { return manufacturer; }
            set { manufacturer = value; }
        }

        /// <summary>
        /// Gets or sets the manufacturers homepage
        /// </summary>
        public string Internet
        {
            get { return internet; }
            set { internet = value; }
        }

        /// <summary>
        /// Gets or sets some additional informations about the current object.
        /// </summary>
        public string Info
        {
            get { return info; }
            set { info = value; }
        }

        /// <summary>
        /// Gets or sets the object's filename.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

		/// <summary>Gets or sets the depth of the object's bounding box.</summary>
		[AssignableProperty(typeof(ResourceHelper), "strMeshObjectDepth", AssignablePropertyType.User)]
		public double Depth
		{
			get {return this.depth;}
			set {this.depth = value;}
		}
		/// <summary>Gets or sets the height of the object's bounding box.</summary>
		[AssignableProperty(typeof(ResourceHelper), "strMeshObjectHeight", AssignablePropertyType.User)]
		public double Height
		{
			get {return this.height;}
			set {this.height = value;}
		}
		/// <summary>Gets or sets the width of the object's bounding box.</summary>
		[AssignableProperty(typeof(ResourceHelper), "strMeshObjectWidth", AssignablePropertyType.User)]
		public double Width
		{
			get {return this.width;}
			set {this.width = value;}
		}

		/// <summary>Bodenhöhe des Objektes zum Berechnen der Position mit DropModes.</summary>
		[AssignableProperty(typeof(ResourceHelper), "strMeshObjectHeightFloor", AssignablePropertyType.User)]
		public double HeightFloor
		{
			get {return this.heightFloor;}
			set {this.heightFloor = value;}
		}

		/// <summary>
		/// Chooses the branch taken in CalculateFloorHeight and the direction of the half-height
		/// shift in ShiftByHalfHeight.
		/// </summary>
		[AssignableProperty(typeof(ResourceHelper), "strMeshObjectDropMode", AssignablePropertyType.User)]
		public DropMode DropMode
		{
			get {return this.m_dropMode;}
			set{this.m_dropMode = value;}
		}

        #region SubObjects

        /// <summary>
        /// Gets or sets the number of subobjects of the current object
        /// </summary>
        public int SubobjectCount
        {
            get { return m_iSubobjectCount; }
            set { m_iSubobjectCount = value; }
        }

        /// <summary>
        /// Like the other counts, this value is carried by Assign but not serialized.
        /// </summary>
        public int MaterialCount
        {
            get { return m_iMaterialCount; }
            set { m_iMaterialCount = value; }
        }

        public int TextureCount
        {
            get { return m_iTextureCount; }
            set { m_iTextureCount = value; }
        }

        public int AreaCount
        {
            get { return m_iAreaCount; }
            set { m_iAreaCount = value; }
        }

        public int PointCount
        {
            get { return m_iPointCount; }
            set { m_iPointCount = value; }
        }

        /// <summary>
        /// Gets or sets the file info of the object.
        /// </summary>
        public IFileChunkList ObjectInfo
        {
            // Assign copies this reference, so copies share one chunk list; it is not serialized.
            get { return m_objectInfo; }
            set { m_objectInfo = value; }
        }
        #endregion SubObjects

        /// <summary>
        /// Written by GetObjectData and restored only when the stream contains the entry.
        /// </summary>
        public bool ScaleDistorted
        {
            get { return m_bScaleDistorted; }
            set { m_bScaleDistorted = value; }
        }
        #endregion

        #region Methods

        #region ICyDialogData

		/// <summary>Overidden method. <see cref="CyDialogData.CopyValuesTo"></see></summary>
		public override void CopyValuesTo(CyDialogData destination)
		{
			// A null destination throws, the same instance returns at once, and a destination of
			// another type throws; otherwise Assign overwrites the destination's fields.
			if (destination == null)
			{
				throw new Cad.CyUtil.BaseArgumentNullException("destination");
			}
			if (destination == this)
			{
				return;
			}
			
			//Cast the destination to the correct type. 
			MeshObjectProperties destinationObjectProperties = destination as MeshObjectProperties;
			if (destinationObjectProperties == null)
			{
				throw new Cad.CyUtil.BaseArgumentException("Parameter 'destination' is not of type 'MeshObjectProperties'.");
			}

            Assign(destinationObjectProperties);
		}
		#endregion ICyDialogData
		#region ICyDialogPageProvider
		/// <summary>Creates a new 'MeshObjectPropertiesPage' as the current object's gui elements.</summary>
		public bool AddDialogPages(CyDialogPageArgs args)
		{
			// Returns false and adds no page when args is null.
			if (args == null)
			{
				return false;
			}
			MeshObjectPropertiesPage page = new MeshObjectPropertiesPage();
			page.SetDataReference(this);
			//Liste mit 32x32 Picture setzen
			BMeshObject pObj = Parent as BMeshObject;
			if (pObj != null)
			{
				Vector3 vecEx = pObj.GetVisualizationObject().GetWorldExtends();
				if( vecEx.x > 0 && vecEx.y > 0 && vecEx.z > 0 &&
					vecEx.x < Double.MaxValue && vecEx.y < Double.MaxValue && vecEx.z < Double.MaxValue )
					page.ListImage = SceneManager.CreatePreviewForObject(pObj.GetVisualizationObject(), 32, 32);
			}

			// The page goes under the given parent node when there is one, otherwise directly into
			// the page container.
			if (args.ParentPageNode != null)
			{
				args.ParentPageNode.PageNodes.Add(page);
			}
			else
			{
				args.PageContainer.PageNodes.Add(page);
			}
			return true;
		}
		#endregion ICyDialogPageProvider
		
		#region ICloneable
		/// <summary>Creates a clone of the current object.</summary>
		public override object Clone()
		{
			// Goes through the copy constructor, so the clone has no preview control or preview
			// node.
			return new MeshObjectProperties(this);
		}
		#endregion ICloneable
		#region ISerializable
		/// <summary>Overridden method: <see cref="Cad.CyUtil.BaseProperties.GetObjectData(SerializationInfo,StreamingContext)"/>.</summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The base data is written first, then this class's entries under the names the
			// serialization constructor reads. The counts, ObjectInfo and the preview fields are
			// not written.
			base.GetObjectData(info, context);

			// Object Properties
			info.AddValue("Article", this.article);
			info.AddValue("Manufacturer", this.manufacturer);
			info.AddValue("Internet", this.internet);
			info.AddValue("Info", this.info);

			info.AddValue("FileName", this.fileName);

			// Dimensions
			info.AddValue("Depth", this.depth);
			info.AddValue("Height", this.height);
			info.AddValue("Width", this.width);

			info.AddValue("HeightFloor", this.heightFloor);
			info.AddValue("DropMode", this.m_dropMode);
			
			info.AddValue("ScaleDistorted", this.m_bScaleDistorted);
		}
		#endregion ISerializable

		/// <summary>Bodenhöhe berechnen</summary>
		internal double CalculateFloorHeight(Vector3 pos, BFoil bFoil)
		{
			// Returns 0 when either the foil or the position is null.
			if (bFoil == null || pos == null) return 0;
			double dTopFloorZ = 0, dCurentZ = 0;
			switch(m_dropMode)
			{
				// FoilDrop takes the difference between the foil's drop level with the flag false
				// and with the flag true at the same x and y.
				case DropMode.FoilDrop:
					dTopFloorZ = bFoil.GetDropLevel(pos.x, pos.y, true);
					dCurentZ = bFoil.GetDropLevel(pos.x, pos.y, false);

					break;
				// OldStandard ignores the position and returns the stored floor height unchanged.
				case DropMode.OldStandard:
					return this.heightFloor;				

				case DropMode.Off:
					return 0;
		

				// Standard measures the position's own z above the foil's top level. For example,
				// pos.z 2.5 and a top level of 0.75 give 1.75.
				case DropMode.Standard:
					dTopFloorZ = bFoil.GetDropLevel(pos.x, pos.y, true);
					dCurentZ = pos.z;
					break;
			}
			// Any other mode value leaves both levels at zero and so returns 0.
			return dCurentZ - dTopFloorZ;
		}
		#region Zusätzliche Funktionen
		internal void TakeReplacementDimensions()
		{
			// Does nothing when the parent is not a BMeshObject.
			BMeshObject obj = this.Parent as BMeshObject;
			if (obj == null)
				return;

			// ReplacementDim x, y and z become width, depth and height. FireUpdateDialog is then
			// called after all three are set.
			this.width = obj.ReplacementDim.x;
			this.depth = obj.ReplacementDim.y;
			this.height = obj.ReplacementDim.z;

			this.FireUpdateDialog(null);
		}
	
		/// <summary>Zurechtrücken</summary>
		internal Vector3 ShiftByHalfHeight(Vector3 pos)
		{
			// A null position yields a new Vector3 instead of null.
			if (pos == null) return new Vector3();
			
			// Changes the passed vector in place and returns that same instance. For example, with
			// height 2 and z 5, FoilDrop gives z 6 and every other mode gives z 4.
			if (m_dropMode == DropMode.FoilDrop) pos.z += 0.5 * this.height;
			else pos.z -= 0.5 * this.height;

			return pos;
		}

		/// <summary>Copies the values of the current object to the given object.</summary>
		private void Assign(MeshObjectProperties destination)
		{
			// objectName comes from the base class. The preview control and node are left
			// untouched on the destination.
			destination.objectName = this.objectName;
			destination.article = this.article;
			destination.manufacturer = this.manufacturer;
			destination.internet = this.internet;
			destination.info = this.info;
			destination.fileName = this.fileName;
			destination.depth = this.depth;
			destination.height = this.height;
			destination.width = this.width;
			destination.heightFloor = this.heightFloor;
			destination.m_dropMode = this.m_dropMode;
			destination.m_iAreaCount = this.m_iAreaCount;
			destination.m_iPointCount = this.m_iPointCount;
			destination.m_iMaterialCount = this.m_iMaterialCount;
			destination.m_iTextureCount = this.m_iTextureCount;
			destination.m_iSubobjectCount = this.m_iSubobjectCount;
			destination.m_bScaleDistorted = this.m_bScaleDistorted;
			destination.m_objectInfo = this.m_objectInfo;
		}
		#endregion
		#region Buffer (Werkzeuge, …)
        /// <summary>Gets or sets the preview control.</summary>
        public CadPreview Preview3D
		{
            get { return m_objectPreview; }
            set 
            {
                m_objectPreview = value;
                foreach (BaseProperties propertiesObject in this.DialogDataObjects)
                {
                }
            }
		}

        /// <summary>
        /// Gets or sets the preview object for the current object
        /// </summary>
        public ISceneNode PreviewObject
        {
            get { return m_previewNode; }
            set { m_previewNode = value; }
        }

		/// <summary>Lässt das Objekt im Vorschau-Fenster neu laden.</summary>
        public void CreatePreviewObject() 
        {
            // Does nothing when the parent is not a BMeshObject.
            BMeshObject obj = this.Parent as BMeshObject;
            if (obj != null)
            {
                CadPreview Prev = this.m_objectPreview;
                // When the parent's file name matches this one, ignoring case, the preview clones
                // the parent's current visualization. Otherwise the scene is cleared and the file
                // is loaded from the ReferentialMesh default paths, then centered.
                if (obj.Props.FileName.Equals(this.fileName, StringComparison.OrdinalIgnoreCase))
                {
                    m_previewNode = (ISceneNode)((ICloneable)obj.GetVisualizationObject()).Clone();
                }
                else
                {
                    Prev.ClearScene();
                    m_previewNode = Prev.AddObject(IOManager.IORegistry[CyFileType.ReferentialMesh].DefaultPaths.GetAbsolutePath(this.fileName));
                    m_previewNode.HardCenterObject();
                }

                // The node is shown unselected and the view is fitted to the scene contents.
                m_previewNode.Selected = false;
                Prev.Scene.AddObject(m_previewNode);

                Prev.ShowAll();

                //Light Sources
                foreach (object data in this.DialogDataObjects)
                {
                    LightSourceProperties lsProp = data as LightSourceProperties;
                    if (lsProp != null)
                    {
                        lsProp.PreviewNode = m_previewNode;

                        lsProp.UpdatePreviewObject(null);

                        Prev.InternalLightsOn = false;
                    }
                }
            }
        }

		/// <summary>Update the preview object.</summary>
        public void UpdatePreviewObject()
		{
            // Does nothing when the parent is not a BMeshObject.
            BMeshObject pObj = this.Parent as BMeshObject;

            if (pObj != null)
            {
                if (m_previewNode != null)
                {
                    Vector3 scale = new Vector3();
                    Vector3 translation = new Vector3();
                    Vector3 rotation = new Vector3();
                    Vector3 shear = new Vector3();
                    // Decompose fills the passed vectors. Only scale and rotation are used below.
                    Matrix4.Decompose(m_previewNode.TransformControl.GetTransform().Matrix, scale, translation, rotation, shear);
                    // Undoes the rotation about z around the node's world position, so that the
                    // measured extents line up with the x, y and z axes.
                    m_previewNode.TransformControl.Rotate(m_previewNode.GetWorldPosition(), Vector3.unitZ, -rotation.z);

                    //Vector scale
                    Vector3 vecExtends = m_previewNode.GetWorldExtends();
                    // Each factor is the wanted size divided by the current extent. For example,
                    // width 2 over an x extent of 4 gives 0.5. When the matching replacement
                    // dimension is near zero, the factor is 1.
                    scale.x =
                        (Util.NearZero(pObj.ReplacementDim.x)) ? 1.0 : width / vecExtends.x;
                    scale.y =
                        (Util.NearZero(pObj.ReplacementDim.y)) ? 1.0 : depth / vecExtends.y;
                    scale.z =
                        (Util.NearZero(pObj.ReplacementDim.z)) ? 1.0 : height / vecExtends.z;

                    // The z rotation is restored before the scale is applied, and then the preview
                    // is redrawn and fitted.
                    m_previewNode.TransformControl.Rotate(m_previewNode.GetWorldPosition(), Vector3.unitZ, rotation.z);
                    m_previewNode.TransformControl.ScaleBy(scale);
                    m_objectPreview.Refresh();
                    m_objectPreview.ShowAll();
                }
                else
                {  //recreate it….
                    // Without a preview node, the node is built instead of scaled.
                    CreatePreviewObject();
                }
            }
		}
		#endregion
		#endregion Methods
	}
	#endregion

}
