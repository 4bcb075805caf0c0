/*
 * Collection contract whose items are whole V2DObjectList instances, a list of lists: count,
 * synchronization root, array copy and typed enumeration.
 */
using Cad.CyCore;
using Cad.CyCore.V2D;

namespace Cad.CyCore.Collections
{
    public interface IV2DObjectListCollection
    {
        int Count { get; }
        bool IsSynchronized { get; }
        object SyncRoot { get; }

        void CopyTo(V2DObjectList[] array, int arrayIndex);
        IV2DObjectListEnumerator GetEnumerator();
    }
}
