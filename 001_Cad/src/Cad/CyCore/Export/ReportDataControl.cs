using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Cad.CyGUI;
using Cad.CyGUI.Controls;

using Cad.CyCore;

using Cad.CyUtil;
using Cad.CyUtil.IO;
using Infragistics.Win.Misc;

namespace Cad.CyCore.Export
{
	#region class ReportDataControl definition

	/// <summary>
	/// Form base class for forms using some controls used in 
	/// forms to export data.
	/// </summary>
	public class ReportDataControl : UserControl
	{

		#region constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ReportDataControl()
		{
			InitializeComponent();
		}
		#endregion constructors

		#region overridden base methods

		/// <summary>
		/// Display the template file path.
		/// </summary>

		protected override void OnLoad(EventArgs e)
		{
			if(reportSettings == null) return;

			// The tooltip is set only for a template file that exists.
			if(File.Exists(reportSettings.TemplateFile))
			{
				toolTip.SetToolTip(this.edtTemplateFile,reportSettings.TemplateFile);
			}
		}
		#endregion overridden base methods

		#region event handlers

		/// <summary>
		/// The user wants to choose another template file.
		/// </summary>
		private void OnEdtTemplateFileClick(object sender, EventArgs e)
		{
			if(reportSettings == null) return;
			CyOpenFileDialog ofd = new CyOpenFileDialog(CyFileType.ReportTemplates, IOManager.IORegistry[CyFileType.ReportTemplates].Loaders);
			// The chooser opens at the current template if it exists, otherwise in the first
			// default template folder.
			if(File.Exists(reportSettings.TemplateFile))
			{
				ofd.InitialFolder = new FileSystemFolder(Path.GetDirectoryName(reportSettings.TemplateFile));
				ofd.InitialFile = reportSettings.TemplateFile;
			}
			else
			{
				string path = IOManager.IORegistry[CyFileType.ReportTemplates].DefaultPaths[0].Path;
				ofd.InitialFolder = new FileSystemFolder(path);
			}

			if(ofd.ShowDialog(this) == DialogResult.OK)
			{
				// Settings, label and tooltip are updated together so they show the same path.
				reportSettings.TemplateFile = ofd.ChosenFile;
				edtTemplateFile.Text = ofd.ChosenFile;
				toolTip.SetToolTip(this.edtTemplateFile,reportSettings.TemplateFile);
			}
		}
		/// <summary>
		/// The user toggles whether the related app is launched after printing.
		/// </summary>
        private void OnChkShowExportFileCheckedChanged(object sender, EventArgs e)
		{
			if(reportSettings == null) return;
			reportSettings.LaunchApp = chkShowExportFile.Checked;
		}
		/// <summary>
		/// The user wants to see/edit the report template.
		/// </summary>
		private void OnUltraButtonClick(object sender, EventArgs e)
		{
			if(reportSettings == null) return;
			ReportWriter writer = reportSettings.Parent as ReportWriter;
			if(writer != null)
			{
				// The writer's settings are cloned first so they can be restored after the
				// designer run with the page's settings.
				object props = writer.Props.Clone();
				writer.Props.CopyValuesFrom(reportSettings);
				// open the designer with the current report settings
				writer.Write(ExportMode.Designer);
				// restore old report settings
				writer.Props.CopyValuesFrom(props as ReportData);
			}
		}
        #endregion event handlers

        #region public methods and properties

		/// <summary>
		/// Update the data in the dialog
		/// </summary>
		public void UpdateTemplateFile()
		{
			// ReportSettings must be set before this is called.
			edtTemplateFile.Text = reportSettings.TemplateFile;
			toolTip.SetToolTip(this.edtTemplateFile,reportSettings.TemplateFile);
		}

