using System;
using System.Text;
using System.Reflection;

using Cad.CyCore.Serialization;
using Cad.CyUtil;
using Cad.CyUtil.IO;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Graphics2D
{
    /// <summary>
    /// <para>Thrown when no symbol file is found.</para>
    /// </summary>
    public class SymbolFileNotFoundException : BaseUserException, IDocumentException, IChunkedFileException
    {
        private readonly string m_FileName;

        private FileChunk m_FileChunk = null;

        private BFoil m_Foil = null;

        /// <summary>
        /// <para>Initializes a new instance of the CyCore.Graphics2D.SymbolFileNotFoundException 
        /// class.</para>
        /// </summary>
        public SymbolFileNotFoundException()
            : this("Symbol file not found.", string.Empty, null, Assembly.GetCallingAssembly(), true)
        {}

        /// <summary>
        /// <para>Initializes a new instance of the CyCore.Graphics2D.SymbolFileNotFoundException 
        /// class.</para>
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public SymbolFileNotFoundException(string message)
            : this(message, string.Empty, null, Assembly.GetCallingAssembly(), true)
        {}

        /// <summary>
        /// <para>Initializes a new instance of the CyCore.Graphics2D.SymbolFileNotFoundException 
        /// class.</para>
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="inner">The exception that is the cause of the current exception.</param>
        public SymbolFileNotFoundException(string message, Exception inner)
            : this(message, string.Empty, inner, Assembly.GetCallingAssembly(), true)
        {}

        /// <summary>
        /// <para>Initializes a new instance of the CyCore.Graphics2D.SymbolFileNotFoundException 
        /// class.</para>
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="fileName">Name of the not existing symbol file.</param>
        public SymbolFileNotFoundException(string message, string fileName)
            : this(message, fileName, null, Assembly.GetCallingAssembly(), true)
        {}

        /// <summary>
        /// <para>Initializes a new instance of the CyCore.Graphics2D.SymbolFileNotFoundException 
        /// class.</para>
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="fileName">Name of the not existing symbol file.</param>
        /// <param name="inner">The exception that is the cause of the current exception.</param>
        public SymbolFileNotFoundException(string message, string fileName, Exception inner)
            : this(message, fileName, inner, Assembly.GetCallingAssembly(), true)
        {}

        /// <summary>
        /// <para>Initializes a new instance of the CyCore.Graphics2D.SymbolFileNotFoundException 
        /// class. The resulting message is assigned the following text:
        /// "The symbol file could not be found. Make sure that the file exists
        /// and try opening it again: {0}"</para>
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="fileName">Name of the not existing symbol file.</param>
        /// <param name="inner">The exception that is the cause of the current exception.</param>
        /// <param name="containingAssembly">Assembly where the exception happened. May be
        /// <b>null</b> if not known.</param>
        /// <param name="reportToErrorLogFile">If <b>true</b>, the exception will be written
        /// to the exception logs.</param>
        internal SymbolFileNotFoundException(string message, string fileName, Exception inner, 
            Assembly containingAssembly, bool reportToErrorLogFile)
            : base(message, string.Format(ResourceHelper.GetString("msgSymbolFileNotFound"), fileName), inner)
        {
            m_FileName = fileName;
            Initialize(containingAssembly);

            if (reportToErrorLogFile)
            {
                // The message is logged right away when the exception is built, so it is logged
                // even if no one catches it.
                Logging.Log(null, Message, LoggingType.Exception);
            }
        }

        /// <summary>
        /// <para>Returns a string that represents the current object.</para>
        /// </summary>
        /// <returns>Returns a string that represents the current object.</returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder(base.ToString());
            // The file name is added after the base text, with a line break after it.
            builder.AppendFormat("FileName: {0}{1}", FileName, Environment.NewLine);
            return builder.ToString();
        }

        /// <summary>
        /// Gets the name of the file concerned with the exception.
        /// </summary>
        public string FileName
        {
            get
            {
                return m_FileName;
            }
        }

        /// <summary>
        /// <para>Gets or sets the <see cref="FileChunk"/> instance
        /// that was assigned to the chunked file in which the exception happened.</para>
        /// </summary>
        public FileChunk FileChunk
        {
            get
            {
                return m_FileChunk;
            }
            set
            {
                m_FileChunk = value;
            }
        }

        /// <summary>
        /// <para>Gets or sets the <see cref="BFoil"/> instance
        /// that was assigned to the chunked file in which the exception happened.</para>
        /// </summary>
        public BFoil Foil
        {
            get
            {
                return m_Foil;
            }
            set
            {
                m_Foil = value;
            }
        }
    }
}
