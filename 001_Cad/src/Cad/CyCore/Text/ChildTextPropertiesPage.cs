using System.ComponentModel;
using System.Windows.Forms;
using Cad.CyGUI.Base;
using Infragistics.Win;
using Cad.CyGUI;
using Cad.CyUtil;

namespace Cad.CyCore.Text
{
	/// <summary>
	/// Dialog page for editing <see cref="ChildTextProperties"/>.
	/// </summary>
	public class ChildTextPropertiesPage : CyUserDialogPage
	{
		public ChildTextPropertiesPage()
		{
			InitializeComponent();
		}

		#region Designer code
		private CheckBox						chkAutoPlace;
		private System.Windows.Forms.CheckBox chkAutoText;
		/// <summary>
		/// Designer code
		/// 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChildTextPropertiesPage));
            this.chkAutoPlace = new System.Windows.Forms.CheckBox();
            this.chkAutoText = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // chkAutoPlace
            // 
            resources.ApplyResources(this.chkAutoPlace, "chkAutoPlace");
            this.chkAutoPlace.Name = "chkAutoPlace";
            this.chkAutoPlace.UseVisualStyleBackColor = true;
            // 
            // chkAutoText
            // 
            resources.ApplyResources(this.chkAutoText, "chkAutoText");
            this.chkAutoText.Name = "chkAutoText";
            this.chkAutoText.UseVisualStyleBackColor = true;
            // 
            // ChildTextPropertiesPage
            // 
            this.Controls.Add(this.chkAutoText);
            this.Controls.Add(this.chkAutoPlace);
            this.Name = "ChildTextPropertiesPage";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		/// <summary>
		/// Designer code
		/// 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Override
		/// <summary>
		/// Updates the data assigned to <see cref="CyDialogPage.Data"/> with values
		/// from the controls on this <see cref="CyDialogPage"/> or vice versa.
		/// </summary>
		/// <param name="updateDialogData">True, if data has to be taken from dialog.</param>
		/// <returns>
		/// <see cref="UpdateDialogDataResult"/> enumeration value indicating the
		/// result of the method call.
		/// </returns>
		protected override UpdateDialogDataResult UpdateDialogData(
			bool updateDialogData)
		{
			// return if updating is currenly in progress
			if (updatingDialogData)
			{
				return UpdateDialogDataResult.NoEffect;
			}

			// convert dataObject to a ChildTextProperties object or return NoData
			ChildTextProperties	childTextProperties	= this.Data as ChildTextProperties;
			if (childTextProperties == null)
			{
				return UpdateDialogDataResult.NoData;
			}

			// indicate updating
			updatingDialogData						= true;
			UpdateDialogDataResult	returnValue;

			// update class members from controls or vice versa
			if (updateDialogData)
			{
				// These setters raise AutoPlaceChanged and AutoTextChanged while the flag is still
				// set.
				childTextProperties.AutoPlace		= chkAutoPlace.Checked;
				childTextProperties.AutoText		= this.chkAutoText.Checked;
				returnValue				= UpdateDialogDataResult.DataChanged;
			}
			else
			{
				this.chkAutoPlace.Checked			= childTextProperties.AutoPlace;
				this.chkAutoText.Checked			= childTextProperties.AutoText;
				returnValue				= UpdateDialogDataResult.ControlsChanged;
			}
			// indicate end of updating
			updatingDialogData		= false;

			// return the result
			return returnValue;
		}	
		#endregion
	}
}
