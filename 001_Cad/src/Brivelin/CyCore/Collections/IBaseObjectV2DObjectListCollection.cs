/*
 * Declares typed collection contracts for entries that pair a BaseObject with a V2DObjectList,
 * using the same base, dictionary and list layout as the scene-node pair interfaces. The
 * dictionary reuses IBaseObjectCollection for its keys and IV2DObjectListCollection for its
 * values.
 */
using System;

using Brivelin.CyCore.V2D;

namespace Brivelin.CyCore.Collections
{
    public interface IBaseObjectV2DObjectListCollection
    {
        Int32 Count { get; }
        Boolean IsSynchronized { get; }
        Object SyncRoot { get; }

        void CopyTo(BaseObjectV2DObjectListPair[] array, Int32 arrayIndex);

        IBaseObjectV2DObjectListEnumerator GetEnumerator();
    }

    /// <summary>
    /// Keyed view, where the indexer reads or replaces the V2DObjectList stored under a BaseObject
    /// and Contains and Remove take only the key.
    /// </summary>
    public interface IBaseObjectV2DObjectListDictionary
        : IBaseObjectV2DObjectListCollection
    {
        Boolean IsFixedSize { get; }
        Boolean IsReadOnly { get; }
        V2DObjectList this[BaseObject key] { get; set; }
        IBaseObjectCollection Keys { get; }
        IV2DObjectListCollection Values { get; }

        void Add(BaseObject key, V2DObjectList value);
        void Clear();
        Boolean Contains(BaseObject key);
        void Remove(BaseObject key);
    }

    /// <summary>
    /// Positional view over whole pairs, where Contains, IndexOf and Remove compare entries rather
    /// than keys.
    /// </summary>
    public interface IBaseObjectV2DObjectListList
        : IBaseObjectV2DObjectListCollection
    {
        Boolean IsFixedSize { get; }
        Boolean IsReadOnly { get; }
        BaseObjectV2DObjectListPair this[Int32 index] { get; set; }

        Int32 Add(BaseObjectV2DObjectListPair entry);
        void Clear();
        Boolean Contains(BaseObjectV2DObjectListPair entry);
        Int32 IndexOf(BaseObjectV2DObjectListPair entry);
        void Insert(Int32 index, BaseObjectV2DObjectListPair entry);
        void Remove(BaseObjectV2DObjectListPair entry);
        void RemoveAt(Int32 index);
    }
}
