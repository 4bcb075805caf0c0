namespace Brivelin.CyCore.Measurement
{
	using System.ComponentModel;
	using System.Windows.Forms;

	using CyGUI.Base;
	using CyGUI.Controls;
	using CyGUI.Drawing;
	using CyUtil;

	/// <summary>
	/// Summary description for MeasureHeightPage.
	/// </summary>
	public class MeasureHeightPage : CyUserDialogPage
	{
		#region Constructors

		public MeasureHeightPage()
		{
			InitializeComponent();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Without MeasureProperties data the base initialisation is skipped entirely.
		/// </summary>
		protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
		{
			MeasureProperties measureProperties = Data as MeasureProperties;
			if (measureProperties == null)
			{
				return;
			}

			prvHeightGuideLinePr.LineProperties = measureProperties.SectionGuideLineProps;
			simpleFillProp.FillProperties = measureProperties.HeightFillProps;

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

			// This page only checks the data type; it has no controls of its own to copy, because
			// the previews edit the property objects directly.
			if (!(this.Data is MeasureProperties))
			{
				return UpdateDialogDataResult.Failed;
			}

			this.updatingDialogData = true;
			// The finally block resets the flag on both return paths.
			try
			{
				// here we set the control values of the dialog page with
				// settings from the dialog data object
				if (!updateDialogData)
				{
					return UpdateDialogDataResult.Reset;
				}
				else // here we set the dialog data object with settings from
				{    // the dialog controls
					return UpdateDialogDataResult.Succeeded;
				}
			}
			finally
			{
				this.updatingDialogData = false;
			}
		}

		/// <summary>
		/// React on non visual parameter change.
		/// </summary>
		private void simpleFillProp_PropertiesChanged(object sender, PropertiesPreviewEventArgs e)
		{
			base.OnNonVisualParamChanged(sender, e);
		}

		/// <summary>
		/// Both preview handlers only report a non-visual change so the dialog knows the data was
		/// modified.
		/// </summary>
		private void prvUniformFill_PropertiesChanged(object sender, PropertiesPreviewEventArgs e)
		{
			base.OnNonVisualParamChanged(sender, e);
		}
		#endregion

		#region  Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasureHeightPage));
			this.grpHeight = new System.Windows.Forms.GroupBox();
			this.simpleFillProp = new Brivelin.CyGUI.Drawing.SimpleFillPropertiesPreview();
			this.prvHeightGuideLinePr = new Brivelin.CyGUI.Drawing.LinePropertiesPreview();
			this.lblFilling = new System.Windows.Forms.Label();
			this.lblGuideLine = new System.Windows.Forms.Label();
			this.grpHeight.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// grpHeight
			// 
			this.grpHeight.Controls.Add(this.simpleFillProp);
			this.grpHeight.Controls.Add(this.prvHeightGuideLinePr);
			this.grpHeight.Controls.Add(this.lblFilling);
			this.grpHeight.Controls.Add(this.lblGuideLine);
			resources.ApplyResources(this.grpHeight, "grpMeasureHeight");
			this.grpHeight.Name = "grpMeasureHeight";
			this.grpHeight.TabStop = false;
			// 
			// simpleFillProp
			// 
			this.simpleFillProp.Cursor = System.Windows.Forms.Cursors.Hand;
			this.simpleFillProp.FillProperties = null;
			resources.ApplyResources(this.simpleFillProp, "prvFilling");
			this.simpleFillProp.Name = "prvFilling";
			this.simpleFillProp.TabStop = false;
			this.simpleFillProp.PropertiesChanged += new Brivelin.CyGUI.Drawing.PropertiesChangedEventHandler(this.prvUniformFill_PropertiesChanged);
			// 
			// prvHeightGuideLinePr
			// 
			this.prvHeightGuideLinePr.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.prvHeightGuideLinePr, "prvHeightGuideLineProps");
			this.prvHeightGuideLinePr.Name = "prvHeightGuideLineProps";
			this.prvHeightGuideLinePr.TabStop = false;
			this.prvHeightGuideLinePr.PropertiesChanged += new Brivelin.CyGUI.Drawing.PropertiesChangedEventHandler(this.simpleFillProp_PropertiesChanged);
			// 
			// lblFilling
			// 
			resources.ApplyResources(this.lblFilling, "lblFilling");
			this.lblFilling.Name = "lblFilling";
			// 
			// lblGuideLine
			// 
			resources.ApplyResources(this.lblGuideLine, "lblSectionGuideLine");
			this.lblGuideLine.Name = "lblSectionGuideLine";
			// 
			// MeasureHeightPage
			// 
			this.Controls.Add(this.grpHeight);
			this.Name = "MeasureHeightPage";
			resources.ApplyResources(this, "$this");
			this.grpHeight.ResumeLayout(false);
			this.grpHeight.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Attributes

		private GroupBox grpHeight;
		private Label lblFilling;
		private Label lblGuideLine;

		private SimpleFillPropertiesPreview simpleFillProp;
		private LinePropertiesPreview prvHeightGuideLinePr;

		#endregion
	}
}
