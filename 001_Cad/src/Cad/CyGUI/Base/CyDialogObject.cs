using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Cad.CyGUI.Base
{
	/// <summary>
	/// An object whose data (a CyDialogDataList) a page dialog edits: it hands out copies of its
	/// data and takes the edited copies back.
	/// </summary>
	[Serializable]
	public abstract class CyDialogObject : ICyDialogObject, ICyDialogService, ICyDialogTypeNameProvider, ISerializable, IDisposable
	{
		/// <summary>Version of the object's stored form.</summary>
		protected int objectVersion;
		/// <summary>The object's dialog data.</summary>
		protected CyDialogDataList dataObjects;

		protected CyDialogObject()
		{
			dataObjects = new CyDialogDataList(this);
		}

		protected CyDialogObject(SerializationInfo info, StreamingContext context)
		{
			objectVersion = info.GetInt32("objectVersion");
			dataObjects = (CyDialogDataList)info.GetValue("dataObjects", typeof(CyDialogDataList));
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("objectVersion", objectVersion);
			info.AddValue("dataObjects", dataObjects);
		}

		/// <summary>Lets the object set up the dialog, then adds the pages of its data.</summary>
		public virtual IList PreparePageDialog(CyDialogPageArgs args)
		{
			IList data = GetDataFromObject(args.DeepCopyDataObjects);
			foreach (object item in data)
			{
				(item as ICyDialogPageProvider)?.AddDialogPages(args);
			}
			return data;
		}

		/// <summary>The object's data, as clones when deepCopyDataObjects is set.</summary>
		public virtual IList GetDataFromObject(bool deepCopyDataObjects)
		{
			return deepCopyDataObjects ? dataObjects.Copy() : (IList)dataObjects.Clone();
		}

		/// <summary>Copies each edited data into the object's data at the same index.</summary>
		public virtual bool ApplyDataToObject(IList dataObjects, CyDialogChangeEventArgs eventArgs)
		{
			if (dataObjects == null)
			{
				return false;
			}
			bool result = true;
			foreach (object item in dataObjects)
			{
				result &= ApplyDataToObject(item as CyDialogData, eventArgs);
			}
			return result;
		}

		/// <summary>Copies one edited data into the object's data at its index.</summary>
		public virtual bool ApplyDataToObject(CyDialogData data, CyDialogChangeEventArgs eventArgs)
		{
			if (data == null || data.DataIndex < 0 || data.DataIndex >= dataObjects.Count)
			{
				return false;
			}
			CyDialogData target = dataObjects[data.DataIndex];
			if (target != data)
			{
				target.CopyValuesFrom(data);
			}
			return true;
		}

		/// <summary>Shows the pages of the object's data; on OK the edited data are applied.</summary>
		public virtual DialogResult ShowDialog(IWin32Window owner)
		{
			return ShowDialog(owner, DialogCreateFlags.Default, 0);
		}

		/// <summary>As ShowDialog(owner), with the given buttons and the page of index startPage shown first.</summary>
		public virtual DialogResult ShowDialog(IWin32Window owner, DialogCreateFlags createFlags, int startPage)
		{
			using (CyPageDialog dialog = (createFlags & DialogCreateFlags.Tree) != 0 ? (CyPageDialog)new CyTreeDialog(createFlags) : new CyListDialog(createFlags))
			{
				dialog.StartPageIndex = startPage;
				return dialog.ShowDialog(owner, this);
			}
		}

		public virtual bool InitializeUpdate()
		{
			return false;
		}

		public virtual void FinalizeUpdate(bool initializeResult)
		{
		}

		public virtual string GetTypeName(TypeNameCase nameCase)
		{
			return GetType().Name;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}

	/// <summary>
	/// An object that belongs to the dialog of another object.
	/// </summary>
	public interface ICyDialogFellowObject
	{
		/// <summary>The object whose dialog shows this one.</summary>
		object ParentDialogObject { get; }
	}

	/// <summary>
	/// The fellow objects of a dialog object.
	/// </summary>
	[Serializable]
	public class CyDialogFellowObjectList : ArrayList
	{
		private readonly object parent;

		public CyDialogFellowObjectList(object parent, int capacity)
			: base(capacity)
		{
			this.parent = parent;
		}

		/// <summary>The object the fellows belong to.</summary>
		public object Parent
		{
			get { return parent; }
		}

		public new ICyDialogFellowObject this[int index]
		{
			get { return (ICyDialogFellowObject)base[index]; }
			set { base[index] = value; }
		}

		public override object Clone()
		{
			CyDialogFellowObjectList result = new CyDialogFellowObjectList(parent, Count);
			result.AddRange(this);
			return result;
		}

		/// <summary>A list that holds the same fellows and refuses changes.</summary>
		public static CyDialogFellowObjectList ReadOnly(CyDialogFellowObjectList list)
		{
			CyDialogFellowObjectList result = new ReadOnlyFellowList(list.parent, list.Count);
			foreach (object item in list)
			{
				result.AddItem(item);
			}
			((ReadOnlyFellowList)result).Sealed = true;
			return result;
		}

		private void AddItem(object item)
		{
			base.Add(item);
		}

		[Serializable]
		private class ReadOnlyFellowList : CyDialogFellowObjectList
		{
			internal bool Sealed;

			public ReadOnlyFellowList(object parent, int capacity)
				: base(parent, capacity)
			{
			}

			public override bool IsReadOnly
			{
				get { return Sealed; }
			}

			public override int Add(object value)
			{
				if (Sealed)
				{
					throw new NotSupportedException();
				}
				return base.Add(value);
			}

			public override void Remove(object obj)
			{
				throw new NotSupportedException();
			}

			public override void RemoveAt(int index)
			{
				throw new NotSupportedException();
			}

			public override void Clear()
			{
				throw new NotSupportedException();
			}
		}
	}
}
