/*
 * Edits the property data of a 2D view held in Data: the view name, the drawing scale and the 3D
 * representation, plus extra options for section views. UpdateDialogData copies values in either
 * direction between the controls and a View2DProperties object. The updatingDialogData flag guards
 * that exchange against nested calls. The scale comes either from one of nine fixed ratios picked
 * in cboScale or from a free value typed into numScale. OnInitDialogPage shows the section
 * controls only for section views, and looks up the matching section in the document to display
 * its two label texts.
 */
namespace Cad.CyCore.Views {
    #region Includes.

    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using Cad.CyCore.Graphics2D;
    using Cad.CyCore.Sections;
    using Cad.CyGUI.Base;
    using Cad.CyGUI.Controls;
    using Cad.CyGUI.Drawing;
    using Cad.CyMath;
    using Cad.CyUtil;
    using Infragistics.Win;
    using Infragistics.Win.Misc;
    using Infragistics.Win.UltraWinEditors;

    #endregion Includes.

    /// <summary>
	/// Dialog page for the properties of a 2D-view.
	/// </summary>
	public class View2DPropertiesPage : CyUserDialogPage {
		public View2DPropertiesPage()
		{
			InitializeComponent();
		}


		#region Protected methods.

		/// <summary>
		/// Frees unmanaged resources.
		/// </summary>
		protected override void Dispose(bool disposing){
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Controls are draw.
		/// </summary>
		/// <param name="sender">The dialog.</param>
		/// <param name="e">Event arguments.</param>
		protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e) {
			View2DProperties data = Data as View2DProperties;

			if (data != null && data.SectionView) {

				// Section.
				grpSectionOptions.Visible = true;
				chkSectionHiddenLine.Visible = true;
				grpSectionRepr.Visible = true;
				lblFillProps.Visible = true;
				prvFillProps.Visible = true;
				lblLineProps.Visible = true;
				prvLineProps.Visible = true;
				// The previews show the clip line and fill settings that chkApplyClipFillProps and
				// the data refer to.
				prvLineProps.LineProperties = data.ClipLineProps;
				prvFillProps.FillProperties = data.ClipFillProps;

				chkApplyClipFillProps.Visible = true;
				grpSection.Visible = true;

				// The foil name and section description are filled only when the owner is a
				// BView2D. If the view or its active foil is missing, the null-conditional chain
				// gives the foil label null text.
				BView2D view2D = data.Parent as BView2D;
				if (view2D != null) {
					lblSectionFoilName.Text = view2D.View?.ViewMap.ActiveFoil?.NameExtended;
					ViewManSection vms = view2D.View?.ViewMap.ViewMan as ViewManSection;
					if (vms != null) {
						string nameFormat = "{0}-{1}";
						BFoil foil = view2D.View.ViewMap.ActiveFoil;
						
						if (foil != null) {
							foreach (BSection section in foil.Document.FindBaseObjectsByType<BSection>(false, foil, true)) {
								// A section matches when it has the same non-zero number of
								// section boxes, a near-equal total section line, and a near-equal
								// view direction for its first box. The Count > 0 test keeps the
								// [0] index in range.
								if (vms.SectionData.SectionBoxes.Count > 0 &&
									vms.SectionData.SectionBoxes.Count == section.SectionData.SectionBoxes.Count &&
									vms.SectionData.TotalSectionLine.NearEqual(section.SectionData.TotalSectionLine) &&
									vms.SectionData.SectionBoxes[0].ViewDirection.NearEqual(section.SectionData.SectionBoxes[0].ViewDirection)) {					
									// Section texts are collected across the whole document and
									// then filtered by parent. Child index 0 supplies the first
									// part of the description and child index 1 the second.
									List<BSectionText> secTexts = foil.Document.FindBaseObjectsByType<BSectionText>(false, foil, true);
									
									string text1 = null;
									string text2 = null;
									
									foreach (BSectionText secText in secTexts) {
										if (secText.Parent == section) {
											if (secText.ChildTextIndex == 0) {
												text1 = secText.TextProps.Text;
											} else if (secText.ChildTextIndex == 1) {
												text2 = secText.TextProps.Text;
											}
										}
									}
									// Only a section with both texts ends the search; for example,
									// texts "A" and "B" give "A-B". If no section qualifies,
									// lblSectionDesc keeps the text it had before.
									if (text1 != null && text2 != null) {
										lblSectionDesc.Text = string.Format(nameFormat, text1, text2);
										break;
									}
								}
							}
						}
					}
				}
			}

			base.OnInitDialogPage(sender, e);
		}

