/*
 * Collection contract for strings: count, synchronization root, array copy and typed enumeration.
 */
namespace Cad.CyCore.Collections
{
	public interface IStringCollection
	{
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }

		void CopyTo(string[] array, int arrayIndex);
		IStringEnumerator GetEnumerator();
	}
}
