/*
 * Extends the chunked-file exception contract with a readable and writable BFoil reference.
 */
using Cad.CyUtil.IO;

namespace Cad.CyCore.Serialization
{
	public interface IDocumentException : IChunkedFileException
	{
		#region Public Properties

		BFoil Foil { get; set; }

		#endregion
	}
}
