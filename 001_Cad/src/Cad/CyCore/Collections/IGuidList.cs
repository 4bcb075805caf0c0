/*
 * Indexed, editable list contract for Guid values, extending IGuidCollection with IList-shaped
 * members typed to Guid.
 */
using System;

namespace Cad.CyCore.Collections
{
	public interface IGuidList : IGuidCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        Guid this[int index] { get; set; }
		int Add(Guid value);
		void Clear();
		bool Contains(Guid value);
		int IndexOf(Guid value);
		void Insert(int index, Guid value);
		void Remove(Guid value);
		void RemoveAt(int index);
	}
}
