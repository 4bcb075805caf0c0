/*
 * Edits a BaseMaterialData object on a WinForms dialog page by copying values between the page's
 * controls and the data object. UpdateDialogData copies in either direction: with true it writes
 * the controls into the data, and with false it loads the data into the controls. A shared flag
 * stops a transfer from starting while another one is running. Picking an entry in the refraction
 * combo copies the matching refraction index into the numeric field and raises the page-changed
 * notification. InitializeComponent builds the grouped controls, sets their value limits and
 * applies localized resources to them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Cad.CyUtil.IO;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Cad.CyVisu.Public;
using Cad.CyGUI.Controls.ColorSelection;
using Cad.CyCore;
using Cad.Preview;

namespace Cad.CyCore.Graphics3D {
   public class BaseMaterialDataPage : CyUserDialogPage {
      #region Constructor & Destructor
      /// <summary>
      /// Constructor
      /// </summary>
      public BaseMaterialDataPage() {
         //
         // Required for Windows Form Designer support
         //
         InitializeComponent();
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose( bool disposing ) {
         // Only a call made with disposing true releases the designer's component container; the
         // base class is disposed in both cases.
         if( disposing ) {
            if(components != null)
               components.Dispose();
         }
         base.Dispose( disposing );
      }
      #endregion

      #region UpdateDialogData
      protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData) {

         // A nested call made while a transfer is in progress returns None and touches neither the
         // data nor the controls, so a half-finished copy is not overwritten.
         if(updatingDialogData)
            return UpdateDialogDataResult.None;

         // If Data is missing or is not a BaseMaterialData, the method returns Error before the
         // flag is set, so the flag stays false.
         BaseMaterialData materialData = Data as BaseMaterialData;
         if(materialData == null)
            return UpdateDialogDataResult.Error;
         
         updatingDialogData = true;
         UpdateDialogDataResult updateResult;

         // When true, the data object takes the control values and the result is DataUpdated; when
         // false, the controls are refreshed from the data and the result is DataInitialized.
         if(updateDialogData) {
            //
            // UpdateData
            //
            materialData.Name = edtName.Text;
            materialData.TwoSided = chkTwoSided.Checked;
            materialData.ReflectionMap = chkReflectionMap.Checked;
            materialData.BaseTextureFile = pickTexture.Path;
            materialData.BaseColor = colBaseColor.Color;
            materialData.DiffuseIntensity = numDiffuse.Value;
            materialData.TextureMix = numTextureMix.Value;
            materialData.NormalMapFile = pickNormalMap.Path;
            materialData.NormalMapGain = numNormalMapGain.Value;
            materialData.Transparency = numTransparency.Value;
            materialData.Refraction = numRefraction.Value;
            materialData.SpecularColor = colSpecularColor.Color;
            materialData.SpecularIntensity = numSpecularIntensity.Value;
            materialData.Shininess = numShininess.Value;
            materialData.IsReflective = chkReflective.Checked;
            materialData.EmissiveColor = colEmissiveColor.Color;
            materialData.EmissiveIntensity = numEmissiveIntensity.Value;
            materialData.ScaleTexcoords = chkTexCoords.Checked;
            // The combo's position is stored directly as the enum value, so its four items must
            // stay in the same order as the PreviewObjectType values.
            materialData.ObjectType = (PreviewObjectType)comboObjectType.SelectedIndex;
            updateResult = UpdateDialogDataResult.DataUpdated;
         } else {
            //
            // UnupdateData
            //
            edtName.Text = materialData.Name;
            chkTwoSided.Checked = materialData.TwoSided;
            chkReflectionMap.Checked = materialData.ReflectionMap;
            pickTexture.Path = materialData.BaseTextureFile;
            colBaseColor.Color = materialData.BaseColor;
            numDiffuse.Value = materialData.DiffuseIntensity;
            numTextureMix.Value = materialData.TextureMix;
            pickNormalMap.Path = materialData.NormalMapFile;
            numNormalMapGain.Value = materialData.NormalMapGain;
            numTransparency.Value = materialData.Transparency;
            numRefraction.Value = materialData.Refraction;
            colSpecularColor.Color = materialData.SpecularColor;
            numSpecularIntensity.Value = materialData.SpecularIntensity;
            numShininess.Value = materialData.Shininess;
            chkReflective.Checked = materialData.IsReflective;
            colEmissiveColor.Color = materialData.EmissiveColor;
            numEmissiveIntensity.Value = materialData.EmissiveIntensity;
            chkTexCoords.Checked = materialData.ScaleTexcoords;
            // This is the reverse mapping: the enum value picks the combo item by its position, so
            // enum values and item order have to match.
            comboObjectType.SelectedIndex = (int)materialData.ObjectType;
            updateResult = UpdateDialogDataResult.DataInitialized;
         }
         // The flag is cleared only after every field has been copied, which lets later calls run
         // again.
         updatingDialogData = false;
         return updateResult;
      }
      #endregion

      #region event handlers
		/// <summary>
		/// Fills numRefraction from a preset list of refraction indices, using the combo selection
		/// as the position in that list.
		/// </summary>
		private void comboRefraction_SelectedIndexChanged(	object sender,
								System.EventArgs e) {

         // The bounds check skips any selection that has no matching list entry, including -1 when
         // nothing is selected. In that case neither the value nor the notification changes.
         if(comboRefraction.SelectedIndex >= 0 && comboRefraction.SelectedIndex < IndicesOfRefraction.Count) {
            numRefraction.Value = IndicesOfRefraction[comboRefraction.SelectedIndex];
            // The page-changed notification is raised only after the numeric field holds the new
            // index, so the new value is already there when it is read.
            OnDialogPageChanged( sender, e );
         }
		}
      #endregion


      #region Windows Form Designer generated code
      private System.Windows.Forms.GroupBox grpCommon;
      private System.Windows.Forms.Label lblName;
      private System.Windows.Forms.TextBox edtName;
      private System.Windows.Forms.CheckBox chkTwoSided;
      private System.Windows.Forms.CheckBox chkReflectionMap;
      private System.Windows.Forms.Label lblTexture;
      private System.Windows.Forms.Label lblBaseColor;
      private System.Windows.Forms.Label lblDiffuse;
      private Cad.CyGUI.Controls.NumericEditor numDiffuse;
      private System.Windows.Forms.Label lblTextureMix;
      private Cad.CyGUI.Controls.NumericEditor numTextureMix;
      private System.Windows.Forms.GroupBox grpSpecular;
      private System.Windows.Forms.Label lblSpecularColor;
      private System.Windows.Forms.GroupBox grpTransparency;
      private System.Windows.Forms.Label lblRefraction;
      private System.Windows.Forms.Label lblTransparency;
      private System.Windows.Forms.GroupBox grpEmissive;
      private Cad.CyGUI.Controls.NumericEditor numTransparency;
      /// <summary>
      /// Unlike the other numeric editors, this one has a range of 1 to 5 and shows eight decimal
      /// places.
      /// </summary>
      private Cad.CyGUI.Controls.NumericEditor numRefraction;
      private System.Windows.Forms.Label lblNormalMap;
      private System.Windows.Forms.Label lblNormalMapGain;
      private Cad.CyGUI.Controls.NumericEditor numNormalMapGain;
      private Cad.CyGUI.Controls.NumericEditor numSpecularIntensity;
      private System.Windows.Forms.Label lblSpecularIntensity;
      private System.Windows.Forms.Label lblShininess;
      private System.Windows.Forms.Label lblEmissiveIntensity;
      private Cad.CyGUI.Controls.NumericEditor numEmissiveIntensity;
      private System.Windows.Forms.Label lblEmissiveColor;
      private Cad.CyGUI.Controls.NumericEditor numShininess;
      private System.Windows.Forms.CheckBox chkReflective;
      private System.Windows.Forms.GroupBox grpNormalMap;
      private Cad.CyGUI.Controls.FilePicker pickNormalMap;
      private Cad.CyGUI.Controls.FilePicker pickTexture;
      private Cad.CyGUI.Controls.ColorSelection.ColorSelector colBaseColor;
      private Cad.CyGUI.Controls.ColorSelection.ColorSelector colSpecularColor;
      private Cad.CyGUI.Controls.ColorSelection.ColorSelector colEmissiveColor;
      private System.Windows.Forms.ComboBox comboRefraction;
      private System.Windows.Forms.Label lblRefractionDefaults;
      private System.Windows.Forms.GroupBox grpPreview;
      private System.Windows.Forms.Label lblObjectType;
      private System.Windows.Forms.ComboBox comboObjectType;
      private System.Windows.Forms.CheckBox chkTexCoords;
      /// <summary>
      /// This container is created first in InitializeComponent and is released in Dispose.
      /// </summary>
      private System.ComponentModel.IContainer components;

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseMaterialDataPage));
         this.grpCommon = new System.Windows.Forms.GroupBox();
         this.colBaseColor = new Cad.CyGUI.Controls.ColorSelection.ColorSelector();
         this.pickTexture = new Cad.CyGUI.Controls.FilePicker();
         this.chkReflectionMap = new System.Windows.Forms.CheckBox();
         this.numTextureMix = new Cad.CyGUI.Controls.NumericEditor();
         this.lblTextureMix = new System.Windows.Forms.Label();
         this.numDiffuse = new Cad.CyGUI.Controls.NumericEditor();
         this.lblDiffuse = new System.Windows.Forms.Label();
         this.lblBaseColor = new System.Windows.Forms.Label();
         this.lblName = new System.Windows.Forms.Label();
         this.edtName = new System.Windows.Forms.TextBox();
         this.chkTwoSided = new System.Windows.Forms.CheckBox();
         this.lblTexture = new System.Windows.Forms.Label();
         this.grpSpecular = new System.Windows.Forms.GroupBox();
         this.chkReflective = new System.Windows.Forms.CheckBox();
         this.lblShininess = new System.Windows.Forms.Label();
         this.numShininess = new Cad.CyGUI.Controls.NumericEditor();
         this.lblSpecularIntensity = new System.Windows.Forms.Label();
         this.numSpecularIntensity = new Cad.CyGUI.Controls.NumericEditor();
         this.lblSpecularColor = new System.Windows.Forms.Label();
         this.colSpecularColor = new Cad.CyGUI.Controls.ColorSelection.ColorSelector();
         this.grpTransparency = new System.Windows.Forms.GroupBox();
         this.lblRefractionDefaults = new System.Windows.Forms.Label();
         this.comboRefraction = new System.Windows.Forms.ComboBox();
         this.numRefraction = new Cad.CyGUI.Controls.NumericEditor();
         this.numTransparency = new Cad.CyGUI.Controls.NumericEditor();
         this.lblRefraction = new System.Windows.Forms.Label();
         this.lblTransparency = new System.Windows.Forms.Label();
         this.grpEmissive = new System.Windows.Forms.GroupBox();
         this.colEmissiveColor = new Cad.CyGUI.Controls.ColorSelection.ColorSelector();
         this.lblEmissiveIntensity = new System.Windows.Forms.Label();
         this.numEmissiveIntensity = new Cad.CyGUI.Controls.NumericEditor();
         this.lblEmissiveColor = new System.Windows.Forms.Label();
         this.grpNormalMap = new System.Windows.Forms.GroupBox();
         this.pickNormalMap = new Cad.CyGUI.Controls.FilePicker();
         this.lblNormalMapGain = new System.Windows.Forms.Label();
         this.numNormalMapGain = new Cad.CyGUI.Controls.NumericEditor();
         this.lblNormalMap = new System.Windows.Forms.Label();
         this.grpPreview = new System.Windows.Forms.GroupBox();
         this.chkTexCoords = new System.Windows.Forms.CheckBox();
         this.lblObjectType = new System.Windows.Forms.Label();
         this.comboObjectType = new System.Windows.Forms.ComboBox();
         this.grpCommon.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.numTextureMix)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.numDiffuse)).BeginInit();
         this.grpSpecular.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.numShininess)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.numSpecularIntensity)).BeginInit();
         this.grpTransparency.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.numRefraction)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.numTransparency)).BeginInit();
         this.grpEmissive.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.numEmissiveIntensity)).BeginInit();
         this.grpNormalMap.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.numNormalMapGain)).BeginInit();
         this.grpPreview.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
         this.SuspendLayout();
         // 
         // grpCommon
         // 
         this.grpCommon.Controls.Add(this.colBaseColor);
         this.grpCommon.Controls.Add(this.pickTexture);
         this.grpCommon.Controls.Add(this.chkReflectionMap);
         this.grpCommon.Controls.Add(this.numTextureMix);
         this.grpCommon.Controls.Add(this.lblTextureMix);
         this.grpCommon.Controls.Add(this.numDiffuse);
         this.grpCommon.Controls.Add(this.lblDiffuse);
         this.grpCommon.Controls.Add(this.lblBaseColor);
         this.grpCommon.Controls.Add(this.lblName);
         this.grpCommon.Controls.Add(this.edtName);
         this.grpCommon.Controls.Add(this.chkTwoSided);
         this.grpCommon.Controls.Add(this.lblTexture);
         resources.ApplyResources(this.grpCommon, "grpCommon");
         this.grpCommon.Name = "grpCommon";
         this.grpCommon.TabStop = false;
         // 
         // colBaseColor
         // 
         this.colBaseColor.Color = System.Drawing.Color.White;
         resources.ApplyResources(this.colBaseColor, "colBaseColor");
         this.colBaseColor.Name = "colBaseColor";
         // 
         // pickTexture
         // 
         this.pickTexture.FileType = Cad.CyUtil.IO.CyFileType.Image;
         resources.ApplyResources(this.pickTexture, "pickTexture");
         this.pickTexture.Name = "pickTexture";
         // 
         // chkReflectionMap
         // 
         resources.ApplyResources(this.chkReflectionMap, "chkReflectionMap");
         this.chkReflectionMap.Name = "chkReflectionMap";
         // 
         // numTextureMix
         // 
         this.numTextureMix.BackColor = System.Drawing.Color.Transparent;
         this.numTextureMix.LabelWidth = 17;
         resources.ApplyResources(this.numTextureMix, "numTextureMix");
         this.numTextureMix.MaxValue = 1;
         this.numTextureMix.Name = "numTextureMix";
         this.numTextureMix.ValueType = Cad.CyGUI.Controls.NumericValueType.FloatingNumber;
         // 
         // lblTextureMix
         // 
         resources.ApplyResources(this.lblTextureMix, "lblTextureMix");
         this.lblTextureMix.Name = "lblTextureMix";
         // 
         // numDiffuse
         // 
         this.numDiffuse.BackColor = System.Drawing.Color.Transparent;
         this.numDiffuse.LabelWidth = 17;
         resources.ApplyResources(this.numDiffuse, "numDiffuse");
         this.numDiffuse.MaxValue = 1;
         this.numDiffuse.Name = "numDiffuse";
         this.numDiffuse.Value = 0.6;
         this.numDiffuse.ValueType = Cad.CyGUI.Controls.NumericValueType.FloatingNumber;
         // 
         // lblDiffuse
         // 
         resources.ApplyResources(this.lblDiffuse, "lblDiffuse");
         this.lblDiffuse.Name = "lblDiffuse";
         // 
         // lblBaseColor
         // 
         resources.ApplyResources(this.lblBaseColor, "lblBaseColor");
         this.lblBaseColor.Name = "lblBaseColor";
         // 
         // lblName
         // 
         resources.ApplyResources(this.lblName, "lblName");
         this.lblName.Name = "lblName";
         // 
         // edtName
         // 
         resources.ApplyResources(this.edtName, "edtName");
         this.edtName.Name = "edtName";
         // 
         // chkTwoSided
         // 
         resources.ApplyResources(this.chkTwoSided, "chkTwoSided");
         this.chkTwoSided.Name = "chkTwoSided";
         // 
         // lblTexture
         // 
         resources.ApplyResources(this.lblTexture, "lblTexture");
         this.lblTexture.Name = "lblTexture";
         // 
         // grpSpecular
         // 
         this.grpSpecular.Controls.Add(this.chkReflective);
         this.grpSpecular.Controls.Add(this.lblShininess);
         this.grpSpecular.Controls.Add(this.numShininess);
         this.grpSpecular.Controls.Add(this.lblSpecularIntensity);
         this.grpSpecular.Controls.Add(this.numSpecularIntensity);
         this.grpSpecular.Controls.Add(this.lblSpecularColor);
         this.grpSpecular.Controls.Add(this.colSpecularColor);
         resources.ApplyResources(this.grpSpecular, "grpSpecular");
         this.grpSpecular.Name = "grpSpecular";
         this.grpSpecular.TabStop = false;
         // 
         // chkReflective
         // 
         resources.ApplyResources(this.chkReflective, "chkReflective");
         this.chkReflective.Name = "chkReflective";
         // 
         // lblShininess
         // 
         resources.ApplyResources(this.lblShininess, "lblShininess");
         this.lblShininess.Name = "lblShininess";
         // 
         // numShininess
         // 
         this.numShininess.BackColor = System.Drawing.Color.Transparent;
         this.numShininess.LabelWidth = 17;
         resources.ApplyResources(this.numShininess, "numShininess");
         this.numShininess.MaxValue = 1;
         this.numShininess.Name = "numShininess";
         this.numShininess.ValueType = Cad.CyGUI.Controls.NumericValueType.FloatingNumber;
         // 
         // lblSpecularIntensity
         // 
         resources.ApplyResources(this.lblSpecularIntensity, "lblSpecularIntensity");
         this.lblSpecularIntensity.Name = "lblSpecularIntensity";
         // 
         // numSpecularIntensity
         // 
         this.numSpecularIntensity.BackColor = System.Drawing.Color.Transparent;
         this.numSpecularIntensity.LabelWidth = 17;
         resources.ApplyResources(this.numSpecularIntensity, "numSpecularIntensity");
         this.numSpecularIntensity.MaxValue = 2;
         this.numSpecularIntensity.Name = "numSpecularIntensity";
         this.numSpecularIntensity.ValueType = Cad.CyGUI.Controls.NumericValueType.FloatingNumber;
         // 
         // lblSpecularColor
         // 
         resources.ApplyResources(this.lblSpecularColor, "lblSpecularColor");
         this.lblSpecularColor.Name = "lblSpecularColor";
         // 
         // colSpecularColor
         // 
         this.colSpecularColor.Color = System.Drawing.Color.White;
         resources.ApplyResources(this.colSpecularColor, "colSpecularColor");
         this.colSpecularColor.Name = "colSpecularColor";
         // 
         // grpTransparency
         // 
         this.grpTransparency.Controls.Add(this.lblRefractionDefaults);
         this.grpTransparency.Controls.Add(this.comboRefraction);
         this.grpTransparency.Controls.Add(this.numRefraction);
         this.grpTransparency.Controls.Add(this.numTransparency);
         this.grpTransparency.Controls.Add(this.lblRefraction);
         this.grpTransparency.Controls.Add(this.lblTransparency);
         resources.ApplyResources(this.grpTransparency, "grpTransparency");
         this.grpTransparency.Name = "grpTransparency";
         this.grpTransparency.TabStop = false;
         // 
         // lblRefractionDefaults
         // 
         resources.ApplyResources(this.lblRefractionDefaults, "lblRefractionDefaults");
         this.lblRefractionDefaults.Name = "lblRefractionDefaults";
         // 
         // comboRefraction
         // 
         this.comboRefraction.FormattingEnabled = true;
         resources.ApplyResources(this.comboRefraction, "comboRefraction");
         this.comboRefraction.Name = "comboRefraction";
         this.comboRefraction.SelectedIndexChanged += new System.EventHandler(this.comboRefraction_SelectedIndexChanged);
         // 
         // numRefraction
         // 
         this.numRefraction.BackColor = System.Drawing.Color.Transparent;
         this.numRefraction.DecimalPlaces = 8;
         this.numRefraction.LabelWidth = 0;
         resources.ApplyResources(this.numRefraction, "numRefraction");
         this.numRefraction.MaxValue = 5;
         this.numRefraction.MinValue = 1;
         this.numRefraction.Name = "numRefraction";
         // 
         // numTransparency
         // 
         this.numTransparency.BackColor = System.Drawing.Color.Transparent;
         this.numTransparency.LabelWidth = 17;
         resources.ApplyResources(this.numTransparency, "numTransparency");
         this.numTransparency.MaxValue = 1;
         this.numTransparency.Name = "numTransparency";
         this.numTransparency.ValueType = Cad.CyGUI.Controls.NumericValueType.FloatingNumber;
         // 
         // lblRefraction
         // 
         resources.ApplyResources(this.lblRefraction, "lblRefraction");
         this.lblRefraction.Name = "lblRefraction";
         // 
         // lblTransparency
         // 
         resources.ApplyResources(this.lblTransparency, "lblTransparency");
         this.lblTransparency.Name = "lblTransparency";
         // 
         // grpEmissive
         // 
         this.grpEmissive.Controls.Add(this.colEmissiveColor);
         this.grpEmissive.Controls.Add(this.lblEmissiveIntensity);
         this.grpEmissive.Controls.Add(this.numEmissiveIntensity);
         this.grpEmissive.Controls.Add(this.lblEmissiveColor);
         resources.ApplyResources(this.grpEmissive, "grpEmissive");
         this.grpEmissive.Name = "grpEmissive";
         this.grpEmissive.TabStop = false;
         // 
         // colEmissiveColor
         // 
         this.colEmissiveColor.Color = System.Drawing.Color.White;
         resources.ApplyResources(this.colEmissiveColor, "colEmissiveColor");
         this.colEmissiveColor.Name = "colEmissiveColor";
         // 
         // lblEmissiveIntensity
         // 
         resources.ApplyResources(this.lblEmissiveIntensity, "lblEmissiveIntensity");
         this.lblEmissiveIntensity.Name = "lblEmissiveIntensity";
         // 
         // numEmissiveIntensity
         // 
         this.numEmissiveIntensity.BackColor = System.Drawing.Color.Transparent;
         this.numEmissiveIntensity.LabelWidth = 17;
         resources.ApplyResources(this.numEmissiveIntensity, "numEmissiveIntensity");
         this.numEmissiveIntensity.MaxValue = 1;
         this.numEmissiveIntensity.Name = "numEmissiveIntensity";
         this.numEmissiveIntensity.ValueType = Cad.CyGUI.Controls.NumericValueType.FloatingNumber;
         // 
         // lblEmissiveColor
         // 
         resources.ApplyResources(this.lblEmissiveColor, "lblEmissiveColor");
         this.lblEmissiveColor.Name = "lblEmissiveColor";
         // 
         // grpNormalMap
         // 
         this.grpNormalMap.Controls.Add(this.pickNormalMap);
         this.grpNormalMap.Controls.Add(this.lblNormalMapGain);
         this.grpNormalMap.Controls.Add(this.numNormalMapGain);
         this.grpNormalMap.Controls.Add(this.lblNormalMap);
         resources.ApplyResources(this.grpNormalMap, "grpNormalMap");
         this.grpNormalMap.Name = "grpNormalMap";
         this.grpNormalMap.TabStop = false;
         // 
         // pickNormalMap
         // 
         this.pickNormalMap.FileType = Cad.CyUtil.IO.CyFileType.Image;
         resources.ApplyResources(this.pickNormalMap, "pickNormalMap");
         this.pickNormalMap.Name = "pickNormalMap";
         // 
         // lblNormalMapGain
         // 
         resources.ApplyResources(this.lblNormalMapGain, "lblNormalMapGain");
         this.lblNormalMapGain.Name = "lblNormalMapGain";
         // 
         // numNormalMapGain
         // 
         this.numNormalMapGain.BackColor = System.Drawing.Color.Transparent;
         this.numNormalMapGain.LabelWidth = 17;
         resources.ApplyResources(this.numNormalMapGain, "numNormalMapGain");
         this.numNormalMapGain.MaxValue = 1;
         this.numNormalMapGain.MinValue = -1;
         this.numNormalMapGain.Name = "numNormalMapGain";
         this.numNormalMapGain.ValueType = Cad.CyGUI.Controls.NumericValueType.FloatingNumber;
         // 
         // lblNormalMap
         // 
         resources.ApplyResources(this.lblNormalMap, "lblNormalMap");
         this.lblNormalMap.Name = "lblNormalMap";
         // 
         // grpPreview
         // 
         this.grpPreview.Controls.Add(this.chkTexCoords);
         this.grpPreview.Controls.Add(this.lblObjectType);
         this.grpPreview.Controls.Add(this.comboObjectType);
         resources.ApplyResources(this.grpPreview, "grpPreview");
         this.grpPreview.Name = "grpPreview";
         this.grpPreview.TabStop = false;
         // 
         // chkTexCoords
         // 
         resources.ApplyResources(this.chkTexCoords, "chkTexCoords");
         this.chkTexCoords.Name = "chkTexCoords";
         // 
         // lblObjectType
         // 
         resources.ApplyResources(this.lblObjectType, "lblObjectType");
         this.lblObjectType.Name = "lblObjectType";
         // 
         // comboObjectType
         // 
         this.comboObjectType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.comboObjectType.FormattingEnabled = true;
         this.comboObjectType.Items.AddRange(new object[] {
            resources.GetString("comboObjectType.Items"),
            resources.GetString("comboObjectType.Items1"),
            resources.GetString("comboObjectType.Items2"),
            resources.GetString("comboObjectType.Items3")});
         resources.ApplyResources(this.comboObjectType, "comboObjectType");
         this.comboObjectType.Name = "comboObjectType";
         // 
         // BaseMaterialDataPage
         // 
         this.Controls.Add(this.grpPreview);
         this.Controls.Add(this.grpNormalMap);
         this.Controls.Add(this.grpSpecular);
         this.Controls.Add(this.grpTransparency);
         this.Controls.Add(this.grpEmissive);
         this.Controls.Add(this.grpCommon);
         this.Name = "BaseMaterialDataPage";
         resources.ApplyResources(this, "$this");
         this.grpCommon.ResumeLayout(false);
         this.grpCommon.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this.numTextureMix)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.numDiffuse)).EndInit();
         this.grpSpecular.ResumeLayout(false);
         this.grpSpecular.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this.numShininess)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.numSpecularIntensity)).EndInit();
         this.grpTransparency.ResumeLayout(false);
         this.grpTransparency.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this.numRefraction)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.numTransparency)).EndInit();
         this.grpEmissive.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.numEmissiveIntensity)).EndInit();
         this.grpNormalMap.ResumeLayout(false);
         this.grpNormalMap.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this.numNormalMapGain)).EndInit();
         this.grpPreview.ResumeLayout(false);
         this.grpPreview.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
         this.ResumeLayout(false);

		}
		#endregion

      #region Non GUI Methods
      private const string iorsStr = "Iors";
      /// <summary>
      /// Each entry's position matches the position of a comboRefraction item, and the selection
      /// handler reads the index value from that position.
      /// </summary>
      readonly List<double> IndicesOfRefraction = new List<double>();
      #endregion
   }
}
