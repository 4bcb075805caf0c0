using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using NineRays.Obfuscator;
using Cad.MiveTro.PlugIn;

namespace Cad.CyCore.PlugIn
{
    /// <summary>
    /// A strongly typed collection that stores ToolsData objects.
    /// </summary><seealso cref="ToolsDataList.ReadOnly"/>
    /// <exclude/><threadsafety static="true" instance="false"/><preliminary/>
    [Serializable]
    public class ToolsDataList : IToolsDataList, IToolsDataCollection, IList, ICollection, IEnumerable, ICloneable
    {
        #region Private Fields
        /// <summary>
        /// All list state lives in this Data object so that a read-only wrapper can share it. Slots
        /// from Count up to Items.Length are unused and kept null.
        /// </summary>
        [NotObfuscate]
        private readonly Data _data;
        #endregion  // Private Fields
        #region Constructor
        #region ToolsDataList(Data data)
        /// <summary>
        /// Wraps an existing Data without copying it. Only the read-only wrapper uses this, which
        /// is why both see the same items, count and IsUnique flag.
        /// </summary>
        private ToolsDataList(Data data)
        {
            this._data = data;
        }
        #endregion  // ToolsDataList(Data data)
        /// <summary>
        /// Initializes a new instance of the ToolsDataList class.
        /// </summary>
        public ToolsDataList()
        {
            _data = new Data();
            _data.Items = new ToolsData[Data.DefaultCapacity];
        }
        /// <summary>
        /// Initializes a new instance of the ToolsDataList class.
        /// </summary>
        /// <param name="capacity">The number of elements the new list can initially store.</param>
        public ToolsDataList(int capacity)
        {
            // Zero is accepted and gives an empty array; the first Add then grows it to
            // DefaultCapacity.
            if (capacity < 0)
            {
                throw new ArgumentOutOfRangeException("capacity", capacity, "Argument cannot be negative.");
            }

            _data = new Data();
            _data.Items = new ToolsData[capacity];
        }
        /// <summary>
        /// Initializes a new instance of the ToolsDataList class.
        /// </summary>
        /// <param name="collection">The collection whose elements are copied to the new list.</param>
        public ToolsDataList(ToolsDataList collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            _data = new Data();
            // Sized to exactly the source's Count. The new list is not unique, so InsertRange
            // copies without duplicate checks and takes only the first Count slots of the source's
            // backing array.
            _data.Items = new ToolsData[collection.Count];
            InsertRange(collection._data.Items, collection.Count);
        }
        /// <summary>
        /// Initializes a new instance of the ToolsDataList class.
        /// </summary>
        /// <param name="array">The array whose elements are copied to the new list.</param>
        public ToolsDataList(ToolsData[] array)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }

