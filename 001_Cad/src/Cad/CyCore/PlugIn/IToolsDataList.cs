/*
 * Indexed, editable list contract for ToolsData, extending IToolsDataCollection with IList-shaped
 * members typed to ToolsData rather than object.
 */
using Cad.MiveTro.PlugIn;
namespace Cad.CyCore.PlugIn
{
	public interface IToolsDataList : IToolsDataCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        ToolsData this[int index] { get; set; }
		int Add(ToolsData value);
		void Clear();
		bool Contains(ToolsData value);
		int IndexOf(ToolsData value);
		void Insert(int index, ToolsData value);
		void Remove(ToolsData value);
		void RemoveAt(int index);
	}
}
