/*
 * Collection contract for BMeasureLine items: count, synchronization root, array copy into a
 * BMeasureLine array and typed enumeration.
 */
using Cad.CyCore.Measurement;
using Cad.MiveTro.Measurement;

namespace Cad.CyCore.Collections
{
	public interface IMeasureLineCollection
	{
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }

		void CopyTo(BMeasureLine[] array, int arrayIndex);
		IMeasureLineEnumerator GetEnumerator();
	}
}
