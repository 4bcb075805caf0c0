/*
 * Turns one "file not found" exception from document loading into a list item that the user can
 * relocate. The constructor takes the file type and name from the exception. CheckExistence
 * resolves the name against that type's default paths, and ReplaceItem lets the user pick a file.
 * Either one records whether the file exists. Once the file exists, ResolveException completes the
 * interrupted load: it deserializes the object kept in the exception's file chunk and adds it to
 * its foil, or it decodes the texture chunk and registers the texture.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Cad.CyCore;
using Cad.CyCore.BaseObjects;
using Cad.CyCore.V2D;
using Cad.CyCore.Serialization;
using Cad.CyGUI;
using Cad.CyUtil;
using Cad.CyUtil.IO;
using Cad.CyUtil.Serialization;

using Cad.CyVisu.Files;
using Cad.CyVisu.Public;

namespace Cad.CyCore.Serialization
{
    /// <summary>
    /// Item shown in the missing-files list, where Text is the file name and IsMissing reflects the
    /// last existence check or replacement. A new item counts as missing until CheckExistence or
    /// ReplaceItem sets the flag.
    /// </summary>
    class MissingFileItem : ICloneable, IReplaceableItem, IFileInfo
    {
        /// <summary>
        /// Tests four exception types in turn and keeps the first match. Any other exception,
        /// including null (every cast yields null), ends in BaseNotSupportedException.
        /// </summary>
        public MissingFileItem(Exception systemException)
        {
            Graphics3D.ObjectFileNotFoundException asObjectFNFException =
                systemException as Graphics3D.ObjectFileNotFoundException;
            if (asObjectFNFException != null) {
                mFileType = CyFileType.ObjFile;
                mFileName = asObjectFNFException.FileName;
                mException = systemException;
                return;
            }
            Graphics2D.SymbolFileNotFoundException asSymbolFNFException =
                systemException as Graphics2D.SymbolFileNotFoundException;
            if (asSymbolFNFException != null) {
                mFileType = CyFileType.Foil;
                mFileName = asSymbolFNFException.FileName;
                mException = systemException;
                return;
            }
            ImageFileNotFoundException asTextureFNFException =
                systemException as ImageFileNotFoundException;
            if (asTextureFNFException != null) {
                mFileType = CyFileType.Image;
                mFileName = asTextureFNFException.FileName;
                mException = systemException;
                return;
            }
            Groups.GroupFileNotFoundException asGroupFNFException =
                systemException as Groups.GroupFileNotFoundException;
            if (asGroupFNFException != null)
            {
                mFileType = CyFileType.Group;
                mFileName = asGroupFNFException.FileName;
                mException = systemException;
                return;
            }
            throw new BaseNotSupportedException("Object-, symbol- or image-file-exceptions supported only.");
        }

        /// <summary>
        /// Copies all four fields; the copy refers to the same exception object as the source, so
        /// it can still be matched against the exceptions on the loader's stack.
        /// </summary>
        public MissingFileItem(MissingFileItem source)
        {
            mFileType = source.mFileType;
            mFileName = source.mFileName;
            mException = source.mException;
            mFileExists = source.mFileExists;
        }

        #region ICloneable Members
        public object Clone()
        {
            return new MissingFileItem(this);
        }
        #endregion

        #region IFileInfo Members
        /// <summary>
        /// The setter changes only the name and leaves mFileExists as it was, so CheckExistence
        /// must run afterwards to refresh the flag.
        /// </summary>
        public string FileName
        {
            get { return mFileName; }
            set { mFileName = value; }
        }
        #endregion

        #region IReplaceableItem Members
        public string Text
        {
            get { return mFileName; }
        }
        public bool IsMissing
        {
            get { return (!mFileExists); }
        }
        /// <summary>
        /// Returns false when the file type has no register or the user cancels. The dialog starts
        /// at the current file only if its absolute path exists. The chosen file is stored relative
        /// to the default paths when possible, otherwise as the full path, and is marked existing
        /// without a further check.
        /// </summary>
        public bool ReplaceItem(object parent, int index)
        {
            IORegister fileRegister = IOManager.IORegistry[mFileType];
            if (fileRegister == null)
                return false;

            CyOpenFileDialog ofDlg = new CyOpenFileDialog(mFileType);
            string absFileName = fileRegister.DefaultPaths.GetAbsolutePath(mFileName);
            if (!string.IsNullOrEmpty(absFileName) && File.Exists(absFileName)) {
                ofDlg.InitialFile = absFileName;
            }
            if (DialogResult.OK == ofDlg.ShowDialog(Application.MDIWindow)) {
                string relFileName = fileRegister.DefaultPaths.GetRelativePath(ofDlg.ChosenFile);
                mFileName = relFileName ?? ofDlg.ChosenFile;
                mFileExists = true;
                return true;
            }
            return false;
        }
        #endregion

        #region Properties
        public CyFileType FileType
        {
            get { return mFileType; }
        }

        public bool FileExists
        {
            get { return mFileExists; }
        }

        public Exception Exception
        {
            get { return mException; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Without a register the flag keeps its old value. Otherwise it is reset to false first,
        /// so a name that cannot be resolved reads as missing. Relative names are resolved through
        /// the default paths, and absolute names are tested as they are.
        /// </summary>
        public void CheckExistence()
        {
            IORegister fileRegister = IOManager.IORegistry[mFileType];
            if (fileRegister == null)
                return;

            mFileExists = false;
            string absFileName = mFileName;
            if (PathListItem.IsRelativePath(mFileName))
                absFileName = fileRegister.DefaultPaths.GetAbsolutePath(mFileName);
            if (!string.IsNullOrEmpty(absFileName))
                mFileExists = File.Exists(absFileName);
        }

        /// <summary>
        /// Acts only on items whose file now exists and that carry an exception. Object, symbol and
        /// group exceptions supply both a foil and a chunk, while image exceptions supply only a
        /// chunk.
        /// </summary>
        public bool ResolveException()
        {
            if (!mFileExists)
                return false;
            if (mException == null)
                return false;

            BFoil foil = null;
            FileChunk fileChunk = null;

            Graphics3D.ObjectFileNotFoundException asObjectFNFException =
                mException as Graphics3D.ObjectFileNotFoundException;
            if (asObjectFNFException != null) {
                foil = asObjectFNFException.Foil;
                fileChunk = asObjectFNFException.FileChunk;
            }
            
            Graphics2D.SymbolFileNotFoundException asSymbolFNFException =
                mException as Graphics2D.SymbolFileNotFoundException;
            if (asSymbolFNFException != null) {
                foil = asSymbolFNFException.Foil;
                fileChunk = asSymbolFNFException.FileChunk;
            }
            
            Groups.GroupFileNotFoundException asGroupFNFException =
                mException as Groups.GroupFileNotFoundException;
            if (asGroupFNFException != null) {
                foil = asGroupFNFException.Foil;
                fileChunk = asGroupFNFException.FileChunk;
            }
            
            ImageFileNotFoundException asTextureFNFException =
                mException as ImageFileNotFoundException;
            if (asTextureFNFException != null) {
                fileChunk = asTextureFNFException.FileChunk;
            }

            // The formatter context's Tag points at this item while the chunk is read. The finally
            // block clears it on every exit, including the early returns.
            SerializationContext context =
                Util.DefaultFormatter.Context.Context as SerializationContext;
            if (context != null)
                context.Tag = this;
            try {
                if ((asObjectFNFException != null) ||
                    (asSymbolFNFException != null) ||
                    (asGroupFNFException != null)) {
                    if ((foil == null) || (fileChunk == null))
                        return false;
                    // The object gets the foil's document before it is added to the foil. If the
                    // foil's black box still holds the chunk, the chunk is disposed and removed
                    // from it.
                    BaseObject obj = ReadBaseObject(fileChunk);
                    if (obj != null) {
                        obj.Document = foil.Document;
                        foil.AddBaseObject(obj);
                        if (foil.ObjectBlackBox.Contains(fileChunk)) {
                            fileChunk.Dispose();
                            foil.ObjectBlackBox.Remove(fileChunk);
                        }
                        return true;
                    }
                }
                else if (asTextureFNFException != null) {
                    if (fileChunk == null)
                        return false;
                    Guid textureGuid;
                    string texturePath;
                    ITexture texture = CygFile.DecodeTextureChunk(fileChunk, out textureGuid, true, out texturePath);
                    if (texture != null) {
                        SceneManager.AddTexture(texture);
                        return true;
                    }
                }
            }
            finally {
                if (context != null)
                    context.Tag = null;
            }
            return false;
        }
        #endregion
        
        #region Private Methods
        /// <summary>
        /// Reads the chunk as a string that is skipped, then an Int32 length, then that many bytes
        /// holding a formatter-serialized BaseObject. Any exception is logged and gives null, and
        /// the chunk is closed in every case.
        /// </summary>
        private static BaseObject ReadBaseObject(FileChunk fileChunk)
        {
            try {
                BinaryReader reader = fileChunk.OpenRead();
                reader.ReadString();
                int len = reader.ReadInt32();
                byte[] data = reader.ReadBytes(len);
                MemoryStream ms = new MemoryStream(data);
                BaseObject obj =
                    (BaseObject)Util.DefaultFormatter.Deserialize(ms);
                ms.Close();
                return obj;
            }
            catch (Exception systemException) {
                Logging.Log(null, systemException);
                return null;
            }
            finally {
                fileChunk.Close();
            }
        }
        #endregion

        #region Members
        private readonly CyFileType mFileType;
        private string mFileName;
        private bool mFileExists = false;
        private readonly Exception mException;
        #endregion
    }
}
