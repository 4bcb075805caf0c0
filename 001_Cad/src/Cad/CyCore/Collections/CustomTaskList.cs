/*
 * Holds CustomTask entries in a CollList and hands out an enumerator typed as
 * ICustomTaskEnumerator, which ends without throwing once the count changes.
 */
using System;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Typed list of CustomTask.
	/// </summary>
	[Serializable]
	public class CustomTaskList : CollList<CustomTask>, ICustomTaskList
	{
		public new ICustomTaskEnumerator GetEnumerator()
		{
			return new TypedEnumerator(this);
		}

		private sealed class TypedEnumerator : Enumerator, ICustomTaskEnumerator
		{
			public TypedEnumerator(CustomTaskList list) : base(list)
			{
			}
		}
	}
}
