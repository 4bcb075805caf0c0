/*
 * Edits the display settings of a measurement, held as a MeasureProperties object in Data.
 * OnInitDialogPage gives the three line-style values to preview controls. UpdateDialogData copies
 * the lengths and the guide-offset checkbox between that object and the editors, in the direction
 * its flag picks. Edits made in a preview are reported through OnNonVisualParamChanged, and the
 * updatingDialogData flag blocks nested copies.
 */
using Cad.CyGUI.Base;
using Cad.CyGUI.Controls;
using Cad.CyGUI.Drawing;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cad.CyCore.Measurement
{
    public class MeasureDetailsPage : CyUserDialogPage
    {
        public MeasureDetailsPage()
        {
            InitializeComponent();
        }

        private Label lblExtension;
        private Label lblGuideOffset;
        private GroupBox grpLineRepresentation;
        private GroupBox grpGuideLine;
        private Label lblGuideLineProps;
        private LinePropertiesPreview prvGuideLineProps;
        private Label lblGuideLength;
        private GroupBox grpLineProps;
        private LinePropertiesPreview prvLineProps;
        private Label lblLineProps;
        private NumericEditor edtGuideLength;
        private GroupBox grpMarginLine;
        private Label lblMarginLength;
        private LinePropertiesPreview prvMarginLineProps;
        private Label lblMarginLineProps;
        private NumericEditor edtExtension;
        private NumericEditor edtGuideOffset;
        private CheckBox chkUseGuideOffset;
        private NumericEditor edtMarginLength;
        /// <summary>
        /// When Data is not a MeasureProperties this returns before calling the base, so base
        /// initialization is skipped in that case too.
        /// </summary>
        protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
        {
            MeasureProperties prop = Data as MeasureProperties;
            if (prop == null)
                return;
            prvLineProps.LineProperties = prop.LineProps;
            prvGuideLineProps.LineProperties = prop.GuideLineProps;
            prvMarginLineProps.LineProperties = prop.MarginLineProps;
            base.OnInitDialogPage (sender, e);
        }

        /// <summary>
        /// With false the editors are loaded from the properties and the result is Info; with true
        /// the editors are written back and the result is Success. A nested call returns None, and
        /// missing data returns Error.
        /// </summary>
        protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
        {
            if (updatingDialogData)
                return UpdateDialogDataResult.None;
            MeasureProperties prop = Data as MeasureProperties;
            if (prop == null)
                return UpdateDialogDataResult.Error;
            // Set before any control is touched, so a call made while values are being assigned
            // returns None; the finally block clears it even if an assignment throws.
            updatingDialogData = true;
            try
            {
                UpdateDialogDataResult result;
                if (!updateDialogData)
                {
                    edtExtension.Value = prop.ExtensionLength;
                    edtGuideLength.Value = prop.GuideLength;
                    chkUseGuideOffset.Checked = prop.UseGuideOffset;
                    edtGuideOffset.Value = prop.GuideOffset;
                    edtMarginLength.Value = prop.MarginLength;
                    result = UpdateDialogDataResult.Info;
                }
                else
                {
                    prop.ExtensionLength = edtExtension.Value;
                    prop.GuideLength = edtGuideLength.Value;
                    prop.UseGuideOffset = chkUseGuideOffset.Checked;
                    prop.GuideOffset = edtGuideOffset.Value;
                    prop.MarginLength = edtMarginLength.Value;
                    result = UpdateDialogDataResult.Success;
                }

                // Runs after both load and save, so the offset label and editor are enabled
                // exactly when the checkbox is checked.
                lblGuideOffset.Enabled = chkUseGuideOffset.Checked;
                edtGuideOffset.Enabled = chkUseGuideOffset.Checked;
                return result;
            }
            finally
            {
                updatingDialogData = false;
            }
        }

        /// <summary>
        /// Line styles are not among the values UpdateDialogData copies, so each preview reports
        /// its edits through this shared notification instead.
        /// </summary>
        private void prvLineProps_PropertiesChanged(object sender, PropertiesPreviewEventArgs e)
        {
            OnNonVisualParamChanged(sender, e);
        }

        private void prvGuideLineProps_PropertiesChanged(object sender, PropertiesPreviewEventArgs e)
        {
            OnNonVisualParamChanged(sender, e);
        }

        private void prvMarginLineProps_PropertiesChanged(object sender, PropertiesPreviewEventArgs e)
        {
            OnNonVisualParamChanged(sender, e);
        }

        /// <summary>
        /// Texts, sizes and positions come from the page's resources; each of the three previews is
        /// wired here to its own PropertiesChanged handler.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasureDetailsPage));
            this.grpLineRepresentation = new System.Windows.Forms.GroupBox();
            this.grpGuideLine = new System.Windows.Forms.GroupBox();
            this.prvGuideLineProps = new Cad.CyGUI.Drawing.LinePropertiesPreview();
            this.edtGuideLength = new Cad.CyGUI.Controls.NumericEditor();
            this.lblGuideLineProps = new System.Windows.Forms.Label();
            this.lblGuideLength = new System.Windows.Forms.Label();
            this.grpLineProps = new System.Windows.Forms.GroupBox();
            this.prvLineProps = new Cad.CyGUI.Drawing.LinePropertiesPreview();
            this.lblLineProps = new System.Windows.Forms.Label();
            this.edtExtension = new Cad.CyGUI.Controls.NumericEditor();
            this.lblExtension = new System.Windows.Forms.Label();
            this.grpMarginLine = new System.Windows.Forms.GroupBox();
            this.edtMarginLength = new Cad.CyGUI.Controls.NumericEditor();
            this.prvMarginLineProps = new Cad.CyGUI.Drawing.LinePropertiesPreview();
            this.lblMarginLineProps = new System.Windows.Forms.Label();
            this.lblMarginLength = new System.Windows.Forms.Label();
            this.edtGuideOffset = new Cad.CyGUI.Controls.NumericEditor();
            this.lblGuideOffset = new System.Windows.Forms.Label();
            this.chkUseGuideOffset = new System.Windows.Forms.CheckBox();
            this.grpLineRepresentation.SuspendLayout();
            this.grpGuideLine.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edtGuideLength)).BeginInit();
            this.grpLineProps.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edtExtension)).BeginInit();
            this.grpMarginLine.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edtMarginLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edtGuideOffset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // grpLineRepresentation
            // 
            this.grpLineRepresentation.Controls.Add(this.grpGuideLine);
            this.grpLineRepresentation.Controls.Add(this.grpLineProps);
            this.grpLineRepresentation.Controls.Add(this.grpMarginLine);
            resources.ApplyResources(this.grpLineRepresentation, "grpLineRepresentation");
            this.grpLineRepresentation.Name = "grpLineRepresentation";
            this.grpLineRepresentation.TabStop = false;
            // 
            // grpGuideLine
            // 
            this.grpGuideLine.Controls.Add(this.chkUseGuideOffset);
            this.grpGuideLine.Controls.Add(this.lblGuideOffset);
            this.grpGuideLine.Controls.Add(this.edtGuideOffset);
            this.grpGuideLine.Controls.Add(this.prvGuideLineProps);
            this.grpGuideLine.Controls.Add(this.edtGuideLength);
            this.grpGuideLine.Controls.Add(this.lblGuideLineProps);
            this.grpGuideLine.Controls.Add(this.lblGuideLength);
            resources.ApplyResources(this.grpGuideLine, "grpGuideLine");
            this.grpGuideLine.Name = "grpGuideLine";
            this.grpGuideLine.TabStop = false;
            // 
            // prvGuideLineProps
            // 
            this.prvGuideLineProps.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.prvGuideLineProps, "prvGuideLineProps");
            this.prvGuideLineProps.Name = "prvGuideLineProps";
            this.prvGuideLineProps.TabStop = false;
            this.prvGuideLineProps.PropertiesChanged += new Cad.CyGUI.Drawing.PropertiesChangedEventHandler(this.prvGuideLineProps_PropertiesChanged);
            // 
            // edtGuideLength
            // 
            this.edtGuideLength.BackColor = System.Drawing.Color.Transparent;
            this.edtGuideLength.LabelWidth = 24;
            resources.ApplyResources(this.edtGuideLength, "edtGuideLength");
            this.edtGuideLength.Name = "edtGuideLength";
            this.edtGuideLength.ValueType = Cad.CyGUI.Controls.NumericValueType.Real;
            // 
            // lblGuideLineProps
            // 
            resources.ApplyResources(this.lblGuideLineProps, "lblGuideLineProps");
            this.lblGuideLineProps.Name = "lblGuideLineProps";
            // 
            // lblGuideLength
            // 
            resources.ApplyResources(this.lblGuideLength, "lblGuideLength");
            this.lblGuideLength.Name = "lblGuideLength";
            // 
            // grpLineProps
            // 
            this.grpLineProps.Controls.Add(this.prvLineProps);
            this.grpLineProps.Controls.Add(this.lblLineProps);
            this.grpLineProps.Controls.Add(this.edtExtension);
            this.grpLineProps.Controls.Add(this.lblExtension);
            resources.ApplyResources(this.grpLineProps, "grpLineProps");
            this.grpLineProps.Name = "grpLineProps";
            this.grpLineProps.TabStop = false;
            // 
            // prvLineProps
            // 
            this.prvLineProps.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.prvLineProps, "prvLineProps");
            this.prvLineProps.Name = "prvLineProps";
            this.prvLineProps.TabStop = false;
            this.prvLineProps.PropertiesChanged += new Cad.CyGUI.Drawing.PropertiesChangedEventHandler(this.prvLineProps_PropertiesChanged);
            // 
            // lblLineProps
            // 
            resources.ApplyResources(this.lblLineProps, "lblLineProps");
            this.lblLineProps.Name = "lblLineProps";
            // 
            // edtExtension
            // 
            this.edtExtension.BackColor = System.Drawing.Color.Transparent;
            this.edtExtension.LabelWidth = 24;
            resources.ApplyResources(this.edtExtension, "edtExtension");
            this.edtExtension.Name = "edtExtension";
            this.edtExtension.ValueType = Cad.CyGUI.Controls.NumericValueType.Real;
            // 
            // lblExtension
            // 
            resources.ApplyResources(this.lblExtension, "lblExtension");
            this.lblExtension.Name = "lblExtension";
            // 
            // grpMarginLine
            // 
            this.grpMarginLine.Controls.Add(this.edtMarginLength);
            this.grpMarginLine.Controls.Add(this.prvMarginLineProps);
            this.grpMarginLine.Controls.Add(this.lblMarginLineProps);
            this.grpMarginLine.Controls.Add(this.lblMarginLength);
            resources.ApplyResources(this.grpMarginLine, "grpMarginLine");
            this.grpMarginLine.Name = "grpMarginLine";
            this.grpMarginLine.TabStop = false;
            // 
            // edtMarginLength
            // 
            this.edtMarginLength.BackColor = System.Drawing.Color.Transparent;
            this.edtMarginLength.LabelWidth = 24;
            resources.ApplyResources(this.edtMarginLength, "edtMarginLength");
            this.edtMarginLength.Name = "edtMarginLength";
            this.edtMarginLength.ValueType = Cad.CyGUI.Controls.NumericValueType.Real;
            // 
            // prvMarginLineProps
            // 
            this.prvMarginLineProps.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.prvMarginLineProps, "prvMarginLineProps");
            this.prvMarginLineProps.Name = "prvMarginLineProps";
            this.prvMarginLineProps.TabStop = false;
            this.prvMarginLineProps.PropertiesChanged += new Cad.CyGUI.Drawing.PropertiesChangedEventHandler(this.prvMarginLineProps_PropertiesChanged);
            // 
            // lblMarginLineProps
            // 
            resources.ApplyResources(this.lblMarginLineProps, "lblMarginLineProps");
            this.lblMarginLineProps.Name = "lblMarginLineProps";
            // 
            // lblMarginLength
            // 
            resources.ApplyResources(this.lblMarginLength, "lblMarginLength");
            this.lblMarginLength.Name = "lblMarginLength";
            // 
            // edtGuideOffset
            // 
            this.edtGuideOffset.BackColor = System.Drawing.Color.Transparent;
            this.edtGuideOffset.LabelWidth = 24;
            resources.ApplyResources(this.edtGuideOffset, "edtGuideOffset");
            this.edtGuideOffset.Name = "edtGuideOffset";
            this.edtGuideOffset.ValueType = Cad.CyGUI.Controls.NumericValueType.Real;
            // 
            // lblGuideOffset
            // 
            resources.ApplyResources(this.lblGuideOffset, "lblGuideOffset");
            this.lblGuideOffset.Name = "lblGuideOffset";
            // 
            // chkUseGuideOffset
            // 
            resources.ApplyResources(this.chkUseGuideOffset, "chkUseGuideOffset");
            this.chkUseGuideOffset.Name = "chkUseGuideOffset";
            this.chkUseGuideOffset.UseVisualStyleBackColor = true;
            // 
            // MeasureDetailsPage
            // 
            this.Controls.Add(this.grpLineRepresentation);
            this.Name = "MeasureDetailsPage";
            resources.ApplyResources(this, "$this");
            this.grpLineRepresentation.ResumeLayout(false);
            this.grpGuideLine.ResumeLayout(false);
            this.grpGuideLine.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edtGuideLength)).EndInit();
            this.grpLineProps.ResumeLayout(false);
            this.grpLineProps.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edtExtension)).EndInit();
            this.grpMarginLine.ResumeLayout(false);
            this.grpMarginLine.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edtMarginLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edtGuideOffset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
