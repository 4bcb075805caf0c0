/*
 * Provides a growable, typed list of MultiSelectionModification references, stored in an array
 * inside a Data object. Unused slots are kept null. The Data object is shared by reference with
 * read-only wrappers and enumerators, so both always see the live contents, while Clone copies
 * them. When IsUnique is set, every insertion or replacement first searches with IndexOf, which
 * compares with Equals and throws on a match. Enumerators detect changes only by comparing the
 * element count with the count cached when they started. The non-generic IList and ICollection
 * members cast their arguments and then call the typed members.
 */
#region Using Directives
using System;
using System.Collections;
using Cad.CyCore.Tools.MultiSelection;
#endregion

namespace Cad.MiveTro.Tools.MultiSelection
{
  /// <summary>
  /// Implements IList by hand over an array, growing it by doubling. Null elements are allowed, but
  /// only once when IsUnique is set.
  /// </summary>
  [Serializable]
  public class MultiSelectionModificationList : IMultiSelectionModificationList, IList, ICloneable
  {
    #region Inner Classes
    /// <summary>
    /// Holds all mutable state, so that several list objects can share one storage.
    /// </summary>
    [Serializable]
    [NineRays.Obfuscator.NotObfuscate]
    sealed class Data
    {
      /// <summary>
      /// Starting size of a new list, and the size used by the first growth of a zero-length array.
      /// </summary>
      [NineRays.Obfuscator.NotObfuscate]
      public const Int32 DefaultCapacity = 16;

      /// <summary>
      /// Only the first Count slots hold elements; the rest are null.
      /// </summary>
      [NineRays.Obfuscator.NotObfuscate]
      public MultiSelectionModification[] Items;
      [NineRays.Obfuscator.NotObfuscate]
      public Int32 Count;
      /// <summary>
      /// When true, Add, Insert, AddRange and the indexer setter reject an element that IndexOf
      /// already finds.
      /// </summary>
      [NineRays.Obfuscator.NotObfuscate]
      public Boolean IsUnique;

      /// <summary>
      /// Example: with Count 3 and an array of length 5, arrayIndex 3 fails because 3 &gt; 5 - 3.
      /// When both arrayIndex and Count are 0, any array passes, even an empty one.
      /// </summary>
      public void CheckTargetArray (Array array, Int32 arrayIndex)
      {
        if (array == null)
        {
          throw new ArgumentNullException("array");
        }
        if (array.Rank > 1)
        {
          throw new ArgumentException("Argument cannot be multidimensional.", "array");
        }

        if ((arrayIndex == 0) && (Count == 0))
        {
          // If array and count are empty, no given index will be valid.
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
        if (Count > (array.Length - arrayIndex))
        {
          throw new ArgumentException("Argument section must be large enough for collection.", "array");
        }
      }

      /// <summary>
      /// Grows to double the current length, or to 16 from zero, but never below minimum. Example:
      /// length 16 and minimum 17 gives 32; length 16 and minimum 40 gives 40.
      /// </summary>
      public void EnsureCapacity (Int32 minimum)
      {
        Int32 capacity = (Items.Length == 0) ? DefaultCapacity : (Items.Length * 2);
        if (capacity < minimum) capacity = minimum;
        SetCapacity(capacity);
      }

      /// <summary>
      /// Callers never pass less than Count: the Capacity setter checks this and TrimToSize passes
      /// Count itself. So the copy of Count items always fits. Asking for 0 gives a 16-slot array,
      /// not an empty one.
      /// </summary>
      public void SetCapacity (Int32 capacity)
      {
        if (capacity == Items.Length)
        {
          // No change in actual capacity.
          return;
        }
        if (capacity == 0)
        {
          // Revert to default empty storage.
          Items = new MultiSelectionModification[DefaultCapacity];
          return;
        }

        MultiSelectionModification[] items = new MultiSelectionModification[capacity];

        // Copy original contents to newly allocated storage.
        Array.Copy(Items, 0, items, 0, Count);
        Items = items;
      }
    }  // End Inner Classes >Data
    #endregion

    /// <summary>
    /// This object is also what SyncRoot returns, so a read-only wrapper and its source share the
    /// same lock object.
    /// </summary>
    [NineRays.Obfuscator.NotObfuscate]
    readonly Data _data;



