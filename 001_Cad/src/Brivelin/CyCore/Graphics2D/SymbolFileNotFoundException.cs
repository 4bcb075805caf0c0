using System;
using System.Reflection;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Attributes;
using Brivelin.CyUtil.IO;
using Brivelin.CyCore.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace Brivelin.CyCore.Graphics2D
{
	/// <summary>
	/// Custom <see cref="Exception"/> used to notify about a <see cref="BSymbol"/> 
	/// file being missing or invalid.
	/// </summary>
	public class SymbolFileNotFoundException : BaseUserException, IDocumentException, IChunkedFileException
	{
		/// <summary>
		/// Kept from construction and shown by FileName and ToString; the message text built from
		/// it is a localized format string.
		/// </summary>
		private readonly string fileName;
		private FileChunk mFileChunk;
		private BFoil m_Foil;

		/// <summary>
		/// Initializes a new instance of the <see cref="SymbolFileNotFoundException"/> class.
		/// </summary>
		public SymbolFileNotFoundException()
			: this("Symbol file not found.", string.Empty, null, Assembly.GetCallingAssembly(), true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SymbolFileNotFoundException"/> class.
		/// </summary>
		/// <param name="message">Exception message.</param>
		public SymbolFileNotFoundException(string message)
			: this(message, string.Empty, null, Assembly.GetCallingAssembly(), true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SymbolFileNotFoundException"/> class.
		/// </summary>
		/// <param name="message">Exception message.</param>
		/// <param name="inner">InnerException</param>
		public SymbolFileNotFoundException(string message, Exception inner)
			: this(message, string.Empty, inner, Assembly.GetCallingAssembly(), true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SymbolFileNotFoundException"/> class.
		/// </summary>
		/// <param name="message">Exception message.</param>
		/// <param name="fileName">Name of the missing Symbol file.</param>
		public SymbolFileNotFoundException(string message, string fileName)
			: this(message, fileName, null, Assembly.GetCallingAssembly(), true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SymbolFileNotFoundException"/> class.
		/// </summary>
		/// <param name="message">Exception message.</param>
		/// <param name="fileName">Name of the missing Symbol file.</param>
		/// <param name="inner">InnerException</param>
		public SymbolFileNotFoundException(string message, string fileName, Exception inner)
			: this(message, fileName, inner, Assembly.GetCallingAssembly(), true)
		{
		}

		/// <summary>
		/// Chained to by every public constructor; doLogging set to false lets internal callers
		/// throw without logging an error.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
		internal SymbolFileNotFoundException(string message, string fileName, Exception inner, Assembly callingAssembly, bool doLogging)
			: base(message, string.Format(ResourceHelper.GetString("msgSymbolFileNotFound"), fileName), inner)
		{
			this.fileName = fileName;
			Initialize(callingAssembly);

			if (doLogging)
			{
				// Logged when the exception is created, whether or not it is ever thrown or
				// caught.
				Logging.Log(null, Message, LoggingType.Error);
			}
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		[SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.Format(System.String,System.Object,System.Object)")]
		public override string ToString()
		{
			// The file name is appended after the base text on its own line, so it is visible in
			// logs even with an empty message.
			System.Text.StringBuilder sb = new System.Text.StringBuilder(base.ToString());
			sb.AppendFormat("FileName: {0}{1}", FileName, Environment.NewLine);

			return sb.ToString();
		}

		#region IDocumentException Members
		/// <summary>
		/// Gets the value of the FileName parameter in the Constructor.
		/// </summary>
		public string FileName
		{
			get { return fileName; }
		}
		#endregion

		#region IChunkedFileException Members
		/// <summary></summary>
		public FileChunk FileChunk
		{
			get { return mFileChunk; }
			set { mFileChunk = value; }
		}
		#endregion

		#region Foil
		/// <summary></summary>
		public BFoil Foil
		{
			get { return m_Foil; }
			set { m_Foil = value; }
		}
		#endregion
	}
}
