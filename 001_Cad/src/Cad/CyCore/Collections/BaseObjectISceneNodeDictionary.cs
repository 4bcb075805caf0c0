using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

using Cad;
using Cad.CyVisu;
using Cad.CyVisu.Public;

using NineRays.Obfuscator;

namespace Cad.CyCore.Collections
{
  /// <summary>
  /// Represents a collection of BaseObjectISceneNodePair objects.
  /// </summary>
  [ Serializable ]
  public class BaseObjectISceneNodeDictionary :
    IBaseObjectISceneNodeDictionary, IDictionary
  {

    #region Construction
    /// <summary>
    /// Shares the given Data rather than copying it, so the read-only wrapper sees every later
    /// change to the original.
    /// </summary>
    private BaseObjectISceneNodeDictionary( Data data )
    {
      _data = data;
    }

    /// <summary>
    /// Initializes a new instance of the 
    /// BaseObjectISceneNodeDictionary class.
    /// </summary>
    public BaseObjectISceneNodeDictionary()
    {
      _data = new Data();
      _data.Keys = new BaseObject[ Data.DefaultCapacity ];
      _data.Values = new ISceneNode[ Data.DefaultCapacity ];
      _data.Comparer = System.Collections.Comparer.Default;
    }

    /// <summary>
    /// Initializes a new instance of the 
    /// BaseObjectISceneNodeDictionary class that uses the specified 
    /// comparer.
    /// </summary>
    /// <param name="comparer">
    /// An IComparer to use when comparing BaseObject objects. If
    /// null, the default comparer is used.
    /// </param>
    public BaseObjectISceneNodeDictionary( IComparer comparer ) :
      this()
    {
      if( null != comparer )
      {
        _data.Comparer = comparer;
      }
    }

    /// <summary>
    /// Initializes a new instance of the 
    /// BaseObjectISceneNodeDictionary class by copying the entries of an 
    /// existing IDictionary. This collection will use the default 
    /// comparer.
    /// </summary>
    /// <param name="dictionary">
    /// An IDictionary whose entries should be copied into this 
    /// collection.
    /// </param>
    public BaseObjectISceneNodeDictionary(
      IDictionary dictionary ) :
      this( dictionary, null )
    {
    }

    /// <summary>
    /// Initializes a new, empty instance of the 
    /// BaseObjectISceneNodeDictionary class that has the specified 
    /// initial capacity.
    /// </summary>
    /// <param name="capacity">
    /// The initial number of elements this collection can store.
    /// </param>
    public BaseObjectISceneNodeDictionary( int capacity )
    {
      if( capacity < 0 )
      {
        throw new ArgumentOutOfRangeException( "capacity", capacity,
          "Argument cannot be negative." );
      }

      _data = new Data();
      _data.Keys = new BaseObject[ capacity ];
      _data.Values = new ISceneNode[ capacity ];
      _data.Comparer = System.Collections.Comparer.Default;
    }

    /// <summary>
    /// Initializes a new, empty instance of the 
    /// BaseObjectISceneNodeDictionary class that has the specified 
    /// initial capacity and uses the specified comparer.
    /// </summary>
    /// <param name="comparer">
    /// An IComparer to use when comparing BaseObject objects. If
    /// null, the default comparer is used.
    /// </param>
    /// <param name="capacity">
    /// The initial number of elements this collection can store.
    /// </param>
    public BaseObjectISceneNodeDictionary( IComparer comparer, int capacity ) :
      this( capacity )
    {
      if( null != comparer )
      {
        _data.Comparer = comparer;
      }
    }

    /// <summary>
    /// Initializes a new instance of the 
    /// BaseObjectISceneNodeDictionary class by copying the entries of an 
    /// existing IDictionary and using the specified comparer.
    /// </summary>
    /// <param name="dictionary">
    /// An IDictionary whose entries should be copied into this 
    /// collection.
    /// </param>
    /// <param name="comparer">
    /// An IComparer to use when comparing BaseObject objects. If
    /// null, the default comparer is used.
    /// </param>
    public BaseObjectISceneNodeDictionary(
      IDictionary dictionary,
      IComparer comparer ) :
      this( comparer, ( null != dictionary ) ? dictionary.Count : 0 )
    {
      if( null == dictionary )
      {
        throw new ArgumentNullException( "dictionary" );
      }

      // Keys and values are copied in the source's enumeration order and then sorted together, so
      // each value stays with its key.
      dictionary.Keys.CopyTo( _data.Keys, 0 );
      dictionary.Values.CopyTo( _data.Values, 0 );
      // Duplicate keys under the comparer are not detected here; lookups then find only one of
      // them.
      Array.Sort( _data.Keys, _data.Values, _data.Comparer );
      _data.Count = dictionary.Count;
    }
    #endregion Construction

    #region Public Properties
    /// <summary>
    /// Gets or sets the number of elements the collection can contain.
    /// </summary>
    /// <returns>
    /// The number of elements the collection can contain.
    /// </returns>
    public virtual int Capacity
    {
      get
      {
        return _data.Keys.Length;
      }
      set
      {
        if( value < _data.Count )
        {
          throw new ArgumentOutOfRangeException( "Capacity", value,
            "Value cannot be less than Count." );
        }

        _data.SetCapacity( value );
      }
    }

    /// <summary>
    /// Gets the number of elements contained in the collection.
    /// </summary>
    /// <returns>
    /// The number of elements contained in the collection.
    /// </returns>
    public int Count
    {
      get
      {
        return _data.Count;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the collection has a fixed size.
    /// </summary>
    /// <returns>
    /// Always returns false.
    /// </returns>
    public virtual bool IsFixedSize
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the collection is read-only.
    /// </summary>
    /// <returns>
    /// false if the collection is modifiable, or true if the collection is 
    /// read-only.
    /// </returns>
    public virtual bool IsReadOnly
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Gets a value indicating whether access to the collection is 
    /// synchronized (thread-safe).
    /// </summary>
    /// <returns>
    /// Always returns false.
    /// </returns>
    public bool IsSynchronized
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Gets or sets the value associated with the specified key.
    /// </summary>
    /// <param name="key">
    /// The BaseObject whose value to get or set.
    /// </param>
    /// <returns>
    /// The ISceneNode associated with key, or null if key is not found.
    /// </returns>
    public virtual ISceneNode this[ BaseObject key ]
    {
      get
      {
        if( null == key )
        {
          throw new ArgumentNullException( "key" );
        }

        // A negative result means the key is absent; the getter then returns null, which is
        // indistinguishable from a stored null value.
        int index = _data.BinarySearch( key );

        if( index >= 0 )
        {
          return _data.Values[ index ];
        }

        return null;
      }
      set
      {
        if( null == key )
        {
          throw new ArgumentNullException( "key" );
        }

        int index = _data.BinarySearch( key );

        if( index >= 0 )
        {
          _data.Values[ index ] = value;
          return;
        }
        
        // The complement of a miss is the sorted insertion point, so setting an unknown key adds
        // it in order.
        _data.Insert( ~index, key, value );
      }
    }

    object IDictionary.this[ object key ]
    {
      get
      {
        return this[ (BaseObject)key ];
      }
      set
      {
        this[ (BaseObject)key ] = (ISceneNode)value;
      }
    }

    /// <summary>
    /// Gets an IBaseObjectCollection containing the keys in the
    /// BaseObjectISceneNodeDictionary.
    /// </summary>
    /// <returns>
    /// An IBaseObjectCollection containing the keys in the
    /// BaseObjectISceneNodeDictionary.
    /// </returns>
    public IBaseObjectCollection Keys
    {
      get
      {
        return GetKeyList();
      }
    }

    ICollection IDictionary.Keys
    {
      get
      {
        return (ICollection)Keys;
      }
    }

    /// <summary>
    /// Gets an object that can be used to synchronize access to the 
    /// collection.
    /// </summary>
    /// <returns>
    /// An object that can be used to synchronize access to the collection.
    /// </returns>
    public object SyncRoot
    {
      get
      {
        return _data;
      }
    }

    /// <summary>
    /// Gets an IList containing the values in the
    /// BaseObjectISceneNodeDictionary.
    /// </summary>
    /// <returns>
    /// An IList containing the values in the
    /// BaseObjectISceneNodeDictionary.
    /// </returns>
    public IISceneNodeCollection Values
    {
      get
      {
        return GetValueList();
      }
    }

    ICollection IDictionary.Values
    {
      get
      {
        return (ICollection)Values;
      }
    }
    #endregion Public Properties

    #region Public Methods
    /// <summary>
    /// Adds an element with the provided key and value to the
    /// BaseObjectISceneNodeDictionary.
    /// </summary>
    /// <param name="key">
    /// The BaseObject to use as the key of the element to add.
    /// </param>
    /// <param name="value">
    /// The ISceneNode to use as the value of the element
    /// to add.
    /// </param>
    public virtual void Add( BaseObject key, ISceneNode value )
    {
      if( null == key )
      {
        throw new ArgumentNullException( "key" );
      }

      int index = _data.BinarySearch( key );

      if( index >= 0 )
      {
        // Add rejects existing keys, unlike the indexer, which overwrites them.
        throw new ArgumentException( 
          "Argument already exists in collection.", "key" );
      }

      _data.Insert( ~index, key, value );
    }

    void IDictionary.Add( object key, object value )
    {
      Add( (BaseObject)key, (ISceneNode)value );
    }

    /// <summary>
    /// Removes all elements from the 
    /// BaseObjectISceneNodeDictionary.
    /// </summary>
    public virtual void Clear()
    {
      if( 0 == _data.Count )
      {
        return;
      }

      // Entries are cleared rather than only resetting Count so the arrays no longer hold
      // references to removed objects.
      Array.Clear( _data.Keys, 0, _data.Count );
      Array.Clear( _data.Values, 0, _data.Count );
      _data.Count = 0;
    }

    /// <summary>
    /// Creates a shallow copy of the BaseObjectISceneNodeDictionary.
    /// </summary>
    /// <returns>
    /// A shallow copy of the BaseObjectISceneNodeDictionary.
    /// </returns>
    /// <remarks>
    /// A shallow copy of an collection is a copy of the collection structure,
    /// not the elements. With a shallow copy, the new collection and the
    /// original collection share the same elements.
    /// </remarks>
    public virtual object Clone()
    {
      // The copy is sized to Count, so at least one insert into it triggers growth; a Count of
      // zero makes empty arrays, which grow to DefaultCapacity.
      BaseObjectISceneNodeDictionary result = 
        new BaseObjectISceneNodeDictionary( _data.Count );
      Array.Copy( _data.Keys, result._data.Keys, _data.Count );
      Array.Copy( _data.Values, result._data.Values, _data.Count );
      result._data.Count = _data.Count;
      result._data.Comparer = _data.Comparer;

      return result;
    }

    /// <summary>
    /// Determines whether the BaseObjectISceneNodeDictionary
    /// contains the specified key.
    /// </summary>
    /// <param name="key">
    /// The BaseObject to locate in the
    /// BaseObjectISceneNodeDictionary.
    /// </param>
    /// <returns>
    /// true if the BaseObjectISceneNodeDictionary contains an
    /// element with the specified key; otherwise, false.
    /// </returns>
    public bool Contains( BaseObject key )
    {
      return ( IndexOfKey( key ) >= 0 );
    }

    bool IDictionary.Contains( object key )
    {
      return ( IndexOfKey( (BaseObject)key ) >= 0 );
    }

    /// <summary>
    /// Determines whether the BaseObjectISceneNodeDictionary
    /// contains the specified key.
    /// </summary>
    /// <param name="key">
    /// The BaseObject to locate in the
    /// BaseObjectISceneNodeDictionary.
    /// </param>
    /// <returns>
    /// true if the BaseObjectISceneNodeDictionary contains an
    /// element with the specified key; otherwise, false.
    /// </returns>
    public bool ContainsKey( BaseObject key )
    {
      return ( IndexOfKey( key ) >= 0 );
    }

    /// <summary>
    /// Determines whether the BaseObjectISceneNodeDictionary
    /// contains a specific value.
    /// </summary>
    /// <param name="value">
    /// The ISceneNode to locate in the 
    /// BaseObjectISceneNodeDictionary.
    /// </param>
    /// <returns>
    /// true if the BaseObjectISceneNodeDictionary contains and
    /// element with the specified value; otherwise, false.
    /// </returns>
    public bool ContainsValue( ISceneNode value )
    {
      return ( IndexOfValue( value ) >= 0 );
    }

    /// <summary>
    /// Copies the entire BaseObjectISceneNodeDictionary to a
    /// compatible one-dimensional array, starting at the specified index
    /// of the target array.
    /// </summary>
    /// <param name="array">
    /// The one-dimensional array to copy to.
    /// </param>
    /// <param name="arrayIndex">
    /// The zero-based index in array at which 
    /// copying begins.
    /// </param>
    public void CopyTo( BaseObjectISceneNodePair[] array, int arrayIndex )
    {
      ( ( ICollection )this ).CopyTo( array, arrayIndex );
    }

    void ICollection.CopyTo( Array array, int arrayIndex )
    {
      _data.CheckTargetArray( array, arrayIndex );

      int count = _data.Count;
      BaseObject[] keys = _data.Keys;
      ISceneNode[] values = _data.Values;

      for( int i = 0; i < count; ++i )
      {
        array.SetValue(
          new BaseObjectISceneNodePair( keys[ i ], values[ i ] ),
          arrayIndex + i );
      }
    }

    /// <summary>
    /// Gets the value at the specified index.
    /// </summary>
    /// <param name="index">
    /// The index of the desired element. This is a zero-based index.
    /// </param>
    /// <returns>
    /// An ISceneNode.
    /// </returns>
    public ISceneNode GetByIndex( int index )
    {
      if( index < 0 )
      {
        throw new ArgumentOutOfRangeException( "index", index,
          "Argument cannot be negative." );
      }
      if( index >= _data.Count )
      {
        throw new ArgumentOutOfRangeException( "index", index, 
          "Argument must be less than Count." );
      }

      return _data.Values[ index ];
    }

    /// <summary>
    /// Returns an enumerator for this BaseObjectISceneNodeDictionary.
    /// </summary>
    /// <returns>
    /// A new enumerator object for this collection.
    /// </returns>
    public IBaseObjectISceneNodeEnumerator GetEnumerator()
    {
      return new Enumerator( _data );
    }

    IDictionaryEnumerator IDictionary.GetEnumerator()
    {
      return (IDictionaryEnumerator)GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return (IEnumerator)GetEnumerator();
    }

    /// <summary>
    /// Gets the key at the specified index.
    /// </summary>
    /// <param name="index">
    /// The index of the desired element. This is a zero-based index.
    /// </param>
    /// <returns>
    /// A BaseObject.
    /// </returns>
    public BaseObject GetKey( int index )
    {
      if( index < 0 )
      {
        throw new ArgumentOutOfRangeException( "index", index,
          "Argument cannot be negative." );
      }
      if( index >= _data.Count )
      {
        throw new ArgumentOutOfRangeException( "index", index,
          "Argument must be less than Count." );
      }

      return _data.Keys[ index ];
    }

    /// <summary>
    /// Gets an IBaseObjectList containing the keys in the
    /// BaseObjectISceneNodeDictionary.
    /// </summary>
    /// <returns>
    /// An IBaseObjectList containing the keys in the
    /// BaseObjectISceneNodeDictionary.
    /// </returns>
    public IBaseObjectList GetKeyList()
    {
      // The key and value views are created once and stored on Data, so every wrapper sharing that
      // Data returns the same view.
      if( null == _data.KeyList )
      {
        _data.KeyList = new BaseObjectList( _data );
      }

      return _data.KeyList;
    }

    /// <summary>
    /// Gets an IList containing the values in the
    /// BaseObjectISceneNodeDictionary.
    /// </summary>
    /// <returns>
    /// An IList containing the values in the
    /// BaseObjectISceneNodeDictionary.
    /// </returns>
    public IISceneNodeList GetValueList()
    {
      if( null == _data.ValueList )
      {
        _data.ValueList = new ISceneNodeList( _data );
      }

      return _data.ValueList;
    }

    /// <summary>
    /// Returns the zero-based index of the specified key
    /// in the BaseObjectISceneNodeDictionary.
    /// </summary>
    /// <param name="key">
    /// The BaseObject to locate in the 
    /// BaseObjectISceneNodeDictionary.
    /// </param>
    /// <returns>
    /// The zero-based index of key, if found; otherwise, -1.
    /// </returns>
    public int IndexOfKey( BaseObject key )
    {
      if( null == key )
      {
        throw new ArgumentNullException( "key" );
      }

      int index = _data.BinarySearch( key );
      if( index < 0 )
      {
        return -1;
      }
      return index;
    }

    /// <summary>
    /// Returns the zero-based index of the first occurrence of the specified 
    /// value in the BaseObjectISceneNodeDictionary.
    /// </summary>
    /// <param name="value">
    /// The ISceneNode to locate in the 
    /// BaseObjectISceneNodeDictionary.
    /// </param>
    /// <returns>
    /// The zero-based index of the first occurrence of value 
    /// within the BaseObjectISceneNodeDictionary, if found; otherwise, -1.
    /// </returns>
    public int IndexOfValue( ISceneNode value )
    {
      return _data.IndexOfValue( value );
    }

    /// <summary>
    /// Returns a read-only copy of the specified BaseObjectISceneNodeDictionary.
    /// </summary>
    /// <param name="dictionary">
    /// The BaseObjectISceneNodeDictionary to copy.
    /// </param>
    /// <returns>
    /// A read-only copy of the specified BaseObjectISceneNodeDictionary.
    /// </returns>
    public static BaseObjectISceneNodeDictionary
    ReadOnly( BaseObjectISceneNodeDictionary dictionary )
    {
      if( null == dictionary )
      {
        throw new ArgumentNullException( "dictionary" );
      }
      // The result shares the original's Data: it cannot be modified itself, but it reflects
      // changes made through the original.
      return new ReadOnlyBaseObjectISceneNodeDictionary(
        dictionary._data );
    }

    /// <summary>
    /// Removes the element with the specified key from the 
    /// BaseObjectISceneNodeDictionary.
    /// </summary>
    /// <param name="key">
    /// The BaseObject of the element to remove.
    /// </param>
    public void Remove( BaseObject key )
    {
      if( null == key )
      {
        throw new ArgumentNullException( "key" );
      }

      int index = _data.BinarySearch( key );

      if( index >= 0 )
      {
        RemoveAt( index );
      }
    }

    void IDictionary.Remove( object key )
    {
      Remove( (BaseObject)key );
    }

    /// <summary>
    /// Removes the element at the specified index of 
    /// the BaseObjectISceneNodeDictionary.
    /// </summary>
    /// <param name="index">
    /// The zero-based index of the element to remove.
    /// </param>
    public virtual void RemoveAt( int index )
    {
      if( index < 0 )
      {
        throw new ArgumentOutOfRangeException( "index", index,
          "Argument cannot be negative." );
      }
      if( index >= _data.Count )
      {
        throw new ArgumentOutOfRangeException( "index", index, 
          "Argument must be less than Count." );
      }

      // Count is decremented first, so count is the index of the last live slot before removal.
      int count = --_data.Count;
      BaseObject[] keys = _data.Keys;
      ISceneNode[] values = _data.Values;

      if( index < count )
      {
        int remainder = count - index;
        Array.Copy( keys, index + 1, keys, index, remainder );
        Array.Copy( values, index + 1, values, index, remainder );
      }

      // The vacated last slot is nulled so the arrays do not keep removed objects alive.
      keys[ count ] = null;
      values[ count ] = null;
    }

    /// <summary>
    /// Sets the value at the specified index.
    /// </summary>
    /// <param name="index">
    /// The zero-based index at which 
    /// value should be stored.
    /// </param>
    /// <param name="value">
    /// The value to store in the 
    /// BaseObjectISceneNodeDictionary.
    /// </param>
    public virtual void SetByIndex( int index, ISceneNode value )
    {
      if( index < 0 )
      {
        throw new ArgumentOutOfRangeException( "index", index,
          "Argument cannot be negative." );
      }
      if( index >= _data.Count )
      {
        throw new ArgumentOutOfRangeException( "index", index,
          "Argument must be less than Count." );
      }

      _data.Values[ index ] = value;
    }

    /// <summary>
    /// Sets the capacity to the actual number of elements in the
    /// BaseObjectISceneNodeDictionary.
    /// </summary>
    public virtual void TrimToSize()
    {
      _data.SetCapacity( _data.Count );
    }
    #endregion Public Methods

    #region Implementation
    [NotObfuscate]
    private readonly Data _data;

    [Serializable]
    [NotObfuscate]
    private sealed class Data
    {
      [NotObfuscate]
      public const int DefaultCapacity = 16;

      [NotObfuscate]
      public BaseObject[] Keys;
      [NotObfuscate]
      public Cad.CyVisu.Public.ISceneNode[] Values;
      [NotObfuscate]
      public IComparer Comparer;
      [NotObfuscate]
      public int Count;
      [NonSerialized]
      public BaseObjectList KeyList;
      [NonSerialized]
      public ISceneNodeList ValueList;

      /// <summary>
      /// Returns the index of key when found, otherwise the bitwise complement of the index at
      /// which it would be inserted to keep Keys sorted. Example: keys at 0..2 all smaller than key
      /// gives lo 3, returned as ~3 = -4.
      /// </summary>
      public int BinarySearch( BaseObject key )
      {
        if( 0 == Count )
        {
          return -1;
        }

        int middle = 0;
        int lo = 0;
        int hi = Count - 1;

        // With the default comparer the key's own CompareTo is called directly; any other comparer
        // is used through Compare. Keys must be sorted by the same ordering or lookups miss.
        if( Comparer == System.Collections.Comparer.Default )
        {
          do
          {
            // lo + hi cannot overflow here because both are below Count, which fits in an array
            // length.
            middle = ( lo + hi ) / 2;
            int code = key.CompareTo( Keys[ middle ] );
            if( 0 == code )
            {
              return middle;
            }
            else if( code < 0 )
            {
              hi = middle - 1;
            }
            else
            {
              lo = middle + 1;
            }
          }
          while( lo <= hi );
        }
        else
        {
          do
          {
            middle = ( lo + hi ) / 2;
            int code = Comparer.Compare( key, Keys[ middle ] );
            if( 0 == code )
            {
              return middle;
            }
            else if( code < 0 )
            {
              hi = middle - 1;
            }
            else
            {
              lo = middle + 1;
            }
          }
          while( lo <= hi );
        }

        // An empty collection returns -1, which is ~0, so Insert places the first key at index 0.
        return ~lo;
      }

      public void CheckTargetArray( Array array, int arrayIndex )
      {
        if( null == array )
        {
          throw new ArgumentNullException( "array" );
        }
        if( array.Rank > 1 )
        {
          throw new ArgumentException( 
            "Argument cannot be multidimensional.", "array" );
        }
        // Copying nothing from an empty collection to index 0 is allowed even for a zero-length
        // array, which the length checks below would reject.
        if( 0 == arrayIndex && 0 == Count )
        {
          return;
        }
        if( arrayIndex < 0 )
        {
          throw new ArgumentOutOfRangeException( "arrayIndex",
            arrayIndex, "Argument cannot be negative." );
        }
        if( arrayIndex >= array.Length )
        {
          throw new ArgumentException( 
            "Argument must be less than array length.", "arrayIndex" );
        }
        if( Count > array.Length - arrayIndex )
        {
          throw new ArgumentException(
            "Argument section must be large enough for collection.", "array" );
        }
      }

      /// <summary>
      /// Growth doubles the current length, or starts at DefaultCapacity from zero; minimum wins
      /// when larger. Example: length 16 and minimum 17 gives 32.
      /// </summary>
      public void EnsureCapacity( int minimum )
      {
        int capacity = ( Keys.Length == 0 ) ?
          DefaultCapacity : Keys.Length * 2;
        if( capacity < minimum )
        {
          capacity = minimum;
        }

        SetCapacity( capacity );
      }

      public int IndexOfValue( ISceneNode value )
      {
        if( null == value )
        {
          for( int i = 0; i < Count; ++i )
          {
            if( null == Values[ i ] )
            {
              return i;
            }
          }
          return -1;
        }

        for( int i = 0; i < Count; ++i )
        {
          if( value.Equals( Values[ i ] ) )
          {
            return i;
          }
        }
        return -1;
      }

      public void Insert( int index, BaseObject key, Cad.CyVisu.Public.ISceneNode value )
      {
        // Capacity grows only when the arrays are full, so Insert always has one free slot at
        // Count.
        if( Count == Keys.Length )
        {
          EnsureCapacity( Count + 1 );
        }

        // Elements from index onward shift up by one to open the slot; Array.Copy handles the
        // overlapping source and target.
        if( index < Count )
        {
          int length = Count - index;

          Array.Copy( Keys, index, Keys, index + 1, length );
          Array.Copy( Values, index, Values, index + 1, length );
        }

        Keys[ index ] = key;
        Values[ index ] = value;
        Count++;
      }

      public void SetCapacity( int capacity )
      {
        if( capacity == Keys.Length )
        {
          return;
        }

        // A requested capacity of zero still allocates DefaultCapacity slots, so Capacity after
        // TrimToSize on an empty collection reads 16, not 0.
        if( 0 == capacity )
        {
          Keys = new BaseObject[ DefaultCapacity ];
          Values = new Cad.CyVisu.Public.ISceneNode[ DefaultCapacity ];
          return;
        }

        BaseObject[] keys = new BaseObject[ capacity ];
        Cad.CyVisu.Public.ISceneNode[] values = new Cad.CyVisu.Public.ISceneNode[ capacity ];

        // Only the first Count entries are copied; slots past Count are unused.
        Array.Copy( Keys, keys, Count );
        Keys = keys;

        Array.Copy( Values, values, Count );
        Values = values;
      }
    }

    /// <summary>
    /// Enumerators detect modification only by a change in Count; replacing a value or a set that
    /// keeps the count the same goes unnoticed.
    /// </summary>
    [Serializable]
    private sealed class Enumerator :
      IBaseObjectISceneNodeEnumerator, IDictionaryEnumerator
    {
      public BaseObjectISceneNodePair Current
      {
        get
        {
          return Entry;
        }
      }

      object IEnumerator.Current
      {
        get
        {
          return ( DictionaryEntry )Entry;
        }
      }

      public BaseObjectISceneNodePair Entry
    {
      get
      {
          if( ( _index < 0 ) || ( _index >= _data.Count ) )
          {
            throw new InvalidOperationException(
              "Enumerator is not on a collection element." );
          }
          return new BaseObjectISceneNodePair(
            _data.Keys[ _index ],
            _data.Values[ _index ] );
      }
    }

    DictionaryEntry IDictionaryEnumerator.Entry
      {
        get
        {
          return ( DictionaryEntry )Entry;
        }
      }

      public BaseObject Key
    {
      get
      {
          if( ( _index < 0 ) || ( _index >= _data.Count ) )
          {
            throw new InvalidOperationException(
              "Enumerator is not on a collection element." );
          }
          return _data.Keys[ _index ];
        }
      }

      object IDictionaryEnumerator.Key
      {
        get
        {
          return Key;
        }
      }

      public Cad.CyVisu.Public.ISceneNode Value
      {
        get
        {
          if( ( _index < 0 ) || ( _index >= _data.Count ) )
          {
            throw new InvalidOperationException(
              "Enumerator is not on a collection element." );
          }
          return _data.Values[ _index ];
        }
      }

      object IDictionaryEnumerator.Value
      {
        get
        {
          return Value;
        }
      }

    [ SuppressMessage(
      "Microsoft.Performance",
      "CA1811:AvoidUncalledPrivateCode" )
    ]
    internal Enumerator( Data data )
    {
      _data = data;
        // The count captured here serves as the version stamp that MoveNext checks.
        _version = data.Count;
      _index = -1;
    }

      public bool MoveNext()
      {
        if( _version != _data.Count )
        {
          throw new InvalidOperationException(
            "Enumerator invalidated by modification to collection." );
        }
        // The index keeps advancing past the end, so Current throws after MoveNext has returned
        // false.
        return ( ++_index < _version );
      }

      public void Reset()
    {
        // Reset takes a fresh count, so an enumerator invalidated by a change becomes usable
        // again.
        _version = _data.Count;
      _index = -1;
    }

    private readonly Data _data;
      private int _version;
    private int _index;
    }

    [Serializable]
    private sealed class ReadOnlyBaseObjectISceneNodeDictionary :
      BaseObjectISceneNodeDictionary
    {
      [ SuppressMessage(
        "Microsoft.Performance",
        "CA1811:AvoidUncalledPrivateCode" )
      ]
      internal ReadOnlyBaseObjectISceneNodeDictionary( Data data ) :
        base( data )
      {
      }

      public override int Capacity
      {
        get
        {
          return base.Capacity;
        }
        set
        {
          throw new NotSupportedException( 
            "Read-only collections cannot be modified." );
        }
      }

      public override bool IsFixedSize
      {
        get
        {
          return true;
        }
      }

      public override bool IsReadOnly
      {
        get
        {
          return true;
        }
      }

      public override ISceneNode this[ BaseObject key ]
      {
        get
        {
          return base[ key ];
        }
        set
        {
          throw new NotSupportedException( 
            "Read-only collections cannot be modified." );
        }
      }

      public override void Add( BaseObject key, ISceneNode value )
      {
        throw new NotSupportedException( 
          "Read-only collections cannot be modified." );
      }

      public override void Clear()
      {
        throw new NotSupportedException( 
          "Read-only collections cannot be modified." );
      }

      public override object Clone()
      {
        // The clone of a read-only dictionary gets its own Data copy, so it no longer follows the
        // source collection.
        return new ReadOnlyBaseObjectISceneNodeDictionary(
          ( ( BaseObjectISceneNodeDictionary )base.Clone() )._data );
      }

      public override void RemoveAt( int index )
      {
        throw new NotSupportedException( 
          "Read-only collections cannot be modified." );
      }

      public override void SetByIndex( int index, ISceneNode value )
      {
        throw new NotSupportedException(
          "Read-only collections cannot be modified." );
      }

      public override void TrimToSize()
      {
        throw new NotSupportedException(
          "Read-only collections cannot be modified." );
      }

    }

    /// <summary>
    /// A read-only view over the live keys of the shared Data; it reflects later changes to the
    /// dictionary.
    /// </summary>
    [Serializable]
    private sealed class BaseObjectList :
      IBaseObjectList, IList
    {
      [ SuppressMessage(
        "Microsoft.Performance",
        "CA1811:AvoidUncalledPrivateCode" )
      ]
      internal BaseObjectList( Data data )
      {
        _data = data;
      }

      public int Count
      {
        get
        {
          return _data.Count;
        }
      }

      public bool IsReadOnly
      {
        get
        {
          return true;
        }
      }

      public bool IsFixedSize
      {
        get
        {
          return true;
        }
      }

      public bool IsSynchronized
      {
        get
        {
          return false;
        }
      }

      public BaseObject this[ int index ]
      {
        get
        {
          if( index < 0 )
          {
            throw new ArgumentOutOfRangeException( "index", index,
              "Argument cannot be negative." );
          }
          if( index >= _data.Count )
          {
            throw new ArgumentOutOfRangeException( "index", index, 
              "Argument must be less than Count." );
          }

          return _data.Keys[ index ];
        }
        set 
        {
          throw new NotSupportedException( 
            "Read-only collections cannot be modified." );
        }
      }

      object IList.this[ int index ]
      {
        get
        {
          return this[ index ];
        }
        set
        {
          throw new NotSupportedException( 
            "Read-only collections cannot be modified." );
        }
      }

      public object SyncRoot
      {
        get
        {
          return _data;
        }
      }

      public int Add( BaseObject key )
      {
        throw new NotSupportedException( 
          "Read-only collections cannot be modified." );
      }

      int IList.Add( object key )
      {
        throw new NotSupportedException( 
          "Read-only collections cannot be modified." );
      }

      public void Clear()
      {
        throw new NotSupportedException( 
          "Read-only collections cannot be modified." );
      }

      public bool Contains( BaseObject key )
      {
        return ( IndexOf( key ) >= 0 );
      }

      bool IList.Contains( object key )
      {
        return Contains( (BaseObject)key );
      }

      public void CopyTo( BaseObject[] array, int arrayIndex )
      {
        ( ( ICollection )this ).CopyTo( array, arrayIndex );
      }

      void ICollection.CopyTo( System.Array array, int arrayIndex )
      {
        _data.CheckTargetArray( array, arrayIndex );
        Array.Copy( _data.Keys, 0, array, arrayIndex, _data.Count );
      }

      public IBaseObjectEnumerator GetEnumerator()
      {
        return new BaseObjectEnumerator( _data );
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        return (IEnumerator)GetEnumerator();
      }

      public int IndexOf( BaseObject key )
      {
        // A null key is passed straight to BinarySearch, which calls CompareTo on it when the
        // collection is not empty.
        int index = _data.BinarySearch( key );
        if( index < 0 )
        {
          return -1;
        }
        return index;
      }

      int IList.IndexOf( object key )
      {
        return IndexOf( (BaseObject)key );
      }

      public void Insert( int index, BaseObject key )
      {
        throw new NotSupportedException( 
          "Read-only collections cannot be modified." );
      }

      void IList.Insert( int index, object key )
      {
        throw new NotSupportedException( 
          "Read-only collections cannot be modified." );
      }

      public void Remove( BaseObject key )
      {
        throw new NotSupportedException( 
          "Read-only collections cannot be modified." );
      }

      void IList.Remove( object key )
      {
        throw new NotSupportedException( 
          "Read-only collections cannot be modified." );
      }

      public void RemoveAt( int index )
      {
        throw new NotSupportedException( 
          "Read-only collections cannot be modified." );
      }

      private readonly Data _data;
    }

    [Serializable]
    private sealed class BaseObjectEnumerator :
      IBaseObjectEnumerator, IEnumerator
    {
      public BaseObject Current
    {
      get
      {
          if( ( _index < 0 ) || ( _index >= _data.Count ) )
          {
            throw new InvalidOperationException(
              "Enumerator is not on a collection element." );
          }

          return _data.Keys[ _index ];
        }
      }

      object IEnumerator.Current
      {
        get
        {
          return Current;
    }
      }

    [ SuppressMessage(
      "Microsoft.Performance",
      "CA1811:AvoidUncalledPrivateCode" )
    ]
      internal BaseObjectEnumerator( Data data )
    {
      _data = data;
        _version = data.Count;
      _index = -1;
      }

      public bool MoveNext()
      {
        if( _version != _data.Count )
        {
          throw new InvalidOperationException(
            "Enumerator invalidated by modification to collection." );
        }
        return ( ++_index < _version );
      }

      public void Reset()
    {
        _version = _data.Count;
      _index = -1;
      }

    private readonly Data _data;
      private int _version;
    private int _index;
  }

    /// <summary>
    /// A read-only view over the live values in key order; lookups by value are linear scans.
    /// </summary>
    [Serializable]
    private sealed class ISceneNodeList :
      IISceneNodeList, IList
  {
      [ SuppressMessage(
      "Microsoft.Performance",
      "CA1811:AvoidUncalledPrivateCode" )
    ]
      internal ISceneNodeList( Data data )
    {
      _data = data;
        }

      public int Count
        {
          get
          {
          return _data.Count;
        }
      }

      public bool IsReadOnly
      {
        get
        {
          return true;
      }
    }

      public bool IsFixedSize
      {
        get
        {
          return true;
      }
    }

      public bool IsSynchronized
      {
        get
      {
        return false;
      }
    }

      public Cad.CyVisu.Public.ISceneNode this[ int index ]
      {
        get
        {
          if( index < 0 )
          {
            throw new ArgumentOutOfRangeException( "index", index,
              "Argument cannot be negative." );
          }
          if( index >= _data.Count )
          {
            throw new ArgumentOutOfRangeException( "index", index,
              "Argument must be less than Count." );
          }

          return _data.Values[ index ];
        }
        set
        {
          throw new NotSupportedException(
            "Read-only collections cannot be modified." );
        }
      }

      object IList.this[ int index ]
      {
        get
        {
          return this[ index ];
        }
        set
        {
          throw new NotSupportedException( 
            "Read-only collections cannot be modified." );
        }
      }

      public object SyncRoot
      {
        get
        {
          return _data;
        }
      }

      public int Add( Cad.CyVisu.Public.ISceneNode value )
      {
        throw new NotSupportedException( 
          "Read-only collections cannot be modified." );
      }

      int IList.Add( object value )
      {
        throw new NotSupportedException( 
          "Read-only collections cannot be modified." );
      }

      public void Clear()
      {
        throw new NotSupportedException( 
          "Read-only collections cannot be modified." );
      }

      public bool Contains( Cad.CyVisu.Public.ISceneNode value )
      {
        return ( IndexOf( value ) >= 0 );
      }

      bool IList.Contains( object value )
      {
        return Contains( (Cad.CyVisu.Public.ISceneNode)value );
      }

      public void CopyTo( Cad.CyVisu.Public.ISceneNode[] array, int arrayIndex )
      {
        ( ( ICollection )this ).CopyTo( array, arrayIndex );
      }

      void ICollection.CopyTo( Array array, int arrayIndex )
      {
        _data.CheckTargetArray( array, arrayIndex );
        Array.Copy( _data.Values, 0, array, arrayIndex, _data.Count );
      }

      public IISceneNodeEnumerator GetEnumerator()
      {
        return new ISceneNodeEnumerator( _data );
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        return (IEnumerator)GetEnumerator();
      }

      public int IndexOf( Cad.CyVisu.Public.ISceneNode value )
      {
        // Value search is a linear scan returning the first match, since values are not sorted.
        return _data.IndexOfValue( value );
      }

      int IList.IndexOf( object value )
      {
        return IndexOf( (Cad.CyVisu.Public.ISceneNode)value );
      }

      public void Insert( int index, Cad.CyVisu.Public.ISceneNode value )
      {
        throw new NotSupportedException( 
          "Read-only collections cannot be modified." );
      }

      void IList.Insert( int index, object value )
      {
        throw new NotSupportedException( 
          "Read-only collections cannot be modified." );
      }

      public void Remove( Cad.CyVisu.Public.ISceneNode value )
      {
        throw new NotSupportedException( 
          "Read-only collections cannot be modified." );
      }

      void IList.Remove( object value )
      {
        throw new NotSupportedException( 
          "Read-only collections cannot be modified." );
      }

      public void RemoveAt( int index )
      {
        throw new NotSupportedException( 
          "Read-only collections cannot be modified." );
      }

      private readonly Data _data;
  }

    [Serializable]
    private sealed class ISceneNodeEnumerator :
      IISceneNodeEnumerator, IEnumerator
  {
      public Cad.CyVisu.Public.ISceneNode Current
      {
        get
        {
          if( ( _index < 0 ) || ( _index >= _data.Count ) )
          {
            throw new InvalidOperationException(
              "Enumerator is not on a collection element." );
          }

          return _data.Values[ _index ];
        }
      }

      object IEnumerator.Current
      {
        get
        {
          return Current;
      }
    }

      [ SuppressMessage(
      "Microsoft.Performance",
      "CA1811:AvoidUncalledPrivateCode" )
    ]
      internal ISceneNodeEnumerator( Data data )
      {
        _data = data;
        _version = data.Count;
      _index = -1;
    }

      public bool MoveNext()
      {
        if( _version != _data.Count )
        {
          throw new InvalidOperationException(
            "Enumerator invalidated by modification to collection." );
        }
        return ( ++_index < _version );
      }

      public void Reset()
      {
        _version = _data.Count;
      _index = -1;
    }

    private readonly Data _data;
      private int _version;
    private int _index;
    }
    #endregion Implementation
  }
}
