// Stands in for Infragistics.Win.UltraWinListView: the list view of the third-party controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinListView
{
	/// <summary>How the items are laid out.</summary>
	public enum UltraListViewStyle
	{
		Default,
		List
	}

	/// <summary>Whether items show a check box.</summary>
	public enum CheckBoxStyle
	{
		None,
		CheckBox
	}

	/// <summary>An item of an UltraListView.</summary>
	public class UltraListViewItem : ListViewItem
	{
		public UltraListViewItem(string key, string text) : base(text)
		{
			Name = key;
		}
	}

	/// <summary>The items of an UltraListView.</summary>
	public class UltraListViewItemsCollection
	{
		private readonly ListView owner;

		internal UltraListViewItemsCollection(ListView owner)
		{
			this.owner = owner;
		}

		/// <summary>Adds and returns a new item with this key and text.</summary>
		public UltraListViewItem Add(string key, string text)
		{
			UltraListViewItem item = new UltraListViewItem(key, text);
			owner.Items.Add(item);
			return item;
		}
	}

	/// <summary>The checked items of an UltraListView.</summary>
	public class CheckedItemsCollection : IEnumerable<UltraListViewItem>
	{
		private readonly ListView owner;

		internal CheckedItemsCollection(ListView owner)
		{
			this.owner = owner;
		}

		/// <summary>Checks or unchecks each of the items.</summary>
		public void SetCheckState(UltraListViewItem[] items, CheckState state)
		{
			foreach (UltraListViewItem item in items)
				item.Checked = state == CheckState.Checked;
		}

		public IEnumerator<UltraListViewItem> GetEnumerator()
		{
			return owner.CheckedItems.Cast<UltraListViewItem>().ToList().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>Settings of the list layout.</summary>
	public class ViewSettingsList
	{
		private readonly ListView owner;

		internal ViewSettingsList(ListView owner)
		{
			this.owner = owner;
		}

		public CheckBoxStyle CheckBoxStyle
		{
			get { return owner.CheckBoxes ? CheckBoxStyle.CheckBox : CheckBoxStyle.None; }
			set { owner.CheckBoxes = value == CheckBoxStyle.CheckBox; }
		}

		/// <summary>Size of the item images; Size.Empty shows none.</summary>
		public Size ImageSize
		{
			get { return owner.SmallImageList?.ImageSize ?? Size.Empty; }
			set { owner.SmallImageList = value.IsEmpty ? null : new ImageList { ImageSize = value }; }
		}
	}

	/// <summary>Names the item whose check state changed.</summary>
	public class ItemCheckStateChangedEventArgs : EventArgs
	{
		public ItemCheckStateChangedEventArgs(UltraListViewItem item)
		{
			Item = item;
		}

		public UltraListViewItem Item { get; }
	}

	public delegate void ItemCheckStateChangedEventHandler(object sender, ItemCheckStateChangedEventArgs e);

	/// <summary>A list of items that can be checked.</summary>
	public class UltraListView : ListView, ISupportInitialize
	{
		public UltraListView()
		{
			Items = new UltraListViewItemsCollection(this);
			CheckedItems = new CheckedItemsCollection(this);
			ViewSettingsList = new ViewSettingsList(this);
		}

		/// <summary>Raised after an item was checked or unchecked.</summary>
		public event ItemCheckStateChangedEventHandler ItemCheckStateChanged;

		public new UltraListViewItemsCollection Items { get; }
		public new CheckedItemsCollection CheckedItems { get; }
		public ViewSettingsList ViewSettingsList { get; }

		public new UltraListViewStyle View
		{
			get { return base.View == System.Windows.Forms.View.List ? UltraListViewStyle.List : UltraListViewStyle.Default; }
			set { base.View = value == UltraListViewStyle.List ? System.Windows.Forms.View.List : System.Windows.Forms.View.LargeIcon; }
		}

		public void BeginInit()
		{
			BeginUpdate();
		}

		public void EndInit()
		{
			EndUpdate();
		}

		protected override void OnItemChecked(ItemCheckedEventArgs e)
		{
			base.OnItemChecked(e);
			if (e.Item is UltraListViewItem item)
				ItemCheckStateChanged?.Invoke(this, new ItemCheckStateChangedEventArgs(item));
		}
	}
}
