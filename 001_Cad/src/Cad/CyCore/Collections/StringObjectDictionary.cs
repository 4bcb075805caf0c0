using System;
using System.Collections.Generic;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// String-keyed objects kept in the order they were added; each key stands once.
	/// </summary>
	[Serializable]
	public class StringObjectDictionary : CollList<StringObjectPair>, IStringObjectList
	{
		/// <summary>
		/// The values in the order of their entries.
		/// </summary>
		public List<object> Values
		{
			get
			{
				List<object> values = new List<object>(Count);
				foreach (StringObjectPair p in this)
				{
					values.Add(p.Value);
				}
				return values;
			}
		}

		/// <summary>
		/// Adds the entry; throws if its key stands already.
		/// </summary>
		public override int Add(StringObjectPair entry)
		{
			if (ContainsKey(entry.Key))
			{
				throw new ArgumentException("The key stands in the dictionary already.", "entry");
			}
			return base.Add(entry);
		}

		public bool ContainsKey(string key)
		{
			return IndexOfKey(key) >= 0;
		}

		public int IndexOfKey(string key)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].Key == key)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// The value stored under the key, or null.
		/// </summary>
		public object GetByKey(string key)
		{
			int i = IndexOfKey(key);
			return i < 0 ? null : this[i].Value;
		}

		/// <summary>
		/// Index of the first entry holding the value, or -1.
		/// </summary>
		public int IndexOfValue(object value)
		{
			for (int i = 0; i < Count; i++)
			{
				if (Equals(this[i].Value, value))
				{
					return i;
				}
			}
			return -1;
		}

		public new IStringObjectEnumerator GetEnumerator()
		{
			return new TypedEnumerator(this);
		}

		private sealed class TypedEnumerator : Enumerator, IStringObjectEnumerator
		{
			public TypedEnumerator(StringObjectDictionary list) : base(list)
			{
			}

			public StringObjectPair Entry
			{
				get { return Current; }
			}

			public string Key
			{
				get { return Current.Key; }
			}

			public object Value
			{
				get { return Current.Value; }
			}
		}
	}
}
