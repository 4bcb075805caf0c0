using System;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Cad.CyGUI.Base;

using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.IO;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Export
{
	/// <summary>
	/// This class holds the data for dialog defined by the ReportDataPage class.
	/// </summary>
	[Serializable]
	public class ReportData : CyDialogData, ICyDialogPageProvider, ICyDialogDefaultsProvider
	{
		#region constructors

		/// <summary>
		/// Set all properties to default values.
		/// </summary>
		public ReportData()
		{
			// These defaults match the fallbacks used in ReadDefaults.
			docType		= ExportType.PDF;
			exportFile	= string.Empty;
			templateFile = string.Empty;
			launchApp = true;
			outputMode = ExportMode.Printer;
		}

		/// <summary>
		/// Copy ctor
		/// </summary>
		/// <param name="source">ReportData to copy.</param>
		public ReportData(ReportData source)
		{
		    if (source == null)
		    {
		        throw new BaseArgumentNullException("source");
		    }
		    // CopyDataTo also copies Parent, so the copy refers to the same parent.
		    source.CopyDataTo(this);
		}
	
		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected ReportData(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Serialization uses the key "DocumentType", while the stored defaults use "DocType".
			docType = (ExportType) info.GetValue("DocumentType", typeof(ExportType));
			exportFile = (string) info.GetValue("ExportFile", typeof(string));
			templateFile = (string) info.GetValue("TemplateFile", typeof(string));
			launchApp = (bool) info.GetValue("LaunchApp", typeof(bool));
			outputMode = (ExportMode) info.GetValue("OutputMode", typeof(ExportMode));
		}

		#endregion constructors

		#region properties

		/// <summary>
		/// The type of the exported document.
		/// </summary>
		public ExportType DocType
		{
			get { return docType; }
			set { docType = value; }
		}
		
		/// <summary>
		/// The filename of the exported document.
		/// </summary>
		public string ExportFile
		{
			get { return exportFile; }
			set 
			{ 
				exportFile = value;
				if(string.IsNullOrEmpty(exportFile)) return;
				// The comparison is case-sensitive. With docType PDF, "out.pdf" does not end in
				// ".PDF" and goes to the lookup, which maps "PDF" back to PDF.
				if(!exportFile.EndsWith("." + docType.ToString()))
				{
					try
					{
						string extension = Path.GetExtension(exportFile);
						// A file name without an extension leaves docType unchanged.
						if(string.IsNullOrEmpty(extension)) return;
						// The extension is upper-cased and its leading dot removed. For example,
						// ".htm" becomes "HTM".
						string text = extension.ToUpper().Remove(0,1);
						if(text == "HTM") 
						{
							docType = ExportType.HTML;
						}
						else
						{
							string[] types = Enum.GetNames(typeof(ExportType));
							for(int i = 0; i < types.Length;++i)
							{
								if(types[i] == text)
								{
									// Enum.GetNames lists names by value, so using the index as
									// the value requires ExportType values to run 0, 1, 2 and so
									// on. An unknown extension leaves docType unchanged.
									docType = (ExportType)i;
									break;
								}
							}
						}
					}
					catch(Exception exc)
					{
						Logging.Log(this, exc);
					}
				}
			}
		}
		
		/// <summary>
		/// Returns the filename of the template.
		/// </summary>
		public string TemplateFile
		{
			get { return templateFile; }
			set { templateFile = value; }
		}

		/// <summary>
		/// Launch the related app after printing.
		/// </summary>
		public bool LaunchApp
		{
			get { return launchApp; }
			set { launchApp = value; }
		}
	
		/// <summary>
		/// Gets/ sets the outputmode of the report.
		/// </summary>
		public ExportMode OutputMode
		{
			get { return outputMode; }
			set { outputMode = value; }
		}

		#endregion properties

		#region interface ICyDialogData

		//
		// Interface ICyDialogData
		//
		/// <summary>
		/// Copy all instance values to another CyDialogData object.
		/// </summary>
		/// <param name="destination">Reference to the destination instance to copy values to.</param>
		public override void CopyValuesTo(CyDialogData destination)
		{
			if(destination == null)
			{
				throw new BaseArgumentNullException("destData");
			}

			if(destination == this)
			{
				return;
			}

			ReportData dest = destination as ReportData;
			if(dest == null)
			{
                throw new BaseArgumentException("Parameter 'destination' is not of type 'ReportData'.");
			}

			CopyDataTo(dest);
		}

		#endregion interface ICyDialogData

        #region interface ICyDialogPageProvider

		/// <summary>
		/// Implementation of the ICyDialogPageProvider interface.
		/// </summary>
		/// <param name="args">The CyDialogPageArgs.</param>
		/// <returns>True if pages have been added.</returns>
		public virtual bool AddDialogPages(CyDialogPageArgs args)
		{
			if(args == null)
			{
				// A null args adds nothing.
				return false;
			}

			// Create new CyDialogPage
			ReportDataPage page = new ReportDataPage();
			page.ListImage = ResourceHelper.LoadBitmap("imgExport32");
			page.TreeImage = ResourceHelper.LoadBitmap("imgExport16");
			
			// The page edits this instance directly, not a copy.
			page.SetDataReference(this);

			// Add page to dialog page container.
			if(args.ParentPageNode != null)
			{
				args.ParentPageNode.PageNodes.Add(page);
			}
			else
			{
				args.PageContainer.PageNodes.Add(page);
			}

			// return true!
			return true;
		}

        //
        // Interface ICyDialogDefaultsProvider
        //
        /// <summary>
	    /// Implementation of the interface ICyDialogDefaultsProvider.
	    /// </summary>
	    /// <param name="eventArgs">The Event Args.</param>
	    /// <returns>True upon success.</returns>
	    public virtual bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs)
	    {
		    CyConfigCategory category = eventArgs.ConfigCategory;
		    if (category == null) 
				return false;

		    // The fields are assigned directly, so a stored export file does not re-derive docType
		    // here.
		    docType = category.GetValue<ExportType>("DocType", ExportType.PDF);
			templateFile = category.GetValue<string>("TemplateFile", string.Empty);
		    exportFile = category.GetValue<string>("ExportFile", string.Empty);
		    launchApp = category.GetValue<bool>("LaunchApp", true);
			outputMode = category.GetValue<ExportMode>("OutputMode", ExportMode.Printer);

		    return true;
	    }
	
	    /// <summary>
	    /// Implementation of the interface ICyDialogDefaultsProvider.
	    /// </summary>
	    /// <param name="eventArgs" >The Event Args.</param>
	    /// <returns>True upon success.</returns>
	    public virtual bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs)
	    {
		    CyConfigCategory category = eventArgs.ConfigCategory;
		    if (category == null) return false; 

		    category.SetValue("DocType", docType);
			category.SetValue("TemplateFile", templateFile);
		    category.SetValue("ExportFile", exportFile);
		    category.SetValue("LaunchApp", launchApp);
			category.SetValue("OutputMode", outputMode); 

		    // Returns whether the configuration could persist the changes.
		    return category.Configuration.PersistChanges();
	    }

        #endregion interface ICyDialogPageProvider

		#region interface IClonable

		/// <summary>
		/// Clone this instance.
		/// </summary>
		public override object Clone()
		{
			return new ReportData(this);
		}

		#endregion interface IClonable

        #region interface ISerializable

		/// <summary>
		/// Implementation of the ISerializable interface.
		/// </summary>
		/// <param name="info">The SerializationInfo.</param>
		/// <param name="context">The StreamingContext.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Serialize base class
			base.GetObjectData(info, context);

			// Store own fields...
			info.AddValue("DocumentType",docType);
			info.AddValue("ExportFile",exportFile);
			info.AddValue("TemplateFile",templateFile);
			info.AddValue("LaunchApp",launchApp);
			info.AddValue("OutputMode",outputMode);
		}

        #endregion interface ISerializable

		#region general methods

		/// <summary>
		/// Initializes the template file, falling back to the given file name in the default template folder.
		/// </summary>
		public void InitializeTemplateFile(string fileName)
		{
			// Set default template file
			string subFolder = string.Empty;
			
			System.Globalization.CultureInfo cultureInfo = System.Windows.Forms.Application.CurrentCulture;
			
			// de-DE uses the root template folder. Other cultures use a subfolder named after the
			// English name up to " (". For example, "English (United States)" gives "English". The
			// name must contain "(", or Remove throws.
			if(cultureInfo.LCID != 0x0407) // 0x0407 = de-DE!
			{
				// Use the language name as sub folder
				subFolder = cultureInfo.EnglishName.Remove(cultureInfo.EnglishName.IndexOf("(") - 1);
			}
			
			// The first registered default path for report templates is the base folder.
			subFolder = Path.Combine(IOManager.IORegistry[CyFileType.ReportTemplates].DefaultPaths[0].Path, subFolder);

			// Read the stored defaults first.
			ReadDefaults(new CyDialogDefaultsEventArgs(this, false)); 
			
			// if not read, or the file doesn't exist anymore, use
			// the hardcoded one as fallback.
			if(!File.Exists(templateFile))
			{
				// ReadDefaults has already overwritten all other fields from the stored defaults.
				// Only the template file falls back here.
				this.templateFile = Path.Combine(subFolder, fileName);
			}
		}
		#endregion general methods

		#region private methods

		/// <summary>
		/// Copy all instance values... internal use only.
		/// </summary>
		/// <param name="destination">Reference to the destination instance to copy values to.</param>
		private void CopyDataTo(ReportData destination)
		{
			destination.docType		 = DocType;
			// The field is assigned directly, so the ExportFile setter's type detection does not
			// run on copy.
			destination.exportFile	 = ExportFile;
			destination.templateFile = TemplateFile;
			destination.launchApp    = LaunchApp;
			destination.outputMode = OutputMode;

			destination.Parent = this.Parent;
		}
		#endregion private methods

		#region private properties

		/// <summary>
		/// The type of the exported document.
		/// </summary>
		private ExportType docType;
		
		/// <summary>
		/// The filename of the exported document.
		/// </summary>
		private string exportFile;
		
		/// <summary>
		/// The filename of the template.
		/// </summary>
		private string templateFile;

		/// <summary>
		/// Show PDF after print...
		/// </summary>
		private bool launchApp;
	
		/// <summary>
		/// Display report or send directly to printer.
		/// </summary>
		private ExportMode outputMode;
		#endregion private properties
	}
}
