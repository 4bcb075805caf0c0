/*
 * Holds the export settings of a report (document type, export and template file paths, whether to
 * launch an application, and output mode) and connects them to the dialog framework. Values come
 * from the constructors, deserialization, or ReadDefaults from a configuration category, and
 * WriteDefaults persists them back. Setting ExportFile also updates DocType from the file
 * extension. InitializeTemplateFile loads defaults and then falls back to a culture-specific
 * template under the resource folder when the configured template file does not exist.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using Brivelin.CyGUI.Base;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Attributes;
using Brivelin.CyUtil.Configuration;

namespace Brivelin.CyCore.Export
{
	/// <summary>
	///   Contains the export settings for a report.
	/// </summary>
	[Serializable]
	public class ReportData : CyDialogData, ICyDialogPageProvider, ICyDialogDefaultsProvider
	{
		#region structors

		// Default constructor
		public ReportData() {
			this.docType = ExportType.PDF;
			this.exportFile = String.Empty;
			this.templateFile = String.Empty;
			this.launchApp = true;
			this.outputMode = ExportMode.Printer;
		}

		// Copy constructor
		public ReportData(ReportData source) {
			if (source == null) {
				throw new BaseArgumentNullException("source");
			}
			// No base(source) call is made; this copies the five fields and Parent from the
			// source.
			source.CopyValuesToReportData(this);
		}

		#region serialization

		/// <summary>
		/// There is no key check here, so each of the five keys must exist or GetValue throws a
		/// SerializationException.
		/// </summary>
		protected ReportData(SerializationInfo info, StreamingContext context) : base(info, context) {
			this.docType = (ExportType) info.GetValue("DocumentType", typeof (ExportType));
			this.exportFile = (string) info.GetValue("ExportFile", typeof (string));
			this.templateFile = (string) info.GetValue("TemplateFile", typeof (string));
			this.launchApp = (bool) info.GetValue("LaunchApp", typeof (bool));
			this.outputMode = (ExportMode) info.GetValue("OutputMode", typeof (ExportMode));
		}

		#endregion serialization

		#endregion structors

		#region properties

		public ExportType DocType {
			get { return this.docType; }
			set { this.docType = value; }
		}

		public string ExportFile {
			get { return this.exportFile; }
			set {
				this.exportFile = value;
				// Returns early for an empty path or one ending in "." plus the current type name,
				// such as "out.PDF" with DocType PDF. The match is case-sensitive, so "out.pdf"
				// goes on to the extension check.
				if (string.IsNullOrEmpty(this.exportFile) ||
					this.exportFile.EndsWith("." + this.docType)) {
					return;
				}
				try {
					string extension = System.IO.Path.GetExtension(this.exportFile);
					if (string.IsNullOrEmpty(extension)) {
						return;
					}
					// Drops the leading dot and upper-cases, so ".htm" becomes "HTM" and maps to
					// HTML. Other extensions must equal an ExportType name exactly, and unknown
					// ones leave DocType unchanged.
					string filetype = extension.ToUpper().Remove(0, 1);
					if (filetype == "HTM") {
						this.docType = ExportType.HTML;
					} else {
						string[] strings = Enum.GetNames(typeof (ExportType));
						for (int i = 0; i < strings.Length; i++) {
							if (strings[i] == filetype) {
								// Casts the name's index, which equals the member's value only
								// when ExportType values run 0, 1, 2 and so on, since GetNames
								// returns names sorted by value.
								this.docType = (ExportType) i;
								break;
							}
						}
					}
				} catch (Exception ex) {
					Logging.Log(this, ex);
				}
			}
		}

		public string TemplateFile {
			get { return this.templateFile; }
			set { this.templateFile = value; }
		}

		public bool LaunchApp {
			get { return this.launchApp; }
			set { this.launchApp = value; }
		}

		public ExportMode OutputMode {
			get { return this.outputMode; }
			set { this.outputMode = value; }
		}

		#endregion properties

		#region fields

		private ExportType docType;

		private string exportFile;

		private string templateFile;

		private bool launchApp;

		private ExportMode outputMode;

		#endregion fields

		#region serialization

		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);
			info.AddValue("DocumentType", this.docType);
			info.AddValue("ExportFile", this.exportFile);
			info.AddValue("TemplateFile", this.templateFile);
			info.AddValue("LaunchApp", this.launchApp);
			info.AddValue("OutputMode", this.outputMode);
		}

		#endregion serialization

		public void InitializeTemplateFile(string fileName) {
			string currentCultureDir = string.Empty;
			CultureInfo ci = Application.CurrentCulture;
			// For cultures other than LCID 1031, the subfolder is the English name cut before "
			// (". For "English (United States)", "(" is at index 8, so Remove(7) leaves "English";
			// the name must contain "(" for Remove to get a valid index.
			if (ci.LCID != 1031) {
				currentCultureDir = ci.EnglishName.Remove(ci.EnglishName.IndexOf("(") - 1);
			}

			// With an empty subfolder, Path.Combine returns the resource path itself, so LCID 1031
			// uses the resource root.
			currentCultureDir = Path.Combine(
				CyUtil.IO.IOManager.IORegistry[CyUtil.IO.CyFileType.Resource].DefaultPaths[0].Path, currentCultureDir);
			// When the args carry a category, ReadDefaults replaces all five fields, so a
			// templateFile set before this call can be overwritten.
			this.ReadDefaults(new CyDialogDefaultsEventArgs(this, false));
			// File.Exists is also false for an empty or null path, so an empty default falls back
			// to the culture template too.
			if (!File.Exists(this.templateFile)) {
				this.templateFile = Path.Combine(currentCultureDir, fileName);
			}
		}

		#region interfaces

		#region ICopyable

		// Copy values
		public override void CopyValuesTo(CyDialogData destination) {
			if (destination == null) {
				throw new BaseArgumentNullException("destData");
			}
			if (destination == this) {
				return;
			}
			// Check parameter type
			ReportData reportData = destination as ReportData;
			if (reportData == null) {
				throw new BaseArgumentException(
					"Parameter 'destination' is not of type 'ReportData'.");
			}
			// Call own CopyValues method
			this.CopyValuesToReportData(reportData);
		}

		#endregion ICopyable

		#region ICyDialogDataProvider

		// Add a dialog page to the dialog using the args.
		public virtual bool AddDialogPages(CyDialogPageArgs args) {
			if (args == null) {
				return false;
			}
			ReportDataPage page = new ReportDataPage();
			page.ListImage = ResourceHelper.LoadBitmap("imgExport32");
			page.TreeImage = ResourceHelper.LoadBitmap("imgExport16");
			page.SetDataReference(this);
			// Nests the page under the given parent node, otherwise at the top level of the
			// container.
			if (args.ParentPageNode != null) {
				args.ParentPageNode.PageNodes.Add(page);
			} else {
				args.PageContainer.PageNodes.Add(page);
			}
			return true;
		}

		#endregion ICyDialogDataProvider

		#region ICyDialogDefaultsProvider

		// Read defaults from the configuration.
		public virtual bool ReadDefaults(CyDialogDefaultsEventArgs eventArgs) {
			CyConfigCategory category = eventArgs.ConfigCategory;
			if (category == null) {
				return false;
			}
			// Fields are assigned directly, so the ExportFile setter does not infer DocType here.
			this.docType = category.GetValue("DocType", ExportType.PDF);
			this.templateFile = category.GetValue("TemplateFile", string.Empty);
			this.exportFile = category.GetValue("ExportFile", string.Empty);
			this.launchApp = category.GetValue("LaunchApp", true);
			this.outputMode = category.GetValue("OutputMode", ExportMode.Printer);
			return true;
		}

		// Write defaults to the configuration.
		public virtual bool WriteDefaults(CyDialogDefaultsEventArgs eventArgs) {
			CyConfigCategory category = eventArgs.ConfigCategory;
			if (category == null) {
				return false;
			}
			category.SetValue("DocType", this.docType);
			category.SetValue("TemplateFile", this.templateFile);
			category.SetValue("ExportFile", this.exportFile);
			category.SetValue("LaunchApp", this.launchApp);
			category.SetValue("OutputMode", this.outputMode);
			// The result is whatever PersistChanges returns rather than a fixed true.
			return category.Configuration.PersistChanges();
		}

		#endregion ICyDialogDefaultsProvider

		#region ICloneable

		// Clone
		public override object Clone() {
			return new ReportData(this);
		}

		#endregion ICloneable

		#endregion interfaces

		#region methods

		private void CopyValuesToReportData(ReportData a) {
			a.docType = this.docType;
			a.exportFile = this.exportFile;
			a.templateFile = this.templateFile;
			a.launchApp = this.launchApp;
			a.outputMode = this.outputMode;
			// Parent is copied as well, so the copy points at the same parent.
			a.Parent = this.Parent;
		}

		#endregion methods
	}
}
