/*
 * Type-keyed dictionary contract with string values; Keys and Values are exposed as the typed
 * ITypeCollection and IStringCollection views.
 */
using System;

namespace Cad.CyCore.Collections
{
	public interface ITypeStringDictionary : ITypeStringCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        string this[Type key] { get; set; }
    	ITypeCollection Keys { get; }
		IStringCollection Values { get; }
		void Add(Type key, string value);
		void Clear();
		bool Contains(Type key);
		void Remove(Type key);
	}
}
