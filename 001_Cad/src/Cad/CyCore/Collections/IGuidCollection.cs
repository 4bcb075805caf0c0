/*
 * Collection contract for Guid values: count, synchronization root, array copy and typed
 * enumeration.
 */
using System;

namespace Cad.CyCore.Collections
{
	public interface IGuidCollection
	{
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }

		void CopyTo(Guid[] array, int arrayIndex);
		IGuidEnumerator GetEnumerator();
	}
}
