using System;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Typed list of ViewMan.
	/// </summary>
	[Serializable]
	public class ViewManCollList : CollList<ViewMan>, IViewManCollList
	{
		/// <summary>
		/// The view manager of the given ViewManGuid, or null.
		/// </summary>
		public ViewMan this[Guid key]
		{
			get { return Find(v => v.ViewManGuid == key); }
		}

		/// <summary>
		/// The first 2D view manager, or null.
		/// </summary>
		public ViewMan2D GetViewMan2D()
		{
			return (ViewMan2D)Find(v => v is ViewMan2D);
		}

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
