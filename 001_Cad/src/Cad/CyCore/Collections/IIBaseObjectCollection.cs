/*
 * Collection contract for IBaseObject items: count, synchronization root, array copy and typed
 * enumeration.
 */
using Cad.CyCore;

namespace Cad.CyCore.Collections
{
	public interface IIBaseObjectCollection
	{
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }

		void CopyTo(IBaseObject[] array, int arrayIndex);
		IIBaseObjectEnumerator GetEnumerator();
	}
}
