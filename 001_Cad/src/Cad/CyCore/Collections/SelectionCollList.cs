/*
 * Keeps Selection entries in the inherited CollList; the new GetEnumerator returns an
 * ISelectionEnumerator that walks them by index and stops if the count changes.
 */
using System;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Typed list of Selection.
	/// </summary>
	[Serializable]
	public class SelectionCollList : CollList<Selection>, ISelectionList
	{
		public new ISelectionEnumerator GetEnumerator()
		{
			return new TypedEnumerator(this);
		}

		private sealed class TypedEnumerator : Enumerator, ISelectionEnumerator
		{
			public TypedEnumerator(SelectionCollList list) : base(list)
			{
			}
		}
	}
}
