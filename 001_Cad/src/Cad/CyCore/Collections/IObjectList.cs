/*
 * Indexed, editable list contract for object items, extending IObjectCollection with IList-shaped
 * members.
 */
namespace Cad.CyCore.Collections
{
	public interface IObjectList : IObjectCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        object this[int index] { get; set; }
		int Add(object value);
		void Clear();
		bool Contains(object value);
		int IndexOf(object value);
		void Insert(int index, object value);
		void Remove(object value);
		void RemoveAt(int index);
	}
}
