/*
 * Indexed list contract for TypeStringPair entries, keeping type-to-string pairs in positional
 * order with IList-shaped members.
 */
namespace Cad.CyCore.Collections
{
	public interface ITypeStringList : ITypeStringCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        TypeStringPair this[int index] { get; set; }
		int Add(TypeStringPair entry);
		void Clear();
		bool Contains(TypeStringPair entry);
		int IndexOf(TypeStringPair entry);
		void Insert(int index, TypeStringPair entry);
		void Remove(TypeStringPair entry);
		void RemoveAt(int index);
	}
}
