/*
 * Collection contract for SnapData items: count, synchronization root, array copy and typed
 * enumeration.
 */
using Cad.CyCore;

namespace Cad.CyCore.Collections
{
	public interface ISnapDataCollection
	{
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }

		void CopyTo(SnapData[] array, int arrayIndex);
		ISnapDataEnumerator GetEnumerator();
	}
}