            _data = new Data();
            _data.Items = new ToolsData[array.Length];
            InsertRange(array, array.Length);
        }
        #endregion  // Constructor
        #region Interface
        /// <summary>
        /// Gets the number of elements the collection can store.
        /// </summary><value>The number of elements the ToolsDataList can store.</value><seealso cref="Count"/>
        public virtual int Capacity { get { return _data.Items.Length; } set {
                // A capacity below Count would drop elements, so it is refused. The read-only
                // wrapper refuses any set.
                if (value < _data.Count)
                {
                    throw new ArgumentOutOfRangeException("Capacity", value, "Value cannot be less than Count.");
                }

                _data.SetCapacity(value);
            } }
        /// <summary>
        /// Gets the number of elements actually contained in the collection.
        /// </summary><value>The number of elements actually contained in the ToolsDataList.</value><seealso cref="Capacity"/>
        public int Count { get { return _data.Count; } }
        /// <summary>
        /// Gets a value indicating whether the collection has a fixed size.
        /// </summary><value>This property always returns false.</value><seealso cref="IList.IsFixedSize"/>
        public virtual bool IsFixedSize { get { return false; } }
        /// <summary>
        /// Gets a value indicating whether the collection is read-only.
        /// </summary><value>This property always returns false.</value><seealso cref="IList.IsReadOnly"/>
        public virtual bool IsReadOnly { get { return false; } }
        /// <summary>
        /// Gets a value indicating whether the collection is synchronized.
        /// </summary><value>This property always returns false.</value><seealso cref="ICollection.IsSynchronized"/>
        public bool IsSynchronized { get { return false; } }
        /// <summary>
        /// Gets or sets whether the collection does not store duplicate elements.
        /// </summary><value>
        /// true if the ToolsDataList does not allow duplicate elements; otherwise, false.
        /// The default is false.
        /// </value><exception cref="InvalidOperationException">
        /// <para><i>Set to true while the collection contains duplicate elements.</i></para>
        /// </exception><exception cref="NotSupportedException"><i>Set on a read-only collection.</i></exception><remarks>
        /// When the IsUnique is true, the ToolsDataList compares new elements with
        /// existing elements via the standard Object.Equals method.
        /// 
        /// The IsUnique property cannot be set on read-only collections.
        /// </remarks>
        public virtual bool IsUnique { get { return _data.IsUnique; } set { if (value == _data.IsUnique)
                    {
                        return;
                    }

                    // The existing items are checked before the flag is set, so a failed check
                    // leaves IsUnique false and the list unchanged.
                    if (value)
                    {
                        CheckForUniqueElements();
                    }

                    _data.IsUnique = value; } }
        /// <summary>
        /// Retrieves the ToolsData whose ToolID matches key. Returns null if key is not found.
        /// </summary><param name="key">The ToolID to look for.</param><returns>
        /// A ToolsData that is the ToolsData whose ToolID matches key. Returns null if key is not found.
        /// </returns><seealso cref="GetByKey"/><seealso cref="ContainsKey"/><seealso cref="IndexOfKey"/>
        public ToolsData this[Guid key] { get { return GetByKey(key); } }
        /// <summary>
        /// Gets or sets the ToolsData at index.
        /// </summary><exception cref="ArgumentOutOfRangeException"><i>index</i> is negative or not less than Count.</exception>
        public virtual ToolsData this[int index]
        {
            get
            {
                if (index < 0)
                {
                    throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
                }
                // Bounds are checked against Count, not capacity, so the unused null tail is never
                // exposed.
                if (index >= _data.Count)
                {
                    throw new ArgumentOutOfRangeException("index", index, "Argument must be less than Count.");
                }
                return _data.Items[index];
            }
            set
            {
                if (index < 0)
                {
                    throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
                }
                if (index >= _data.Count)
                {
                    throw new ArgumentOutOfRangeException("index", index, "Argument must be less than Count.");
                }
                // Passing index lets a slot be set to a value equal to its current element without
                // that counting as a duplicate.
                if (_data.IsUnique)
                {
                    CheckForUniqueElements(value, index);
                }

                _data.Items[index] = value;
            }
        }
        /// <summary>
        /// A value of another type throws InvalidCastException from the cast; null passes through.
        /// </summary>
        object IList.this[int index] { get { return this[index]; } set {
                this[index] =
                    ((ToolsData)value);
            } }
        /// <summary>
        /// Gets an object that can be used to synchronize access to the collection.
        /// </summary><value>
        /// An object that can be used to synchronize access to the collection.
        /// </value><seealso cref="ICollection.SyncRoot"/>
        public object SyncRoot { get { return _data; } }
        /// <summary>
        /// Adds an object to the end of the ToolsDataList.
        /// </summary><param name="value">
        /// The ToolsData to be added to the end of the ToolsDataList. 
        /// </param><returns>
        /// The ToolsDataList index at which the value has been added. 
        /// </returns><exception cref="NotSupportedException"><i>value</i> is a duplicate when IsUnique is true.</exception><overloads>
        /// A simple unconditional insert.
        /// </overloads><seealso cref="AddRange"/><seealso cref="Insert(int index, ToolsData value)"/><seealso cref="IsUnique"/>
        public virtual int Add(ToolsData value)
        {
            // The duplicate check runs before any change, so a rejected value leaves the list
            // untouched.
            if (_data.IsUnique)
            {
                CheckForUniqueElements(value);
            }

            int index = _data.Count;

            // Add element:
            if (index == _data.Items.Length)
            {
                // Grows by doubling: a full 16-slot array becomes 32, and a zero-length array
                // becomes 16.
                _data.EnsureCapacity(index + 1);
            }

            _data.Items[index] = value;
            // Post-increment returns the old Count, which is the slot the value was stored in.
            // With 3 items the value goes to slot 3 and 3 is returned.
            return _data.Count++;
        }
        int IList.Add(object value)
        { return Add((ToolsData)value); }
        /// <summary>
        /// Copies the elements of a ToolsDataList at the end of the ToolsDataList.
        /// </summary><param name="collection">The list whose elements are added.</param><exception cref="ArgumentNullException"><i>collection</i> is null.</exception><exception cref="NotSupportedException"><i>collection</i> contains a duplicate when IsUnique is true.</exception><seealso cref="Add(ToolsData)"/>
        public virtual void AddRange(ToolsDataList collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            // Passing the source's backing array together with its Count copies only the live
            // items, not the spare slots.
            InsertRange(collection._data.Items, collection.Count);
        }
        /// <summary>
        /// Copies the elements of an array at the end of the ToolsDataList.
        /// </summary><param name="array">The array whose elements are added.</param><exception cref="ArgumentNullException"><i>array</i> is null.</exception><exception cref="NotSupportedException"><i>array</i> contains a duplicate when IsUnique is true.</exception><seealso cref="AddRange(ToolsDataList collection)"/>
        public virtual void AddRange(ToolsData[] array)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }

            InsertRange(array, array.Length);
        }
        /// <summary>
        /// Searches the sorted ToolsDataList for an ToolsData using the specified comparer.
        /// </summary><param name="value">The ToolsData to locate.</param><returns>
        /// The index of value if found in the ToolsDataList; otherwise, a negative number.
        /// </returns><exception cref="InvalidOperationException">
        /// <i>comparer</i> is null and the elements do not implement the IComparable interface.
        /// </exception><overloads>
        /// SearchesELements of the collection for a single value.
        /// </overloads><seealso cref="IndexOf"/><seealso cref="Contains"/>
        public int BinarySearch(ToolsData value, IComparer comparer)
        {
            // Only the first Count slots are searched, so the null tail cannot disturb the search.
            // The result is meaningful only if the list was sorted with the same comparer. A
            // negative result is the bitwise complement of the insertion point, as with
            // Array.BinarySearch.
            return Array.BinarySearch(_data.Items, 0, _data.Count, value, comparer);
        }
        /// <summary>
        /// Searches a range of elements in the sorted ToolsDataList for an ToolsData using the specified comparer.
        /// </summary><param name="index">The zero-based starting index of the range.</param><param name="count">The length of the range.</param><param name="value">The ToolsData to locate.</param><returns>
        /// The index of value if found in the range; otherwise, a negative number.
        /// </returns><exception cref="ArgumentOutOfRangeException">index is outside the range of valid indexes for the ToolsDataList.</exception><exception cref="ArgumentOutOfRangeException">count is less than 0.</exception><exception cref="ArgumentException">index and count do not denote a valid range of elements in the ToolsDataList.</exception><exception cref="InvalidOperationException">
        /// <i>comparer</i> is null and the elements do not implement the IComparable interface.
        /// </exception><seealso cref="IndexOf"/><seealso cref="Contains"/>
        public int BinarySearch(int index, int count, ToolsData value, IComparer comparer)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count", count, "Argument cannot be negative.");
            }
            // With Count 10, index 8 and count 2 pass, while index 8 and count 3 throw.
            if (index + count > _data.Count)
            {
                throw new ArgumentException("Arguments denote invalid range of elements.");
            }

            return Array.BinarySearch(_data.Items, index, count, value, comparer);
        }
        /// <summary>
        /// Removes all elements from the ToolsDataList.
        /// </summary>
        public virtual void Clear()
        {
            if (_data.Count == 0)
            {
                return;
            }

            // Clearing the used slots drops the references so the removed items can be collected;
            // capacity is kept.
            Array.Clear(_data.Items, 0, _data.Count);
            _data.Count = 0;
        }
        /// <summary>
        /// Creates a shallow copy of the ToolsDataList.
        /// </summary><returns>A shallow copy of the ToolsDataList.</returns>
        public virtual object Clone()
        {
            // The clone's array is sized to Count, not to this list's capacity. The elements
            // themselves are shared, not copied.
            ToolsDataList clone = new ToolsDataList(_data.Count);

            Array.Copy(_data.Items, 0, clone._data.Items, 0, _data.Count);
            clone._data.Count = _data.Count;
            // IsUnique is carried over so the clone enforces the same rule.
            clone._data.IsUnique = _data.IsUnique;

            return clone;
        }
        /// <summary>
        /// Determines whether an ToolsData is in the ToolsDataList.
        /// </summary><param name="value">The ToolsData to locate in the ToolsDataList.</param><returns>
        /// true if <i>value</i> is found in the ToolsDataList; otherwise, false.
        /// </returns><seealso cref="IndexOf"/>
        public bool Contains(ToolsData value)
        {
            return IndexOf(value) >= 0;
        }
        bool IList.Contains(object value)
        { return Contains((ToolsData)value); }
        /// <summary>
        /// Determines whether the ToolsDataList contains a specific key.
        /// </summary><param name="key">The value to locate in the ToolsDataList.</param><returns>true if the ToolsDataList contains an element with the specified key; otherwise, false.</returns>
        public bool ContainsKey(Guid key)
        {
            return IndexOfKey(key) >= 0;
        }
        /// <summary>
        /// Copies the entire ToolsDataList to a one-dimensional array.
        /// </summary><param name="array">The array to copy to.</param><exception cref="ArgumentNullException"><i>array</i> is null.</exception><exception cref="ArgumentException"><i>array</i> is multidimensional.</exception><exception cref="ArgumentException">The number of elements in the source ToolsDataList is greater than the length of the destination <i>array</i>.</exception>
        public void CopyTo(ToolsData[] array)
        {
            ((ICollection)this).CopyTo(array, 0);
        }
        /// <summary>
        /// Copies the entire ToolsDataList to a one-dimensional array, starting at the specified index of the target array.
        /// </summary><param name="array">The array to copy to.</param><param name="arrayIndex">The zero-based index in <i>array</i> at which copying begins.</param><exception cref="ArgumentNullException"><i>array</i> is null.</exception><exception cref="ArgumentException"><i>arrayIndex</i> is equal to or greater than the length of <i>array</i>.</exception><exception cref="ArgumentOutOfRangeException"><i>arrayIndex</i> is less than zero.</exception><exception cref="ArgumentException"><i>array</i> is multidimensional.</exception><exception cref="ArgumentException">The number of elements in the source ToolsDataList is greater than the available space from <i>arrayIndex</i> to the end of the destination <i>array</i>.</exception>
        public void CopyTo(ToolsData[] array, int arrayIndex)
        {
            ((ICollection)this).CopyTo(array, arrayIndex);
        }
        void ICollection.CopyTo(Array array, int arrayIndex)
        {
            // Validation runs before the copy, so a target that is too small receives nothing
            // rather than a partial copy.
            _data.CheckTargetArray(array, arrayIndex);
            Array.Copy(_data.Items, 0, array, arrayIndex, _data.Count);
        }
        /// <summary>
        /// Retrieves the ToolsData whose ToolID matches key. Returns null if key is not found.
        /// </summary><param name="key">The ToolID to look for.</param><returns>A ToolsData that is the ToolsData whose ToolID matches key. Returns null if key is not found.</returns>
        public ToolsData GetByKey(Guid key)
        {
            int index = IndexOfKey(key);
            if (index >= 0)
            { return this._data.Items[index]; }

            return null;
        }
        /// <summary>
        /// Returns an enumerator that iterates through the ToolsDataList.
        /// </summary><returns>An enumerator for the ToolsDataList.</returns>
        public IToolsDataEnumerator GetEnumerator()
        {
            return new Enumerator(this._data);
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            // The cast succeeds because Enumerator also implements IEnumerator.
            return (IEnumerator)GetEnumerator();
        }
        /// <summary>
        /// Searches for an ToolsData and returns the index of the first occurrence.
        /// </summary><param name="value">
        /// The ToolsData to locate. The value can be null.
        /// </param><returns>
        /// <para>The index of <i>value</i> if found in the ToolsDataList; otherwise, -1.</para>
        /// </returns><seealso cref="BinarySearch"/>
        public int IndexOf(ToolsData value)
        {
            int count = _data.Count;
            ToolsData[] items = _data.Items;

            // Null is scanned for separately because calling Equals on a null value would throw.
            // Stored nulls are allowed and are found here.
            if (value == null)
            {
                for (int i = 0; i < count; i++)
                {
                    if (items[i] == null)
                    {
                        return i;
                    }
                }

                return -1;
            }

            for (int i = 0; i < count; i++)
            {
                // Matching goes through the element's Equals, so an override there decides what
                // counts as equal, and therefore what counts as a duplicate.
                if (value.Equals(items[i]))
                {
                    return i;
                }
            }

            return -1;
        }
        int IList.IndexOf(object value)
        { return IndexOf((ToolsData)value); }
        /// <summary>
        /// Retrieves the zero-based index of the element that matches key.
        /// </summary><param name="key">The ToolID to look for.</param><returns>The zero-based index of the element that matches key. Returns -1 if ToolsDataList doesnot contain an element with key.</returns>
        public int IndexOfKey(Guid key)
        {
            int count = _data.Count;
            ToolsData[] items = _data.Items;

            for (int i = 0; i < count; i++)
            {
                // Null entries are skipped, and only the first element with the ToolID is
                // returned. IsUnique compares with Equals, not ToolID, so two entries with the
                // same ToolID can both be stored if Equals tells them apart.
                if (items[i] != null && key == items[i].ToolID)
                { return i; }
            }

            return -1;
        }
        /// <summary>
        /// Inserts an element into the ToolsDataList at the specified index.
        /// </summary><param name="index">The zero-based index at which value should be inserted.</param><param name="value">The ToolsData to insert. The value can be null.</param><exception cref="ArgumentOutOfRangeException">index is less than zero.
        /// -or-
        /// index is greater than Count.</exception><exception cref="NotSupportedException"><i>value</i> is a duplicate when IsUnique is true.</exception><seealso cref="Add(ToolsData value)"/>
        public virtual void Insert(int index, ToolsData value)
        {
            int count = _data.Count;

            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
            }
            // An index equal to Count is allowed and appends.
            if (index > count)
            {
                throw new ArgumentOutOfRangeException("index", index, "Argument cannot exceed Count.");
            }
            if (_data.IsUnique)
            {
                CheckForUniqueElements(value);
            }

            // Add element:
            if (count == _data.Items.Length)
            {
                // Capacity is grown before the shift so there is room for the element moved past
                // the old end.
                _data.EnsureCapacity(count + 1);
            }

            if (index < count)
            {
                // Shifts the tail one slot to the right. With 3 items and index 1, slots 1 and 2
                // move to 2 and 3, freeing slot 1.
                Array.Copy(_data.Items, index, _data.Items, index + 1, count - index);
            }

            _data.Items[index] = value;
            _data.Count++;
        }
        void IList.Insert(int index, object value)
        {
            Insert(index, ((ToolsData)value));
        }
        /// <summary>
        /// Returns a ToolsDataList that wraps the specified collection and exposes it as a read-only collection.
        /// </summary><param name="collection">The list to wrap.</param><returns>A read-only ToolsDataList collection.</returns><exception cref="ArgumentNullException"><i>collection</i> is null.</exception>
        public static ToolsDataList ReadOnly(ToolsDataList collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            // The wrapper shares this list's Data rather than copying it. Later changes made
            // through collection stay visible through the wrapper, and both report the same
            // IsUnique and SyncRoot.
            return new ReadOnlyList(collection._data);
        }
        /// <summary>
        /// Removes the first occurrence of a specific ToolsData from the ToolsDataList.
        /// </summary><param name="value">The ToolsData to remove from the ToolsDataList.</param>
        public void Remove(ToolsData value)
        {
            // Removes only the first element that Equals value; a value that is not found is
            // ignored without an exception.
            int index = IndexOf(value);
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }
        void IList.Remove(object value)
        { Remove(((ToolsData)value)); }
        /// <summary>
        /// Removes the element at the specified index of the ToolsDataList.
        /// </summary><param name="index">The zero-based index of the element to remove.</param><exception cref="ArgumentOutOfRangeException">index is outside the range of valid indexes for the ToolsDataList. </exception>
        public virtual void RemoveAt(int index)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
            }
            if (index >= _data.Count)
            {
                throw new ArgumentOutOfRangeException("index", index, "Argument must be less than Count.");
            }

            // Count is lowered first, so it then names the last used slot.
            int count = --_data.Count;
            ToolsData[] items = _data.Items;

            if (index < count)
            {
                // With 4 items and index 1, slots 2 and 3 move down to 1 and 2.
                Array.Copy(items, index + 1, items, index, count - index);
            }

            // The freed last slot is nulled so the list keeps no second reference to the moved
            // element.
            items[count] = null;
        }
        /// <summary>
        /// Removes a range of elements from the ToolsDataList.
        /// </summary><param name="index">The zero-based starting index of the range of elements to remove.</param><param name="count">The number of elements to remove..</param><exception cref="ArgumentOutOfRangeException"><i>index</i> is outside the range of valid indexes for the ToolsDataList.</exception><exception cref="ArgumentOutOfRangeException"><i>count</i> is less than 0.</exception><exception cref="ArgumentException"><i>index</i> and <i>count</i> do not denote a valid range of elements in the ToolsDataList.</exception><seealso cref="RemoveAt"/>
        public virtual void RemoveRange(int index, int count)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count", count, "Argument cannot be negative.");
            }
            if (index + count > _data.Count)
            {
                throw new ArgumentException("Arguments denote invalid range of elements.");
            }
            if (count == 0)
            {
                return;
            }

            // With Count 10, index 2 and count 3, Count becomes 7, the five items from slot 5 move
            // to slot 2, and slots 7 to 9 are cleared.
            _data.Count -= count;
            if (index < _data.Count)
            {
                Array.Copy(_data.Items, index + count, _data.Items, index, _data.Count - index);
            }

            Array.Clear(_data.Items, _data.Count, count);
        }
        /// <summary>
        /// Reverses the order of the elements in the ToolsDataList.
        /// </summary>
        public virtual void Reverse()
        {
            if (_data.Count <= 1)
            {
                return;
            }

            Array.Reverse(_data.Items, 0, _data.Count);
        }
        /// <summary>
        /// Reverses the order of the elements in the specified range.
        /// </summary><param name="index">The zero-based starting index of the range to reverse.</param><param name="count">The number of elements in the range to reverse.</param><exception cref="ArgumentOutOfRangeException"><i>index</i> is outside the range of valid indexes for the ToolsDataList.</exception><exception cref="ArgumentOutOfRangeException"><i>count</i> is less than 0.</exception><exception cref="ArgumentException"><i>index</i> and <i>count</i> do not denote a valid range of elements in the ToolsDataList.</exception>
        public virtual void Reverse(int index, int count)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count", count, "Argument cannot be negative.");
            }
            if (index + count > _data.Count)
            {
                throw new ArgumentException("Arguments denote invalid range of elements.");
            }
            // A range of fewer than two elements is already reversed. The argument checks run
            // first, so invalid arguments still throw.
            if (count <= 1 || _data.Count <= 1)
            {
                return;
            }

            Array.Reverse(_data.Items, index, count);
        }
        /// <summary>
        /// Sorts the elements in the entire ToolsDataList.
        /// </summary><exception cref="InvalidOperationException">One or more elements in the ToolsDataList do not implement the IComparable interface.</exception><seealso cref="Reverse"/>
        public virtual void Sort()
        {
            if (_data.Count <= 1)
            {
                return;
            }

            // Only the used range is sorted, so the null tail stays at the end. Without a comparer
            // every element must implement IComparable.
            Array.Sort(_data.Items, 0, _data.Count);
        }
        /// <summary>
        /// Sorts the elements in the ToolsDataList using the specified comparer.
        /// </summary><param name="comparer">The IComparer implementation to use when comparing elements.</param><exception cref="InvalidOperationException">
        /// <para>One or more elements in the ToolsDataList do not implement the IComparable interface.</para>
        /// -or-
        /// <para>comparer is null and one or more elements in the ToolsDataList do not implement the comparable interface.</para></exception>
        /// <seealso cref="Reverse"/>
        public virtual void Sort(IComparer comparer)
        {
            if (_data.Count <= 1)
            {
                return;
            }

            Array.Sort(_data.Items, 0, _data.Count, comparer);
        }
        /// <summary>
        /// Sorts the elements in a range of elements in the ToolsDataList using the specified comparer.
        /// </summary><param name="index">The zero-based starting index of the range to sort.</param><param name="count">The length of the range to sort.</param><param name="comparer">The IComparer implementation to use when comparing elements. -or-null to use the IComparable implementation of each element.</param>
        /// <exception cref="ArgumentOutOfRangeException"><i>index</i> is outside the range of valid indexes for the ToolsDataList.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><i>count</i> is less than 0.</exception>
        /// <exception cref="ArgumentException"><i>index</i> and <i>count</i> do not denote a valid range of elements in the ToolsDataList.</exception>
        /// <exception cref="InvalidOperationException">
        /// <para>One or more elements in the ToolsDataList do not implement the IComparable interface.</para>
        /// -or-
        /// <para>comparer is null and one or more elements in the ToolsDataList do not implement the IComparable interface.</para>
        /// </exception>
        /// <seealso cref="Reverse"/>
        public virtual void Sort(int index, int count, IComparer comparer)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
            }
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count", count, "Argument cannot be negative.");
            }
            if (index + count > _data.Count)
            {
                throw new ArgumentException("Arguments denote invalid range of elements.");
            }
            if (count <= 1 || _data.Count <= 1)
            {
                return;
            }

            Array.Sort(_data.Items, index, count, comparer);
        }
        /// <summary>
        /// Copies the elements of the ToolsDataList to a new ToolsData array.
        /// </summary><returns>A ToolsData array containing copies of the elements of the ToolsDataList.</returns>
        public ToolsData[] ToArray()
        {
            ToolsData[] values = new ToolsData[_data.Count];
            // A new array sized to Count; changing it does not affect the list, though the
            // elements are shared.
            Array.Copy(_data.Items, values, _data.Count);

            return values;
        }
        /// <summary>
        /// Sets the capacity to the actual number of elements in the ToolsDataList.
        /// </summary><seealso cref="Capacity"/>
        public virtual void TrimToSize()
        {
            _data.SetCapacity(_data.Count);
        }
        #endregion  // Interface
        #region Private Methods
        /// <summary>
        /// count is the number of leading items of array to take, so callers can pass a backing
        /// array along with its Count.
        /// </summary>
        private void InsertRange(ToolsData[] array, int count)
        {
            if (count == 0)
            {
                return;
            }

            if (_data.IsUnique)
            {
                for (int i = 0; i < count; i++)
                {
                    CheckForUniqueElements(array[i]);
                    if (Array.IndexOf(array, array[i], 0, i) >= 0)
                    {
                        throw new NotSupportedException("Unique collections cannot contain duplicate elements.");
                    }
                }
            }

            // Grows once for the whole range. EnsureCapacity takes the larger of double the length
            // and the needed size.
            if (_data.Count + count > _data.Items.Length)
            {
                _data.EnsureCapacity(_data.Count + count);
            }

            Array.Copy(array, 0, _data.Items, _data.Count, count);
            _data.Count += count;
        }

        /// <summary>
        /// Walking down from the last slot, an element whose first equal match lies at a lower
        /// index has a duplicate before it. Slot 0 has nothing before it, so the loop stops at 1.
        /// Each step scans from the start, so the cost grows with the square of Count.
        /// </summary>
        private void CheckForUniqueElements()
        {
            ToolsData[] items = _data.Items;

            for (int i = _data.Count - 1; i > 0; i--)
            {
                if (IndexOf(items[i]) < i)
                {
                    throw new InvalidOperationException("Collection cannot contain duplicate elements.");
                }
            }
        }

        /// <summary>
        /// Used for new values: any equal existing element counts as a duplicate.
        /// </summary>
        private void CheckForUniqueElements(ToolsData value)
        {
            if (IndexOf(value) >= 0)
            {
                throw new NotSupportedException("Unique collections cannot contain duplicate elements.");
            }
        }

        /// <summary>
        /// Used for replacement: a match at the slot being replaced does not count as a duplicate.
        /// </summary>
        private void CheckForUniqueElements(ToolsData value, int index)
        {
            int existing = IndexOf(value);
            if (existing >= 0 && existing != index)
            {
                throw new NotSupportedException("Unique collections cannot contain duplicate elements.");
            }
        }
        #endregion  // Private Methods
        #region Nested Types
        #region Data
        [Serializable]
        [NotObfuscate]
        private sealed class Data
        {
            [NotObfuscate]
            public const int DefaultCapacity = 16;

            [NotObfuscate]
            public ToolsData[] Items;
            [NotObfuscate]
            public int Count;
            [NotObfuscate]
            public bool IsUnique;

            public void CheckTargetArray(Array array, int arrayIndex)
            {
                if (array == null)
                {
                    throw new ArgumentNullException("array");
                }
                if (array.Rank > 1)
                {
                    throw new ArgumentException("Argument cannot be multidimensional.", "array");
                }
                // An empty list copied to index 0 returns early, so a zero-length target array is
                // accepted. Without this, the length check below would throw.
                if (arrayIndex == 0 && Count == 0)
                {
                    return;
                }
                if (arrayIndex < 0)
                {
                    throw new ArgumentOutOfRangeException("arrayIndex", arrayIndex, "Argument cannot be negative.");
                }
                if (arrayIndex >= array.Length)
                {
                    throw new ArgumentException("Argument must be less than array length.", "arrayIndex");
                }
                // A target of length 10 with arrayIndex 7 leaves room for 3, so a list of 4
                // throws.
                if (this.Count > array.Length - arrayIndex)
                {
                    throw new ArgumentException("Argument section must be large enough for collection.", "array");
                }
            }
            public void EnsureCapacity(int minimum)
            {
                // A length of 16 needing 17 becomes 32. A length of 16 needing 40 becomes 40,
                // since doubling to 32 is not enough. A zero-length array becomes 16.
                int capacity = Items.Length == 0 ? DefaultCapacity : Items.Length * 2;
                if (capacity < minimum) { capacity = minimum; }

                SetCapacity(capacity);
            }

            public void SetCapacity(int capacity)
            {
                if (capacity == Items.Length)
                {
                    return;
                }

                // Zero is replaced by a fresh DefaultCapacity array. Zero only arrives when Count
                // is zero, since Capacity rejects values below Count and TrimToSize passes Count,
                // so no items are lost.
                if (capacity == 0)
                {
                    Items = new ToolsData[DefaultCapacity];
                    return;
                }

                // Allocate new array:
                ToolsData[] newItems = new ToolsData[capacity];

                // Copy elements to new array:
                Array.Copy(Items, newItems, Count);
                Items = newItems;
            }
        }
        #endregion  // Data

        #region Enumerator
        [Serializable]
        private sealed class Enumerator : IToolsDataEnumerator, IEnumerator
        {
            private readonly Data _data;
            private int _count;
            private int _index;

            internal Enumerator(Data data)
            {
                _data = data;
                // The count is captured here. MoveNext throws once the list's Count differs from
                // it, and Reset takes a new snapshot.
                _count = data.Count;
                this._index = -1;
            }
            public ToolsData Current
            {
                get
                {
                    // Checked against the live Count, so reading Current before the first MoveNext
                    // or after the end throws.
                    if (_index < 0 || _index >= _data.Count)
                    {
                        throw new InvalidOperationException("Enumerator is not on a collection element.");
                    }

                    return _data.Items[_index];
                }
            }
            object IEnumerator.Current
            {
                get { return Current; }
            }
            public bool MoveNext()
            {
                if (this._count != _data.Count)
                {
                    throw new InvalidOperationException("Enumerator invalidated by modification to collection.");
                }

                // The index keeps advancing past the end, so further calls keep returning false.
                return (++_index) < _count;
            }
            public void Reset()
            {
                this._count = _data.Count;
                this._index = -1;
            }
        }
        #endregion  // Enumerator

        #region ReadOnlyList
        /// <summary>
        /// Shares the wrapped list's Data. Every mutator below throws NotSupportedException, while
        /// reads fall through to the base class.
        /// </summary>
        private sealed class ReadOnlyList : ToolsDataList
        {
            public ReadOnlyList(Data data) : base(data) { }

            public override int Capacity { get { return base.Capacity; } set { throw new NotSupportedException("Read-only collections cannot be modified."); } }

            public override bool IsFixedSize { get { return true; } }

            public override bool IsReadOnly { get { return true; } }

            public override bool IsUnique { get { return base.IsUnique; } set { throw new NotSupportedException("Read-only collections cannot be modified."); } }

            public override ToolsData this[int index] { get { return base[index]; } set { throw new NotSupportedException("Read-only collections cannot be modified."); } }
            public override int Add(ToolsData value)
            { throw new NotSupportedException("Read-only collections cannot be modified."); }
            public override void AddRange(ToolsDataList collection)
            { throw new NotSupportedException("Read-only collections cannot be modified."); }
            public override void AddRange(ToolsData[] array)
            { throw new NotSupportedException("Read-only collections cannot be modified."); }
            public override void Clear()
            { throw new NotSupportedException("Read-only collections cannot be modified."); }
            public override object Clone()
            {
                // Clones through the base class to get an independent copy of the items, then
                // wraps that copy. The clone is therefore read-only too and no longer tracks the
                // original.
                return new ReadOnlyList(((ToolsDataList)base.Clone())._data);
            }
            public override void Insert(int index, ToolsData value)
            { throw new NotSupportedException("Read-only collections cannot be modified."); }
            public override void RemoveAt(int index)
            { throw new NotSupportedException("Read-only collections cannot be modified."); }
            public override void RemoveRange(int index, int count)
            { throw new NotSupportedException("Read-only collections cannot be modified."); }
            public override void Reverse()
            { throw new NotSupportedException("Read-only collections cannot be modified."); }
            public override void Reverse(int index, int count)
            { throw new NotSupportedException("Read-only collections cannot be modified."); }
            public override void Sort()
            { throw new NotSupportedException("Read-only collections cannot be modified."); }
            public override void Sort(IComparer comparer)
            { throw new NotSupportedException("Read-only collections cannot be modified."); }
            public override void Sort(int index, int count, IComparer comparer)
            { throw new NotSupportedException("Read-only collections cannot be modified."); }
            public override void TrimToSize()
            { throw new NotSupportedException("Read-only collections cannot be modified."); }
        }
        #endregion  // ReadOnlyList
        #endregion  // Nested Types
    }
}
