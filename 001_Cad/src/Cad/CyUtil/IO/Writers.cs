using System;
using System.Collections.Generic;
using System.IO;
using Cad.CyUtil.Windows.Forms;

namespace Cad.CyUtil.IO
{
	/// <summary>The kinds of files the application reads and writes.</summary>
	public enum CyFileType
	{
		Undefined, BinaryUnicode, CyFileTypeDocument, Symbol, SpecializedSymbol, Group, GroupObject, ObjectGroup, GrpFile, Foil, CadObject,
		Object3d, Geometry, Scene, EntireScene, Mesh, ReferentialMesh, ObjFile, CyGraphicsFile, Graphic2D, Image, bitmap, RasterFile, PhotoFile,
		Texture, TextureFile, Material, MaterialFile, CgfList, SignalFile, GerberSymFile, EPLAN2DMacro, PowerSymbol, Particle, Render, Video, Avi,
		ReportTemplates, TemplateReport, Custom
	}

	/// <summary>How referenced files (objects, meshes, textures) are put into a written file.</summary>
	public enum FileEmbeddingType
	{
		None, NoEmbedding, Linked, Embedded, EmbedTextures, EmbedMeshesNotFound, EmbedAllMeshes, OnlyUser, ReadOnlyFiles, All
	}

	/// <summary>A file type: its description and extensions.</summary>
	public class FileTypeDescription
	{
		public FileTypeDescription(string description, int extensionCount)
		{
			Description = description;
			Extensions = new string[extensionCount];
		}

		public FileTypeDescription(string description, params string[] extensions)
		{
			Description = description;
			Extensions = extensions;
		}

		public string Description { get; }
		public string[] Extensions { get; }

		/// <summary>The first extension, the one a new file gets.</summary>
		public string DefaultExtension
		{
			get { return Extensions[0]; }
		}

		/// <summary>True if the extension (with its dot) is one of the extensions.</summary>
		public bool IncludesExtension(string extension)
		{
			return Array.Exists(Extensions, e => string.Equals(e, extension, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>True if the file name has one of the extensions.</summary>
		public bool Matches(string fileName)
		{
			return IncludesExtension(Path.GetExtension(fileName));
		}
	}

	/// <summary>The file types a loader or writer supports.</summary>
	public class FileTypeDescriptionList : List<FileTypeDescription>
	{
		public FileTypeDescriptionList()
		{
		}

		public FileTypeDescriptionList(int capacity) : base(capacity)
		{
		}

		/// <summary>True if one of the file types has the extension (with its dot).</summary>
		public bool IncludesExtension(string extension)
		{
			return Exists(t => t.IncludesExtension(extension));
		}
	}

	/// <summary>Named options of a writer, with the definitions shown to the user.</summary>
	public class WriterOptions
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		/// <summary>The definitions of the user-editable options.</summary>
		public List<PropertyDefinition> Properties { get; } = new List<PropertyDefinition>();

		/// <summary>The value of an option, or null.</summary>
		public object this[string key]
		{
			get
			{
				object v;
				return values.TryGetValue(key, out v) ? v : null;
			}
			set { values[key] = value; }
		}

		/// <summary>Adds "WithPreview", "PreviewWidth" and "PreviewHeight".</summary>
		public void AddDefaultPreviewProperties(bool withPreview, int width, int height)
		{
			this["WithPreview"] = withPreview;
			this["PreviewWidth"] = width;
			this["PreviewHeight"] = height;
		}

		/// <summary>Adds "Name", the logical name shown with the preview.</summary>
		public void AddPreviewNameProperty(string name)
		{
			this["Name"] = name;
		}

		/// <summary>Adds "IncludeObjects".</summary>
		public void AddDefaultIncludeObjectsProperty(FileEmbeddingType embedding)
		{
			this["IncludeObjects"] = embedding;
		}

		/// <summary>Adds "IncludeTextures".</summary>
		public void AddDefaultIncludeTexturesProperty(FileEmbeddingType embedding)
		{
			this["IncludeTextures"] = embedding;
		}
	}

	/// <summary>Reads files of some types.</summary>
	public interface ILoader
	{
		string Name { get; }
		FileTypeDescriptionList SupportedFileTypes { get; }
	}

	/// <summary>Writes files of some types.</summary>
	public interface IWriter
	{
		string Name { get; }
		FileTypeDescriptionList SupportedFileTypes { get; }
		WriterOptions WriterOptions { get; }
	}

	/// <summary>A loader of chunked files of one signature and version.</summary>
	public interface ICadLoader
	{
		FourCC Signature { get; }
		int VersionHigh { get; }
		int VersionLow { get; }
	}

	/// <summary>A writer of chunked files of one signature and version.</summary>
	public interface ICadWriter : IWriter
	{
		FourCC Signature { get; }
		int VersionHigh { get; }
		int VersionLow { get; }
	}

	/// <summary>A loader that reads the preview of a file.</summary>
	public interface ILoaderPreviewProvider
	{
		PreviewInfo CreatePreviewInfo(string file);
	}

	/// <summary>An exception about a file that a chunk refers to.</summary>
	public interface IChunkedFileException
	{
		string FileName { get; }
		FileChunk FileChunk { get; set; }
	}

	/// <summary>Base of the writers: supported types and options.</summary>
	public abstract class Writer : IWriter
	{
		protected Writer(int fileTypeCount)
		{
			SupportedFileTypes = new FileTypeDescriptionList(fileTypeCount);
		}

		public abstract string Name { get; }
		public FileTypeDescriptionList SupportedFileTypes { get; }
		public WriterOptions WriterOptions { get; } = new WriterOptions();

		/// <summary>The file name with the first supported extension unless it has a supported one.</summary>
		public string ValidateFileExtension(string fileName)
		{
			if (SupportedFileTypes.Count == 0 || SupportedFileTypes.Exists(t => t.Matches(fileName)))
				return fileName;
			return Path.ChangeExtension(fileName, SupportedFileTypes[0].Extensions[0]);
		}
	}
}

namespace Cad.CyUtil.IO
{
	/// <summary>An item that refers to a file.</summary>
	public interface IFileInfo
	{
		string FileName { get; set; }
	}
}

namespace Cad.CyUtil.IO
{
	/// <summary>A writer of single objects, such as profiles, with an icon.</summary>
	public interface IObjectWriter : IWriter
	{
		bool Write(object obj, string fileName, System.Drawing.Image icon);
	}
}
