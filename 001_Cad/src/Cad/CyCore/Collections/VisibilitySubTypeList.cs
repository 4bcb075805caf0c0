using System;
using System.Collections.Generic;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// List of VisibilitySubType, at most one looked up per base object type.
	/// </summary>
	[Serializable]
	public class VisibilitySubTypeList : CollList<VisibilitySubType>
	{
		public VisibilitySubTypeList()
		{
		}

		public VisibilitySubTypeList(int capacity) : base(capacity)
		{
		}

		public VisibilitySubTypeList(IEnumerable<VisibilitySubType> collection) : base(collection)
		{
		}

		/// <summary>
		/// The entry for the base object type, or null.
		/// </summary>
		public VisibilitySubType GetVisibilitySubType(Type baseObjectType)
		{
			return Find(v => v.BaseObjectType == baseObjectType);
		}

		/// <summary>
		/// True if the type has an entry whose flag at subTypeIndex is set.
		/// </summary>
		public bool GetSubTypeChecked(Type baseObjectType, int subTypeIndex)
		{
			VisibilitySubType v = GetVisibilitySubType(baseObjectType);
			return v != null && subTypeIndex < v.Flags.Length && v.Flags[subTypeIndex];
		}

		/// <summary>
		/// Sets the flag at subTypeIndex of the type's entry, if the type has one.
		/// </summary>
		public void SetSubTypeChecked(Type baseObjectType, int subTypeIndex)
		{
			VisibilitySubType v = GetVisibilitySubType(baseObjectType);
			if (v != null && subTypeIndex < v.Flags.Length)
			{
				v.Flags[subTypeIndex] = true;
			}
		}

		/// <summary>
		/// True if both lists hold entries for the same types with equal flags, in any order.
		/// </summary>
		public bool HasEqualFlagsSet(VisibilitySubTypeList other)
		{
			if (other == null || other.Count != Count)
			{
				return false;
			}
			foreach (VisibilitySubType v in this)
			{
				if (!v.HasEqualFlags(other.GetVisibilitySubType(v.BaseObjectType)))
				{
					return false;
				}
			}
			return true;
		}

		public void SelectAll()
		{
			foreach (VisibilitySubType v in this)
			{
				v.SelectAll();
			}
		}

		public void SelectNone()
		{
			foreach (VisibilitySubType v in this)
			{
				v.SelectNone();
			}
		}

		public void SelectionInvert()
		{
			foreach (VisibilitySubType v in this)
			{
				v.SelectionInvert();
			}
		}

		/// <summary>
		/// Deep copy: each entry is cloned.
		/// </summary>
		public VisibilitySubTypeList Copy()
		{
			VisibilitySubTypeList copy = new VisibilitySubTypeList(Count);
			foreach (VisibilitySubType v in this)
			{
				copy.Add(new VisibilitySubType(v));
			}
			return copy;
		}
	}
}
