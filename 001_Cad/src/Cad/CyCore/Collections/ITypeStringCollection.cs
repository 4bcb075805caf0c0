/*
 * Collection contract for TypeStringPair entries: count, synchronization root, array copy and
 * typed enumeration.
 */
namespace Cad.CyCore.Collections
{
	public interface ITypeStringCollection
	{
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }

		void CopyTo(TypeStringPair[] array, int arrayIndex);
		ITypeStringEnumerator GetEnumerator();
	}
}
