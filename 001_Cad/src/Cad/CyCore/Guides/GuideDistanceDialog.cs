/*
 * Edits the parallel distance and the remember-distance flag of a GuideToolData, copying values in
 * either direction through UpdateDialogData. Changes to either control are routed to the base
 * dialog's change handlers.
 */
using System;
using System.Windows.Forms;
using Cad.CyGUI.Base;
using Cad.MiveTro.Guides;

namespace Cad.CyCore.Guides
{
	public partial class GuideDistanceDialog : CyDialog
	{
		public GuideDistanceDialog () : 
			base(DialogCreateFlags.IncludeApply |
			DialogCreateFlags.IncludePreview |
			DialogCreateFlags.EnableUpdate)
		{
			InitializeComponent();

			initiallyFocusedControl = edtDistance;

			edtDistance.ValueChanging += new EventHandler (this.OnDialogChanging);
			edtDistance.ValueChanged += new EventHandler (this.OnDialogChanged);
			chkRememberDistance.CheckedChanged += new EventHandler (this.OnDialogChanged);
		}

		protected override UpdateDialogDataResult UpdateDialogData (bool updateDialogData)
		{
			// Re-entry guard: setting control values below can fire the change handlers hooked in
			// the constructor, and any nested call returns Nothing.
			if (updatingDialogData == true)
				return UpdateDialogDataResult.Nothing;

			GuideToolData data = Data as GuideToolData;

			// Data of any other type is reported as an error.
			if (data == null)
				return UpdateDialogDataResult.Error;

			updatingDialogData = true;
			UpdateDialogDataResult result;	

			// True copies the controls into the data; false fills the controls from the data.
			if (updateDialogData == true)
			{
				data.ParallelDistance = edtDistance.Value;
				data.RememberDistance = chkRememberDistance.Checked;
				result = UpdateDialogDataResult.DataUpdated;
			}
			else
			{
				edtDistance.Value = data.ParallelDistance;
				chkRememberDistance.Checked = data.RememberDistance;
				result = UpdateDialogDataResult.DialogUpdated;
			}

			updatingDialogData = false;

			return result;
		}
	}
}
