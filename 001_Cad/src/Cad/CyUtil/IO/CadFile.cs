using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using Cad.CyUtil.Globalization;

namespace Cad.CyUtil.IO
{
	/// <summary>The IDs of the chunks and file heads of the application's chunked files.</summary>
	public static class CadChunkIDs
	{
		public static readonly FourCC CYG_CHUNK_ID_CYP_FILEHEAD = new FourCC("CYP ");
		public static readonly FourCC CYG_CHUNK_ID_CVP_FILEHEAD = new FourCC("CVP ");
		public static readonly FourCC CYG_CHUNK_ID_CYS_FILEHEAD = new FourCC("CYS ");
		public static readonly FourCC CYG_CHUNK_ID_CYO_FILEHEAD = new FourCC("CYO ");
		public static readonly FourCC CYG_CHUNK_ID_DOC = new FourCC("DOC ");
		public static readonly FourCC CYG_CHUNK_ID_BFOIL = new FourCC("FOIL");
		public static readonly FourCC CYG_CHUNK_ID_BGROUP = new FourCC("GRP ");
		public static readonly FourCC CYG_CHUNK_ID_BSUBFOIL = new FourCC("SUBF");
		public static readonly FourCC CYG_CHUNK_ID_BASEOBJECT = new FourCC("BOBJ");
		public static readonly FourCC CYG_CHUNK_ID_BASEPROPS = new FourCC("BPRP");
		public static readonly FourCC CYG_CHUNK_ID_CONTAINER = new FourCC("CONT");
		public static readonly FourCC CYG_CHUNK_ID_IMAGECACHE = new FourCC("IMGC");
		public static readonly FourCC CYG_CHUNK_ID_INFO = new FourCC("INFO");
		public static readonly FourCC CYG_CHUNK_ID_MATERIAL = new FourCC("MATL");
		public static readonly FourCC CYG_CHUNK_ID_TEXTURE = new FourCC("TEXT");
		public static readonly FourCC CYG_CHUNK_ID_OBJECTGROUP = new FourCC("OGRP");
		public static readonly FourCC CYG_CHUNK_ID_PDF = new FourCC("PDF ");
		public static readonly FourCC CYG_CHUNK_ID_PREVIEW = new FourCC("PREV");
		public static readonly FourCC CYG_CHUNK_ID_STRINGS = new FourCC("STRS");
		public static readonly FourCC CYG_CHUNK_ID_SYMBOL = new FourCC("SYMB");
	}

	/// <summary>The head of a chunked file: its signature and version.</summary>
	public class CadHeader
	{
		public FourCC Signature { get; set; }
		public int VersionHigh { get; set; }
		public int VersionLow { get; set; }
	}

	/// <summary>The preview of a file: its image and logical name.</summary>
	public class PreviewInfo : IDisposable
	{
		public PreviewInfo(string fileName, CyFileType fileType, Image image, string logicalName)
		{
			FileName = fileName;
			FileType = fileType;
			Image = image;
			LogicalName = logicalName;
		}

		public string FileName { get; }
		public CyFileType FileType { get; }
		public Image Image { get; private set; }
		public string LogicalName { get; }

		public void Dispose()
		{
			Image?.Dispose();
			Image = null;
		}
	}

	/// <summary>A chunked file: a header and a list of chunks, read from and written to streams.</summary>
	public class CadFile : IDisposable
	{
		private static readonly FourCC Magic = new FourCC("CYCF");

		public CadHeader Header { get; private set; } = new CadHeader();
		public IFileChunkList Chunks { get; private set; } = new FileChunkList();

		/// <summary>Writes the header and the chunks; true on success.</summary>
		public bool Write(Stream stream)
		{
			BinaryWriter w = new BinaryWriter(stream, Encoding.UTF8);
			w.Write(Magic.Value);
			w.Write(Header.Signature.Value);
			w.Write(Header.VersionHigh);
			w.Write(Header.VersionLow);
			w.Write(Chunks.Count);
			foreach (FileChunk c in Chunks)
				c.WriteTo(w);
			w.Flush();
			return true;
		}

		/// <summary>Reads a file written by <see cref="Write"/>; false if the stream holds none.</summary>
		public bool Read(Stream stream)
		{
			try
			{
				BinaryReader r = new BinaryReader(stream, Encoding.UTF8);
				if (r.ReadUInt32() != Magic.Value)
					return false;
				CadHeader h = new CadHeader { Signature = new FourCC(r.ReadUInt32()), VersionHigh = r.ReadInt32(), VersionLow = r.ReadInt32() };
				int n = r.ReadInt32();
				FileChunkList chunks = new FileChunkList();
				for (int i = 0; i < n; i++)
					chunks.Add(FileChunk.ReadFrom(r));
				Header = h;
				Chunks = chunks;
				return true;
			}
			catch (EndOfStreamException ex)
			{
				Logging.Log(typeof(CadFile), nameof(Read), ex, LoggingType.Error);
				return false;
			}
		}

