/*
 * Collection contract for V2DBoundingBox items: count, synchronization root, array copy and typed
 * enumeration.
 */
using Cad.CyCore;
using Cad.CyCore.V2D;

namespace Cad.CyCore.Collections
{
	public interface IV2DBoundingBoxCollection
	{
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }

		void CopyTo(V2DBoundingBox[] array, int arrayIndex);
		IV2DBoundingBoxEnumerator GetEnumerator();
	}
}