    #region Constructors
    // Internal method to create a ReadOnly or Synchronized collection.

    private MultiSelectionModificationList (Data data)
    {
      // The caller's Data is shared, not copied.
      _data = data;
    }

    /// <summary>
    /// Starts with 16 empty slots.
    /// </summary>
    public MultiSelectionModificationList()
    {
      _data = new Data();
      _data.Items = new MultiSelectionModification[Data.DefaultCapacity];
    }

    /// <summary>
    /// A capacity of 0 is accepted; the first Add then grows the array to 16 slots.
    /// </summary>
    public MultiSelectionModificationList (Int32 capacity)
    {
      if (capacity < 0)
      {
        throw new ArgumentOutOfRangeException("capacity", capacity, "Argument cannot be negative.");
      }

      _data = new Data();
      _data.Items = new MultiSelectionModification[capacity];
    }

    /// <summary>
    /// The array is sized to the source's Count, so AddRange does not need to grow it. Element
    /// references are copied, but the source's IsUnique flag is not.
    /// </summary>
    public MultiSelectionModificationList (MultiSelectionModificationList collection)
    {
      if (collection == null)
      {
        throw new ArgumentNullException("collection");
      }

      _data = new Data();
      _data.Items = new MultiSelectionModification[collection.Count];
      AddRange(collection);
    }

    /// <summary>
    /// Copies the references in the array, including nulls.
    /// </summary>
    public MultiSelectionModificationList (MultiSelectionModification[] array)
    {
      if (array == null)
      {
        throw new ArgumentNullException("array");
      }

      _data = new Data();
      _data.Items = new MultiSelectionModification[array.Length];
      AddRange(array);
    }
    #endregion



    #region Public Instance Properties
    public virtual Int32 Capacity
    {
      get
      {
        return _data.Items.Length;
      }
      set
      {
        // Shrinking below the number of stored elements is refused.
        if (value < _data.Count)
        {
          throw new ArgumentOutOfRangeException("Capacity", value, "Value cannot be less than Count.");
        }

        _data.SetCapacity(value);
      }
    }

    public Int32 Count
    {
      get
      {
        return _data.Count;
      }
    }

    public virtual Boolean IsFixedSize
    {
      get
      {
        return false;
      }
    }

    public virtual Boolean IsReadOnly
    {
      get
      {
        return false;
      }
    }

    public Boolean IsSynchronized
    {
      get
      {
        return false;
      }
    }

    public virtual Boolean IsUnique
    {
      get
      {
        return _data.IsUnique;
      }
      // Turning uniqueness on scans the existing elements first and throws
      // InvalidOperationException on a duplicate, leaving the flag off. Turning it off always
      // succeeds.
      set
      {
        if (_data.IsUnique == value)
        {
          return;
        }

        if (value)
        {
          // Do not change uniqueness, unless collection remains unique.
          CheckUnique();
        }
        // Change uniqueness after testing for existing duplicate elements.
        _data.IsUnique = value;
      }
    }

    /// <summary>
    /// Bounds are checked against Count, not against the array length, so spare slots cannot be
    /// read or written.
    /// </summary>
    public virtual MultiSelectionModification this[Int32 index]
    {
      get
      {
        #region Explicit
        if (index < 0)
        {
          throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
        }
        if (index >= _data.Count)
        {
          throw new ArgumentOutOfRangeException("index", index, "Argument must be less than Count.");
        }

        return _data.Items[index];
        #endregion
        
      }
      set
      {
        // Validate index before potentially expensive uniqueness testing.
        if (index < 0)
        {
          throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
        }
        if (index >= _data.Count)
        {
          throw new ArgumentOutOfRangeException("index", index, "Argument must be less than Count.");
        }

        // The check ignores a match at the same index, so writing an element back into its own
        // slot is allowed.
        if (_data.IsUnique)
        {
          CheckUnique(value, index);
        }

        _data.Items[index] = value;
      }
    }

    /// <summary>
    /// Values of another type throw InvalidCastException from the cast; null passes through.
    /// </summary>
    object IList.this[Int32 index]
    {
      get
      {
        return this[index];
      }
      set
      {
        this[index] = (MultiSelectionModification)value;
      }
    }

    public object SyncRoot
    {
      get
      {
        return _data;
      }
    }
    #endregion

