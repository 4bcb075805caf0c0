/*
 * Declares typed contracts for BaseObject and V2DObjectList pairs: a base collection, a dictionary
 * keyed by BaseObject, an enumerator and a list indexed by position. The dictionary's Keys reuse
 * IBaseObjectCollection, and its Values come back as IV2DObjectListCollection. The enumerator
 * exposes each position both as a whole BaseObjectV2DObjectListPair, through Current and Entry,
 * and split into Key and Value.
 */
using Cad.CyCore.V2D;
using Cad.MiveTro.Collections;

namespace Cad.CyCore.Collections
{
    /// <summary>
    /// A strongly typed collection of BaseObject and V2DObjectList pairs.
    /// </summary>
    public interface IBaseObjectV2DObjectListCollection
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

        void CopyTo(BaseObjectV2DObjectListPair[] array, int arrayIndex);

        /// <summary>
        /// Returning the typed pair enumerator lets foreach yield BaseObjectV2DObjectListPair items
        /// without casts.
        /// </summary>
        IBaseObjectV2DObjectListEnumerator GetEnumerator();
    }

    /// <summary>
    /// A strongly typed dictionary mapping BaseObject keys to V2DObjectList values.
    /// </summary>
    public interface IBaseObjectV2DObjectListDictionary : IBaseObjectV2DObjectListCollection
    {
        bool IsFixedSize
        {
            get;
        }

        bool IsReadOnly
        {
            get;
        }

        V2DObjectList this[BaseObject key]
        {
            get;
            set;
        }

        /// <summary>
        /// Because Keys reuses IBaseObjectCollection, the BaseObject enumerator and CopyTo declared
        /// for that collection also serve the dictionary's keys.
        /// </summary>
        IBaseObjectCollection Keys
        {
            get;
        }

        IV2DObjectListCollection Values
        {
            get;
        }

        void Add(BaseObject key, V2DObjectList value);

        void Clear();

        /// <summary>
        /// Contains takes only a key here, while the pair list's Contains takes a whole
        /// BaseObjectV2DObjectListPair.
        /// </summary>
        bool Contains(BaseObject key);

        void Remove(BaseObject key);
    }

    /// <summary>
    /// A strongly typed enumerator over BaseObject and V2DObjectList pairs.
    /// </summary>
    public interface IBaseObjectV2DObjectListEnumerator
    {
        BaseObjectV2DObjectListPair Current
        {
            get;
        }

        BaseObjectV2DObjectListPair Entry
        {
            get;
        }

        BaseObject Key
        {
            get;
        }

        V2DObjectList Value
        {
            get;
        }

        bool MoveNext();

        void Reset();
    }

    /// <summary>
    /// A strongly typed list of BaseObject and V2DObjectList pairs.
    /// </summary>
    public interface IBaseObjectV2DObjectListList : IBaseObjectV2DObjectListCollection
    {
        bool IsFixedSize
        {
            get;
        }

        bool IsReadOnly
        {
            get;
        }

        /// <summary>
        /// The list's indexer takes an int position, unlike the dictionary's BaseObject key; both
        /// interfaces extend the same pair collection.
        /// </summary>
        BaseObjectV2DObjectListPair this[int index]
        {
            get;
            set;
        }

        int Add(BaseObjectV2DObjectListPair entry);

        void Clear();

        bool Contains(BaseObjectV2DObjectListPair entry);

        int IndexOf(BaseObjectV2DObjectListPair entry);

        void Insert(int index, BaseObjectV2DObjectListPair entry);

        void Remove(BaseObjectV2DObjectListPair entry);

        void RemoveAt(int index);
    }
}
