using System.Reflection;
using Cad.CyCore.Serialization;
using Cad.CyUtil;
using Cad.CyUtil.IO;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Graphics3D
{
	/// <summary>
	/// Thrown when the geometry file of a 3D object is not found; logged when built.
	/// </summary>
	public class ObjectFileNotFoundException : BaseUserException, IDocumentException
	{
		public ObjectFileNotFoundException(string message, string fileName)
			: base(message, string.Format(ResourceHelper.GetString("msgObjectFileNotFound"), fileName))
		{
			FileName = fileName;
			Initialize(Assembly.GetCallingAssembly());
			Logging.Log(null, Message, LoggingType.Exception);
		}

		/// <summary>The name of the missing file.</summary>
		public string FileName { get; }

		/// <summary>The chunk of the chunked file being read when the file was missed.</summary>
		public FileChunk FileChunk { get; set; }

		/// <summary>The foil being read when the file was missed.</summary>
		public BFoil Foil { get; set; }
	}
}
