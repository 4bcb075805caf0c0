using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Cad.CyGUI.Base;

namespace Cad.CyCore.Collections
{
	/// <summary>
	/// Typed list of BaseProperties, the property sets of one owner (object, tool, ...). As CyDialogDataList,
	/// Add gives an entry the owner as parent and its position as data index, so a dialog can show and apply them.
	/// </summary>
	[Serializable]
	public class BasePropertiesCollList : CollList<BaseProperties>, IBasePropertiesList, ISerializable
	{
		/// <summary>
		/// Not serialized: the owner binds itself again through PV after deserialization.
		/// </summary>
		[NonSerialized]
		private object owner;

		public BasePropertiesCollList()
		{
		}

		public BasePropertiesCollList(object owner, int capacity) : base(capacity)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Each entry is stored on its own, so that owners (BMeshObject, ...) find their properties in
		/// their own deserialization constructor; entries of an array would be set only after it.
		/// </summary>
		protected BasePropertiesCollList(SerializationInfo info, StreamingContext context)
		{
			int count = info.GetInt32("Count");
			for (int i = 0; i < count; i++)
			{
				base.Add((BaseProperties)info.GetValue("P" + i, typeof(BaseProperties)));
			}
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Count", Count);
			for (int i = 0; i < Count; i++)
			{
				info.AddValue("P" + i, this[i]);
			}
		}

		public override int Add(BaseProperties value)
		{
			int index = base.Add(value);
			if (value != null)
			{
				if (value.Parent == null)
				{
					value.Parent = owner;
				}
				value.DataIndex = index;
			}
			return index;
		}

		/// <summary>
		/// Binds the list and all its entries to a new owner (after a copy or deserialization).
		/// </summary>
		public void PV(object owner)
		{
			this.owner = owner;
			foreach (BaseProperties p in this)
			{
				p.Parent = owner;
			}
		}

		/// <summary>
		/// The first entry of the given type (or a type derived from it), or null.
		/// </summary>
		public BaseProperties GetTypedObject(Type type)
		{
			return GetTypedObject(type, false);
		}

		/// <summary>
		/// The first entry of the given type, or null; unless exactType, of a type derived from it as well.
		/// </summary>
		public BaseProperties GetTypedObject(Type type, bool exactType)
		{
			return Find(p => exactType ? p != null && p.GetType() == type : type.IsInstanceOfType(p));
		}

		/// <summary>
		/// Deep copy: each entry is cloned; the copy has the same owner.
		/// </summary>
		public BasePropertiesCollList Copy()
		{
			BasePropertiesCollList copy = new BasePropertiesCollList(owner, Count);
			foreach (BaseProperties p in this)
			{
				copy.Add((BaseProperties)p.Clone());
			}
			return copy;
		}

		/// <summary>
		/// Shows the pages of all entries; on OK the edited copies are written back.
		/// </summary>
		public DialogResult ShowDialog(IWin32Window owner)
		{
			using (CyListDialog dialog = new CyListDialog(DialogCreateFlags.Default))
			{
				return dialog.ShowDialog(owner, new ListDialogObject(this));
			}
		}

		public new IBasePropertiesEnumerator GetEnumerator()
		{
			return new TypedEnumerator(this);
		}

		private sealed class TypedEnumerator : Enumerator, IBasePropertiesEnumerator
		{
			public TypedEnumerator(BasePropertiesCollList list) : base(list)
			{
			}
		}

		/// <summary>
		/// Hands the list's entries to a page dialog and takes the edited ones back by data index.
		/// </summary>
		private sealed class ListDialogObject : CyDialogObject
		{
			private readonly BasePropertiesCollList list;

			public ListDialogObject(BasePropertiesCollList list)
			{
				this.list = list;
			}

			public override IList GetDataFromObject(bool deepCopyDataObjects)
			{
				return deepCopyDataObjects ? list.Copy() : (IList)list.Clone();
			}

			public override bool ApplyDataToObject(CyDialogData data, CyDialogChangeEventArgs eventArgs)
			{
				if (data == null || data.DataIndex < 0 || data.DataIndex >= list.Count)
				{
					return false;
				}
				if (list[data.DataIndex] != data)
				{
					list[data.DataIndex].CopyValuesFrom(data);
				}
				return true;
			}
		}
	}
}
