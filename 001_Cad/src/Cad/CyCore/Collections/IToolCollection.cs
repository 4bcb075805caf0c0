/*
 * Collection contract for Tool items: count, synchronization root, array copy and typed
 * enumeration.
 */
using Cad.CyCore;
using Cad.CyCore.Tools;

namespace Cad.CyCore.Collections
{
	public interface IToolCollection
	{
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }

		void CopyTo(Tool[] array, int arrayIndex);
		IToolEnumerator GetEnumerator();
	}
}
