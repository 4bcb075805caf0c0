/*
 * Keeps V2DBoundingBox entries in the inherited CollList; the new GetEnumerator returns an
 * IV2DBoundingBoxEnumerator that ends, without throwing, once the count changes.
 */
using System;
using Cad.CyCore.V2D;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Typed list of V2DBoundingBox.
	/// </summary>
	[Serializable]
	public class V2DBoundingBoxCollList : CollList<V2DBoundingBox>, IV2DBoundingBoxCollList
	{
		public new IV2DBoundingBoxEnumerator GetEnumerator()
		{
			return new TypedEnumerator(this);
		}

		private sealed class TypedEnumerator : Enumerator, IV2DBoundingBoxEnumerator
		{
			public TypedEnumerator(V2DBoundingBoxCollList list) : base(list)
			{
			}
		}
	}
}
