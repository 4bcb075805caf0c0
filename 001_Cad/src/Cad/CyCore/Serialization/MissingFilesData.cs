/*
 * Dialog data for the missing-files dialog, built from a document loader's exception stack. The
 * constructor collects one MissingFileItem per missing-file exception. The dialog's search button
 * calls SearchMissingFiles, which looks up each file by name through its type's default folders
 * while showing progress. ShowMissingFileDialog shows the dialog; on OK it resolves every item and
 * removes the handled exceptions from the loader's stack, keeping the rest in their original
 * order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Cad.CyCore;
using Cad.CyUtil;
using Cad.CyUtil.IO;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;
using Cad.CyCore.Serialization;

namespace Cad.CyCore.Serialization
{
    class MissingFilesData : CyDialogData
    {
        /// <summary>
        /// The document is only checked for null; the loader's exception stack supplies the items.
        /// </summary>
        public MissingFilesData(Document doc, DocumentLoader docLoader) : base()
        {
            mDocLoader = docLoader;
            
            CollectMissingFiles(doc);
        }

        /// <summary>
        /// Items are cloned, so edits in the copy leave the source list unchanged.
        /// </summary>
        public MissingFilesData(MissingFilesData source) :
            base(source)
        {
            if (source == null)
                throw new BaseArgumentNullException("source");

            mDocLoader = source.mDocLoader;
            source.CopyMissingFilesTo(this);
        }

        #region MissingFilesData Members
        /// <summary>
        /// Gets the list of missing files.
        /// </summary>
        public List<MissingFileItem> MissingFiles
        {
            get { return mMissingFiles; }
        }

        /// <summary>
        /// Does nothing when no file is missing. The loader's progress dialog is hidden while the
        /// modal dialog runs and is shown again in the finally block, even if the dialog throws.
        /// </summary>
        public void ShowMissingFileDialog(CyProgressDialog existingProgressDialog)
        {
            if (mMissingFiles.Count == 0)
                return;
            if (existingProgressDialog != null)
                existingProgressDialog.Hide();
            try {
                DialogResult dlgResult = new ReplaceableItemsDialog().ShowDialog(Application.MDIWindow, this);
                if (dlgResult == DialogResult.OK) {
                    // Post processing.
                    List<Exception> handledExceptions = new List<Exception>(mMissingFiles.Count);
                    foreach (MissingFileItem missingItem in mMissingFiles) {
                        if (missingItem.ResolveException() == true)
                            handledExceptions.Add(missingItem.Exception);
                    }
                    List<Exception> notHandledExceptions = new List<Exception>();
                    // Empties the whole stack and keeps the unhandled entries. Reversing before
                    // pushing restores the order: stack A, B, C (C on top) pops as C, B, A; if B
                    // was handled the list is C, A, reversed to A, C, and pushing leaves A at the
                    // bottom and C on top.
                    while (mDocLoader.BugStack.Exceptions.Count > 0) {
                        Exception exceptionItem = mDocLoader.BugStack.Exceptions.Pop() as Exception;
                        if (exceptionItem != null) {
                            if (handledExceptions.Contains(exceptionItem) == false)
                                notHandledExceptions.Add(exceptionItem);
                        }
                    }
                    notHandledExceptions.Reverse();
                    foreach (Exception notHandledItem in notHandledExceptions) {
                        mDocLoader.BugStack.Exceptions.Push(notHandledItem);
                    }
                }
            }
            finally {
                if (existingProgressDialog != null)
                    existingProgressDialog.Show(Application.MDIWindow);
            }
        }

        /// <summary>
        /// Callback for the recursive folder count and file search. It does nothing outside
        /// SearchMissingFiles, because mProgressDialog is null then; each call advances the sub bar
        /// by one.
        /// </summary>
        public void SearchStatus(string currentPath)
        {
            if (mProgressDialog == null)
                return;
            mProgressDialog.SubText = currentPath;
            mProgressDialog.SubValue++;
        }
        #endregion
        
        #region CyDialogData Members
        public override string DialogTitle
        {
            get {
                return ResourceHelper.GetString("strMissingFilesTitle");
            }
        }
        
        public override Type DialogType
        {
            get { return typeof(ReplaceableItemsDialog); }
        }
        
        /// <summary>
        /// Copying onto itself is a no-op; a destination of another type throws.
        /// </summary>
        public override void CopyValuesTo(CyDialogData destination)
        {
            if (destination == null)
                throw new BaseArgumentNullException("destination");
            if (object.ReferenceEquals(destination, this))
                return;
            MissingFilesData typedDestination = destination as MissingFilesData;
            if (typedDestination == null)
                throw new BaseArgumentException("Parameter has not type 'AcpImportData'.", "destination");
            
            CopyMissingFilesTo(typedDestination);
        }
        
        public override object Clone()
        {
            return new MissingFilesData(this);
        }
        #endregion
        
        #region Private Methods
        /// <summary>
        /// Folders are counted only at the first item of each type, and the count is kept in rs,
        /// fs, ts or rsk. A count of zero means "not yet counted", so an empty folder tree is
        /// recounted for every item of that type. Items of any other type are skipped.
        /// </summary>
        internal void SearchMissingFiles(Form owner)
        {
            mProgressDialog = new CyProgressDialog();
            try {
                mProgressDialog.Text = ResourceHelper.GetString("strSearchFilesTitle");
                mProgressDialog.OverallText = mProgressDialog.Text;
                mProgressDialog.OverallMaximum = mMissingFiles.Count;
                mProgressDialog.ShowBothBars = true;
                mProgressDialog.ShowSubPathLabel = true;
                mProgressDialog.Show(owner);
                int rs, fs, ts, rsk;
                rs = fs = ts = rsk = 0;
                // Folders are counted only once per file type.
                IORegister v2DRegister = IOManager.IORegistry[CyFileType.Foil];
                IORegister v3DRegister = IOManager.IORegistry[CyFileType.ObjFile];
                IORegister imageRegister = IOManager.IORegistry[CyFileType.Image];
                IORegister groupRegister = IOManager.IORegistry[CyFileType.Group];

                for (int missingItemIdx = 0; missingItemIdx < mMissingFiles.Count; missingItemIdx++) {
                    MissingFileItem missingItem = mMissingFiles[missingItemIdx];
                    // Only the bare file name is searched, so "parts\gear.obj" looks for
                    // "gear.obj" in every default folder.
                    string fileName = System.IO.Path.GetFileName(missingItem.FileName);
                    mProgressDialog.OverallText = fileName;
                    mProgressDialog.OverallValue = missingItemIdx;
                    mProgressDialog.SubValue = 0;
                    IORegister currentRegister = null;
                    if (missingItem.FileType == CyFileType.Foil) {
                        if (fs == 0) {
                            // While folders are counted the total is unknown, so the sub bar uses
                            // the default maximum. The result then becomes the maximum for the
                            // search itself.
                            mProgressDialog.SubMaximum = ProgressDialogDefaultMaximum;
                            mProgressDialog.OverallText = ResourceHelper.GetString("strDetermineFolders");
                            fs = v2DRegister.DefaultPaths.RecursiveCountFolders(new PathList.RecursiveSearchStatus(SearchStatus));
                            mProgressDialog.OverallText = fileName;
                            mProgressDialog.SubValue = 0;
                        }
                        mProgressDialog.SubMaximum = fs;
                        currentRegister = v2DRegister;
                    }
                    else if (missingItem.FileType == CyFileType.Image) {
                        if (rs == 0) {
                            mProgressDialog.SubMaximum = ProgressDialogDefaultMaximum;
                            mProgressDialog.OverallText = ResourceHelper.GetString("strDetermineFolders");
                            rs = imageRegister.DefaultPaths.RecursiveCountFolders(new PathList.RecursiveSearchStatus(SearchStatus));
                            mProgressDialog.OverallText = fileName;
                            mProgressDialog.SubValue = 0;
                        }
                        mProgressDialog.SubMaximum = rs;
                        currentRegister = imageRegister;
                    }
                    else if (missingItem.FileType == CyFileType.ObjFile) {
                        if (ts == 0) {
                            mProgressDialog.SubMaximum = ProgressDialogDefaultMaximum;
                            mProgressDialog.OverallText = ResourceHelper.GetString("strDetermineFolders");
                            ts = v3DRegister.DefaultPaths.RecursiveCountFolders(new PathList.RecursiveSearchStatus(SearchStatus));
                            mProgressDialog.OverallText = fileName;
                            mProgressDialog.SubValue = 0;
                        }
                        mProgressDialog.SubMaximum = ts;
                        currentRegister = v3DRegister;
                    }
                    else if (missingItem.FileType == CyFileType.Group) {
                        if (rsk == 0) {
                            mProgressDialog.SubMaximum = ProgressDialogDefaultMaximum;
                            mProgressDialog.OverallText = ResourceHelper.GetString("strDetermineFolders");
                            rsk = groupRegister.DefaultPaths.RecursiveCountFolders(new PathList.RecursiveSearchStatus(SearchStatus));
                            mProgressDialog.OverallText = fileName;
                            mProgressDialog.SubValue = 0;
                        }
                        mProgressDialog.SubMaximum = rsk;
                        currentRegister = groupRegister;
                    }
                    if (currentRegister != null) {
                        string fullFileName = currentRegister.DefaultPaths.RecursiveSearchFile(fileName, new PathList.RecursiveSearchStatus(SearchStatus));
                        // A found path is stored relative when possible. The existence check runs
                        // even when nothing was found, so the flag reflects the current name.
                        if (!String.IsNullOrEmpty(fullFileName)) {
                            string relFileName = currentRegister.DefaultPaths.GetRelativePath(fullFileName);
                            missingItem.FileName = relFileName ?? fullFileName;
                        }
                        missingItem.CheckExistence();
                    }
                }
            }
            finally {
                // Clearing the field makes SearchStatus stop reporting after the dialog closes.
                mProgressDialog.Close();
                mProgressDialog = null;
            }
        }

        private void CollectMissingFiles(Document doc)
        {
            if ((doc == null) || (mDocLoader == null))
                return;
            // Enumerating leaves the stack intact; entries of other types are ignored here.
            foreach (object bugItem in mDocLoader.BugStack.Exceptions) {
                if ((bugItem is Graphics2D.SymbolFileNotFoundException) ||
                    (bugItem is Graphics3D.ObjectFileNotFoundException) ||
                    (bugItem is Groups.GroupFileNotFoundException) ||
                    (bugItem is ImageFileNotFoundException))
                    mMissingFiles.Add(new MissingFileItem(bugItem as Exception));
            }
        }

        private void CopyMissingFilesTo(MissingFilesData destination)
        {
            // The destination is cleared first, so it ends with exactly the cloned source items.
            destination.mMissingFiles.Clear();
            foreach (MissingFileItem missingItemToCopy in mMissingFiles) {
                destination.mMissingFiles.Add(missingItemToCopy.Clone() as MissingFileItem);
            }
        }
        #endregion

        #region Members
        private readonly DocumentLoader mDocLoader;
        private readonly List<MissingFileItem> mMissingFiles = new List<MissingFileItem>();
        /// <summary>
        /// Search status.
        /// </summary>
        private CyProgressDialog mProgressDialog = null;
        /// <summary>
        /// Sub-bar maximum used only while folders are being counted.
        /// </summary>
        private const int ProgressDialogDefaultMaximum = 1000;
        #endregion
    }
}
