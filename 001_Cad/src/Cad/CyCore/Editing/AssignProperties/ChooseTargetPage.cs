/*
 * A wizard page that lets the user choose where "Assign properties" looks for target objects.
 * UpdateDialogData moves the scope between the option set and ChooseTargetData in both directions.
 * The "Select objects" button sets DestroyAfterActivate and closes the wizard with OK, so
 * OnFinishingDialogPage skips collecting targets. Any other OK finish calls CollectTargetObjects,
 * warns when nothing was found and marks the data as not validated.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cad.CyUtil;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyGUI.Base;
using System.Windows.Forms;
using System.ComponentModel;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Editing.AssignProperties
{
	/// <summary>
	/// This class provides a wizard page for choosing source or target objects with its properties.
	/// </summary>
	public class ChooseTargetPage : CyWizardPage
	{
		#region Form Fields

		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Label lblDescription;
		private UltraOptionSet optChooseTarget;
		private FoilSelectionListBox foilSelectionListBox;
		private Button btnSelectObjects;
		private Panel optionsPanel;

		#endregion
		#region Constructor

		public ChooseTargetPage()
		{
			InitializeComponent();

			// Each change of scope or of the chosen foils is passed to OnWizardPageChanged.
			this.optChooseTarget.ValueChanged += new EventHandler(OnWizardPageChanged);
			this.foilSelectionListBox.FoilSelectionChanged += new EventHandler(OnWizardPageChanged);
		}

		#endregion
		#region ICyWizardPage Members

		protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
		{
			base.OnInitDialogPage(sender, e);

			ChooseTargetData data = Data as ChooseTargetData;
			if (data != null && data.OptionsData != null)
			{
				// The options control comes from the provider that is the Parent of the options
				// data. If that parent is not an IChooseTargetOptionsProvider, the options panel
				// stays empty.
				IChooseTargetOptionsProvider chooseTargetOptionsProvider = data.OptionsData.Parent as IChooseTargetOptionsProvider;
				if (chooseTargetOptionsProvider != null)
					optionsPanel.Controls.Add(chooseTargetOptionsProvider.CreateOptionsControl(data.OptionsData));
			}
		}

		/// <see cref="CyDialogPanel.UpdateDialogData"/>
		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			// Do not update recursively.
			if (updatingDialogData)
				return UpdateDialogDataResult.Unchanged;

			ChooseTargetData data = Data as ChooseTargetData;
			if (data == null)
				return UpdateDialogDataResult.DataIsNull;

			// Do not update recursively.
			updatingDialogData = true;

			// The method UpdateDialogData may be called also just only to clear the error provider.
			UpdateDialogDataResult result;
			if (updateDialogData)
			{
				// This cast works only because the option items carry DataValue 0 to 3 in the same
				// order as the enum: ActiveFoil, AllFoils, ChosenFoils, SelectObjects. For
				// example, the third item (DataValue 2) gives ChosenFoils.
				data.TargetType = (ChooseTargetData.ChooseTargetType)optChooseTarget.Value;
				result = UpdateDialogDataResult.Changed;
			}
			else
			{
				// Copy the value from the dialog data to the GUI controls.
				foilSelectionListBox.FoilSelection = data.FoilSelection;
				optChooseTarget.Value = (int)data.TargetType;
				result = UpdateDialogDataResult.Updated;
			}

			// Ensure to release locking.
			updatingDialogData = false;

			// This runs after both branches, so the enabled states follow data.TargetType. When
			// writing back, that is the value just read from optChooseTarget.
			foilSelectionListBox.Enabled = data.TargetType == ChooseTargetData.ChooseTargetType.ChosenFoils;
			btnSelectObjects.Enabled = data.TargetType == ChooseTargetData.ChooseTargetType.SelectObjects;

			return result;
		}

		protected override void OnFinishingDialogPage(object sender, CyFinishDialogEventArgs e)
		{
			if (e.Result == DialogResult.OK)
			{
				ChooseTargetData data = Data as ChooseTargetData;
				// If the user closed the dialog by pushing the button 'Select objects...'
				// then return from here without collecting target objects.
				if (data != null)
				{
					// OnSelectObjectButtonClick sets this flag before closing the wizard. The page
					// then finishes without collecting targets.
					if (data.DestroyAfterActivate)
					{
						e.Cancel = false;
						return;
					}

					//no objects found
					if (!data.CollectTargetObjects())
					{
						// The SelectObjects scope gets its own message; all other scopes share the
						// "nothing in scope" text.
						string txt;
						if (data.TargetType == ChooseTargetData.ChooseTargetType.SelectObjects)
							txt = ResourceHelper.GetString("msgNoValidTargetObjects");
						else
							txt = ResourceHelper.GetString("msgNoTargetObjectsInScope");
						// Without a parent form, the message box has an empty title.
						string title = ParentForm != null ? ParentForm.Text : string.Empty;
						MessageBox.Show(txt, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						data.Validated = false;
					}
				}
			}
			// The base handler runs for every result, not only for OK.
			base.OnFinishingDialogPage(sender, e);
		}
		#endregion
		#region Form Event Handlers
		private void OnSelectObjectButtonClick(object sender, EventArgs e)
		{
			ChooseTargetData chooseTargetData = Data as ChooseTargetData;
			if (chooseTargetData != null)
			{
				// The flag must be set before Close, because closing runs OnFinishingDialogPage,
				// which reads it.
				chooseTargetData.DestroyAfterActivate = true;
				CyWizard wizard = ParentForm as CyWizard;
				if (wizard != null)
				{
					wizard.DialogResult = DialogResult.OK;
					wizard.Close();
				}
			}
		}
		#endregion
		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseTargetPage));
			Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
			this.lblDescription = new System.Windows.Forms.Label();
			this.optChooseTarget = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			this.btnSelectObjects = new System.Windows.Forms.Button();
			this.optionsPanel = new System.Windows.Forms.Panel();
			this.foilSelectionListBox = new FoilSelectionListBox();
			((System.ComponentModel.ISupportInitialize)(this.optChooseTarget)).BeginInit();
			this.SuspendLayout();
			// 
			// lblDescription
			// 
			resources.ApplyResources(this.lblDescription, "lblDescription");
			this.lblDescription.Name = "lblDescription";
			// 
			// optChooseTarget
			// 
			this.optChooseTarget.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			valueListItem1.DataValue = 0;
			resources.ApplyResources(valueListItem1, "valueListItem1");
			valueListItem2.DataValue = 1;
			resources.ApplyResources(valueListItem2, "valueListItem2");
			valueListItem3.DataValue = 2;
			resources.ApplyResources(valueListItem3, "valueListItem3");
			valueListItem4.DataValue = 3;
			resources.ApplyResources(valueListItem4, "valueListItem4");
			this.optChooseTarget.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3,
            valueListItem4});
			this.optChooseTarget.ItemSpacingVertical = 4;
			resources.ApplyResources(this.optChooseTarget, "optChooseTarget");
			this.optChooseTarget.Name = "optChooseTarget";
			this.optChooseTarget.TextIndentation = 2;
			// 
			// btnSelectObjects
			// 
			resources.ApplyResources(this.btnSelectObjects, "btnSelectObjects");
			this.btnSelectObjects.Name = "btnSelectObjects";
			this.btnSelectObjects.UseVisualStyleBackColor = true;
			this.btnSelectObjects.Click += new System.EventHandler(this.OnSelectObjectButtonClick);
			// 
			// optionsPanel
			// 
			resources.ApplyResources(this.optionsPanel, "optionsPanel");
			this.optionsPanel.Name = "optionsPanel";
			// 
			// foilSelectionListBox
			// 
			this.foilSelectionListBox.CheckOnClick = true;
			this.foilSelectionListBox.FormattingEnabled = true;
			resources.ApplyResources(this.foilSelectionListBox, "foilSelectionListBox");
			this.foilSelectionListBox.Name = "foilSelectionListBox";
			// 
			// ChooseTargetPage
			// 
			this.Controls.Add(this.optionsPanel);
			this.Controls.Add(this.btnSelectObjects);
			this.Controls.Add(this.foilSelectionListBox);
			this.Controls.Add(this.optChooseTarget);
			this.Controls.Add(this.lblDescription);
			resources.ApplyResources(this, "$this");
			this.Name = "ChooseTargetPage";
			((System.ComponentModel.ISupportInitialize)(this.optChooseTarget)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
