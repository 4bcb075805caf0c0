namespace Brivelin.CyCore.Controls
{
	#region Using directives

	using Brivelin.CyCore.Collections;
	using Brivelin.CyGUI.Controls;
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	#endregion Using directives

	///-------------------------------------------------------------------------------------------------
	/// <summary>A category tree.</summary>
	///-------------------------------------------------------------------------------------------------
	[ToolboxItem(true)]
	public class CategoriesTree : CyTreeView
	{
		#region Fields

		private TypeList					checkedTypes;
		private VisibilitySubTypeList		checkedSubTypes;
		private Categories					categories;
		private bool						showVisibilitySubtypes;
		/// <summary>
		/// Set between BeginTreeUpdate and EndTreeUpdate. While set, property changes only store
		/// values and the tree is rebuilt once at the end.
		/// </summary>
		private bool						treeLock;
		/// <summary>
		/// Set while the tree is rebuilt in code, so OnAfterCheck does not rewrite the checked
		/// lists from a half-built tree or raise events.
		/// </summary>
		private bool						checkLock;

		#endregion Fields

		#region Events

		[Category("CategoriesTree"), Description("Occurs when the checked-state of an item changed.")]
		public event EventHandler CheckedTypesChanged;

		#endregion Events

		#region Public methods

		///-------------------------------------------------------------------------------------------------
		/// <summary>Gets or sets the checked types.</summary>
		/// <value>The checked types.</value>
		///-------------------------------------------------------------------------------------------------
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TypeList CheckedTypes
		{
			get => checkedTypes;
			set
			{
				// Null clears the nodes but keeps the previous list, which the getter still
				// returns.
				if (value == null)
				{
					Nodes.Clear();
					return;
				} // if value.
				// Held by reference: user checks rebuild this same list in place, so the caller's
				// list changes with them. Assigning never raises CheckedTypesChanged.
				checkedTypes = value;
				// While locked the list is only stored; EndTreeUpdate rebuilds the tree.
				if (treeLock)
				{
					return;
				} // if treeLock.
				checkLock = true;
				UpdateTree();
				checkLock = false;
			} // set
		} // CheckedTypes

		///-------------------------------------------------------------------------------------------------
		/// <summary>Gets or sets the checked sub types.</summary>
		/// <value>The checked sub types.</value>
		///-------------------------------------------------------------------------------------------------
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public VisibilitySubTypeList CheckedSubTypes
		{
			get => checkedSubTypes;
			set
			{
				if(value == null)
				{
					Nodes.Clear();
					return;
				} // if value.
				checkedSubTypes = value;
				if(treeLock)
				{
					return;
				} // if treeLock.
				checkLock = true;
				UpdateTree();
				checkLock = false;
			} // set
		} // CheckedSubTypes

		///-------------------------------------------------------------------------------------------------
		/// <summary>Indicating whether to show registered visibility-sub-types.</summary>
		/// <value>true if show visibility sub types, false if not.</value>
		///-------------------------------------------------------------------------------------------------
		[Browsable(true)]
		[DefaultValue(false)]
		[Description("Indicating whether to show registered visibility-sub-types.")]
		public bool ShowVisibilitySubTypes
		{
			get => showVisibilitySubtypes;
			// Takes effect at the next tree rebuild only.
			set => showVisibilitySubtypes = value;
		} // ShowVisibilitySubTypes

		///-------------------------------------------------------------------------------------------------
		/// <summary>Sets the supported categories.</summary>
		/// <value>The supported categories.</value>
		///-------------------------------------------------------------------------------------------------
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Categories SupportedCategories
		{
			// Takes effect at the next tree rebuild only; null means the application-wide
			// categories.
			set => categories = value;
		} // SupportedCategories
		
		///-------------------------------------------------------------------------------------------------
		/// <summary>Begins tree update.</summary>
		///-------------------------------------------------------------------------------------------------
		public void BeginTreeUpdate()
		{
			treeLock = true;
		} // BeginTreeUpdate

		///-------------------------------------------------------------------------------------------------
		/// <summary>End tree update.</summary>
		///-------------------------------------------------------------------------------------------------
		public void EndTreeUpdate()
		{
			// Calls are not counted: a single EndTreeUpdate ends any number of BeginTreeUpdate
			// calls, and a call without a Begin does nothing.
			if(!treeLock)
			{
				return;
			} // if !treeLock.
			treeLock = false;
			checkLock = true;
			UpdateTree();
			checkLock = false;
		} // EndTreeUpdate

		///-------------------------------------------------------------------------------------------------
		/// <summary>Selects all.</summary>
		///-------------------------------------------------------------------------------------------------
		public void SelectAll()
		{
			if(checkedTypes != null)
			{
				checkedTypes.Clear();
				if(categories != null)
				{
					categories.FillTypeList(checkedTypes);
				} // if categories.
				else
				{
					Application.Categories.FillTypeList(checkedTypes);
				} // if NOT categories.
			} // if checkedTypes.
			if(checkedSubTypes != null)
			{
				checkedSubTypes.SelectAll();
			} // if checkedSubTypes.
			// Under the lock the lists change but no event is raised, and EndTreeUpdate does not
			// raise one either.
			if (treeLock)
			{
				return;
			} // if treeLock.
			checkLock = true;
			UpdateTree();
			checkLock = false;
			FireCheckedTypesChanged(EventArgs.Empty);
		} // SelectAll

		///-------------------------------------------------------------------------------------------------
		/// <summary>Selects none.</summary>
		///-------------------------------------------------------------------------------------------------
		public void SelectNone()
		{
			if (checkedTypes != null)
			{
				checkedTypes.Clear();
			} // if checkedTypes.
			if (checkedSubTypes != null)
			{
				checkedSubTypes.SelectNone();
			} // if checkedSubTypes.
			if (treeLock)
			{
				return;
			} // if treeLock.
			checkLock = true;
			UpdateTree();
			checkLock = false;
			FireCheckedTypesChanged(EventArgs.Empty);
		} // SelectNone

		///-------------------------------------------------------------------------------------------------
		/// <summary>Selection invert.</summary>
		///-------------------------------------------------------------------------------------------------
		public void SelectionInvert()
		{
			if (checkedTypes != null)
			{
				// Copied before the list is cleared and refilled. Example: supported A, B, C with
				// A checked gives B, C.
				var ct = new TypeList(checkedTypes);
				checkedTypes.Clear();
				if (categories != null)
				{
					categories.FillTypeList(checkedTypes);
				} // if categories.
				else
				{
					Application.Categories.FillTypeList(checkedTypes);
				} // if NOT categories.
				foreach (var type in ct)
				{
					checkedTypes.Remove(type);
				} // foreach type.
			} // if checkedTypes.
			if (checkedSubTypes != null)
			{
				checkedSubTypes.SelectionInvert();
			} // if checkedSubTypes.
			if (treeLock)
			{
				return;
			} // if treeLock.
			checkLock = true;
			UpdateTree();
			checkLock = false;
			FireCheckedTypesChanged(EventArgs.Empty);
		} // SelectionInvert

		#endregion Public methods

		#region Overwritten methods

		///-------------------------------------------------------------------------------------------------
		/// <summary>Raises the after-check event and updates the checked types.</summary>
		/// <param name="e">Treeview event information.</param>
		///-------------------------------------------------------------------------------------------------
		protected override void OnAfterCheck(TreeViewEventArgs e)
		{
			// The base runs first so AfterCheck subscribers see the event even during code-driven
			// rebuilds.
			base.OnAfterCheck(e);
			if (checkLock)
			{
				return;
			} // if checkLock.
			AfterCheckTreeView(e);
		} // OnAfterCheck
		#endregion Overwritten methods

		#region Event firing

		///-------------------------------------------------------------------------------------------------
		/// <summary>Raises the 'checked types changed' event.</summary>
		/// <param name="e">Event information.</param>
		///-------------------------------------------------------------------------------------------------
		protected virtual void FireCheckedTypesChanged(EventArgs e)
		{
			CheckedTypesChanged?.Invoke(this, e);
		} // FireCheckedTypesChanged
		#endregion Event firing

		#region Private methods

		///-------------------------------------------------------------------------------------------------
		/// <summary>Updates the tree.</summary>
		///-------------------------------------------------------------------------------------------------
		private void UpdateTree()
		{
			// Painting is suspended before the nodes are cleared; EndUpdate sits in finally so
			// painting resumes even if PopulateTree throws.
			BeginUpdate();
			Nodes.Clear();
			try
			{
				if(categories != null)
				{
					categories.PopulateTree(this, checkedTypes, checkedSubTypes, showVisibilitySubtypes);
				} // if categories.
				else
				{
					Application.Categories.PopulateTree(this, checkedTypes, checkedSubTypes, showVisibilitySubtypes);
				} // if NOT categories.
				foreach (TreeNode node in Nodes)
				{
					ExpandCategories(node);
				} // for each node.
			} // try
			finally
			{
				EndUpdate();
			} // finally
		} // UpdateTree

		///-------------------------------------------------------------------------------------------------
		/// <summary>After check tree view.</summary>
		/// <param name="e">Treeview event information.</param>
		///-------------------------------------------------------------------------------------------------
		private void AfterCheckTreeView(TreeViewEventArgs e)
		{
			// Snapshots for the change test. The live lists are then cleared and rebuilt in place,
			// so callers' references stay valid.
			var oldCheckedTypes = checkedTypes != null ? new TypeList(checkedTypes) : null;
			var oldCheckedSubTypes = checkedSubTypes != null ? (VisibilitySubTypeList)checkedSubTypes.Copy() : null;
			if (checkedTypes != null)
			{
				checkedTypes.Clear();
			} // if checkedTypes.
			if (checkedSubTypes != null)
			{
				checkedSubTypes.SelectNone();
			} // if checkedSubTypes.
			// rebuild the checked lists from the tree
			RecursUpdateTypeList(this, Nodes, checkedTypes, checkedSubTypes);
			// raise event, if necessary
			if (!TypeListEquals(checkedTypes, oldCheckedTypes) ||
				(checkedSubTypes != null && !checkedSubTypes.HasEqualFlagsSet(oldCheckedSubTypes)))
			{
				// Fires only when the contents actually changed. With no checked-types list every
				// check fires, because TypeListEquals treats null as unequal.
				FireCheckedTypesChanged(e);
			} // if elements of the type-lists differ.
		} // AfterCheckTreeView

		///-------------------------------------------------------------------------------------------------
		/// <summary>Recursively updates the 'type' list object described by list.</summary>
		/// <param name="tree">     The tree.</param>
		/// <param name="list">     The list.</param>
		/// <param name="typeList"> List of types.</param>
		/// <param name="subTypes"> The sub types.</param>
		///-------------------------------------------------------------------------------------------------
		private static void RecursUpdateTypeList(CyTreeView tree, TreeNodeCollection list, TypeList typeList, VisibilitySubTypeList subTypes)
		{
			// Without a type list nothing is collected, sub-types included.
			if(list == null || typeList == null)
			{
				return;
			} // if !list || !typeList.
			foreach (TreeNode node in list)
			{
				// check if the node is checked or intermediated
				var nodeCheckState = tree.GetNodeCheckState(node);
				if (node.Tag != null)
				{
					var type = node.Tag as Type;
					if(type != null)
					{
						// Indeterminate counts as checked, so a type with only some sub-types
						// checked stays in the list.
						if (nodeCheckState == CheckState.Checked || nodeCheckState == CheckState.Indeterminate)
						{
							typeList.Add(type);
						} // if checked or indeterminate.
					} // if node.Tag is Type.
					// select visibility sub-types
					if(subTypes != null && node.Tag is int && 
						nodeCheckState == CheckState.Checked &&
						node.Parent != null && node.Parent.Tag is Type)
					{
						// A sub-type node is one with an int Tag under a Type-tagged parent; only
						// fully checked ones are recorded.
						subTypes.SetSubTypeChecked((Type)node.Parent.Tag, (int)node.Tag);
					} // if node.Tag computes to int.
				} // if node.Tag !=null.

				// Recurses into every child, whatever its Tag.
				RecursUpdateTypeList(tree, node.Nodes, typeList, subTypes);
			} // for each node.
		} // RecursUpdateTypeList

		///-------------------------------------------------------------------------------------------------
		/// <summary>Type list equals.</summary>
		/// <param name="a">A TypeList to process.</param>
		/// <param name="b">A TypeList to process.</param>
		/// <returns>true if it succeeds, false if it fails.</returns>
		///-------------------------------------------------------------------------------------------------
		private static bool TypeListEquals(TypeList a, TypeList b)
		{
			if(a == null || b == null)
			{
				return false;
			} // if !a || !b.
			// Order is ignored. Duplicates are not counted, so [A, A, B] and [A, B, B] compare
			// equal.
			if(a.Count != b.Count)
			{
				return false;
			} // if count differ.
			foreach (var type in a)
			{
				if (!b.Contains(type))
				{
					return false;
				} // if typeList a does not contain type of typeList b.
			} // for each type.
			return true;
		} // TypeListEquals

		///-------------------------------------------------------------------------------------------------
		/// <summary>Recursively expand categories node</summary>
		/// <param name="node">Node.</param>
		///-------------------------------------------------------------------------------------------------
		private static void ExpandCategories(TreeNode node)
		{
			// Bottom-up: children are handled before their parent.
			foreach (var child in node.Nodes)
			{
				ExpandCategories((TreeNode)child);
			} // foreach child.
			// Despite the names, the first is true if any descendant is checked and the second if
			// any is unchecked. Only mixed branches expand: two checked children and one unchecked
			// expands, all checked stays collapsed.
			var allChecked = HasCheckedNode(node.Nodes, true);
			var allUnchecked = HasCheckedNode(node.Nodes, false);
			if (allChecked && allUnchecked)
			{
				node.Expand();
			} // if checked nodes available.
		} // ExpandCategories

		///-------------------------------------------------------------------------------------------------
		/// <summary>Determine if we has checked node</summary>
		/// <param name="childs">Child nodes.</param>
		/// <param name="check"> State of the check.</param>
		/// <returns>true if checked node, false if not.</returns>
		///-------------------------------------------------------------------------------------------------
		private static bool HasCheckedNode(TreeNodeCollection childs, bool check)
		{
			var retVal = false;
			foreach (TreeNode child in childs)
			{
				if(child.Checked && check)
				{
					retVal = true;
				} // if checked and check.
				else if(!child.Checked && !check)
				{
					retVal = true;
				} // if check and is checked.
				// Searches the whole subtree, not just the direct children.
				retVal |= HasCheckedNode(child.Nodes, check);
			} // for each child node.
			return retVal;
		} // HasCheckedNode

		#endregion Private methods
	} // class CategoriesTree
} // namespace Brivelin.CyCore.Controls