    #region Public Instance Methods
    /// <summary>
    /// Returns the index of the new element through the post-increment. Example: Count 16 with 16
    /// slots grows to 32 slots, stores at 16, returns 16 and leaves Count at 17.
    /// </summary>
    public virtual Int32 Add (MultiSelectionModification value)
    {
      // Allow element only if not a duplicate in unique collection.
      if (_data.IsUnique)
      {
        CheckUnique(value);
      }

      // Increase capacity if adding element would overflow data array.
      Int32 count = _data.Count;
      if (count == _data.Items.Length)
      {
        _data.EnsureCapacity(count + 1);
      }

      // Append new element after elements already in array.
      _data.Items[count] = value;
      return _data.Count++;
    }

    Int32 IList.Add (object value)
    {
      return Add((MultiSelectionModification)value);
    }

    /// <summary>
    /// Passes the source's internal array along with its Count, so only used slots are copied.
    /// </summary>
    public virtual void AddRange (MultiSelectionModificationList collection)
    {
      if (collection == null)
      {
        throw new ArgumentNullException("collection");
      }

      AddRange(collection._data.Items, collection.Count);
    }

    public virtual void AddRange (MultiSelectionModification[] array)
    {
      if (array == null)
      {
        throw new ArgumentNullException("array");
      }

      AddRange(array, array.Length);
    }

    /// <summary>
    /// Nulling the used slots drops the references; the capacity stays the same.
    /// </summary>
    public virtual void Clear()
    {
      if (_data.Count == 0)
      {
        return;
      }

      // Optimize clear of elements in array.
      Array.Clear(_data.Items, 0, _data.Count);

      // Reset collection index,
      _data.Count = 0;
    }

    /// <summary>
    /// The new list is sized to Count, so cloning an empty list gives a zero-length array. Elements
    /// are shared references.
    /// </summary>
    public virtual object Clone()
    {
      MultiSelectionModificationList clone = new MultiSelectionModificationList(_data.Count);

      // Copy array contents to new collection.
      Array.Copy(_data.Items, 0, clone._data.Items, 0, _data.Count);

      // Copy index and uniqueness to new collection.
      clone._data.Count = _data.Count;
      clone._data.IsUnique = _data.IsUnique;
      return clone;
    }

    /// <summary>
    /// Equality follows IndexOf, so it is reference identity unless Equals is overridden.
    /// </summary>
    public Boolean Contains (MultiSelectionModification value)
    {
      return (IndexOf(value) >= 0);
    }

    Boolean IList.Contains (object value)
    {
      return Contains((MultiSelectionModification)value);
    }

    public void CopyTo (MultiSelectionModification[] array)
    {
      ((ICollection)this).CopyTo(array, 0);
    }

    public void CopyTo (MultiSelectionModification[] array, Int32 arrayIndex)
    {
      ((ICollection)this).CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// Validation happens before copying, so a bad target array leaves the target untouched.
    /// </summary>
    void ICollection.CopyTo (Array array, Int32 arrayIndex)
    {
      _data.CheckTargetArray(array, arrayIndex);

      // Copy collection elements to array.
      Array.Copy(_data.Items, 0, array, arrayIndex, _data.Count);
    }

    /// <summary>
    /// Enumeration
    /// =====================
    /// Enumerates the elements of a collection.
    /// =====================
    /// </summary>
    public IMultiSelectionModificationEnumerator GetEnumerator()
    {
      // The enumerator reads the shared Data directly and takes no copy.
      return new Enumerator(_data);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return (IEnumerator)GetEnumerator();
    }

    /// <summary>
    /// Gets the zero-based index of the first occurrence of an element
    /// in a collection (or in a portion of a collection).
    /// Starts at the beginning and checks each element until a match is found
    /// or the end is reached.
    /// =====================
    /// </summary>
    public Int32 IndexOf (MultiSelectionModification value)
    {
      // Null is found by reference. Otherwise value.Equals decides, and MultiSelectionModification
      // as shown does not override Equals, so a match means the same instance.
      Int32 count = _data.Count;
      MultiSelectionModification[] items = _data.Items;

      if (value == null)
      {
        for (Int32 i = 0; i < count; i++)
        {
          if (items[i] == null)
          {
            return i;
          }
        }
        return -1;
      }

      for (Int32 i = 0; i < count; i++)
      {
        if (value.Equals(items[i]))
        {
          return i;
        }
      }
      return -1;
    }

    Int32 IList.IndexOf (object value)
    {
      return IndexOf((MultiSelectionModification)value);
    }

    /// <summary>
    /// An index equal to Count appends. Example: with Count 3, inserting at 1 moves items[2] to 3
    /// and items[1] to 2, then stores the value at 1 and sets Count to 4.
    /// </summary>
    public virtual void Insert (Int32 index, MultiSelectionModification value)
    {
      Int32 count = _data.Count;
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
        CheckUnique(value);
      }

      // Increase capacity if adding element would overflow data array.
      if (count == _data.Items.Length)
      {
        _data.EnsureCapacity(count + 1);
      }

      // Shift elements at or after index if inserting into list.
      if (index < count)
      {
        // Moving from the end backward keeps each element from being overwritten before it is
        // shifted.
        for (Int32 i = count; i > index; i--)
        {
          _data.Items[i] = _data.Items[i - 1];
        }
      }

      // Insert element at specified index if list or append otherwise.
      _data.Items[index] = value;
      _data.Count++;
    }

