/*
 * Indexed, editable list contract for IView, extending IIViewCollection with IList-shaped members
 * typed to IView.
 */
namespace Cad.CyCore.Collections
{
	public interface IIViewCollList : IIViewCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        IView this[int index] { get; set; }
		int Add(IView value);
		void Clear();
		bool Contains(IView value);
		int IndexOf(IView value);
		void Insert(int index, IView value);
		void Remove(IView value);
		void RemoveAt(int index);
	}
}
