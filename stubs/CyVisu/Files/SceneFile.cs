// Stands in for the scene graph's loader and writer of its own scene files (.cyg): a scene file holds one node and all below it.
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Cad.CyUtil.IO;
using Cad.CyVisu.Public;

namespace Cad.CyVisu.Files
{
	/// <summary>Reads a scene file, or a stream in its format, into a node.</summary>
	public class SceneFileLoader : ISceneNodeLoader
	{
		public string Name => "Scene File Loader";
		public FileTypeDescriptionList SupportedFileTypes { get; } = new FileTypeDescriptionList { new FileTypeDescription("Scene files", ".cyg") };

		/// <summary>The node in the stream, or null if it holds none.</summary>
		public ISceneNode Load(Stream stream) { return SceneManager.Read(stream) is ISceneNode n ? SceneManager.Register(n) : null; }
	}

	/// <summary>Writes a node and all below it as a scene file; the file has no place for a preview.</summary>
	public class SceneFileWriter : Writer, ISceneNodeWriter
	{
		public SceneFileWriter() : base(1)
		{
			SupportedFileTypes.Add(new FileTypeDescription("Scene files", ".cyg"));
			WriterOptions.AddDefaultPreviewProperties(false, 64, 64);
			WriterOptions.AddDefaultIncludeTexturesProperty(FileEmbeddingType.None);
		}

		public override string Name => "Scene File Writer";

		/// <summary>Writes the node as the root of the file, leaving out the nodes above it.</summary>
		public bool Write(ISceneNode node, Stream stream, FileChunk previewChunk)
		{
			ISceneNode root = node.Parent == null ? node : node.Clone(false, true);
			new BinaryFormatter().Serialize(stream, root);
			return true;
		}
	}
}
