using System;

using System.Reflection;
using System.Text;

using Cad.CyCore;
using Cad.CyUtil;
using Cad.CyUtil.IO;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Serialization
{
    /// <summary>
    /// This exception is thrown if an image file is not found.
    /// </summary>
    public class ImageFileNotFoundException : BaseUserException,
                                                  IDocumentException,
                                                  IChunkedFileException
    {
        #region Construction
        /// <summary>
        /// Constructs a new instance of the ImageFileNotFoundException.
        /// </summary>
        public ImageFileNotFoundException()
            : this("Image file not found.", string.Empty,
                   null, Assembly.GetCallingAssembly(), true)
        {
        }

        /// <summary>
        /// Constructs a new instance of the ImageFileNotFoundException.
        /// </summary>
        /// <param name="message">Exception message.</param>
        public ImageFileNotFoundException(string message)
            : this(message, string.Empty, null,
                   Assembly.GetCallingAssembly(), true)
        {
        }

        /// <summary>
        /// Constructs a new instance of the ImageFileNotFoundException.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="inner">Inner exception.</param>
        public ImageFileNotFoundException(string message, Exception inner)
            : this(message, string.Empty, inner,
                   Assembly.GetCallingAssembly(), true)
        {
        }

        /// <summary>
        /// Constructs a new instance of the ImageFileNotFoundException.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="fileName">Image file name.</param>
        public ImageFileNotFoundException(string message, string fileName)
            : this(message, fileName, null,
                   Assembly.GetCallingAssembly(), true)
        {
        }

        /// <summary>
        /// Constructs a new instance of the ImageFileNotFoundException.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="fileName">Image file name.</param>
        /// <param name="inner">Inner exception.</param>
        public ImageFileNotFoundException(string message,
                                          string fileName,
                                          Exception inner)
            : this(message, fileName, inner,
                   Assembly.GetCallingAssembly(), true)
        {
        }

        /// <summary>
        /// Constructs a new instance of <see cref="ImageFileNotFoundException"/>.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="fileName">Image file name.</param>
        /// <param name="inner">Inner exception.</param>
        /// <param name="source">Assembly that caused the exception.</param>
        /// <param name="log"><b>True</b> if the exception has to be logged, else <b>false</b>.</param>
        internal ImageFileNotFoundException(string message,
                                            string fileName,
                                            Exception inner,
                                            Assembly source,
                                            bool log)
            : base(message,
                   string.Format(ResourceHelper.GetString("msgImageFileNotFound"),
                   fileName),
                   inner)
        {
            // Every public constructor passes its own caller's assembly and log = true, so each
            // instance created through them is logged as a warning.
            mFileName = fileName;
            // Runs after the file name is stored and before logging, with the assembly that
            // created the exception.
            Initialize(source);
            // Logs the exception once, when it is constructed. The entry is the message text at
            // warning level.
            if (log)
                Logging.Log(null, Message, LoggingType.Warning);
        }
        #endregion

        #region Object Members
        /// <summary>
        /// Gets a string representation of the exception.
        /// </summary>
        /// <returns>A string representation of the exception.</returns>
        public override string ToString()
        {
            // Appends the file name after the base text, so it appears in the string form even
            // when the message does not contain it.
            StringBuilder buffer = new StringBuilder(base.ToString());
            buffer.AppendFormat("FileName: {0}{1}",
                                FileName, Environment.NewLine);
            return buffer.ToString();
        }
        #endregion // Object

        #region IChunkFileException Members
        /// <summary>
        /// Gets the image file name.
        /// </summary>
        public string FileName
        {
            get { return mFileName; }
        }

        /// <summary>
        /// Gets or sets a <see cref="FileChunk"/>.
        /// </summary>
        public FileChunk FileChunk
        {
            // Attached after construction. MissingFileItem.ResolveException decodes this chunk
            // into a texture once the file is found. Without it, the image cannot be restored and
            // the exception stays unresolved.
            get { return mFileChunk; }
            set { mFileChunk = value; }
        }
        #endregion // IChunkFileException

        #region Properties
        /// <summary>
        /// MissingFileItem does not read the foil for image exceptions. Only FileChunk is used
        /// there.
        /// </summary>
        public BFoil Foil
        {
            get { return mFoil; }
            set { mFoil = value; }
        }
        #endregion

        #region Members
        /// <summary>
        /// Image file name.
        /// </summary>
        private readonly string mFileName;
        private FileChunk mFileChunk;
        private BFoil mFoil;
        #endregion // Members
    }
}
