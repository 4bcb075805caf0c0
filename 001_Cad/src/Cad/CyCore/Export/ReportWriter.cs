/*
 * Exports report data through List & Label. Write first runs Initialize, which builds a fresh
 * ListLabel engine, picks its language from the UI culture, hooks three events and binds one data
 * source. Write then resolves the template and either opens the designer or prints in export mode
 * to Props.ExportFile, optionally launching that file afterwards. While printing, the engine calls
 * OnDefinePrintOptions to get the export format, target file and quiet flag. It also calls
 * OnAutoDefineNewPage to get the variables that CreateProjectData placed in the export-variable
 * dictionary. Failures come back as ExportError values rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyCore.Tools;
using Cad.CyGUI.Base;
using Cad.CyUtil.IO;
using Cad.CyUtil;
using combit.ListLabel21;
using Cad.CyCore.Collections;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;

namespace Cad.CyCore.Export
{
	public class ReportWriter :
        IReportWriter, IWriter
    {
		#region Private data

		/// <summary>
		/// Replaced by a new instance on each Initialize call, so every Write gets freshly
		/// subscribed handlers and a fresh data binding.
		/// </summary>
		private ListLabel _listlabel;
		/// <summary>
		/// Name/value pairs filled by CreateProjectData and pushed into the engine's variables on
		/// every new page.
		/// </summary>
		private readonly StringObjectDictionary _exportVariables;
	    private ReportData _props;
	    private readonly bool _oldVersion;
	    private readonly FileTypeDescriptionList _fileTypeDescriptions;
	    /// <summary>
	    /// Created empty in the constructor, so Initialize binds it only once a caller has filled
	    /// it with at least one row and one column; otherwise the generic list or object is tried.
	    /// </summary>
	    protected DataTable exportTable;
	    protected object genericExportList;
	    protected object genericExportObject;

		#endregion

	    public ReportWriter(ReportData reportProps, bool oldVersion = false)
		{
		    _props = reportProps;
			_oldVersion = oldVersion;
			// Back-link from the report data to this writer.
			reportProps.Parent = this;
			_exportVariables = new StringObjectDictionary();
			exportTable = new DataTable();
		    _fileTypeDescriptions = new FileTypeDescriptionList();
            _fileTypeDescriptions.Add(new FileTypeDescription(ResourceHelper.GetString("strPDFFileDescription"), ".pdf"));
            // The count 2 gives the HTML entry two extension slots, which the next two lines fill
            // with .htm and .html.
            _fileTypeDescriptions.Add(new FileTypeDescription(ResourceHelper.GetString("strHTMLFileDescription"), 2));
			_fileTypeDescriptions[_fileTypeDescriptions.Count - 1].Extensions[0] = ".htm";
            _fileTypeDescriptions[_fileTypeDescriptions.Count - 1].Extensions[1] = ".html";
            _fileTypeDescriptions.Add(new FileTypeDescription(ResourceHelper.GetString("strXLSFileDescription"), ".xls"));
            _fileTypeDescriptions.Add(new FileTypeDescription(ResourceHelper.GetString("strRTFFileDescription"), ".rtf"));
		}

	    #region LLEvents

		private void OnDefinePrintOptions(object sender, EventArgs e)
		{
			try
			{
				String sDocType = Props.DocType.ToString();
                // Export.File receives only the file name part; the directory goes separately into
                // Export.Path below.
                _listlabel.Core.LlXSetParameter(LlExtensionType.Export, sDocType, "Export.File", Path.GetFileName(Props.ExportFile));
                // With no export file only the name parameter is set, and no path or output file
                // name is passed to the engine.
                if (!String.IsNullOrEmpty(Props.ExportFile))
                {
                    _listlabel.Core.LlXSetParameter(LlExtensionType.Export, sDocType, "Export.Path", Path.GetDirectoryName(Props.ExportFile));
                    _listlabel.Core.LlPrintSetOptionString(LlPrintOptionString.LlPrintOptionOutputFileName, Props.ExportFile);    
                }
			    _listlabel.Core.LlPrintSetOptionString(LlPrintOptionString.Export, Props.DocType.ToString());
			    // Quiet mode keeps the export from showing its own options dialog while printing.
			    _listlabel.Core.LlXSetParameter(LlExtensionType.Export, sDocType, "Export.Quiet", "1");
			}
			catch(Exception)
			{
                // Silently accept export errors of this type, user will see the error later on in ExportFile(...)
			}
		}

		private void OnExpressionError(object sender, ExpressionErrorEventArgs e)
		{
			// Expression errors from the template are only logged here; nothing is shown to the
			// user.
			Logging.Log(this, e.ErrorText);
		}

		private void OnAutoDefineNewPage(object sender, AutoDefineNewPageEventArgs aeea)
		{
			// Runs at each automatic new page, so the same variables are registered again for
			// every page; an empty dictionary adds nothing.
			foreach (StringObjectPair pair in _exportVariables)
			{
				_listlabel.Variables.Add(pair.Key, pair.Value);
			}
		}
	    
		#endregion
	    
		/// <summary>
		/// determines the export file (ChosenFile)
		/// </summary>
		/// <returns>true if ChosenFile is ready for export and the user did not cancel</returns>
		protected virtual bool GetExportFile()
		{
		    // decide output target
		    CySaveFileDialog sfd = new CySaveFileDialog(CyFileType.Render, IOManager.IORegistry[CyFileType.Render].Writers);
		    // A null or empty ExportFile falls back to the default name; for example, a DocType
		    // named PDF yields the default output name plus ".pdf".
		    if (!(Props.ExportFile == null || Props.ExportFile.Length <= 0))
		    {
		        sfd.InitialFile = Props.ExportFile;
		    }
		    else
		        sfd.InitialFile = ResourceHelper.GetString("filMainDefaultOutput") + "." +
		                          _props.DocType.ToString().ToLower();

            // Any result other than OK, including cancel, leaves Props.ExportFile unchanged and
            // returns false.
            if (sfd.ShowDialog() != DialogResult.OK)
		        return false;
		    Props.ExportFile = sfd.ChosenFile;
			return true;
		}
        
		/// <summary>
		/// Export documents to output target
		/// </summary>	
		public virtual ExportError Write()
		{
			// Every mode except Designer reaches the same export print below, so Printer mode
			// behaves as a plain export.
			return Write(ExportMode.Printer);
		}

        public virtual ExportError Write(ExportMode exportMode)
        {
            // Initialize must run first because it creates the engine and binds the data; NoData
            // or any other error stops here, before the template is touched.
            ExportError result = Initialize();

            if (result != ExportError.None)
                return result;

            string templateFileName = Props.TemplateFile;
            bool standardTemplate = false;

            // A template path that does not exist is retried inside the first default
            // report-template folder; if that also fails, or the check throws, standardTemplate is
            // passed to the engine as true.
            if (!File.Exists(templateFileName))
            {
                templateFileName =
                    Path.Combine(IOManager.IORegistry[CyFileType.TemplateReport].DefaultPaths[0].Path, templateFileName);
                try
                {
                    if (!File.Exists(templateFileName))
                    {
                        standardTemplate = true;
                    }
                }
                catch
                {
                    standardTemplate = true;
                }
            }
            IntPtr hPreview = IntPtr.Zero;
            // Designer mode skips the export file entirely and resolves the template again inside
            // StartDesigner.
            if (exportMode == ExportMode.Designer)
            {
                return StartDesigner();
            }

            try
            {
                // Opening the target for writing and closing it at once creates the file and turns
                // a missing, locked or unwritable path into an exception before printing starts;
                // every exception except the temp-file one becomes PrintErrorUnKnown.
                File.OpenWrite(Props.ExportFile).Close();
                _listlabel.Print(0, LlProject.List | LlProject.FileAlsoNew, templateFileName, standardTemplate, LlPrintMode.Export, LlBoxType.EmptyWait, hPreview, "", false, "");
            }
            catch (Exception e)
            {
                // Exact type comparison, so only this exception type, not a subclass, produces the
                // file-in-use message.
                if (e.GetType() == typeof(LL_CannotCreateTempFile_Exception))
                {
                    MessageBox.Show(ResourceHelper.GetString("msgFileInUse").Replace("{0}", Props.ExportFile));
                    return ExportError.PrintErrorExportFile;
                }

                return ExportError.PrintErrorUnKnown;
            }
            // The exported file itself is passed as the process file name, so the system opens it
            // with its associated application; a start failure is shown and returned as AppError
            // even though the export already succeeded.
            if (Props.LaunchApp)
            {
                Process pApp = new Process();
                pApp.StartInfo.Arguments = "";
                pApp.StartInfo.FileName = Props.ExportFile;
                try
                {
                    pApp.Start();
                }
                catch (Exception stExc)
                {
                    MessageBox.Show(stExc.Message);
                    return ExportError.AppError;
                }
            }
            return ExportError.None;
        }

	    private ExportError Initialize()
	    {
	        _listlabel = new ListLabel();
	        try
	        {
	            // Only German, British English and French cultures set the language; any other
	            // culture keeps the engine default, and a failure while setting it is ignored.
	            switch (System.Windows.Forms.Application.CurrentCulture.Name)
	            {
	                case "de-DE":
	                    _listlabel.Language = LlLanguage.German;
	                    break;
	                case "en-GB":
	                    _listlabel.Language = LlLanguage.English;
	                    break;
	                case "fr-FR":
	                    _listlabel.Language = LlLanguage.Français;
	                    break;
	                default:
	                    break;
	            }
	        }
	        catch
	        {
	        }

	        // and, finally, the usual suspects...
	        _listlabel.DefinePrintOptions += OnDefinePrintOptions;
	        _listlabel.ExpressionError += OnExpressionError;
	        _listlabel.AutoDefineNewPage += OnAutoDefineNewPage;
	        _listlabel.LicensingInfo = "<LISTLABEL_LICENSING_INFO>";
	        // Binding priority: a DataTable with rows and columns wins, then the generic list,
	        // then the single object; with none of them the export stops with NoData.
	        if ((exportTable != null) && exportTable.Rows.Count > 0 && exportTable.Columns.Count > 0)
	        {
	            // The old-version flag switches between advanced binding for tables and legacy
	            // enumeration binding for lists.
	            _listlabel.AdvancedDataBinding = !_oldVersion;
                _listlabel.SetDataBinding(exportTable, string.Empty);
	        }
	        else if (genericExportList != null)
	        {
	            _listlabel.LegacyEnumBinding = _oldVersion;
                _listlabel.AutoMasterMode = LlAutoMasterMode.AsVariables;
	            _listlabel.SetDataBinding(genericExportList, string.Empty);
	        }
            else if(genericExportObject != null)
	        {
                _listlabel.SetDataBinding(genericExportObject, string.Empty);
	        }
	        else
	        {
	            return ExportError.NoData;
	        }

	        return ExportError.None;
	    }

	    /// <summary>
	    /// Relies on the _listlabel instance created by Initialize, which Write runs before calling
	    /// here; template resolution repeats the rule used in Write.
	    /// </summary>
	    public virtual ExportError StartDesigner()
        {
            string templateFileName = Props.TemplateFile;
            bool standardTemplate = false;

            if (!File.Exists(templateFileName))
            {
                templateFileName =
                    Path.Combine(IOManager.IORegistry[CyFileType.TemplateReport].DefaultPaths[0].Path, templateFileName);
                try
                {
                    if (!File.Exists(templateFileName))
                    {
                        standardTemplate = true;
                    }
                }
                catch
                {
                    standardTemplate = true;
                }
            }

            // for not existing Project disables the open Project dialog, you need also IRP set
            _listlabel.AutoProjectFile = Props.TemplateFile;
            try
            {
                _listlabel.Design(0, IntPtr.Zero, "", LlProject.List | LlProject.FileAlsoNew, templateFileName, standardTemplate);
            }
            catch (Exception e)
            {
                // Only a user abort is reported; any other design exception is swallowed and the
                // method still returns None.
                if (e.GetType() == typeof(LL_User_Aborted_Exception))
                {
                    return ExportError.UserAborted;
                }
            }
            return ExportError.None;
        }

	    /// <summary>
		/// creates project specific export data which can be exported
		/// into a template file which does not declare such information
		/// </summary>
		public virtual void CreateProjectData()
		{
			// adding some project specific data to the generated file name
			ExportVariables.Clear();
			// With no active document the dictionary stays empty after the Clear above.
			Document pActiveDocument = Application.ActiveDocument;
			if(pActiveDocument != null)
			{
				// some very simple info to begin with
				ExportVariables.Add(new StringObjectPair(ResourceHelper.GetString("strProjectName"), pActiveDocument.DocumentName));
				// Keys are localized resource strings, so the variable names a template sees
				// depend on the UI language.
				ExportVariables.Add(new StringObjectPair(ResourceHelper.GetString("strDocumentFileName"), pActiveDocument.DocumentFileName));
		    }
		}

		#region Accessor methods

		public StringObjectDictionary ExportVariables
		{
			get
			{
				return _exportVariables;
			}
		}

		/// <summary>
		/// Filling this table before Write decides whether Initialize uses table binding.
		/// </summary>
		public DataTable ExportTable
		{
			get
			{
				return exportTable;
			}
			set
			{
				exportTable = value;
			}
		}

		public virtual ReportData Props
		{
			get
			{
				return _props;
			}
			set
			{
				_props = value;
			}
		}

		public virtual string Name
		{
			get
			{
				return "Report Writer";
			}
		}

	    public virtual FileTypeDescriptionList SupportedFileTypes
	    {
            get { return _fileTypeDescriptions; }
	    }

        /// <summary>
        /// Explicit implementation returning null, so this writer offers no writer options.
        /// </summary>
        WriterOptions IWriter.WriterOptions
        {
            get { return null; }
        }

	    #endregion
	}
}
