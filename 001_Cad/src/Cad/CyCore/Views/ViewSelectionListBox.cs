using System;
using System.ComponentModel;
using System.Windows.Forms;
using Cad.CyGUI.Base;

namespace Cad.CyCore.Views
{
  /// <summary>
  /// ListBox listing all <see cref="CyCore.Views.IView">View</see>s in given <see cref="ViewSelectionList">ViewSelection</see> list.
  /// The main purpose is to enable choosing one of multiple 'view sources'.
  /// </summary>
  [global::System.ComponentModel.ToolboxItem(true)]
  public class ViewSelectionListBox : System.Windows.Forms.CheckedListBox
  {
    #region ViewSelectionListBox Contructors

    public ViewSelectionListBox()
    {
      // Items toggle on the first click rather than the second.
      this.CheckOnClick = true; // 'checked' state should be changed on first click, not second click.
    }

    #endregion
    
    #region Public properties

    /// <summary>
    /// Get/set the list of views.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ViewSelectionList ViewSelection
    {
      get
      {
        return viewSelectionList;
      }
      set
      {
        // A null value only clears the items; the previous list stays in the field.
        if (value == null)
        {
          this.Items.Clear();
          return;
        }

        viewSelectionList = value;
        // Suppresses change handling while items are rebuilt, so the rebuild does not write back
        // or fire events.
        updatingViewSelectionChanged = true;
        UpdateView();
        updatingViewSelectionChanged = false;
      }
    }
    #endregion

    /// <summary>
    /// Select all views in the ListBox.
    /// </summary>
    public void SelectAll()
    {
      // Selects all in the backing list, rebuilds the items without events, then raises one change
      // event.
      viewSelectionList.SetSelected(-1, true);
      updatingViewSelectionChanged  = true;
      UpdateView();
      updatingViewSelectionChanged = false;
      FireViewSelectionChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Select no view in the ListBox.
    /// </summary>
    public void SelectNone()
    {
      viewSelectionList.SetSelected(-1, false);
      updatingViewSelectionChanged = true;
      UpdateView();
      updatingViewSelectionChanged = false;
      FireViewSelectionChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Invert selection of all views in the ListBox.
    /// </summary>
    public void SelectionInvert()
    {
      viewSelectionList.InvertSelection();
      updatingViewSelectionChanged = true;
      UpdateView();
      updatingViewSelectionChanged = false;
      FireViewSelectionChanged(EventArgs.Empty);
    }

    #region Event handling


    #region Check state event handling

    /// <summary>
    /// This event occur when the checked-state of an item changed.
    /// </summary>
    [Category("ViewSelectionListBox"), Description("Occurs when the checked-state of an item changed.")]
    public event EventHandler ViewSelectionChanged;

    #endregion

    /// <summary>
    /// Extends <see cref="System.Windows.Forms.CheckedListBox.OnItemCheck">CheckedListBox.OnItemCheck</see> to check changes of the items check state.
    /// </summary>
    protected override void OnItemCheck(System.Windows.Forms.ItemCheckEventArgs ice)
    {
      // Runs the base first; rebuilds set the flag so only user clicks reach the sync.
      base.OnItemCheck(ice);

      if (updatingViewSelectionChanged)
        return;

      SynchronizeItemCheckState(ice);
    }

    /// <summary>
    /// Raises the <see cref="ViewSelectionListBox.ViewSelectionChanged">ViewSelectionChanged</see> event.
    /// </summary>
    protected virtual void FireViewSelectionChanged(EventArgs e)
    {
      if (ViewSelectionChanged != null)
      {
        ViewSelectionChanged(this, e);
      }
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Show the item list from <see cref="ViewSelectionList">ViewSelection</see> list and set correct check state of all items.
    /// </summary>
    private void UpdateView()
    {
      // Views that are null are skipped, so item indices no longer match list indices after a null
      // entry.
      Items.Clear();
      for (int i = 0; i < viewSelectionList.Count; i++)
      {
        IView view = viewSelectionList.GetView(i);
        if (view != null)
          Items.Add(view.ViewName, viewSelectionList.IsSelected(i));
      }
    }

    /// <summary>
    /// Synchronize the check state of the clicked item with the internal <see cref="ViewSelectionList">ViewSelectionList</see>.
    /// </summary>
    private void SynchronizeItemCheckState(System.Windows.Forms.ItemCheckEventArgs e)
    {
      // Uses the item index as list index, which only holds while the list has no null views.
      viewSelectionList.SetSelected(e.Index, e.NewValue == CheckState.Checked);

      FireViewSelectionChanged(e);
    }
    #endregion
    
    #region Private members

    /// <summary>
    /// Internal list of all views.
    /// </summary>
    ViewSelectionList viewSelectionList;

    /// <summary>
    /// Value >true< to indicate that the changes in the Viewlist will NOT be passed to the client via an event.
    /// </summary>
    bool updatingViewSelectionChanged;
    #endregion
  }
}
