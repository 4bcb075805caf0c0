/*
 * Indexed, editable list contract for IBaseObject, extending IIBaseObjectCollection with
 * IList-shaped members typed to IBaseObject rather than object.
 */
using Cad.CyCore;

namespace Cad.CyCore.Collections
{
	public interface IIBaseObjectList : IIBaseObjectCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        IBaseObject this[int index] { get; set; }
		int Add(IBaseObject value);
		void Clear();
		bool Contains(IBaseObject value);
		int IndexOf(IBaseObject value);
		void Insert(int index, IBaseObject value);
		void Remove(IBaseObject value);
		void RemoveAt(int index);
	}
}
