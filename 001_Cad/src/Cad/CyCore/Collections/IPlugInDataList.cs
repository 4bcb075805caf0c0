/*
 * Indexed, editable list contract for PlugInData, extending IPlugInDataCollection with
 * IList-shaped members typed to PlugInData rather than object.
 */
using Cad.CyCore.PlugIn;
using Cad.DalraVel;

namespace Cad.CyCore.Collections
{
	public interface IPlugInDataList : IPlugInDataCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        PlugInData this[int index] { get; set; }
		int Add(PlugInData value);
		void Clear();
		bool Contains(PlugInData value);
		int IndexOf(PlugInData value);
		void Insert(int index, PlugInData value);
		void Remove(PlugInData value);
		void RemoveAt(int index);
	}
}
