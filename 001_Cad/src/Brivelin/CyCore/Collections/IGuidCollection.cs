/*
 * Collection and list contracts for Guid values, laid out like ICollection and IList.
 */
using System;

namespace Brivelin.CyCore.Collections
{
    public interface IGuidCollection
    {
        Int32 Count { get; }
        Boolean IsSynchronized { get; }
        Object SyncRoot { get; }

        void CopyTo(Guid[] array, Int32 arrayIndex);

        IGuidEnumerator GetEnumerator();
    }

    /// <summary>
    /// Guid is a struct, so the indexer hands back copies and Contains, IndexOf and Remove are
    /// given Guid values rather than references.
    /// </summary>
    public interface IGuidList
        : IGuidCollection
    {
        Boolean IsFixedSize { get; }
        Boolean IsReadOnly { get; }
        Guid this[Int32 index] { get; set; }

        Int32 Add(Guid value);
        void Clear();
        Boolean Contains(Guid value);
        Int32 IndexOf(Guid value);
        void Insert(Int32 index, Guid value);
        void Remove(Guid value);
        void RemoveAt(Int32 index);
    }
}
