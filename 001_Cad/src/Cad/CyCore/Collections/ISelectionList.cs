/*
 * Indexed, editable list contract for Selection, extending ISelectionCollection with IList-shaped
 * members typed to Selection rather than object.
 */
using Cad.CyCore;

namespace Cad.CyCore.Collections
{
	public interface ISelectionList : ISelectionCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        Selection this[int index] { get; set; }
		int Add(Selection value);
		void Clear();
		bool Contains(Selection value);
		int IndexOf(Selection value);
		void Insert(int index, Selection value);
		void Remove(Selection value);
		void RemoveAt(int index);
	}
}
