/*
 * Single-method contract that loads an ISceneNode preview object from a file path.
 */
using Cad.CyVisu.Public;

namespace Cad.CyCore.Serialization
{
	public interface ILoaderPreviewNodeProvider
	{
		#region Public Methods

		ISceneNode LoadPreviewObject(string file);

		#endregion
	}
}
