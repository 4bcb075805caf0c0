/*
 * Indexed, editable list contract for ViewMan, extending IViewManCollection with IList-shaped
 * members typed to ViewMan.
 */
namespace Cad.CyCore.Collections
{
	public interface IViewManCollList : IViewManCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        ViewMan this[int index] { get; set; }
		int Add(ViewMan value);
		void Clear();
		bool Contains(ViewMan value);
		int IndexOf(ViewMan value);
		void Insert(int index, ViewMan value);
		void Remove(ViewMan value);
		void RemoveAt(int index);
	}
}
