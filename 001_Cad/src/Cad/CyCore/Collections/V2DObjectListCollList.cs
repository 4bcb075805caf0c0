/*
 * Keeps V2DObjectList entries in the inherited CollList; GetEnumerator hides the base one and
 * returns an IV2DObjectListEnumerator over the same entries.
 */
using System;
using Cad.CyCore.V2D;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Typed list of V2DObjectList.
	/// </summary>
	[Serializable]
	public class V2DObjectListCollList : CollList<V2DObjectList>, IV2DObjectListList
	{
		public new IV2DObjectListEnumerator GetEnumerator()
		{
			return new TypedEnumerator(this);
		}

		private sealed class TypedEnumerator : Enumerator, IV2DObjectListEnumerator
		{
			public TypedEnumerator(V2DObjectListCollList list) : base(list)
			{
			}
		}
	}
}