    void IList.Insert (Int32 index, object value)
    {
      Insert(index, (MultiSelectionModification)value);
    }

    /// <summary>
    /// Changes made later through the source list remain visible in the returned wrapper.
    /// </summary>
    public static MultiSelectionModificationList ReadOnly (MultiSelectionModificationList collection)
    {
      if (collection == null)
      {
        throw new ArgumentNullException("collection");
      }

      return new ReadOnlyCollection(collection._data);
    }

    /// <summary>
    /// Only the first match is removed; a missing value is ignored.
    /// </summary>
    public void Remove (MultiSelectionModification value)
    {
      Int32 index = IndexOf(value);
      if (index >= 0)
      {
        RemoveAt(index);
      }
    }

    void IList.Remove (object value)
    {
      Remove((MultiSelectionModification)value);
    }

    /// <summary>
    /// Example: with Count 4, RemoveAt(1) sets Count to 3, copies items[2..3] down to [1..2], and
    /// nulls items[3].
    /// </summary>
    public virtual void RemoveAt (Int32 index)
    {
      #region Explicit
      if (index < 0)
      {
        throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
      }
      if (index >= _data.Count)
      {
        throw new ArgumentOutOfRangeException("index", index, "Argument must be less than Count.");
      }

      MultiSelectionModificationList.Data data = _data;
      Int32 count = --data.Count;
      MultiSelectionModification[] items = _data.Items;
      if (index < count)
      {
        Array.Copy(items, index + 1, items, index, count - index);
      }
      items[count] = null;
      #endregion
    }

    /// <summary>
    /// Example: Count 5, index 1, count 2 sets Count to 3, copies items[3..4] to [1..2], and nulls
    /// slots 3 and 4. All checks run before any element moves.
    /// </summary>
    public virtual void RemoveRange (Int32 index, Int32 count)
    {
      if (index < 0)
      {
        throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
      }
      if (count < 0)
      {
        throw new ArgumentOutOfRangeException("count", count, "Argument cannot be negative.");
      }

      if ((index + count) > _data.Count)
      {
        throw new ArgumentException("Arguments denote invalid range of elements.");
      }

      if (count == 0)
      {
        return;
      }

      // Update index before moving elements after index if removing range.
      _data.Count -= count;
      if (index < _data.Count)
      {
        Array.Copy(_data.Items, (index + count), _data.Items, index, (_data.Count - index));
      }
      Array.Clear (_data.Items, _data.Count, count);
    }

    /// <summary>
    /// Only the used slots are reversed, so the nulls stay at the end.
    /// </summary>
    public virtual void Reverse()
    {
      if (_data.Count > 1)
      {
        Array.Reverse(_data.Items, 0, _data.Count);
      }
    }

    public virtual void Reverse (Int32 index, Int32 count)
    {
      if (index < 0)
      {
        throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
      }
      if (count < 0)
      {
        throw new ArgumentOutOfRangeException("count", count, "Argument cannot be negative.");
      }

      if ((index + count) > _data.Count)
      {
        throw new ArgumentException("Arguments denote invalid range of elements.");
      }

      if ((count > 1) && (_data.Count > 1))
      {
        Array.Reverse(_data.Items, index, count);
      }
    }

