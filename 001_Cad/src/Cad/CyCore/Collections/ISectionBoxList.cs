/*
 * Indexed, editable list contract for SectionBox, extending ISectionBoxCollection with
 * IList-shaped members typed to SectionBox rather than object.
 */
using Cad.CyCore.Sections;

namespace Cad.CyCore.Collections
{
	public interface ISectionBoxList : ISectionBoxCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        SectionBox this[int index] { get; set; }
		int Add(SectionBox value);
		void Clear();
		bool Contains(SectionBox value);
		int IndexOf(SectionBox value);
		void Insert(int index, SectionBox value);
		void Remove(SectionBox value);
		void RemoveAt(int index);
	}
}
