/*
 * Collection contract for IView items: count, synchronization root, array copy and typed
 * enumeration.
 */
namespace Cad.CyCore.Collections
{
	public interface IIViewCollection
	{
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }

		void CopyTo(IView[] array, int arrayIndex);
		IIViewEnumerator GetEnumerator();
	}
}
