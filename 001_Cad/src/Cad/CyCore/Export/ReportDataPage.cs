using System.ComponentModel;
using System.IO;

using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;

using Cad.CyCore;

using Cad.CyUtil;
using Cad.CyUtil.IO;
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Infragistics.Win.Misc;

namespace Cad.CyCore.Export
{
	#region class ReportDataPage definitions

	/// <summary>
	/// A report dialog page.
	/// </summary>
	public class ReportDataPage : CyUserDialogPage
	{
		#region constructors

		/// <summary>
		/// Standard constructor
		/// </summary>
		public ReportDataPage() : this(false)
		{
			// nothing else to do
		}

		/// <summary>
		/// Constructs a new ReportDataPage instance.
		/// </summary>
		/// <param name="preInitialize">Usually the pre-initialization is performed automatically. Set this parameter to false to avoid pre-initialization.</param>
		public ReportDataPage(bool preInitialize)
		{
			// With pre-initialization, only size and text are read from resources and no controls
			// are built. PostInitialize builds them later.
			if ( preInitialize )
			{
                this.preInitialized = true;
				ResourceManager res_mgr = new ResourceManager(typeof(ReportDataPage));
				this.preInitSize = (System.Drawing.Size)res_mgr.GetObject("$this.Size");
				this.preInitText = res_mgr.GetString("$this.Text");
			}
			else
			{
				// The default constructor passes false, so the controls are built immediately.
				InitializeComponent();
			}
		}
		#endregion constructors

		#region overridden base methods

		/// <summary>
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

			base.Dispose(disposing);
		}
		#endregion overridden base methods

		#region component designer generated code

		/// <summary>
		/// OnApplyResources...
		/// </summary>
		private void InitializeComponent()
		{
			this.InitializeComponent2();
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent2()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportDataPage));
			this.reportDataControl	= new Cad.CyCore.Export.ReportDataControl();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// reportDataControl
			// 
			resources.ApplyResources(this.reportDataControl, "reportDataControl");
			// Set after ApplyResources, so it overrides any size from the resources.
			this.reportDataControl.MinimumSize = new System.Drawing.Size(272, 121);
			this.reportDataControl.Name = "reportDataControl";
			// 
			// ReportDataPage
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.reportDataControl);
			this.Name = "ReportDataPage";
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion component designer generated code

		#region general methods

		/// <summary>
		/// Change the display between normal and simple view.
		/// </summary>
		/// <param name="updateDialogData">If true, UpdateDialogData() is called after changing the view.</param>
		/// <returns>The UpdateDialogDataResult.</returns>
		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			// Check if data for updating are available
			if (this.updatingDialogData)
			{
				// This guards against re-entry while an update is running.
				return UpdateDialogDataResult.UpdatingDialogData;
			}
			else
			{
				this.updatingDialogData = true;
			}

			// exit if data is not of type requested - call from OnChangeViewMode with an 
			// uninitialized page!
			if ((!(base.Data is ReportData)) || (!(base.Data is ReportData)))
			{
				// The flag is reset on every exit path; otherwise later calls would always report
				// UpdatingDialogData.
				this.updatingDialogData = false;
				return UpdateDialogDataResult.WrongDataType;
			}
			// Return dialog result
			UpdateDialogDataResult result;
			if (updateDialogData)
			{
				// A true argument maps to Success and a false one to All.
				result = UpdateDialogDataResult.Success;
			}
			else
			{
				result = UpdateDialogDataResult.All;
			}

			this.updatingDialogData = false;
			return result;
		}
		#endregion general methods

		#region event handlers

		private void OnBtnFilesTemplateBrowseClicked(object sender, EventArgs e)
		{
			CyOpenFileDialog ofd = new CyOpenFileDialog(CyFileType.ReportTemplates, IOManager.IORegistry[CyFileType.ReportTemplates].Loaders);
			string path = IOManager.IORegistry[CyFileType.ReportTemplates].DefaultPaths[0].Path;
			ofd.InitialFolder = new FileSystemFolder(path);
			ofd.InitialFile = ((ReportData)base.Data).TemplateFile;
			ofd.ShowDialog(this);
		}
		#endregion event handlers

		#region overridden CyUserDialogPage members

		/// <summary>
		/// Gets information from the data model/database.
		/// </summary>
		public override void PostInitialize()
		{
			base.PostInitialize();
			// This builds the controls held back by the pre-initializing constructor.
			this.InitializeComponent2();
		}
		
		/// <summary>
		/// The dialog page has to initalize its data.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
		{
			base.OnInitDialogPage(sender, e);
			// The control is given settings only for ReportData. Otherwise it keeps none, and its
			// null-checked handlers do nothing.
			if(Data is ReportData)
			{
				this.reportDataControl.ReportSettings = Data as ReportData;
			}
		}
		#endregion overridden CyUserDialogPage members

		#region private members

		/// <summary>
		/// Containter for the controls.
		/// </summary>
		private ReportDataControl reportDataControl;
		private IContainer components = null;
		#endregion private members
	}
	#endregion class ReportDataPage definitions

	/// <summary>
	/// Loader class for the report templates
	/// </summary>
	public class ReportTemplateLoader : ILoader
	{
		/// <summary>
		/// Constructor that initializes the loaders attributes
		/// </summary>
		public ReportTemplateLoader()
		{
			// Capacity 1: the loader offers only the ".lst" template type.
			supportedFileTypes = new FileTypeDescriptionList(1);
			supportedFileTypes.Add(
				new FileTypeDescription(ResourceHelper.GetString("strTemplateReportFileDescription"),
				".lst"));
		}

		/// <summary>
		/// Name of this loader.
		/// </summary>
		public virtual string Name
		{
			// The name is a fixed string and is not taken from resources.
			get{return "Report Template Loader";}
		}

		/// <summary> 
		/// The supported file types.
		/// </summary>
		public virtual FileTypeDescriptionList SupportedFileTypes
		{
			get {return supportedFileTypes;}
		}

		/// <summary>
		/// The supported file type descriptions, here report templates (*.lst).
		/// </summary>
		private FileTypeDescriptionList supportedFileTypes;
	}
}
