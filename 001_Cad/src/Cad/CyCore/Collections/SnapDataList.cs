/*
 * Keeps SnapData entries in the inherited CollList and enumerates them through
 * ISnapDataEnumerator, which ends early once the list's count changes.
 */
using System;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Typed list of SnapData.
	/// </summary>
	[Serializable]
	public class SnapDataList : CollList<SnapData>, ISnapDataList
	{
		public new ISnapDataEnumerator GetEnumerator()
		{
			return new TypedEnumerator(this);
		}

		private sealed class TypedEnumerator : Enumerator, ISnapDataEnumerator
		{
			public TypedEnumerator(SnapDataList list) : base(list)
			{
			}
		}
	}
}
