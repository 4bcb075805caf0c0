// Stands in for the scene graph's interfaces of loaders and writers of material files (Cad.CyVisu.Public).
using Cad.CyUtil.IO;

namespace Cad.CyVisu.Public
{
	/// <summary>A loader that reads a material from a file.</summary>
	public interface IMaterialLoader : ILoader
	{
		IMaterial Load(string fileName);
	}

	/// <summary>A writer that writes a material to a file.</summary>
	public interface IMaterialWriter : IWriter
	{
		bool Write(IMaterial material, string fileName);
	}
}
