/*
 * Shows and edits a SaveVideoData object with two controls: a numeric frame-rate editor and a file
 * picker for the output path. Data moves two ways. UpdateDialogData either copies the frame rate
 * out of the editor or fills both controls from the data. The path instead reaches the data at
 * once through OnPathChanged whenever the picker changes. The shared updatingDialogData flag keeps
 * these two routes from feeding back into each other while controls are being filled.
 */
namespace Cad.CyCore.Graphics3D
{
	using System;
	using System.Windows.Forms;
	using Cad.CyGUI;
	using Cad.CyUtil.IO;
	using System.IO;
	using Cad.CyGUI.Controls;
	using Cad.CyGUI.Base;
	using Cad.CyCore.Resources;

	/// <summary>
	/// Summary description for SaveVideoDialog.
	/// </summary>
	public class SaveVideoDialog : CyDialog
	{
		private GroupBox grpParams;
		private FilePicker pickFile;
		private Label lblPath;
		private NumericEditor numFrameRate;
		private Label lblFrameRate;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Initializes a new instance of the SaveVideoDialog class.
		/// </summary>
		public SaveVideoDialog()
		{
			// The controls must exist before their events are hooked, and frame-rate edits are
			// routed to the base dialog's change handlers.
			InitializeComponent();
			this.numFrameRate.ValueChanged += new EventHandler(OnDialogChanged);
			this.numFrameRate.ValueChanging += new EventHandler(OnDialogChanging);
		}

		/// <summary>
		/// Dispose disposes the component.
		/// </summary>
		/// <param name="disposing">the parameter disposing.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// the method pickFile_BrowseClick.
		/// </summary>
		/// <param name="sender">the parameter sender.</param>
		/// <param name="e">the parameter e.</param>
		private void pickFile_BrowseClick(object sender, EventArgs e)
		{
			CyOpenFileDialog dialog = new CyOpenFileDialog(CyFileType.Video);
			// An empty path, or one that names no existing file, leaves the browse dialog without
			// a preselected file.
			if (!string.IsNullOrEmpty(this.pickFile.Path) && File.Exists(this.pickFile.Path))
				dialog.InitialFile = this.pickFile.Path;
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				// Paths under the video file type's default folders are stored as relative paths;
				// when GetRelativePath yields null, the full chosen path is kept.
				string iniFilePath = IOManager.IORegistry[CyFileType.Video].DefaultPaths.GetRelativePath(dialog.ChosenFile);
				this.pickFile.Path = (iniFilePath != null) ? iniFilePath : dialog.ChosenFile;
			}
		}

		/// <summary>
		/// the method UpdateDialogData.
		/// </summary>
		/// <param name="updateDialogData">the parameter updateDialogData.</param>
		/// <returns>the return value.</returns>
		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			if (this.updatingDialogData)
				return UpdateDialogDataResult.Nothing;
			SaveVideoData obj = this.Data as SaveVideoData;
			if (obj == null)
				return UpdateDialogDataResult.DataIsNull;
			// This is set before the controls are written, so the PathChanged raised by assigning
			// pickFile.Path returns early in OnPathChanged instead of writing the value straight
			// back into the data.
			this.updatingDialogData = true;
			UpdateDialogDataResult result;
			if (updateDialogData)
			{
				// Only the frame rate is copied here, because SavePath is already kept current by
				// OnPathChanged.
				obj.FrameRate = this.numFrameRate.Value;
				result = UpdateDialogDataResult.DataUpdated;
			}
			else
			{
				this.numFrameRate.Value = obj.FrameRate;
				this.pickFile.Path = obj.SavePath;
				result = UpdateDialogDataResult.ControlsUpdated;
			}
			this.updatingDialogData = false;
			return result;
		}

		/// <summary>
		/// the method OnPathChanged.
		/// </summary>
		/// <param name="sender">the parameter sender.</param>
		/// <param name="e">the parameter e.</param>
		private void OnPathChanged(object sender, EventArgs e)
		{
			if (this.updatingDialogData)
				return;
			SaveVideoData obj = this.Data as SaveVideoData;
			if (obj == null)
				return;
			obj.SavePath = this.pickFile.Path;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveVideoDialog));
			this.grpParams = new GroupBox();
			this.numFrameRate = new NumericEditor();
			this.lblFrameRate = new Label();
			this.pickFile = new FilePicker();
			this.lblPath = new Label();
			this.grpParams.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numFrameRate)).BeginInit();
			this.SuspendLayout();
			// 
			// grpParams
			// 
			this.grpParams.Controls.Add(this.numFrameRate);
			this.grpParams.Controls.Add(this.lblFrameRate);
			this.grpParams.Controls.Add(this.pickFile);
			this.grpParams.Controls.Add(this.lblPath);
			resources.ApplyResources(this.grpParams, "grpParams");
			this.grpParams.Name = "grpParams";
			this.grpParams.TabStop = false;
			// 
			// numFrameRate
			// 
			this.numFrameRate.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.numFrameRate, "numFrameRate");
			this.numFrameRate.MinValue = 1;
			this.numFrameRate.Name = "numFrameRate";
			// 
			// lblFrameRate
			// 
			resources.ApplyResources(this.lblFrameRate, "lblFrameRate");
			this.lblFrameRate.Name = "lblFrameRate";
			// 
			// pickFile
			// 
			this.pickFile.FileType = CyFileType.Avi;
			resources.ApplyResources(this.pickFile, "pickFile");
			this.pickFile.Name = "pickFile";
			this.pickFile.UseRelativePath = false;
			this.pickFile.UseSaveFileDialog = true;
			this.pickFile.PathChanged += new EventHandler(this.OnPathChanged);
			// 
			// lblPath
			// 
			resources.ApplyResources(this.lblPath, "lblPath");
			this.lblPath.Name = "lblPath";
			// 
			// SaveVideoDialog
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.grpParams);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.Name = "SaveVideoDialog";
			this.Controls.SetChildIndex(this.grpParams, 0);
			this.grpParams.ResumeLayout(false);
			this.grpParams.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numFrameRate)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion Windows Form Designer generated code
	}
}
