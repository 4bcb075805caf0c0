/*
 * String-keyed dictionary contract with object values; Keys and Values are exposed as the typed
 * IStringCollection and IObjectCollection views.
 */
namespace Cad.CyCore.Collections
{
	public interface IStringObjectDictionary : IStringObjectCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        object this[string key] { get; set; }
    	IStringCollection Keys { get; }
		IObjectCollection Values { get; }
		void Add(string key, object value);
		void Clear();
		bool Contains(string key);
		void Remove(string key);
	}
}
