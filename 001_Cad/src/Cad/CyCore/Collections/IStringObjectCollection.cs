/*
 * Collection contract for StringObjectPair entries: count, synchronization root, array copy and
 * typed enumeration.
 */
namespace Cad.CyCore.Collections
{
	public interface IStringObjectCollection
	{
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }

		void CopyTo(StringObjectPair[] array, int arrayIndex);
		IStringObjectEnumerator GetEnumerator();
	}
}
