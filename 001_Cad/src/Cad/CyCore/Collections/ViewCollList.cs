using System;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Typed list of IView.
	/// </summary>
	[Serializable]
	public class ViewCollList : CollList<IView>, IIViewCollList
	{
		/// <summary>
		/// The view of the given ViewGuid, or null.
		/// </summary>
		public IView GetByKey(Guid key)
		{
			return Find(v => v.ViewGuid == key);
		}

		public new IIViewEnumerator GetEnumerator()
		{
			return new TypedEnumerator(this);
		}

		private sealed class TypedEnumerator : Enumerator, IIViewEnumerator
		{
			public TypedEnumerator(ViewCollList list) : base(list)
			{
			}
		}
	}
}
