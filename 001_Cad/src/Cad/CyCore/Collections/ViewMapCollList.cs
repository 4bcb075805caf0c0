/*
 * Keeps IViewMap entries in the inherited CollList and enumerates them through
 * IIViewMapEnumerator, which ends once the list's count changes.
 */
using System;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Typed list of IViewMap.
	/// </summary>
	[Serializable]
	public class ViewMapCollList : CollList<IViewMap>, IIViewMapCollList
	{
		public new IIViewMapEnumerator GetEnumerator()
		{
			return new TypedEnumerator(this);
		}

		private sealed class TypedEnumerator : Enumerator, IIViewMapEnumerator
		{
			public TypedEnumerator(ViewMapCollList list) : base(list)
			{
			}
		}
	}
}
