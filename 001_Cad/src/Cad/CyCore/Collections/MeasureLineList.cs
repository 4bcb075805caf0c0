/*
 * Stores BMeasureLine entries with the inherited CollList storage and checks; GetEnumerator hides
 * the base one to return an IMeasureLineEnumerator over the same list.
 */
using System;
using Cad.MiveTro.Measurement;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Typed list of BMeasureLine.
	/// </summary>
	[Serializable]
	public class MeasureLineList : CollList<BMeasureLine>, IMeasureLineList
	{
		public new IMeasureLineEnumerator GetEnumerator()
		{
			return new TypedEnumerator(this);
		}

		private sealed class TypedEnumerator : Enumerator, IMeasureLineEnumerator
		{
			public TypedEnumerator(MeasureLineList list) : base(list)
			{
			}
		}
	}
}