    /// <summary>
    /// Uses the elements' own IComparable ordering on the used slots only.
    /// </summary>
    public virtual void Sort()
    {
      if (_data.Count > 1)
      {
        Array.Sort (_data.Items, 0, _data.Count);
      }
    }

    public virtual void Sort (IComparer comparer)
    {
      if (_data.Count > 1)
      {
        Array.Sort(_data.Items, 0, _data.Count, comparer);
      }
    }

    public virtual void Sort (Int32 index, Int32 count, IComparer comparer)
    {
      if (index < 0)
      {
        throw new ArgumentOutOfRangeException("index", index, "Argument cannot be negative.");
      }
      if (count < 0)
      {
        throw new ArgumentOutOfRangeException("count", count, "Argument cannot be negative.");
      }

      if ((index + count) > _data.Count)
      {
        throw new ArgumentException("Arguments denote invalid range of elements.");
      }

      if ((count > 1) && (_data.Count > 1))
      {
        Array.Sort(_data.Items, index, count, comparer);
      }
    }

    /// <summary>
    /// The result is exactly Count long and shares the element references.
    /// </summary>
    public MultiSelectionModification[] ToArray()
    {
      MultiSelectionModification[] array = new MultiSelectionModification[_data.Count];

      // Copy array contents to newly allocated storage.
      Array.Copy(_data.Items, array, _data.Count);
      return array;
    }

    /// <summary>
    /// An empty list ends with 16 slots, because SetCapacity maps 0 to the default size.
    /// </summary>
    public virtual void TrimToSize()
    {
      _data.SetCapacity(_data.Count);
    }
    #endregion

    #region Private Instance Methods
    /// <summary>
    /// Every uniqueness check runs before any copy, so a rejected batch leaves the list unchanged.
    /// Example: a unique list given [a, b, a] throws at i = 2, because Array.IndexOf finds a at 0.
    /// </summary>
    private void AddRange (MultiSelectionModification[] array, Int32 arrayCount)
    {
      if (arrayCount == 0)
      {
        return;
      }

      // Check for duplicates elements in unique list before adding.
      if (_data.IsUnique)
      {
        // Each incoming item is checked against the items already in the list and against the
        // incoming items before it.
        for (Int32 i = 0; i < arrayCount; i++)
        {
          CheckUnique(array[i]);
          if (Array.IndexOf(array, array[i], 0, i) >= 0)
          {
            throw new NotSupportedException("Unique collections cannot contain duplicate elements.");
          }
        }
      }

      // Increase capacity if adding elements would overflow data array.
      if ((_data.Count + arrayCount) > _data.Items.Length)
      {
        _data.EnsureCapacity(_data.Count + arrayCount);
      }

      // Append new range after elements already in list.
      Array.Copy(array, 0, _data.Items, _data.Count, arrayCount);
      _data.Count += arrayCount;
    }

    /// <summary>
    /// Walks from the end; IndexOf returns the first match, so a smaller result means an earlier
    /// duplicate. Example: [a, b, a] fails at i = 2 with IndexOf 0. Index 0 never needs checking.
    /// </summary>
    private void CheckUnique()
    {
      MultiSelectionModification[] items = _data.Items;

      for (Int32 i = _data.Count - 1; i > 0; i--)
      {
        if (IndexOf(items[i]) < i)
        {
          throw new InvalidOperationException("Collection cannot contain duplicate elements.");
        }
      }
    }

    private void CheckUnique (MultiSelectionModification value)
    {
      if (IndexOf(value) >= 0)
      {
        throw new NotSupportedException("Unique collections cannot contain duplicate elements.");
      }
    }

    /// <summary>
    /// The element may match itself at the slot being replaced.
    /// </summary>
    private void CheckUnique (MultiSelectionModification value, Int32 index)
    {
      Int32 i = IndexOf(value);
      if ((i >= 0) && (i != index))
      {
        throw new NotSupportedException("Unique collections cannot contain duplicate elements.");
      }
    }
    #endregion

