/*
 * Shows a document's name, last editing user and last edit date on a dialog page and copies them
 * between the controls and the page's DocumentData. UpdateDialogData takes the data from the base
 * Data property and picks the direction from its flag. A guard flag blocks nested calls while a
 * copy runs and is cleared on every exit. The controls are built once in the constructor through
 * InitializeComponent.
 */
#region Using Directives

using System.ComponentModel;
using System.Windows.Forms;
using Cad.CyGUI.Base;
using Cad.CyUtil;

#endregion Using Directives

namespace Cad.CyCore
{
	/// <summary>
	/// Provides general information about a document.
	/// </summary>
	public class DocumentDataPage : CyUserDialogPage
	{
		public DocumentDataPage()
		{
			InitializeComponent();
		}

		#region Construction and Destruction		


		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_components != null)
				{
					_components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion Construction and Destruction

        #region Methods

        protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
        {
            // A call made while a copy is already running returns NoUpdate at once, so it cannot
            // copy values that are only partly filled in.
            if (this.updatingDialogData) return UpdateDialogDataResult.NoUpdate;

            DocumentData documentData = base.Data as DocumentData;
            // When Data is null or not a DocumentData, nothing is copied, the guard flag is never
            // set, and InvalidData is returned.
            if (documentData == null)
                return UpdateDialogDataResult.InvalidData;

            this.updatingDialogData = true;
            UpdateDialogDataResult result;
            try
            {

            // False copies data into the controls and returns DataUpdated; true copies the
            // controls back into the data and returns ValueUpdated.
            if (updateDialogData == false)
            {
                // copy values from data to dialog

                this.edtName.Text = documentData.Name;
                this.edtLastEditUser.Text = documentData.LastEditUser;
                // The picker rejects dates outside its allowed range, so an out-of-range stored
                // date throws here; the guard flag is still cleared below.
                this.datePickerLastEdit.Value = documentData.LastEditDate;

                result = UpdateDialogDataResult.DataUpdated;
            }
            else
            {
                // copy values from dialog to data

                documentData.Name = this.edtName.Text;
                documentData.LastEditUser = this.edtLastEditUser.Text;
                documentData.LastEditDate = this.datePickerLastEdit.Value;

                result = UpdateDialogDataResult.ValueUpdated;
            }

            }
            finally
            {
                // Cleared on every exit, including when an exception is thrown above.
                this.updatingDialogData = false;
            }
            // Both branches assign result, so this line is reached only when no copy step threw.
            return result;
        }

        #endregion Methods
        #region Windows Form Designer generated code

	    private IContainer _components = null;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.GroupBox grpLastEdit;
		private System.Windows.Forms.Label lblLastEditDate;
		private System.Windows.Forms.Label lblLastEditUser;
		private System.Windows.Forms.TextBox edtLastEditUser;
		private System.Windows.Forms.TextBox edtName;
		private System.Windows.Forms.DateTimePicker datePickerLastEdit;

		/// <summary>
		/// This method is required for Windows Form Designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentDataPage));
            this.lblName = new System.Windows.Forms.Label();
            this.grpLastEdit = new System.Windows.Forms.GroupBox();
            this.datePickerLastEdit = new System.Windows.Forms.DateTimePicker();
            this.lblLastEditDate = new System.Windows.Forms.Label();
            this.edtLastEditUser = new System.Windows.Forms.TextBox();
            this.edtName = new System.Windows.Forms.TextBox();
            this.lblLastEditUser = new System.Windows.Forms.Label();
            this.grpLastEdit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // lblName
            // 
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            // 
            // grpLastEdit
            // 
            this.grpLastEdit.Controls.Add(this.lblLastEditUser);
            this.grpLastEdit.Controls.Add(this.edtLastEditUser);
            this.grpLastEdit.Controls.Add(this.lblLastEditDate);
            this.grpLastEdit.Controls.Add(this.datePickerLastEdit);
            resources.ApplyResources(this.grpLastEdit, "grpLastEdit");
            this.grpLastEdit.Name = "grpLastEdit";
            this.grpLastEdit.TabStop = false;
            // 
            // datePickerLastEdit
            // 
            resources.ApplyResources(this.datePickerLastEdit, "lasteEditDatePicker");
            this.datePickerLastEdit.Name = "lasteEditDatePicker";
            // 
            // lblLastEditDate
            // 
            resources.ApplyResources(this.lblLastEditDate, "lblLastEditDate");
            this.lblLastEditDate.Name = "lblLastEditDate";
            // 
            // edtLastEditUser
            // 
            resources.ApplyResources(this.edtLastEditUser, "edtLastEditUser");
            this.edtLastEditUser.Name = "edtLastEditUser";
            // 
            // edtName
            // 
            resources.ApplyResources(this.edtName, "edtName");
            this.edtName.Name = "edtName";
            // 
            // lblLastEditUser
            // 
            resources.ApplyResources(this.lblLastEditUser, "lblLastEditUser");
            this.lblLastEditUser.Name = "lblLastEditUser";
            // 
            // DocumentDataPage
            // 
            this.Controls.Add(this.edtName);
            this.Controls.Add(this.grpLastEdit);
            this.Controls.Add(this.lblName);
            this.Name = "DocumentDataPage";
            resources.ApplyResources(this, "$this");
            this.grpLastEdit.ResumeLayout(false);
            this.grpLastEdit.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion Windows Form Designer generated code
	}
}
