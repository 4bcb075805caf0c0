using Brivelin.CyCore.Collections;
using Brivelin.CyGUI;
using Brivelin.CyUtil;
using Brivelin.CyUtil.IO;
using combit.ListLabel21;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Brivelin.CyCore.Export
{
  /// <summary> Standard Report Template Exporter</summary>
  public class ReportWriter : IReportWriter, IWriter
  {
    /// <summary>
    ///   The one who creates the reports
    /// </summary>
    private ListLabel listLabel;

    /// <summary>
    /// Additional variables to export. Can include references to the main data.
    /// </summary>
    private readonly StringObjectDictionary extraVariables;

    /// <summary>
    ///   The report settings
    /// </summary>
    private ReportData props;

    /// <summary>
    /// Indicates whether the old (version 11) interfaces should be used (false = advanced binding - legacy = true).
    /// </summary>
    private readonly bool oldVersion;

    /// <summary>
    ///   A table of data to write.
    /// </summary>
    protected DataTable exportTable;

    /// <summary>
    ///   A list of data to write. Alternative to exportTable.
    /// </summary>
    protected object genericExportList;

    /// <summary>
    ///   A object with data to write (usually points to a property or field). Alternative to exportTable.
    /// </summary>
    protected object genericExportObject;

    /// <summary>
    ///   The supported file types to write.
    /// </summary>
    private readonly FileTypeDescriptionList fileTypesSupported;

    /// <summary>
    ///   Initializes a new instance of the <see cref = "ReportWriter" /> class.
    /// </summary>
    /// <param name="reportProps">The report props.</param>
    /// <param name="oldVersion">if set to <c>true</c> defaults to using the legacy Listlabel interfaces (version 11)</param>
    public ReportWriter ( ReportData reportProps, bool oldVersion = false )
    {
      // Sets reportProps.Parent to this writer, which ReportDataControl relies on to start the
      // designer. reportProps must not be null.
      exportTable = new DataTable ();
      props = reportProps;
      reportProps.Parent = this;
      this.oldVersion = oldVersion;
      extraVariables = new StringObjectDictionary ();

      fileTypesSupported = new FileTypeDescriptionList ();
      fileTypesSupported.Add ( new FileTypeDescription ( ResourceHelper.GetString ( "strPDFFileDescription" ), ".pdf" ) );
      // HTML is created with two extension slots that are filled in next. The entry just added is
      // always at Count - 1.
      fileTypesSupported.Add ( new FileTypeDescription ( ResourceHelper.GetString ( "strHTMLFileDescription" ), 2 ) );
      fileTypesSupported[fileTypesSupported.Count - 1].Extensions[0] = ".htm";
      fileTypesSupported[fileTypesSupported.Count - 1].Extensions[1] = ".html";
      fileTypesSupported.Add ( new FileTypeDescription ( ResourceHelper.GetString ( "strXLSFileDescription" ), ".xls" ) );
      fileTypesSupported.Add ( new FileTypeDescription ( ResourceHelper.GetString ( "strRTFFileDescription" ), ".rtf" ) );
    }

    private void lL_DefinePrintOptions(object sender, EventArgs e)
    {
        try
        {
            // Export parameters are keyed by the document type name, which also serves as printer
            // destination. Export.File gets only the file name part, while the path and full file
            // are set only when ExportFile is non-empty.
            var prefix = Props.DocType.ToString();
            
            listLabel.Core.LlXSetParameter(LlExtensionType.LlExtPrinter, prefix, "Export.File", Path.GetFileName(Props.ExportFile));
            if (!string.IsNullOrEmpty(Props.ExportFile))
            {
                listLabel.Core.LlXSetParameter(LlExtensionType.LlExtPrinter, prefix, "Export.Path", Path.GetDirectoryName(Props.ExportFile));
                listLabel.Core.LlPrintSetOptionString(LlPrintOptionString.LlPrintOptionsPrinterFile, Props.ExportFile);
            }
            listLabel.Core.LlPrintSetOptionString(LlPrintOptionString.LlPrintOptionsPrinterDestination, Props.DocType.ToString());
            listLabel.Core.LlXSetParameter(LlExtensionType.LlExtPrinter, prefix, "Export.Quiet", "1");
        }
        catch (Exception)
        {
        }
    }

    private void lL_ExpressionError(object sender, ExpressionErrorEventArgs e)
    {
      Logging.Log ( this, e.ErrorText );
    }

    /// <summary>
    /// Adds the extra variables at every new page definition, so each page can use them.
    /// </summary>
    private void lL_AutoDefineNewPage(object sender, AutoDefineNewPageEventArgs e)
    {
      foreach ( StringObjectPair pair in extraVariables )
        listLabel.Variables.Add ( pair.Key, pair.Value );
    }

    /// <summary>
    /// Asks for the export file. The default name is a resource string plus the lower-cased DocType
    /// name as extension. Returns false on cancel, leaving ExportFile unchanged.
    /// </summary>
    protected virtual bool GetExportFile ()
    {
      CySaveFileDialog loader = new CySaveFileDialog( CyUtil.IO.CyFileType.ReportExport, CyUtil.IO.IOManager.IORegistry[CyUtil.IO.CyFileType.ReportExport].Writers );
      if ( !String.IsNullOrEmpty ( Props.ExportFile ) )
        loader.InitialFile = Props.ExportFile;
      else
        loader.InitialFile = ResourceHelper.GetString ( "filMainDefaultOutput" ) + "." + this.props.DocType.ToString ().ToLower ();
      if ( loader.ShowDialog() != System.Windows.Forms.DialogResult.OK )
        return false;
      this.Props.ExportFile = loader.ChosenFile;
      return true;
    }

    /// <summary>
    /// Exports data according to current document type in ReportData.
    /// </summary>
    /// <returns>ExportError</returns>
    public virtual ExportError Write()
    {
      // Without a mode, the report is written in Printer mode.
      return Write(ExportMode.Printer);
    }

    /// <summary>
    /// Exports data according to current document type in ReportData.
    /// </summary>
    /// <returns>ExportError</returns>
    public virtual ExportError Write(ExportMode exportMode)
    {

      // InitReport runs first in every mode. It creates and binds the ListLabel instance that
      // StartDesigner also uses, so even the designer is refused with NoData when nothing is
      // bound.
      ExportError result = InitReport();
      if ( result != ExportError.None)
        return result;


      string template = Props.TemplateFile;
      bool customer = false;

      //Make sure the template project file exists,
      //otherwise try to find it in the default directory
      if ( !File.Exists ( template ))
      {
        // A relative template name is looked up in the first default template path. An absolute
        // one is kept as is by Path.Combine. customer becomes true when neither location has the
        // file or the check throws. TemplateFile must not be null here.
        template = Path.Combine ( IOManager.IORegistry[CyFileType.ReportTemplate].DefaultPaths[0].Path, template );
        try
        {
          if ( !File.Exists ( template ) )
            customer = true;
        }
        catch
        {
          customer = true;
        }
      }

      IntPtr parentWnd = IntPtr.Zero;
      if ( exportMode == ExportMode.Designer )
      {
        return StartDesigner();
      }

      // OpenWrite creates the export file if missing and throws when it is locked or ExportFile is
      // null or invalid, so such problems surface before printing.
      try
      {
        //test whether export file can by opened/created
        File.OpenWrite ( Props.ExportFile ).Close ();

        listLabel.Print ( 0, LlProject.List | LlProject.FileAlsoNew, template, customer, LlPrintMode.LlPrintNoPrintCancelDialog, LlBoxType.LlTypeWinAuto, parentWnd, "", false, "" );
      }
      catch ( Exception err )
      {
        // Exact type match, so subclasses of this exception end up as PrintErrorUnKnown.
        if ( err.GetType () == typeof ( LL_CannotCreateTempFile_Exception ) )
        {
          MessageBox.Show ( ResourceHelper.GetString("msgFileInUse").Replace("{0}", Props.ExportFile) );
          return ExportError.PrintErrorExportFile;
        }
        return ExportError.PrintErrorUnKnown;
      }

      // Launch the file that has been created
      if ( Props.LaunchApp )
      {
        // Starting the export file itself opens it with the application registered for its
        // extension. A failure returns AppError although the file was already written.
        Process process = new Process();
        // Configure the process using the StartInfo properties.
        process.StartInfo.Arguments = "";
        process.StartInfo.FileName = Props.ExportFile;
        try
        {
          process.Start ();
        }
        catch ( Exception err )
        {
          MessageBox.Show ( err.Message );
          return ExportError.AppError;
        }
      }
      // Return success
      return ExportError.None;
    }

    /// <summary>
    /// Initialize the report and fill it with data. 
    /// </summary>
    /// <returns>ExportError</returns>
    private ExportError InitReport()
    {
      
      // A new ListLabel is created on each call, and the handlers are attached before data
      // binding.
      listLabel = new ListLabel();
      // Set language
      try
      {
        // Only these three cultures set a language. Any other keeps the ListLabel default.
        switch ( System.Windows.Forms.Application.CurrentCulture.Name )
        {
          case "de-DE":
            listLabel.Language = LlLanguage.ggD_German;
            break;
          case "en-GB":
            listLabel.Language = LlLanguage.ggD_English;
            break;
          case "fr-FR":
            listLabel.Language = LlLanguage.ggD_French;
            break;
        }
      }
      catch
      {
        // Error setting language
      }
      listLabel.DefinePrintOptions += new DefinePrintOptionsHandler ( lL_DefinePrintOptions );
      listLabel.ExpressionError += new ExpressionErrorHandler ( lL_ExpressionError );
      listLabel.AutoDefineNewPage += new AutoDefineNewPageHandler ( lL_AutoDefineNewPage );

      listLabel.LicensingInfo = "LICENSING-INFO-PLACEHOLDER";


      // Data source priority is a table with at least one row and column, then the generic list,
      // then the single object. With none of them NoData is returned.
      if ( exportTable!= null && exportTable.Rows.Count > 0 && exportTable.Columns.Count > 0 )
      {
        // oldVersion selects the legacy binding interfaces instead of advanced binding.
        listLabel.AdvancedDataBinding = !oldVersion;
        listLabel.SetDataBinding ( exportTable, string.Empty );

      }
      else if ( genericExportList!= null)
      {
        listLabel.LegacyEnumBinding = oldVersion;//Legacy mode - always bound since publishable object should be an instance property
        listLabel.AutoMasterMode = LlAutoMasterMode.Bound;
        listLabel.SetDataBinding ( genericExportList, string.Empty ); 
      }
      else if ( genericExportObject != null)
      {
        listLabel.SetDataBinding ( genericExportObject, string.Empty ); 
      }
      else
      {
        return ExportError.NoData;
      }
      return ExportError.None;
    }

    /// <summary>Start the report designer</summary>
    public virtual ExportError StartDesigner ()
    {
      // Needs listLabel created by InitReport, as Write does before calling this. The template is
      // resolved the same way as in Write.
      string template = Props.TemplateFile;
      bool customer = false;

      //Make sure the template project file exists,
      //otherwise try to find it in the default directory
      if ( !File.Exists ( template ) )
      {
        template = Path.Combine ( IOManager.IORegistry[CyFileType.ReportTemplate].DefaultPaths[0].Path, template );
        try
        {
          if ( !File.Exists ( template ) )
            customer = true;
        }
        catch
        {
          customer = true;
        }
      }

      listLabel.AutoProjectFile = Props.TemplateFile;

      try
      {
        listLabel.Design ( 0, IntPtr.Zero, "", LlProject.List | LlProject.FileAlsoNew, template, customer );
      }
      catch ( Exception err )
      {
        // Only a user abort is reported. Any other exception from the designer yields None.
        if ( err.GetType () == typeof ( LL_User_Aborted_Exception ) )
        {
          return ExportError.UserAborted;
        }
      }
      return ExportError.None;
    }

    /// <summary>Fills the export variables with data of the active document</summary>
    public virtual void CreateProjectData ()
    {
      // Replaces all export variables. With no active document the dictionary stays empty. Keys
      // are localized resource strings.
      ExportVariables.Clear ();
      Document doc = Application.ActiveDocument;
      if ( doc != null )
      {
        ExportVariables.Add ( ResourceHelper.GetString ( "strProjectName" ), doc.DocumentName );
        ExportVariables.Add ( ResourceHelper.GetString ( "strDocumentFileName" ), doc.DocumentFileName );
      }
    }

    #region Public access properties

    public StringObjectDictionary ExportVariables
    {
      get
      {
        return extraVariables;
      }
    }

    public DataTable ExportTable
    {
      get { return exportTable; }
      set { exportTable = value; }
    }

    /// <summary>
    /// Setting Props does not update the Parent link made in the constructor.
    /// </summary>
    public virtual ReportData Props
    {
      get { return props; }
      set { props = value; }
    }

    #endregion

    #region IWriter Members

    public virtual string Name
    {
      get { return "Report Writer"; }
    }

    public virtual FileTypeDescriptionList SupportedFileTypes
    {
      get { return fileTypesSupported; }
    }

    WriterOptions IWriter.WriterOptions
    {
      get { return null; }
    }

    #endregion
  }
}
