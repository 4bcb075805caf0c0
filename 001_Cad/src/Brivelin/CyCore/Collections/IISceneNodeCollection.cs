/*
 * Read-only collection contract for ISceneNode values with a count, a sync root, an array copy and
 * a typed enumerator, and it declares no list or dictionary members.
 */
using Brivelin.CyVisu.Public;
using System;

namespace Brivelin.CyCore.Collections
{
    public interface IISceneNodeCollection
    {
        Int32 Count { get; }
        Boolean IsSynchronized { get; }
        Object SyncRoot { get; }

        void CopyTo(ISceneNode[] array, Int32 arrayIndex);

        IISceneNodeEnumerator GetEnumerator();
    }
}
