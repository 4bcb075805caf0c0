/*
 * Collection contract for untyped object items: count, synchronization root, array copy and
 * enumeration.
 */
namespace Cad.CyCore.Collections
{
	public interface IObjectCollection
	{
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }

		void CopyTo(object[] array, int arrayIndex);
		IObjectEnumerator GetEnumerator();
	}
}
