using System;
using System.Collections;
using System.Collections.Generic;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Base of the typed lists (TypeList, GuidCollList, ...), in the pattern of BaseObjectCollList:
	/// changers are virtual, IsUnique refuses duplicates, ReadOnly gives a live view that refuses changes.
	/// </summary>
	[Serializable]
	public class CollList<T> : IList, IEnumerable<T>, ICloneable
	{
		private List<T> items;
		private bool readOnly;
		private bool isUnique;

		public CollList()
		{
			items = new List<T>();
		}

		public CollList(int capacity)
		{
			items = new List<T>(capacity);
		}

		public CollList(IEnumerable<T> collection)
		{
			items = new List<T>(collection);
		}

		public int Count
		{
			get { return items.Count; }
		}

		public bool IsFixedSize
		{
			get { return readOnly; }
		}

		public bool IsReadOnly
		{
			get { return readOnly; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		/// <summary>
		/// Shared by a list and its read-only views.
		/// </summary>
		public object SyncRoot
		{
			get { return items; }
		}

		/// <summary>
		/// When true, adding or setting an element the list holds already throws. Switching it on checks the held elements.
		/// </summary>
		public virtual bool IsUnique
		{
			get { return isUnique; }
			set
			{
				if (value && !isUnique)
				{
					for (int i = 1; i < items.Count; i++)
					{
						CheckUnique(items[i], i, i);
					}
				}
				isUnique = value;
			}
		}

		public virtual T this[int index]
		{
			get { return items[index]; }
			set
			{
				CheckWrite();
				CheckUnique(value, index, items.Count);
				items[index] = value;
			}
		}

		object IList.this[int index]
		{
			get { return this[index]; }
			set { this[index] = (T)value; }
		}

		public virtual int Add(T value)
		{
			CheckWrite();
			CheckUnique(value, -1, items.Count);
			items.Add(value);
			return items.Count - 1;
		}

		int IList.Add(object value)
		{
			return Add((T)value);
		}

		/// <summary>
		/// Adds the elements without going through Add.
		/// </summary>
		public void AddRange(IEnumerable<T> collection)
		{
			CheckWrite();
			foreach (T value in new List<T>(collection))
			{
				CheckUnique(value, -1, items.Count);
				items.Add(value);
			}
		}

		public virtual void Clear()
		{
			CheckWrite();
			items.Clear();
		}

		public bool Contains(T value)
		{
			return items.Contains(value);
		}

		bool IList.Contains(object value)
		{
			return value is T && Contains((T)value);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			items.CopyTo(array, arrayIndex);
		}

		void ICollection.CopyTo(Array array, int index)
		{
			((ICollection)items).CopyTo(array, index);
		}

		public T Find(Predicate<T> match)
		{
			return items.Find(match);
		}

		public Enumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public int IndexOf(T value)
		{
			return items.IndexOf(value);
		}

		int IList.IndexOf(object value)
		{
			return value is T ? IndexOf((T)value) : -1;
		}

		public virtual void Insert(int index, T value)
		{
			CheckWrite();
			CheckUnique(value, -1, items.Count);
			items.Insert(index, value);
		}

		void IList.Insert(int index, object value)
		{
			Insert(index, (T)value);
		}

		public virtual void Remove(T value)
		{
			CheckWrite();
			items.Remove(value);
		}

		void IList.Remove(object value)
		{
			if (value is T)
			{
				Remove((T)value);
			}
		}

		public virtual void RemoveAt(int index)
		{
			CheckWrite();
			items.RemoveAt(index);
		}

		/// <summary>
		/// Sorts by the elements' own order (IComparable).
		/// </summary>
		public virtual void Sort()
		{
			CheckWrite();
			items.Sort();
		}

		public T[] ToArray()
		{
			return items.ToArray();
		}

		/// <summary>
		/// Shallow copy of the same type; the copy can be changed even if this is a read-only view.
		/// </summary>
		public virtual object Clone()
		{
			CollList<T> copy = (CollList<T>)MemberwiseClone();
			copy.items = new List<T>(items);
			copy.readOnly = false;
			return copy;
		}

		/// <summary>
		/// Fills target with clones of the elements (those that aren't ICloneable as they are) and returns it.
		/// </summary>
		protected L DeepCopy<L>(L target) where L : CollList<T>
		{
			foreach (T item in items)
			{
				ICloneable c = item as ICloneable;
				target.items.Add(c != null ? (T)c.Clone() : item);
			}
			return target;
		}

		/// <summary>
		/// A live view of the list that refuses changes.
		/// </summary>
		protected static L ReadOnly<L>(L list) where L : CollList<T>
		{
			L view = (L)list.MemberwiseClone();
			view.readOnly = true;
			return view;
		}

		private void CheckWrite()
		{
			if (readOnly)
			{
				throw new NotSupportedException("The list is read-only.");
			}
		}

		/// <summary>
		/// Throws if IsUnique and the value stands in the first <paramref name="count"/> elements other than at <paramref name="index"/>.
		/// </summary>
		private void CheckUnique(T value, int index, int count)
		{
			if (!isUnique)
			{
				return;
			}
			int i = items.IndexOf(value, 0, count);
			if (i >= 0 && i != index)
			{
				throw new NotSupportedException("Unique collections cannot contain duplicate elements.");
			}
		}

		/// <summary>
		/// Enumerator that ends (without throwing) once the list's count changes.
		/// </summary>
		public class Enumerator : IEnumerator<T>
		{
			private readonly CollList<T> list;
			private int count;
			private int index;

			public Enumerator(CollList<T> list)
			{
				this.list = list;
				Reset();
			}

			public T Current
			{
				get
				{
					if ((uint)index >= (uint)list.Count)
					{
						throw new InvalidOperationException("Enumerator is not on a collection element.");
					}
					return list.items[index];
				}
			}

			object IEnumerator.Current
			{
				get { return Current; }
			}

			public bool MoveNext()
			{
				return count == list.Count && ++index < count;
			}

			public void Reset()
			{
				count = list.Count;
				index = -1;
			}

			public void Dispose()
			{
			}
		}
	}
}
