using System;
using System.Collections.Generic;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Typed list of Guid.
	/// </summary>
	[Serializable]
	public class GuidCollList : CollList<Guid>, IGuidList
	{
		public GuidCollList()
		{
		}

		public GuidCollList(int capacity) : base(capacity)
		{
		}

		public GuidCollList(IEnumerable<Guid> collection) : base(collection)
		{
		}

		/// <summary>
		/// A live view of the list that refuses changes.
		/// </summary>
		public static GuidCollList ReadOnly(GuidCollList list)
		{
			return ReadOnly<GuidCollList>(list);
		}

		public new IGuidEnumerator GetEnumerator()
		{
			return new TypedEnumerator(this);
		}

		private sealed class TypedEnumerator : Enumerator, IGuidEnumerator
		{
			public TypedEnumerator(GuidCollList list) : base(list)
			{
			}
		}
	}
}