		/// <summary>
		/// Get/ Set all information that can be exported.
		/// </summary>
		public ReportData ReportSettings
		{
			set
			{
				// The reference is stored before Checked is set, because setting Checked raises
				// CheckedChanged, which writes LaunchApp into these settings.
				reportSettings = value;
				chkShowExportFile.Checked = reportSettings.LaunchApp;
				edtTemplateFile.Text = reportSettings.TemplateFile;
			}
		}

		/// <summary>
		/// Adds one single control to the page.
		/// </summary>
		public void AddControl(Control control)
		{
			grpFiles.Controls.Add(control);
			// The new control is placed 4 pixels below the lowest bottom edge in the group. For
			// example, a lowest bottom of 80 gives Top 84. The control is added first, so its own
			// current bottom counts too.
			control.Left = chkShowExportFile.Left;
			int top = 0;
			foreach (Control c in grpFiles.Controls)
			{
				if(top < c.Top + c.Height) top = c.Top + c.Height;
			}
			control.Top = top + 4;
		}

        #endregion public methods and properties

        #region windows form desginer

        /// <summary>
        /// Required designer variable.
        /// </summary>
		private System.ComponentModel.IContainer components = null;
        private CheckBox chkShowExportFile;
        private Label lblTemplate;
        private Cad.CyGUI.Controls.PathLabel edtTemplateFile;
        private UltraButton btnStartDesigner;
        private GroupBox grpFiles;
        private ToolTip toolTip;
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
			base.Dispose( disposing );
		}

		#region component designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportDataControl));
			this.btnStartDesigner = new UltraButton();
			this.chkShowExportFile = new System.Windows.Forms.CheckBox();
			this.lblTemplate = new System.Windows.Forms.Label();
			this.edtTemplateFile = new Cad.CyGUI.Controls.PathLabel();
			this.grpFiles = new System.Windows.Forms.GroupBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.grpFiles.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnStartDesigner
			// 
			this.btnStartDesigner.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Office2007RibbonButton;
			resources.ApplyResources(this.btnStartDesigner, "btnStartDesigner");
			this.btnStartDesigner.Name = "btnStartDesigner";
			this.btnStartDesigner.Click += new System.EventHandler(this.OnUltraButtonClick);
			// 
			// chkShowExportFile
			// 
			resources.ApplyResources(this.chkShowExportFile, "chkShowExportFile");
			this.chkShowExportFile.Name = "chkShowExportFile";
			this.chkShowExportFile.CheckedChanged += new System.EventHandler(this.OnChkShowExportFileCheckedChanged);
			// 
			// lblTemplate
			// 
			resources.ApplyResources(this.lblTemplate, "lblTemplate");
			this.lblTemplate.Name = "lblTemplate";
			// 
			// edtTemplateFile
			// 
			this.edtTemplateFile.BackColor = System.Drawing.SystemColors.Window;
			this.edtTemplateFile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.edtTemplateFile.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.edtTemplateFile, "edtTemplateFile");
			this.edtTemplateFile.Name = "edtTemplateFile";
			this.edtTemplateFile.Click += new System.EventHandler(this.OnEdtTemplateFileClick);
			// 
			// grpFiles
			// 
			resources.ApplyResources(this.grpFiles, "grpFiles");
			this.grpFiles.Controls.Add(this.lblTemplate);
			this.grpFiles.Controls.Add(this.btnStartDesigner);
			this.grpFiles.Controls.Add(this.edtTemplateFile);
			this.grpFiles.Controls.Add(this.chkShowExportFile);
			this.grpFiles.Name = "grpFiles";
			this.grpFiles.TabStop = false;
			// 
			// ReportDataControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.grpFiles);
			resources.ApplyResources(this, "$this");
			this.Name = "ReportDataControl";
			this.grpFiles.ResumeLayout(false);
			this.grpFiles.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion component designer generated code
        #endregion

        #region private properties

		/// <summary>
		/// Reference to the current report settings.
		/// </summary>
		private ReportData reportSettings;
		#endregion private properties
	}
	#endregion class ReportDataControl definition
}
