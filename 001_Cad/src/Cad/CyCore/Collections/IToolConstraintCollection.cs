/*
 * Collection contract for ToolConstraint items: count, synchronization root, array copy and typed
 * enumeration.
 */
using Cad.CyCore;
using Cad.CyCore.Tools;

namespace Cad.CyCore.Collections
{
	public interface IToolConstraintCollection
	{
		int Count { get; }
		bool IsSynchronized { get; }
		object SyncRoot { get; }

		void CopyTo(ToolConstraint[] array, int arrayIndex);
		IToolConstraintEnumerator GetEnumerator();
	}
}