		/// <summary>
		/// Updates the dialog.
		/// If updateDialogData is TRUE, data updates the dialog with the data.
		/// For FALSE, data is updated with the values of the dialog.
		/// The return value is the result of the data exchange between
		/// the dialog and the edited data.
		/// </summary>
		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData) {
			// A call made while an exchange is already running returns NotPossible, so controls
			// and data are never half-written by nested calls.
			if (updatingDialogData) {
				return UpdateDialogDataResult.NotPossible;
			}

			View2DProperties props = Data as View2DProperties;

			if (props == null) {

				// Update failed.
				return UpdateDialogDataResult.Failed;
			}

			updatingDialogData = true;

			UpdateDialogDataResult result;
			
			if (updateDialogData) {
				props.ObjectName = edtName.Text;

				#region Scale.
				// With no selection in the combo, the first ratio, 1:1, is used.
				int index = cboScale.SelectedIndex;
				if (index < 0) {
					index = 0;
				}

				// When chkScaleEdit is ticked, the free value takes precedence over the list
				// entry.
				if (chkScaleEdit.Checked) {
					props.Scale = numScale.Value;
				} else {
					props.Scale = arrScaleValues[index];
				}
				#endregion Scale.
				
				#region Mesh.
				props.Exact3DObjects = chkExactRepr.Checked;
				props.Contour3DObjects = rbtnContour.Checked;
				#endregion Mesh.

				if (props.SectionView) {
					props.SectionHiddenLine = chkSectionHiddenLine.Checked;
					props.EnhancedHiddenLine = chkEnhancedHiddenLine.Checked;
					props.ApplyClipFillPropsGenerally = chkApplyClipFillProps.Checked;
				}

				result = UpdateDialogDataResult.DataNowValid;
			} else {
				edtName.Text = props.ObjectName;
				
				// For a scale not in the list, such as 75, SearchScale returns -1. The combo is
				// then left without a selection and free entry is ticked, so numScale carries the
				// value.
				cboScale.SelectedIndex = SearchScale(props.Scale);
				if (cboScale.SelectedIndex < 0) {
					chkScaleEdit.Checked = true;
				}

				chkExactRepr.Checked = props.Exact3DObjects;
				rbtnContour.Checked = props.Contour3DObjects;
				rbtnMesh.Checked = !props.Contour3DObjects;

				if (props.SectionView) {
					chkSectionHiddenLine.Checked = props.SectionHiddenLine;
					chkEnhancedHiddenLine.Checked = props.EnhancedHiddenLine;
					chkApplyClipFillProps.Checked = props.ApplyClipFillPropsGenerally;
				}

				result = UpdateDialogDataResult.DialogControlsChanged;
			}

			// This runs in both directions, so after writing the data numScale shows the scale
			// actually stored; for example, it shows 25 when 1:25 was picked from the list.
			numScale.Value = props.Scale;

			// Only one of the two scale inputs is enabled at a time, and the contour/mesh choice
			// can only be changed while exact representation is ticked.
			cboScale.Enabled = !chkScaleEdit.Checked;
			numScale.Enabled = chkScaleEdit.Checked;

			rbtnContour.Enabled = chkExactRepr.Checked;
			rbtnMesh.Enabled = chkExactRepr.Checked;

			updatingDialogData = false;

			return result;
		}

		#endregion Protected methods.

		#region Private methods.

