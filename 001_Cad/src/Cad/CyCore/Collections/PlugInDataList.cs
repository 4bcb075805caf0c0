/*
 * A growable list of PlugInData held in a nested Data object, which keeps the backing array, the
 * used count and a uniqueness flag. Every list operation reads and writes that one holder.
 * ReadOnly wraps the same holder in a subclass whose mutating overrides throw, so the read-only
 * view still shows later changes made through the original list. When IsUnique is set, each insert
 * or replacement first runs an Equals-based IndexOf scan. The nested enumerator remembers Count at
 * creation and fails on MoveNext once Count has changed.
 */
namespace Cad.CyCore.Collections;

using System;
using System.Collections;
using Cad.CyCore.PlugIn;
using JetBrains.Annotations;
using Cad.DalraVel;

[Serializable]
public class PlugInDataList : IPlugInDataList, IList
{
	/// <summary>
	/// The holder may be shared with read-only views created by ReadOnly, so anything stored here
	/// is visible through all of them.
	/// </summary>
	private readonly Data _data;

	/// <summary>
	/// 	Use ReadOnly() to return a wrapped version of this class that prevents modification of the list.
	/// </summary>
	private PlugInDataList(Data a)
	{
		// The given holder is kept as is, not copied, which is how the read-only view stays in
		// step with its source list.
		_data = a;
	}

	public PlugInDataList()
	{
		_data = new Data();
		// Starts with room for 16 items, so the first 16 adds do not reallocate.
		_data.Items = new PlugInData[Data.DefaultCapacity];
	}

	public PlugInDataList(int capacity)
	{
		if (capacity < 0)
		{
			throw new ArgumentOutOfRangeException("capacity", capacity, "Argument cannot be negative.");
		}
		_data = new Data();
		// A capacity of 0 gives an empty array; the first Add then grows it to DefaultCapacity
		// through EnsureCapacity.
		_data.Items = new PlugInData[capacity];
	}

