/*
 * A dialog page that hosts a single ReportDataControl and binds it to the page's Data when that
 * Data is a ReportData. Construction has two modes. With preInitialize true, only the size and
 * title are read from resources, and the controls are built later in PostInitialize. With false,
 * the controls are built at once. When the page is initialized, Data is passed to the control,
 * which edits the ReportData in place.
 */
using Brivelin.CyGUI.Base;
using System;
using System.Resources;

namespace Brivelin.CyCore.Export
{
  public class ReportDataPage : CyUserDialogPage
  {
    #region Interface control variables

    /// <summary>
    /// This stays null in pre-initialized mode until PostInitialize builds the controls.
    /// </summary>
    private ReportDataControl reportDataControl;

    #endregion

    #region Constructor and destructor

    /// <summary>Plain constructor (no parameters)</summary>
    public ReportDataPage () : this ( false )
    {
    }

    /// <summary>Constructor</summary>
    /// <param name = "preInitialize"></param>
    public ReportDataPage ( bool preInitialize )
    {
      if ( preInitialize )
      {
        // preInitialized, preInitSize and preInitText are not declared in this class. They carry
        // the size and title that the base page needs before the controls exist.
        preInitialized = true;

        // Load some of the initialized properties that are needed at top level...
        // ... here: size and title
        ResourceManager resources = new ResourceManager ( typeof ( ReportDataPage ) );
        // These are the same resource keys that ApplyResources uses for the page, so the early
        // size and title match the fully built page.
        preInitSize = ( System.Drawing.Size ) ( resources.GetObject ( "$this.Size" ) );
        preInitText = resources.GetString ( "$this.Text" );
      }
      else
      {
        // Normal initialization
        InitializeComponent ();
      }
    }

    private System.ComponentModel.IContainer components = null;

    /// <summary>Clean up any resources being used</summary>
    protected override void Dispose ( bool disposing )
    {
      if ( disposing && components != null )
        components.Dispose ();

      base.Dispose ( disposing );
    }

    #endregion

    #region User interface code

    /// <summary>
    /// The indirection keeps the designer-generated body separate. It is reached from the
    /// constructor or from PostInitialize.
    /// </summary>
    private void InitializeComponent ()
    {
      InitializeComponentCode ();
    }

    /// <summary>
    /// Required method for Designer support - do not modify the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponentCode ()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportDataPage));
      this.reportDataControl = new ReportDataControl();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      this.SuspendLayout();
      // 
      // reportDataControl
      // 
      resources.ApplyResources(this.reportDataControl, "reportDataControl");
      // This keeps the hosted editor at 272 by 121 pixels or larger, whatever the resources
      // specify.
      this.reportDataControl.MinimumSize = new System.Drawing.Size(272, 121);
      this.reportDataControl.Name = "reportDataControl";
      // 
      // $this
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.reportDataControl);
      this.Name = "ReportDataPage";
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    #region Update dialog page with respect to data controlled

    protected override UpdateDialogDataResult UpdateDialogData ( bool updateDialogData )
    {
      // Re-entrancy guard: a nested call returns at once and leaves the flag as it is.
      if ( updatingDialogData )
        return UpdateDialogDataResult.InternallyFailedNoUpdate;
      updatingDialogData = true;
      // The flag is cleared before this early exit so that later updates are not blocked.
      if ( !( Data is ReportData ) )
      {
        updatingDialogData = false;
        return UpdateDialogDataResult.Failed;
      }

      UpdateDialogDataResult resultType;
      // True means the dialog is refreshed from the data, and false means the reverse. Nothing is
      // copied in either case, because the control already writes into the ReportData.
      if ( updateDialogData )
      {
        resultType = UpdateDialogDataResult.UpdatedDialog;
      }
      else
      {
        resultType = UpdateDialogDataResult.UpdatedData;
      }
      updatingDialogData = false;

      return resultType;
    }

    #endregion

    /// <summary>Show report template file dialog</summary>
    private void btnPlace_Click ( object sender, EventArgs e )
    {
      // Opens in the first default template folder, with the current template preselected.
      CyGUI.CyOpenFileDialog loader = new CyGUI.CyOpenFileDialog( CyUtil.IO.CyFileType.ReportTemplate, CyUtil.IO.IOManager.IORegistry[CyUtil.IO.CyFileType.ReportTemplate].Loaders );
      string iniPath = CyUtil.IO.IOManager.IORegistry[CyUtil.IO.CyFileType.ReportTemplate].DefaultPaths[0].Path;
      loader.InitialFolder = new CyUtil.IO.FileSystemFolder ( iniPath );
      loader.InitialFile = ( Data as ReportData ).TemplateFile;
      loader.ShowDialog ( this );
    }

    #region Event handling

    /// <summary>Our initial initializing</summary>
    public override void PostInitialize ()
    {
      // The base runs first, then the controls are built, so reportDataControl exists before
      // OnInitDialogPage assigns its settings.
      base.PostInitialize ();
      InitializeComponent ();
    }

    /// <summary>Initialize our page</summary>
    protected override void OnInitDialogPage ( object sender, CyInitDialogEventArgs e )
    {
      base.OnInitDialogPage ( sender, e );
      // Assigning ReportSettings pushes LaunchApp and TemplateFile into the control. For other
      // Data types the control stays unbound and its handlers do nothing.
      if ( Data is ReportData )
        reportDataControl.ReportSettings = ( Data as ReportData );
    }

    #endregion
  }
}
