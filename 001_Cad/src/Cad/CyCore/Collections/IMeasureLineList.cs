/*
 * Indexed, editable list contract for BMeasureLine, extending IMeasureLineCollection with
 * IList-shaped members typed to BMeasureLine, so callers add, find, insert and remove measure
 * lines without casts.
 */
using Cad.CyCore.Measurement;
using Cad.MiveTro.Measurement;

namespace Cad.CyCore.Collections
{
	public interface IMeasureLineList : IMeasureLineCollection
	{
		bool IsFixedSize { get; }
		bool IsReadOnly { get; }
        BMeasureLine this[int index] { get; set; }
		int Add(BMeasureLine value);
		void Clear();
		bool Contains(BMeasureLine value);
		int IndexOf(BMeasureLine value);
		void Insert(int index, BMeasureLine value);
		void Remove(BMeasureLine value);
		void RemoveAt(int index);
	}
}
