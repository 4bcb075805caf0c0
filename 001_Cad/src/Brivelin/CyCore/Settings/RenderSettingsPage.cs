/*
 * Builds a dialog page that edits a RenderSettings object, which is the page's Data: image size,
 * output file name, compression and the raytrace flag. UpdateDialogData copies values between the
 * controls and the settings in either direction and recomputes m_AspectRatio, which the width and
 * height handlers use to keep proportions. OnInitDialogPage sets the page title, the check state
 * and a default file name when the settings belong to a BViewPoint. OnFinishingDialogPage runs
 * only after the dialog closes with OK. It checks that the chosen file can be written, then stores
 * the check state and writes the settings back as defaults.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;

using Infragistics.Win.Misc;

using Brivelin.CyCore;
using Brivelin.CyCore.Graphics3D;

using Brivelin.CyGUI;
using Brivelin.CyGUI.Base;

using Brivelin.CyMath;

using Brivelin.CyUtil;
using Brivelin.CyUtil.Configuration;
using Brivelin.CyUtil.IO;

namespace Brivelin.CyCore.Settings
{
	public partial class RenderSettingsPage : CyUserDialogPage
	{
		public RenderSettingsPage() : this(false)
		{}

		/// <summary>
		/// With preInitialize true, only the size and title are read from resources, and
		/// InitializePage is deferred until PostInitialize.
		/// </summary>
		public RenderSettingsPage(bool preInitialize)
		{
			if (preInitialize)
			{
				preInitialized = true;
				ResourceManager resources = new ResourceManager(typeof(RenderSettingsPage));
				preInitSize = ((Size)(resources.GetObject("$this.Size")));
				preInitText = resources.GetString("$this.Text");
			}
			else
				InitializePage();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				components?.Dispose();

			base.Dispose(disposing);
		}

		private UltraGroupBox grpResolution;
		private CheckBox chkPreserveAspectRatio;
		private RadioButton rdSizeUserDefined;
		private RadioButton rdSizeAsView;

		private UltraGroupBox grpOptions;

		private Label lblHeight;
		private Label lblWidth;

		private Brivelin.CyGUI.Controls.NumericEditor numHeight;
		private Brivelin.CyGUI.Controls.NumericEditor numWidth;

		private Label lblFileName;
		private Brivelin.CyGUI.Controls.PathLabel edtFileName;

		private System.ComponentModel.IContainer components;
		private UltraGroupBox ultraGroupBox1;
		private Panel pnlFileFormat;
		private ToolTip toolTip1;

		Label label1;
		Brivelin.CyGUI.Controls.NumericEditor edtCompression;

		CheckBox chkRaytrace;
		Button btnRaytraceOption;

		/// <summary>
		/// Height divided by width, set in UpdateDialogData; for example 600 high by 800 wide gives
		/// 0.75, so typing a width of 1000 yields a height of 750.
		/// </summary>
		double m_AspectRatio;

		/// <summary>
		/// A false argument fills the controls from the settings and a true argument stores the
		/// controls into the settings. The updatingDialogData flag keeps re-entrant calls and the
		/// ValueChanging handlers from acting while values are being set.
		/// </summary>
		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			if (updatingDialogData)
				return UpdateDialogDataResult.None;

			updatingDialogData = true;

			RenderSettings settings = Data as RenderSettings;

			if (settings == null)
			{
				// The flag must be cleared on this early exit, or every later call would return
				// None.
				updatingDialogData = false;
				return UpdateDialogDataResult.Failed;
			}

			UpdateDialogDataResult result;

			if (!updateDialogData)
			{
				// fill the controls from the settings
				settings.FileChecked = false;

				// Setting these values raises ValueChanging, but the handlers return early because
				// updatingDialogData is set, so neither size is rescaled here.
				numHeight.Value = settings.ImageHeight;
				numWidth.Value = settings.ImageWidth;
				edtFileName.Text = settings.FileName;
				chkPreserveAspectRatio.Checked = settings.PreserveAspectRatio;
				rdSizeUserDefined.Checked = settings.SizeUserDefined;
				edtCompression.Value = settings.Compression;
				chkRaytrace.Checked = settings.RaytraceView;

				result = UpdateDialogDataResult.DialogUpdated;
			}
			else
			{
				// store the control values in the settings
				settings.SizeUserDefined = rdSizeUserDefined.Checked;

				if (settings.SizeUserDefined)
				{
					settings.ImageWidth = (int)numWidth.Value;
					settings.ImageHeight = (int)numHeight.Value;
				}
				else
				{
					// take the size of the active view
					Form view = Application.ActiveViewMap.View as Form;

					// When the active view is not a Form, the previously stored width and height
					// are kept.
					if (view != null)
					{
						settings.ImageHeight = view.Height;
						settings.ImageWidth = view.Width;

						// Written back so the disabled editors show the size that will actually be
						// used.
						numHeight.Value = settings.ImageHeight;
						numWidth.Value = settings.ImageWidth;
					}
				}

				settings.PreserveAspectRatio = chkPreserveAspectRatio.Checked;
				// The editor holds a double; the stored compression is rounded to the nearest
				// integer.
				settings.Compression = Brivelin.CyMath.Util.RoundToInt(edtCompression.Value);
				settings.FileName = edtFileName.Text;
				settings.SizeUserDefined = rdSizeUserDefined.Checked;
				settings.RaytraceView = chkRaytrace.Checked;
				settings.CurrentFileFormat = settings.GetFileFormat(Path.GetExtension(edtFileName.Text));

				result = UpdateDialogDataResult.DataUpdated;
			}

			// Computed after either branch, so the ratio always matches the size now held in the
			// settings.
			m_AspectRatio = (double)settings.ImageHeight / (double)settings.ImageWidth;

			bool userDefinedSize = rdSizeUserDefined.Checked;

			// The size editors and the aspect checkbox are usable only when the user-defined size
			// is selected.
			numHeight.Enabled = userDefinedSize;
			numWidth.Enabled = userDefinedSize;
			chkPreserveAspectRatio.Enabled = userDefinedSize;

			btnRaytraceOption.Enabled = chkRaytrace.Checked;

			toolTip1.SetToolTip(edtFileName, settings.FileName);

			updatingDialogData = false;

			return result;
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RenderSettingsPage));
			this.grpResolution = new Infragistics.Win.Misc.UltraGroupBox();
			this.numHeight = new Brivelin.CyGUI.Controls.NumericEditor();
			this.numWidth = new Brivelin.CyGUI.Controls.NumericEditor();
			this.lblHeight = new System.Windows.Forms.Label();
			this.lblWidth = new System.Windows.Forms.Label();
			this.chkPreserveAspectRatio = new System.Windows.Forms.CheckBox();
			this.rdSizeUserDefined = new System.Windows.Forms.RadioButton();
			this.rdSizeAsView = new System.Windows.Forms.RadioButton();
			this.grpOptions = new Infragistics.Win.Misc.UltraGroupBox();
			this.btnRaytraceOption = new System.Windows.Forms.Button();
			this.chkRaytrace = new System.Windows.Forms.CheckBox();
			this.edtFileName = new Brivelin.CyGUI.Controls.PathLabel();
			this.lblFileName = new System.Windows.Forms.Label();
			this.ultraGroupBox1 = new Infragistics.Win.Misc.UltraGroupBox();
			this.pnlFileFormat = new System.Windows.Forms.Panel();
			this.edtCompression = new Brivelin.CyGUI.Controls.NumericEditor();
			this.label1 = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.grpResolution)).BeginInit();
			this.grpResolution.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numWidth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.grpOptions)).BeginInit();
			this.grpOptions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).BeginInit();
			this.ultraGroupBox1.SuspendLayout();
			this.pnlFileFormat.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.edtCompression)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			//
			// grpResolution
			//
			this.grpResolution.Controls.Add(this.numHeight);
			this.grpResolution.Controls.Add(this.numWidth);
			this.grpResolution.Controls.Add(this.lblHeight);
			this.grpResolution.Controls.Add(this.lblWidth);
			this.grpResolution.Controls.Add(this.chkPreserveAspectRatio);
			this.grpResolution.Controls.Add(this.rdSizeUserDefined);
			this.grpResolution.Controls.Add(this.rdSizeAsView);
			resources.ApplyResources(this.grpResolution, "grpResolution");
			this.grpResolution.Name = "grpResolution";
			//
			// numHeight
			//
			this.numHeight.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numHeight, "numHeight");
			this.numHeight.MaxValue = 16384D;
			this.numHeight.MinValue = 1D;
			this.numHeight.Name = "numHeight";
			this.numHeight.Value = 10D;
			this.numHeight.ValueChanging += new System.EventHandler(this.numHeight_ValueChanging);
			//
			// numWidth
			//
			this.numWidth.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numWidth, "numWidth");
			this.numWidth.MaxValue = 16384D;
			this.numWidth.MinValue = 1D;
			this.numWidth.Name = "numWidth";
			this.numWidth.Value = 10D;
			this.numWidth.ValueChanging += new System.EventHandler(this.numWidth_ValueChanging);
			//
			// lblHeight
			//
			resources.ApplyResources(this.lblHeight, "lblHeight");
			this.lblHeight.Name = "lblHeight";
			//
			// lblWidth
			//
			resources.ApplyResources(this.lblWidth, "lblWidth");
			this.lblWidth.Name = "lblWidth";
			//
			// chkPreserveAspectRatio
			//
			resources.ApplyResources(this.chkPreserveAspectRatio, "chkPreserveAspectRatio");
			this.chkPreserveAspectRatio.Checked = true;
			this.chkPreserveAspectRatio.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkPreserveAspectRatio.Name = "chkPreserveAspectRatio";
			//
			// rdSizeUserDefined
			//
			resources.ApplyResources(this.rdSizeUserDefined, "rdSizeUserDefined");
			this.rdSizeUserDefined.Name = "rdSizeUserDefined";
			//
			// rdSizeAsView
			//
			resources.ApplyResources(this.rdSizeAsView, "rdSizeAsView");
			this.rdSizeAsView.Checked = true;
			this.rdSizeAsView.Name = "rdSizeAsView";
			this.rdSizeAsView.TabStop = true;
			//
			// grpOptions
			//
			this.grpOptions.Controls.Add(this.btnRaytraceOption);
			this.grpOptions.Controls.Add(this.chkRaytrace);
			resources.ApplyResources(this.grpOptions, "grpOptions");
			this.grpOptions.Name = "grpOptions";
			//
			// btnRaytraceOption
			//
			resources.ApplyResources(this.btnRaytraceOption, "btnRaytraceOption");
			this.btnRaytraceOption.Name = "btnRaytraceOption";
			this.btnRaytraceOption.UseVisualStyleBackColor = true;
			this.btnRaytraceOption.Click += new System.EventHandler(this.btnRaytraceOption_Click);
			//
			// chkRaytrace
			//
			resources.ApplyResources(this.chkRaytrace, "chkRaytrace");
			this.chkRaytrace.Checked = true;
			this.chkRaytrace.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkRaytrace.Name = "chkRaytrace";
			//
			// edtFileName
			//
			this.edtFileName.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.edtFileName, "edtFileName");
			this.edtFileName.Name = "edtFileName";
			this.edtFileName.Click += new System.EventHandler(this.edtFileName_Click);
			//
			// lblFileName
			//
			resources.ApplyResources(this.lblFileName, "lblfileName");
			this.lblFileName.Name = "lblfileName";
			//
			// ultraGroupBox1
			//
			this.ultraGroupBox1.Controls.Add(this.pnlFileFormat);
			resources.ApplyResources(this.ultraGroupBox1, "ultraGroupBox1");
			this.ultraGroupBox1.Name = "ultraGroupBox1";
			//
			// pnlFileFormat
			//
			this.pnlFileFormat.Controls.Add(this.edtCompression);
			this.pnlFileFormat.Controls.Add(this.label1);
			this.pnlFileFormat.Controls.Add(this.lblFileName);
			this.pnlFileFormat.Controls.Add(this.edtFileName);
			resources.ApplyResources(this.pnlFileFormat, "pnlFileFormat");
			this.pnlFileFormat.Name = "pnlFileFormat";
			//
			// edtCompression
			//
			this.edtCompression.BackColor = System.Drawing.Color.Transparent;
			this.edtCompression.LabelWidth = 20;
			resources.ApplyResources(this.edtCompression, "edtCompression");
			this.edtCompression.Name = "edtCompression";
			this.edtCompression.Value = 1D;
			//
			// label1
			//
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			//
			// RenderSettingsPage
			//
			this.Controls.Add(this.grpResolution);
			this.Controls.Add(this.grpOptions);
			this.Controls.Add(this.ultraGroupBox1);
			this.Name = "RenderSettingsPage";
			resources.ApplyResources(this, "$this");
			((System.ComponentModel.ISupportInitialize)(this.grpResolution)).EndInit();
			this.grpResolution.ResumeLayout(false);
			this.grpResolution.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numWidth)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.grpOptions)).EndInit();
			this.grpOptions.ResumeLayout(false);
			this.grpOptions.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).EndInit();
			this.ultraGroupBox1.ResumeLayout(false);
			this.pnlFileFormat.ResumeLayout(false);
			this.pnlFileFormat.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.edtCompression)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}

		private void edtFileName_Click(object sender, EventArgs e)
		{
			string extension = string.Empty;

			RenderSettings settings = Data as RenderSettings;

			if (settings == null)
				return;

			CySaveFileDialog fileDialog = new CySaveFileDialog(CyFileType.Image);

			// An empty file name gives no initial folder: GetDirectoryName throws on it.
			fileDialog.InitialFolder = new FileSystemFolder(edtFileName.Text == string.Empty ? null : Path.GetDirectoryName(edtFileName.Text));
			fileDialog.InitialFile = edtFileName.Text;

			extension = Path.GetExtension(edtFileName.Text);

			// Preselects the first file type of the chosen writer that lists the current
			// extension; if none matches, the dialog's default selection stays.
			for (int i = 0; i < fileDialog.ChosenWriter.SupportedFileTypes.Count; i++)
			{
				if (fileDialog.ChosenWriter.SupportedFileTypes[i].Extensions.Any(f => f.Equals(extension)))
				{
					fileDialog.SelectedFileTypeIndex = i;
					break;
				}
			}

			if (fileDialog.ShowDialog(this) == DialogResult.OK)
			{
				edtFileName.Text = fileDialog.ChosenFile;
				extension = System.IO.Path.GetExtension(edtFileName.Text);

				// The comparison is case-sensitive, so an extension such as ".JPG" or one not
				// listed here leaves CurrentFileFormat unchanged.
				switch (extension)
				{
					case ".jpg":
					case ".jpeg":
						settings.CurrentFileFormat = System.Drawing.Imaging.ImageFormat.Jpeg;
						break;
					case ".bmp":
						settings.CurrentFileFormat = System.Drawing.Imaging.ImageFormat.Bmp;
						break;
					case ".gif":
						settings.CurrentFileFormat = System.Drawing.Imaging.ImageFormat.Gif;
						break;
					case ".png":
						settings.CurrentFileFormat = System.Drawing.Imaging.ImageFormat.Png;
						break;
				}

				// Set only after a dialog choice; UpdateDialogData clears it each time it fills
				// the controls.
				settings.FileChecked = true;

				this.OnDialogPageChanged(this, null);
			}
		}

		private void numWidth_ValueChanging(object sender, System.EventArgs e)
		{
			if (!(Data is RenderSettings) || updatingDialogData)
				return;

			if (chkPreserveAspectRatio.Checked)
				numHeight.Value = numWidth.Value * m_AspectRatio;
		}

		private void numHeight_ValueChanging(object sender, System.EventArgs e)
		{
			if (!(Data is RenderSettings) || updatingDialogData)
				return;

			if (chkPreserveAspectRatio.Checked)
				numWidth.Value = numHeight.Value / m_AspectRatio;
		}

		protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
		{
			ViewPointProperties viewpointProperties = null;

			// If several ViewPointProperties objects are present, the last one found is used.
			foreach (BaseProperties p in Data.DialogDataObjects)
			{
				if (p != null)
					if (p is ViewPointProperties)
						viewpointProperties = p as ViewPointProperties;
			}

			RenderSettings settings = Data as RenderSettings;

			BViewPoint vp = (settings == null) ? null : settings.Parent as BViewPoint;

			// if we're being initialized from a parent ...
			if (vp != null)
			{
				Text = vp.Props.ObjectName;

				if (viewpointProperties == null)
					viewpointProperties = vp.Props;

				// A new name is built when the stored name is null or empty, or when its folder
				// does not exist. Example: an object named "Front" with format Png gives
				// "Front.png" in the folder used last. Jpeg is special-cased because its name
				// would otherwise give ".jpeg".
				if ((settings.FileName == string.Empty && viewpointProperties.ObjectName != string.Empty) ||
					string.IsNullOrEmpty(settings.FileName) || !Directory.Exists(Path.GetDirectoryName(settings.FileName)))
				{
					string lastUsed;

					// Falls back to the user path only when no last-used path is recorded.
					if (string.IsNullOrEmpty(IOManager.IORegistry[CyFileType.Image].DefaultPaths.LastUsedPath) && !string.IsNullOrEmpty(IOManager.IORegistry[CyFileType.Image].DefaultPaths.UserPath))
						lastUsed = IOManager.IORegistry[CyFileType.Image].DefaultPaths.UserPath;
					else
						lastUsed = IOManager.IORegistry[CyFileType.Image].DefaultPaths.GetLastUsedPath();

					settings.FileName = object.Equals(settings.CurrentFileFormat, System.Drawing.Imaging.ImageFormat.Jpeg) ?
						Path.Combine(lastUsed, viewpointProperties.ObjectName + ".jpg") :
						Path.Combine(lastUsed, viewpointProperties.ObjectName + "." + settings.CurrentFileFormat.ToString().ToLower());
				}

				IsChecked = settings.Create;
			}
			else
			// otherwise if initialized from raytrace
			{
				if (settings != null)
				{
					// Settings that disable the antialias group grey out the raytrace options box.
					if (settings.DisableAntialiasGroup)
						grpOptions.Enabled = false;

					if (!string.IsNullOrEmpty(settings.FileName))
						Text = System.IO.Path.GetFileNameWithoutExtension(settings.FileName);

					IsChecked = settings.Create;
				}
			}

			Enabled = IsChecked;

			base.OnInitDialogPage(sender, e);
		}

		protected override void OnFinishingDialogPage(object sender, CyFinishDialogEventArgs e)
		{
			// The base handler runs first; every later step is skipped unless the dialog closed
			// with OK.
			base.OnFinishingDialogPage(sender, e);

			// If user clicked cancel button, no need to do anything
			if (e.Result != DialogResult.OK)
				return;

			// Check to see whether the file name is valid and has writeable access
			// Test writing a test file to the specified location
			if (IsChecked)
			{
				// Inform the user if no filename was selected
				if (edtFileName.Text == string.Empty)
				{
					// Cancelling keeps the dialog open so the user can choose a file.
					e.Cancel = true;
					// The view point name is the title when there is one, otherwise the page text.
					BViewPoint msgViewPoint = Data is RenderSettings ? ((RenderSettings)Data).Parent as BViewPoint : null;
					MessageBox.Show(ResourceHelper.GetString("msgNoFileSelected"), msgViewPoint != null ? msgViewPoint.Props.ObjectName : Text);

					return;
				}

				// Inform the user if overwrite attempt
				if (File.Exists(edtFileName.Text) && IsChecked)
				{
					DialogResult result = MessageBox.Show(
						string.Format(ResourceHelper.GetString("msgOverWriteFile"), edtFileName.Text, "\n\n"),
						ResourceHelper.GetString("strOverWriteFileTitle"),
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question);

					if (result == DialogResult.No)
					{
						e.Cancel = true;
						return;
					}
				}

				// Now test writing a file at the point of the specified file name
				try
				{
					// FileMode.Create truncates an existing file, so a file whose overwrite was
					// confirmed loses its contents at this point, before any rendering.
					using (FileStream fs = new FileStream(edtFileName.Text, FileMode.Create))
					{
						using (TextWriter tw = new StreamWriter(fs))
						{
							tw.WriteLine("sometext");
						}
					}

					// Removes the probe file, so a successful check leaves no file behind.
					if (File.Exists(edtFileName.Text))
						File.Delete(edtFileName.Text);
				}
				// Catch permissions error, a missing folder or another IO error, and a path of a form not supported
				catch (Exception ex) when (ex is UnauthorizedAccessException || ex is IOException || ex is NotSupportedException)
				{
					Logging.Log(this, "Write", ex.ToString(), LoggingType.Error);

					// Write failures are logged and the dialog stays open. Exceptions of other
					// types are not caught here.
					e.Cancel = true;
					MessageBox.Show(
						string.Format(ResourceHelper.GetString("msgAccessViolation"), edtFileName.Text, "\n\n"),
						ResourceHelper.GetString("msgAccessViolationTitle"),
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);

					return;
				}
			}

			// Reached when the page is unchecked, or when it is checked and every file check
			// passed.
			RenderSettings settings = Data as RenderSettings;

			if (settings != null)
			{
				settings.Create = IsChecked;

				CyDialogDefaultsEventArgs eventArgs = new CyDialogDefaultsEventArgs();
				// The defaults are written even for an unchecked page, so the Create flag persists
				// as false.
				eventArgs.ConfigCategory = GlobalConfig.Categories[settings.GetCategoryName(CyConfigCategoryType.Normal), true];
				settings.WriteDefaults(eventArgs);
			}
		}

		public override void OnPageCheckedChanged(CyDialogPageContainer sender, CyPageSelectionEventArgs psea)
		{
			// The page's controls follow its check box in the page container.
			Enabled = IsChecked;
		}

		public override void PostInitialize()
		{
			base.PostInitialize();

			InitializePage();
		}

		/// <summary>
		/// Opens the raytrace properties dialog of the viewpoint that owns the settings; it does
		/// nothing when there is no BViewPoint parent.
		/// </summary>
		private void btnRaytraceOption_Click(object sender, System.EventArgs e)
		{
			RenderSettings renderSettings = Data as RenderSettings;

			// get the render settings being edited
			if (renderSettings == null || renderSettings.Parent == null)
				return;

			// get the associated viewpoint
			BViewPoint viewPoint = renderSettings.Parent as BViewPoint;

			if (viewPoint == null)
				return;

			// show the raytrace dialog
			viewPoint.RaytraceProps.ShowDialog();
		}
	}
}
