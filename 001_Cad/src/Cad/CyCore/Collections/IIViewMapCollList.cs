/*
 * Indexed, editable list contract for IViewMap, extending IIViewMapCollection with IList-shaped
 * members typed to IViewMap rather than object.
 */
namespace Cad.CyCore.Collections
{
	public interface IIViewMapCollList : IIViewMapCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        IViewMap this[int index] { get; set; }
		int Add(IViewMap value);
		void Clear();
		bool Contains(IViewMap value);
		int IndexOf(IViewMap value);
		void Insert(int index, IViewMap value);
		void Remove(IViewMap value);
		void RemoveAt(int index);
	}
}
