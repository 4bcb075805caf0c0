using System;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Typed list of ViewMan.
	/// </summary>
	[Serializable]
	public class ViewManCollList : CollList<ViewMan>, IViewManCollList
	{
		public new IViewManEnumerator GetEnumerator()
		{
			return new TypedEnumerator(this);
		}

		private sealed class TypedEnumerator : Enumerator, IViewManEnumerator
		{
			public TypedEnumerator(ViewManCollList list) : base(list)
			{
			}
		}
	}
}
