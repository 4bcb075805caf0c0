using System;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Type-keyed strings kept in the order they were added; each type stands once.
	/// </summary>
	[Serializable]
	public class TypeStringDictionary : CollList<TypeStringPair>, ITypeStringList
	{
		/// <summary>
		/// Adds the entry; throws if its type stands already.
		/// </summary>
		public override int Add(TypeStringPair entry)
		{
			if (ContainsKey(entry.Key))
			{
				throw new ArgumentException("The type stands in the dictionary already.", "entry");
			}
			return base.Add(entry);
		}

		public void Add(Type key, string value)
		{
			Add(new TypeStringPair(key, value));
		}

		public bool ContainsKey(Type key)
		{
			return IndexOfKey(key) >= 0;
		}

		public int IndexOfKey(Type key)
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

		public new ITypeStringEnumerator GetEnumerator()
		{
			return new TypedEnumerator(this);
		}

		private sealed class TypedEnumerator : Enumerator, ITypeStringEnumerator
		{
			public TypedEnumerator(TypeStringDictionary list) : base(list)
			{
			}

			public TypeStringPair Entry
			{
				get { return Current; }
			}

			public Type Key
			{
				get { return Current.Key; }
			}

			public string Value
			{
				get { return Current.Value; }
			}
		}
	}
}
