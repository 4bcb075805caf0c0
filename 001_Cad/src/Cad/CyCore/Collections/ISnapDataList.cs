/*
 * Indexed, editable list contract for SnapData, extending ISnapDataCollection with IList-shaped
 * members typed to SnapData.
 */
using Cad.CyCore;

namespace Cad.CyCore.Collections
{
	public interface ISnapDataList : ISnapDataCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        SnapData this[int index] { get; set; }
		int Add(SnapData value);
		void Clear();
		bool Contains(SnapData value);
		int IndexOf(SnapData value);
		void Insert(int index, SnapData value);
		void Remove(SnapData value);
		void RemoveAt(int index);
	}
}
