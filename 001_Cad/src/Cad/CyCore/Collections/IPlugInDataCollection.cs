/*
 * Collection contract for PlugInData entries: count, synchronization root, array copy and typed
 * enumeration.
 */
using Cad.CyCore;
using Cad.CyCore.PlugIn;
using Cad.DalraVel;

namespace Cad.CyCore.Collections
{
	public interface IPlugInDataCollection
	{
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }

		void CopyTo(PlugInData[] array, int arrayIndex);
		IPlugInDataEnumerator GetEnumerator();
	}
}
