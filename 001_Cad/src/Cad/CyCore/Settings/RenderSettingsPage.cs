/*
 * Edits a RenderSettings object: output raster size, the preserve-aspect flag, compression, the
 * raytrace flag and the target file name. UpdateDialogData moves values between the controls and
 * the settings in either direction. While it runs, the updatingDialogData flag keeps the width and
 * height change handlers from reacting. OnInitDialogPage sets the page title, derives a default
 * file name from the view point name and the last used image folder, and sets the checked state.
 * OnFinishingDialogPage checks the file name, asks before overwriting, probes write access, and
 * then stores Create and writes defaults to the document configuration. With preInitialize true,
 * the controls are built later by PostInitialize.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using Cad.CyUtil;
using Cad.CyUtil.IO;
using Cad.CyUtil.Serialization;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;
using Cad.CyCore.Collections;
using Cad.CyUtil.Configuration;
using Cad.CyCore.Graphics3D;
using Infragistics.Win.Misc;
using Cad.CyGUI.Controls;
using Cad.CyCore;

namespace Cad.CyCore.Settings
{
	/// <summary>
	/// Рассчет растра* Класс страницы со свойствами файла растра* Создаётся на основе текущего представления*/
	/// </summary>
	public partial class RenderSettingsPage : CyUserDialogPage
	{
		#region Приватные переменные

		private UltraGroupBox grpResolution;//Группа размерности картинки
		
		private CheckBox chkPreserveAspectRatio;//Флажек : сохранить размерность
		private RadioButton rdSizeUserDefined;//Флажек : вычисление размерности
		private RadioButton rdSizeAsView;//Флажек : предназначенный вид
		private UltraGroupBox grpOptions;//Группа : дополнительные настроики
		private Label lblHeight;
		private Label lblWidth;
		private NumericEditor numHeight;// Высота растра
		private NumericEditor numWidth;// Ширина растра
		private Label lblfileName;// Имя растра (метка)
		private PathLabel edtFileName;// Имя растра (текстбокс)
		private IContainer components;// Множество компоинтов для окна
		private UltraGroupBox pnlGroup1;
		private Label label1;
		private Panel pnlFileFormat;
		private ToolTip toolTip1;
		private NumericEditor edtCompression;
		private CheckBox chkRaytrace;
        private System.Windows.Forms.Button btnRaytraceOption;
		/// <summary>
		/// Image height divided by image width, recomputed at the end of every UpdateDialogData
		/// call; the width and height handlers use it to keep the other dimension proportional.
		/// </summary>
		private double aspectRatio;
		
		#endregion
		
		#region Конструктор
		/// <summary>
		/// Конструктор формы
		/// @param preInitialize Флаг прединциализации
		/// </summary>
		public RenderSettingsPage() : this(false){}

		/// <summary>
		/// With preInitialize true, only the page size and title are read from resources and no
		/// controls are created; PostInitialize calls InitializeComponent later.
		/// </summary>
		public RenderSettingsPage(bool preInitialize)
		{
			if (preInitialize) 
			{
				preInitialized = true;
				System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RenderSettingsPage));
				preInitSize = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
				preInitText = resources.GetString("$this.Text");
			} 
			else 
			{
				InitializeComponent();
			}
		}
		
		#endregion
		
		#region Методы
		
		/// <summary>
		/// components owns the tooltip, so disposing it releases the tooltip along with the page.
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
		
		#endregion
		
		#region Методы
		/// <summary>
		/// Обмен данными между диалогом и настройками растра
		/// @param updateDialogData true - получение данных из диалога, false - выдача данных в диалог
		/// </summary>
		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			// A nested call during a transfer returns InValid without touching anything; the same
			// flag silences the width and height handlers while control values are being set.
			if (updatingDialogData)
			{
				return UpdateDialogDataResult.InValid;
			}
			updatingDialogData = true;
			
			RenderSettings RenderSettings = Data as RenderSettings;
			
			if (RenderSettings == null)
			{
				// The flag is cleared before the early return so that later calls are not blocked.
				updatingDialogData = false;
				return UpdateDialogDataResult.NoData;
			}
			
			UpdateDialogDataResult result;
			
			// In the settings-to-controls direction, FileChecked is reset so the file counts as
			// unconfirmed until the browse handler sets it again.
			if (!updateDialogData)
			{
				// выдача данных в диалог
				RenderSettings.FileChecked = false;
				numHeight.Value = RenderSettings.ImageHeight;
				numWidth.Value = RenderSettings.ImageWidth;
				edtFileName.Text = RenderSettings.FileName;
				chkPreserveAspectRatio.Checked = RenderSettings.PreserveAspectRatio;
				rdSizeUserDefined.Checked = RenderSettings.SizeUserDefined;
				edtCompression.Value = RenderSettings.Compression;
				chkRaytrace.Checked = RenderSettings.RaytraceView;
				result = UpdateDialogDataResult.Refreshed;
			}
			else
			{
				// получение данных из диалога
				RenderSettings.SizeUserDefined = rdSizeUserDefined.Checked;

				// In user-defined mode the editors give the size; otherwise the size of the active
				// view's form is copied and written back to the editors. If the active view is not
				// a Form, the previous size stays.
				if (RenderSettings.SizeUserDefined)
				{
					RenderSettings.ImageWidth = (int)numWidth.Value;
					RenderSettings.ImageHeight = (int)numHeight.Value;
				}
				else
				{
					Form form = Application.ActiveViewMap.View as Form;
					if (form != null)
					{
						RenderSettings.ImageHeight = form.Height;
						RenderSettings.ImageWidth = form.Width;
						// The flag is still set here, so assigning the editors does not trigger
						// the aspect adjustment.
						numHeight.Value = RenderSettings.ImageHeight;
						numWidth.Value = RenderSettings.ImageWidth;
					}
				}
				
				RenderSettings.PreserveAspectRatio = chkPreserveAspectRatio.Checked;
				
				RenderSettings.Compression = Cad.CyMath.Util.RoundToInt(edtCompression.Value);
				RenderSettings.FileName = edtFileName.Text;
				RenderSettings.SizeUserDefined = rdSizeUserDefined.Checked;
				RenderSettings.RaytraceView = chkRaytrace.Checked;
				// The format comes from the extension of the typed name, so a name edited by hand
				// still updates the format.
				RenderSettings.CurrentFileFormat = RenderSettings.GetFileFormat(Path.GetExtension(edtFileName.Text));

				result = UpdateDialogDataResult.Valid;
			}

			// Example: height 600 and width 800 give 0.75; later, a width of 1000 makes the height
			// 750.
			aspectRatio = RenderSettings.ImageHeight / (double)RenderSettings.ImageWidth;

			// The size editors and the preserve checkbox are usable only in user-defined mode.
			if (rdSizeUserDefined.Checked)
			{
				numHeight.Enabled = true;
				numWidth.Enabled = true;
				chkPreserveAspectRatio.Enabled = true;
			}
			else
			{
				numHeight.Enabled = false;
				numWidth.Enabled = false;
				chkPreserveAspectRatio.Enabled = false;
			}
			
			// The raytrace options button follows the checkbox state as it stands at transfer
			// time.
			btnRaytraceOption.Enabled = chkRaytrace.Checked;
			
			this.toolTip1.SetToolTip(edtFileName, RenderSettings.FileName);
			
			updatingDialogData = false;
			return result;
		}
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RenderSettingsPage));
			this.grpResolution = new UltraGroupBox();
			this.numHeight = new NumericEditor();
			this.numWidth = new NumericEditor();
			this.lblHeight = new System.Windows.Forms.Label();
			this.lblWidth = new System.Windows.Forms.Label();
			this.chkPreserveAspectRatio = new System.Windows.Forms.CheckBox();
			this.rdSizeUserDefined = new System.Windows.Forms.RadioButton();
			this.rdSizeAsView = new System.Windows.Forms.RadioButton();
			this.grpOptions = new UltraGroupBox();
			this.btnRaytraceOption = new System.Windows.Forms.Button();
			this.chkRaytrace = new System.Windows.Forms.CheckBox();
			this.edtFileName = new PathLabel();
			this.lblfileName = new System.Windows.Forms.Label();
			this.pnlFileFormat = new System.Windows.Forms.Panel();
			this.edtCompression = new NumericEditor();
			this.label1 = new System.Windows.Forms.Label();
			this.pnlGroup1 = new UltraGroupBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.grpResolution)).BeginInit();
			this.grpResolution.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numWidth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.grpOptions)).BeginInit();
			this.grpOptions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pnlGroup1)).BeginInit();
			this.pnlGroup1.SuspendLayout();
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
			this.numHeight.MaxValue = 16384;
			this.numHeight.MinValue = 1;
			this.numHeight.Name = "numHeight";
			this.numHeight.Value = 10;
            this.numHeight.ValueChanging += this.EdtHeight_ValueChanging;
			// 
			// numWidth
			// 
			this.numWidth.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numWidth, "numWidth");
			this.numWidth.MaxValue = 16384;
			this.numWidth.MinValue = 1;
			this.numWidth.Name = "numWidth";
			this.numWidth.Value = 10;
            this.numWidth.ValueChanging += this.EdtWidth_ValueChanging;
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
			this.btnRaytraceOption.Click += new System.EventHandler(this.BtnRaytraceOption_Click);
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
			this.edtFileName.Click += new System.EventHandler(this.EdtFileName_ValueButtonPressed);
			// 
			// lblfileName
			// 
			resources.ApplyResources(this.lblfileName, "lblfileName");
			this.lblfileName.Name = "lblfileName";
			// 
			// pnlFileFormat
			// 
			this.pnlFileFormat.Controls.Add(this.edtCompression);
			this.pnlFileFormat.Controls.Add(this.label1);
			this.pnlFileFormat.Controls.Add(this.lblfileName);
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
			// pnlGroup1
			// 
			this.pnlGroup1.Controls.Add(this.pnlFileFormat);
			resources.ApplyResources(this.pnlGroup1, "ultraGroupBox1");
			this.pnlGroup1.Name = "ultraGroupBox1";
			// 
			// RenderSettingsPage
			// 
			this.Controls.Add(this.grpResolution);
			this.Controls.Add(this.grpOptions);
			this.Controls.Add(this.pnlGroup1);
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
			((System.ComponentModel.ISupportInitialize)(this.pnlGroup1)).EndInit();
			this.pnlGroup1.ResumeLayout(false);
			this.pnlFileFormat.ResumeLayout(false);
			this.pnlFileFormat.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.edtCompression)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
		}
		
		/// <summary>
		/// Opens a save dialog at the current folder and name, with the filter preselected. On OK
		/// it stores the chosen name, maps the extension to a format, marks the file as checked and
		/// raises a page change.
		/// </summary>
		private void EdtFileName_ValueButtonPressed(object sender, EventArgs e)
		{	
			RenderSettings RenderSettings = Data as RenderSettings;
			if (RenderSettings == null)
			{
				return;
			}
			
			CySaveFileDialog dlgSaveFile = new CySaveFileDialog(CyFileType.Image);
			
			// Path.GetDirectoryName throws on a path with invalid characters or an empty path, so
			// an empty file name gives no initial folder; it returns null for a root.
			dlgSaveFile.InitialFolder = new Cad.CyUtil.IO.FileSystemFolder(edtFileName.Text == string.Empty ? null : Path.GetDirectoryName(edtFileName.Text));
			dlgSaveFile.InitialFile = edtFileName.Text;
			string extension = Path.GetExtension(edtFileName.Text);
						
			// The filter that matches the current extension is preselected. The comparison is
			// case-sensitive, so ".JPG" matches no filter and the default filter stays selected.
			// Without an image writer there is no filter to preselect.
			for (int i = 0; dlgSaveFile.ChosenWriter != null && i < dlgSaveFile.ChosenWriter.SupportedFileTypes.Count; i++)
			{
				if (dlgSaveFile.ChosenWriter.SupportedFileTypes[i].Extensions.Any(ext => ext.Equals(extension)))
				{
					dlgSaveFile.SelectedFileTypeIndex = i;
					break;
				}
			}
			
			if (dlgSaveFile.ShowDialog(this) == DialogResult.OK)
			{
				edtFileName.Text = dlgSaveFile.ChosenFile;
				extension = Path.GetExtension(edtFileName.Text);
				
				// The match is case-sensitive, and any other extension leaves CurrentFileFormat
				// unchanged.
				switch (extension)
				{
					case ".jpg":
					case ".jpeg":
						RenderSettings.CurrentFileFormat = System.Drawing.Imaging.ImageFormat.Jpeg;
						break;
						
					case ".bmp":
						RenderSettings.CurrentFileFormat = System.Drawing.Imaging.ImageFormat.Bmp;
						break;
						
					case ".gif":
						RenderSettings.CurrentFileFormat = System.Drawing.Imaging.ImageFormat.Gif;
						break;
						
					case ".png":
						RenderSettings.CurrentFileFormat = System.Drawing.Imaging.ImageFormat.Png;
						break;
				}
				
				RenderSettings.FileChecked = true;
				
				OnDialogPageChanged(this, null);
			}
		}
		
		/// <summary>
		/// When the preserve flag is set, height = width × ratio; for example, ratio 0.75 and width
		/// 1000 give height 750. This is ignored during a transfer.
		/// </summary>
		private void EdtWidth_ValueChanging(object sender, EventArgs e)
		{
			if (!(Data is RenderSettings) || updatingDialogData)
			{
				return;
			}
			
			if(chkPreserveAspectRatio.Checked)
			{
				numHeight.Value = numWidth.Value * aspectRatio;
			}
		}
		
		/// <summary>
		/// When the preserve flag is set, width = height ÷ ratio; for example, ratio 0.75 and
		/// height 300 give width 400.
		/// </summary>
		private void EdtHeight_ValueChanging(object sender, EventArgs e)
		{
			if (!(Data is RenderSettings) || updatingDialogData)
			{
				return;
			}
			
			if(chkPreserveAspectRatio.Checked)
			{
				numWidth.Value = numHeight.Value / aspectRatio;
			}
		}
		
		/// <summary>
		/// Метод запускающийся при открытии формы диалога растра и ее настроек.
		/// </summary>
		/// <param name="sender">Отправитель сообщения</param>
		/// <param name="e">Аргумент события</param>
		protected override void OnInitDialogPage(object sender, CyInitDialogEventArgs e)
		{
			// If several ViewPointProperties are present, the last one wins; if there are none,
			// the current view point's properties are used.
			ViewPointProperties selectedViewPointProps = null;
			
			foreach (var item in Data.DialogDataObjects)
			{
				if (item != null)
				{
					if (item is ViewPointProperties)
					{
						selectedViewPointProps = item as ViewPointProperties;
					}
				}
			}

			var rsettings = Data as RenderSettings;
			// When the settings belong to a view point, the view point's name becomes the page
			// title.
			var curViewPoint = rsettings != null ? rsettings.Parent as BViewPoint : null;
			if (curViewPoint != null)
			{
				Text = curViewPoint.Props.ObjectName;
				if (selectedViewPointProps == null)
				{
					selectedViewPointProps = curViewPoint.Props;
				}
				
				// A default name is generated when the file name is empty or its folder does not
				// exist.
				if ((rsettings.FileName == string.Empty && selectedViewPointProps.ObjectName != string.Empty) || string.IsNullOrEmpty(rsettings.FileName) || !Directory.Exists(Path.GetDirectoryName(rsettings.FileName)))
				{
					string name = selectedViewPointProps.ObjectName;
					
					// Characters invalid in file names, such as ':' or '?', are removed.
					char[] invalidPathChars = Path.GetInvalidFileNameChars();
					foreach (var iChar in invalidPathChars)
					{
						if (name.Contains(iChar.ToString()))
						{
							name = name.Replace(iChar.ToString(), "");
						}
					}
					
					string lastUsedPath;
					
					// The user path is used when no last-used path is recorded but a user path is
					// set; otherwise GetLastUsedPath decides.
					if (string.IsNullOrEmpty(IOManager.IORegistry[CyFileType.Image].DefaultPaths.LastUsedPath) && !string.IsNullOrEmpty(IOManager.IORegistry[CyFileType.Image].DefaultPaths.UserPath))
					{
						lastUsedPath = IOManager.IORegistry[CyFileType.Image].DefaultPaths.UserPath;
					}
					else
					{
						lastUsedPath = IOManager.IORegistry[CyFileType.Image].DefaultPaths.GetLastUsedPath();
					}
					
					// Jpeg gets ".jpg"; other formats use the lower-cased ImageFormat name, so Png
					// and the name "view1" give "view1.png" in that folder.
					rsettings.FileName = rsettings.CurrentFileFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg) ? Path.Combine(lastUsedPath, name + ".jpg") : Path.Combine(lastUsedPath, name + "." + rsettings.CurrentFileFormat.ToString().ToLower());
				}
				IsChecked = rsettings.Create;
			} // IF
			else
			{
				// Without a view point parent, the title comes from the file name without its
				// extension, and the options group is disabled when DisableAntialiasGroup is set.
				if (rsettings != null)
				{
					if (rsettings.DisableAntialiasGroup)
					{
						this.grpOptions.Enabled = false;
					}
					if (!string.IsNullOrEmpty(rsettings.FileName))
					{
						this.Text = Path.GetFileNameWithoutExtension(rsettings.FileName);
					}
					
					IsChecked = rsettings.Create;
				}
			}
			
			// The whole page is enabled only while checked; OnPageCheckedChanged keeps this in
			// step later.
			this.Enabled = IsChecked;
			
			base.OnInitDialogPage(sender, e);
		}
		
		/// <summary>
		/// The base runs first, and nothing happens unless the dialog ends with OK. Checks run only
		/// for a checked page, and any failure sets Cancel and returns before defaults are written.
		/// </summary>
		protected override void OnFinishingDialogPage(object sender, CyFinishDialogEventArgs e)
		{
			base.OnFinishingDialogPage(sender, e);
			
			if (e.Result != DialogResult.OK)
			{
				return;
			}
			
			if (this.IsChecked)
			{
				if (edtFileName.Text == string.Empty)
				{
					e.Cancel = true;
					// The view point name is the title when there is one, otherwise the page text.
					BViewPoint msgViewPoint = Data is RenderSettings ? (Data as RenderSettings).Parent as BViewPoint : null;
					MessageBox.Show(ResourceHelper.GetString("msgNoFileSelected"), msgViewPoint != null ? msgViewPoint.Props.ObjectName : Text);
					return;
				}
				else if (File.Exists(edtFileName.Text) && this.IsChecked)
				{
					if (MessageBox.Show(string.Format(ResourceHelper.GetString("msgOverWriteFile"), edtFileName.Text, "\n\n"), ResourceHelper.GetString("strOverWriteFileTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
					{
						e.Cancel = true;
						return;
					}
				}
				
				try
				{
					// A probe write checks write access before the dialog closes. FileMode.Create
					// truncates an existing file, which has already been approved for overwrite,
					// and the probe file is then deleted. A denied access, a missing folder or
					// another IO error, and a path of a form not supported, are refused alike.
					using (var fileStream = new FileStream(edtFileName.Text, FileMode.Create))
					{
						using (var streamWrite = new StreamWriter(fileStream))
						{
							streamWrite.WriteLine("sometext");
						}
					}
					
					if (File.Exists(edtFileName.Text))
					{
						File.Delete(edtFileName.Text);
					}
				}
				catch (Exception accessViolation) when (accessViolation is UnauthorizedAccessException || accessViolation is IOException || accessViolation is NotSupportedException)
				{
					CyUtil.Logging.Log(this, "Write", accessViolation.ToString(), LoggingType.Exclamation);
					e.Cancel = true;
					MessageBox.Show(string.Format(ResourceHelper.GetString("msgAccessViolation"), edtFileName.Text, "\n\n"), ResourceHelper.GetString("msgAccessViolationTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			
			// This is reached for an unchecked page or after all checks pass; Create is stored and
			// the settings are written to the document's configuration category.
			var ren = Data as RenderSettings;
			if (ren != null)
			{
				ren.Create = this.IsChecked;
				
				CyDialogDefaultsEventArgs defEventArg = new CyDialogDefaultsEventArgs();
				defEventArg.ConfigCategory = GlobalConfig.Categories[ren.GetCategoryName(CyConfigCategoryType.Document), true];
				ren.WriteDefaults(defEventArg);
			}
		}
		
		public override void OnPageCheckedChanged(CyDialogPageContainer sender, CyPageSelectionEventArgs psea)
		{
			this.Enabled = IsChecked;
		}
		
		/// <summary>
		/// This builds the controls that the preInitialize constructor skipped.
		/// </summary>
		public override void PostInitialize()
		{
			base.PostInitialize();
			
			InitializeComponent();
		}
		
		/// <summary>
		/// Opens the raytrace properties dialog of the parent view point; it does nothing when the
		/// parent is not a view point.
		/// </summary>
		private void BtnRaytraceOption_Click(object sender, EventArgs e)
		{
			var rsettings = Data as RenderSettings;
			if (rsettings == null || rsettings.Parent == null)
			{
				return;
			}
			
			BViewPoint bViewPoint = rsettings.Parent as BViewPoint;
			if (bViewPoint != null)
			{
                bViewPoint.RaytraceProps.ShowDialog();
			}
		}
		
		#endregion
	}
}
