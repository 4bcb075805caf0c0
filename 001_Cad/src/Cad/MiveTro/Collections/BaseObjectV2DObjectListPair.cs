/*
 * Pairs a BaseObject key with a V2DObjectList value as a value type and converts it both ways to
 * the non-generic DictionaryEntry, explicitly or implicitly. Equality and hashing use both halves,
 * so two pairs match only when their keys and their lists both compare equal.
 */
using System;
using Cad.MiveTro.V2D;
using Cad.CyCore;
using Cad.CyCore.V2D;

namespace Cad.MiveTro.Collections
{
  [Serializable]
  public struct BaseObjectV2DObjectListPair
  {
    private BaseObject _key;
    private Cad.CyCore.V2D.V2DObjectList _value;

    /// <summary>
    /// The key must be non-null here, but the value may be null; a default-constructed pair skips
    /// this check and has a null key.
    /// </summary>
    public BaseObjectV2DObjectListPair(BaseObject key, Cad.CyCore.V2D.V2DObjectList value)
    {
      if (key == null)
        throw new ArgumentNullException(nameof(key));
      this._key = key;
      this._value = value;
    }

    public BaseObject Key
    {
      get => this._key;
      set => this._key = value ?? throw new ArgumentNullException(nameof(value));
    }

    public V2DObjectList Value
    {
      get => this._value;
      set => this._value = value;
    }

    public override bool Equals(object obj)
    {
      // A boxed pair is unwrapped and compared field by field; null or any other type gives false.
      return obj != null && (!(obj is BaseObjectV2DObjectListPair other) ? false : this.Equals(other));
    }

    public bool Equals(BaseObjectV2DObjectListPair pair)
    {
      // object.Equals handles null keys on either side; a null Value matches only another null
      // Value.
      return !object.Equals((object) this.Key, (object) pair.Key) ? false : this.Value == null ? pair.Value == null : this.Value.Equals((object) pair.Value);
    }

    public static bool Equals(BaseObjectV2DObjectListPair lhs, BaseObjectV2DObjectListPair rhs)
    {
      return lhs.Equals(rhs);
    }

    public override int GetHashCode()
    {
      // Each null part adds 0, so a pair with both parts null hashes to 0; otherwise the key and
      // value hashes are XORed.
      int num = 0;
      if (this.Key != null)
        num = this.Key.GetHashCode();
      if (this.Value != null)
        num ^= this.Value.GetHashCode();
      return num;
    }

    public static BaseObjectV2DObjectListPair FromDictionaryEntry(
      System.Collections.DictionaryEntry entry)
    {
      // Starting from the default pair lets a null entry key stay null instead of reaching the Key
      // setter's null check; a key or value of the wrong type throws InvalidCastException.
      BaseObjectV2DObjectListPair objectListPair = new BaseObjectV2DObjectListPair();
      if (entry.Key != null)
        objectListPair.Key = (BaseObject) entry.Key;
      if (entry.Value != null)
        objectListPair.Value = (V2DObjectList) entry.Value;
      return objectListPair;
    }

    public static System.Collections.DictionaryEntry ToDictionaryEntry(
      BaseObjectV2DObjectListPair pair)
    {
      System.Collections.DictionaryEntry dictionaryEntry = new System.Collections.DictionaryEntry();
      if (pair.Key != null)
        dictionaryEntry.Key = (object) pair.Key;
      // The value is copied even when it is null.
      dictionaryEntry.Value = (object) pair.Value;
      return dictionaryEntry;
    }

    public static bool operator ==(BaseObjectV2DObjectListPair lhs, BaseObjectV2DObjectListPair rhs)
    {
      return lhs.Equals(rhs);
    }

    public static bool operator !=(BaseObjectV2DObjectListPair lhs, BaseObjectV2DObjectListPair rhs)
    {
      return !lhs.Equals(rhs);
    }

    public static implicit operator BaseObjectV2DObjectListPair(
      System.Collections.DictionaryEntry entry)
    {
      return BaseObjectV2DObjectListPair.FromDictionaryEntry(entry);
    }

    public static implicit operator System.Collections.DictionaryEntry(
      BaseObjectV2DObjectListPair pair)
    {
      return BaseObjectV2DObjectListPair.ToDictionaryEntry(pair);
    }
  }
}
