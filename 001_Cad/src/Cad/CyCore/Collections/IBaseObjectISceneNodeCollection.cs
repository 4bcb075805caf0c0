/*
 * Declares typed contracts for BaseObject and ISceneNode pairs: a base collection, a dictionary
 * keyed by BaseObject, an enumerator and a list indexed by position. The dictionary's Keys reuse
 * IBaseObjectCollection from the BaseObject collections, and its Values come back as
 * IISceneNodeCollection. The enumerator exposes each position both as a whole
 * BaseObjectISceneNodePair, through Current and Entry, and split into Key and Value.
 */
using Cad.CyVisu.Public;

namespace Cad.CyCore.Collections
{
    /// <summary>
    /// A strongly typed collection of BaseObject and ISceneNode pairs.
    /// </summary>
    public interface IBaseObjectISceneNodeCollection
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

        void CopyTo(BaseObjectISceneNodePair[] array, int arrayIndex);

        /// <summary>
        /// Returning the typed pair enumerator lets foreach yield BaseObjectISceneNodePair items
        /// without casts.
        /// </summary>
        IBaseObjectISceneNodeEnumerator GetEnumerator();
    }

    /// <summary>
    /// A strongly typed dictionary mapping BaseObject keys to ISceneNode values.
    /// </summary>
    public interface IBaseObjectISceneNodeDictionary : IBaseObjectISceneNodeCollection
    {
        bool IsFixedSize
        {
            get;
        }

        bool IsReadOnly
        {
            get;
        }

        ISceneNode this[BaseObject key]
        {
            get;
            set;
        }

        IBaseObjectCollection Keys
        {
            get;
        }

        IISceneNodeCollection Values
        {
            get;
        }

        void Add(BaseObject key, ISceneNode value);

        void Clear();

        /// <summary>
        /// Contains takes only a key here, while the pair list's Contains takes a whole
        /// BaseObjectISceneNodePair.
        /// </summary>
        bool Contains(BaseObject key);

        void Remove(BaseObject key);
    }

    /// <summary>
    /// A strongly typed enumerator over BaseObject and ISceneNode pairs.
    /// </summary>
    public interface IBaseObjectISceneNodeEnumerator
    {
        BaseObjectISceneNodePair Current
        {
            get;
        }

        BaseObjectISceneNodePair Entry
        {
            get;
        }

        BaseObject Key
        {
            get;
        }

        ISceneNode Value
        {
            get;
        }

        bool MoveNext();

        void Reset();
    }

    /// <summary>
    /// A strongly typed list of BaseObject and ISceneNode pairs.
    /// </summary>
    public interface IBaseObjectISceneNodeList : IBaseObjectISceneNodeCollection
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
        BaseObjectISceneNodePair this[int index]
        {
            get;
            set;
        }

        int Add(BaseObjectISceneNodePair entry);

        void Clear();

        bool Contains(BaseObjectISceneNodePair entry);

        int IndexOf(BaseObjectISceneNodePair entry);

        void Insert(int index, BaseObjectISceneNodePair entry);

        void Remove(BaseObjectISceneNodePair entry);

        void RemoveAt(int index);
    }
}
