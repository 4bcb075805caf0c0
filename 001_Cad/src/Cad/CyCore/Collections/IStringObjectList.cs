/*
 * Indexed list contract for StringObjectPair entries, keeping key-value pairs in positional order
 * with IList-shaped add, find, insert and remove members.
 */
namespace Cad.CyCore.Collections
{
	public interface IStringObjectList : IStringObjectCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        StringObjectPair this[int index] { get; set; }
		int Add(StringObjectPair entry);
		void Clear();
		bool Contains(StringObjectPair entry);
		int IndexOf(StringObjectPair entry);
		void Insert(int index, StringObjectPair entry);
		void Remove(StringObjectPair entry);
		void RemoveAt(int index);
	}
}
