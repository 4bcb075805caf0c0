using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Cad.CyUtil.Collections
{
	/// <summary>A serializable list that can be kept free of duplicates.</summary>
	[Serializable]
	public class BaseList<T> : List<T>, ISerializable, ICloneable, ICopyable<BaseList<T>>
	{
		/// <summary>When true, adding or inserting an element the list already holds throws.</summary>
		public bool IsUnique { get; set; }

		public BaseList()
		{
		}

		public BaseList(int capacity) : base(capacity)
		{
		}

		/// <summary>A shallow copy of the source list, its uniqueness included.</summary>
		public BaseList(BaseList<T> source) : base(source)
		{
			IsUnique = source.IsUnique;
		}

		protected BaseList(SerializationInfo info, StreamingContext context)
		{
			IsUnique = info.GetBoolean("unique");
			AddRange((T[])info.GetValue("items", typeof(T[])));
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("unique", IsUnique);
			info.AddValue("items", ToArray());
		}

		public new void Add(T item)
		{
			CheckUnique(item);
			base.Add(item);
		}

		public new void Insert(int index, T item)
		{
			CheckUnique(item);
			base.Insert(index, item);
		}

		public new void AddRange(IEnumerable<T> items)
		{
			foreach (T item in items)
				Add(item);
		}

		public new T this[int index]
		{
			get { return base[index]; }
			set
			{
				int i = IndexOf(value);
				if (IsUnique && i >= 0 && i != index)
					throw new NotSupportedException("Unique collections cannot contain duplicate elements.");
				base[index] = value;
			}
		}

		private void CheckUnique(T item)
		{
			if (IsUnique && Contains(item))
				throw new NotSupportedException("Unique collections cannot contain duplicate elements.");
		}

		/// <summary>A shallow copy.</summary>
		public virtual object Clone()
		{
			return new BaseList<T>(this);
		}

		/// <summary>A deep copy: cloneable elements are cloned.</summary>
		public virtual object Copy()
		{
			BaseList<T> copy = new BaseList<T>(Count);
			DeepCopyFieldsTo(copy);
			return copy;
		}

		/// <summary>Replaces the destination's elements by copies of this list's.</summary>
		public void CopyValuesTo(BaseList<T> destination)
		{
			if (ReferenceEquals(destination, this))
				return;
			destination.Clear();
			DeepCopyFieldsTo(destination);
		}

		/// <summary>Fills the destination with clones of the elements.</summary>
		protected void DeepCopyFieldsTo(BaseList<T> destination)
		{
			destination.IsUnique = IsUnique;
			foreach (T item in this)
			{
				ICloneable c = item as ICloneable;
				destination.Add(c != null ? (T)c.Clone() : item);
			}
		}
	}

	/// <summary>A serializable dictionary.</summary>
	[Serializable]
	public class BaseDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ICloneable
	{
		public BaseDictionary()
		{
		}

		public BaseDictionary(IDictionary<TKey, TValue> source) : base(source)
		{
		}

		protected BaseDictionary(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>A shallow copy.</summary>
		public virtual object Clone()
		{
			return new BaseDictionary<TKey, TValue>(this);
		}
	}

	/// <summary>A serializable dictionary sorted by key.</summary>
	[Serializable]
	public class BaseSortedDictionary<TKey, TValue> : SortedDictionary<TKey, TValue>, ISerializable
	{
		public BaseSortedDictionary()
		{
		}

		protected BaseSortedDictionary(SerializationInfo info, StreamingContext context)
		{
			TKey[] keys = (TKey[])info.GetValue("keys", typeof(TKey[]));
			TValue[] values = (TValue[])info.GetValue("values", typeof(TValue[]));
			for (int i = 0; i < keys.Length; i++)
				Add(keys[i], values[i]);
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			TKey[] keys = new TKey[Count];
			TValue[] values = new TValue[Count];
			Keys.CopyTo(keys, 0);
			Values.CopyTo(values, 0);
			info.AddValue("keys", keys);
			info.AddValue("values", values);
		}
	}
}

namespace Cad.CyUtil.Collections
{
	/// <summary>A type with a description and a checked state.</summary>
	[Serializable]
	public class CheckableType : ICloneable
	{
		public CheckableType(Type type, string description) : this(type, description, true)
		{
		}

		public CheckableType(Type type, string description, bool isChecked)
		{
			Type = type;
			Description = description;
			Checked = isChecked;
		}

		public Type Type { get; }
		public string Description { get; }
		public bool Checked { get; set; }

		public override string ToString()
		{
			return Description;
		}

		public object Clone()
		{
			return MemberwiseClone();
		}
	}

	/// <summary>A list of checkable types.</summary>
	[Serializable]
	public class CheckableTypeList : BaseList<CheckableType>
	{
		public CheckableTypeList()
		{
		}

		protected CheckableTypeList(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>True if the list holds the type.</summary>
		public bool ContainsType(Type type)
		{
			return Exists(c => c.Type == type);
		}

		/// <summary>Sets the checked state of the type's entries.</summary>
		public void SetCheckedState(Type type, bool isChecked)
		{
			foreach (CheckableType c in this)
			{
				if (c.Type == type)
					c.Checked = isChecked;
			}
		}

		/// <summary>A list of copies of the entries.</summary>
		public override object Copy()
		{
			CheckableTypeList copy = new CheckableTypeList();
			DeepCopyFieldsTo(copy);
			return copy;
		}
	}
}
