namespace Cad.CyCore.Controls
{

  #region Using directives.

  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Windows.Forms;
  using Application = Cad.CyCore.Application;
  using System.ComponentModel;
  using Cad.CyCore.Collections;
  using Cad.CyGUI.Controls;

  #endregion

  /// <summary>
  /// This class represents a tree of categorized types that
  /// contains checkable items.
  /// </summary>
  [ToolboxItem(true)]
  public class CategoriesTree : CyTreeView
  {
    #region Events.

    /// <summary>
    /// Occurs when the checked-state of an item changed.
    /// </summary>
    [Description("Occurs when the checked-state of an item changed."), Category("CategoriesTree")]
    public event EventHandler CheckedTypesChanged;

    #endregion

    #region Field accessors.

    /// <summary>
    /// Gets or sets the checked types to be displayed.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
    public TypeList CheckedTypes
    {
      get { return checkedTypes; }
      set
      {
        // A null value only clears the nodes. The previous list is kept, so the getter still
        // returns it.
        if (value == null)
        {
          Nodes.Clear();
        }
        else
        {
          // The list is kept by reference. CheckTypes writes check-box changes straight into this
          // instance.
          checkedTypes = value;
          // Between BeginTreeUpdate and EndTreeUpdate the list is only stored. EndTreeUpdate
          // repopulates the tree.
          if (ignoreRepopulationEvents)
          {
            return;
          }

          // populateEvent makes OnAfterCheck skip the checks PopulateTree sets. Without it,
          // building the tree would rewrite the lists and fire CheckedTypesChanged.
          populateEvent = true;
          PopulateTree();
          populateEvent = false;
        }
      }
    }

