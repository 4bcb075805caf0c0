/*
 * Indexed, editable list contract for System.Type values, extending ITypeCollection with
 * IList-shaped members typed to Type.
 */
using System;

namespace Cad.CyCore.Collections
{
	public interface ITypeList : ITypeCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        Type this[int index] { get; set; }
		int Add(Type value);
		void Clear();
		bool Contains(Type value);
		int IndexOf(Type value);
		void Insert(int index, Type value);
		void Remove(Type value);
		void RemoveAt(int index);
	}
}
