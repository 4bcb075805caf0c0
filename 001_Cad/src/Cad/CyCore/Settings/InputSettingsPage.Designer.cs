using System.Resources;
using System.Windows.Forms;
using System.ComponentModel;

using Cad.CyGUI.Base;

using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace Cad.CyCore.Settings
{
	public partial class InputSettingsPage : CyUserDialogPage
	{
		public InputSettingsPage()
		{
			InitializeComponent();
		}

		private System.Windows.Forms.GroupBox grpZoom;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet optZoomInput;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}//end if
			base.Dispose( disposing );
		}//end Dispose(bool)

		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			if(updatingDialogData)
				return UpdateDialogDataResult.NoAction;

			InputSettings specificData = (this.Data as InputSettings);
			if(specificData == null)
				return UpdateDialogDataResult.Error;

			updatingDialogData = true;
			
			try
			{
				if(!updateDialogData)
				{
					optZoomInput.CheckedIndex = specificData.OldZoom ? 0 : 1;
					
					return UpdateDialogDataResult.ReadSuccess;
				}//end if
				else
				{
					specificData.OldZoom = (optZoomInput.CheckedIndex == 0);
					
					return UpdateDialogDataResult.WriteSuccess;
				}//end else
			}
			finally
			{
				updatingDialogData = false;
			}
		}//end UpdateDialogData


		#region InitializeComponent()
		private void InitializeComponent()
		{
			Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputSettingsPage));
			
			this.grpZoom = new System.Windows.Forms.GroupBox();
			this.optZoomInput = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			this.label1 = new System.Windows.Forms.Label();
			
			this.grpZoom.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.optZoomInput)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();

			// grpZoom
			this.grpZoom.Controls.Add(this.label1);
			this.grpZoom.Controls.Add(this.optZoomInput);
			resources.ApplyResources(this.grpZoom, "grpZoom");
			this.grpZoom.Name = "grpZoom";
			this.grpZoom.TabStop = false;

			// optZoomInput
			this.optZoomInput.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			valueListItem1.DataValue = "Default Item";
			resources.ApplyResources(valueListItem1, "valueListItem1");
			valueListItem1.ForceApplyResources = "";
			valueListItem2.DataValue = "ValueListItem1";
			resources.ApplyResources(valueListItem2, "valueListItem2");
			valueListItem2.ForceApplyResources = "";
			this.optZoomInput.Items.AddRange(new Infragistics.Win.ValueListItem[] {
			valueListItem1,
			valueListItem2});
			this.optZoomInput.ItemSpacingVertical = 4;
			resources.ApplyResources(this.optZoomInput, "optZoomInput");
			this.optZoomInput.Name = "optZoomInput";

			// label1
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";

			// InputSettingsPage
			this.Controls.Add(this.grpZoom);
			this.Name = "InputSettingsPage";
			resources.ApplyResources(this, "$this");

			this.grpZoom.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.optZoomInput)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
		} //end InitializeComponent()

		#endregion
	}
}
