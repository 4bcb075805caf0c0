using System;
using System.Collections;

using NineRays.Obfuscator;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Collection of Objects of type Cad.CyCore.Tools.Tool implemented using a Stack.;
	/// </summary>
	[Serializable]
	public class ToolCollStack : Cad.CyCore.Collections.IToolCollection, ICollection, IEnumerable, ICloneable
	{
		#region [ NotObfuscateAttribute ]
		/// <summary>
		/// State lives in a separate Data object so the enumerator can share the live Items and
		/// Count instead of a snapshot.
		/// </summary>
		[NotObfuscateAttribute]
		private readonly Data _data;

		[Serializable]
		[NotObfuscateAttribute]
		private sealed class Data
		{
			#region [ NotObfuscateAttribute ]

			[NotObfuscateAttribute]
			public const int DefaultCapacity = 10;
			[NotObfuscateAttribute]
			public Cad.CyCore.Tools.Tool[] Items;
			[NotObfuscateAttribute]
			public int Count;

			#endregion
			
			/// <summary>
			/// Validates a CopyTo target. Copying an empty stack to index 0 is accepted even into a
			/// zero-length array, before the range checks run.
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
				// The slice from arrayIndex must fit all items. For example, Length 5, arrayIndex
				// 3 and Count 3 throws, because 3 > 5 - 3.
				if (Count > (array.Length - arrayIndex))
				{
					throw new ArgumentException("Argument section must be large enough for collection.", "array");
				}
			}

			/// <summary>
			/// Doubles the capacity, so 10 becomes 20, with a floor of DefaultCapacity. Only the first Count slots are copied, since
			/// slots above Count are unused.
			/// </summary>
			public void GrowCapacity()
			{
				Cad.CyCore.Tools.Tool[] destinationArray = new Cad.CyCore.Tools.Tool[Math.Max(2 * Items.Length, DefaultCapacity)];
				Array.Copy(Items, 0, destinationArray, 0, Count);
				Items = destinationArray;
			}
		}
		#endregion

		public ToolCollStack()
		{
			_data = new Data();
			_data.Items = new Cad.CyCore.Tools.Tool[Data.DefaultCapacity];
		}

		public ToolCollStack(int capacity)
		{
			if (capacity < 0)
			{
				throw new ArgumentOutOfRangeException("capacity", capacity, "Argument cannot be negative.");
			}
			// Requests below the default are raised to 10, so a capacity of 3 still allocates 10
			// slots.
			if (capacity < Data.DefaultCapacity)
			{
				capacity = Data.DefaultCapacity;
			}
			_data = new Data();
			_data.Items = new Cad.CyCore.Tools.Tool[capacity];
		}

		public ToolCollStack(Cad.CyCore.Collections.IToolCollection collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}
			_data = new Data();
			_data.Items = new Cad.CyCore.Tools.Tool[collection.Count];
			// Items are pushed in enumeration order, so the last item enumerated ends up on top.
			foreach (Cad.CyCore.Tools.Tool value in collection)
			{
				Push(value);
			}
		}

		public ToolCollStack(Cad.CyCore.Tools.Tool[] array)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}
			_data = new Data();
			_data.Items = new Cad.CyCore.Tools.Tool[array.Length];
			foreach (Cad.CyCore.Tools.Tool value in array)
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
			// Used slots are nulled so the stack no longer holds references to removed tools.
			Array.Clear(_data.Items, 0, _data.Count);
			_data.Count = 0;
		}

		public object Clone()
		{
			// The clone gets capacity max(Count, 10). Array.Copy copies references, so both stacks
			// share the same Tool objects.
			ToolCollStack collStack = new ToolCollStack(_data.Count);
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
		public bool Contains(Cad.CyCore.Tools.Tool value)
		{
			int count = _data.Count;
			Cad.CyCore.Tools.Tool[] items = _data.Items;
			// Null is matched by reference so that Equals is never called on a null value.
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

		public void CopyTo(Cad.CyCore.Tools.Tool[] array)
		{
			((ICollection) this).CopyTo(array, 0);
		}

		public void CopyTo(Cad.CyCore.Tools.Tool[] array, int arrayIndex)
		{
			((ICollection)this).CopyTo(array, arrayIndex);
		}

		void ICollection.CopyTo(Array array, int arrayIndex)
		{
			_data.CheckTargetArray(array, arrayIndex);
			Array.Copy(_data.Items, 0, array, arrayIndex, _data.Count);
			// Items are stored bottom-first, so the copied slice is reversed to give top-first
			// order. For example, stored [a,b,c] is written as [c,b,a].
			Array.Reverse(array, arrayIndex, _data.Count);
		}

		public IToolEnumerator GetEnumerator()
		{
			return new ToolCollStackEnumerator(_data);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return (IEnumerator)GetEnumerator();
		}

		/// <summary>
		/// Returns the Object at the top of the Stack without removing it;
		/// </summary>
		/// <returns>The Object at the top of the Stack;.</returns>
		public Cad.CyCore.Tools.Tool Peek()
		{
			if (_data.Count == 0)
			{
				throw new InvalidOperationException("Collection is empty.");
			}
			// The top of the stack is always the slot at Count - 1.
			return _data.Items[_data.Count - 1];
		}

		/// <summary>
		/// Removes and returns the Object at the top of the Stack;
		/// </summary>
		/// <returns>The Object removed from the top of the Stack;.</returns>
		public Cad.CyCore.Tools.Tool Pop()
		{
			if (_data.Count == 0)
			{
				throw new InvalidOperationException("Collection is empty.");
			}

			int index;

			index = --_data.Count;
			
			Cad.CyCore.Tools.Tool[] items = _data.Items;
			Cad.CyCore.Tools.Tool tool = items[index];
			// The popped slot is cleared so the array does not keep the reference alive.
			items[index] = null;

			return tool;
		}

		/// <summary>
		/// Inserts an Object at the top of the Stack;
		/// </summary>
		/// <param name="value">The Object to push onto the Stack.</param>
		public void Push(Cad.CyCore.Tools.Tool value)
		{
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
		public Cad.CyCore.Tools.Tool[] ToArray()
		{
			Cad.CyCore.Tools.Tool[] destinationArray = new Cad.CyCore.Tools.Tool[_data.Count];
			Array.Copy(_data.Items, 0, destinationArray, 0, _data.Count);
			// Reversal gives top-first order, matching CopyTo and enumeration.
			Array.Reverse(destinationArray);
			return destinationArray;
		}

		#region [ Enumerator ]

		[Serializable]
		private sealed class ToolCollStackEnumerator : IToolEnumerator, IEnumerator
		{
			private readonly Data _data;

			private int _index;
			private int _version;

			internal ToolCollStackEnumerator(Data data)
			{
				_data = data;
				// The index starts one past the top, so Current throws until the first MoveNext
				// call.
				_index = _version = data.Count;
			}

			#region [ IEnumerator implementation ]

			public Cad.CyCore.Tools.Tool Current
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
				// Modification is detected only through a change in Count.
				if (_version != _data.Count)
				{
					throw new InvalidOperationException("Enumerator invalidated by modification to collection.");
				}
				// The index is decremented before the test, so enumeration walks from Count - 1
				// down to 0.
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
