/*
 * Keeps an ordered, growable list of IBaseObject references in an array plus a count. It offers
 * the usual IList operations and a few helpers for types, foils and disposal. All state lives in
 * one nested Data instance: list methods read and write its Items, Count and IsUnique, and the
 * enumerator reads them live. ReadOnly hands that same instance to a wrapper subclass whose
 * mutators throw, so the wrapper sees later changes made through the original list. When IsUnique
 * is on, each add, insert, range add and indexer write looks for an Equals match and throws before
 * changing anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
    
using NineRays.Obfuscator;
using Cad.CyMath;
using Cad.CyVisu;

namespace Cad.CyCore.Collections
{
    /*
     * based on ListWeight from System.Collections namespace
     * goal: to create an very efficient list for interface IIBaseObject
     * several sections:
     * -create list from type, copy constructors,
     * -read/write-only method 
     * -syncronized method -- not implements
     * -list methods
     * 
    */

    [Serializable]
    public class BaseObjectCollList :
        IIBaseObjectList, IList, IEnumerable<IBaseObject>
    {
        #region ListInfo

        /// <summary>
        /// Backing store, shared by reference between a list and any read-only view of it. Items
        /// may be longer than Count; only slots below Count hold elements, and the slots above stay
        /// null because Clear, RemoveAt and RemoveRange null out what they vacate.
        /// </summary>
        [NotObfuscate]
        [Serializable]
        private sealed class Data
        {
            internal Data()
            {
            }
            /// <summary>
            /// Size used for a default-constructed list, whenever growth starts from an empty
            /// array, and when capacity is set to zero.
            /// </summary>
            [NotObfuscate]
            public const int DefaultCapacity = 16;
            [NotObfuscate]
            public IBaseObject[] Items;
            [NotObfuscate]
            public int Count;
            [NotObfuscate]
            public bool IsUnique;

            /// <summary>
            /// Validates a CopyTo destination: it must have one dimension, the start must lie
            /// within bounds, and there must be room for Count items from arrayIndex. Copying an
            /// empty list to index 0 passes even into a zero-length array, which the later bound
            /// check would otherwise reject. Example: Count 5, array length 8 and arrayIndex 4
            /// fails, since 5 &gt; 8 - 4.
            /// </summary>
            public void CheckTargetArray(Array array, int arrayIndex)
            {
                if (array == null) { throw new ArgumentNullException("array"); }
                if (array.Rank > 1) { throw new ArgumentException("Argument cannot be multidimensional.", "array"); }
                if (arrayIndex == 0 && Count == 0) { return; }
                if (arrayIndex < 0) { throw new ArgumentOutOfRangeException("arrayIndex", arrayIndex, "Argument cannot be negative."); }
                if (arrayIndex >= array.Length) { throw new ArgumentException("Argument must be less than array length.", "arrayIndex"); }
                if (Count > array.Length - arrayIndex) { throw new ArgumentException("Argument section must be large enough for collection.", "array"); }
            }

            /// <summary>
            /// Doubles the current length, or starts at 16 from an empty array, and uses minimum
            /// instead when doubling falls short. Example: a length of 16 and a range add needing
            /// 50 gives 32, which is raised to 50.
            /// </summary>
            public void EnsureCapacity(int minimum)
            {
                int capacity = Items.Length == 0 ? DefaultCapacity : Items.Length * 2;
                if (capacity < minimum) { capacity = minimum; }
                SetCapacity(capacity);
            }

            /// <summary>
            /// Reallocates Items to exactly capacity and copies the first Count elements; every
            /// caller passes a capacity of at least Count. A request for zero becomes a 16-slot
            /// array, so trimming an empty list leaves 16 slots rather than none.
            /// </summary>
            public void SetCapacity(int capacity)
            {
                if (capacity == Items.Length) { return; }
                if (capacity == 0)
                {
                    Items = new IBaseObject[DefaultCapacity];
                    return;
                }
                IBaseObject[] array = new IBaseObject[capacity];
                Array.Copy(Items, array, Count);
                Items = array;
            }
        }

        /// <summary>
        /// Walks the shared Data directly rather than a snapshot. It remembers Count at creation or
        /// Reset, and if Count differs on a later MoveNext the walk ends with false instead of
        /// throwing. In-place changes that keep Count, such as indexer writes or Sort, are seen
        /// mid-walk.
        /// </summary>
        [Serializable]
        private sealed class Enumerator : IIBaseObjectEnumerator, 
            IEnumerator<IBaseObject>
        {
            private readonly Data m_data;
            private int m_count;
            private int m_index;
            internal Enumerator(Data data)
            {
                m_data = data;
                m_count = data.Count;
                m_index = -1;
            }

            public IBaseObject Current
            {
                get
                {
                    // The cast to uint lets a single compare reject both -1, before the first
                    // MoveNext, and any index at or past the current Count.
                    if ((uint)m_index >= (uint)m_data.Count)
                    {
                        throw new InvalidOperationException("Enumerator is not on a collection element.");
                    }
                    return m_data.Items[m_index];
                }
            }

            object IEnumerator.Current
            {
                get { return this.Current; }
            }

            public void Dispose()
            {
                // no-op
            }

            public bool MoveNext()
            {
                if (m_count != m_data.Count)
                {
                    return false;
                }
                // The pre-increment moves the index from -1 to 0 on the first call, so the first
                // true result points at slot 0.
                return ++m_index < m_count;
            }

            public void Reset()
            {
                m_count = m_data.Count;
                m_index = -1;
            }
        }
        #endregion

        #region Variables

        /// <summary>
        /// Caller-defined payload. The copy constructor carries it over, while Clone and Copy leave
        /// the new list's Tag null.
        /// </summary>
        private object m_Tag;
        #endregion
        #region Properties

        /// <summary>
        /// Length of the backing array, which can exceed Count. Setting a value below Count throws,
        /// and setting 0 on an empty list yields 16 slots through SetCapacity.
        /// </summary>
        public virtual int Capacity
        {
            get
            {
                return _data.Items.Length;
            }
            set
            {
                if (value < _data.Count) { throw new ArgumentOutOfRangeException("Capacity", value, "Value cannot be less than Count."); }
                _data.SetCapacity(value);
            }
        }

        public int Count
        {
            get { return _data.Count; }
        }

        public virtual bool IsFixedSize
        {
            get { return false; }
        }

        public virtual bool IsReadOnly
        {
            get { return false; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Turning uniqueness on scans the current items first and throws InvalidOperationException
        /// on any Equals duplicate, leaving the flag off. Turning it off runs no check.
        /// </summary>
        public virtual bool IsUnique
        {
            get { return _data.IsUnique; }
            set
            {
                if (value == _data.IsUnique) { return; }
                if (value) { CheckExistingDuplicates(); }
                _data.IsUnique = value;
            }
        }

        /// <summary>
        /// Linear lookup by ObjectGuid through IndexOfKey; returns null rather than throwing when
        /// no item matches.
        /// </summary>
        public IBaseObject this[Guid key]
        {
            get
            {
                return GetByKey(key);
            }
        }

        public virtual IBaseObject this[int index]
        {
            get
            {
                if (index < 0) { throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative."); }
                if (index >= _data.Count) { throw new ArgumentOutOfRangeException("index", index, "Argument must be less than Count."); }
                return _data.Items[index];
            }
            set
            {
                if (index < 0) { throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative."); }
                if (index >= _data.Count) { throw new ArgumentOutOfRangeException("index", index, "Argument must be less than Count."); }
                // Passing the index lets a value be written back over its own slot without
                // counting as a duplicate of itself.
                if (_data.IsUnique) { CheckUniqueValue(value, index); }
                _data.Items[index] = value;
            }
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { this[index] = (IBaseObject)value; }
        }

        /// <summary>
        /// Returns the shared Data, so a list and its read-only view lock on the same object; the
        /// list itself does no locking.
        /// </summary>
        public object SyncRoot
        {
            get { return this._data; }
        }

        public object Tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        /// <summary>
        /// A single element supplies its own flags. An empty list, or one with several elements,
        /// gets both WaitCursor and AccumulateUpdates.
        /// </summary>
        public ViewManEnableToggleFlags ViewManUpdateFlags
        {
            get
            {
                if (this.Count == 1)
                    return this[0].ViewManUpdateFlags;

                return ViewManEnableToggleFlags.WaitCursor | ViewManEnableToggleFlags.AccumulateUpdates;
            }
        }

        #endregion Properties

        #region Accessing and List-manipulation methods

        /// <summary>
        /// Uniqueness is checked before any growth, so a rejected value leaves the list untouched.
        /// The post-increment returns the old Count, which is the index the value landed at.
        /// </summary>
        public virtual int Add(IBaseObject value)
        {
            if (_data.IsUnique) { CheckUniqueValue(value); }
            int count = _data.Count;
            if (count == _data.Items.Length) { _data.EnsureCapacity(count + 1); }
            _data.Items[count] = value;
            return _data.Count++;
        }

        int IList.Add(object value)
        {
            return this.Add((IBaseObject)value);
        }

        /// <summary>
        /// Passes the other list's backing array together with its Count, so the unused slots past
        /// Count are not copied.
        /// </summary>
        public virtual void AddRange(BaseObjectCollList collection)
        {
            if (collection == null) { throw new ArgumentNullException("collection"); }
            this.InsertArrayIntoList(collection._data.Items, collection.Count);
        }

        public virtual void AddRange(IBaseObject[] array)
        {
            if (array == null) { throw new ArgumentNullException("array"); }
            this.InsertArrayIntoList(array, array.Length);
        }

        /// <summary>
        /// Assumes the live items are sorted by IBaseObject.CompareTo. On a miss it returns the
        /// bitwise complement of the insertion point: a value between items 1 and 2 ends with lo at
        /// 2 and returns ~2, which is -3. An empty list returns -1, the complement of 0.
        /// </summary>
        public int BinarySearch(IBaseObject value)
        {
            if (_data.Count == 0) { return -1; }
            int index;
            int lo = 0;
            int hi = _data.Count - 1;
            IBaseObject[] items = _data.Items;
            if (value == null)
            {
                do
                {
                    index = (lo + hi) / 2;
                    if (items[index] == null) { return index; }
                    hi = index - 1;
                }
                while (lo <= hi);
                return ~lo;
            }
            do
            {
                index = (lo + hi) / 2;
                int comparison = value.CompareTo(items[index]);
                if (comparison == 0) { return index; }
                if (comparison < 0) { hi = index - 1; }
                else { lo = index + 1; }
            }
            while (lo <= hi);
            return ~lo;
        }

        /// <summary>
        /// Array.BinarySearch is limited to the first Count slots, so the null slots past Count
        /// never take part.
        /// </summary>
        public int BinarySearch(IBaseObject value, IComparer comparer)
        {
            return Array.BinarySearch(_data.Items, 0, _data.Count, value, comparer);
        }

        public int BinarySearch(int index, int count, IBaseObject value, IComparer comparer)
        {
            if (index < 0) { throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative."); }
            if (count < 0) { throw new ArgumentOutOfRangeException("count", count, "Argument cannot be negative."); }
            if (index + count > _data.Count) { throw new ArgumentException("Arguments denote invalid range of elements."); }
            return Array.BinarySearch(_data.Items, index, count, value, comparer);
        }

        /// <summary>
        /// Nulls the used slots so the array stops referencing removed objects; the capacity is
        /// kept.
        /// </summary>
        public virtual void Clear()
        {
            if (_data.Count == 0) { return; }
            Array.Clear(_data.Items, 0, _data.Count);
            _data.Count = 0;
        }

        /// <summary>
        /// Shallow copy: the new list holds the same object references and the same IsUnique flag,
        /// in an array sized to Count (zero-length for an empty list).
        /// </summary>
        public virtual Object Clone()
        {
            BaseObjectCollList copy = new BaseObjectCollList(_data.Count);
            Array.Copy(_data.Items, 0, copy._data.Items, 0, _data.Count);
            copy._data.Count = _data.Count;
            copy._data.IsUnique = _data.IsUnique;
            return copy;
        }

        public bool Contains(IBaseObject value)
        {
            return IndexOf(value) >= 0;
        }

        bool IList.Contains(object value)
        {
            return Contains((IBaseObject)value);
        }

        public bool ContainsKey(Guid key)
        {
            return IndexOfKey(key) >= 0;
        }

        /// <summary>
        /// Deep copy: each non-null element is replaced by its own Clone, and nulls stay null. The
        /// result is never unique, whatever this list's flag, so no duplicate check runs on the
        /// clones.
        /// </summary>
        public BaseObjectCollList Copy()
        {
            int cnt = _data.Count;
            BaseObjectCollList copy = new BaseObjectCollList(cnt);
            IBaseObject[] src = _data.Items;
            IBaseObject[] dst = copy._data.Items;
            for (int i = 0; i < cnt; ++i)
            {
                if (src[i] != null)
                {
                    dst[i] = (IBaseObject)src[i].Clone();
                }
            }

            copy._data.Count = cnt;
            return copy;
        }

        public void CopyTo(IBaseObject[] array)
        {
            ((ICollection)this).CopyTo(array, 0);
        }

        public void CopyTo(IBaseObject[] array, int arrayIndex)
        {
            ((ICollection)this).CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Bounds are checked through Data.CheckTargetArray first; Array.Copy then rejects a
        /// destination whose element type cannot hold the items.
        /// </summary>
        void ICollection.CopyTo(Array array, int arrayIndex)
        {
            _data.CheckTargetArray(array, arrayIndex);
            Array.Copy(_data.Items, 0, array, arrayIndex, _data.Count);
        }    

        public IBaseObject GetByKey(Guid key)
        {
            int index = IndexOfKey(key);
            if (index >= 0)
            {
                return _data.Items[index];
            }
            return null;
        }

        public IIBaseObjectEnumerator GetEnumerator()
        {
            return new Enumerator(_data);
        }

        /// <summary>
        /// Enumerator implements IEnumerator&lt;IBaseObject&gt;, which extends IEnumerator, so this
        /// cast always succeeds.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return (IEnumerator)this.GetEnumerator();
        }

        /// <summary>
        /// Linear search for the first match by the value's Equals, or for the first null slot when
        /// value is null; only slots below Count are checked.
        /// </summary>
        public int IndexOf(IBaseObject value)
        {
            int count = _data.Count;
            IBaseObject[] items = _data.Items;
            if (value == null)
            {
                for (int i = 0; i < count; ++i)
                {
                    if (items[i] == null) { return i; }
                }
                return -1;
            }
            for (int i = 0; i < count; ++i)
            {
                if (value.Equals(items[i])) { return i; }
            }
            return -1;
        }

        int IList.IndexOf(object value)
        {
            return IndexOf((IBaseObject)value);
        }

        /// <summary>
        /// Matches by ObjectGuid, skipping null slots, and returns the first hit. When two items
        /// share a Guid, the later one is never found by key.
        /// </summary>
        public int IndexOfKey(Guid key)
        {
            int count = _data.Count;
            IBaseObject[] items = _data.Items;
            for (int i = 0; i < count; ++i)
            {
                if (items[i] != null && key.Equals(items[i].ObjectGuid))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// An index equal to Count is allowed and appends. Items from index onward shift up by one
        /// before the write: with Count 4 and index 1, slots 1 to 3 move to 2 to 4.
        /// </summary>
        public virtual void Insert(int index, IBaseObject value)
        {
            int count = _data.Count;
            if (index < 0) { throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative."); }
            if (index > count) { throw new ArgumentOutOfRangeException("index", index, "Argument cannot exceed Count."); }
            if (_data.IsUnique) { CheckUniqueValue(value); }
            if (count == _data.Items.Length) { _data.EnsureCapacity(count + 1); }
            if (index < count) { Array.Copy(_data.Items, index, _data.Items, index + 1, count - index); }
            _data.Items[index] = value;
            _data.Count++;
        }

        void IList.Insert(int index, object value)
        {
            this.Insert(index, (IBaseObject)value);
        }

        /// <summary>
        /// The returned view shares the given list's Data, so later additions and removals made
        /// through the original appear in it; only the view itself refuses changes.
        /// </summary>
        public static BaseObjectCollList ReadOnly(BaseObjectCollList collection)
        {
            if (collection == null) { throw new ArgumentNullException("collection"); }
            return new ReadOnlyABaseObjectCollList(collection._data);
        }

        /// <summary>
        /// Takes out only the first Equals match and does nothing when there is none.
        /// </summary>
        public void Remove(IBaseObject value)
        {
            int index = IndexOf(value);
            if (index >= 0) { RemoveAt(index); }
        }

        void IList.Remove(object value)
        {
            this.Remove((IBaseObject)value);
        }

        /// <summary>
        /// Count is lowered first, so count then names the last used slot. The tail shifts down
        /// over index, and that last slot is nulled.
        /// </summary>
        public virtual void RemoveAt(int index)
        {
            if (index < 0) { throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative."); }
            if (index >= _data.Count) { throw new ArgumentOutOfRangeException("index", index, "Argument must be less than Count."); }
            int count;
            IBaseObject[] array;
            count = --_data.Count;
            array = _data.Items;
            if (index < count)
            {
                Array.Copy(array, index + 1, array, index, count - index);
            }
            array[count] = null;
        }

        /// <summary>
        /// Example: Count 10, index 2 and count 3 gives a Count of 7; items 5 to 9 move to 2 to 6,
        /// and slots 7 to 9 are cleared.
        /// </summary>
        public virtual void RemoveRange(int index, int count)
        {
            if (index < 0) { throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative."); }
            if (count < 0) { throw new ArgumentOutOfRangeException("count", count, "Argument cannot be negative."); }
            if (index + count > _data.Count) { throw new ArgumentException("Arguments denote invalid range of elements."); }
            if (count == 0) { return; }

            _data.Count -= count;
            if (index < _data.Count) { Array.Copy(_data.Items, index + count, _data.Items, index, _data.Count - index); }
            Array.Clear(_data.Items, _data.Count, count);
        }

        public virtual void Reverse()
        {
            if (_data.Count > 1)
            {
                Array.Reverse(_data.Items, 0, _data.Count);
            }
        }

        /// <summary>
        /// The range is checked before the size shortcut, so a bad range throws even on a
        /// one-element list.
        /// </summary>
        public virtual void Reverse(int index, int count)
        {
            if (index < 0) { throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative."); }
            if (count < 0) { throw new ArgumentOutOfRangeException("count", count, "Argument cannot be negative."); }
            if (index + count > _data.Count) { throw new ArgumentException("Arguments denote invalid range of elements."); }
            if (count > 1 && _data.Count > 1)
            {
                Array.Reverse(_data.Items, index, count);
            }
        }
             
        /// <summary>
        /// Without a comparer, Array.Sort relies on the elements implementing IComparable and
        /// throws InvalidOperationException when they don't.
        /// </summary>
        public virtual void Sort()
        {
            if (_data.Count > 1)
            {
                Array.Sort(_data.Items, 0, _data.Count);
            }
        }

        public virtual void Sort(IComparer comparer)
        {
            if (_data.Count > 1)
            {
                Array.Sort(_data.Items, 0, _data.Count, comparer);
            }
        }

        public virtual void Sort(int index, int count, IComparer comparer)
        {
            if (index < 0) { throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative."); }
            if (count < 0) { throw new ArgumentOutOfRangeException("count", count, "Argument cannot be negative."); }
            if (index + count > _data.Count) { throw new ArgumentException("Arguments denote invalid range of elements."); }
            if (count > 1 && _data.Count > 1)
            {
                Array.Sort(_data.Items, index, count, comparer);
            }
        }

        /// <summary>
        /// Returns a new array of exactly Count length, so changing it does not affect the list.
        /// </summary>
        public IBaseObject[] ToArray()
        {
            IBaseObject[] array = new IBaseObject[_data.Count];
            Array.Copy(_data.Items, array, _data.Count);
            return array;
        }

        /// <summary>
        /// Does nothing when the array already has exactly Count slots.
        /// </summary>
        public virtual void TrimToSize()
        {
            _data.SetCapacity(_data.Count);
        }
        #endregion Methods

        #region Specials

        /// <summary>
        /// Matching objects are collected first and then removed by value. Removing while indexing
        /// would skip elements. Remove takes out the first Equals match, so it is repeated until
        /// none is left, as a list that is not unique can hold an object twice.
        /// </summary>
        public void RemoveByType(Type type, bool includeDerivedObjects)
        {
            if (Count < 1)
                return;

            BaseObjectCollList objListRemove = new BaseObjectCollList();
            for (int i = 0; i < Count; i++)
            {
                bool exist = false;
                // Uses reference comparison, so a second occurrence of an already collected object
                // is not listed again.
                foreach (IBaseObject itemInUse in objListRemove)
                {
                    if (itemInUse == this[i])
                    {
                        exist = true;
                        break;
                    }
                }

                if (!exist)
                {
                    IBaseObject obj = this[i];
                    if (obj != null)
                    {
                        Type objType = obj.GetType();
                        if (objType != null)
                        {
                            // An exact type match always counts, while a subclass of type counts
                            // only when includeDerivedObjects is set. Passing an interface type
                            // never matches, since IsSubclassOf does not follow interface
                            // implementation.
                            if (objType == type || (includeDerivedObjects && objType.IsSubclassOf(type)))
                            {
                                objListRemove.Add(obj);
                            }
                        }
                    }
                }
            }

            foreach (IBaseObject remObj in objListRemove)
            {
                while (this.Contains(remObj))
                    this.Remove(remObj);
            }
        }

        /// <summary>
        /// Collects each distinct Foil, compared by Equals, from the non-null elements in list
        /// order. The foreach casts every element to BaseObject, so any other IBaseObject
        /// implementation throws InvalidCastException.
        /// </summary>
        public BaseObjectCollList GetObjectFoils()
        {
            BaseObjectCollList foils = new BaseObjectCollList();
            foreach (BaseObject obj in this)
            {
                if (obj != null)
                {
                    if (!foils.Contains(obj.Foil))
                        foils.Add(obj.Foil);
                }
            }

            return foils;
        }

        /// <summary>
        /// Disposes each non-null element, through the same BaseObject cast, and then empties the
        /// list.
        /// </summary>
        public virtual void ClearAndDispose()
        {
            foreach (BaseObject obj in this)
            {
                if (obj != null)
                    obj.Dispose();
            }
            
            this.Clear();
        }

        /// <summary>
        /// Keeps the order of sourceList and silently drops nulls and items that do not implement
        /// IBaseObject. A null sourceList throws NullReferenceException from the foreach.
        /// </summary>
        public static BaseObjectCollList CreateFromList<T>(List<T> sourceList)
        {
            BaseObjectCollList list = new BaseObjectCollList();
            foreach (T item in sourceList)
            {
                IBaseObject objItem = item as IBaseObject;
                if (objItem != null)
                {
                    list.Add(objItem);
                }
            }

            return list;
        }

        #endregion Specials

        #region Internal methods

        /// <summary>
        /// The first count items of the source are uniqueness-checked, against the existing contents
        /// and against the items before them in the source.
        /// </summary>
        private void InsertArrayIntoList(IBaseObject[] items, Int32 count)
        {
            Int32 numItems = 0;
            if (0 == count)
                return;
            else
                numItems = count;
             
            // Every check runs before the copy, so a duplicate anywhere in the batch throws while
            // the list is still unchanged.
            if (_data.IsUnique)
            {
                for (int i = 0; i < numItems; ++i)
                {
                    CheckUniqueValue(items[i]);
                    if (Array.IndexOf(items, items[i], 0, i) >= 0) { throw new NotSupportedException("Unique collections cannot contain duplicate elements."); }
                }
            }

            if (_data.Count + numItems > _data.Items.Length)
            {
                _data.EnsureCapacity(_data.Count + numItems);
            }
            Array.Copy(items, 0, _data.Items, _data.Count, numItems);
            _data.Count += numItems;
        }

        /// <summary>
        /// Walks from the end; an item whose first Equals match lies before its own position has an
        /// earlier duplicate. Example: for items A, B, A, at position 2 IndexOf(A) is 0, so it
        /// throws.
        /// </summary>
        private void CheckExistingDuplicates()
        {
            IBaseObject[] items = _data.Items;
            for (int i = _data.Count - 1; i > 0; --i)
            {
                if (IndexOf(items[i]) < i) { throw new InvalidOperationException("Collection cannot contain duplicate elements."); }
            }
        }

        private void CheckUniqueValue(IBaseObject value)
        {
            if (IndexOf(value) >= 0) { throw new NotSupportedException("Unique collections cannot contain duplicate elements."); }
        }

        private void CheckUniqueValue(IBaseObject value, int index)
        {
            Int32 containedIndex = IndexOf(value);
            if (containedIndex >= 0 && containedIndex != index) { throw new NotSupportedException("Unique collections cannot contain duplicate elements."); }
        }
        #endregion Internal methods
        #region Protected Properties

        
        /// <summary>
        /// Shared with any ReadOnly view through the private constructor below.
        /// </summary>
        [NotObfuscate]
        private readonly Data _data;

        /// <summary>
        /// Wraps an existing Data without copying; the read-only subclass uses it to alias the
        /// source list's storage.
        /// </summary>
        private BaseObjectCollList(Data data)
        {
            this._data = data;
        }
        #endregion Protected Properties
        #region Constructors
        /// <summary>Initializes a new instance of the collection class.</summary>
        public BaseObjectCollList()
        {
            this._data = new Data();
            this._data.Items = new IBaseObject[Data.DefaultCapacity];
        }

        /// <summary>
        /// A capacity of 0 gives an empty array, and the first Add then grows it to 16.
        /// </summary>
        public BaseObjectCollList(Int32 capacity)
        {
            if (capacity < 0) { throw new ArgumentOutOfRangeException("capacity", capacity, "Argument cannot be negative."); }
            this._data = new Data();
            this._data.Items = new IBaseObject[capacity];
        }

        /// <summary>
        /// Copies references, not objects, and takes the Tag as well. The new list starts
        /// non-unique, so InsertArrayIntoList runs no duplicate checks here.
        /// </summary>
        public BaseObjectCollList(BaseObjectCollList collection)
        {
            if (collection == null) { throw new ArgumentNullException("collection"); }
            this._data = new Data();
            this._data.Items = new IBaseObject[collection.Count];
            this.InsertArrayIntoList(collection._data.Items, collection.Count);
            m_Tag = collection.m_Tag;
        }

        /// <summary>
        /// The whole array is copied, null entries included, and the list starts non-unique.
        /// </summary>
        public BaseObjectCollList(IBaseObject[] array)
        {
            if (array == null) { throw new ArgumentNullException("array"); }
            this._data = new Data();
            this._data.Items = new IBaseObject[array.Length];
            this.InsertArrayIntoList(array, array.Length);
        }
        
        /// <summary>
        /// Every overridden mutator throws NotSupportedException, while reads go to the shared
        /// Data. Members that are not overridden but call an overridden one, such as Remove through
        /// RemoveAt, throw the same way once they reach that call.
        /// </summary>
        private sealed class ReadOnlyABaseObjectCollList : BaseObjectCollList
        {
            public ReadOnlyABaseObjectCollList(Data data) : base(data)
            {
            }
            public override Int32 Capacity
            {
                get
                {
                    return base.Capacity;
                }
                set
                {
                    throw new NotSupportedException("Read-only collections cannot be modified.");
                }
            }
            
            public override Boolean IsFixedSize
            {
                get
                {
                    return true;
                }
            }
            
            public override Boolean IsReadOnly
            {
                get
                {
                    return true;
                }
            }
            
            public override Boolean IsUnique
            {
                get
                {
                    return base.IsUnique;
                }
                set
                {
                    throw new NotSupportedException("Read-only collections cannot be modified.");
                }
            }
            
            public override IBaseObject this[Int32 index]
            {
                get
                {
                    return base[index];
                }
                set
                {
                    throw new NotSupportedException("Read-only collections cannot be modified.");
                }
            }
            
            public override Int32 Add(IBaseObject value)
            {
                throw new NotSupportedException("Read-only collections cannot be modified.");
            }

            public override void AddRange(BaseObjectCollList collection)
            {
                throw new NotSupportedException("Read-only collections cannot be modified.");
            }

            public override void AddRange(IBaseObject[] array)
            {
                throw new NotSupportedException("Read-only collections cannot be modified.");
            }

            public override void Clear()
            {
                throw new NotSupportedException("Read-only collections cannot be modified.");
            }
            
            /// <summary>
            /// Copies the shared storage through the base Clone and wraps the fresh Data, so the
            /// result is read-only but no longer follows the original list.
            /// </summary>
            public override Object Clone()
            {
                return new ReadOnlyABaseObjectCollList(((BaseObjectCollList)base.Clone())._data);
            }

            public override void Insert(Int32 index, IBaseObject value)
            {
                throw new NotSupportedException("Read-only collections cannot be modified.");
            }
            
            public override void RemoveAt(Int32 index)
            {
                throw new NotSupportedException("Read-only collections cannot be modified.");
            }

            public override void RemoveRange(Int32 index, Int32 count)
            {
                throw new NotSupportedException("Read-only collections cannot be modified.");
            }

            public override void Reverse()
            {
                throw new NotSupportedException("Read-only collections cannot be modified.");
            }

            public override void Reverse(Int32 index, Int32 count)
            {
                throw new NotSupportedException("Read-only collections cannot be modified.");
            }

            public override void Sort()
            {
                throw new NotSupportedException("Read-only collections cannot be modified.");
            }

            public override void Sort(IComparer comparer)
            {
                throw new NotSupportedException("Read-only collections cannot be modified.");
            }

            public override void Sort(Int32 index, Int32 count, IComparer comparer)
            {
                throw new NotSupportedException("Read-only collections cannot be modified.");
            }

            public override void TrimToSize()
            {
                throw new NotSupportedException("Read-only collections cannot be modified.");
            }
        }
        #endregion

        /// <summary>
        /// Returns the same live Enumerator as the non-generic path, so a generic foreach follows
        /// the same rule of ending early when Count changes.
        /// </summary>
        System.Collections.Generic.IEnumerator<IBaseObject>
            System.Collections.Generic.IEnumerable<IBaseObject>.GetEnumerator()
        {
            return new Enumerator(_data);
        }
    }
}
