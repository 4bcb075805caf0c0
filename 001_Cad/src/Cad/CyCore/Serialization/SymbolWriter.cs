using System;
using System.IO;
using System.Drawing;
using Cad.CyUtil;
using Cad.CyUtil.IO;
using Cad.CyUtil.Drawing;
using Cad.CyUtil.Serialization;
using Cad.CyCore.BaseObjects;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Serialization
{
	/// <summary>
	/// Writes symbols to symbol files.
	/// </summary>
	public class SymbolWriter : Writer
	{
		#region [-- Construction and Destruction --]

		/// <summary>
		/// Initializes a new instance of the <see cref="Cad.CyCore.Serialization.SymbolWriter" />.
		/// </summary>
		public SymbolWriter() :
			base(1)
		{
			this.SupportedFileTypes.Add(new FileTypeDescription(ResourceHelper.GetString("strSymbolFileDescription"), ".cys"));
			this.WriterOptions.AddPreviewNameProperty("");
		}
		#endregion // [-- Construction and Destruction --]

		#region [-- Properties --]

		/// <summary>
		/// Gets the name of the component
		/// </summary>
		/// <value>The name.</value>
		public override string Name
		{
			get 
			{ 
				return "BriveLin Symbol Writer"; 
			}
		}

		/// <summary>
		/// Gets the version high
		/// </summary>
		/// <value>The version high.</value>
		public int VersionHigh
		{
			get 
			{ 
				return 0; 
			}
		}

		/// <summary>
		/// Gets the version low
		/// </summary>
		/// <value>The version low.</value>
		public int VersionLow
		{
			get 
			{ 
				return 2; 
			}
		}

		/// <summary>
		/// Gets the signature of the file.
		/// </summary>
		/// <value>The signature.</value>
		public FourCC Signature
		{
			get
			{
				return CadChunkIDs.CYG_CHUNK_ID_CYS_FILEHEAD;
			}
		}

		#endregion //  [-- Properties --]

		#region [-- Methods --]

		/// <summary>
		/// Writes the specified symbol.
		/// </summary>
		/// <param name="symbol">The symbol.</param>
		/// <param name="fileName">Name of the symbol file.</param>
		/// <returns></returns>
		public virtual bool Write(PersistentSymbol symbol, string fileName)
		{
			return this.Write(symbol, fileName, null);
		}

		/// <summary>
		/// Writes the specified symbol.
		/// </summary>
		/// <param name="symbol">The symbol.</param>
		/// <param name="fileName">Name of the symbol file.</param>
		/// <param name="previewImage">The preview image.</param>
		/// <returns></returns>
		public virtual bool Write(PersistentSymbol symbol, string fileName, System.Drawing.Image previewImage)
		{
			if (symbol == null)
				throw new BaseArgumentNullException("symbol");
			// An empty file name returns false instead of throwing, unlike a null symbol.
			if (string.IsNullOrEmpty(fileName))
				return false;
			
			fileName = this.ValidateFileExtension(fileName);
			FileChunk previewChunk = null;
			// Only a Bitmap can become a preview; any other Image type is written without a
			// preview.
			Bitmap bmp = previewImage as Bitmap;
			if (bmp != null)
			{
				// A failing preview only drops the preview; the symbol is still written without
				// it.
				try
				{
					// Falls back to the writer's Name option when the symbol has no logical name.
					previewChunk = CadFile.CreatePreviewChunk(bmp, symbol.LogicalName ??
						this.WriterOptions["Name"] as string, fileName);
				}
				catch (Exception e)
				{
					Logging.Log(this, e);
				}
			}

			Stream outStream = null;
			try
			{
				outStream = new FileStream(fileName, FileMode.Create);
				bool ok = this.Write(symbol, outStream, previewChunk);
				outStream.Close();

				
				// A write that fails inside the stream overload returns false instead of throwing,
				// so the partial file has to be removed here too.
				if (!(ok) && File.Exists(fileName))
					File.Delete(fileName);
				
				return ok;
			}
			catch (Exception e1)
			{
				Logging.Log(this, e1);
				if (outStream != null)
					outStream.Close();
				
				// The file was created with FileMode.Create, so anything left after an exception
				// is incomplete and is deleted.
				if (File.Exists(fileName))
					File.Delete(fileName);

				return false;
			}
		}
		
		/// <summary>
		/// Writes the specified symbol.
		/// </summary>
		/// <param name="symbol">The symbol.</param>
		/// <param name="outStream">The out stream.</param>
		/// <param name="previewChunk">The preview chunk.</param>
		/// <returns></returns>
		public virtual bool Write(PersistentSymbol symbol, Stream outStream,
			FileChunk previewChunk)
		{
			SerializationContextBackup backup = SerializationContext.BackupContext();
			
			try
			{
				using (CadFile file = new CadFile())
				{
					file.Header.Signature = this.Signature;
					file.Header.VersionHigh = this.VersionHigh;
					file.Header.VersionLow = this.VersionLow;

					// The formatter's shared context is changed below, so it is restored in the
					// finally block whatever the outcome.
					SerializationContext context = Util.DefaultFormatter.Context.Context as SerializationContext;
					if (context != null)
					{
						context.CurrentLoader = null;
						context.CurrentWriter = this;
						context.FileVersionHigh = file.Header.VersionHigh;
						context.FileVersionLow = file.Header.VersionLow;
						// Images cached during an earlier write are dropped here, so that only the
						// images referenced by this symbol end up in the file.
						context.CachedImages.Clear();
					}

					FileChunk fileChunk = CreateSymbolChunk(symbol);
					if (fileChunk == null)
						throw new BaseNullReferenceException("Creating the symbol file chunk failed.");
					file.Chunks.Add(fileChunk);

					if (previewChunk != null)
						file.Chunks.Add(previewChunk);

					// CachedImages is checked only after CreateSymbolChunk, because serializing
					// the symbol is what fills it.
					if (context != null && context.CachedImages.Count > 0)
					{
						fileChunk = ImageCache.CreateImageCacheChunk(context.CachedImages);
						if (fileChunk != null)
							file.Chunks.Insert(0, fileChunk);
					}

					file.Write(outStream);
				}

				return true;
			}
			catch (Exception e)
			{
				Logging.Log(this, e);
				return false;
			}
			finally
			{
				if (backup != null)
					backup.Restore();
			}
		}

		/// <summary>
		/// Writes the specified symbol.
		/// </summary>
		/// <param name="symbol">The symbol.</param>
		/// <param name="outStream">The out stream.</param>
		/// <returns></returns>
		public virtual bool Write(PersistentSymbol symbol, Stream outStream)
		{
			return this.Write(symbol, outStream, null);
		}

		#endregion // [-- Methods --]

		#region [-- Static Methods --]
		/// <summary>
		/// Creates the symbol chunk.
		/// </summary>
		/// <param name="symbol">The symbol.</param>
		/// <returns></returns>
		public static FileChunk CreateSymbolChunk(PersistentSymbol symbol)
		{
			if (symbol == null)
				throw new BaseArgumentNullException("symbol");

			FileChunk chunk = null;
			try
			{
				chunk = new FileChunk(CadChunkIDs.CYG_CHUNK_ID_SYMBOL);
				BinaryWriter writer = chunk.OpenWrite();

				using (MemoryStream symbolStream = new MemoryStream())
				{
					Util.DefaultFormatter.Serialize(symbolStream, symbol);
					// The chunk layout is a 32-bit marker, then the payload length as an int, then
					// the serialized symbol bytes.
					writer.Write(0xFACEFACEu);
					writer.Write((int)symbolStream.Length);
					// GetBuffer returns the stream's whole internal array, which can be longer
					// than the data, so only Length bytes are copied.
					writer.Write(symbolStream.GetBuffer(), 0, (int)symbolStream.Length);
				}

				chunk.Close();
				return chunk; 
			}
			catch (Exception e)
			{
				// On failure this returns null, which the stream overload turns into an exception
				// and so into a false result.
				Logging.Log(null, e);

				if (chunk != null)
				{
					chunk.Close();
					chunk.Dispose();
				}

				return null;
			}
		}
		#endregion // [-- Static Methods --]
	}
}
