/*
 * Keeps Type entries in a CollList, adds GetRange to copy a slice into a new TypeList, and
 * enumerates through the typed ITypeEnumerator.
 */
using System;
using System.Collections.Generic;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Typed list of Type.
	/// </summary>
	[Serializable]
	public class TypeList : CollList<Type>, ITypeList
	{
		public TypeList()
		{
		}

		public TypeList(int capacity) : base(capacity)
		{
		}

		public TypeList(IEnumerable<Type> collection) : base(collection)
		{
		}

		public TypeList GetRange(int index, int count)
		{
			TypeList range = new TypeList(count);
			// Copies positions index through index+count-1 by Add into a list whose IsUnique
			// starts false; index 2 and count 3 take elements 2, 3 and 4, and a slice past the end
			// throws from the indexer.
			for (int i = index; i < index + count; i++)
			{
				range.Add(this[i]);
			}
			return range;
		}

		public new ITypeEnumerator GetEnumerator()
		{
			return new TypedEnumerator(this);
		}

		private sealed class TypedEnumerator : Enumerator, ITypeEnumerator
		{
			public TypedEnumerator(TypeList list) : base(list)
			{
			}
		}
	}
}
