/*
 * Settings page that shows and edits the OldZoom flag of an InputSettings object through a
 * two-item option set. UpdateDialogData copies the flag into the control or back and refuses
 * re-entry while a copy is running. InitializeComponent builds the controls and takes their texts
 * and layout from resources.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Brivelin.CyGUI.Base;
using Infragistics.Shared;
using Infragistics.Win;

namespace Brivelin.CyCore.Settings
{
	public class InputSettingsPage : CyUserDialogPage
	{
		private GroupBox grpZoom;
		private UltraOptionSet optZoomInput;
		private Label label1;
		private IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			// The flag blocks re-entry, so a change event raised while the control is being filled
			// cannot start a second copy.
			if (updatingDialogData)
				return UpdateDialogDataResult.DialogDateUpdating;

			if (!(base.Data is InputSettings target))
			{
				return UpdateDialogDataResult.Invalid;
			}

			updatingDialogData = true;
			try
			{
				if (!updateDialogData)
				{
					// Loading direction: OldZoom true selects item 0 and false selects item 1. The
					// write-back below uses the same mapping.
					optZoomInput.CheckedIndex = target.OldZoom ? 0 : 1;
					return UpdateDialogDataResult.Success;
				}
				target.OldZoom = optZoomInput.CheckedIndex == 0;
				return UpdateDialogDataResult.UpdateRequired;
			}
			finally
			{
				updatingDialogData = false;
			}
		}

		private void InitializeComponent()
		{
			ValueListItem valueListItem1 = new ValueListItem();
			ValueListItem valueListItem2 = new ValueListItem();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(InputSettingsPage));
			grpZoom = new GroupBox();
			optZoomInput = new UltraOptionSet();
			label1 = new Label();
			grpZoom.SuspendLayout();
			((ISupportInitialize)(this.optZoomInput)).BeginInit();
			((ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			//
			// grpZoom
			//
			grpZoom.Controls.Add(this.label1);
			grpZoom.Controls.Add(this.optZoomInput);
			resources.ApplyResources(grpZoom, "grpZoom");
			grpZoom.Name = "grpZoom";
			grpZoom.TabStop = false;
			//
			// optZoomInput
			//
			this.optZoomInput.BorderStyle = UIElementBorderStyle.None;
			valueListItem1.DataValue = "Default Item";
			resources.ApplyResources(valueListItem1, "valueListItem1");
			valueListItem1.ForceApplyResources = "";
			valueListItem2.DataValue = "ValueListItem1";
			resources.ApplyResources(valueListItem2, "valueListItem2");
			valueListItem2.ForceApplyResources = "";
			this.optZoomInput.Items.AddRange(new ValueListItem[] {
            valueListItem1,
            valueListItem2});
			this.optZoomInput.ItemSpacingVertical = 4;
			resources.ApplyResources(this.optZoomInput, "optZoomInput");
			this.optZoomInput.Name = "optZoomInput";
			//
			// label1
			//
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			//
			// InputSettingsPage
			//
			this.Controls.Add(this.grpZoom);
			this.Name = "InputSettingsPage";
			resources.ApplyResources(this, "$this");
			grpZoom.ResumeLayout(false);
			((ISupportInitialize)(this.optZoomInput)).EndInit();
			((ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
