/*
 * Collection contract for SectionBox items: count, synchronization root, array copy and typed
 * enumeration.
 */
using Cad.CyCore;
using Cad.CyCore.Sections;

namespace Cad.CyCore.Collections
{
	public interface ISectionBoxCollection
	{
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }

		void CopyTo(SectionBox[] array, int arrayIndex);
		ISectionBoxEnumerator GetEnumerator();
	}
}
