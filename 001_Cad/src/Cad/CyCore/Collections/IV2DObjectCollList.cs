/*
 * Despite its name this declares only collection members for V2DObject; IV2DObjectList adds the
 * indexed list members on top.
 */
using Cad.CyCore;
using Cad.CyCore.V2D;


namespace Cad.CyCore.Collections
{
    public interface IV2DObjectCollList
    {
        int Count { get; }
        bool IsSynchronized { get; }
        object SyncRoot { get; }

        void CopyTo(V2DObject[] array, int arrayIndex);
        IV2DObjectEnumerator GetEnumerator();
    }
}