		/// <summary>
		/// Returns the index of the first ratio that is near-equal to s, or -1 if none is. The
		/// result is used directly as a cboScale index, and that combo holds nine items, the same
		/// count as arrScaleValues.
		/// </summary>
		int SearchScale(double s) {
			for (int i = 0; i < arrScaleValues.Length; i++) {
				if (CyMath.Util.NearEqual(arrScaleValues[i], s)) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Creates and lays out the controls of the page.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(View2DPropertiesPage));
			this.lblName = new Label();
			this.edtName = new UltraTextEditor();
			this.grpScale = new UltraGroupBox();
			this.chkScaleEdit = new UltraCheckEditor();
			this.cboScale = new System.Windows.Forms.ComboBox();
			this.lblScale = new Label();
			this.numScale = new NumericEditor();
			this.grpMeshRepr = new UltraGroupBox();
			this.chkExactRepr = new UltraCheckEditor();
			this.rbtnContour = new RadioButton();
			this.rbtnMesh = new RadioButton();
			this.grpSectionOptions = new UltraGroupBox();
			this.chkEnhancedHiddenLine = new UltraCheckEditor();
			this.grpSectionRepr = new UltraGroupBox();
			this.chkApplyClipFillProps = new UltraCheckEditor();
			this.lblFillProps = new Label();
			this.prvFillProps = new FillPropertiesPreview();
			this.lblLineProps = new Label();
			this.prvLineProps = new LinePropertiesPreview();
			this.chkSectionHiddenLine = new UltraCheckEditor();
			this.lblSectionFoil = new Label();
			this.lblSectionFoilName = new Label();
			this.lblSectionName = new Label();
			this.lblSectionDesc = new Label();
			this.grpSection = new UltraGroupBox();
			((ISupportInitialize)(this.edtName)).BeginInit();
			((ISupportInitialize)(this.grpScale)).BeginInit();
			this.grpScale.SuspendLayout();
			((ISupportInitialize)(this.chkScaleEdit)).BeginInit();
			((ISupportInitialize)(this.numScale)).BeginInit();
			((ISupportInitialize)(this.grpMeshRepr)).BeginInit();
			this.grpMeshRepr.SuspendLayout();
			((ISupportInitialize)(this.chkExactRepr)).BeginInit();
			((ISupportInitialize)(this.grpSectionOptions)).BeginInit();
			this.grpSectionOptions.SuspendLayout();
			((ISupportInitialize)(this.chkEnhancedHiddenLine)).BeginInit();
			((ISupportInitialize)(this.grpSectionRepr)).BeginInit();
			this.grpSectionRepr.SuspendLayout();
			((ISupportInitialize)(this.chkApplyClipFillProps)).BeginInit();
			((ISupportInitialize)(this.chkSectionHiddenLine)).BeginInit();
			((ISupportInitialize)(this.grpSection)).BeginInit();
			this.grpSection.SuspendLayout();
			((ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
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
			// grpScale
			// 
			resources.ApplyResources(this.grpScale, "grpScale");
			this.grpScale.Controls.Add(this.chkScaleEdit);
			this.grpScale.Controls.Add(this.cboScale);
			this.grpScale.Controls.Add(this.lblScale);
			this.grpScale.Controls.Add(this.numScale);
			this.grpScale.Name = "grpScale";
			// 
			// chkScaleEdit
			// 
			resources.ApplyResources(this.chkScaleEdit, "chkScaleEdit");
			this.chkScaleEdit.Name = "chkScaleEdit";
			// 
			// cboScale
			// 
			this.cboScale.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboScale.DropDownWidth = 112;
			resources.ApplyResources(this.cboScale, "cboScale");
			this.cboScale.Items.AddRange(new object[] {
				resources.GetString("cboScale.Items"),
				resources.GetString("cboScale.Items1"),
				resources.GetString("cboScale.Items2"),
				resources.GetString("cboScale.Items3"),
				resources.GetString("cboScale.Items4"),
				resources.GetString("cboScale.Items5"),
				resources.GetString("cboScale.Items6"),
				resources.GetString("cboScale.Items7"),
				resources.GetString("cboScale.Items8")});
			this.cboScale.Name = "cboScale";
			// 
			// lblScale
			// 
			resources.ApplyResources(this.lblScale, "lblScale");
			this.lblScale.Name = "lblScale";
			// 
			// numScale
			// 
			resources.ApplyResources(this.numScale, "numScale");
			this.numScale.BackColor = System.Drawing.Color.Transparent;
			this.numScale.MaxValue = 10000d;
			this.numScale.MinValue = 1d;
			this.numScale.Name = "numScale";
			// 
			// grpMeshRepr
			// 
			resources.ApplyResources(this.grpMeshRepr, "grpMeshRepr");
			this.grpMeshRepr.Controls.Add(this.chkExactRepr);
			this.grpMeshRepr.Controls.Add(this.rbtnContour);
			this.grpMeshRepr.Controls.Add(this.rbtnMesh);
			this.grpMeshRepr.Name = "grpMeshRepr";
			// 
			// chkExactRepr
			// 
			resources.ApplyResources(this.chkExactRepr, "chkExactRepr");
			this.chkExactRepr.Name = "chkExactRepr";
			// 
			// rbtnContour
			// 
			resources.ApplyResources(this.rbtnContour, "rbtnContour");
			this.rbtnContour.Name = "rbtnContour";
			// 
			// rbtnMesh
			// 
			resources.ApplyResources(this.rbtnMesh, "rbtnMesh");
			this.rbtnMesh.Name = "rbtnMesh";
			this.rbtnMesh.TabStop = true;
			// 
			// grpSectionOptions
			// 
			resources.ApplyResources(this.grpSectionOptions, "grpSectionOptions");
			this.grpSectionOptions.Controls.Add(this.chkEnhancedHiddenLine);
			this.grpSectionOptions.Controls.Add(this.grpSectionRepr);
			this.grpSectionOptions.Controls.Add(this.chkSectionHiddenLine);
			this.grpSectionOptions.Name = "grpSectionOptions";
			// 
			// chkEnhancedHiddenLine
			// 
			resources.ApplyResources(this.chkEnhancedHiddenLine, "chkEnhancedHiddenLine");
			this.chkEnhancedHiddenLine.Name = "chkEnhancedHiddenLine";
			// 
			// grpSectionRepr
			// 
			resources.ApplyResources(this.grpSectionRepr, "grpSectionRepr");
			this.grpSectionRepr.Controls.Add(this.chkApplyClipFillProps);
			this.grpSectionRepr.Controls.Add(this.lblFillProps);
			this.grpSectionRepr.Controls.Add(this.prvFillProps);
			this.grpSectionRepr.Controls.Add(this.lblLineProps);
			this.grpSectionRepr.Controls.Add(this.prvLineProps);
			this.grpSectionRepr.Name = "grpSectionRepr";
			// 
			// chkApplyClipFillProps
			// 
			resources.ApplyResources(this.chkApplyClipFillProps, "chkApplyClipFillProps");
			this.chkApplyClipFillProps.Name = "chkApplyClipFillProps";
			// 
			// lblFillProps
			// 
			resources.ApplyResources(this.lblFillProps, "lblFillProps");
			this.lblFillProps.Name = "lblFillProps";
			// 
			// prvFillProps
			// 
			this.prvFillProps.Cursor = System.Windows.Forms.Cursors.Hand;
			this.prvFillProps.FillProperties = null;
			resources.ApplyResources(this.prvFillProps, "prvFillProps");
			this.prvFillProps.Name = "prvFillProps";
			// 
			// lblLineProps
			// 
			resources.ApplyResources(this.lblLineProps, "lblLineProps");
			this.lblLineProps.Name = "lblLineProps";
			// 
			// prvLineProps
			// 
			this.prvLineProps.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.prvLineProps, "prvLineProps");
			this.prvLineProps.Name = "prvLineProps";
			// 
			// chkSectionHiddenLine
			// 
			resources.ApplyResources(this.chkSectionHiddenLine, "chkSectionHiddenLine");
			this.chkSectionHiddenLine.Name = "chkSectionHiddenLine";
			// 
			// lblSectionFoil
			// 
			resources.ApplyResources(this.lblSectionFoil, "lblSectionFoil");
			this.lblSectionFoil.Name = "lblSectionFoil";
			// 
			// lblSectionFoilName
			// 
			resources.ApplyResources(this.lblSectionFoilName, "lblSectionFoilName");
			this.lblSectionFoilName.Name = "lblSectionFoilName";
			// 
			// lblSectionName
			// 
			resources.ApplyResources(this.lblSectionName, "lblSectionName");
			this.lblSectionName.Name = "lblSectionName";
			// 
			// lblSectionDesc
			// 
			resources.ApplyResources(this.lblSectionDesc, "lblSectionDesc");
			this.lblSectionDesc.Name = "lblSectionDesc";
			// 
			// grpSection
			// 
			resources.ApplyResources(this.grpSection, "grpSection");
			this.grpSection.Controls.Add(this.lblSectionDesc);
			this.grpSection.Controls.Add(this.lblSectionFoil);
			this.grpSection.Controls.Add(this.lblSectionName);
			this.grpSection.Controls.Add(this.lblSectionFoilName);
			this.grpSection.Name = "grpSection";
			// 
			// View2DPropertiesPage
			// 
			this.Controls.Add(this.grpSection);
			this.Controls.Add(this.grpSectionOptions);
			this.Controls.Add(this.grpMeshRepr);
			this.Controls.Add(this.grpScale);
			this.Controls.Add(this.edtName);
			this.Controls.Add(this.lblName);
			this.Name = "View2DPropertiesPage";
			resources.ApplyResources(this, "$this");
			((ISupportInitialize)(this.edtName)).EndInit();
			((ISupportInitialize)(this.grpScale)).EndInit();
			this.grpScale.ResumeLayout(false);
			this.grpScale.PerformLayout();
			((ISupportInitialize)(this.chkScaleEdit)).EndInit();
			((ISupportInitialize)(this.numScale)).EndInit();
			((ISupportInitialize)(this.grpMeshRepr)).EndInit();
			this.grpMeshRepr.ResumeLayout(false);
			((ISupportInitialize)(this.chkExactRepr)).EndInit();
			((ISupportInitialize)(this.grpSectionOptions)).EndInit();
			this.grpSectionOptions.ResumeLayout(false);
			((ISupportInitialize)(this.chkEnhancedHiddenLine)).EndInit();
			((ISupportInitialize)(this.grpSectionRepr)).EndInit();
			this.grpSectionRepr.ResumeLayout(false);
			((ISupportInitialize)(this.chkApplyClipFillProps)).EndInit();
			((ISupportInitialize)(this.chkSectionHiddenLine)).EndInit();
			((ISupportInitialize)(this.grpSection)).EndInit();
			this.grpSection.ResumeLayout(false);
			this.grpSection.PerformLayout();
			((ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion Private methods.

		#region Private members.

		/// <summary>
		/// Ratio denominators indexed by the cboScale selection, so the order and count of this
		/// array must stay in step with the combo's items.
		/// </summary>
		readonly double[] arrScaleValues = new double[] {
												   1,			// 1:1
												   5,			// 1:5
												   10,			// 1:10
												   25,			// 1:25
												   50,			// 1:50
												   100,			// 1:100
												   125,			// 1:125
												   200,			// 1:200
												   250			// 1:250
											   };

		private  Label							lblName;
		private  UltraTextEditor				edtName;
		private  UltraGroupBox					grpScale;
		private  Label							lblScale;
		private  UltraCheckEditor				chkScaleEdit;
		private  System.Windows.Forms.ComboBox	cboScale;
		private  NumericEditor					numScale;
		private  UltraGroupBox grpMeshRepr;
		private  UltraCheckEditor chkExactRepr;
		private  RadioButton rbtnMesh;
		private  RadioButton rbtnContour;
		private  UltraGroupBox grpSectionOptions;
		private  UltraCheckEditor chkEnhancedHiddenLine;
		private  UltraGroupBox grpSectionRepr;
		private  Label lblFillProps;
		private  FillPropertiesPreview prvFillProps;
		private  Label lblLineProps;
		private  LinePropertiesPreview prvLineProps;
		private  UltraCheckEditor chkSectionHiddenLine;
		private  Label lblSectionFoil;
		private  Label lblSectionFoilName;
		private  Label lblSectionName;
		private  Label lblSectionDesc;
		private  UltraGroupBox grpSection;
		private UltraCheckEditor chkApplyClipFillProps;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private readonly System.ComponentModel.IContainer components;
		
		#endregion Private members.

    }

}
