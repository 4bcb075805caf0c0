using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Cad.CyGUI.Base
{
	/// <summary>
	/// Data that a dialog page edits: a copy of an object's values, copied back when the dialog is accepted.
	/// </summary>
	[Serializable]
	public abstract class CyDialogData : ICloneable, ISerializable, IDeserializationCallback, IDisposable
	{
		[NonSerialized]
		private object parent;
		private int dataIndex;
		private int dataVersion;
		[NonSerialized]
		private IList dialogDataObjects;
		/// <summary>The kind of page dialog the data prefers.</summary>
		protected PageDialogType preferedPageDialog;

		/// <summary>Raised after the data was applied to its object.</summary>
		public event CyUpdateDialogEventHandler AppliedToObject;
		/// <summary>Raised when the pages that show the data must show it again.</summary>
		public event CyUpdateDialogEventHandler UpdateDialog;

		protected CyDialogData()
		{
		}

		protected CyDialogData(CyDialogData source)
		{
			if (source != null)
			{
				parent = source.parent;
				dataIndex = source.dataIndex;
				dataVersion = source.dataVersion;
				preferedPageDialog = source.preferedPageDialog;
			}
		}

		protected CyDialogData(SerializationInfo info, StreamingContext context)
		{
			dataIndex = info.GetInt32("CyDialogData.dataIndex");
			dataVersion = info.GetInt32("CyDialogData.dataVersion");
		}

		/// <summary>The object the data belongs to.</summary>
		public object Parent
		{
			get { return parent; }
			set { parent = value; }
		}

		/// <summary>Position of the data in its object's data list.</summary>
		public int DataIndex
		{
			get { return dataIndex; }
			set { dataIndex = value; }
		}

		/// <summary>Version of the data's stored form.</summary>
		public int DataVersion
		{
			get { return dataVersion; }
			set { dataVersion = value; }
		}

		/// <summary>The kind of page dialog the data prefers.</summary>
		public PageDialogType PreferedPageDialog
		{
			get { return preferedPageDialog; }
		}

		/// <summary>Cleared by a page that finds the data invalid while its dialog closes; the dialog then stays open.</summary>
		public bool Validated { get; set; } = true;

		/// <summary>All data shown in the same dialog as this one, while it is shown.</summary>
		public IList DialogDataObjects
		{
			get { return dialogDataObjects; }
			set { dialogDataObjects = value; }
		}

		/// <summary>Title of a dialog that shows only this data.</summary>
		public virtual string DialogTitle
		{
			get { return GetType().Name; }
		}

		public virtual DialogResult ShowDialog()
		{
			return ShowDialog(null);
		}

		public virtual DialogResult ShowDialog(IWin32Window owner)
		{
			return ShowDialog(owner, DialogCreateFlags.Default);
		}

		/// <summary>The CyDialog type that shows this data, or null to show its pages in a page dialog.</summary>
		public virtual Type DialogType
		{
			get { return null; }
		}

		/// <summary>Shows the data in a DialogType dialog or, without one, its pages in a page dialog; on OK the edited copy is written back.</summary>
		public virtual DialogResult ShowDialog(IWin32Window owner, DialogCreateFlags createFlags)
		{
			if (DialogType != null)
			{
				using (CyDialog dialog = (CyDialog)Activator.CreateInstance(DialogType))
				{
					return dialog.ShowDialog(owner, this);
				}
			}
			using (CyPageDialog dialog = (createFlags & DialogCreateFlags.Tree) != 0 ? (CyPageDialog)new CyTreeDialog(createFlags) : new CyListDialog(createFlags))
			{
				dialog.Text = DialogTitle;
				return dialog.ShowDialog(owner, new SingleDataObject(this));
			}
		}

		/// <summary>Tells the pages that show this data to show it again.</summary>
		protected void FireUpdateDialog(EventArgs e)
		{
			UpdateDialog?.Invoke(this, e as CyUpdateDialogEventArgs ?? new CyUpdateDialogEventArgs(this));
		}

		/// <summary>The name of the data's configuration category of the given type.</summary>
		public virtual string GetCategoryName(Cad.CyUtil.Configuration.CyConfigCategoryType categoryType)
		{
			return Cad.CyUtil.GlobalConfig.GetCategoryName(categoryType, this);
		}

		/// <summary>Called after the data's defaults were written.</summary>
		protected virtual void OnWrittenDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
		}

		internal void RaiseWrittenDefaults(CyDialogDefaultsEventArgs eventArgs)
		{
			OnWrittenDefaults(eventArgs);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>Copies this data's values into the destination.</summary>
		public abstract void CopyValuesTo(CyDialogData destination);

		/// <summary>Copies the values of source into this data.</summary>
		public virtual void CopyValuesFrom(CyDialogData source)
		{
			if (source != null)
			{
				source.CopyValuesTo(this);
			}
		}

		public abstract object Clone();

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("CyDialogData.dataIndex", dataIndex);
			info.AddValue("CyDialogData.dataVersion", dataVersion);
		}

		public virtual void OnDeserialization(object sender)
		{
		}

		/// <summary>Raises AppliedToObject.</summary>
		public virtual void OnAppliedToObject(CyUpdateDialogEventArgs e)
		{
			AppliedToObject?.Invoke(this, e);
		}
	}

	/// <summary>
	/// Lets a dialog edit one data alone.
	/// </summary>
	internal class SingleDataObject : CyDialogObject
	{
		private readonly CyDialogData data;

		public SingleDataObject(CyDialogData data)
		{
			this.data = data;
		}

		public override IList GetDataFromObject(bool deepCopyDataObjects)
		{
			return new ArrayList { deepCopyDataObjects ? data.Clone() : data };
		}

		public override bool ApplyDataToObject(CyDialogData data, CyDialogChangeEventArgs eventArgs)
		{
			if (data != null && data != this.data)
			{
				this.data.CopyValuesFrom(data);
			}
			return data != null;
		}
	}

	/// <summary>
	/// A list of dialog data that belong to one object.
	/// </summary>
	[Serializable]
	public class CyDialogDataList : ArrayList
	{
		private readonly object parent;

		public CyDialogDataList(object parent)
		{
			this.parent = parent;
		}

		public CyDialogDataList(object parent, int capacity)
			: base(capacity)
		{
			this.parent = parent;
		}

		/// <summary>The object that owns the data.</summary>
		public object Parent
		{
			get { return parent; }
		}

		public new CyDialogData this[int index]
		{
			get { return (CyDialogData)base[index]; }
			set { base[index] = value; }
		}

		/// <summary>Adds data, making this list's owner its parent and its position its index.</summary>
		public int Add(CyDialogData data)
		{
			int index = base.Add(data);
			if (data != null)
			{
				if (data.Parent == null)
				{
					data.Parent = parent;
				}
				data.DataIndex = index;
			}
			return index;
		}

		/// <summary>The first entry of the given type.</summary>
		public CyDialogData GetTypedObject(Type type)
		{
			foreach (CyDialogData data in this)
			{
				if (type.IsInstanceOfType(data))
				{
					return data;
				}
			}
			return null;
		}

		/// <summary>A list of clones of every entry.</summary>
		public CyDialogDataList Copy()
		{
			CyDialogDataList result = new CyDialogDataList(parent, Count);
			foreach (CyDialogData data in this)
			{
				result.Add((CyDialogData)data.Clone());
			}
			return result;
		}
	}
}
