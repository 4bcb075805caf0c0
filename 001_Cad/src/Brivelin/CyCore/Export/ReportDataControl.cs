/*
 * Lets the user edit a ReportData object that is supplied through ReportSettings. A clickable path
 * label picks the template file, and a check box sets LaunchApp. A button runs the owning
 * ReportWriter in designer mode using this control's values. Every handler writes straight into
 * the supplied ReportData and does nothing while none has been set. AddControl lets callers append
 * extra editors below the existing controls in the group box.
 */
using Brivelin.CyGUI;
using Brivelin.CyGUI.Controls;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using System;
using System.Windows.Forms;

namespace Brivelin.CyCore.Export
{
  /// <summary> User control for editing report specific data </summary>
  public class ReportDataControl : UserControl
  {
    /// <summary>
    /// The settings being edited. ReportSettings assigns the caller's object itself, so every
    /// change made here is visible to its owner at once.
    /// </summary>
    private ReportData pnRepDat;
    private System.ComponentModel.IContainer components = null;
    private CheckBox pnChkLaunchApp;
    private Label label1;
    private PathLabel pnTplLabel;
    private Infragistics.Win.Misc.UltraButton pnButton;
    private GroupBox groupBox1;
    private ToolTip toolTip1;
    public ReportDataControl ()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The tooltip is set only if the template path names an existing file when the control loads.
    /// Otherwise the label shows the path without a tooltip.
    /// </summary>
    protected override void OnLoad ( EventArgs e )
    {
      if ( pnRepDat == null )
        return;
      if ( System.IO.File.Exists ( pnRepDat.TemplateFile ) )
        toolTip1.SetToolTip ( pnTplLabel, pnRepDat.TemplateFile );
    }

    private void pnTplLabel_Click ( object sender, System.EventArgs e )
    {
      if ( pnRepDat == null )
        return;
      // The dialog offers only the loaders registered for report templates, such as
      // ReportTemplateLoader's ".lst" type.
      CyOpenFileDialog pnLoader = new CyOpenFileDialog( CyUtil.IO.CyFileType.ReportTemplate, CyUtil.IO.IOManager.IORegistry[CyUtil.IO.CyFileType.ReportTemplate].Loaders );
      // If the current template exists, the dialog opens in that file's folder with the file
      // preselected.
      if ( System.IO.File.Exists ( pnRepDat.TemplateFile ) )
      {
        pnLoader.InitialFolder = new CyUtil.IO.FileSystemFolder ( System.IO.Path.GetDirectoryName ( pnRepDat.TemplateFile ) );
        pnLoader.InitialFile = pnRepDat.TemplateFile;
      }
      else
      {
        // Otherwise the dialog falls back to the first default path registered for report
        // templates, so that registry entry needs at least one default path.
        string iniPath = CyUtil.IO.IOManager.IORegistry[CyUtil.IO.CyFileType.ReportTemplate].DefaultPaths[0].Path;
        pnLoader.InitialFolder = new CyUtil.IO.FileSystemFolder ( iniPath );
      }
      // On cancel the template, label and tooltip all stay unchanged.
      if ( pnLoader.ShowDialog ( this ) == DialogResult.OK )
      {
        pnRepDat.TemplateFile = pnLoader.ChosenFile;
        pnTplLabel.Text = pnLoader.ChosenFile;
        toolTip1.SetToolTip ( pnTplLabel, pnRepDat.TemplateFile );
      }
    }

    private void pnChkLaunchApp_CheckedChanged ( object sender, System.EventArgs e )
    {
      if ( pnRepDat == null )
        return;
      pnRepDat.LaunchApp = pnChkLaunchApp.Checked;
    }

    private void pnButton_Click ( object sender, System.EventArgs e )
    {
      if ( pnRepDat == null )
        return;
      // ReportWriter's constructor sets Parent to itself. Settings without a ReportWriter parent
      // make this button do nothing.
      ReportWriter reportWriter = pnRepDat.Parent as ReportWriter;
      if ( reportWriter != null )
      {
        // The writer's current settings are cloned, then overwritten with this control's values so
        // the designer opens the edited template. They are copied back after Write returns, which
        // leaves the writer's own settings as they were.
        object reportSettings = reportWriter.Props.Clone ();
        reportWriter.Props.CopyValuesFrom ( pnRepDat );
        reportWriter.Write ( ExportMode.Designer );
        reportWriter.Props.CopyValuesFrom ( ( ReportData ) reportSettings );
      }
    }
    /// <summary>
    /// Refreshes the label and tooltip after TemplateFile was changed elsewhere. ReportSettings
    /// must have been set first.
    /// </summary>
    public void UpdateTemplateFile ()
    {
      pnTplLabel.Text = pnRepDat.TemplateFile;
      toolTip1.SetToolTip ( pnTplLabel, pnRepDat.TemplateFile );
    }
    #region Public access properties

