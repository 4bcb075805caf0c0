/*
 * Stores ToolConstraint references as a last-in, first-out stack. A private Data object holds the
 * array and a count of used slots, with the bottom at index 0 and the top at Count - 1. Push
 * appends and doubles the array when it is full, Peek and Pop work at Count - 1, and Pop and Clear
 * null out the slots they free. Enumeration, ToArray and CopyTo all yield elements from top to
 * bottom. The enumerator shares the same Data instance and stops working once Count differs from
 * the value it captured.
 */
using System;
using System.Collections;

using NineRays.Obfuscator;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Collection of Objects of type Cad.CyCore.Tools.ToolConstraint implemented using a Stack.;
	/// </summary>
	[Serializable]
	public sealed class ToolConstraintCollStack : Cad.CyCore.Collections.IToolConstraintCollection, ICollection, IEnumerable, ICloneable
	{
		#region [ NotObfuscateAttribute ]
		[NotObfuscateAttribute]
		private readonly Data _data;

		/// <summary>
		/// Holds the array and count apart from the outer class so that the enumerator and SyncRoot
		/// can share the same instance; only slots 0 to Count - 1 hold elements.
		/// </summary>
		[Serializable]
		[NotObfuscateAttribute]
		private sealed class Data
		{
			#region [ NotObfuscateAttribute ]

			[NotObfuscateAttribute]
			public const int DefaultCapacity = 10;
			[NotObfuscateAttribute]
			public Cad.CyCore.Tools.ToolConstraint[] Items;
			[NotObfuscateAttribute]
			public int Count;

			#endregion
			
			/// <summary>
			/// Validates a CopyTo target. The early return for index 0 with Count 0 lets an empty
			/// zero-length array through, which the arrayIndex &gt;= array.Length check would
			/// otherwise reject.
			/// </summary>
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
				if ((arrayIndex == 0) && (Count == 0))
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
				if (Count > (array.Length - arrayIndex))
				{
					throw new ArgumentException("Argument section must be large enough for collection.", "array");
				}
			}

			/// <summary>
			/// Doubles the array, so 10 becomes 20. Every constructor allocates at least
			/// DefaultCapacity slots, so Items.Length is never zero here. Only the first Count
			/// slots are copied.
			/// </summary>
			public void GrowCapacity()
			{
				Cad.CyCore.Tools.ToolConstraint[] destinationArray = new Cad.CyCore.Tools.ToolConstraint[2 * Items.Length];
				Array.Copy(Items, 0, destinationArray, 0, Count);
				Items = destinationArray;
			}
		}
		#endregion

		public ToolConstraintCollStack()
		{
			_data = new Data();
			_data.Items = new Cad.CyCore.Tools.ToolConstraint[Data.DefaultCapacity];
		}

		public ToolConstraintCollStack(int capacity)
		{
			if (capacity < 0)
			{
				throw new ArgumentOutOfRangeException("capacity", capacity, "Argument cannot be negative.");
			}
			// Capacities below DefaultCapacity are raised to it, so 3 becomes 10.
			if (capacity < Data.DefaultCapacity)
			{
				capacity = Data.DefaultCapacity;
			}
			_data = new Data();
			_data.Items = new Cad.CyCore.Tools.ToolConstraint[capacity];
		}

		public ToolConstraintCollStack(Cad.CyCore.Collections.IToolConstraintCollection collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}
			_data = new Data();
			// Allocating at least the source count up front avoids growing during the pushes
			// below. Elements are pushed in enumeration order, so the last one enumerated ends up
			// on top.
			_data.Items = new Cad.CyCore.Tools.ToolConstraint[Math.Max(collection.Count, Data.DefaultCapacity)];
			foreach (Cad.CyCore.Tools.ToolConstraint value in collection)
			{
				Push(value);
			}
		}

		public ToolConstraintCollStack(Cad.CyCore.Tools.ToolConstraint[] array)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}
			_data = new Data();
			_data.Items = new Cad.CyCore.Tools.ToolConstraint[Math.Max(array.Length, Data.DefaultCapacity)];
			foreach (Cad.CyCore.Tools.ToolConstraint value in array)
			{
				Push(value);
			}
		}

		#region [ ICollection, ICloneable implementation ]

		public int Count
		{
			get { return _data.Count; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get { return _data; }
		}

		public void Clear()
		{
			if (_data.Count == 0)
			{
				return;
			}
			// Only used slots are cleared, which releases their references; slots at or above
			// Count are already null because Pop and Clear null every slot they free.
			Array.Clear(_data.Items, 0, _data.Count);
			_data.Count = 0;
		}

		public object Clone()
		{
			// The constructor raises the capacity to at least DefaultCapacity, so cloning an empty
			// stack still gets 10 slots. The clone shares the element references but not the
			// array.
			ToolConstraintCollStack collStack = new ToolConstraintCollStack(_data.Count);
			Array.Copy(_data.Items, 0, collStack._data.Items, 0, _data.Count);
			collStack._data.Count = _data.Count;
			return collStack;
		}

		#endregion

		/// <summary>
		/// Determines whether an Object is present in the Stack;
		/// </summary>
		/// <param name="value">The Object to locate in the Stack.</param>
		/// <returns>true, If the value is present in the Stack; otherwise, false.</returns>
		/// <remarks>This method determines equality using the Object.Equals(Object);
		/// default equality comparer.</remarks>
		public bool Contains(Cad.CyCore.Tools.ToolConstraint value)
		{
			int count = _data.Count;
			Cad.CyCore.Tools.ToolConstraint[] items = _data.Items;
			// Null is handled separately because calling Equals on a null value would throw.
			if (value == null)
			{
				for (int i = 0; i < count; i++)
				{
					if (items[i] == null)
					{
						return true;
					}
				}
				return false;
			}
			for (int j = 0; j < count; j++)
			{
				if (value.Equals(items[j]))
				{
					return true;
				}
			}
			return false;
		}

		public void CopyTo(Cad.CyCore.Tools.ToolConstraint[] array)
		{
			((ICollection) this).CopyTo(array, 0);
		}

		public void CopyTo(Cad.CyCore.Tools.ToolConstraint[] array, int arrayIndex)
		{
			((ICollection)this).CopyTo(array, arrayIndex);
		}

		void ICollection.CopyTo(Array array, int arrayIndex)
		{
			_data.CheckTargetArray(array, arrayIndex);
			// Items runs bottom to top, so the copied range is reversed to put the top first.
			// Pushing A, B, C gives A, B, C in Items and C, B, A in the target.
			Array.Copy(_data.Items, 0, array, arrayIndex, _data.Count);
			Array.Reverse(array, arrayIndex, _data.Count);
		}

		public IToolConstraintEnumerator GetEnumerator()
		{
			return new ToolConstraintCollStackEnumerator(_data);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return (IEnumerator)GetEnumerator();
		}

		/// <summary>
		/// Returns the Object at the top of the Stack without removing it;
		/// </summary>
		/// <returns>The Object at the top of the Stack;.</returns>
		public Cad.CyCore.Tools.ToolConstraint Peek()
		{
			if (_data.Count == 0)
			{
				throw new InvalidOperationException("Collection is empty.");
			}
			return _data.Items[_data.Count - 1];
		}

		/// <summary>
		/// Removes and returns the Object at the top of the Stack;
		/// </summary>
		/// <returns>The Object removed from the top of the Stack;.</returns>
		public Cad.CyCore.Tools.ToolConstraint Pop()
		{
			if (_data.Count == 0)
			{
				throw new InvalidOperationException("Collection is empty.");
			}

			int index;

			index = --_data.Count;
			
			Cad.CyCore.Tools.ToolConstraint[] items = _data.Items;
			Cad.CyCore.Tools.ToolConstraint toolConstraint = items[index];
			// Nulling the vacated slot keeps the array from holding a reference to the popped
			// element and keeps every slot at or above Count null.
			items[index] = null;

			return toolConstraint;
		}

		/// <summary>
		/// Inserts an Object at the top of the Stack;
		/// </summary>
		/// <param name="value">The Object to push onto the Stack.</param>
		public void Push(Cad.CyCore.Tools.ToolConstraint value)
		{
			// Growth happens only when every slot is full, before the write at index Count.
			if (_data.Count == _data.Items.Length)
			{
				_data.GrowCapacity();
			}
			_data.Items[_data.Count++] = value;
		}

		/// <summary>
		/// Copies the Stack to a new array.
		/// </summary>
		/// <returns>A new array containing copies of the elements of the Stack;.</returns>
		public Cad.CyCore.Tools.ToolConstraint[] ToArray()
		{
			Cad.CyCore.Tools.ToolConstraint[] destinationArray = new Cad.CyCore.Tools.ToolConstraint[_data.Count];
			Array.Copy(_data.Items, 0, destinationArray, 0, _data.Count);
			// Reversal gives the same top-first order as enumeration and CopyTo.
			Array.Reverse(destinationArray);
			return destinationArray;
		}

		#region [ Enumerator ]

		[Serializable]
		private sealed class ToolConstraintCollStackEnumerator : IToolConstraintEnumerator, IEnumerator
		{
			private readonly Data _data;

			private int _index;
			private int _version;

			internal ToolConstraintCollStackEnumerator(Data data)
			{
				_data = data;
				// Starting at Count places the enumerator before the top element, so Current
				// throws until MoveNext is called. Count is also kept so that MoveNext can compare
				// against it later.
				_index = _version = data.Count;
			}

			#region [ IEnumerator implementation ]

			public Cad.CyCore.Tools.ToolConstraint Current
			{
				get
				{
					if ((_index < 0) || (_index >= _data.Count))
					{
						throw new InvalidOperationException("Enumerator is not on a collection element.");
					}
					return _data.Items[_index];
				}
			}

			object IEnumerator.Current
			{
				get { return Current; }
			}

			public bool MoveNext()
			{
				// A Push or Pop since creation or Reset changes Count and makes this throw.
				if (_version != _data.Count)
				{
					throw new InvalidOperationException("Enumerator invalidated by modification to collection.");
				}
				// Pre-decrementing walks down from the top. With Count 3 the indexes are 2, 1 and
				// 0, and the next call reaches -1 and returns false.
				return (--_index >= 0);
			}

			public void Reset()
			{
				_index = _version = _data.Count;
			}

			#endregion
		}

		#endregion
	}
}
