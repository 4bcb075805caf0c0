using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Cad.CyGUI;
using Cad.CyGUI.Base;
using Cad.CyUtil;
using Cad.CyUtil.IO;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Cad.CyCore.Graphics2D
{
    /// <summary>
    /// Provides the options for saving a symbol.
    /// This class cannot be inherited.
    /// </summary>
    [Serializable]
    public sealed class SaveSymbolOptions : CyDialogData
    {
        #region Variables

        /// <summary>
        /// Holds the logical name.
        /// </summary>
        private string logicalName = null;
        
        /// <summary>
        /// Holds the writer to use.
        /// </summary>
        private IWriter writer = null;
        
        /// <summary>
        /// Path to save file to.
        /// </summary>
        private string path = "";

        #endregion
        
        #region Constructors

        /// <summary>
        /// Starts with an empty file name, a null logical name and no writer.
        /// </summary>
        public SaveSymbolOptions() : base()
        {
            
        }
        
        /// <summary>
        /// Copy constructor creating a deep copy of another <see cref="SaveSymbolOptions"/> object.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <exception cref="BaseArgumentNullException">Thrown if either the instance or the source object is invalid.</exception>
        public SaveSymbolOptions( SaveSymbolOptions source) : base( source)
        {
            this.CopyValuesFrom( source);
        }

        /// <summary>
        /// Constructor to initialize a new instance containing the serialized data.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        public SaveSymbolOptions(SerializationInfo info, StreamingContext context) : base()
        {
            // Data without a logical name entry still loads and the name stays null. The file name
            // is not stored, so it is empty after loading.
            try
            {
                this.logicalName = info.GetString("logicalName");
            }
            catch
            {
                // Nothing to do here..
            }
        }

        #endregion
        
        #region Properties

        /// <summary>
        /// Gets or sets the file name.
        /// </summary>
        public string FileName
        {
            // Starts as an empty string, not null.
            get => this.path;
            set => this.path = value;
        }

        /// <summary>
        /// Gets or sets the logical name.
        /// </summary>
        public string LogicalName
        {
            get { return this.logicalName; }
            set { this.logicalName = value; }
        }

        /// <summary>
        /// Gets or sets the writer to use.
        /// </summary>
        public IWriter Writer
        {
            // The writer is neither serialized nor copied by CopyValuesTo, so copies start without
            // one.
            get { return this.writer;}
            set { this.writer = value; }
        }
        
        #endregion
        
        #region CyDialogData

        public override Type DialogType => typeof(SaveSymbolOptionsDialog);

        public override string DialogTitle => Resources.Strings.strSaveSymbol;

        /// <summary>
		/// Copies all values of the instance to the given destination.
		/// </summary>
		/// <param name="destination">The destination instance.</param>
		/// <remarks>Throws an <see cref="BaseArgumentNullException"/> exception if the destination instance is invalid.</remarks>	
		/// <exception cref="BaseArgumentNullException"/>
		public override void CopyValuesTo( CyDialogData destination)
		{
			#region Check for errors
			
			if (destination == null)
				throw new BaseArgumentNullException("destination");

            // Copying onto itself does nothing.
            if (destination == this)
                return;

            if (destination is not SaveSymbolOptions destOptions)
				throw new BaseInvalidOperationException("Copy values to object with wrong type.");

			#endregion

            // Only the path and the logical name are copied.
            destOptions.path = this.path;
            destOptions.logicalName = this.logicalName;
		}

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Implements the <see cref="ISerializable.GetObjectData"/> interface method and populates a
        /// passed <see cref="SerializationInfo"/> with all the data needed to recreate an instance of
        /// this type.
        /// </summary>
        /// <param name="info">The serialization data.</param>
        /// <param name="context">The streaming context.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Only the logical name is persisted; the file name and the writer are not.
			base.GetObjectData(info, context);

            // Store the logical name
            info.AddValue("logicalName", this.logicalName);
        }
		#endregion
	
        #region Cloneable Members

        /// <summary>
        /// Creates a deep copy of this instance.
        /// </summary>
        /// <returns>A deep copy of this instance.</returns>
        public override object Clone()
        {
            return new SaveSymbolOptions( this);
        }

        #endregion
    }     
    
    /// <summary>
    /// Provides a <see cref="CyDialog"/> to show and manage <see cref="SaveSymbolOptions"/> objects.
    /// </summary>
    public class SaveSymbolOptionsDialog : CyDialog
    {
        #region Variables

        /// <summary>
        /// Holds the label of the file name.
        /// </summary>
        private Label lblFileName;
        
        /// <summary>
        /// Holds the textbox to show the file name.
        /// </summary>
        private TextBox txtFileName;

        /// <summary>
        /// Holds the label of the logical name.
        /// </summary>
        private Label lblLogicalName;
        
        /// <summary>
        /// Holds the textbox to edit the logical name.
        /// </summary>
        private TextBox txtLogicalName;

        /// <summary>
        /// Holds the group box of the common settings.
        /// </summary>
        private GroupBox grpCommon;

        /// <summary>
        /// Holds the designer components.
        /// </summary>
        private readonly Container components;

        #endregion

        #region Constructor

        /// <summary>
        /// A dialog with OK, Cancel and Help buttons.
        /// </summary>
        public SaveSymbolOptionsDialog() : base( DialogCreateFlags.OkButton | DialogCreateFlags.CancelButton | DialogCreateFlags.HelpButton)
        {
            InitializeComponent();

            #region Register events

            // The file name box is read-only; clicking it opens the save dialog instead of typing.
            this.txtFileName.MouseDown += this.OnFileNameClicked;
            this.FinishingDialog += this.OnDialogFinished;
            // Only edits of the logical name raise a change here; file name changes are reported
            // by OnFileNameClicked.
            this.txtLogicalName.TextChanged += this.OnDialogChanged;

            #endregion
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Releases the resources used by the dialog.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
        protected override void Dispose( bool disposing)
        {
            if(disposing)
            {
                components?.Dispose();
            }

            // Call base method.
            base.Dispose( disposing);
        }

        /// <summary>
		/// Responsible for updating the dialog.
		/// </summary>
		/// <param name="updateDialogData"><see langword="true"/> to update the <see cref="CyDialog.Data"/> property, <see langword="false"/> to reload the dialog data.</param>
		/// <returns>The update dialog data result.</returns>
		protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
		{
			// Check against direct dialog data updating.
			if (this.updatingDialogData == true)
				return UpdateDialogDataResult.None;

			// Check the dialog data object.
			SaveSymbolOptions data = this.Data as SaveSymbolOptions;
			// Data of any other type is an error.
			if (data == null)
				return UpdateDialogDataResult.Error;

            // The tooltip shows the file name held in the data before this call copies anything.
            this.ToolTips.SetToolTip( this.txtFileName, data.FileName);

			// Setting the text boxes below raises TextChanged. While the flag is set, any nested
			// call returns None instead of re-entering.
			this.updatingDialogData = true;

			UpdateDialogDataResult result;

			// Update from dialog.
			if (updateDialogData)
			{
                data.FileName = this.txtFileName.Text;
				data.LogicalName = this.txtLogicalName.Text;

				// Reading from the controls reports AllEditView; loading into them reports View
				// and OtherView.
				result = UpdateDialogDataResult.AllEditView;
			}
			// Update the dialog.
			else
			{
                this.txtFileName.Text = data.FileName;
				this.txtLogicalName.Text = data.LogicalName;

                result = UpdateDialogDataResult.View|UpdateDialogDataResult.OtherView;
			}

			this.updatingDialogData = false;
			return result;
		}

        /// <summary>
        /// Responsible for showing a Save-dialog to choose a file to save the object to.
        /// </summary>
        private void OnFileNameClicked(object sender, MouseEventArgs e)
        {
            // Without options data no file dialog is shown.
            if (this.Data is not SaveSymbolOptions data)
                return;
            
            #region Show dialog
            
            // Offers the writers registered for this file type.
            IORegister reg = IOManager.IORegistry[ CyFileType.EPLAN2DMacro];
            CySaveFileDialog dlg = new CySaveFileDialog( CyFileType.EPLAN2DMacro, reg.Writers);

            // Check for existing file.
            if ( string.IsNullOrEmpty(data.FileName) == false && File.Exists(data.FileName))
                dlg.InitialFile = data.FileName;
            
            // Show dialog to choose a save symbol file.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Update controls.
                this.txtFileName.Text = dlg.ChosenFile;

                // Update dialog by default behavior.
                this.OnDialogChanged( this, EventArgs.Empty);
            }
            #endregion
        }

        /// <summary>
        /// Responsible for checking dialog on finish.
        /// </summary>
        private void OnDialogFinished(object sender, CyFinishDialogEventArgs e)
        {
            // Check all dialog entries.
            if ((e.Result == DialogResult.OK) && (this.txtFileName.Text.Length == 0))
            {
                // This is a general error.
                MessageBox.Show(Cad.CyGUI.ResourceHelper.GetString( "strExportEnterFileName"), Cad.CyGUI.ResourceHelper.GetString("strExportErrorTitle"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Cancel keeps the dialog open. Only an empty file name blocks OK; an empty
                // logical name is accepted.
                e.Cancel = true;
            }
        }

        #endregion
        
        #region VS Designer stuff

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager( typeof( SaveSymbolOptionsDialog));
            this.lblFileName = new Label();
            this.txtLogicalName = new TextBox();
            this.lblLogicalName = new Label();
            this.txtFileName = new TextBox();
            this.grpCommon = new GroupBox();
            this.grpCommon.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblFileName
            // 
            resources.ApplyResources( this.lblFileName, "lblFileName");
            this.lblFileName.Name = "lblFileName";
            // 
            // txtLogicalName
            // 
            resources.ApplyResources( this.txtLogicalName, "txtLogicalName");
            this.txtLogicalName.Name = "txtLogicalName";
            // 
            // lblLogicalName
            // 
            resources.ApplyResources( this.lblLogicalName, "lblLogicalName");
            this.lblLogicalName.Name = "lblLogicalName";
            // 
            // txtFileName
            // 
            this.txtFileName.BackColor = Color.White;
            this.txtFileName.BorderStyle = BorderStyle.FixedSingle;
            this.txtFileName.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources( this.txtFileName, "txtFileName");
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.ReadOnly = true;
            // 
            // grpCommon
            // 
            this.grpCommon.Controls.Add( this.lblFileName);
            this.grpCommon.Controls.Add( this.txtFileName);
            this.grpCommon.Controls.Add( this.txtLogicalName);
            this.grpCommon.Controls.Add( this.lblLogicalName);
            resources.ApplyResources( this.grpCommon, "grpCommon");
            this.grpCommon.Name = "grpCommon";
            this.grpCommon.TabStop = false;
            // 
            // SaveSymbolOptionsDialog
            // 
            resources.ApplyResources( this, "$this");
            this.Controls.Add( this.grpCommon);
            this.Name = "SaveSymbolOptionsDialog";
            this.Controls.SetChildIndex( this.grpCommon, 0);
            this.grpCommon.ResumeLayout( false);
            this.grpCommon.PerformLayout();
            this.ResumeLayout( false);

        }
        #endregion
    }
}
