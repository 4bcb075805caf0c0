/*
 * Collection and list contracts typed to the IBaseObject interface rather than to the BaseObject
 * class.
 */
using System;

namespace Brivelin.CyCore.Collections
{
    public interface IIBaseObjectCollection
    {
        Int32 Count { get; }
        Boolean IsSynchronized { get; }
        Object SyncRoot { get; }

        void CopyTo(IBaseObject[] array, Int32 arrayIndex);

        IIBaseObjectEnumerator GetEnumerator();
    }

    /// <summary>
    /// Items are typed as IBaseObject, so the list accepts any implementer of that interface, and
    /// Contains, IndexOf and Remove take the same type.
    /// </summary>
    public interface IIBaseObjectList
        : IIBaseObjectCollection
    {
        Boolean IsFixedSize { get; }
        Boolean IsReadOnly { get; }
        IBaseObject this[Int32 index] { get; set; }

        Int32 Add(IBaseObject value);
        void Clear();
        Boolean Contains(IBaseObject value);
        Int32 IndexOf(IBaseObject value);
        void Insert(Int32 index, IBaseObject value);
        void Remove(IBaseObject value);
        void RemoveAt(Int32 index);
    }
}
