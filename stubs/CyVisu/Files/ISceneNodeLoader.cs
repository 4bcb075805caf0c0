// Stands in for the scene graph's interfaces of loaders and writers of scene node files (Cad.CyVisu.Files).
using System.IO;
using Cad.CyUtil.IO;
using Cad.CyVisu.Public;

namespace Cad.CyVisu.Files
{
	/// <summary>A loader that reads a scene node from a stream.</summary>
	public interface ISceneNodeLoader : ILoader
	{
		ISceneNode Load(Stream stream);
	}

	/// <summary>A writer that writes a scene node to a stream, with an optional preview chunk.</summary>
	public interface ISceneNodeWriter : IWriter
	{
		bool Write(ISceneNode node, Stream stream, FileChunk previewChunk);
	}
}
