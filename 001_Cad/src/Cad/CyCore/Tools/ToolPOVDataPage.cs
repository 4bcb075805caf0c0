/*
 * Keeps a ToolPOVData object and this dialog page in step. OnInitDialogPage fills the view combo
 * from data.ViewMaps and preselects the data's target view. UpdateDialogData then copies values in
 * one of two directions: from the controls into the data, or from the data back into the controls.
 * Both methods set the updatingDialogData flag while they work, so that a nested UpdateDialogData
 * call returns None instead of overwriting values halfway through.
 */
using System;
using System.Windows.Forms;

using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolbars;

using Cad.CyGUI.Base;
using Cad.CyUtil;
using Cad.CyGUI;
using Cad.CyGUI.Controls;

namespace Cad.CyCore.Tools
{
    public class ToolPOVDataPage : CyUserDialogPage
    {
        public ToolPOVDataPage()
        {
            InitializeComponent();
        }

        #region Fields (14)

        private System.ComponentModel.IContainer components;
        private Infragistics.Win.Misc.UltraGroupBox groupCommon;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkOrtho;
        private NumericEditor numHeight;
        private System.Windows.Forms.Label lblHeight;
        private NumericEditor numAngle;
        private System.Windows.Forms.Label lblAngle;
        private UltraGroupBox grpInput;
        private RadioButton radioNew;
        private RadioButton radioAvailable;
        private UltraCheckEditor checkAllViews;
        private ComboBox comboViews;
        private NumericEditor numFOV;
        private Label lblOpeningAngle;

        #endregion Fields

        #region Overrides (4)

        /// <summary>
        /// Handles data display and buddy control events after the dialog page is created.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event data.</param>
        protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
        {
            ToolPOVData data = this.Data as ToolPOVData;
            if (data != null)
            {
                // Names are added in the same order as data.ViewMaps, so a combo index is also an
                // index into that list; UpdateDialogData depends on this.
                foreach (IViewMap vMap in data.ViewMaps)
                {
                    comboViews.Items.Add(vMap.View.ViewName);
                }

                if (comboViews.Items.Count > 0)
                {
                    // Raised while the selection is set, so that any UpdateDialogData call made
                    // meanwhile returns None without touching the data.
                    this.updatingDialogData = true;
                    if (data.TargetViewMap != null)
                    {
                        // IndexOf returns -1 when the target is not in ViewMaps, which leaves the
                        // combo with no selection.
                        comboViews.SelectedIndex = data.ViewMaps.IndexOf(data.TargetViewMap);
                        this.radioAvailable.Checked = true;
                    }
                    else
                    {
                        // With no target, the first view is preselected, but radioAvailable is not
                        // checked.
                        comboViews.SelectedIndex = 0;
                    }
                    this.updatingDialogData = false;
                }
            }

            base.OnInitDialogPage(sender, e);
        }

        protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
        {
            // Stops recursion while this page or OnInitDialogPage is already moving values.
            if (this.updatingDialogData)
                return UpdateDialogDataResult.None;

            ToolPOVData data = this.Data as ToolPOVData;
            if (data == null)
                return UpdateDialogDataResult.Error;

            // The flag stays set until the end, so control assignments in the else branch cannot
            // trigger a nested update.
            this.updatingDialogData = true;
            
            UpdateDialogDataResult result;
            // True copies control values into the data; false loads the data into the controls.
            if (updateDialogData)
            {
                // Update the data
                data.Height = numHeight.Value;
                // numAngle is limited in InitializeComponent to ±π/4 radians.
                data.Angle = numAngle.Value;
                data.FieldOfView = numFOV.Value;
                data.Ortho = chkOrtho.Checked;
                data.UpdateAll = checkAllViews.Checked;
                if (radioNew.Checked)
                {
                    data.TargetViewMap = null;
                }
                else
                {
                    // This needs a selection in comboViews whenever radioAvailable is checked,
                    // because the combo index is used directly as a ViewMaps index.
                    data.TargetViewMap = data.ViewMaps[comboViews.SelectedIndex];
                }

                result = UpdateDialogDataResult.DataSuccessfullyUpdated;
            }
            else
            {
                numHeight.Value = data.Height;
                numAngle.Value = data.Angle;
                numFOV.Value = data.FieldOfView;
                chkOrtho.Checked = data.Ortho;
                checkAllViews.Checked = data.UpdateAll;
                // The new-view option is also used when there are no 3D views to pick from, even
                // if a target is set.
                if (data.TargetViewMap == null || data.ViewMaps.Count == 0)
                {
                    radioNew.Checked = true;
                }
                else
                {
                    radioAvailable.Checked = true;
                }
                // With an empty ViewMaps list, neither picking an existing view nor updating all
                // views can be chosen.
                radioAvailable.Enabled = data.ViewMaps.Count > 0;
                checkAllViews.Enabled = data.ViewMaps.Count > 0;

                result = UpdateDialogDataResult.DialogDataSuccessfullyUpdated;
            }

            UpdateSettingsState();

            this.updatingDialogData = false;
            return result;
        }
		/// <summary>
		/// Update the state of some controls, based on their respective input values.
		/// </summary>
		private void UpdateSettingsState()
		{
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// components is only disposed when disposing managed resources and it was created.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		
		#endregion Overrides

		#region Methods (1)

        // Private Methods (1) 

        private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolPOVDataPage));
			this.groupCommon = new Infragistics.Win.Misc.UltraGroupBox();
			this.numFOV = new Cad.CyGUI.Controls.NumericEditor();
			this.lblOpeningAngle = new System.Windows.Forms.Label();
			this.numAngle = new Cad.CyGUI.Controls.NumericEditor();
			this.lblAngle = new System.Windows.Forms.Label();
			this.chkOrtho = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.numHeight = new Cad.CyGUI.Controls.NumericEditor();
			this.lblHeight = new System.Windows.Forms.Label();
			this.grpInput = new Infragistics.Win.Misc.UltraGroupBox();
			this.checkAllViews = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.comboViews = new System.Windows.Forms.ComboBox();
			this.radioAvailable = new System.Windows.Forms.RadioButton();
			this.radioNew = new System.Windows.Forms.RadioButton();
			((System.ComponentModel.ISupportInitialize)(this.groupCommon)).BeginInit();
			this.groupCommon.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numAngle)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.grpInput)).BeginInit();
			this.grpInput.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numFOV)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// groupCommon
			// 
			this.groupCommon.Controls.Add(this.numFOV);
			this.groupCommon.Controls.Add(this.lblOpeningAngle);
			this.groupCommon.Controls.Add(this.numAngle);
			this.groupCommon.Controls.Add(this.lblAngle);
			this.groupCommon.Controls.Add(this.chkOrtho);
			this.groupCommon.Controls.Add(this.numHeight);
			this.groupCommon.Controls.Add(this.lblHeight);
			resources.ApplyResources(this.groupCommon, "groupCommon");
			this.groupCommon.Name = "groupCommon";
			// 
			// numFOV
			// 
			this.numFOV.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numFOV, "numFOV");
			this.numFOV.MaxValue = 3.125D;
			this.numFOV.MinValue = 0.045D;
			this.numFOV.Name = "numFOV";
			this.numFOV.Value = 0.78539816339744828D;
			this.numFOV.ValueType = Cad.CyGUI.Controls.NumericValueType.Angle;
			// 
			// lblOpeningAngle
			// 
			resources.ApplyResources(this.lblOpeningAngle, "lblOpeningAngle");
			this.lblOpeningAngle.Name = "lblOpeningAngle";
			// 
			// numAngle
			// 
			this.numAngle.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numAngle, "numAngle");
			this.numAngle.MaxValue = 0.78539816339744828D;
			this.numAngle.MinValue = -0.78539816339744828D;
			this.numAngle.Name = "numAngle";
			this.numAngle.ValueType = Cad.CyGUI.Controls.NumericValueType.Angle;
			// 
			// lblAngle
			// 
			resources.ApplyResources(this.lblAngle, "lblAngle");
			this.lblAngle.Name = "lblAngle";
			// 
			// chkOrtho
			// 
			resources.ApplyResources(this.chkOrtho, "chkOrtho");
			this.chkOrtho.Name = "chkOrtho";
			// 
			// numHeight
			// 
			this.numHeight.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numHeight, "numHeight");
			this.numHeight.MaxValue = 10D;
			this.numHeight.Name = "numHeight";
			this.numHeight.Value = 1.75D;
			this.numHeight.ValueType = Cad.CyGUI.Controls.NumericValueType.Distance;
			// 
			// lblHeight
			// 
			resources.ApplyResources(this.lblHeight, "lblHeight");
			this.lblHeight.Name = "lblHeight";
			// 
			// grpInput
			// 
			this.grpInput.Controls.Add(this.checkAllViews);
			this.grpInput.Controls.Add(this.comboViews);
			this.grpInput.Controls.Add(this.radioAvailable);
			this.grpInput.Controls.Add(this.radioNew);
			resources.ApplyResources(this.grpInput, "grpInput");
			this.grpInput.Name = "grpInput";
			// 
			// checkAllViews
			// 
			resources.ApplyResources(this.checkAllViews, "checkAllViews");
			this.checkAllViews.Name = "checkAllViews";
			// 
			// comboViews
			// 
			this.comboViews.FormattingEnabled = true;
			resources.ApplyResources(this.comboViews, "comboViews");
			this.comboViews.Name = "comboViews";
			// 
			// radioAvailable
			// 
			resources.ApplyResources(this.radioAvailable, "radioAvailable");
			this.radioAvailable.Name = "radioAvailable";
			this.radioAvailable.TabStop = true;
			this.radioAvailable.UseVisualStyleBackColor = true;
			// 
			// radioNew
			// 
			resources.ApplyResources(this.radioNew, "radioNew");
			this.radioNew.Name = "radioNew";
			this.radioNew.TabStop = true;
			this.radioNew.UseVisualStyleBackColor = true;
			// 
			// ToolPOVDataPage
			// 
			this.Controls.Add(this.grpInput);
			this.Controls.Add(this.groupCommon);
			this.Name = "ToolPOVDataPage";
			resources.ApplyResources(this, "$this");
			((System.ComponentModel.ISupportInitialize)(this.groupCommon)).EndInit();
			this.groupCommon.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numAngle)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.grpInput)).EndInit();
			this.grpInput.ResumeLayout(false);
			this.grpInput.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numFOV)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion Methods
    }
}
