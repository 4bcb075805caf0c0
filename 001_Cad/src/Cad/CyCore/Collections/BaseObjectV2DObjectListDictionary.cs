using System;
using System.Collections;
using NineRays.Obfuscator;
using Cad.MiveTro.Collections;

namespace Cad.CyCore.Collections
{
	[Serializable]
	public class BaseObjectV2DObjectListDictionary : IBaseObjectV2DObjectListDictionary, IBaseObjectV2DObjectListCollection, IDictionary, ICollection, IEnumerable, ICloneable
	{
		#region Private fields

		[NotObfuscate]
		private readonly Data _data; // The internal representation of this class.

		#endregion


		#region Private constructors

		// A private constructor which directly uses the specified internal data instead of creating a
		// copy of it.
		private BaseObjectV2DObjectListDictionary(Data data)
		{
			// The data is shared, not copied. The read-only wrapper therefore sees every later
			// change made through the original instance.
			_data = data; // Directly use the specified data.
		}

		#endregion


		#region Public constructors

		// Initializes a new instance of the BaseObjectV2DObjectListDictionary class which is empty, has the
		// default initial capacity, and uses the default comparer.
		public BaseObjectV2DObjectListDictionary()
		{
			_data = new Data();
			_data.Keys = new BaseObject[Data.DefaultCapacity];
			_data.Values = new V2D.V2DObjectList[Data.DefaultCapacity];
			// Comparer is never null after construction. Constructors taking a comparer keep this
			// default when they are given null.
			_data.Comparer = Comparer.Default;
		}

		// Initializes a new instance of the BaseObjectV2DObjectListDictionary class which is empty, has the
		// default initial capacity, and uses the specified comparer.
		//
		// This comparer is used to sort and search the list whenever an element is added or
		// searched for. If a null comparer is specified, the default comparer is used.
		public BaseObjectV2DObjectListDictionary(IComparer comparer)
			: this()
		{
			if (comparer != null)
			{
				_data.Comparer = comparer;
			}
		}

		// Initializes a new instance of the BaseObjectV2DObjectListDictionary class which contains elements
		// copied from the specified dictionary, has the same initial capacity as the number of elements
		// copied, and uses the default comparer.
		public BaseObjectV2DObjectListDictionary(IDictionary dictionary)
			: this(dictionary, null)
		{
		}

		// Initializes a new instance of the BaseObjectV2DObjectListDictionary class which is empty, has the
		// specified initial capacity, and uses the default comparer.
		//
		// The internal arrays can hold the specified number of elements without reallocation.
		public BaseObjectV2DObjectListDictionary(int capacity)
		{
			if (capacity < 0)
			{
				throw new ArgumentOutOfRangeException("capacity", capacity, "Argument cannot be negative.");
			}

			_data = new Data();
			_data.Keys = new BaseObject[capacity];
			_data.Values = new V2D.V2DObjectList[capacity];
			// The default comparer also makes Data.BinarySearch take its direct CompareTo path.
			_data.Comparer = Comparer.Default; // Explicit default can avoid another null test.
		}

		// Initializes a new instance of the BaseObjectV2DObjectListDictionary class which is empty, has the
		// specified initial capacity, and uses the specified comparer.
		//
		// This comparer is used to sort and search the list whenever an element is added or
		// searched for. If a null comparer is specified, the default comparer is used.
		//
		// The internal arrays can hold the specified number of elements without reallocation.
		public BaseObjectV2DObjectListDictionary(IComparer comparer, int capacity)
			: this(capacity)
		{
			if (comparer != null)
			{
				_data.Comparer = comparer;
			}
		}

		// Initializes a new instance of the BaseObjectV2DObjectListDictionary class which contains elements
		// copied from the specified dictionary, has the same initial capacity as the number of elements
		// copied, and uses the specified comparer.
		//
		// If a null comparer is specified, the default comparer is used to sort and search the list.
		//
		// The keys and values are copied into the internal arrays and then sorted together with
		// System.Array.Sort, which is faster than inserting the items one by one.
		public BaseObjectV2DObjectListDictionary(IDictionary dictionary, IComparer comparer)
			: this(comparer, (dictionary == null) ? 0 : dictionary.Count)
		{
			if (dictionary == null)
			{
				throw new ArgumentNullException("dictionary");
			}

			// IDictionary returns Keys and Values in matching order, so position i of both arrays
			// forms one pair before the sort.
			dictionary.Keys.CopyTo(_data.Keys, 0);
			dictionary.Values.CopyTo(_data.Values, 0);
			// Sorts the values alongside the keys so each value stays at its key's index.
			Array.Sort(_data.Keys, _data.Values, _data.Comparer);
			// Count is set only after the arrays are filled and sorted.
			_data.Count = dictionary.Count;
		}

		#endregion


		#region Public properties

		// Gets or sets the number of elements this sorted list can hold without resizing its
		// internal arrays.
		//
		// When elements are added and the capacity is reached, the capacity is doubled.
		// The value set must not be less than Count.
		public virtual int Capacity
		{
			get => _data.Keys.Length;

			set
			{
				// Shrinking below Count would drop elements, so it is rejected here before any
				// reallocation.
				if (value < _data.Count)
					throw new ArgumentOutOfRangeException("Capacity", value,
						"Value cannot be less than Count.");

				// The internal arrays are reallocated on each change, so later writes go to the
				// new arrays.
				_data.SetCapacity(value);
			}
		}

		// Retrieves the number of elements contained in this instance.
		public int Count => _data.Count;

