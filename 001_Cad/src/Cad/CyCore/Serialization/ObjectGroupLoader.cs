using System;
using System.IO;

using Cad.CyUtil;
using Cad.CyUtil.Drawing;
using Cad.CyUtil.Globalization;
using Cad.CyUtil.IO;
using Cad.CyUtil.Serialization;
using Cad.CyVisu.Files;
using Cad.CyVisu.Public;
using Util = Cad.CyUtil.Serialization.Util;

namespace Cad.CyCore.Serialization
{
	/// <summary>
	/// Reads the object group (.cyo) files that <see cref="ObjectGroupWriter"/> writes.
	/// </summary>
	public class ObjectGroupLoader : ICadLoader, ILoader, ILoaderPreviewProvider
	{
		private readonly FileTypeDescriptionList supportedFileTypes = new FileTypeDescriptionList(1);

		public ObjectGroupLoader()
		{
			supportedFileTypes.Add(new FileTypeDescription(Resources.Strings.strObjectGroupPlural, ".cyo"));
		}

		public string Name
		{
			get { return "BriveLin Object Group Loader"; }
		}

		public FileTypeDescriptionList SupportedFileTypes
		{
			get { return supportedFileTypes; }
		}

		public int VersionHigh
		{
			get { return 0; }
		}

		public int VersionLow
		{
			get { return 2; }
		}

		public FourCC Signature
		{
			get { return CadChunkIDs.CYG_CHUNK_ID_CYO_FILEHEAD; }
		}

		/// <summary>Gets whether the current load reads only the scene node and the 2D replacement, not the objects.</summary>
		public bool PreviewOnly { get; private set; }

		/// <summary>Gets whether the last full load failed because objects of the group could not be read.</summary>
		public bool MissingObjects { get; private set; }

		public PreviewInfo CreatePreviewInfo(string file)
		{
			return CadFile.CreatePreviewInfo(file, CyFileType.ObjectGroup);
		}

		/// <summary>
		/// The path of a group file relative to the group folders, with a leading ".\" if <paramref name="withPrefix"/>;
		/// null if it lies in none of them.
		/// </summary>
		public static string GetRelativeGroupPath(string fileName, bool withPrefix)
		{
			string relative = IOManager.IORegistry[CyFileType.GroupObject].DefaultPaths.GetRelativePath(fileName);
			if (relative == null || !withPrefix)
				return relative;
			return "." + Path.DirectorySeparatorChar + relative;
		}

		/// <summary>The absolute path of a group file given relative to the group folders; an absolute path stays.</summary>
		public static string GetAbsoluteProfilePath(string fileName)
		{
			return IOManager.IORegistry[CyFileType.GroupObject].DefaultPaths.GetAbsolutePath(fileName);
		}

		/// <summary>
		/// Reads a group file; null if it cannot be read. With <paramref name="previewOnly"/> only the scene node
		/// and the 2D replacement are read.
		/// </summary>
		public PersistentObjectGroup Load(string fileName, bool previewOnly = true)
		{
			MissingObjects = false;
			if (!File.Exists(fileName))
				return null;
			using (Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				return Load(stream, previewOnly);
			}
		}

		/// <summary>Reads a group from a stream; null if it cannot be read.</summary>
		public PersistentObjectGroup Load(Stream inStream, bool previewOnly)
		{
			PreviewOnly = previewOnly;
			PersistentObjectGroup group = null;
			FileChunk info = null, pdf = null, symbol = null;
			string logicalName = null;
			PostProcessData data = new PostProcessData();
			var bak = SerializationContext.BackupContext();
			try
			{
				using (CadFile file = new CadFile())
				{
					if (!file.Read(inStream))
						throw new BaseException("Reading the object group's stream failed.");
					if (file.Chunks.ContainsChunk(CadChunkIDs.CYG_CHUNK_ID_CONTAINER))
					{
						inStream.Position = 0;
						file.TryRepairRead(inStream);
					}
					var ctx = Util.DefaultFormatter.Context.Context as SerializationContext;
					if (ctx != null)
					{
						ctx.CurrentLoader = this;
						ctx.CurrentWriter = null;
						ctx.FileVersionHigh = file.Header.VersionHigh;
						ctx.FileVersionLow = file.Header.VersionLow;
						ctx.CachedImages.Clear();
					}
					// The materials and strings are handed to the group; its user runs the post-processing.
					foreach (FileChunk chunk in file.Chunks)
					{
						if (chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_IMAGECACHE)
							Singleton<ImageCache>.Instance.DecodeImageCacheChunk(chunk);
						else if (chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_TEXTURE)
						{
							ITexture texture = CygFile.DecodeTextureChunk(chunk, out Guid textureGuid, true, out string textureFile);
							if (texture != null)
								SceneManager.AddTexture(texture);
						}
						else if (chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_MATERIAL)
						{
							MaterialCreationData m = new MaterialCreationData();
							m.Material = CygFile.DecodeMaterialChunk(chunk, out m.MaterialGuid, out m.TextureGuid,
								out m.NormalGuid, out m.NameGuid, true, out m.AlreadyLoaded);
							data.Materials.Add(m);
						}
						else if (chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_STRINGS)
						{
							DictionaryEntryList entries = CadFile.DecodeStringChunk(chunk);
							if (data.StringTable == null)
								data.StringTable = entries;
							else
								data.StringTable.AddRange(entries);
						}
						else if (chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_PREVIEW)
							CadFile.DecodePreviewChunk(chunk, out logicalName);
						else if (chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_INFO)
							info = (FileChunk)chunk.Clone();
						else if (chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_PDF)
							pdf = (FileChunk)chunk.Clone();
						else if (chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_SYMBOL)
							symbol = (FileChunk)chunk.Clone();
					}
					foreach (FileChunk chunk in file.Chunks)
					{
						if (chunk.ChunkID == CadChunkIDs.CYG_CHUNK_ID_OBJECTGROUP)
							group = ReadObjectGroupChunk(chunk);
					}
				}
			}
			catch (Exception x)
			{
				Logging.Log(this, x);
				group = null;
			}
			finally
			{
				if (bak != null)
					bak.Restore();
			}
			if (group == null)
				return null;
			// A full load whose objects could not all be read gives no group.
			if (!previewOnly && (group.ElementList == null || group.ElementList.Contains(null)))
			{
				MissingObjects = true;
				return null;
			}
			group.LogicalName = logicalName;
			group.Info = info;
			group.PDFChunk = pdf;
			group.SymbolChunk = symbol;
			group.PostProcessData.Materials.AddRange(data.Materials);
			group.PostProcessData.StringTable = data.StringTable;
			return group;
		}

		private static PersistentObjectGroup ReadObjectGroupChunk(FileChunk chunk)
		{
			try
			{
				BinaryReader reader = chunk.OpenRead();
				int length = reader.ReadInt32();
				using (MemoryStream ms = new MemoryStream(reader.ReadBytes(length)))
				{
					return Util.DefaultFormatter.Deserialize(ms) as PersistentObjectGroup;
				}
			}
			finally
			{
				chunk.Close();
			}
		}
	}
}
