/*
 * Indexed, editable list contract for Tool, extending IToolCollection with IList-shaped members
 * typed to Tool.
 */
using Cad.CyCore.Tools;

namespace Cad.CyCore.Collections
{
	public interface IToolList : IToolCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        Tool this[int index] { get; set; }
		int Add(Tool value);
		void Clear();
		bool Contains(Tool value);
		int IndexOf(Tool value);
		void Insert(int index, Tool value);
		void Remove(Tool value);
		void RemoveAt(int index);
	}
}
