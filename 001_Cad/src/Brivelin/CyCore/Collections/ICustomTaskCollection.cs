/*
 * Typed, non-generic collection and list contracts for CustomTask items, laid out like ICollection
 * and IList.
 */
using System;

namespace Brivelin.CyCore.Collections
{
    public interface ICustomTaskCollection
    {
        Int32 Count { get; }
        Boolean IsSynchronized { get; }
        Object SyncRoot { get; }

        void CopyTo(CustomTask[] array, Int32 arrayIndex);

        ICustomTaskEnumerator GetEnumerator();
    }

    /// <summary>
    /// Adds positional access and editing, where Add returns an Int32 and Contains, IndexOf and
    /// Remove locate a CustomTask given as a value.
    /// </summary>
    public interface ICustomTaskList
        : ICustomTaskCollection
    {
        Boolean IsFixedSize { get; }
        Boolean IsReadOnly { get; }
        CustomTask this[Int32 index] { get; set; }

        Int32 Add(CustomTask value);
        void Clear();
        Boolean Contains(CustomTask value);
        Int32 IndexOf(CustomTask value);
        void Insert(Int32 index, CustomTask value);
        void Remove(CustomTask value);
        void RemoveAt(Int32 index);
    }
}
