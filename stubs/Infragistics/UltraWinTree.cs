// Stands in for Infragistics.Win.UltraWinTree: the tree control of the third-party controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
	/// <summary>What a node shows before its text.</summary>
	public enum NodeStyle
	{
		Default,
		CheckBox,
		CheckBoxTriState
	}

	/// <summary>What a double click on a node does.</summary>
	public enum NodeDoubleClickAction
	{
		Default,
		ToggleCheck
	}

	/// <summary>Whether the cells of a column set may be edited.</summary>
	public enum AllowCellEdit
	{
		Default,
		Full
	}

	/// <summary>Settings of a tree or of one node that override the defaults.</summary>
	public class Override
	{
		internal Action Changed;
		private NodeStyle nodeStyle;

		/// <summary>True lets the user rename the node.</summary>
		public DefaultableBoolean LabelEdit { get; set; }
		public NodeDoubleClickAction NodeDoubleClickAction { get; set; }

		/// <summary>CheckBox styles give the node a check box.</summary>
		public NodeStyle NodeStyle
		{
			get { return nodeStyle; }
			set
			{
				nodeStyle = value;
				Changed?.Invoke();
			}
		}
	}

	/// <summary>The columns of a tree.</summary>
	public class UltraTreeColumnSet
	{
		public AllowCellEdit AllowCellEdit { get; set; }
	}

	/// <summary>The column settings of a tree.</summary>
	public class ColumnSettings
	{
		public AllowCellEdit AllowCellEdit { get; set; }
		public UltraTreeColumnSet RootColumnSet { get; set; }
	}

	/// <summary>A node of an UltraTree, found in its parent's Nodes by its key.</summary>
	public class UltraTreeNode : TreeNode
	{
		private readonly NodeImages leftImages;

		public UltraTreeNode(string key) : this(key, key)
		{
		}

		public UltraTreeNode(string key, string text) : base(text)
		{
			Name = key;
			Nodes = new TreeNodesCollection(base.Nodes);
			leftImages = new NodeImages(Apply);
			Override.Changed = Apply;
		}

		public new TreeNodesCollection Nodes { get; }
		public Override Override { get; } = new Override();

		/// <summary>Images shown before the text; the first one is used.</summary>
		public Collection<Image> LeftImages => leftImages;

		public bool Expanded
		{
			get { return IsExpanded; }
			set
			{
				if (value)
					Expand();
				else
					Collapse();
			}
		}

		public CheckState CheckedState
		{
			get { return Checked ? CheckState.Checked : CheckState.Unchecked; }
			set { Checked = value != CheckState.Unchecked; }
		}

		/// <summary>Passes the node's check box and image on to the tree it stands in.</summary>
		internal void Apply()
		{
			if (TreeView == null)
				return;
			if (Override.NodeStyle != NodeStyle.Default)
				TreeView.CheckBoxes = true;
			if (leftImages.Count > 0)
			{
				if (TreeView.ImageList == null)
				{
					TreeView.ImageList = new ImageList();
					TreeView.ImageList.Images.Add(new Bitmap(16, 16));
				}
				TreeView.ImageList.Images.Add(leftImages[0]);
				ImageIndex = SelectedImageIndex = TreeView.ImageList.Images.Count - 1;
			}
		}

		private sealed class NodeImages : Collection<Image>
		{
			private readonly Action changed;

			public NodeImages(Action changed)
			{
				this.changed = changed;
			}

			protected override void InsertItem(int index, Image item)
			{
				base.InsertItem(index, item);
				changed();
			}
		}
	}

	/// <summary>Goes through the nodes of one level.</summary>
	public sealed class NodeEnumerator : IEnumerator<UltraTreeNode>
	{
		private readonly IEnumerator inner;

		internal NodeEnumerator(IEnumerator inner)
		{
			this.inner = inner;
		}

		public UltraTreeNode Current => (UltraTreeNode)inner.Current;
		object IEnumerator.Current => inner.Current;

		public bool MoveNext()
		{
			return inner.MoveNext();
		}

		public void Reset()
		{
			inner.Reset();
		}

		public void Dispose()
		{
		}
	}

	/// <summary>The child nodes of a tree or node.</summary>
	public class TreeNodesCollection : IEnumerable<UltraTreeNode>
	{
		private readonly TreeNodeCollection inner;

		internal TreeNodesCollection(TreeNodeCollection inner)
		{
			this.inner = inner;
		}

		public int Count => inner.Count;
		public UltraTreeNode this[int index] => (UltraTreeNode)inner[index];

		public void Add(UltraTreeNode node)
		{
			inner.Add(node);
			node.Apply();
		}

		/// <summary>Adds and returns a new node with this key and text.</summary>
		public UltraTreeNode Add(string key, string text)
		{
			UltraTreeNode node = new UltraTreeNode(key, text);
			Add(node);
			return node;
		}

		public void Remove(UltraTreeNode node)
		{
			inner.Remove(node);
		}

		public void Clear()
		{
			inner.Clear();
		}

		/// <summary>Whether a node of this level has the key.</summary>
		public bool Exists(string key)
		{
			return inner.ContainsKey(key);
		}

		public NodeEnumerator GetEnumerator()
		{
			return new NodeEnumerator(inner.GetEnumerator());
		}

		IEnumerator<UltraTreeNode> IEnumerable<UltraTreeNode>.GetEnumerator()
		{
			return GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>
	/// A tree of UltraTreeNodes: a node may be renamed when its LabelEdit is True, and a double click
	/// toggles its check when the tree's Override says so.
	/// </summary>
	public class UltraTree : TreeView, ISupportInitialize
	{
		public UltraTree()
		{
			Nodes = new TreeNodesCollection(base.Nodes);
			LabelEdit = true;
		}

		public new TreeNodesCollection Nodes { get; }
		public Override Override { get; set; } = new Override();
		public ColumnSettings ColumnSettings { get; } = new ColumnSettings();

		/// <summary>Ends an update; the tree is redrawn at once when refresh is true.</summary>
		public void EndUpdate(bool refresh)
		{
			EndUpdate();
			if (refresh)
				Refresh();
		}

		public void BeginInit()
		{
			SuspendLayout();
		}

		public void EndInit()
		{
			ResumeLayout();
		}

		protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
		{
			e.CancelEdit = (e.Node as UltraTreeNode)?.Override.LabelEdit != DefaultableBoolean.True;
			base.OnBeforeLabelEdit(e);
		}

		protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
		{
			if (Override.NodeDoubleClickAction == NodeDoubleClickAction.ToggleCheck && CheckBoxes)
				e.Node.Checked = !e.Node.Checked;
			base.OnNodeMouseDoubleClick(e);
		}
	}
}
