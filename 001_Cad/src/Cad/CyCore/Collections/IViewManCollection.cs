/*
 * Collection contract for ViewMan items: count, synchronization root, array copy and typed
 * enumeration.
 */
namespace Cad.CyCore.Collections
{
	public interface IViewManCollection
	{
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }

		void CopyTo(ViewMan[] array, int arrayIndex);
		IViewManEnumerator GetEnumerator();
	}
}
