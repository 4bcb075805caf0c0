// Stands in for Infragistics.Win.UltraWinToolbars: the toolbar manager and tools of the third-party controls.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
	/// <summary>
	/// A tool found by its key; its ToolStripItem shows it on a tool strip or menu, and a click on it
	/// goes to the ToolClick event of the manager whose Tools hold it.
	/// </summary>
	public abstract class ToolBase
	{
		protected ToolBase(string key, ToolStripItem item)
		{
			Key = key;
			Item = item;
			item.Name = key;
			item.Click += (s, e) => Manager?.OnToolClick(this);
		}

		public string Key { get; }
		public ToolStripItem Item { get; }
		internal UltraToolbarsManager Manager { get; set; }

		public string Caption
		{
			get { return Item.Text; }
			set { Item.Text = value; }
		}

		public bool Enabled
		{
			get { return Item.Enabled; }
			set { Item.Enabled = value; }
		}

		public bool Visible
		{
			get { return Item.Available; }
			set { Item.Available = value; }
		}
	}

	/// <summary>A tool that is clicked.</summary>
	public class ButtonTool : ToolBase
	{
		public ButtonTool(string key) : base(key, new ToolStripButton())
		{
		}
	}

	/// <summary>A tool that a click checks or unchecks.</summary>
	public class StateButtonTool : ToolBase
	{
		public StateButtonTool(string key) : base(key, new ToolStripButton { CheckOnClick = true })
		{
		}

		public bool Checked
		{
			get { return ((ToolStripButton)Item).Checked; }
			set { ((ToolStripButton)Item).Checked = value; }
		}
	}

	/// <summary>A tool that opens a menu of the tools in its Tools.</summary>
	public class PopupMenuTool : ToolBase
	{
		public PopupMenuTool(string key) : base(key, new ToolStripDropDownButton())
		{
			ToolStripItemCollection items = ((ToolStripDropDownButton)Item).DropDownItems;
			Tools = new ToolsCollection(t => items.Add(t.Item), t => items.Remove(t.Item));
		}

		public ToolsCollection Tools { get; }
	}

	/// <summary>Tools kept by key.</summary>
	public class ToolsCollection : KeyedCollection<string, ToolBase>
	{
		private readonly Action<ToolBase> added;
		private readonly Action<ToolBase> removed;

		internal ToolsCollection(Action<ToolBase> added, Action<ToolBase> removed)
		{
			this.added = added;
			this.removed = removed;
		}

		protected override string GetKeyForItem(ToolBase item)
		{
			return item.Key;
		}

		protected override void InsertItem(int index, ToolBase item)
		{
			base.InsertItem(index, item);
			added(item);
		}

		protected override void RemoveItem(int index)
		{
			ToolBase item = this[index];
			base.RemoveItem(index);
			removed(item);
		}

		protected override void ClearItems()
		{
			while (Count > 0)
				RemoveItem(Count - 1);
		}
	}

	/// <summary>Names the tool clicked.</summary>
	public class ToolClickEventArgs : EventArgs
	{
		public ToolClickEventArgs(ToolBase tool)
		{
			Tool = tool;
		}

		public ToolBase Tool { get; }
	}

	/// <summary>
	/// Holds the tools of a window by key and raises ToolClick when one of them is clicked.
	/// </summary>
	public class UltraToolbarsManager : Component
	{
		public UltraToolbarsManager(IContainer container)
		{
			container?.Add(this);
			Tools = new ToolsCollection(t => t.Manager = this, t => t.Manager = null);
		}

		public ToolsCollection Tools { get; }

		public event EventHandler<ToolClickEventArgs> ToolClick;

		internal void OnToolClick(ToolBase tool)
		{
			ToolClick?.Invoke(this, new ToolClickEventArgs(tool));
		}
	}
}
