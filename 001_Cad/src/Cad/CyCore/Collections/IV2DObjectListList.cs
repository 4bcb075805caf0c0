/*
 * Indexed, editable list contract whose items are V2DObjectList instances, extending
 * IV2DObjectListCollection with IList-shaped members, giving a list of 2D object lists.
 */
using Cad.CyCore;
using Cad.CyCore.V2D;

namespace Cad.CyCore.Collections
{
	public interface IV2DObjectListList : IV2DObjectListCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        V2DObjectList this[int index] { get; set; }
		int Add(V2DObjectList value);
		void Clear();
		bool Contains(V2DObjectList value);
		int IndexOf(V2DObjectList value);
		void Insert(int index, V2DObjectList value);
		void Remove(V2DObjectList value);
		void RemoveAt(int index);
	}
}