    /// <summary>
    /// Set-only. The value must not be null because it is read at once. Setting Checked can raise
    /// CheckedChanged, which only writes the same LaunchApp value back.
    /// </summary>
    public ReportData ReportSettings
    {
      set
      {
        pnRepDat = value;
        pnChkLaunchApp.Checked = pnRepDat.LaunchApp;
        pnTplLabel.Text = pnRepDat.TemplateFile;
      }
    }

    /// <summary>
    /// The new control is added before the scan, so its own bottom edge counts too. For example, if
    /// the lowest bottoms are 43 and 70, its Top becomes 74.
    /// </summary>
    public void AddControl ( Control control )
    {
      groupBox1.Controls.Add ( control );
      control.Left = pnChkLaunchApp.Left;
      int controlTop = 0;
      foreach ( Control c in groupBox1.Controls )
      {
        if ( controlTop < c.Top + c.Height )
          controlTop = c.Top + c.Height;
      }
      control.Top = controlTop + 4;
    }

    #endregion

    #region Component Designer generated code

    /// <summary> Required method for Designer support - do not modify the contents of this method with the code editor. </summary>
    private void InitializeComponent ()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportDataControl));
      this.pnButton = new Infragistics.Win.Misc.UltraButton();
      this.pnChkLaunchApp = new System.Windows.Forms.CheckBox();
      this.label1 = new System.Windows.Forms.Label();
      this.pnTplLabel = new Brivelin.CyGUI.Controls.PathLabel();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnStartDesigner
      // 
      this.pnButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Office2007Button;
      resources.ApplyResources(this.pnButton, "btnStartDesigner");
      // The Name matches the resource key used just above, as it does for the other designer
      // controls below.
      this.pnButton.Name = "btnStartDesigner";
      this.pnButton.Click += new System.EventHandler(this.pnButton_Click);
      // 
      // chkShowExportFile
      // 
      resources.ApplyResources(this.pnChkLaunchApp, "chkShowExportFile");
      this.pnChkLaunchApp.Name = "chkShowExportFile";
      this.pnChkLaunchApp.CheckedChanged += new System.EventHandler(this.pnChkLaunchApp_CheckedChanged);
      // 
      // lblTemplate
      // 
      resources.ApplyResources(this.label1, "lblTemplate");
      this.label1.Name = "lblTemplate";
      // 
      // edtTemplateFile
      // 
      this.pnTplLabel.BackColor = System.Drawing.SystemColors.Window;
      this.pnTplLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.pnTplLabel.Cursor = System.Windows.Forms.Cursors.Hand;
      resources.ApplyResources(this.pnTplLabel, "edtTemplateFile");
      this.pnTplLabel.Name = "edtTemplateFile";
      this.pnTplLabel.Click += new System.EventHandler(this.pnTplLabel_Click);
      // 
      // grpFiles
      // 
      resources.ApplyResources(this.groupBox1, "grpFiles");
      this.groupBox1.Controls.Add(this.label1);
      this.groupBox1.Controls.Add(this.pnButton);
      this.groupBox1.Controls.Add(this.pnTplLabel);
      this.groupBox1.Controls.Add(this.pnChkLaunchApp);
      this.groupBox1.Name = "grpFiles";
      this.groupBox1.TabStop = false;
      // 
      // ReportDataControl
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add(this.groupBox1);
      resources.ApplyResources(this, "$this");
      this.Name = "ReportDataControl";
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    /// <summary> Clean up any resources being used. </summary>
    protected override void Dispose ( bool disposing )
    {
      // components owns toolTip1, so disposing it releases the tooltip.
      if ( disposing && components != null )
        components.Dispose ();
      base.Dispose ( disposing );
    }

    #endregion
  }
}
