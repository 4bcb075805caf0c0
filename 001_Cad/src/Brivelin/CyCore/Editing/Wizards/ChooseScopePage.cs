using System;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using Brivelin.CyGUI.Base;

namespace Brivelin.CyCore.Editing.Wizards
{
	/// <summary>
	/// Wizard dialog page, selecting the object sequence.
	/// </summary>
	public class ChooseScopePage : CyWizardPage
	{
		/// <summary>
		/// Creates and initializes a new instance of <see cref="ChooseScopePage"/>.
		/// </summary>
		public ChooseScopePage()
		{
			InitializeComponent();
			// Both the scope option and the foil list report changes as a page change.
			optChooseTarget.ValueChanged += OnWizardPageChanged;
			foilSelectionListBox.FoilSelectionChanged += OnWizardPageChanged;
		}

		/// <summary>
		/// Updates the displayed dialog data or the underlying CyDialogData object.
		/// </summary>
		/// <param name="updateDialogData">Flag set to <b>true</b> if the underlying CyDialogData object should be updated.</param>
		/// <returns>A combination of <see cref="UpdateDialogDataResult"/>.</returns>
		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			// Setting the controls below raises their change events. The flag makes any nested
			// call return without touching the data.
			if (updatingDialogData)
				return UpdateDialogDataResult.NotUpdated;

			ChooseScopeData dialogData = Data as ChooseScopeData;

			if (dialogData == null)
				return UpdateDialogDataResult.NoData;

			updatingDialogData = true;

			UpdateDialogDataResult result;
			if (updateDialogData)
			{
				// The option data values 0, 1 and 2 must follow the order of ChooseScopeType, or
				// this cast maps to the wrong scope.
				dialogData.ScopeType = (ChooseScopeData.ChooseScopeType)optChooseTarget.Value;
				result = UpdateDialogDataResult.DialogDataUpdated;
			}
			else
			{
				// The foil selection is only pushed to the list box here. The update path above
				// writes back only the scope type.
				foilSelectionListBox.FoilSelection = dialogData.FoilSelection;
				optChooseTarget.Value = (int)dialogData.ScopeType;
				result = UpdateDialogDataResult.DialogUpdated;
			}

			updatingDialogData = false;

			// This runs in both directions, so the foil list is enabled exactly when ChosenFoils
			// is the stored scope.
			foilSelectionListBox.Enabled = (dialogData.ScopeType == ChooseScopeData.ChooseScopeType.ChosenFoils);

			return result;
		}

		/// <summary>
		/// Raises the <see cref="BaseDialogPage.FinishingDialogPage"/> event.
		/// </summary>
		/// <param name="sender">This instance.</param>
        /// <param name="e">An object that contains the event data.</param>
		protected override void OnFinishingDialogPage(Object sender, Brivelin.CyGUI.Base.CyFinishDialogEventArgs e)
		{
			// Objects are collected only when the wizard finishes with OK. An empty result shows a
			// warning and marks the data as not validated.
			if (e.Result == DialogResult.OK)
			{
				ChooseScopeData data = Data as ChooseScopeData;
				if (data != null)
				{
					if (!data.CollectResultingObjects())
					{
						MessageBox.Show(ResourceHelper.GetString("msgNoResultingObjectsInScope"), ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						data.Validated = false;
					}
				}
			}
			base.OnFinishingDialogPage(sender, e);
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="CyWizardPage"/> and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseScopePage));
			this.lblDescription = new System.Windows.Forms.Label();
			this.optChooseTarget = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
			this.foilSelectionListBox = new Brivelin.CyCore.FoilSelectionListBox();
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
			this.optChooseTarget.Items.AddRange(new Infragistics.Win.ValueListItem[] {
						valueListItem1,
						valueListItem2,
						valueListItem3});
			this.optChooseTarget.ItemSpacingVertical = 4;
			resources.ApplyResources(this.optChooseTarget, "optChooseTarget");
			this.optChooseTarget.Name = "optChooseTarget";
			this.optChooseTarget.TextIndentation = 2;
			// 
			// foilSelectionListBox
			// 
			this.foilSelectionListBox.FormattingEnabled = true;
			resources.ApplyResources(this.foilSelectionListBox, "foilSelectionListBox");
			this.foilSelectionListBox.Name = "foilSelectionListBox";
			// 
			// ChooseScopePage
			// 
			this.Controls.Add(this.foilSelectionListBox);
			this.Controls.Add(this.optChooseTarget);
			this.Controls.Add(this.lblDescription);
			resources.ApplyResources(this, "$this");
			this.Name = "ChooseScopePage";
			((System.ComponentModel.ISupportInitialize)(this.optChooseTarget)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lblDescription;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optChooseTarget;
		private FoilSelectionListBox foilSelectionListBox;
	}
}
