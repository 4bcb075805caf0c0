/*
 * Indexed, editable list contract for strings, extending IStringCollection with IList-shaped
 * members typed to string.
 */
namespace Cad.CyCore.Collections
{
	public interface IStringList : IStringCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        string this[int index] { get; set; }
		int Add(string value);
		void Clear();
		bool Contains(string value);
		int IndexOf(string value);
		void Insert(int index, string value);
		void Remove(string value);
		void RemoveAt(int index);
	}
}
