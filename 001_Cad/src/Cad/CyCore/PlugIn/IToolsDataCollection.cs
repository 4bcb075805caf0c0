/*
 * Collection contract for ToolsData items: count, synchronization root, array copy and typed
 * enumeration.
 */
using Cad.MiveTro.PlugIn;
namespace Cad.CyCore.PlugIn
{
	public interface IToolsDataCollection
	{
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }

		void CopyTo(ToolsData[] array, int arrayIndex);
		IToolsDataEnumerator GetEnumerator();
	}
}
