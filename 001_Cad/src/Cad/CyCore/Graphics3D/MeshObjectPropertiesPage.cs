/*
 * Hosts the property page for a mesh object. It edits the mesh's size, drop mode and floor height,
 * shows its file and catalogue info, and lets the user swap the mesh file while watching a 3D
 * preview. OnInitDialogPage binds the page's MeshObjectProperties, fills the info labels and
 * attaches the preview. UpdateDialogData then copies values between the controls and that object
 * in either direction. The three size handlers keep proportions, write the values back and refresh
 * the preview. A file change rebuilds the preview and recounts the mesh contents through
 * CountSceneNode. Two flags stop these paths from re-entering each other.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Cad.CyMath;
using Cad.CyUtil;
using Cad.CyUtil.IO;
using Cad.CyVisu.Files;
using Cad.CyVisu.Public;
using Cad.Preview;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Graphics3D
{
	/// <summary>
	/// Works on the MeshObjectProperties passed in as the page's Data. Its Parent, when it is a
	/// BMeshObject, supplies replacement dimensions and the placement used to compute the floor
	/// height.
	/// </summary>
	public class MeshObjectPropertiesPage : CyUserDialogPage
	{
		public MeshObjectPropertiesPage()
		{
			InitializeComponent();
		}

		private Label lblWidth;

		private Label lblHeight;

		private Label lblDepth;

		private NumericEditor numDepth;

		private NumericEditor numHeight;

		private NumericEditor numWidth;

		private CheckBox chkScale;

		private GroupBox grpDimensions;

		private GroupBox grpPosition;

		private NumericEditor numHeightFloor;

		private Label lblSubObjects;

		private Label lblAreas;

		private Label lblMaterials;

		private Label lblPoints;

		private Label lblSubObjectsValue;

		private Label lblMaterialsValue;

		private Label lblAreasValue;

		private Label lblPointsValue;

		private Label lblTexturesValue;

		private Label lblTextures;

		private Label lblFile;

		private GroupBox grpFile;

		private GroupBox grpObject;

		private PdfChunkButton btnPDF;

		private CyLinkLabel lnkCompanyLink;

		private CyLinkLabel lnkProductLink;

		private Label lblCompanyLink;

		private Label lblProductLink;

		private Label lblCompanyValue;

		private Label lblCompany;

		private Label lblProductValue;

		private Label lblProduct;

		private Button btnResetScale;

		private PathLabel lblPathValue;

		private readonly IContainer components;

		/// <summary>
		/// Decoded info chunk, kept from the last info chunk found during initialisation.
		/// </summary>
		private CygFileInfo fileInfo;

		private RadioButton optFixHeight;

		private RadioButton optCeiling;

		private RadioButton optFloor;

		private RadioButton optNone;

		private CadPreview preview;

		private GroupBox grpReplaceObject;

		private GroupBox grpPreview;

		private RadioButton optNewValues;

		private RadioButton optOldValues;

		private Label lblSelectFile;

		private CatalogFileSelector fileSelObj;

		/// <summary>
		/// Set while a size handler is writing to the other size editors. Any ValueChanged raised
		/// for those writes returns at once, so one edit never sets off a chain of rescaling.
		/// </summary>
		private bool changingDimensions;

		/// <summary>
		/// Bound once in OnInitDialogPage. UpdateDialogData and the file change handler work on
		/// this field, while the size handlers read base.Data again.
		/// </summary>
		private MeshObjectProperties meshProperties;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// With true, the control values are written into meshProperties; with false, the controls
		/// are filled from it. The updatingDialogData flag makes a nested call return NotUpdated
		/// instead of overwriting values half way through.
		/// </summary>
		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			if (updatingDialogData)
			{
				return UpdateDialogDataResult.NotUpdated;
			}
			if (meshProperties == null)
			{
				return UpdateDialogDataResult.NoData;
			}
			updatingDialogData = true;
			UpdateDialogDataResult result;
			// The parent may not be a BMeshObject. In that case the floor height cannot be
			// computed and the stored HeightFloor is used instead.
			BMeshObject bMeshObject = meshProperties.Parent as BMeshObject;
			try
			{
				if (updateDialogData)
				{
					meshProperties.Width = numWidth.Value;
					meshProperties.Height = numHeight.Value;
					meshProperties.Depth = numDepth.Value;
					meshProperties.ScaleDistorted = chkScale.Checked;
					if (optFloor.Checked)
					{
						meshProperties.DropMode = DropMode.FloorPlane;
					}
					else if (optCeiling.Checked)
					{
						meshProperties.DropMode = DropMode.CeilingPlane;
					}
					else if (optFixHeight.Checked)
					{
						meshProperties.DropMode = DropMode.FixedHeight;
					}
					else
					{
						meshProperties.DropMode = DropMode.NoDrop;
					}
					// Only the fixed height mode takes the typed floor height. In every other mode
					// the editor is overwritten with the height computed from the parent's origin,
					// shifted by half the mesh height, and its foil. The user therefore sees where
					// the object would actually sit.
					if (meshProperties.DropMode == DropMode.FixedHeight)
					{
						meshProperties.HeightFloor = numHeightFloor.Value;
					}
					else if (bMeshObject != null)
					{
						numHeightFloor.Value = meshProperties.CalculateFloorHeight(meshProperties.ShiftByHalfHeight(bMeshObject.Transformation.Matrix.Origin), bMeshObject.Foil);
					}
					result = UpdateDialogDataResult.DataUpdated;
				}
				else
				{
					lblPathValue.Text = meshProperties.FileName;
					numWidth.Value = meshProperties.Width;
					numHeight.Value = meshProperties.Height;
					numDepth.Value = meshProperties.Depth;
					chkScale.Checked = meshProperties.ScaleDistorted;
					optFloor.Checked = meshProperties.DropMode == DropMode.FloorPlane;
					optCeiling.Checked = meshProperties.DropMode == DropMode.CeilingPlane;
					optFixHeight.Checked = meshProperties.DropMode == DropMode.FixedHeight;
					optNone.Checked = meshProperties.DropMode == DropMode.NoDrop;
					if (bMeshObject != null)
					{
						numHeightFloor.Value = meshProperties.CalculateFloorHeight(meshProperties.ShiftByHalfHeight(bMeshObject.Transformation.Matrix.Origin), bMeshObject.Foil);
					}
					else
					{
						numHeightFloor.Value = meshProperties.HeightFloor;
					}
					lblSubObjectsValue.Text = meshProperties.SubobjectCount.ToString();
					lblMaterialsValue.Text = meshProperties.MaterialCount.ToString();
					lblTexturesValue.Text = meshProperties.TextureCount.ToString();
					lblAreasValue.Text = meshProperties.AreaCount.ToString();
					lblPointsValue.Text = meshProperties.PointCount.ToString();
					result = UpdateDialogDataResult.ControlsUpdated;
				}
				((Control)numHeightFloor).Enabled = optFixHeight.Checked;
			}
			finally
			{
				updatingDialogData = false;
			}
			return result;
		}

		/// <summary>
		/// Leaves the page unfilled when Data is not a MeshObjectProperties. Otherwise it sets
		/// default product and company texts first, so that an info chunk can override them.
		/// </summary>
		protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
		{
			meshProperties = (base.Data as MeshObjectProperties);
			if (meshProperties == null)
			{
				return;
			}
			// Falls back to the bare file name when the object has no name.
			if (string.IsNullOrEmpty(meshProperties.ObjectName))
			{
				lblProductValue.Text = Path.GetFileName(meshProperties.FileName);
			}
			else
			{
				lblProductValue.Text = meshProperties.ObjectName;
			}
			lnkProductLink.SetValues(string.Empty, string.Empty);
			lblCompanyValue.Text = ResourceHelper.GetString("strDefaultObjectCompany");
			lnkCompanyLink.SetValues(ResourceHelper.GetString("strDefaultObjectCompanyLink"), ResourceHelper.GetString("strDefaultObjectCompanyLinkText"));
			if (meshProperties.ObjectInfo != null)
			{
				// When several chunks share an ID, the last one wins for both the PDF button and
				// the info labels.
				foreach (FileChunk file in meshProperties.ObjectInfo)
				{
					if (file.ChunkID == CadChunkIDs.CYG_CHUNK_ID_PDF)
					{
						btnPDF.PdfChunk = file;
					}
					if (file.ChunkID == CadChunkIDs.CYG_CHUNK_ID_INFO)
					{
						fileInfo = CygFile.DecodeInfoChunk(file);
						if (fileInfo != null)
						{
							lblProductValue.Text = fileInfo.Product;
							lnkProductLink.SetValues(fileInfo.ProductLink, fileInfo.ProductLinkText);
							lblCompanyValue.Text = fileInfo.Company;
							lnkCompanyLink.SetValues(fileInfo.CompanyLink, fileInfo.CompanyLinkText);
						}
					}
				}
			}
			// The catalogue selector and preview are set up with or without info chunks. A failure is
			// logged so the page still opens.
			try
			{
				fileSelObj.AllowUseObjectSize = false;
				fileSelObj.Category = CatalogCategoryType.Object;
				fileSelObj.SetDir(Application.CurrentCatalogObjectPath);
				// Points the selector at a file with the same name inside the current catalogue
				// object folder, not at the mesh's own path.
				fileSelObj.File = Path.Combine(Application.CurrentCatalogObjectPath, Path.GetFileName(meshProperties.FileName));
				meshProperties.Preview3D = preview;
				meshProperties.CreatePreviewObject();
			}
			catch (Exception ex)
			{
				Logging.Log(null, "Application.DefaultLengthUnit", ex, LoggingType.Error);
			}
			base.OnInitDialogPage(sender, e);
		}

		/// <summary>
		/// Rescales width and height by the ratio of the new depth to a reference depth, unless
		/// chkScale allows free distortion. With replacement dimensions (2, 1, 3) and a new depth
		/// of 0.5, the ratio is 0.5, which gives width 1 and height 1.5.
		/// </summary>
		private void numDepth_ValueChanged(object sender, EventArgs e)
		{
			MeshObjectProperties meshObjectProperties = base.Data as MeshObjectProperties;
			if (changingDimensions || meshObjectProperties == null)
			{
				return;
			}
			changingDimensions = true;
			try
			{
				if (!chkScale.Checked)
				{
					double ratio = 1.0;
					BMeshObject bMeshObject = meshObjectProperties.Parent as BMeshObject;
					// The reference is the replacement depth when a parent exists and it is
					// non-zero. Otherwise it is the stored Depth, which still holds the old value
					// here because the write to data happens later. A zero reference keeps the
					// ratio at 1.
					if (bMeshObject != null && !Util.NearZero(bMeshObject.ReplacementDim.y))
					{
						ratio = numDepth.Value / bMeshObject.ReplacementDim.y;
					}
					else if (!Util.NearZero(meshObjectProperties.Depth))
					{
						ratio = numDepth.Value / meshObjectProperties.Depth;
					}
					// With a parent, the other two sizes are rebuilt from the replacement
					// dimensions, so earlier distortion is dropped. Without one, the current
					// editor values are multiplied: Depth 2 changed to 3 turns width 4 into 6.
					if (bMeshObject != null)
					{
						numWidth.Value = bMeshObject.ReplacementDim.x * ratio;
						numHeight.Value = bMeshObject.ReplacementDim.z * ratio;
					}
					else
					{
						numWidth.Value *= ratio;
						numHeight.Value *= ratio;
					}
				}
				// The data must be written before the preview update, or the preview would still
				// show the old size.
				UpdateDialogData(true);
				meshProperties.UpdatePreviewObject();
			}
			finally
			{
				changingDimensions = false;
			}
		}

		/// <summary>
		/// Same scheme as the depth handler, with width and the x axis as the driving value.
		/// </summary>
		private void numWidth_ValueChanged(object sender, EventArgs e)
		{
			MeshObjectProperties meshObjectProperties = base.Data as MeshObjectProperties;
			if (changingDimensions || meshObjectProperties == null)
			{
				return;
			}
			changingDimensions = true;
			try
			{
				if (!chkScale.Checked)
				{
					double num = 1.0;
					BMeshObject bMeshObject = meshObjectProperties.Parent as BMeshObject;
					if (bMeshObject != null && !Util.NearZero(bMeshObject.ReplacementDim.x))
					{
						num = numWidth.Value / bMeshObject.ReplacementDim.x;
					}
					else if (!Util.NearZero(meshObjectProperties.Width))
					{
						num = numWidth.Value / meshObjectProperties.Width;
					}
					if (bMeshObject != null)
					{
						numDepth.Value = bMeshObject.ReplacementDim.y * num;
						numHeight.Value = bMeshObject.ReplacementDim.z * num;
					}
					else
					{
						numDepth.Value *= num;
						numHeight.Value *= num;
					}
				}
				UpdateDialogData(true);
				meshProperties.UpdatePreviewObject();
			}
			finally
			{
				changingDimensions = false;
			}
		}

		/// <summary>
		/// Same scheme as the depth handler, with height and the z axis as the driving value.
		/// </summary>
		private void numHeight_ValueChanged(object sender, EventArgs e)
		{
			MeshObjectProperties meshObjectProperties = base.Data as MeshObjectProperties;
			if (changingDimensions || meshObjectProperties == null)
			{
				return;
			}
			changingDimensions = true;
			try
			{
				if (!chkScale.Checked)
				{
					double num = 1.0;
					BMeshObject bMeshObject = meshObjectProperties.Parent as BMeshObject;
					if (bMeshObject != null && !Util.NearZero(bMeshObject.ReplacementDim.z))
					{
						num = numHeight.Value / bMeshObject.ReplacementDim.z;
					}
					else if (!Util.NearZero(meshObjectProperties.Height))
					{
						num = numHeight.Value / meshObjectProperties.Height;
					}
					if (bMeshObject != null)
					{
						numWidth.Value = bMeshObject.ReplacementDim.x * num;
						numDepth.Value = bMeshObject.ReplacementDim.y * num;
					}
					else
					{
						numWidth.Value *= num;
						numDepth.Value *= num;
					}
				}
				UpdateDialogData(true);
				meshProperties.UpdatePreviewObject();
			}
			finally
			{
				changingDimensions = false;
			}
		}

		private void btnResetScale_Click(object sender, EventArgs e)
		{
			MeshObjectProperties meshObjectProperties = base.Data as MeshObjectProperties;
			if (meshObjectProperties != null)
			{
				meshObjectProperties.TakeReplacementDimensions();
			}
		}

		/// <summary>
		/// Rebuilds the preview from the newly chosen file. With optNewValues the new file's world
		/// extents and drop mode replace the stored values (x is width, y is depth, z is height).
		/// Otherwise the old values are applied to the new mesh.
		/// </summary>
		private void fileSelObj_FileChanged(object sender, FileChangedEventArgs e)
		{
			meshProperties.FileName = fileSelObj.File;
			preview.ClearScene();
			meshProperties.CreatePreviewObject();
			Vector3 worldExtends = meshProperties.PreviewObject.GetWorldExtends();
			if (optNewValues.Checked)
			{
				meshProperties.Height = worldExtends.z;
				meshProperties.Width = worldExtends.x;
				meshProperties.Depth = worldExtends.y;
				meshProperties.DropMode = meshProperties.PreviewObject.DropMode;
			}
			else
			{
				meshProperties.UpdatePreviewObject();
			}
			// The counters are cleared because CountSceneNode only adds to them.
			meshProperties.SubobjectCount = 0;
			meshProperties.AreaCount = 0;
			meshProperties.PointCount = 0;
			meshProperties.MaterialCount = 0;
			meshProperties.TextureCount = 0;
			CountSceneNode(meshProperties.PreviewObject);
			UpdateDialogData(false);
		}

		/// <summary>
		/// Walks the scene tree depth first. Each non-null child counts as one subobject, but the
		/// root does not. Each node with a display list adds its faces and vertices, one material,
		/// and up to two textures (base texture and normal map). A root and two children, all with
		/// display lists, give 2 subobjects and 3 materials.
		/// </summary>
		private void CountSceneNode(ISceneNode sceneNode)
		{
			IDisplayList displayList = sceneNode.DisplayList;
			if (displayList != null)
			{
				meshProperties.AreaCount += displayList.FaceCount;
				meshProperties.PointCount += displayList.VertexCount;
				meshProperties.MaterialCount++;
				if (displayList.Material.BaseTexture != null)
				{
					meshProperties.TextureCount++;
				}
				if (displayList.Material.NormalMap != null)
				{
					meshProperties.TextureCount++;
				}
			}
			for (int i = 0; i < sceneNode.ChildCount; i++)
			{
				if (sceneNode.GetChild(i) != null)
				{
					meshProperties.SubobjectCount++;
					CountSceneNode(sceneNode.GetChild(i));
				}
			}
		}

		/// <summary>
		/// Builds the controls and applies their localised resources. It also sets the size editors
		/// to a range of 0.001 to 10000 and the floor height editor to ±10000, and wires the reset
		/// button and file selector handlers.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(MeshObjectPropertiesPage));
			lblDepth = new Label();
			lblHeight = new Label();
			lblWidth = new Label();
			lblFile = new Label();
			lblTexturesValue = new Label();
			lblTextures = new Label();
			lblPointsValue = new Label();
			lblAreasValue = new Label();
			lblMaterialsValue = new Label();
			lblSubObjectsValue = new Label();
			lblPoints = new Label();
			lblMaterials = new Label();
			lblAreas = new Label();
			lblSubObjects = new Label();
			grpDimensions = new GroupBox();
			btnResetScale = new Button();
			chkScale = new CheckBox();
			numDepth = new NumericEditor();
			numHeight = new NumericEditor();
			numWidth = new NumericEditor();
			numHeightFloor = new NumericEditor();
			grpPosition = new GroupBox();
			optFixHeight = new RadioButton();
			optCeiling = new RadioButton();
			optFloor = new RadioButton();
			optNone = new RadioButton();
			grpFile = new GroupBox();
			lblPathValue = new PathLabel();
			btnPDF = new PdfChunkButton();
			lnkCompanyLink = new CyLinkLabel();
			lnkProductLink = new CyLinkLabel();
			lblCompanyLink = new Label();
			lblProductLink = new Label();
			lblCompanyValue = new Label();
			lblCompany = new Label();
			lblProductValue = new Label();
			lblProduct = new Label();
			grpObject = new GroupBox();
			preview = new CadPreview();
			grpReplaceObject = new GroupBox();
			lblSelectFile = new Label();
			fileSelObj = new CatalogFileSelector();
			optNewValues = new RadioButton();
			optOldValues = new RadioButton();
			grpPreview = new GroupBox();
			((Control)grpDimensions).SuspendLayout();
			((ISupportInitialize)numDepth).BeginInit();
			((ISupportInitialize)numHeight).BeginInit();
			((ISupportInitialize)numWidth).BeginInit();
			((ISupportInitialize)numHeightFloor).BeginInit();
			((Control)grpPosition).SuspendLayout();
			((Control)grpFile).SuspendLayout();
			((Control)grpObject).SuspendLayout();
			((Control)grpReplaceObject).SuspendLayout();
			((Control)grpPreview).SuspendLayout();
			((ISupportInitialize)this).BeginInit();
			((Control)this).SuspendLayout();
			componentResourceManager.ApplyResources(lblDepth, "lblDepth");
			lblDepth.Name = "lblDepth";
			componentResourceManager.ApplyResources(lblHeight, "lblHeight");
			lblHeight.Name = "lblHeight";
			componentResourceManager.ApplyResources(lblWidth, "lblWidth");
			lblWidth.Name = "lblWidth";
			componentResourceManager.ApplyResources(lblFile, "lblFile");
			lblFile.Name = "lblFile";
			componentResourceManager.ApplyResources(lblTexturesValue, "lblTexturesValue");
			lblTexturesValue.Name = "lblTexturesValue";
			componentResourceManager.ApplyResources(lblTextures, "lblTextures");
			lblTextures.Name = "lblTextures";
			componentResourceManager.ApplyResources(lblPointsValue, "lblPointsValue");
			lblPointsValue.Name = "lblPointsValue";
			componentResourceManager.ApplyResources(lblAreasValue, "lblAreasValue");
			lblAreasValue.Name = "lblAreasValue";
			componentResourceManager.ApplyResources(lblMaterialsValue, "lblMaterialsValue");
			lblMaterialsValue.Name = "lblMaterialsValue";
			componentResourceManager.ApplyResources(lblSubObjectsValue, "lblSubObjectsValue");
			lblSubObjectsValue.Name = "lblSubObjectsValue";
			componentResourceManager.ApplyResources(lblPoints, "lblPoints");
			lblPoints.Name = "lblPoints";
			componentResourceManager.ApplyResources(lblMaterials, "lblMaterials");
			lblMaterials.Name = "lblMaterials";
			componentResourceManager.ApplyResources(lblAreas, "lblAreas");
			lblAreas.Name = "lblAreas";
			componentResourceManager.ApplyResources(lblSubObjects, "lblSubObjects");
			lblSubObjects.Name = "lblSubObjects";
			((Control)grpDimensions).Controls.Add(btnResetScale);
			((Control)grpDimensions).Controls.Add(chkScale);
			((Control)grpDimensions).Controls.Add(numDepth);
			((Control)grpDimensions).Controls.Add(numHeight);
			((Control)grpDimensions).Controls.Add(numWidth);
			((Control)grpDimensions).Controls.Add(lblHeight);
			((Control)grpDimensions).Controls.Add(lblDepth);
			((Control)grpDimensions).Controls.Add(lblWidth);
			componentResourceManager.ApplyResources(grpDimensions, "grpDimensions");
			grpDimensions.Name = "grpDimensions";
			grpDimensions.TabStop = false;
			componentResourceManager.ApplyResources(btnResetScale, "btnResetScale");
			btnResetScale.Name = "btnResetScale";
			btnResetScale.UseVisualStyleBackColor = true;
			btnResetScale.Click += btnResetScale_Click;
			componentResourceManager.ApplyResources(chkScale, "chkScale");
			chkScale.Name = "chkScale";
			((Control)numDepth).BackColor = Color.Transparent;
			componentResourceManager.ApplyResources(numDepth, "numDepth");
			numDepth.MaxValue = 10000.0;
			numDepth.MinValue = 0.001;
			((Control)numDepth).Name = "numDepth";
			numDepth.ValueType = NumericValueType.Length;
			((Control)numHeight).BackColor = Color.Transparent;
			componentResourceManager.ApplyResources(numHeight, "numHeight");
			numHeight.MaxValue = 10000.0;
			numHeight.MinValue = 0.001;
			((Control)numHeight).Name = "numHeight";
			numHeight.ValueType = NumericValueType.Length;
			((Control)numWidth).BackColor = Color.Transparent;
			componentResourceManager.ApplyResources(numWidth, "numWidth");
			numWidth.MaxValue = 10000.0;
			numWidth.MinValue = 0.001;
			((Control)numWidth).Name = "numWidth";
			numWidth.Value = 2.0;
			numWidth.ValueType = NumericValueType.Length;
			((Control)numHeightFloor).BackColor = Color.Transparent;
			componentResourceManager.ApplyResources(numHeightFloor, "numHeightFloor");
			numHeightFloor.MaxValue = 10000.0;
			numHeightFloor.MinValue = -10000.0;
			((Control)numHeightFloor).Name = "numHeightFloor";
			numHeightFloor.ValueType = NumericValueType.Length;
			((Control)grpPosition).Controls.Add(optFixHeight);
			((Control)grpPosition).Controls.Add(optCeiling);
			((Control)grpPosition).Controls.Add(optFloor);
			((Control)grpPosition).Controls.Add(optNone);
			((Control)grpPosition).Controls.Add(numHeightFloor);
			componentResourceManager.ApplyResources(grpPosition, "grpPosition");
			((Control)grpPosition).Name = "grpPosition";
			grpPosition.TabStop = false;
			componentResourceManager.ApplyResources(optFixHeight, "optFixHeight");
			((Control)optFixHeight).Name = "optFixHeight";
			optFixHeight.TabStop = true;
			optFixHeight.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(optCeiling, "optCeiling");
			((Control)optCeiling).Name = "optCeiling";
			optCeiling.TabStop = true;
			optCeiling.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(optFloor, "optFloor");
			((Control)optFloor).Name = "optFloor";
			optFloor.TabStop = true;
			optFloor.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(optNone, "optNone");
			((Control)optNone).Name = "optNone";
			optNone.TabStop = true;
			optNone.UseVisualStyleBackColor = true;
			((Control)grpFile).Controls.Add(lblPathValue);
			((Control)grpFile).Controls.Add(btnPDF);
			((Control)grpFile).Controls.Add(lnkCompanyLink);
			((Control)grpFile).Controls.Add(lnkProductLink);
			((Control)grpFile).Controls.Add(lblCompanyLink);
			((Control)grpFile).Controls.Add(lblProductLink);
			((Control)grpFile).Controls.Add(lblCompanyValue);
			((Control)grpFile).Controls.Add(lblCompany);
			((Control)grpFile).Controls.Add(lblProductValue);
			((Control)grpFile).Controls.Add(lblProduct);
			((Control)grpFile).Controls.Add(lblFile);
			componentResourceManager.ApplyResources(grpFile, "grpFile");
			((Control)grpFile).Name = "grpFile";
			grpFile.TabStop = false;
			((Control)lblPathValue).BackColor = Color.Transparent;
			((Control)lblPathValue).ForeColor = SystemColors.ControlText;
			componentResourceManager.ApplyResources(lblPathValue, "lblPathValue");
			((Control)lblPathValue).Name = "lblPathValue";
			componentResourceManager.ApplyResources(btnPDF, "btnPDF");
			((Control)btnPDF).Name = "btnPDF";
			componentResourceManager.ApplyResources(lnkCompanyLink, "lnkCompanyLink");
			((Control)lnkCompanyLink).Name = "lnkCompanyLink";
			componentResourceManager.ApplyResources(lnkProductLink, "lnkProductLink");
			((Control)lnkProductLink).Name = "lnkProductLink";
			componentResourceManager.ApplyResources(lblCompanyLink, "lblCompanyLink");
			((Control)lblCompanyLink).BackColor = Color.Transparent;
			((Control)lblCompanyLink).Name = "lblCompanyLink";
			componentResourceManager.ApplyResources(lblProductLink, "lblProductLink");
			((Control)lblProductLink).BackColor = Color.Transparent;
			((Control)lblProductLink).Name = "lblProductLink";
			((Control)lblCompanyValue).BackColor = Color.Transparent;
			componentResourceManager.ApplyResources(lblCompanyValue, "lblCompanyValue");
			((Control)lblCompanyValue).Name = "lblCompanyValue";
			componentResourceManager.ApplyResources(lblCompany, "lblCompany");
			((Control)lblCompany).BackColor = Color.Transparent;
			((Control)lblCompany).Name = "lblCompany";
			((Control)lblProductValue).BackColor = Color.Transparent;
			componentResourceManager.ApplyResources(lblProductValue, "lblProductValue");
			((Control)lblProductValue).Name = "lblProductValue";
			componentResourceManager.ApplyResources(lblProduct, "lblProduct");
			((Control)lblProduct).BackColor = Color.Transparent;
			((Control)lblProduct).Name = "lblProduct";
			((Control)grpObject).Controls.Add(lblAreas);
			((Control)grpObject).Controls.Add(lblSubObjects);
			((Control)grpObject).Controls.Add(lblTexturesValue);
			((Control)grpObject).Controls.Add(lblTextures);
			((Control)grpObject).Controls.Add(lblPointsValue);
			((Control)grpObject).Controls.Add(lblAreasValue);
			((Control)grpObject).Controls.Add(lblMaterialsValue);
			((Control)grpObject).Controls.Add(lblSubObjectsValue);
			((Control)grpObject).Controls.Add(lblPoints);
			((Control)grpObject).Controls.Add(lblMaterials);
			componentResourceManager.ApplyResources(grpObject, "grpObject");
			((Control)grpObject).Name = "grpObject";
			grpObject.TabStop = false;
			preview.AllowCadTransfer = false;
			((Control)preview).AllowDrop = true;
			preview.BackgroundBottomColor = Color.FromArgb(0, 127, 255, 127);
			preview.BackgroundColor = Color.FromArgb(240, 240, 240);
			preview.BackgroundHighColor = Color.FromArgb(0, 127, 127, 255);
			preview.BackgroundLowColor = Color.FromArgb(0, 0, 102, 0);
			preview.BackgroundMode = BackgroundMode.SolidColor;
			preview.BackgroundTopColor = Color.FromArgb(0, 0, 0, 102);
			preview.BackpicURL = "";
			preview.CurrentObject = null;
			preview.DisplayMode = DisplayMode.Shaded;
			preview.DrawSnapGhost = true;
			preview.FixedLineColor = Color.Black;
			preview.FixedLines = false;
			preview.InternalLightsOn = true;
			componentResourceManager.ApplyResources(preview, "preview");
			preview.MaterialBasePath = "";
			preview.MeasurementFactor = 1.0;
			preview.MeasurementLabel = "m";
			preview.MeasurementsVisible = true;
			preview.MenuEnabled = true;
			((Control)preview).Name = "preview";
			preview.ObjectBasePath = "";
			preview.ObjectsLightsOn = false;
			preview.ObjectURL = "";
			preview.Ortho = false;
			preview.PhiPsiLocked = false;
			preview.PickRadius = 7.5;
			preview.RayAntialias = AntialiasMode.Antialias2;
			preview.ShowFaceNormals = false;
			preview.ShowVertexNormals = false;
			preview.SnapEditing = false;
			preview.SnapEnabled = true;
			preview.SnapPointColor = Color.FromArgb(127, 0, 0);
			preview.SnapPointHighlightColor = Color.FromArgb(255, 255, 0);
			preview.SnapPointRadius = 16;
			preview.SnapPointsVisible = false;
			preview.SnapPointTransparency = 0.25;
			preview.SnapRadius = 0.3;
			preview.SnapsOn = SnapFlags.EndP1 | SnapFlags.EndP2 | SnapFlags.MidP | SnapFlags.Point;
			preview.TextureBasePath = "";
			preview.UIEnabled = true;
			preview.ViewLocked = false;
			preview.Zoom = 100.0;
			((Control)grpReplaceObject).Controls.Add(lblSelectFile);
			((Control)grpReplaceObject).Controls.Add(fileSelObj);
			((Control)grpReplaceObject).Controls.Add(optNewValues);
			((Control)grpReplaceObject).Controls.Add(optOldValues);
			componentResourceManager.ApplyResources(grpReplaceObject, "grpReplaceObject");
			((Control)grpReplaceObject).Name = "grpReplaceObject";
			grpReplaceObject.TabStop = false;
			componentResourceManager.ApplyResources(lblSelectFile, "lblSelectFile");
			((Control)lblSelectFile).Name = "lblSelectFile";
			fileSelObj.AllowUseObjectSize = false;
			fileSelObj.DisplayFilter = null;
			componentResourceManager.ApplyResources(fileSelObj, "fileSelObj");
			((Control)fileSelObj).Name = "fileSelObj";
			((DropDownSplitButton)fileSelObj).SplitButton = false;
			((ButtonBase)fileSelObj).UseVisualStyleBackColor = true;
			fileSelObj.FileChanged += fileSelObj_FileChanged;
			componentResourceManager.ApplyResources(optNewValues, "optNewValues");
			optNewValues.Checked = true;
			((Control)optNewValues).Name = "optNewValues";
			optNewValues.TabStop = true;
			optNewValues.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(optOldValues, "optOldValues");
			((Control)optOldValues).Name = "optOldValues";
			optOldValues.UseVisualStyleBackColor = true;
			((Control)grpPreview).Controls.Add(preview);
			componentResourceManager.ApplyResources(grpPreview, "grpPreview");
			((Control)grpPreview).Name = "grpPreview";
			grpPreview.TabStop = false;
			((Control)this).Controls.Add(grpPreview);
			((Control)this).Controls.Add(grpReplaceObject);
			((Control)this).Controls.Add(grpFile);
			((Control)this).Controls.Add(grpObject);
			((Control)this).Controls.Add(grpDimensions);
			((Control)this).Controls.Add(grpPosition);
			((Control)this).Name = "MeshObjectPropertiesPage";
			componentResourceManager.ApplyResources(this, "$this");
			((Control)grpDimensions).ResumeLayout(false);
			((Control)grpDimensions).PerformLayout();
			((ISupportInitialize)numDepth).EndInit();
			((ISupportInitialize)numHeight).EndInit();
			((ISupportInitialize)numWidth).EndInit();
			((ISupportInitialize)numHeightFloor).EndInit();
			((Control)grpPosition).ResumeLayout(false);
			((Control)grpPosition).PerformLayout();
			((Control)grpFile).ResumeLayout(false);
			((Control)grpFile).PerformLayout();
			((Control)grpObject).ResumeLayout(false);
			((Control)grpObject).PerformLayout();
			((Control)grpReplaceObject).ResumeLayout(false);
			((Control)grpReplaceObject).PerformLayout();
			((Control)grpPreview).ResumeLayout(false);
			((ISupportInitialize)this).EndInit();
			((Control)this).ResumeLayout(false);
		}
	}
}
