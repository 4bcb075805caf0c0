using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Cad.CyGUI.Controls
{
	/// <summary>
	/// A tree view whose check boxes know a third, partly checked state: a node is checked when
	/// all its children are, unchecked when none are, and indeterminate otherwise. Checking a
	/// node checks all below it.
	/// </summary>
	public class CyTreeView : TreeView
	{
		private readonly Dictionary<TreeNode, CheckState> states = new Dictionary<TreeNode, CheckState>();
		private bool propagating;

		/// <summary>Whether the tree shows three-state check boxes.</summary>
		[DefaultValue(false)]
		public bool ExtendedCheckBoxes
		{
			get { return CheckBoxes; }
			set { CheckBoxes = value; }
		}

		/// <summary>The check state of a node, Indeterminate when only some of its children are checked.</summary>
		public CheckState GetNodeCheckState(TreeNode node)
		{
			CheckState state;
			if (states.TryGetValue(node, out state))
			{
				return state;
			}
			return node.Checked ? CheckState.Checked : CheckState.Unchecked;
		}

		/// <summary>Derives the state of every parent node from its leaves' checks.</summary>
		public void InitializeCheckStates()
		{
			states.Clear();
			propagating = true;
			foreach (TreeNode node in Nodes)
			{
				Derive(node);
			}
			propagating = false;
		}

		private CheckState Derive(TreeNode node)
		{
			CheckState state;
			if (node.Nodes.Count == 0)
			{
				state = node.Checked ? CheckState.Checked : CheckState.Unchecked;
			}
			else
			{
				bool any = false, all = true;
				foreach (TreeNode child in node.Nodes)
				{
					CheckState s = Derive(child);
					any |= s != CheckState.Unchecked;
					all &= s == CheckState.Checked;
				}
				state = all ? CheckState.Checked : any ? CheckState.Indeterminate : CheckState.Unchecked;
			}
			SetState(node, state);
			return state;
		}

		private void SetState(TreeNode node, CheckState state)
		{
			states[node] = state;
			node.Checked = state == CheckState.Checked;
		}

		private void CheckBelow(TreeNode node, bool check)
		{
			foreach (TreeNode child in node.Nodes)
			{
				SetState(child, check ? CheckState.Checked : CheckState.Unchecked);
				CheckBelow(child, check);
			}
		}

		protected override void OnAfterCheck(TreeViewEventArgs e)
		{
			if (!propagating)
			{
				propagating = true;
				SetState(e.Node, e.Node.Checked ? CheckState.Checked : CheckState.Unchecked);
				CheckBelow(e.Node, e.Node.Checked);
				for (TreeNode parent = e.Node.Parent; parent != null; parent = parent.Parent)
				{
					bool any = false, all = true;
					foreach (TreeNode child in parent.Nodes)
					{
						CheckState s = GetNodeCheckState(child);
						any |= s != CheckState.Unchecked;
						all &= s == CheckState.Checked;
					}
					SetState(parent, all ? CheckState.Checked : any ? CheckState.Indeterminate : CheckState.Unchecked);
				}
				propagating = false;
			}
			base.OnAfterCheck(e);
		}
	}
}