    #region Inner Classes > Enumerator
    /// <summary>
    /// Walks the shared Data. The version it keeps is the Count at start, so only changes that
    /// alter Count are detected.
    /// </summary>
    [Serializable]
    sealed class Enumerator : IMultiSelectionModificationEnumerator, IEnumerator
    {
      private readonly Data _data;
      private Int32 _version;
      private Int32 _index;

      #region Constructors
      // This constructor is called to start enumeration at the beginning.
      public Enumerator(Data data)
      {
        _data = data;
        _version = data.Count;
        _index = -1;
      }
      #endregion

      #region Public Instance Properties
      public MultiSelectionModification Current
      {
        get
        {
          #region Explicit
          // Before the first MoveNext, or after the last, reading Current throws.
          if (_index < 0 || _index >= _data.Count)
          {
            throw new InvalidOperationException("Enumerator is not on a collection element.");
          }
          #endregion
          return _data.Items[_index];
        }
      }

      object IEnumerator.Current
      {
        get
        {
          return Current;
        }
      }
      #endregion

      #region Public Instance Methods
      /// <summary>
      /// Example: with Count 2, it returns true for indexes 0 and 1, then false at 2.
      /// </summary>
      public Boolean MoveNext()
      {
        if (_version != _data.Count)
        {
          throw new InvalidOperationException("Enumerator invalidated by modification to collection.");
        }

        return (++(this._index) < this._version);
      }

      /// <summary>
      /// Re-caches Count, so an enumerator whose list changed can be reused after Reset.
      /// </summary>
      public void Reset()
      {
        // Update cached version before resetting index to beginning state.
        _version = _data.Count;
        _index = -1;
      }
      #endregion
    }  // End Inner Classes > Enumerator
    #endregion

    #region Inner Classes > ReadOnlyCollection
    /// <summary>
    /// Shares the source's Data, so it shows the source's current elements, while every mutating
    /// member throws NotSupportedException. Inherited Remove calls RemoveAt, so it throws when the
    /// element is found and does nothing when it is not.
    /// </summary>
    sealed class ReadOnlyCollection : MultiSelectionModificationList
    {

      public ReadOnlyCollection (Data data)
        : base (data)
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

      public override MultiSelectionModification this[Int32 index]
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

      public override Int32 Add (MultiSelectionModification value)
      {
        throw new NotSupportedException("Read-only collections cannot be modified.");
      }

      public override void AddRange (MultiSelectionModificationList collection)
      {
        throw new NotSupportedException("Read-only collections cannot be modified.");
      }

      public override void AddRange (MultiSelectionModification[] array)
      {
        throw new NotSupportedException("Read-only collections cannot be modified.");
      }

      public override void Clear()
      {
        throw new NotSupportedException("Read-only collections cannot be modified.");
      }

      /// <summary>
      /// The base Clone gives a writable copy, which is wrapped again so that the clone is
      /// read-only too.
      /// </summary>
      public override object Clone()
      {
        MultiSelectionModificationList clone = (MultiSelectionModificationList)base.Clone();

        // Create read-only clone of collection data.
        return new ReadOnlyCollection(clone._data);
      }

      public override void Insert (Int32 index, MultiSelectionModification value)
      {
        throw new NotSupportedException("Read-only collections cannot be modified.");
      }

      public override void RemoveAt (Int32 index)
      {
        throw new NotSupportedException("Read-only collections cannot be modified.");
      }

      public override void RemoveRange (Int32 index, Int32 count)
      {
        throw new NotSupportedException("Read-only collections cannot be modified.");
      }

      public override void Reverse()
      {
        throw new NotSupportedException("Read-only collections cannot be modified.");
      }

      public override void Reverse (Int32 index, Int32 count)
      {
        throw new NotSupportedException("Read-only collections cannot be modified.");
      }

      public override void Sort()
      {
        throw new NotSupportedException("Read-only collections cannot be modified.");
      }

      public override void Sort (IComparer comparer)
      {
        throw new NotSupportedException("Read-only collections cannot be modified.");
      }

      public override void Sort (Int32 index, Int32 count, IComparer comparer)
      {
        throw new NotSupportedException("Read-only collections cannot be modified.");
      }

      public override void TrimToSize()
      {
        throw new NotSupportedException("Read-only collections cannot be modified.");
      }
    }  // End Inner Classes > ReadOnlyCollection
    #endregion
  }
}
