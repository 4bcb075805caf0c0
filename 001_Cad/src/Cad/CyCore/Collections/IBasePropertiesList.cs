/*
 * Indexed, editable list contract for BaseProperties, extending IBasePropertiesCollection with
 * IList-shaped members typed to BaseProperties rather than object.
 */
using Cad.CyCore;

namespace Cad.CyCore.Collections
{
	public interface IBasePropertiesList : IBasePropertiesCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        BaseProperties this[int index] { get; set; }
		int Add(BaseProperties value);
		void Clear();
		bool Contains(BaseProperties value);
		int IndexOf(BaseProperties value);
		void Insert(int index, BaseProperties value);
		void Remove(BaseProperties value);
		void RemoveAt(int index);
	}
}