		// Retrieves a value indicating whether this instance has a fixed size.
		// Always false. This instance can change in size.
		public virtual bool IsFixedSize => false;

		// Retrieves a value indicating whether this instance is read-only.
		// Always false. This instance is not read-only.
		public virtual bool IsReadOnly => false;

		// Retrieves a value indicating whether access to this instance is synchronized (thread safe).
		// Always false. This instance is not synchronized.
		public bool IsSynchronized => false;

		/// <summary>
		/// Gets or sets the value of the element with the specified key.
		/// </summary>
		/// <param name="key">The key whose value to get or set.</param>
		/// <returns>The V2DObjectList element with the specified key, or null if the key is not found.</returns>
		public virtual V2D.V2DObjectList this[BaseObject key]
		{
			get
			{
				if (key == null)
				{
					throw new ArgumentNullException("key");
				}
				var i = _data.BinarySearch(key);
				// A missing key and a key stored with a null value both yield null from this
				// getter. Use ContainsKey to tell them apart.
				if (i >= 0)
				{
					return _data.Values[i];
				}

				return null;
			}

			set
			{
				if (key == null)
				{
					throw new ArgumentNullException("key");
				}
				var i = _data.BinarySearch(key);
				if (i >= 0)
				{
					// Replacing a value keeps Count unchanged, so open enumerators are not
					// invalidated by it.
					_data.Values[i] = value; // Already in the list, so set value.
				}
				else
				{
					// The complement of the negative search result is the sorted insertion point,
					// so the keys stay ordered.
					_data.Insert(~i, key, value); // Not found, so insert.
				}
			}
		}

		// Gets or sets the value of the element with the specified key, as an Object.
		object IDictionary.this[object key]
		{
			// A key or value of the wrong type throws InvalidCastException from the cast, before
			// any lookup.
			get => this[(BaseObject) key];

			set => this[(BaseObject) key] = (V2D.V2DObjectList) value;
		}

		// Retrieves a read-only collection containing the keys of this instance.
		public IBaseObjectCollection Keys => GetKeyList();

		// Retrieves an ICollection containing the keys of this instance.
		//
		// The keys are in sorted order. Later changes to this sorted list are reflected in
		// the returned collection.
		ICollection IDictionary.Keys => (ICollection) Keys;

		// Retrieves an object which is suitable for locking and synchronizing
		// access to this object.
		public object SyncRoot => _data;

		// Retrieves a read-only collection containing the values of this instance.
		public IV2DObjectListCollection Values => GetValueList();

		// Retrieves an ICollection containing the values of this instance.
		//
		// The values are in the order of their corresponding keys. Later changes to this
		// sorted list are reflected in the returned collection.
		ICollection IDictionary.Values => (ICollection) Values;

		#endregion


		#region Public methods

		/// <summary>
		/// Adds an element with the specified key and value into the BaseObjectV2DObjectListDictionary.
		/// </summary>
		/// <param name="key">The key used to locate value.</param>
		/// <param name="value">The value to add.</param>
		public virtual void Add(BaseObject key, V2D.V2DObjectList value)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			// Don't validate value argument, since null is allowed via this method.
			var j = _data.BinarySearch(key);
			if (j >= 0)
			{
				throw new ArgumentException("Argument already exists in collection.", "key");
			}

			// The complement of the negative search result is the insertion point that keeps Keys
			// sorted.
			_data.Insert(~j, key, value);
		}

		// Adds an element with the specified key and value into this
		// BaseObjectV2DObjectListDictionary.
		void IDictionary.Add(object key, object value)
		{
			Add((BaseObject) key, (V2D.V2DObjectList) value);
		}

		// Searches this sorted list for a given key using a binary search algorithm
		// and the specified comparer.
		//
		// Returns the zero-based index of the matching key, if found; otherwise, the bitwise
		// complement of the index where value might be inserted.
		public int BinarySearch(BaseObject value, IComparer comparer)
		{
			// There is no range check here. The search covers exactly the live elements
			// 0..Count-1, and a null comparer makes Array.BinarySearch use the default comparison.
			return Array.BinarySearch(_data.Keys, 0, _data.Count, value, comparer);
		}

