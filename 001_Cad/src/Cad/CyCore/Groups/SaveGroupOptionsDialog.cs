/*
 * Dialog that edits a SaveGroupOptions object. UpdateDialogData moves values in both directions
 * between the controls and the options, turning three check boxes into embed flags and back; every
 * edit is routed to OnDialogChanged. The read-only file name box is filled through a save-file
 * dialog opened by clicking it, and finishing with OK is refused while no file name is set.
 * Control layout and texts come from the form's resources in InitializeComponents.
 */
using System;

using Cad.CyUtil.IO;
using Cad.CyUtil;
using Cad.CyGUI.Base;
using Cad.CyGUI;

namespace Cad.CyCore.Groups
{
    /// <summary>
    /// This form provides UI to edit the options for saving a group.
    /// </summary>
    public class SaveGroupOptionsDialog : CyDialog
    {
        private System.Windows.Forms.Label lblFileName;
        private System.Windows.Forms.CheckBox chksaveTextures;
        private Infragistics.Win.Misc.UltraGroupBox grpOptions;
        private System.Windows.Forms.TextBox txtFileName;
        private System.Windows.Forms.CheckBox chkImbedObjects;
        /// <summary>
        /// Meaningful only while chkImbedObjects is checked; UpdateDialogData keeps it disabled
        /// otherwise.
        /// </summary>
        private System.Windows.Forms.CheckBox chkUserObjects;
        private System.Windows.Forms.Label lblLogicalName;
        private System.Windows.Forms.TextBox txtLogicalName;
        private System.Windows.Forms.GroupBox grpCommon;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SaveGroupOptionsDialog()
            : base(Cad.CyGUI.Base.DialogCreateFlags.Ok | Cad.CyGUI.Base.DialogCreateFlags.Cancel |
            Cad.CyGUI.Base.DialogCreateFlags.Defaults)
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponents();
            // Must come after InitializeComponents, which creates the controls these handlers
            // attach to; each edit reports a change through OnDialogChanged.
            this.chksaveTextures.CheckedChanged += new EventHandler(this.OnDialogChanged);
            this.txtFileName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnTxtFileName_MouseDown);
            this.chkImbedObjects.CheckedChanged += new EventHandler(this.OnDialogChanged);
            // OnFinishingDialog checks the OK result before the dialog finishes.
            this.FinishingDialog += new CyFinishDialogEventHandler(this.OnFinishingDialog);
            this.chkUserObjects.CheckedChanged += new EventHandler(this.OnDialogChanged);
            this.txtLogicalName.TextChanged += new EventHandler(this.OnDialogChanged);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the base form disposes child controls
            // through its Controls collection.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Göttliche Dialogfunktionen.
        protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
        {
            // aus absturzgründen...
            if (this.updatingDialogData == true)
            {
                // A nested call returns Nothing. Setting check boxes and text below raises the
                // change events wired in the constructor, and a nested run would read or write
                // half-updated controls.
                return (UpdateDialogDataResult.Nothing);
            }

            SaveGroupOptions options = this.Data as SaveGroupOptions;
            if (options == null)
            {
                // Without SaveGroupOptions data there is nothing to map, which is reported as
                // InternalError.
                return (UpdateDialogDataResult.InternalError);
            }

            this.updatingDialogData = true;
            UpdateDialogDataResult returnValue;
            // true copies the controls into the options; false copies the options into the
            // controls.
            if (updateDialogData == true)
            {

                /* set data... */
                options.FileName = this.txtFileName.Text;
                // Flags are rebuilt from scratch each time, starting from TexturesNotFound, so an
                // unchecked box drops its bit. Objects checked, user objects unchecked and
                // textures checked gives TexturesNotFound | Meshs | Textures; checking user
                // objects puts MeshsNotFound in place of Meshs.
                options.ImbedFlags = GroupImbedFlags.TexturesNotFound;
                if (this.chkImbedObjects.Checked == true)
                {
                    if (this.chkUserObjects.Checked == false)
                    {
                        options.ImbedFlags |= GroupImbedFlags.Meshs;
                    }
                    else
                    {
                        options.ImbedFlags |= GroupImbedFlags.MeshsNotFound;
                    }
                }
                if (this.chksaveTextures.Checked == true)
                {
                    options.ImbedFlags |= GroupImbedFlags.Textures;
                }
                options.LogicalName = this.txtLogicalName.Text;

                returnValue = UpdateDialogDataResult.DialogDataChanged;

            }
            else
            {
                this.txtFileName.Text = options.FileName;
                this.txtLogicalName.Text = options.LogicalName;
                // Reverse mapping: objects is checked when either mesh flag is set, and user
                // objects only when MeshsNotFound is set.
                this.chksaveTextures.Checked = options.ImbedFlags.HasFlag(GroupImbedFlags.Textures);
                this.chkImbedObjects.Checked = options.ImbedFlags.HasFlag(GroupImbedFlags.Meshs) || options.ImbedFlags.HasFlag(GroupImbedFlags.MeshsNotFound);
                this.chkUserObjects.Checked = options.ImbedFlags.HasFlag(GroupImbedFlags.MeshsNotFound);

                returnValue = UpdateDialogDataResult.DataUpdated;
            }
            // Cleared before the enable state is updated, so later changes are processed again.
            this.updatingDialogData = false;

            // Runs in both directions, so user objects can be toggled only while objects are
            // embedded.
            this.chkUserObjects.Enabled = this.chkImbedObjects.Checked;
            return (returnValue);
        }
        #endregion

