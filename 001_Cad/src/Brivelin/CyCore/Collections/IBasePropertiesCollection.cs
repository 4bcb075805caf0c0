/*
 * Typed, non-generic collection and list contracts for BaseProperties items, laid out like
 * ICollection and IList.
 */
using System;

namespace Brivelin.CyCore.Collections
{
    /// <summary>
    /// Provides a count, a sync root and an array copy, plus a typed enumerator that C# foreach can
    /// use by pattern.
    /// </summary>
    public interface IBasePropertiesCollection
    {
        Int32 Count { get; }
        Boolean IsSynchronized { get; }
        Object SyncRoot { get; }

        void CopyTo(BaseProperties[] array, Int32 arrayIndex);

        IBasePropertiesEnumerator GetEnumerator();
    }

    /// <summary>
    /// Indexed list of BaseProperties in which Add returns an Int32, and Insert and RemoveAt
    /// address items by position.
    /// </summary>
    public interface IBasePropertiesList
        : IBasePropertiesCollection
    {
        Boolean IsFixedSize { get; }
        Boolean IsReadOnly { get; }
        BaseProperties this[Int32 index] { get; set; }

        Int32 Add(BaseProperties value);
        void Clear();
        Boolean Contains(BaseProperties value);
        Int32 IndexOf(BaseProperties value);
        void Insert(Int32 index, BaseProperties value);
        void Remove(BaseProperties value);
        void RemoveAt(Int32 index);
    }
}