	public PlugInDataList(PlugInDataList collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException("collection");
		}
		_data = new Data();
		// The new array exactly fits the source items, so AddRange copies without growing.
		// IsUnique is not carried over and stays false in the new list.
		_data.Items = new PlugInData[collection.Count];
		AddRange(collection._data.Items, collection.Count);
	}

	public PlugInDataList(PlugInData[] array)
	{
		if (array == null)
		{
			throw new ArgumentNullException("array");
		}
		_data = new Data();
		_data.Items = new PlugInData[array.Length];
		AddRange(array, array.Length);
	}

	public virtual int Capacity
	{
		get => _data.Items.Length;
		set
		{
			if (value < _data.Count)
			{
				throw new ArgumentOutOfRangeException("Capacity", value, "Value cannot be less than Count.");
			}
			// SetCapacity treats 0 as a request for DefaultCapacity, so setting 0 on an empty list
			// leaves room for 16, not 0.
			_data.SetCapacity(value);
		}
	}

	public int Count => _data.Count;

	public virtual bool IsFixedSize => false;

	public virtual bool IsReadOnly => false;

	public bool IsSynchronized => false;

	public virtual bool IsUnique
	{
		get => _data.IsUnique;
		set
		{
			if (value == _data.IsUnique)
			{
				return;
			}
			if (value)
			{
				// Turning uniqueness on scans the existing items first. If it finds a duplicate it
				// throws and the flag stays false.
				VerifyUnique();
			}
			_data.IsUnique = value;
		}
	}

	public virtual PlugInData? this[int index]
	{
		get
		{
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
			}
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
			if (_data.IsUnique)
			{
				// Passing the index lets a value equal to the one already in that slot be stored
				// again without counting as a duplicate.
				VerifyUnique(value, index);
			}
			_data.Items[index] = value;
		}
	}

	object IList.this[int index]
	{
		get => this[index];
		// The cast throws InvalidCastException for objects that are not PlugInData.
		set => this[index] = (PlugInData)value;
	}

	/// <summary>
	/// The holder is also the lock object, so a list and its read-only views share one SyncRoot.
	/// </summary>
	public object SyncRoot => _data;

	public virtual int Add(PlugInData value)
	{
		if (_data.IsUnique)
		{
			VerifyUnique(value);
		}
		var count = _data.Count;
		if (count == _data.Items.Length)
		{
			_data.EnsureCapacity(count + 1);
		}
		_data.Items[count] = value;
		// The post-increment returns the old count, which is the index where the value was stored.
		return _data.Count++;
	}

	int IList.Add(object value) => Add((PlugInData)value);

	public virtual void AddRange(PlugInDataList collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException("collection");
		}
		AddRange(collection._data.Items, collection.Count);
	}

	public virtual void AddRange(PlugInData[] array)
	{
		if (array == null)
		{
			throw new ArgumentNullException("array");
		}
		AddRange(array, array.Length);
	}

	/// <summary>
	/// The range must already be sorted by the same comparer; a null comparer uses the elements'
	/// IComparable. A negative result is the bitwise complement of the insertion point.
	/// </summary>
	public int BinarySearch(PlugInData value, IComparer? comparer) => Array.BinarySearch(_data.Items, 0, _data.Count, value, comparer);

	public int BinarySearch(int index, int count, PlugInData value, IComparer? comparer)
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
		return Array.BinarySearch(_data.Items, index, count, value, comparer);
	}

	public virtual void Clear()
	{
		if (_data.Count == 0)
		{
			return;
		}
		// Clears only the used slots so stale references are released; the array keeps its
		// capacity.
		Array.Clear(_data.Items, 0, _data.Count);
		_data.Count = 0;
	}

	public virtual object Clone()
	{
		// The clone's capacity is the current Count, and IsUnique is copied. The clone gets its
		// own holder, so later changes to either list do not affect the other.
		var c = new PlugInDataList(_data.Count);
		Array.Copy(_data.Items, 0, c._data.Items, 0, _data.Count);
		c._data.Count = _data.Count;
		c._data.IsUnique = _data.IsUnique;
		return c;
	}

	public bool Contains(PlugInData value) => IndexOf(value) >= 0;

	bool IList.Contains(object value) => Contains((PlugInData)value);

	public void CopyTo(PlugInData[] array) => ((ICollection)this).CopyTo(array, 0);

	public void CopyTo(PlugInData[] array, int arrayIndex) => ((ICollection)this).CopyTo(array, arrayIndex);

	void ICollection.CopyTo(Array? array, int arrayIndex)
	{
		_data.CheckTargetArray(array, arrayIndex);
		Array.Copy(_data.Items, 0, array, arrayIndex, _data.Count);
	}

	public IPlugInDataEnumerator GetEnumerator() => new ListPlugInDataEnumerator(_data);

	/// <summary>
	/// The cast works because the enumerator class also implements IEnumerator.
	/// </summary>
	IEnumerator IEnumerable.GetEnumerator() => (IEnumerator)GetEnumerator();

	public int IndexOf(PlugInData? value)
	{
		var count = _data.Count;
		var items = _data.Items;
		if (value == null)
		{
			// A null search value matches the first null slot by reference test, because calling
			// Equals on null is not possible.
			for (var i = 0; i < count; i++)
			{
				if (items[i] == null)
				{
					return i;
				}
			}
			return -1;
		}
		for (var j = 0; j < count; j++)
		{
			// Equality uses the search value's Equals. Uniqueness checks and Remove rely on this
			// same test.
			if (value.Equals(items[j]))
			{
				return j;
			}
		}
		return -1;
	}

	int IList.IndexOf(object value) => IndexOf((PlugInData)value);

	public virtual void Insert(int index, PlugInData value)
	{
		var count = _data.Count;
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
		}
		if (index > count)
		{
			throw new ArgumentOutOfRangeException("index", index, "Argument cannot exceed Count.");
		}
		if (_data.IsUnique)
		{
			VerifyUnique(value);
		}
		if (count == _data.Items.Length)
		{
			// The array is grown before the shift so there is room for the item moved past the old
			// end.
			_data.EnsureCapacity(count + 1);
		}
		if (index < count)
		{
			// Moves the count - index items from index onward one slot right. For example, with
			// Count 4 and index 1, items 1..3 move to 2..4.
			Array.Copy(_data.Items, index, _data.Items, index + 1, count - index);
		}
		_data.Items[index] = value;
		_data.Count++;
	}

	void IList.Insert(int index, object value) => Insert(index, (PlugInData)value);

	public static PlugInDataList ReadOnly(PlugInDataList collection)
	{
		if (collection == null)
		{
			throw new ArgumentNullException("collection");
		}
		// The wrapper gets the source's holder, not a copy.
		return new ReadOnlyPlugInDataList(collection._data);
	}

	public void Remove(PlugInData value)
	{
		var index = IndexOf(value);
		if (index >= 0)
		{
			RemoveAt(index);
		}
	}

	void IList.Remove(object value) => Remove((PlugInData)value);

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
		// Count is decremented first so that it equals the index of the last item. For example,
		// with Count 5 and index 1, Count becomes 4, items 2..4 move to 1..3, and slot 4 is
		// cleared.
		_data.Count--;
		var count = _data.Count;
		var items = _data.Items;
		if (index < count)
		{
			Array.Copy(items, index + 1, items, index, count - index);
		}
		items[count] = null;
	}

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
		// For example, with Count 10, index 2 and count 3, Count becomes 7, items 5..9 move to
		// 2..6, and slots 7..9 are cleared.
		_data.Count -= count;
		if (index < _data.Count)
		{
			Array.Copy(_data.Items, index + count, _data.Items, index, _data.Count - index);
		}
		Array.Clear(_data.Items, _data.Count, count);
	}

	public virtual void Reverse()
	{
		if (_data.Count > 1)
		{
			Array.Reverse(_data.Items, 0, _data.Count);
		}
	}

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
		if (count > 1 && _data.Count > 1)
		{
			Array.Reverse(_data.Items, index, count);
		}
	}

	public virtual void Sort()
	{
		if (_data.Count > 1)
		{
			// With no comparer, the elements must implement IComparable, otherwise Array.Sort
			// throws.
			Array.Sort(_data.Items, 0, _data.Count);
		}
	}

	public virtual void Sort(IComparer? comparer)
	{
		if (_data.Count > 1)
		{
			Array.Sort(_data.Items, 0, _data.Count, comparer);
		}
	}

	public virtual void Sort(int index, int count, IComparer? comparer)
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
		if (count > 1 && _data.Count > 1)
		{
			Array.Sort(_data.Items, index, count, comparer);
		}
	}

	public PlugInData[] ToArray()
	{
		var array = new PlugInData[_data.Count];
		Array.Copy(_data.Items, array, _data.Count);
		return array;
	}

	public virtual void TrimToSize()
	{
		// On an empty list this asks for capacity 0, which SetCapacity turns into a fresh array of
		// DefaultCapacity.
		_data.SetCapacity(_data.Count);
	}

	private void AddRange(PlugInData[] array, int arrayCount)
	{
		if (arrayCount == 0)
		{
			return;
		}
		if (_data.IsUnique)
		{
			// Each incoming item is checked against the items already in the list, and also
			// against the earlier items in the same batch. For example, adding [a, b, a] throws at
			// i = 2. All checks finish before anything is copied, so a failure leaves the list
			// unchanged.
			for (var i = 0; i < arrayCount; i++)
			{
				VerifyUnique(array[i]);
				if (Array.IndexOf(array, array[i], 0, i) >= 0)
				{
					throw new NotSupportedException("Unique collections cannot contain duplicate elements.");
				}
			}
		}
		// Grows only when the batch would not fit. EnsureCapacity then doubles or uses the exact
		// total, whichever is larger.
		if (_data.Count + arrayCount > _data.Items.Length)
		{
			_data.EnsureCapacity(_data.Count + arrayCount);
		}
		Array.Copy(array, 0, _data.Items, _data.Count, arrayCount);
		_data.Count += arrayCount;
	}

	private void VerifyUnique()
	{
		var items = _data.Items;
		// Walks backward and throws when an equal item sits at a lower index. For example, in [a,
		// b, a], i = 2 gives IndexOf(a) = 0, which is less than 2. Index 0 needs no check.
		for (var i = _data.Count - 1; i > 0; i--)
		{
			if (IndexOf(items[i]) < i)
			{
				throw new InvalidOperationException("Collection cannot contain duplicate elements.");
			}
		}
	}

	private void VerifyUnique(PlugInData value)
	{
		// Any equal item already present, including a matching null, counts as a duplicate.
		if (IndexOf(value) >= 0)
		{
			throw new NotSupportedException("Unique collections cannot contain duplicate elements.");
		}
	}

	private void VerifyUnique(PlugInData value, int index)
	{
		var containedIndex = IndexOf(value);
		if (containedIndex >= 0 && containedIndex != index)
		{
			throw new NotSupportedException("Unique collections cannot contain duplicate elements.");
		}
	}

	[Serializable]
	private sealed class ListPlugInDataEnumerator : IPlugInDataEnumerator, IEnumerator
	{
		/// <summary>
		/// The enumerator reads through the holder, not the array, so it sees a replacement array
		/// after the list grows.
		/// </summary>
		private readonly PlugInDataList.Data _data;

		private int _count;

		private int _position;

		[CanBeNull]
		public PlugInData Current
		{
			get
			{
				// Throws both before the first MoveNext, when the position is -1, and after
				// enumeration has passed the end.
				if (_position < 0 || _position >= _data.Count)
				{
					throw new InvalidOperationException("Enumerator is not on a collection element.");
				}
				return _data.Items[_position];
			}
		}

		object? IEnumerator.Current => Current;

		internal ListPlugInDataEnumerator(PlugInDataList.Data data)
		{
			_data = data;
			_count = data.Count;
			_position = -1;
		}

		public bool MoveNext()
		{
			// Only changes that alter Count are detected. Setting an element through the indexer,
			// sorting or reversing keeps Count the same and does not invalidate the enumerator.
			if (_count != _data.Count)
			{
				throw new InvalidOperationException("Enumerator invalidated by modification to collection.");
			}
			// Once the position passes the end it stays there, so further calls keep returning
			// false until Reset.
			return ++_position < _count;
		}

		public void Reset()
		{
			// Reset takes a new snapshot of Count, so an enumerator invalidated by changes becomes
			// usable again.
			_count = _data.Count;
			_position = -1;
		}
	}

	/// <summary>
	/// Only the mutating members are overridden to throw. Reading, searching, CopyTo, ToArray and
	/// enumeration go through the base class to the shared holder.
	/// </summary>
	private sealed class ReadOnlyPlugInDataList : PlugInDataList
	{
		public override int Capacity
		{
			get => base.Capacity;
			set => throw new NotSupportedException("Read-only collections cannot be modified.");
		}

		public override bool IsFixedSize => true;

		public override bool IsReadOnly => true;

		public override bool IsUnique
		{
			get => base.IsUnique;
			set => throw new NotSupportedException("Read-only collections cannot be modified.");
		}

		public override PlugInData? this[int index]
		{
			get => base[index];
			set => throw new NotSupportedException("Read-only collections cannot be modified.");
		}

		public ReadOnlyPlugInDataList(Data data) : base(data)
		{
		}

		public override int Add(PlugInData value)
		{
			throw new NotSupportedException("Read-only collections cannot be modified.");
		}

		public override void AddRange(PlugInDataList collection)
		{
			throw new NotSupportedException("Read-only collections cannot be modified.");
		}

		public override void AddRange(PlugInData[] array)
		{
			throw new NotSupportedException("Read-only collections cannot be modified.");
		}

		public override void Clear()
		{
			throw new NotSupportedException("Read-only collections cannot be modified.");
		}

		public override object Clone()
		{
			// base.Clone builds an independent writable copy, and its holder is then wrapped. The
			// result is read-only but no longer follows the source list.
			return new ReadOnlyPlugInDataList(((PlugInDataList)base.Clone())._data);
		}

		public override void Insert(int index, PlugInData value)
		{
			throw new NotSupportedException("Read-only collections cannot be modified.");
		}

		public override void RemoveAt(int index)
		{
			throw new NotSupportedException("Read-only collections cannot be modified.");
		}

		public override void RemoveRange(int index, int count)
		{
			throw new NotSupportedException("Read-only collections cannot be modified.");
		}

		public override void Reverse()
		{
			throw new NotSupportedException("Read-only collections cannot be modified.");
		}

		public override void Reverse(int index, int count)
		{
			throw new NotSupportedException("Read-only collections cannot be modified.");
		}

		public override void Sort()
		{
			throw new NotSupportedException("Read-only collections cannot be modified.");
		}

		public override void Sort(IComparer? comparer)
		{
			throw new NotSupportedException("Read-only collections cannot be modified.");
		}

		public override void Sort(int index, int count, IComparer? comparer)
		{
			throw new NotSupportedException("Read-only collections cannot be modified.");
		}

		public override void TrimToSize()
		{
			throw new NotSupportedException("Read-only collections cannot be modified.");
		}
	}

	[Serializable]
	private sealed class Data
	{
		public const int DefaultCapacity = 16;

		/// <summary>
		/// Slots at Count and beyond are kept null by Clear, RemoveAt and RemoveRange.
		/// </summary>
		public PlugInData?[] Items;

		public int Count;

		public bool IsUnique;

		public void CheckTargetArray(Array? array, int arrayIndex)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}
			if (array.Rank > 1)
			{
				throw new ArgumentException("Argument cannot be multidimensional.", "array");
			}
			// An empty collection copied at index 0 is accepted even into a zero-length array,
			// before the index checks that would otherwise reject it.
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
			// The room from arrayIndex to the end must hold every item. For example, with Count 3
			// and an array of length 5, arrayIndex 2 passes and arrayIndex 3 throws.
			if (Count > array.Length - arrayIndex)
			{
				throw new ArgumentException("Argument section must be large enough for collection.", "array");
			}
		}

		public void EnsureCapacity(int minimum)
		{
			// Doubles the current length, or starts at DefaultCapacity from an empty array. For
			// example, length 16 with a minimum of 50 gives 50, because doubling to 32 is not
			// enough.
			var newCapacity = Items.Length == 0 ? DefaultCapacity : Items.Length * 2;
			if (newCapacity < minimum)
			{
				newCapacity = minimum;
			}
			SetCapacity(newCapacity);
		}

		public void SetCapacity(int capacity)
		{
			if (capacity == Items.Length)
			{
				return;
			}
			if (capacity == 0)
			{
				// Allocates DefaultCapacity here instead of an empty array. Count must already be
				// 0, because no items are copied.
				Items = new PlugInData[DefaultCapacity];
				return;
			}
			var array = new PlugInData[capacity];
			// Copies only the used slots. Callers ensure the new capacity is not below Count.
			Array.Copy(Items, array, Count);
			Items = array;
		}
	}
}
