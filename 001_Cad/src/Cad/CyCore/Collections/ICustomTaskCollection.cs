/*
 * Collection contract for CustomTask items: count, synchronization root, array copy and typed
 * enumeration.
 */
using Cad.CyCore;

namespace Cad.CyCore.Collections
{
	public interface ICustomTaskCollection
	{
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }

		void CopyTo(CustomTask[] array, int arrayIndex);
		ICustomTaskEnumerator GetEnumerator();
	}
}
