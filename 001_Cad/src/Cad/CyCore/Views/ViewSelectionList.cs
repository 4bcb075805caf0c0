/*
 * Keeps views and their selection flags in two parallel lists that share indices, so adding or
 * removing an entry touches both. Views start selected when added. The document constructor adds
 * the document's views, either all of them or only those whose view manager is one of the given
 * types or a subclass of one. Selection can be read and changed by index or by view; lookups by
 * view use the first matching entry and ignore unknown views. Copies take over the IView
 * references rather than creating new views.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Cad.CyCore.Views
{
  /// <summary>
  /// View list with selection states.
  /// </summary>
  public class ViewSelectionList : Cad.CyUtil.ICopyable<ViewSelectionList> 
  {
    #region Constructors

    public ViewSelectionList()
    {
      viewList = new List<IView>();
      viewListSelection = new List<bool>();
    }

    public ViewSelectionList(Document doc, CyCore.Collections.TypeList viewManTypes)
      : this()
    {
      #region Extract views from document

      if (doc == null)
        throw new Cad.CyUtil.BaseArgumentNullException("doc");

      foreach (IView view in doc.Views)
      {
        // With a null type list every view is added. With a list, views with no view map or
        // manager are skipped, and the break keeps a view from being added twice when several
        // types match.
        if (viewManTypes != null)
        {
          if (view.ViewMap != null && view.ViewMap.ViewMan != null)
          {
            Type thisViewManType = view.ViewMap.ViewMan.GetType();
            foreach (Type checkedViewManType in viewManTypes)
            {
              if (thisViewManType == checkedViewManType || thisViewManType.IsSubclassOf(checkedViewManType))
              {
                Add(view);
                break;
              }
            }
          }
        }
        else
        {
          Add(view);
        }
      }
      #endregion
    }

    /// <summary>
    /// Fills new lists element by element, so later changes to either instance's lists don't affect
    /// the other.
    /// </summary>
    public ViewSelectionList(ViewSelectionList source)
    {
      #region Copy views from source list

      viewList = new List<IView>(source.viewList.Count);
      for (int i = 0; i < source.viewList.Count; i++)
      {
        viewList.Add(source.viewList[i]);
      }

      viewListSelection = new List<bool>(source.viewListSelection.Count);
      for (int i = 0; i < source.viewListSelection.Count; i++)
      {
        viewListSelection.Add(source.viewListSelection[i]);
      }

      #endregion
    }

    #endregion

    #region Public properties
    
    public int Count
    {
      get
      {
        return viewList.Count;
      }
    }

    /// <summary>
    /// Counts only selected entries whose view is not null, so a null view added through Add counts
    /// toward Count but never toward SelectionCount.
    /// </summary>
    public int SelectionCount
    {
      get
      {
        int checkedItems = 0;
        for (int i = 0; i < viewList.Count; i++)
        {
          if (viewList[i] != null && viewListSelection[i] == true)
            checkedItems++;
        }
        return checkedItems;
      }
    }
    #endregion

    #region ICopyable<ViewSelectionList> Members

    public void CopyValuesTo(ViewSelectionList destination)
    {
      if (destination == null)
        throw new Cad.CyUtil.BaseArgumentNullException("destination");

      if (destination == this)
        return;

      destination.CopyValuesFrom(this);
    }

    public virtual void CopyValuesFrom(ViewSelectionList source)
    {
      if (source == null)
        throw new Cad.CyUtil.BaseArgumentNullException("source");

      if (source == this)
        return;

      // Clears and refills in place instead of replacing the lists, so any holder of this
      // instance, such as a list box, sees the new contents.
      viewList.Clear();
      viewListSelection.Clear();

      viewList.AddRange(source.viewList);
      viewListSelection.AddRange(source.viewListSelection);
    }

    #endregion

    #region Public methods

    public int Add(IView view)
    {
      viewList.Add(view);
      viewListSelection.Add(true);
      // Returns the new index. A view already present is added again, and lookups by view then
      // find only its first entry.
      return viewList.Count - 1;
    }

    public bool Contains(IView view)
    {
      return viewList.Contains(view);
    }

    /// <summary>
    /// Removes only the first occurrence, and does nothing when the view is absent.
    /// </summary>
    public void Remove(IView view)
    {
      int index = viewList.IndexOf(view);
      if (index >= 0)
      {
        viewList.RemoveAt(index);
        viewListSelection.RemoveAt(index);
      }
    }

    /// <summary>
    /// Get view at specified index
    /// </summary>
    public IView GetView(int index)
    {
      if (index < 0 || index >= viewList.Count)
        throw new Cad.CyUtil.BaseArgumentOutOfRangeException("index");

      return viewList[index];
    }

    /// <summary>
    /// Get selection state of view at the specified index.
    /// </summary>
    public bool IsSelected(int index)
    {
      if (index < 0 || index >= viewListSelection.Count)
        throw new Cad.CyUtil.BaseArgumentOutOfRangeException("index");

      return viewListSelection[index];
    }

    /// <summary>
    /// Get selection state of view.
    /// </summary>
    public bool IsSelected(IView view)
    {
      int index = viewList.IndexOf(view);
      // A view not in the list reports false instead of throwing.
      return (index >= 0 && this.IsSelected(index));
    }

    /// <summary>
    /// Set selection state of view at the specified index.
    /// </summary>
    /// <remarks>
    /// If <paramref name="index">index</paramref> is equal to -1, all views will be set.
    /// </remarks>
    public void SetSelected(int index, bool selected)
    {
      // set all items to the new state
      if (index == -1)
      {
        // -1 is the only negative index accepted: SetSelected(-1, false) clears every flag, while
        // -2 throws.
        for (int i = 0; i < viewListSelection.Count; i++)
        {
          viewListSelection[i] = selected;
        }
        return;
      }

      if (index < 0 || index >= viewListSelection.Count)
        throw new Cad.CyUtil.BaseArgumentOutOfRangeException("index");

      viewListSelection[index] = selected;
    }

    /// <summary>
    /// Set selection state of given view.
    /// </summary>
    public void SetSelected(IView view, bool selected)
    {
      int index = viewList.IndexOf(view);
      if (index >= 0)
        this.SetSelected(index, selected);
    }

    /// <summary>
    /// Invert selection of all items.
    /// </summary>
    public void InvertSelection()
    {
      for (int i = 0; i < viewListSelection.Count; i++)
      {
        viewListSelection[i] = !viewListSelection[i];
      }
    }
    #endregion

    #region Private Fields

    private readonly List<IView> viewList;
    private readonly List<bool> viewListSelection;

    #endregion
  }


}
