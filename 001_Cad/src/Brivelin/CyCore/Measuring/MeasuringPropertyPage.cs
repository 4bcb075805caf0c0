namespace Brivelin.CyCore.Measuring
{
	using System.ComponentModel;
	using System.Windows.Forms;

	using CyCore.Graphics2D;
	using CyGUI.Base;
	using CyGUI.Controls;
	using CyGUI.Drawing;
	using CyUtil;

	/// <summary>
	/// Summary description for MeasuringPropertyPage.
	/// </summary>
	public partial class MeasuringPropertyPage : CyUserDialogPage
	{
		// Required designer variable.
		private IContainer components;
		private Label lblLine;
		private Label lblFilling;
		private CheckBox chkPermanent;
		private LinePropertiesPreview prvLineProps;
		private FillPropertiesPreview prvFillProps;
		private GroupBox grpRepresnetation;

		public MeasuringPropertyPage()
			: this(false)
		{
		}

		/// <summary>
		/// With preInitialize only size and text are loaded from resources; the controls are
		/// created later in PostInitialize, so the page is cheap to list.
		/// </summary>
		public MeasuringPropertyPage(bool preInitialize)
		{
			if (preInitialize)
			{
				this.preInitialized = true;
				System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MeasuringPropertyPage));
				this.preInitSize = (Size)resources.GetObject("$this.Size");
				this.preInitText = resources.GetString("$this.Text");
			}
			else
			{
				this.InitializeControls();
			}
		}

		#region Standart dialog page behavior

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
		/// The preview controls share the property objects, so edits in them change the settings
		/// directly; only Permanent goes through UpdateDialogData.
		/// </summary>
		protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
		{
			MeasuringProperties props = this.Data as MeasuringProperties;
			if (props != null)
			{
				prvLineProps.LineProperties = props.LineProps;
				prvFillProps.FillProperties = props.FillProps;
			}

			base.OnInitDialogPage(sender, e);
		}

		/// <summary>
		/// Updates data between dialog page and data supplied by the dialog.
		/// Controls of the dialog page should contain current values of
		/// dialog data when updateDialogData is false; when updateDialogData
		/// is true values of controls should be supplied to the dialog
		/// data object.
		/// </summary>
		/// <param name="updateDialogData">If true then values of the
		/// controls should be set to the dialog data object.</param>
		/// <returns>True if succeeded, else false if a validation error occured.</returns>
		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			// If a single dialog page wants to update the
			// dialog data the other pages of the same object
			// (e.g. properties) are calling this method in a recursive
			// way.
			if (this.updatingDialogData)
			{
				return UpdateDialogDataResult.Succeeded;
			}

			MeasuringProperties props = this.Data as MeasuringProperties;
			if (props == null)
			{
				return UpdateDialogDataResult.Failed;
			}

			// The flag stops the recursive calls made by other pages of the same object while this
			// page copies values.
			this.updatingDialogData = true;
			UpdateDialogDataResult result;

			// False fills the controls from the data; true writes the controls back into the data.
			if (!updateDialogData)
			{
				// here we set the control values of the dialog page with
				// settings from the dialog data object
				chkPermanent.Checked = props.Permanent;

				result = UpdateDialogDataResult.Reset;
			}
			else
			{
				// here we set the dialog data object with settings from
				// the dialog controls
				props.Permanent = chkPermanent.Checked;

				result = UpdateDialogDataResult.Succeeded;
			}

			this.updatingDialogData = false;

			return result;
		}
		#endregion

		public override void PostInitialize()
		{
			base.PostInitialize();

			this.InitializeControls();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasuringPropertyPage));
			this.lblLine = new System.Windows.Forms.Label();
			this.lblFilling = new System.Windows.Forms.Label();
			this.chkPermanent = new System.Windows.Forms.CheckBox();
			this.prvLineProps = new Brivelin.CyGUI.Drawing.LinePropertiesPreview();
			this.prvFillProps = new Brivelin.CyCore.Graphics2D.FillPropertiesPreview();
			this.grpRepresnetation = new System.Windows.Forms.GroupBox();
			this.grpRepresnetation.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// lblLine
			// 
			resources.ApplyResources(this.lblLine, "lblLineProps");
			this.lblLine.Name = "lblLineProps";
			// 
			// lblFilling
			// 
			resources.ApplyResources(this.lblFilling, "lblFillProps");
			this.lblFilling.Name = "lblFillProps";
			// 
			// chkPermanent
			// 
			resources.ApplyResources(this.chkPermanent, "chkPermanent");
			this.chkPermanent.Name = "chkPermanent";
			// 
			// prvLineProps
			// 
			this.prvLineProps.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.prvLineProps, "prvLineProps");
			this.prvLineProps.Name = "prvLineProps";
			// 
			// prvFillProps
			// 
			this.prvFillProps.Cursor = System.Windows.Forms.Cursors.Hand;
			this.prvFillProps.FillProperties = null;
			resources.ApplyResources(this.prvFillProps, "prvFillProps");
			this.prvFillProps.Name = "prvFillProps";
			// 
			// grpRepresnetation
			// 
			this.grpRepresnetation.Controls.Add(this.lblFilling);
			this.grpRepresnetation.Controls.Add(this.prvFillProps);
			this.grpRepresnetation.Controls.Add(this.lblLine);
			this.grpRepresnetation.Controls.Add(this.prvLineProps);
			resources.ApplyResources(this.grpRepresnetation, "grpRepresentation");
			this.grpRepresnetation.Name = "grpRepresentation";
			this.grpRepresnetation.TabStop = false;
			// 
			// MeasuringPropertyPage
			// 
			this.Controls.Add(this.grpRepresnetation);
			this.Controls.Add(this.chkPermanent);
			this.Name = "MeasuringPropertyPage";
			resources.ApplyResources(this, "$this");
			this.grpRepresnetation.ResumeLayout(false);
			this.grpRepresnetation.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
