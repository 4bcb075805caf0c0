/*
 * Declares typed, non-generic collection contracts for BaseObject items and for
 * BaseObject-to-ISceneNode entries. They are laid out like System.Collections ICollection, IList
 * and IDictionary, but every member is strongly typed. Each list or dictionary interface sits on a
 * count-and-copy base interface. GetEnumerator returns a typed enumerator with Current and
 * MoveNext, so C# foreach works over these interfaces by pattern without IEnumerable.
 */
using Brivelin.CyCore.SceneGraph;
using Brivelin.CyVisu.Public;
using System;

namespace Brivelin.CyCore.Collections
{
    /// <summary>
    /// Read-only base for the BaseObject lists: a count, the IsSynchronized and SyncRoot pair for
    /// locking, a bulk copy into an array starting at arrayIndex, and a typed enumerator.
    /// </summary>
    public interface IBaseObjectCollection
    {
        Int32 Count { get; }
        Boolean IsSynchronized { get; }
        Object SyncRoot { get; }

        void CopyTo(BaseObject[] array, Int32 arrayIndex);

        IBaseObjectEnumerator GetEnumerator();
    }

    /// <summary>
    /// Indexed, editable BaseObject list where IsFixedSize and IsReadOnly report whether Add,
    /// Insert and Remove are allowed, as in IList.
    /// </summary>
    public interface IBaseObjectList
        : IBaseObjectCollection
    {
        Boolean IsFixedSize { get; }
        Boolean IsReadOnly { get; }
        BaseObject this[Int32 index] { get; set; }

        Int32 Add(BaseObject value);
        void Clear();
        Boolean Contains(BaseObject value);
        Int32 IndexOf(BaseObject value);
        void Insert(Int32 index, BaseObject value);
        void Remove(BaseObject value);
        void RemoveAt(Int32 index);
    }

    /// <summary>
    /// Declares the same members as IBaseObjectList but is a separate type, so code typed against
    /// one cannot take an implementation of only the other.
    /// </summary>
    public interface IBaseObjectCollList
        : IBaseObjectCollection
    {
        Boolean IsFixedSize { get; }
        Boolean IsReadOnly { get; }
        BaseObject this[Int32 index] { get; set; }

        Int32 Add(BaseObject value);
        void Clear();
        Boolean Contains(BaseObject value);
        Int32 IndexOf(BaseObject value);
        void Insert(Int32 index, BaseObject value);
        void Remove(BaseObject value);
        void RemoveAt(Int32 index);
    }
}

namespace Brivelin.CyCore.Collections
{
    /// <summary>
    /// Base for collections of BaseObjectISceneNodePair entries, with the same count, sync and copy
    /// members as the BaseObject base but its own pair enumerator.
    /// </summary>
    public interface IBaseObjectISceneNodeCollection
    {
        Int32 Count { get; }
        Boolean IsSynchronized { get; }
        Object SyncRoot { get; }

        void CopyTo(BaseObjectISceneNodePair[] array, Int32 arrayIndex);

        IBaseObjectISceneNodeEnumerator GetEnumerator();
    }

    /// <summary>
    /// Maps a BaseObject key to an ISceneNode; Keys and Values expose the two sides through the
    /// typed collection interfaces, and Contains and Remove take only the key.
    /// </summary>
    public interface IBaseObjectISceneNodeDictionary
        : IBaseObjectISceneNodeCollection
    {
        Boolean IsFixedSize { get; }
        Boolean IsReadOnly { get; }
        ISceneNode this[BaseObject key] { get; set; }
        IBaseObjectCollection Keys { get; }
        IISceneNodeCollection Values { get; }

        void Add(BaseObject key, ISceneNode value);
        void Clear();
        Boolean Contains(BaseObject key);
        void Remove(BaseObject key);
    }

    /// <summary>
    /// Keeps the pairs as an index-addressed list, where Contains, IndexOf and Remove match whole
    /// pairs rather than keys.
    /// </summary>
    public interface IBaseObjectISceneNodeList
        : IBaseObjectISceneNodeCollection
    {
        Boolean IsFixedSize { get; }
        Boolean IsReadOnly { get; }
        BaseObjectISceneNodePair this[Int32 index] { get; set; }

        Int32 Add(BaseObjectISceneNodePair entry);
        void Clear();
        Boolean Contains(BaseObjectISceneNodePair entry);
        Int32 IndexOf(BaseObjectISceneNodePair entry);
        void Insert(Int32 index, BaseObjectISceneNodePair entry);
        void Remove(BaseObjectISceneNodePair entry);
        void RemoveAt(Int32 index);
    }
}
