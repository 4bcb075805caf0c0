/*
 * OK/Cancel dialog that lists the MissingFilesData items in a ReplaceableItemsListBox. The search
 * button runs the recursive file search and redraws the list, and the settings button opens the
 * application settings. The items themselves hold the user's changes, so UpdateDialogData only
 * reports Success or Unchanged.
 */
using System;

using System.ComponentModel;
using System.IO;
using System.Collections.Specialized;
using System.Windows.Forms;

using Cad.CyUtil;
using Cad.CyGUI;
using Cad.CyGUI.Base;

namespace Cad.CyCore.Serialization
{
    public class ReplaceableItemsDialog : CyDialog
    {
        public ReplaceableItemsDialog() :
            base(DialogCreateFlags.OKCancel)
        {
            this.InitializeComponent();
        }

        #region Overrides
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The list is filled before base initialization; other data types leave it empty.
        /// </summary>
        protected override void OnInitDialog(object sender, CyInitDialogEventArgs e)
        {
            MissingFilesData dataSource = Data as MissingFilesData;
            if (dataSource != null) {
                foreach (MissingFileItem missingItem in dataSource.MissingFiles) {
                    lbMissingFiles.Items.Add(missingItem);
                }
            }
            base.OnInitDialog(sender, e);
        }

        /// <summary>
        /// The updating flag makes a nested call return Ignored; data of the wrong type gives
        /// Failed.
        /// </summary>
        protected override UpdateDialogDataResult UpdateDialogData(bool updateDialogData)
        {
            if (updatingDialogData)
                return UpdateDialogDataResult.Ignored;
            if (!(Data is MissingFilesData))
                return UpdateDialogDataResult.Failed;
            updatingDialogData = true;
            UpdateDialogDataResult result;
            if (updateDialogData)
                result = UpdateDialogDataResult.Success;
            else
                result = UpdateDialogDataResult.Unchanged;
            updatingDialogData = false;

            return result;
        }
        #endregion

        #region Event Handler
        private void OnSettingsButtonClick(object eventSender, EventArgs e)
        {
            Application.Settings.ShowDialog(this, DialogCreateFlags.ApplyCancel, 4);
        }

        private void OnSearchFilesButtonClick(object eventSender, EventArgs e)
        {
            MissingFilesData dataSource = Data as MissingFilesData;
            if (dataSource != null) {
                dataSource.SearchMissingFiles(this);
                // Refresh redraws the items so their colours show the updated existence flags.
                lbMissingFiles.Refresh();
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Skips a null collection, folders that do not exist and paths already present.
        /// </summary>
        private static void AddExistingPath(StringCollection paths, string path)
        {
            if (paths == null)
                return;
            if (Directory.Exists(path) == false)
                return;
            if (paths.Contains(path))
                return;
            paths.Add(path);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReplaceableItemsDialog));
            this.mBorderGroupBox = new System.Windows.Forms.GroupBox();
            this.lbMissingFiles = new Cad.CyCore.Serialization.ReplaceableItemsListBox();
            this.mCommandGroupBox = new System.Windows.Forms.GroupBox();
            this.bSearchFiles = new System.Windows.Forms.Button();
            this.mSettingsButton = new System.Windows.Forms.Button();
            this.mBorderGroupBox.SuspendLayout();
            this.mCommandGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // mBorderGroupBox
            // 
            this.mBorderGroupBox.Controls.Add(this.lbMissingFiles);
            resources.ApplyResources(this.mBorderGroupBox, "grpItems");
            this.mBorderGroupBox.Name = "grpItems";
            this.mBorderGroupBox.TabStop = false;
            // 
            // lbMissingFiles
            // 
            resources.ApplyResources(this.lbMissingFiles, "lbObjects");
            this.lbMissingFiles.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lbMissingFiles.FormattingEnabled = true;
            this.lbMissingFiles.Name = "lbObjects";
            // 
            // mCommandGroupBox
            // 
            this.mCommandGroupBox.Controls.Add(this.bSearchFiles);
            this.mCommandGroupBox.Controls.Add(this.mSettingsButton);
            resources.ApplyResources(this.mCommandGroupBox, "grpCommon");
            this.mCommandGroupBox.Name = "grpCommon";
            this.mCommandGroupBox.TabStop = false;
            // 
            // bSearchFiles
            // 
            resources.ApplyResources(this.bSearchFiles, "btnSearchFiles");
            this.bSearchFiles.Name = "btnSearchFiles";
            this.bSearchFiles.UseVisualStyleBackColor = true;
            this.bSearchFiles.Click += new System.EventHandler(this.OnSearchFilesButtonClick);
            // 
            // mSettingsButton
            // 
            resources.ApplyResources(this.mSettingsButton, "btnSettings");
            this.mSettingsButton.Name = "btnSettings";
            this.mSettingsButton.UseVisualStyleBackColor = true;
            this.mSettingsButton.Click += new System.EventHandler(this.OnSettingsButtonClick);
            // 
            // ReplaceableItemsDialog
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.mCommandGroupBox);
            this.Controls.Add(this.mBorderGroupBox);
            this.Name = "ReplaceableItemsDialog";
            this.Controls.SetChildIndex(this.mBorderGroupBox, 0);
            this.Controls.SetChildIndex(this.mCommandGroupBox, 0);
            this.mBorderGroupBox.ResumeLayout(false);
            this.mCommandGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Members
        private System.Windows.Forms.GroupBox mCommandGroupBox;
        private System.Windows.Forms.Button mSettingsButton;
        private System.Windows.Forms.GroupBox mBorderGroupBox;
        private ReplaceableItemsListBox lbMissingFiles;
        private System.Windows.Forms.Button bSearchFiles;
        private readonly System.ComponentModel.IContainer components = null;
        #endregion
    }
}
