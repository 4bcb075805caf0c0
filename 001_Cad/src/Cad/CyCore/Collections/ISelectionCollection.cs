/*
 * Collection contract for Selection items: count, synchronization root, array copy and typed
 * enumeration.
 */
using Cad.CyCore;

namespace Cad.CyCore.Collections
{
	public interface ISelectionCollection
	{
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }

		void CopyTo(Selection[] array, int arrayIndex);
		ISelectionEnumerator GetEnumerator();
	}
}
