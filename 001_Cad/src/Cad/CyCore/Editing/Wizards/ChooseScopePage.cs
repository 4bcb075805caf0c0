using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using Cad.CyCore.Collections;
using Cad.CyGUI.Base;
using Cad.CyUtil.Win32;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Editing.Wizards
{
	/// <summary>
	/// A wizard page for choosing the scope.
	/// </summary>
	public class ChooseScopePage : CyWizardPage
	{
		#region Data fields

		/// <summary>
		/// Required designer variable.
		/// </summary>
		Infragistics.Win.UltraWinEditors.UltraOptionSet optChooseTarget;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblDescription;
		private FoilSelectionListBox foilSelectionListBox;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="T:ChooseScopePage"/> class.
		/// </summary>
		public ChooseScopePage()
		{
			InitializeComponent();

			// Changes to the scope option and to the foil selection both mark the page as changed.
			this.optChooseTarget.ValueChanged += new EventHandler(this.OnWizardPageChanged);
			this.foilSelectionListBox.FoilSelectionChanged += new EventHandler(this.OnWizardPageChanged);
		}

		#region Overridden methods

		/// <summary>
		/// Transfers the dialog data between data list from CADEMIA and GUI of the dialog page.
		/// </summary>
		/// <param name="updateDialogData">A value indicating whether to perform transfer from
		/// PowerDialog to data list (<c>true</c>) or from data list to PowerDialog (<c>false</c>).</param>
		/// <returns>Returns an <see cref="T:CyGUI.Base.UpdateDialogDataResult"/> value indicating if the data transfer
		/// between data list and dialog has been updated successfully.</returns>
		protected override UpdateDialogDataResult UpdateDialogData(Boolean updateDialogData)
		{
			// Any call made while a transfer is already running returns NoChange. Setting
			// optChooseTarget.Value below raises ValueChanged during a transfer.
			if (this.updatingDialogData)
				return UpdateDialogDataResult.NoChange;

			ChooseScopeData data = this.Data as ChooseScopeData;
			if (data == null)
				return UpdateDialogDataResult.Error;
			this.updatingDialogData = true;

			UpdateDialogDataResult result;
			if (updateDialogData)
			{
				// The cast depends on the option DataValues 0, 1 and 2 matching the
				// ChooseScopeType values.
				data.ScopeType = (ChooseScopeData.ChooseScopeType)optChooseTarget.Value;

				result = UpdateDialogDataResult.UpdatedValue;
			}
			else
			{
				this.foilSelectionListBox.FoilSelection = data.FoilSelection;
                optChooseTarget.Value = (Int32)data.ScopeType;

				result = UpdateDialogDataResult.UpdatedGUI;
			}
			this.updatingDialogData = false;

			// Runs in both directions. The foil list can be edited only for ChosenFoils.
			this.foilSelectionListBox.Enabled = data.ScopeType == ChooseScopeData.ChooseScopeType.ChosenFoils;

			return result;
		}

		/// <summary>
		/// Called when the page is being closed.
		/// </summary>
		/// <param name="sender">The object that raised the event.</param>
		/// <param name="e">The event data.</param>
		protected override void OnFinishingDialogPage(Object sender, CyFinishDialogEventArgs e)
		{
			if (e.Result == DialogResult.OK)
			{
				ChooseScopeData data = this.Data as ChooseScopeData;
				// Objects are collected only on OK. If none are found, the user is warned and the
				// data is marked as not validated.
				if ((data != null) && (!data.CollectResultingObjects()))
				{
					MessageBox.Show(ResourceHelper.GetString("msgNoResultingObjectsInScope"), this.ParentForm.Text,
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					data.Validated = false;
				}
			}

			base.OnFinishingDialogPage(sender, e);
		}

		/// <summary>
		/// Releases the unmanaged resources used by the component or its child components and optionally releases the
		/// managed resources.
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources;
		/// <c>false</c> to release only unmanaged resources</param>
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

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseScopePage));
			Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
			this.lblDescription = new System.Windows.Forms.Label();
			this.optChooseTarget = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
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
			this.optChooseTarget.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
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
	}
}
