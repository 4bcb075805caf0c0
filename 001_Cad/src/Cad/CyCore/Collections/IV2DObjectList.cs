/*
 * Indexed, editable list contract for V2DObject, extending IV2DObjectCollList with IList-shaped
 * members typed to V2DObject rather than object.
 */
using Cad.CyCore;
using Cad.CyCore.V2D;

namespace Cad.CyCore.Collections
{
	public interface IV2DObjectList : IV2DObjectCollList
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        V2DObject this[int index] { get; set; }
		int Add(V2DObject value);
		void Clear();
		bool Contains(V2DObject value);
		int IndexOf(V2DObject value);
		void Insert(int index, V2DObject value);
		void Remove(V2DObject value);
		void RemoveAt(int index);
	}
}
