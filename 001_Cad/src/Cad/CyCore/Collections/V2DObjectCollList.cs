using System;
using Cad.CyCore.V2D;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Typed list of V2DObject.
	/// </summary>
	[Serializable]
	public class V2DObjectCollList : CollList<V2DObject>, IV2DObjectList
	{
		public V2DObjectCollList()
		{
		}

		public V2DObjectCollList(int capacity) : base(capacity)
		{
		}

		public new IV2DObjectEnumerator GetEnumerator()
		{
			return new TypedEnumerator(this);
		}

		private sealed class TypedEnumerator : Enumerator, IV2DObjectEnumerator
		{
			public TypedEnumerator(V2DObjectCollList list) : base(list)
			{
			}
		}
	}
}