		// Searches a section of this sorted list for a given key using a binary search
		// algorithm and the specified comparer.
		//
		// If the comparer parameter is null, the default comparer is used.
		//
		// Returns the zero-based index of the matching key, if found; otherwise, the bitwise
		// complement of the index where value might be inserted.
		public int BinarySearch(int index, int count, BaseObject value,
			IComparer comparer)
		{
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
			}
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException("count", count, "Argument cannot be negative.");
			}
			// Example: Count 5, index 3, count 3 → 6 > 5, which is rejected because the range
			// would reach unused slots.
			if (index + count > _data.Count)
			{
				throw new ArgumentException("Arguments denote invalid range of elements.");
			}

			// The result index is absolute within Keys, not relative to index.
			return Array.BinarySearch(_data.Keys, index, count, value, comparer);
		}

		// Removes all elements from this sorted list.
		public virtual void Clear()
		{
			// Array.Clear with a zero length would also be harmless, so this only skips the work.
			if (_data.Count == 0)
			{
				return; // Does nothing.
			}

			// Only live slots are cleared. The arrays keep their capacity.
			Array.Clear(_data.Keys, 0, _data.Count);
			Array.Clear(_data.Values, 0, _data.Count);
			_data.Count = 0;
		}

		// Creates a shallow copy of this
		// BaseObjectV2DObjectListDictionary.
		public virtual object Clone()
		{
			// The copy's capacity equals Count, so its first insert triggers growth.
			var d = new BaseObjectV2DObjectListDictionary(_data.Count);
			Array.Copy(_data.Keys, d._data.Keys, _data.Count);
			Array.Copy(_data.Values, d._data.Values, _data.Count);
			d._data.Count = _data.Count;
			// The comparer is set after construction, replacing the default the constructor
			// installed.
			d._data.Comparer = _data.Comparer;
			return d;
		}

		// Determines whether this instance contains a specific key.
		public bool Contains(BaseObject key)
		{
			// A null key throws ArgumentNullException from IndexOfKey.
			return IndexOfKey(key) >= 0;
		}

		// Determines whether this instance contains a specific key.
		bool IDictionary.Contains(object key)
		{
			return IndexOfKey((BaseObject) key) >= 0;
		}

		// Determines whether this sorted list contains a specific key.
		public bool ContainsKey(BaseObject key)
		{
			return IndexOfKey(key) >= 0;
		}

		// Determines whether this sorted list contains a specific value.
		public bool ContainsValue(V2D.V2DObjectList value)
		{
			return IndexOfValue(value) >= 0;
		}

		// Copies the key-and-value pairs of this sorted list to an array, starting
		// at the specified index of the array.
		public void CopyTo(BaseObjectV2DObjectListPair[] array, int arrayIndex)
		{
			((ICollection) this).CopyTo(array, arrayIndex);
		}

		// Copies the key-and-value pairs of this sorted list to a compatible one-dimensional
		// array, starting at the specified index of the target array.
		//
		// Throws if array is null or multidimensional, if arrayIndex is less than 0, or if
		// array is too small to hold the items starting from arrayIndex.
		void ICollection.CopyTo(Array array, int arrayIndex)
		{
			// All argument checks happen before the first write, so a rejected array is left
			// untouched.
			_data.CheckTargetArray(array, arrayIndex);

			var n = _data.Count;
			var keys = _data.Keys;
			var values = _data.Values;
			for (var i = 0; i < n; i++)
			{
				// Each element is a new pair. SetValue throws if the array's element type cannot
				// hold a BaseObjectV2DObjectListPair.
				array.SetValue(
					new BaseObjectV2DObjectListPair(keys[i], values[i]),
					arrayIndex + i);
			}
		}

		// Gets the value at the specified index.
		//
		// Throws if index is less than 0 or equal or greater than Count.
		public V2D.V2DObjectList GetByIndex(int index)
		{
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
			}
			if (index >= _data.Count)
			{
				throw new ArgumentOutOfRangeException("index", index, "Argument must be less than Count.");
			}

			return _data.Values[index];
		}

		// Returns an enumerator for this sorted list.
		public IBaseObjectV2DObjectListEnumerator GetEnumerator()
		{
			return new PairEnumerator(_data);
		}

		// Returns an enumerator for this sorted list.
		IDictionaryEnumerator IDictionary.GetEnumerator()
		{
			// PairEnumerator implements IDictionaryEnumerator, so this cast always succeeds.
			return (IDictionaryEnumerator) GetEnumerator();
		}

		// Returns an enumerator for this sorted list.
		IEnumerator IEnumerable.GetEnumerator()
		{
			return (IEnumerator) GetEnumerator();
		}

		// Gets the key at the specified index.
		//
		// Throws if index is less than 0 or equal or greater than Count.
		public BaseObject GetKey(int index)
		{
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
			}
			if (index >= _data.Count)
			{
				throw new ArgumentOutOfRangeException("index", index, "Argument must be less than Count.");
			}

			return _data.Keys[index];
		}

		// Retrieves a read-only list of the keys in this BaseObjectV2DObjectListDictionary.
		public IBaseObjectCollList GetKeyList()
		{
			// The view is created once and cached in the shared Data, so the original and its
			// read-only wrapper hand out the same instance.
			if (_data.KeyList == null)
			{
				_data.KeyList = new KeyCollection(_data);
			}
			return _data.KeyList;
		}

		// Retrieves a read-only list of the values in this BaseObjectV2DObjectListDictionary.
		public IV2DObjectListList GetValueList()
		{
			if (_data.ValueList == null)
			{
				_data.ValueList = new ValueCollection(_data);
			}
			return _data.ValueList;
		}

		// Returns the index of the specified key in this instance.
		// The index of the specified key, if it is found; otherwise, -1.
		public int IndexOfKey(BaseObject key)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			var i = _data.BinarySearch(key);
			// Any negative search result is collapsed to -1, so the insertion point is not exposed
			// here.
			if (i < 0)
			{
				return -1;
			}
			return i;
		}

		// Returns the index of the first occurrence of a value in this sorted list.
		//
		// The list is searched forwards from the beginning. The value can be null.
		// Returns -1 if the value is not found.
		public int IndexOfValue(V2D.V2DObjectList value)
		{
			// This is a linear scan in index order, unlike the key lookups.
			return _data.IndexOfValue(value);
		}

		// Inserts an element into this sorted list with a specified key and value at a given
		// index.
		//
		// Throws if index is less than 0 or greater than Count, or if key already exists in
		// this sorted list. The value can be null.
		public virtual void Insert(int index, BaseObject key, V2D.V2DObjectList value)
		{
			var n = _data.Count;
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
			}
			if (index > n)
			{
				throw new ArgumentOutOfRangeException("index", index, "Argument cannot exceed Count.");
			}
			// Don't validate value argument, since null is allowed via this method.
			var j = _data.BinarySearch(key);
			if (j >= 0)
			{
				throw new ArgumentException("Argument already exists in collection.", "key");
			}

			// Data.Insert also grows the arrays when they are full.
			if (n == _data.Keys.Length)
			{
				_data.EnsureCapacity(n + 1);
			}

			// The caller chooses the index, and it is not checked against the sort order. It must
			// equal the insertion point for key, or later binary searches over Keys can miss
			// elements.
			_data.Insert(index, key, value);
		}

		// Returns a read-only wrapper for the sorted list, which shares the data of the
		// specified sorted list.
		public static BaseObjectV2DObjectListDictionary ReadOnly(BaseObjectV2DObjectListDictionary dictionary)
		{
			if (dictionary == null)
			{
				throw new ArgumentNullException("dictionary");
			}

			// The wrapper reuses the same Data, so it shares contents, cached views and SyncRoot
			// with the original.
			return new ReadOnlyWrapper(dictionary._data);
		}

		// Removes the element with the specified key from the BaseObjectV2DObjectListDictionary.
		public void Remove(BaseObject key)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			var i = _data.BinarySearch(key);
			if (i >= 0)
			{
				// In the read-only wrapper RemoveAt throws, so Remove fails there only when the
				// key is present. A missing key returns silently.
				RemoveAt(i);
			}
		}

		// Removes the element with the specified key from the BaseObjectV2DObjectListDictionary.
		void IDictionary.Remove(object key)
		{
			Remove((BaseObject) key);
		}

		// Removes the element at the specified index.
		//
		// Throws if index is less than 0 or equal or greater than Count.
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

			// Count is decremented first, so n is the new count and also the index of the last
			// slot that is now stale.
			var n = --_data.Count;
			var keys = _data.Keys;
			var values = _data.Values;
			if (index < n)
			{
				// Shifts the tail left over the removed slot. Example: Count 5, index 1 → n=4;
				// elements 2..4 move to 1..3 (n - index = 3 elements).
				Array.Copy(keys, index + 1, keys, index, n - index);
				Array.Copy(values, index + 1, values, index, n - index);
			}
			// Clears the vacated last slot so the array no longer holds references to the removed
			// key and value.
			keys[n] = null;
			values[n] = null;
		}

		// Replaces the value at a specific index. The value can be null.
		//
		// Throws if index is less than 0 or equal or greater than Count.
		public virtual void SetByIndex(int index, V2D.V2DObjectList value)
		{
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
			}
			if (index >= _data.Count)
			{
				throw new ArgumentOutOfRangeException("index", index, "Argument must be less than Count.");
			}

			// Don't validate value argument, since null is allowed via this method.

			_data.Values[index] = value;
		}

		// Sets the capacity of this sorted list to the actual number of elements.
		// This method can be used to minimize a sorted list's memory overhead once it is
		// known that no new elements will be added to the sorted list.
		public virtual void TrimToSize()
		{
			// Trimming uses the current Count, and zero is handled as described in SetCapacity.
			_data.SetCapacity(_data.Count);
		}

		#endregion

		#region Interns classes

		#region Private Types

		// Internal representation of this class.
		[Serializable]
		[NotObfuscate]
		private sealed class Data
		{
			[NotObfuscate]
			public const int DefaultCapacity = 16;

			// Private member-variables

			// The current number of elements in this sorted list.
			[NotObfuscate]
			public int Count; // (initial value: 0)

			// The keys of this sorted list.
			[NotObfuscate]
			public BaseObject[] Keys; // (initial value: null)

			/// <summary>
			/// Not serialized; after deserialization the field is null and GetKeyList recreates the
			/// view on demand.
			/// </summary>
			[NonSerialized]
			public KeyCollection KeyList; // (initial value: null)

			// The values of this sorted list.
			// Allocated in parallel with the keys array.
			[NotObfuscate]
			public V2D.V2DObjectList[] Values; // (initial value: null)

			/// <summary>
			/// Not serialized; GetValueList recreates the view on demand after deserialization.
			/// </summary>
			[NonSerialized]
			public ValueCollection ValueList; // (initial value: null)

			/// <summary>
			/// Never null once a public constructor has run.
			/// </summary>
			[NotObfuscate]
			public IComparer Comparer; // (initial value: null)

			// Internal methods

			// Uses a binary search algorithm to search for a given key in this sorted list.
			public int BinarySearch(BaseObject key)
			{
				if (Count == 0)
				{
					// ~0 is -1, which means "not found, insert at index 0".
					return ~0; // Exact match is not found.
				}

				int l, u;
				// The fast path is taken only when the comparer is the very Comparer.Default
				// instance, tested by reference. It calls BaseObject.CompareTo directly, so the
				// key must not be null. Callers that take a key check for null first.
				if (Comparer == System.Collections.Comparer.Default)
				{
					l = 0;
					u = Count - 1;

					do
					{
						// Both bounds stay within 0..Count-1, so the midpoint stays in range.
						// Example: Count 5 gives l=0, u=4 and a first probe at m=2.
						var m = (l + u) / 2;

						var match = key.CompareTo(Keys[m]);
						if (match == 0)
						{
							return m; // Exact match.
						}
						if (match < 0)
						{
							u = m - 1;
						}
						else
						{
							l = m + 1;
						}
					} while (l <= u);
				}
				else
				{
					l = 0;
					u = Count - 1;

					do
					{
						var m = (l + u) / 2;

						var match = Comparer.Compare(key, Keys[m]);
						if (match == 0)
						{
							return m; // Exact match.
						}
						if (match < 0)
						{
							u = m - 1;
						}
						else
						{
							l = m + 1;
						}
					} while (l <= u);
				}

				// l ends at the first position whose key is greater than the search key, and its
				// complement is always negative. Example: keys [10, 20, 30], search 25: l=0,u=2 →
				// m=1 (20<25) → l=2; m=2 (30>25) → u=1; the loop ends with l=2 and returns ~2 =
				// -3. Callers recover the insertion index with ~(-3) = 2.
				return ~l; // Not found.
			} // public int BinarySearch()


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

				// An empty collection may be copied to index 0 of any array, including a
				// zero-length one, which the checks below would reject.
				if ((arrayIndex == 0) && (Count == 0))
				{
					return;
				}

				if (arrayIndex < 0)
				{
					throw new ArgumentOutOfRangeException("arrayIndex", arrayIndex, "Argument cannot be negative.");
				}
				// Together with the next test this requires arrayIndex + Count <= Length. Example:
				// Length 10, arrayIndex 7 allows at most 3 elements.
				if (arrayIndex >= array.Length)
				{
					throw new ArgumentException("Argument must be less than array length.", "arrayIndex");
				}
				if (Count > (array.Length - arrayIndex))
				{
					throw new ArgumentException("Argument section must be large enough for collection.", "array");
				}
			}


			// Ensures that the capacity of this sorted list is at least the given minimum
			// value. The capacity is doubled, or set to DefaultCapacity if it is zero.
			public void EnsureCapacity(int minimum)
			{
				// Growth doubles the capacity, or starts at DefaultCapacity from zero. Example: 16
				// → 32 and 0 → 16. The minimum wins when it is larger.
				var newCapacity = Keys.Length == 0 ? DefaultCapacity : Keys.Length * 2;
				if (newCapacity < minimum)
				{
					newCapacity = minimum;
				}

				SetCapacity(newCapacity);
			}

			// Returns the index of the first occurrence in this sorted list of the specified
			// value.
			//
			// Values are compared using System.Object.Equals(System.Object).
			//
			// The list is searched forwards, starting at the beginning.
			public int IndexOfValue(V2D.V2DObjectList value)
			{
				// Nulls are matched by reference, because Equals cannot be called on a null value.
				if (value == null)
				{
					for (var i = 0; i < Count; i++)
					{
						if (Values[i] == null)
						{
							return i;
						}
					}

					return -1;
				}
				else
				{
					for (var i = 0; i < Count; i++)
					{
						// The argument's Equals is used, so a value type's overridden equality
						// decides a match.
						if (value.Equals(Values[i]))
						{
							return i;
						}
					}

					return -1;
				}
			}

			// Inserts the specified key and value into this sorted list at the specified index.
			public void Insert(int index, BaseObject key, V2D.V2DObjectList value)
			{
				// Grows only when full, so after this Keys.Length > Count and index Count is
				// writable.
				if (Count == Keys.Length)
				{
					EnsureCapacity(Count + 1);
				}
				if (index < Count)
				{
					var n = Count - index;
					// Shifts the tail right by one to open the slot. Example: Count 4, index 1 → 3
					// elements move from 1..3 to 2..4. There must be room at Count, which the
					// capacity check above ensures.
					Array.Copy(Keys, index, Keys, index + 1, n);
					Array.Copy(Values, index, Values, index + 1, n);
				}

				Keys[index] = key;
				Values[index] = value;
				Count++;
			}

			// Sets the capacity of this sorted list to the specified value.
			// A capacity of zero allocates DefaultCapacity elements.
			public void SetCapacity(int capacity)
			{
				// Don't replace this by Capacity property.
				// Capacity property internally uses this method.
				if (capacity == Keys.Length)
				{
					// Returning early avoids reallocating when the size is unchanged.
					return; // Nothing to do.
				}

				// A requested capacity of zero still allocates DefaultCapacity slots. TrimToSize
				// on an empty list therefore leaves Capacity at 16, not 0.
				if (capacity == 0)
				{
					Keys = new BaseObject[DefaultCapacity];
					Values = new V2D.V2DObjectList[DefaultCapacity];
					return;
				}

				var newKeys = new BaseObject[capacity];
				var newValues = new V2D.V2DObjectList[capacity];
				// Only the first Count elements are copied. Slots past Count are always null and
				// need no copying.
				Array.Copy(Keys, newKeys, Count);
				Keys = newKeys;
				Array.Copy(Values, newValues, Count);
				Values = newValues;
			}
		}

		// An enumerator for the key-and-value pairs of this sorted list.
		[Serializable]
		private sealed class PairEnumerator : IBaseObjectV2DObjectListEnumerator, IDictionaryEnumerator
		{
			// Private member-variables

			private readonly Data data;

			private int dictionaryVersion;

			private int index;


			// Internal methods

			internal PairEnumerator(Data d)
			{
				data = d;
				// The count serves as the version, so only a change in Count invalidates the
				// enumerator. Replacing a value, or a remove followed by an add, goes undetected.
				dictionaryVersion = d.Count; // A change in count invalidates this enumerator.
				index = -1; // Positioned before the first element.
			}

			// Property implementations

			// Interface methods

			#region IBaseObjectV2DObjectListEnumerator Members

			// Retrieves the current key-and-value pair.
			public BaseObjectV2DObjectListPair Current => Entry;


			#endregion

			#region IEnumerator Members

			// Current
			object IEnumerator.Current => (DictionaryEntry) Entry;


			#endregion

			#region IBaseObjectV2DObjectListEnumerator Members

			// Retrieves the key-and-value pair at the current position.
			// Throws if the enumerator is not on a valid element.
			public BaseObjectV2DObjectListPair Entry
			{
				get
				{
					// The test is against the live Count, so reading after a removal shrinks the
					// list throws instead of returning a stale slot.
					if ((index < 0) || (index >= data.Count))
					{
						throw new InvalidOperationException("Enumerator is not on a collection element.");
					}

					return new BaseObjectV2DObjectListPair(data.Keys[index], data.Values[index]);
				}
			}

			#endregion

			#region IDictionaryEnumerator Members

			// Returns the current pair as a DictionaryEntry.
			DictionaryEntry IDictionaryEnumerator.Entry => (DictionaryEntry) Entry;

			#endregion

			#region IBaseObjectV2DObjectListEnumerator Members

			// Retrieves the key at the current position.
			// Throws if the enumerator is not on a valid element.
			public BaseObject Key
			{
				get
				{
					if ((index < 0) || (index >= data.Count))
					{
						throw new InvalidOperationException("Enumerator is not on a collection element.");
					}

					return data.Keys[index];
				}
			}


			#endregion

			#region IDictionaryEnumerator Members

			// Returns the key at the current position.
			object IDictionaryEnumerator.Key => Key;


			#endregion

			#region IBaseObjectV2DObjectListEnumerator Members

			// Retrieves the value at the current position.
			// Throws if the enumerator is not on a valid element.
			public V2D.V2DObjectList Value
			{
				get
				{
					if ((index < 0) || (index >= data.Count))
					{
						throw new InvalidOperationException("Enumerator is not on a collection element.");
					}

					return data.Values[index];
				}
			}

			#endregion

			#region IDictionaryEnumerator Members

			// Returns the value at the current position.
			object IDictionaryEnumerator.Value => Value;


			#endregion

			#region IBaseObjectV2DObjectListEnumerator Members

			// Advances the enumerator to the next element of the collection.
			// Throws if the collection was modified.
			// true if the enumerator was successfully advanced to the next element;
			// false if the enumerator has passed the end of the collection.
			public bool MoveNext()
			{
				if (dictionaryVersion != data.Count)
				{
					throw new InvalidOperationException("Enumerator invalidated by modification to collection.");
				}

				// index keeps growing past the end, so later calls keep returning false until
				// Reset.
				return ++index < dictionaryVersion;
			}

			// Resets the enumerator to the beginning of the collection.
			public void Reset()
			{
				// Reset re-reads Count, so an enumerator invalidated by a change becomes usable
				// again.
				dictionaryVersion = data.Count;
				index = -1;
			}

			#endregion
		}

		// A read-only wrapper for the sorted list.
		[Serializable]
		private sealed class ReadOnlyWrapper : BaseObjectV2DObjectListDictionary
		{
			// Constructor.
			internal ReadOnlyWrapper(Data d)
				: base(d)
			{
			}

			// Property implementations

			// Capacity
			public override int Capacity
			{
				get => base.Capacity;

				// The read-only wrapper rejects all writes through overrides like this one. The
				// shared data can still change through the original instance.
				set => throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// IsFixedSize
			public override bool IsFixedSize => true;

			// IsReadOnly
			public override bool IsReadOnly => true;

			// BaseObjectV2DObjectListDictionary.this()
			public override V2D.V2DObjectList this[BaseObject key]
			{
				get => base[key];

				set => throw new NotSupportedException("Read-only collections cannot be modified.");
			}


			// Interface methods

			#region IDictionary Members

			// Adding is not supported; the object is read-only.
			public override void Add(BaseObject key, V2D.V2DObjectList value)
			{
				throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// Clearing is not supported; the object is read-only.
			public override void Clear()
			{
				throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			#endregion

			#region ICloneable Members

			// Creates a shallow, read-only copy of this
			// BaseObjectV2DObjectListDictionary.
			public override object Clone()
			{
				// Wraps a fresh copy of the data, so the clone does not share contents with this
				// wrapper or its source.
				return new ReadOnlyWrapper(((BaseObjectV2DObjectListDictionary) base.Clone())._data);
			}

			#endregion

			// Public methods

			// Inserting is not supported; the object is read-only.
			public override void Insert(int index, BaseObject key, V2D.V2DObjectList value)
			{
				throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// Removing is not supported; the object is read-only.
			public override void RemoveAt(int index)
			{
				throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// Replacing a value is not supported; the object is read-only.
			public override void SetByIndex(int index, V2D.V2DObjectList value)
			{
				throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// Trimming is not supported; the object is read-only.
			public override void TrimToSize()
			{
				throw new NotSupportedException("Read-only collections cannot be modified.");
			}
		}

		// A read-only IBaseObjectCollList for the keys of the collection.
		[Serializable]
		private sealed class KeyCollection : IBaseObjectCollList, IBaseObjectCollection, IList, ICollection, IEnumerable
		{
			// Private member-variables

			private readonly Data data;

			internal KeyCollection(Data d)
			{
				data = d;
			}

			// Property implementations

			// Interface methods

			#region IBaseObjectCollection Members

			#region IBaseObjectCollList Members

			// Retrieves the number of elements contained in this instance.
			public int Count => data.Count;

			// Retrieves a value indicating whether this instance is read-only.
			// Always true. This instance is a read-only wrapper.
			public bool IsReadOnly => true;

			// Retrieves a value indicating whether this instance has a fixed size.
			// Always true.
			public bool IsFixedSize => true;

			// Retrieves a value indicating whether this instance is synchronized.
			// Always false. This instance is not synchronized.
			public bool IsSynchronized => false;

			// Gets the element at the specified index.
			// Setting is not supported.
			public BaseObject this[int index]
			{
				get
				{
					if (index < 0)
					{
						throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
					}
					if (index >= data.Count)
					{
						throw new ArgumentOutOfRangeException("index", index, "Argument must be less than Count.");
					}

					return data.Keys[index];
				}

				set => throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// Gets the element at the specified index.
			// Setting is not supported.
			object IList.this[int index]
			{
				get => this[index];

				set => throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// Retrieves an object which is suitable for locking and synchronizing
			// access to this object.
			public object SyncRoot => data;


			#endregion

			#region IList Members

			// Adding is not supported by this instance.
			public int Add(BaseObject key)
			{
				throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// Adding is not supported by this instance.
			int IList.Add(object key)
			{
				throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// Clear is not supported by this instance.
			public void Clear()
			{
				throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// Determines whether the specified key belongs to this collection.
			public bool Contains(BaseObject key)
			{
				return IndexOf(key) >= 0;
			}

			// Determines whether the specified key belongs to this collection.
			bool IList.Contains(object key)
			{
				return Contains((BaseObject) key);
			}

			// Copies the elements of this instance to a compatible one-dimensional array,
			// starting at the specified index of the target array.
			public void CopyTo(BaseObject[] array, int arrayIndex)
			{
				((ICollection) this).CopyTo(array, arrayIndex);
			}

			// Copies the elements of this instance to a compatible one-dimensional array,
			// starting at the specified index of the target array.
			//
			// Throws if array is null or multidimensional, if arrayIndex is less than 0, or if
			// array is too small to hold the items starting from arrayIndex.
			void ICollection.CopyTo(Array array, int arrayIndex)
			{
				data.CheckTargetArray(array, arrayIndex);

				// Keys are copied in sorted order. Array.Copy throws if the target element type is
				// incompatible.
				Array.Copy(data.Keys, 0, array, arrayIndex, data.Count);
			}


			#endregion

			#region IBaseObjectCollection Members

			// Returns an enumerator for the keys.
			public IBaseObjectEnumerator GetEnumerator()
			{
				return new KeyEnumerator(data);
			}

			// Returns an enumerator for the keys.
			IEnumerator IEnumerable.GetEnumerator()
			{
				return (IEnumerator) GetEnumerator();
			}


			#endregion

			#region IList Members

			// Searches for the specified key.
			// The zero-based index of key in this
			// collection, if found; otherwise, -1.
			public int IndexOf(BaseObject key)
			{
				// Uses the same comparer as the dictionary, so the key view's search order matches
				// the dictionary's own lookups.
				var i = data.BinarySearch(key);
				if (i < 0)
				{
					return -1;
				}

				return i;
			}

			// Searches for the specified key.
			// The zero-based index of key in this
			// collection, if found; otherwise, -1.
			int IList.IndexOf(object key)
			{
				return IndexOf((BaseObject) key);
			}

			// Insert is not supported by this instance.
			public void Insert(int index, BaseObject key)
			{
				throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// Insert is not supported by this instance.
			void IList.Insert(int index, object key)
			{
				throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// Remove is not supported by this instance.
			public void Remove(BaseObject key)
			{
				throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// Remove is not supported by this instance.
			void IList.Remove(object key)
			{
				throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// RemoveAt is not supported by this instance.
			public void RemoveAt(int index)
			{
				throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			#endregion

			#endregion
		}

		// An enumerator for the key collection.
		[Serializable]
		private sealed class KeyEnumerator : IBaseObjectEnumerator, IEnumerator
		{
			// Private member-variables

			private readonly Data data;

			private int index;

			private int version;

			// Internal methods

			internal KeyEnumerator(Data d)
			{
				data = d;
				// Like the pair enumerator, only a change in Count invalidates this one.
				version = d.Count;
				index = -1;
			}

			// Property implementations

			// Interface methods

			#region IBaseObjectEnumerator Members

			// Retrieves the current key.
			// Throws if the enumerator is not on a valid element.
			public BaseObject Current
			{
				get
				{
					if ((index < 0) || (index >= data.Count))
					{
						throw new InvalidOperationException("Enumerator is not on a collection element.");
					}

					return data.Keys[index];
				}
			}


			#endregion

			#region IEnumerator Members

			// Current
			object IEnumerator.Current => Current;


			#endregion

			#region IBaseObjectEnumerator Members

			// Advances the enumerator to the next element of the collection.
			// Throws if the collection was modified.
			// true if the enumerator was successfully advanced to the next element;
			// false if the enumerator has passed the end of the collection.
			public bool MoveNext()
			{
				if (version != data.Count)
				{
					throw new InvalidOperationException("Enumerator invalidated by modification to collection.");
				}

				return ++index < version;
			}

			// Resets the enumerator to the beginning of the collection.
			public void Reset()
			{
				version = data.Count;
				index = -1;
			}


			#endregion
		}

		// A read-only IV2DObjectListList collection containing the values stored in this
		// BaseObjectV2DObjectListDictionary.
		[Serializable]
		private sealed class ValueCollection : IV2DObjectListList, IV2DObjectListCollection, IList, ICollection, IEnumerable
		{
			// Private member-variables

			private readonly Data data;


			// Internal constructor

			internal ValueCollection(Data d)
			{
				data = d;
			}

			// Property implementations
			
			// Interface methods

			#region IV2DObjectListCollection Members

			#region IV2DObjectListList Members

			// Retrieves the number of elements contained in this instance.
			public int Count => data.Count;

			// Retrieves a value indicating whether this instance is read-only.
			// Always true. This instance is a read-only wrapper.
			public bool IsReadOnly => true;

			// Retrieves a value indicating whether this instance has a fixed size.
			// Always true.
			public bool IsFixedSize => true;

			// Retrieves a value indicating whether this instance is synchronized.
			// Always false. This instance is not synchronized.
			public bool IsSynchronized => false;

			// Gets the element at the specified index.
			// Setting is not supported.
			public V2D.V2DObjectList this[int index]
			{
				get
				{
					if (index < 0)
					{
						throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
					}
					if (index >= data.Count)
					{
						throw new ArgumentOutOfRangeException("index", index, "Argument must be less than Count.");
					}

					return data.Values[index];
				}

				set => throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// Gets the element at the specified index.
			// Setting is not supported.
			object IList.this[int index]
			{
				get => this[index];

				set => throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// Retrieves an object which is suitable for locking and synchronizing
			// access to this object.
			public object SyncRoot => data;


			#endregion

			#region IList Members

			// Adding is not supported by this instance.
			public int Add(V2D.V2DObjectList value)
			{
				throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// Adding is not supported by this instance.
			int IList.Add(object value)
			{
				throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// Clear is not supported by this instance.
			public void Clear()
			{
				throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// Determines whether the specified element belongs to
			// this collection. The value can be null.
			public bool Contains(V2D.V2DObjectList value)
			{
				return IndexOf(value) >= 0;
			}

			// Determines whether the specified element belongs to
			// this collection.
			bool IList.Contains(object value)
			{
				return Contains((V2D.V2DObjectList) value);
			}

			// Copies the elements of this instance to a compatible one-dimensional
			// array, starting at the specified index of the target array.
			public void CopyTo(V2D.V2DObjectList[] array, int arrayIndex)
			{
				((ICollection) this).CopyTo(array, arrayIndex);
			}

			// Copies the elements of this instance to a compatible one-dimensional
			// array, starting at the specified index of the target array.
			//
			// Throws if array is null or multidimensional, if arrayIndex is less than 0, or if
			// array is too small to hold the items starting from arrayIndex.
			void ICollection.CopyTo(Array array, int arrayIndex)
			{
				data.CheckTargetArray(array, arrayIndex);

				// Values are copied in key order, not in insertion order.
				Array.Copy(data.Values, 0, array, arrayIndex, data.Count);
			}


			#endregion

			#region IV2DObjectListCollection Members

			// Returns an enumerator for the values.
			public IV2DObjectListEnumerator GetEnumerator()
			{
				return new ValueEnumerator(data);
			}

			// Returns an enumerator for the values.
			IEnumerator IEnumerable.GetEnumerator()
			{
				return (IEnumerator) GetEnumerator();
			}


			#endregion

			#region IList Members

			// Searches for the specified object and returns the index of the first occurrence
			// within this collection, if found; otherwise, -1.
			public int IndexOf(V2D.V2DObjectList value)
			{
				return data.IndexOfValue(value);
			}

			// Searches for the specified object and returns the index of the first occurrence
			// within this collection, if found; otherwise, -1.
			int IList.IndexOf(object value)
			{
				return IndexOf((V2D.V2DObjectList) value);
			}

			// Insert is not supported by this instance.
			public void Insert(int index, V2D.V2DObjectList value)
			{
				throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// Insert is not supported by this instance.
			void IList.Insert(int index, object value)
			{
				throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// Remove is not supported by this instance.
			public void Remove(V2D.V2DObjectList value)
			{
				throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// Remove is not supported by this instance.
			void IList.Remove(object value)
			{
				throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			// RemoveAt is not supported by this instance.
			public void RemoveAt(int index)
			{
				throw new NotSupportedException("Read-only collections cannot be modified.");
			}

			#endregion

			#endregion
		}

		// An enumerator for the value collection.
		[Serializable]
		private sealed class ValueEnumerator : IV2DObjectListEnumerator, IEnumerator
		{
			// Private member-variables

			private readonly Data data;

			private int index;

			private int version;

			// Internal methods

			internal ValueEnumerator(Data d)
			{
				data = d;
				// Like the pair enumerator, only a change in Count invalidates this one.
				version = d.Count;
				index = -1;
			}

			// Property implementations

			// Interface methods

			#region IV2DObjectListEnumerator Members

			// Retrieves the current value.
			// Throws if the enumerator is not on a valid element.
			public V2D.V2DObjectList Current
			{
				get
				{
					if ((index < 0) || (index >= data.Count))
					{
						throw new InvalidOperationException("Enumerator is not on a collection element.");
					}

					return data.Values[index];
				}
			}


			#endregion

			#region IEnumerator Members

			// Current
			object IEnumerator.Current => Current;


			#endregion

			#region IV2DObjectListEnumerator Members

			// Advances the enumerator to the next element of the collection.
			// Throws if the collection was modified.
			// true if the enumerator was successfully advanced to the next element;
			// false if the enumerator has passed the end of the collection.
			public bool MoveNext()
			{
				if (version != data.Count)
				{
					throw new InvalidOperationException("Enumerator invalidated by modification to collection.");
				}

				return ++index < version;
			}

			// Resets the enumerator to the beginning of the collection.
			public void Reset()
			{
				version = data.Count;
				index = -1;
			}


			#endregion
		}

		#endregion

		#endregion
	}
}