		/// <summary>Reads the file of that name, as <see cref="Read(Stream)"/>.</summary>
		public bool Read(string fileName)
		{
			using (FileStream s = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
				return Read(s);
		}

		/// <summary>Reads the stream and replaces each container chunk by the chunks it holds; false if the stream holds no file.</summary>
		public bool TryRepairRead(Stream stream)
		{
			if (!Read(stream))
				return false;
			FileChunkList flat = new FileChunkList();
			foreach (FileChunk c in Chunks)
			{
				if (c.ChunkID != CadChunkIDs.CYG_CHUNK_ID_CONTAINER)
				{
					flat.Add(c);
					continue;
				}
				BinaryReader r = c.OpenRead();
				try
				{
					int n = r.ReadInt32();
					for (int i = 0; i < n; i++)
						flat.Add(FileChunk.ReadFrom(r));
				}
				catch (EndOfStreamException ex)
				{
					Logging.Log(this, nameof(TryRepairRead), ex, LoggingType.Warning);
				}
			}
			Chunks = flat;
			return true;
		}

		public void Dispose()
		{
			foreach (FileChunk c in Chunks)
				c.Dispose();
			Chunks.Clear();
		}

		/// <summary>A preview chunk of the bitmap and logical name.</summary>
		public static FileChunk CreatePreviewChunk(Bitmap bitmap, string logicalName)
		{
			return CreatePreviewChunk(bitmap, logicalName, null);
		}

		/// <summary>A preview chunk of the bitmap, logical name and file name.</summary>
		public static FileChunk CreatePreviewChunk(Bitmap bitmap, string logicalName, string fileName)
		{
			FileChunk c = new FileChunk(CadChunkIDs.CYG_CHUNK_ID_PREVIEW);
			BinaryWriter w = c.OpenWrite();
			w.Write(logicalName ?? string.Empty);
			w.Write(fileName ?? string.Empty);
			using (MemoryStream ms = new MemoryStream())
			{
				bitmap.Save(ms, ImageFormat.Png);
				w.Write((int)ms.Length);
				w.Write(ms.ToArray());
			}
			c.Close();
			return c;
		}

		/// <summary>The image of a preview chunk and its logical name.</summary>
		public static Image DecodePreviewChunk(FileChunk chunk, out string logicalName)
		{
			BinaryReader r = chunk.OpenRead();
			logicalName = r.ReadString();
			r.ReadString();
			int length = r.ReadInt32();
			return Image.FromStream(new MemoryStream(r.ReadBytes(length)));
		}

		/// <summary>The preview of a chunked file, or null if it has none or cannot be read.</summary>
		public static PreviewInfo CreatePreviewInfo(string fileName, CyFileType fileType)
		{
			try
			{
				using (FileStream fs = File.OpenRead(fileName))
				using (CadFile file = new CadFile())
				{
					if (!file.Read(fs))
						return null;
					foreach (FileChunk c in file.Chunks)
					{
						if (c.ChunkID == CadChunkIDs.CYG_CHUNK_ID_PREVIEW)
						{
							string name;
							Image image = DecodePreviewChunk(c, out name);
							return new PreviewInfo(fileName, fileType, image, name);
						}
					}
				}
			}
			catch (IOException ex)
			{
				Logging.Log(typeof(CadFile), nameof(CreatePreviewInfo), ex, LoggingType.Warning);
			}
			return null;
		}

		/// <summary>A strings chunk of the entries of one culture.</summary>
		public static FileChunk CreateStringChunk(int cultureLCID, DictionaryEntryList entries)
		{
			FileChunk c = new FileChunk(CadChunkIDs.CYG_CHUNK_ID_STRINGS);
			BinaryWriter w = c.OpenWrite();
			w.Write(cultureLCID);
			w.Write(entries.Count);
			foreach (DictionaryEntry e in entries)
			{
				w.Write(e.EntryGuid.ToByteArray());
				w.Write(e.EntryValue ?? string.Empty);
			}
			c.Close();
			return c;
		}

		/// <summary>The entries of a strings chunk.</summary>
		public static DictionaryEntryList DecodeStringChunk(FileChunk chunk)
		{
			BinaryReader r = chunk.OpenRead();
			int lcid = r.ReadInt32();
			int n = r.ReadInt32();
			DictionaryEntryList l = new DictionaryEntryList();
			for (int i = 0; i < n; i++)
				l.Add(new DictionaryEntry(new Guid(r.ReadBytes(16)), r.ReadString(), lcid));
			return l;
		}
	}
}
