/*
 * Dialog page for height-measurement settings. It binds two preview controls straight to the
 * section guide line and the height fill of MeasureProperties, and it shows the active document's
 * level above sea in numNN, or 0 with no document open. UpdateDialogData moves only the
 * level-above-sea checkbox between the page and the data, guarded by updatingDialogData so that it
 * is not entered again while it runs. Edits in the previews are passed on as non-visual parameter
 * changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Cad.CyGUI.Drawing;

namespace Cad.CyCore.Measurement {
	public class MeasureHeightPage : CyUserDialogPage {
		public MeasureHeightPage()
		{
			InitializeComponent();
		}

		private GroupBox grpMeasureHeight;
		private Label lblSectionGuideLine;
		private Label lblFilling;
		private SimpleFillPropertiesPreview prvFilling;
		private CheckBox chkNN;
		private NumericEditor numNN;
		private LinePropertiesPreview prvHeightGuideLineProps;

		protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e) {
			MeasureProperties measureProps = Data as MeasureProperties;

			if (measureProps == null) {
				return;
			}

			prvHeightGuideLineProps.LineProperties = measureProps.SectionGuideLineProps;
			prvFilling.FillProperties = measureProps.HeightFillProps;
			numNN.Value = Application.ActiveDocument == null ? 0.0 : Application.ActiveDocument.FoilShell.FoilProps.LevelAboveSea;

			base.OnInitDialogPage(sender, e);
		}

		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData) {
			// Returns early when it is called again while an update is running, so the checkbox
			// and the data do not trigger each other in a loop.
			if (updatingDialogData) {
				return UpdateDialogDataResult.Ok;
			}

			MeasureProperties measureProps = Data as MeasureProperties;

			if (measureProps == null) {
				return UpdateDialogDataResult.NotInitialized;
			}

			updatingDialogData = true;

			try {
				// False loads the checkbox from the data; true writes it back. numNN is not
				// written back here.
				if (!updateDialogData) {
					chkNN.Checked = measureProps.UseLevelAboveSea;

					return UpdateDialogDataResult.InitDlgObject;
				}

				measureProps.UseLevelAboveSea = chkNN.Checked;

				return UpdateDialogDataResult.UpdateDlgObject;
			}
			finally {
				// The guard is cleared even when an assignment throws, so later updates are not
				// blocked.
				updatingDialogData = false;
			}
		}

		private void prvHeightGuideLineProps_PropertiesChanged(object sender, PropertiesPreviewEventArgs e) {
			base.OnNonVisualParamChanged(sender, e);
		}

		private void prvFilling_PropertiesChanged(object sender, PropertiesPreviewEventArgs e) {
			base.OnNonVisualParamChanged(sender, e);
		}

		#region Windows Form Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasureHeightPage));
			this.grpMeasureHeight = new System.Windows.Forms.GroupBox();
			this.numNN = new Cad.CyGUI.Controls.NumericEditor();
			this.chkNN = new System.Windows.Forms.CheckBox();
			this.prvFilling = new Cad.CyGUI.Drawing.SimpleFillPropertiesPreview();
			this.prvHeightGuideLineProps = new Cad.CyGUI.Drawing.LinePropertiesPreview();
			this.lblFilling = new System.Windows.Forms.Label();
			this.lblSectionGuideLine = new System.Windows.Forms.Label();
			this.grpMeasureHeight.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numNN)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// grpMeasureHeight
			// 
			this.grpMeasureHeight.Controls.Add(this.numNN);
			this.grpMeasureHeight.Controls.Add(this.chkNN);
			this.grpMeasureHeight.Controls.Add(this.prvFilling);
			this.grpMeasureHeight.Controls.Add(this.prvHeightGuideLineProps);
			this.grpMeasureHeight.Controls.Add(this.lblFilling);
			this.grpMeasureHeight.Controls.Add(this.lblSectionGuideLine);
			resources.ApplyResources(this.grpMeasureHeight, "grpMeasureHeight");
			this.grpMeasureHeight.Name = "grpMeasureHeight";
			this.grpMeasureHeight.TabStop = false;
			// 
			// numNN
			// 
			this.numNN.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numNN, "numNN");
			this.numNN.MaxValue = 10000;
			this.numNN.MinValue = -100;
			this.numNN.Name = "numNN";
			this.numNN.ValueType = Cad.CyGUI.Controls.NumericValueType.Integer;
			// 
			// chkNN
			// 
			resources.ApplyResources(this.chkNN, "chkNN");
			this.chkNN.Name = "chkNN";
			this.chkNN.UseVisualStyleBackColor = true;
			// 
			// prvFilling
			// 
			this.prvFilling.Cursor = System.Windows.Forms.Cursors.Hand;
			this.prvFilling.FillProperties = null;
			resources.ApplyResources(this.prvFilling, "prvFilling");
			this.prvFilling.Name = "prvFilling";
			this.prvFilling.TabStop = false;
			this.prvFilling.PropertiesChanged += new Cad.CyGUI.Drawing.PropertiesChangedEventHandler(this.prvFilling_PropertiesChanged);
			// 
			// prvHeightGuideLineProps
			// 
			this.prvHeightGuideLineProps.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.prvHeightGuideLineProps, "prvHeightGuideLineProps");
			this.prvHeightGuideLineProps.Name = "prvHeightGuideLineProps";
			this.prvHeightGuideLineProps.TabStop = false;
			this.prvHeightGuideLineProps.PropertiesChanged += new Cad.CyGUI.Drawing.PropertiesChangedEventHandler(this.prvHeightGuideLineProps_PropertiesChanged);
			// 
			// lblFilling
			// 
			resources.ApplyResources(this.lblFilling, "lblFilling");
			this.lblFilling.Name = "lblFilling";
			// 
			// lblSectionGuideLine
			// 
			resources.ApplyResources(this.lblSectionGuideLine, "lblSectionGuideLine");
			this.lblSectionGuideLine.Name = "lblSectionGuideLine";
			// 
			// MeasureHeightPage
			// 
			this.Controls.Add(this.grpMeasureHeight);
			this.Name = "MeasureHeightPage";
			resources.ApplyResources(this, "$this");
			this.grpMeasureHeight.ResumeLayout(false);
			this.grpMeasureHeight.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numNN)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion		
	}
}
