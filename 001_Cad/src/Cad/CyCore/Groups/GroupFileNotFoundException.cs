/*
 * Exception for a group file that cannot be found. It carries the file name, plus chunk and foil
 * references that handlers can set after construction. Every public constructor funnels into the
 * internal one, passing the assembly that called it and requesting that the error be logged.
 */
using System;
using System.Text;
using Cad.CyCore.Serialization;
using Cad.CyUtil;
using Cad.CyUtil.IO;
using System.Reflection;
using Cad.CyCore.Resources;


namespace Cad.CyCore.Groups
{
    public class GroupFileNotFoundException : BaseUserException, IDocumentException, IChunkedFileException
    {
        private readonly string fileName;
        private FileChunk fileChunk;
        private BFoil foil;

        #region Konstruktoren
        /// <summary>
        /// Default message with an empty file name.
        /// </summary>
        public GroupFileNotFoundException()
            : this("Group file not found.", string.Empty, null, Assembly.GetCallingAssembly(), true)
        {
        }
        public GroupFileNotFoundException(string message)
            : this(message, string.Empty, null, Assembly.GetCallingAssembly(), true)
        {
        }
        public GroupFileNotFoundException(string message, Exception inner)
            : this(message, string.Empty, inner, Assembly.GetCallingAssembly(), true)
        {
        }
        public GroupFileNotFoundException(string message, string fileName)
            : this(message, fileName, null, Assembly.GetCallingAssembly(), true)
        {
        }
        public GroupFileNotFoundException(string message, string fileName, Exception inner)
            : this(message, fileName, inner, Assembly.GetCallingAssembly(), true)
        {
        }

        /// <summary>
        /// The base receives the raw message plus a user-facing text, built from the
        /// msgFileNotFound resource with the file name inserted. The calling assembly goes to
        /// Initialize, and when log is true the message is logged as an error during construction.
        /// </summary>
        internal GroupFileNotFoundException(string message, string fileName, Exception inner, Assembly callingAssembly, bool log)
            : base(message, string.Format(ResourceHelper.GetString("msgFileNotFound"), fileName), inner)
        {
            this.fileName = fileName;
            this.Initialize(callingAssembly);
            if (log)
            {
                Logging.Log((object)null, this.Message, LoggingType.Error);
            }
        }
        #endregion

        public override string ToString()
        {
            // Adds a FileName line after the base text, even when the name is empty.
            StringBuilder builder = new StringBuilder(base.ToString());
            builder.AppendFormat("FileName: {0}{1}", FileName, Environment.NewLine);
            return builder.ToString();
        }

        public string FileName
        {
            get
            {
                return this.fileName;
            }
        }

        /// <summary>
        /// No constructor sets this; it stays null until assigned.
        /// </summary>
        public FileChunk FileChunk
        {
            get
            {
                return this.fileChunk;
            }
            set
            {
                this.fileChunk = value;
            }
        }
        /// <summary>
        /// foil, direct to geometry.
        /// </summary>
        public BFoil Foil
        {
            get
            {
                return (this.foil);
            }
            set
            {
                this.foil = value;
            }
        }
    }
}