        #region Eventhandler
        private void OnTxtFileName_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            SaveGroupOptions options = this.Data as SaveGroupOptions;
            if (options == null)
            {
                return;
            }

            // The chooser offers the writers registered for the group file type.
            IORegister ioReg = IOManager.IORegistry[CyFileType.Group];
            CySaveFileDialog saveDialog = new CySaveFileDialog(CyFileType.Group, ioReg.Writers);
            // A previous name is offered as the starting file only when that file exists on disk.
            if (options.FileName != null && options.FileName.Length > 0 && System.IO.File.Exists(options.FileName))
            {
                saveDialog.InitialFile = options.FileName;
            }
            if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // txtFileName has no TextChanged handler, so the change is reported explicitly;
                // cancelling the chooser leaves the name unchanged.
                this.txtFileName.Text = saveDialog.ChosenFile;
                this.OnDialogChanged(this, new EventArgs());
            }
        }
        private void OnFinishingDialog(object sender, CyFinishDialogEventArgs e)
        {
            if (e.Result == System.Windows.Forms.DialogResult.OK)
            {
                // Only an OK finish with an empty file name is stopped: the user gets a warning
                // and Cancel rejects the finish. Other results pass unchecked.
                if (this.txtFileName.Text.Length == 0)
                {
                    System.Windows.Forms.MessageBox.Show(
                            Cad.CyGUI.ResourceHelper.GetString("strExportEnterFileName"),
                            Cad.CyGUI.ResourceHelper.GetString("strExportErrorTitle"),
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Warning);

                    e.Cancel = true;
                }
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponents()
        {
            // ApplyResources reads each control's texts, positions and sizes from the form's
            // resource file, keyed by the control name.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveGroupOptionsDialog));
            this.lblFileName = new System.Windows.Forms.Label();
            this.chksaveTextures = new System.Windows.Forms.CheckBox();
            this.grpOptions = new Infragistics.Win.Misc.UltraGroupBox();
            this.chkUserObjects = new System.Windows.Forms.CheckBox();
            this.chkImbedObjects = new System.Windows.Forms.CheckBox();
            this.txtLogicalName = new System.Windows.Forms.TextBox();
            this.lblLogicalName = new System.Windows.Forms.Label();
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.grpCommon = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.grpOptions)).BeginInit();
            this.grpOptions.SuspendLayout();
            this.grpCommon.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblFileName
            // 
            resources.ApplyResources(this.lblFileName, "lblFileName");
            this.lblFileName.Name = "lblFileName";
            // 
            // chksaveTextures
            // 
            resources.ApplyResources(this.chksaveTextures, "chksaveTextures");
            this.chksaveTextures.Name = "chksaveTextures";
            // 
            // grpOptions
            // 
            this.grpOptions.Controls.Add(this.chkUserObjects);
            this.grpOptions.Controls.Add(this.chkImbedObjects);
            this.grpOptions.Controls.Add(this.chksaveTextures);
            resources.ApplyResources(this.grpOptions, "grpOptions");
            this.grpOptions.Name = "grpOptions";
            // 
            // chkUserObjects
            // 
            resources.ApplyResources(this.chkUserObjects, "chkUserObjects");
            this.chkUserObjects.Name = "chkUserObjects";
            // 
            // chkImbedObjects
            // 
            resources.ApplyResources(this.chkImbedObjects, "chkImbedObjects");
            this.chkImbedObjects.Name = "chkImbedObjects";
            // 
            // txtLogicalName
            // 
            resources.ApplyResources(this.txtLogicalName, "txtLogicalName");
            this.txtLogicalName.Name = "txtLogicalName";
            // 
            // lblLogicalName
            // 
            resources.ApplyResources(this.lblLogicalName, "lblLogicalName");
            this.lblLogicalName.Name = "lblLogicalName";
            // 
            // txtFileName
            // 
            this.txtFileName.BackColor = System.Drawing.Color.White;
            this.txtFileName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtFileName.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.txtFileName, "txtFileName");
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.ReadOnly = true;
            // 
            // grpCommon
            // 
            this.grpCommon.Controls.Add(this.lblFileName);
            this.grpCommon.Controls.Add(this.txtFileName);
            this.grpCommon.Controls.Add(this.txtLogicalName);
            this.grpCommon.Controls.Add(this.lblLogicalName);
            resources.ApplyResources(this.grpCommon, "grpCommon");
            this.grpCommon.Name = "grpCommon";
            this.grpCommon.TabStop = false;
            // 
            // SaveGroupOptionsDialog
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.grpCommon);
            this.Controls.Add(this.grpOptions);
            this.Name = "SaveGroupOptionsDialog";
            // Both groups are moved to child index 0 in turn, which leaves grpCommon first and
            // grpOptions second in z-order.
            this.Controls.SetChildIndex(this.grpOptions, 0);
            this.Controls.SetChildIndex(this.grpCommon, 0);
            ((System.ComponentModel.ISupportInitialize)(this.grpOptions)).EndInit();
            this.grpOptions.ResumeLayout(false);
            this.grpCommon.ResumeLayout(false);
            this.grpCommon.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
