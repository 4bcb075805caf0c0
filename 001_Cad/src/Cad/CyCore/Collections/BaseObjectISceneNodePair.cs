using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

using Cad;
using Cad.CyVisu;
using Cad.CyVisu.Public;

namespace Cad.CyCore.Collections
{
  /// <summary>
  /// This structure implements an object pair with BaseObject as its key and
  /// ISceneNode as its value.
  /// </summary>
  [ Serializable ]
  public struct BaseObjectISceneNodePair
  {
    #region Construction
    /// <summary>
    /// Initializes a new instance of the BaseObjectISceneNodePair structure
    /// with the specified key and value.
    /// </summary>
    /// <param name="key">
    /// The object defined in each key/value pair.
    /// </param>
    /// <param name="value">
    /// The definition associated with key.
    /// </param>
    public BaseObjectISceneNodePair(
      BaseObject key,
      ISceneNode value )
    {
        // A pair built through this constructor always has a key; only the default struct can hold
        // a null one.
        if( null == key )
        {
          throw new ArgumentNullException( "key" );
        }
        _key = key;
        _value = value;
      }
    #endregion Construction

    #region Public Properties
    /// <summary>
    /// Gets or sets the object in the key/value pair.
    /// </summary>
    /// <returns>
    /// A BaseObject that is the key of the BaseObjectISceneNodePair.
    /// </returns>
    public BaseObject Key
    {
        get
        {
          return _key;
        }
        set
        {
          if( null == value )
          {
            throw new ArgumentNullException( "value" );
          }
          _key = value;
        }
    }

    /// <summary>
    /// Gets or sets the value in the key/value pair.
    /// </summary>
    /// <returns>
    /// An ISceneNode that is the value of the BaseObjectISceneNodePair.
    /// </returns>
    public ISceneNode Value
    {
      get
      {
        return _value;
      }
      set
      {
        _value = value;
      }
    }
    #endregion Public Properties

    #region Public Methods
    /// <summary>
    /// Indicates whether this structure and a specified object are equal.
    /// </summary>
    /// <param name="obj">
    /// Another object to compare to.
    /// </param>
    /// <returns>
    /// true if obj and this structure are the same type and represent the same value;
    /// otherwise, false.
    /// </returns>
    public override bool Equals(
      Object obj )
    {
        if( null == obj )
      {
        return false;
      }
      // Boxed pairs of other types, including DictionaryEntry, compare unequal even though an
      // implicit conversion exists.
      if( !( obj is BaseObjectISceneNodePair ) )
      {
        return false;
      }
        return Equals( (BaseObjectISceneNodePair)obj );
    }

    /// <summary>
    /// Indicates whether this structure and another specified BaseObjectISceneNodePair 
    /// structure are equal.
    /// </summary>
    /// <param name="pair">Another pair to compare to.</param>
    /// <returns>true if pair and this instance are the same type and represent the same
    /// value; otherwise, false.</returns>
    public bool Equals(
      BaseObjectISceneNodePair pair )
    {
        // A default-constructed pair has a null key, which equals only another null key.
        if( null == Key ? null != pair.Key : !Key.Equals( pair.Key ) )
        {
            return false;
        }
        // Two pairs with null values are equal when their keys match; a null value never equals a
        // non-null one.
        if( null == Value )
        {
            return ( null == pair.Value );
        }
      return Value.Equals( pair.Value );
    }

    /// <summary>
    /// Indicates whether two structures are equal.
    /// </summary>
    /// <param name="lhs">
    /// The structure on the left side of the equality operator.
    /// </param>
    /// <param name="rhs">
    /// The structure on the right side of the equality operator.
    /// </param>
    /// <returns>
    /// true if lhs equals rhs; otherwise, false.
    /// </returns>
    public static bool Equals(
      BaseObjectISceneNodePair lhs,
    BaseObjectISceneNodePair rhs)
    {
        return lhs.Equals( rhs );
    }

