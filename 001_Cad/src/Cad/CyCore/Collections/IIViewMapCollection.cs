/*
 * Collection contract for IViewMap items: count, synchronization root, array copy and typed
 * enumeration.
 */
namespace Cad.CyCore.Collections
{
	public interface IIViewMapCollection
	{
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }

		void CopyTo(IViewMap[] array, int arrayIndex);
		IIViewMapEnumerator GetEnumerator();
	}
}
