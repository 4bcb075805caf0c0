/*
 * Declares collection, enumerator and list contracts typed to BaseObject, shaped like the
 * non-generic ICollection, IEnumerator and IList but not inheriting from them. GetEnumerator
 * returns IBaseObjectEnumerator, whose Current and MoveNext let foreach walk the items as
 * BaseObject without casts. IBaseObjectList and IBaseObjectCollList both extend
 * IBaseObjectCollection and declare the same members.
 */
namespace Cad.CyCore.Collections
{
    /// <summary>
    /// A strongly typed collection of BaseObject elements.
    /// </summary>
    public interface IBaseObjectCollection
    {
        int Count
        {
            get;
        }

        bool IsSynchronized
        {
            get;
        }

        object SyncRoot
        {
            get;
        }

        void CopyTo(BaseObject[] array, int arrayIndex);

        /// <summary>
        /// Returning the typed enumerator instead of IEnumerator lets pattern-based foreach see
        /// BaseObject items directly.
        /// </summary>
        IBaseObjectEnumerator GetEnumerator();
    }

    /// <summary>
    /// A strongly typed enumerator over BaseObject elements.
    /// </summary>
    public interface IBaseObjectEnumerator
    {
        BaseObject Current
        {
            get;
        }

        bool MoveNext();

        void Reset();
    }

    /// <summary>
    /// A strongly typed list of BaseObject elements.
    /// </summary>
    public interface IBaseObjectList : IBaseObjectCollection
    {
        bool IsFixedSize
        {
            get;
        }

        bool IsReadOnly
        {
            get;
        }

        BaseObject this[int index]
        {
            get;
            set;
        }

        int Add(BaseObject value);

        void Clear();

        bool Contains(BaseObject value);

        int IndexOf(BaseObject value);

        void Insert(int index, BaseObject value);

        void Remove(BaseObject value);

        void RemoveAt(int index);
    }

    /// <summary>
    /// A strongly typed list of BaseObject elements.
    /// </summary>
    public interface IBaseObjectCollList : IBaseObjectCollection
    {
        /// <summary>
        /// The member set matches IBaseObjectList, yet the two are separate types, so code typed to
        /// one cannot take an object that implements only the other.
        /// </summary>
        bool IsFixedSize
        {
            get;
        }

        bool IsReadOnly
        {
            get;
        }

        BaseObject this[int index]
        {
            get;
            set;
        }

        int Add(BaseObject value);

        void Clear();

        bool Contains(BaseObject value);

        int IndexOf(BaseObject value);

        void Insert(int index, BaseObject value);

        void Remove(BaseObject value);

        void RemoveAt(int index);
    }
}
