using System;
using Cad.CyCore.Sections;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Typed list of SectionBox.
	/// </summary>
	[Serializable]
	public class SectionBoxList : CollList<SectionBox>, ISectionBoxList
	{
		public SectionBoxList()
		{
		}

		public SectionBoxList(int capacity) : base(capacity)
		{
		}

		/// <summary>
		/// Deep copy: each section box is cloned.
		/// </summary>
		public SectionBoxList Copy()
		{
			return DeepCopy(new SectionBoxList(Count));
		}

		public new ISectionBoxEnumerator GetEnumerator()
		{
			return new TypedEnumerator(this);
		}

		private sealed class TypedEnumerator : Enumerator, ISectionBoxEnumerator
		{
			public TypedEnumerator(SectionBoxList list) : base(list)
			{
			}
		}
	}
}
