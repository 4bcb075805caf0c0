/*
 * Collection contract for System.Type values: count, synchronization root, array copy and typed
 * enumeration.
 */
using System;

namespace Cad.CyCore.Collections
{
	public interface ITypeCollection
	{
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }

		void CopyTo(Type[] array, int arrayIndex);
		ITypeEnumerator GetEnumerator();
	}
}
