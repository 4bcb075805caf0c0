/*
 * Collection contract for ISceneNode items from the visualisation layer: count, synchronization
 * root, array copy and typed enumeration.
 */
using Cad.CyCore;
using Cad.CyVisu.Public;

namespace Cad.CyCore.Collections
{
	public interface IISceneNodeCollection
	{
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }

		void CopyTo(ISceneNode[] array, int arrayIndex);
		IISceneNodeEnumerator GetEnumerator();
	}
}