    /// <summary>
    /// Gets or sets the checked visibility-sub-types to be displayed.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
    public VisibilitySubTypeList CheckedSubTypes
    {
      get { return checkedSubTypes; }
      set
      {
        if (value == null)
        {
          Nodes.Clear();
        }
        else
        {
          checkedSubTypes = value;
          if (ignoreRepopulationEvents)
          {
            return;
          }

          populateEvent = true;
          PopulateTree();
          populateEvent = false;
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to show registered visibility-sub-types.
    /// </summary>
    [DefaultValue(false), Browsable(true),
    Description("Indicating whether to show registered visibility-sub-types.")]
    public bool ShowVisibilitySubTypes
    {
      get { return showVisiSubTypes; }
      // The change only takes effect at the next PopulateTree.
      set { showVisiSubTypes = value; }
    }

    /// <summary>
    /// The used categories to populate the tree.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Categories SupportedCategories
    {
      set { supportedCategories = value; }
    }
    #endregion

    #region Public methods.

    /// <summary>
    /// Begins an update where all populating operations are ignored (unless explicitely 
    /// invoked). An EndTreeUpdate() call must follow afterwards.
    /// </summary>
    public void BeginTreeUpdate()
    {
      // Calls are not counted, so after nested Begin calls a single EndTreeUpdate resumes
      // repopulation.
      ignoreRepopulationEvents = true;
    }

    /// <summary>
    /// Ends the current update and repopulates the tree with the current settings.
    /// </summary>
    public void EndTreeUpdate()
    {
      // Without a preceding BeginTreeUpdate this does nothing. It repopulates but does not raise
      // CheckedTypesChanged.
      if (ignoreRepopulationEvents)
      {
        ignoreRepopulationEvents = false;

        populateEvent = true;
        PopulateTree();
        populateEvent = false;
      }
    }

    /// <summary>
    /// Checks all supported types and sub-types and fires the
    /// <see cref="CategoriesTree.CheckedTypesChanged"/>event.
    /// </summary>
    public void SelectAll()
    {
      // Check all types.
      if (checkedTypes != null)
      {
        checkedTypes.Clear();
        if (supportedCategories != null)
        {
          supportedCategories.FillTypeList(checkedTypes);
        }
        else
        {
          Application.Categories.FillTypeList(checkedTypes);
        }
      }

      // Check all sub-types.
      if (checkedSubTypes != null)
      {
        checkedSubTypes.SelectAll();
      }

      // While an update is pending the lists change, but the tree is not rebuilt and no event is
      // raised. EndTreeUpdate later rebuilds silently.
      if (ignoreRepopulationEvents)
      {
        return;
      }

      populateEvent = true;
      PopulateTree();
      populateEvent = false;

      // The event is raised after repopulating, so handlers see a tree that matches the lists.
      FireCheckedTypesChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Deselects all elements, by invoking specific item's <b>SelectNone</b> methods.
    /// </summary>
    public void SelectNone()
    {
      // Clear all types.
      if (checkedTypes != null)
      {
        checkedTypes.Clear();
      }

      // Clear all sub-types.
      if (checkedSubTypes != null)
      {
        checkedSubTypes.SelectNone();
      }

      if (ignoreRepopulationEvents)
      {
        return;
      }

      populateEvent = true;
      PopulateTree();
      populateEvent = false;

      FireCheckedTypesChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Inverts the selection with respect to the supported categories.
    /// </summary>
    public void SelectionInvert()
    {
      // Invert all types.
      if (checkedTypes != null)
      {
        // A copy is needed because checkedTypes is cleared and refilled in place. For example,
        // with supported types {A, B, C} and checked {A}, the result is {B, C}.
        TypeList saveTypes = new TypeList(checkedTypes);
        checkedTypes.Clear();
        if (supportedCategories != null)
        {
          supportedCategories.FillTypeList(checkedTypes);
        }
        else
        {
          Application.Categories.FillTypeList(checkedTypes);
        }
        foreach (Type type in saveTypes)
        {
          checkedTypes.Remove(type);
        }
      }

      // Invert all sub-types.
      if (checkedSubTypes != null)
      {
        checkedSubTypes.SelectionInvert();
      }

      if (ignoreRepopulationEvents)
      {
        return;
      }

      populateEvent = true;
      PopulateTree();
      populateEvent = false;

      FireCheckedTypesChanged(EventArgs.Empty);
    }
    #endregion

    #region Framework event handling.
    /// <summary>
    /// Updates the checked sets after a node's check state changed.
    /// </summary>
    /// <param name="e">Contains infos about what node has been checked.</param>
    protected override void OnAfterCheck(TreeViewEventArgs e)
    {
      base.OnAfterCheck(e);
      // Checks made while populating are not written back into the lists.
      if (populateEvent)
      {
        return;
      }

      CheckTypes(e);
    }
    #endregion

    #region Framework event generators.

    /// <summary>
    /// Fires the <see cref="CategoriesTree.CheckedTypesChanged">CheckedTypesChanged</see> event. 
    /// </summary>
    /// <param name="e">A <see cref="EventArgs"></see> That contains the event data.</param>
    protected virtual void FireCheckedTypesChanged(EventArgs e)
    {
      if (CheckedTypesChanged != null)
      {
        CheckedTypesChanged(this, e);
      }
    }
    #endregion

    #region Internal implementation.
    /// <summary>
    /// Populates the tree of types by using the supported categories individually.
    /// </summary>
    private void PopulateTree()
    {
      // EndUpdate sits in finally, so drawing resumes even when populating throws.
      BeginUpdate();
      Nodes.Clear();

      try
      {
        if (supportedCategories != null)
        {
          supportedCategories.PopulateTree(this, checkedTypes, checkedSubTypes, showVisiSubTypes);
        }
        else
        {
          Application.Categories.PopulateTree(this, checkedTypes, checkedSubTypes, showVisiSubTypes);
        }

        // Iterate over all nodes and expand them if necessary.
        foreach (TreeNode node in Nodes)
        {
          // Only nodes with both checked and unchecked descendants are expanded.
          ExpandNodesTowardsChecked(node);
        }
      }
      finally
      {
        EndUpdate();
      }
    }

    /// <summary>
    /// Assigns the current state of the checkboxes on the GUI to the user-supplied sets.
    /// </summary>
    /// <param name="e">Contains infos about what node has been checked.</param>
    private void CheckTypes(TreeViewEventArgs e)
    {

      // The sets are snapshotted before the rebuild, so the event only fires when the checked sets
      // really differ.
      TypeList oldCheckedTypes = null;
      VisibilitySubTypeList oldCheckedSubTypes = null;
      if (checkedTypes != null)
      {
        oldCheckedTypes = new TypeList(checkedTypes);
      }
      if (checkedSubTypes != null)
      {
        oldCheckedSubTypes = (VisibilitySubTypeList)checkedSubTypes.Copy();
      }

      // Clear the current sets and update them with the current state of the checkboxes.
      if (checkedTypes != null)
      {
        checkedTypes.Clear();
      }

      if (checkedSubTypes != null)
      {
        checkedSubTypes.SelectNone();
      }

      // The sets are rebuilt from the whole tree, not just from the node that changed.
      AssignCheckToTypeSet(this, Nodes, checkedTypes, checkedSubTypes);

      // AreTypeListEqual treats null as unequal, so with no checkedTypes list the event fires on
      // every check change.
      if (!AreTypeListEqual(checkedTypes, oldCheckedTypes) ||
          (checkedSubTypes != null && !checkedSubTypes.HasEqualFlagsSet(oldCheckedSubTypes)))
      {
        // Fire the type changed event.
        FireCheckedTypesChanged(e);
      }
    }

    /// <summary>
    /// Recursively assigns the state of the checkboxes to the user-supplied sets.
    /// </summary>
    /// <param name="treeView">The current tree view.</param>
    /// <param name="nodes">The nodes of the current depth.</param>
    /// <param name="typeSet">A pointer to the <b>CheckedTypes</b> field.</param>
    /// <param name="subTypeSet">A pointer to the <b>CheckedSubTypes</b> field.</param>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
    private static void AssignCheckToTypeSet(CyTreeView treeView, TreeNodeCollection nodes, TypeList typeSet, VisibilitySubTypeList subTypeSet)
    {
      // Without a type list nothing is collected, not even sub-types.
      if (nodes == null || typeSet == null)
      {
        return;
      }

      foreach (TreeNode node in nodes)
      {
        CheckState state = treeView.GetNodeCheckState(node);

        if (node.Tag != null)
        {
          if (node.Tag is Type)
          {
            // Indeterminate nodes count as checked, so a type with only some sub-types checked
            // stays in the type list.
            if (state == CheckState.Checked || state == CheckState.Indeterminate)
            {
              typeSet.Add(node.Tag as Type);
            }
          }

          // An int tag marks a sub-type node. It is recorded only when fully checked and when its
          // parent carries a Type.
          if (subTypeSet != null && node.Tag is int && state == CheckState.Checked && node.Parent != null && node.Parent.Tag is Type)
          {
            subTypeSet.SetSubTypeChecked(node.Parent.Tag as Type, ((int)node.Tag));
          }
        }

        // The recursion runs into every child, whatever its tag.
        AssignCheckToTypeSet(treeView, node.Nodes, typeSet, subTypeSet);
      }
    }

    /// <summary>
    /// Checks whether two typelist contain the same elements.
    /// </summary>
    /// <param name="a">The first typelist.</param>
    /// <param name="b">The second typelist.</param>
    /// <returns>Whether or not the type lists contain the same elements.</returns>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    private static bool AreTypeListEqual(TypeList a, TypeList b)
    {
      if (a == null || b == null)
      {
        return false;
      }

      if (a.Count != b.Count)
      {
        return false;
      }

      // Comparison ignores order: equal counts plus every type of a found in b.
      foreach (Type type in a)
        if (!b.Contains(type))
        {
          return false;
        }

      return true;
    }

    /// <summary>
    /// Recursively expands the specified node if it contains both checked and unchecked subnodes.
    /// </summary>
    /// <param name="node">The node to process.</param>
    private static void ExpandNodesTowardsChecked(TreeNode node)
    {
      bool haveChecked;
      bool haveUnchecked;

      // Children are handled first, so mixed nodes deeper down are expanded as well.
      foreach (TreeNode subNode in node.Nodes)
      {
        ExpandNodesTowardsChecked(subNode);
      }

      // Both searches cover all descendants, not only direct children. For example, a node whose
      // children are all checked but which has one unchecked grandchild is expanded.
      haveChecked = HasCheckedNode(node.Nodes, true);
      haveUnchecked = HasCheckedNode(node.Nodes, false);

      if (haveChecked && haveUnchecked)
      {
        node.Expand();
      }
    }

    /// <summary>
    /// Searches recursively for checked nodes.
    /// </summary>
    /// <param name="nodes">The list of nodes to obeserve.</param>
    /// <param name="content">Whether to search for checked nodes (true) or unchecked nodes (false).</param>
    /// <returns>Whether a node with the searched check state has been found.</returns>
    private static bool HasCheckedNode(TreeNodeCollection nodes, bool content)
    {
      bool found = false;

      foreach (TreeNode node in nodes)
      {
        // This reads TreeNode.Checked, not the three-state value used in AssignCheckToTypeSet.
        if (node.Checked && content)
        {
          found = true;
        }
        else if (!node.Checked && !content)
        {
          found = true;
        }

        // There is no early exit, so the whole subtree is always visited.
        found |= HasCheckedNode(node.Nodes, content);
      }

      return found;
    }

    /// <summary>
    /// The checked types.
    /// </summary>
    private TypeList checkedTypes;

    /// <summary>
    /// The checked visibility-sub-types.
    /// </summary>
    private VisibilitySubTypeList checkedSubTypes;

    /// <summary>
    /// The categories used to populate the tree.
    /// </summary>
    private Categories supportedCategories;

    /// <summary>
    /// Whether to show registered visibility-sub-types.
    /// </summary>
    private bool showVisiSubTypes;

    /// <summary>
    /// Whether repopulating the tree is suspended.
    /// </summary>
    private bool ignoreRepopulationEvents;

    /// <summary>
    /// Whether the tree is currently being populated.
    /// </summary>
    private bool populateEvent;
    #endregion
  }
}