    /// <summary>
    /// Returns the hash code for this structure.
    /// </summary>
    /// <returns>
    /// An 32-bit signed integer hash code.
    /// </returns>
    public override int GetHashCode()
    {
      // Keys and values are combined with XOR, so a pair whose key and value hash alike gives
      // zero; a null key or value contributes nothing.
      int result = 0;
        if( null != Key )
      {
          result= Key.GetHashCode();
        }
        if( null != Value )
        {
            result^= Value.GetHashCode();
      }
      return result;
    }

    /// <summary>
    /// Converts the value of a specified DictionaryEntry to an equivalent 
    /// BaseObjectISceneNodePair value.
    /// </summary>
    /// <param name="entry">The entry to convert.</param>
    /// <returns>A BaseObjectISceneNodePair that is equivalent to entry.</returns>
    public static BaseObjectISceneNodePair FromDictionaryEntry(
      DictionaryEntry entry )
    {
          // The default struct has a null key, so an entry with a null Key yields a pair whose Key
          // is null; Equals treats such a pair as equal only to another with a null key.
          BaseObjectISceneNodePair result = new BaseObjectISceneNodePair();
          if( null != entry.Key )
          {
          // The cast throws InvalidCastException when the entry key is not a BaseObject; the Key
          // setter rejects null, hence the check above.
          result.Key = (BaseObject)entry.Key;
          }
          if( null != entry.Value )
          {
            result.Value = (ISceneNode)entry.Value;
          }
          return result;
      }

    /// <summary>
    /// Converts the value of a specified BaseObjectISceneNodePair to an equivalent 
    /// DictionaryEntry value.
    /// </summary>
    /// <param name="pair">The pair to convert.</param>
    /// <returns>A DictionaryEntry that is equivalent to pair.</returns>
    public static DictionaryEntry ToDictionaryEntry(
      BaseObjectISceneNodePair pair )
    {
        DictionaryEntry result = new DictionaryEntry();
        // A null key is left unset so the entry keeps its default null key instead of failing.
        if( null != pair.Key )
      {
          result.Key = pair.Key;
        }
      result.Value = pair.Value;
      return result;
      }

    /// <summary>
    /// Implements the operator ==.
    /// </summary>
    /// <param name="lhs">
    /// The structure on the left side of the equality operator.
    /// </param>
    /// <param name="rhs">
    /// The structure on the right side of the equality operator.
    /// </param>
    /// <returns>
    /// true if lhs equals rhs; otherwise, false.
    /// </returns>
    public static bool operator ==(
      BaseObjectISceneNodePair lhs,
      BaseObjectISceneNodePair rhs )
    {
        return lhs.Equals( rhs );
    }

    /// <summary>
    /// Implements the operator !=.
    /// </summary>
    /// <param name="lhs">
    /// The structure on the left side of the equality operator.
    /// </param>
    /// <param name="rhs">
    /// The structure on the right side of the equality operator.
    /// </param>
    /// <returns>
    /// true if lhs does not equal rhs; otherwise, false.
    /// </returns>
    public static bool operator !=(
      BaseObjectISceneNodePair lhs,
      BaseObjectISceneNodePair rhs )
    {
        return !lhs.Equals( rhs );
    }

    /// <summary>
    /// Defines an implicit conversion of a DictionaryEntry to a 
    /// BaseObjectISceneNodePair.
    /// </summary>
    /// <param name="entry">The entry to assign a BaseObjectISceneNodePair to.</param>
    /// <returns>A BaseObjectISceneNodePair.</returns>
    public static implicit operator BaseObjectISceneNodePair(
      DictionaryEntry entry )
    {
        return FromDictionaryEntry( entry );
    }

    /// <summary>
    /// Defines an implicit conversion of a BaseObjectISceneNodePair to a 
    /// DictionaryEntry.
    /// </summary>
    /// <param name="pair">The pair to assign a DictionaryEntry to.</param>
    /// <returns>A DictionaryEntry.</returns>
    public static implicit operator DictionaryEntry(
      BaseObjectISceneNodePair pair )
    {
        return ToDictionaryEntry( pair );
    }
    #endregion Public Methods

    #region Implementation
    private BaseObject _key;
    private ISceneNode _value;
    #endregion Implementation
  }
}
