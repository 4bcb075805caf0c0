namespace Cad.CyCore
{
  using System;
  using System.Collections.Generic;
  using System.Runtime.Serialization;
  using Cad.CyCore.Collections;
  using Cad.CyCore.Groups;
  using Cad.CyCore.Guides;
  using Cad.CyUtil;

  /// <summary>
  /// Base class for all viewing-world representing view classes holding their
  /// <c>BaseObject</c> as representations in a <c>SceneGraph</c>
  /// </summary>
  [Serializable()]
  public abstract class ViewManGeo : ViewMan, IHideableView
  {
    #region Construction and Finalization

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="doc"></param>
    public ViewManGeo(Document doc)
      : base(doc)
    {
    }

    /// <summary>
    /// Copy constructor.
    /// </summary>
    /// <param name="source"></param>
    public ViewManGeo(ViewManGeo source)
      : base(source)
    {
    }

    /// <summary>
    /// Deserialization constructor
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    protected ViewManGeo(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      try
      {
        if (ViewManVersion > 11)
        {
          // The hidden flag is only in streams of version 12 and up; older streams load as
          // visible.
          this.IsHidden = info.GetBoolean("IsHidden");
        }
        else
        {
          this.IsHidden = false;
        }
      }
      catch (Exception exception)
      {
        // A failed read is logged and the view falls back to visible instead of stopping the load.
        Logging.Log(this, exception);

        this.IsHidden = false;
      }
    }
    #endregion

    #region Fields

    /// <summary>
    /// Current serialization class version
    /// </summary>
    private const int ClassVersion = 12;

    /// <summary>
    /// boolean flag indicating whether the specific types of view (2D ...)
    /// shall be updated
    /// </summary>
    protected bool viewManagerEnabled = true;
    #endregion

    #region Properties

    /// <summary>
    /// Get a value indicating whether or not this viewman is enabled for
    /// updating viewObjects
    /// </summary>
    public bool ViewManagerEnabled
    {
      get { return this.viewManagerEnabled; }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Reinserts all <c>BaseObject</c>s to view map
    /// </summary>
    public virtual void ReInsertAllObjects()
    {
      // Only a manager that this method disabled itself is enabled again, so a caller's own
      // disabled state is kept.
      bool disabled = false;

      if (this.viewManagerEnabled)
      {
        // not necessary because all-objects-handling is
        // already running (reload-feature)
        this.Disable(false);

        disabled = true;
      }
      // remove all objects from dictionaries
      this.RemoveAllObjects(false);

      // insert representations for objects in document
      this.InsertAllObjects();

      // force redrawing of all views
      if (disabled)
      {
        // A single full update after all objects are back replaces the many updates each insert
        // would otherwise cause.
        this.Enable(true);
      }
    }

    /// <summary>
    /// Ungroups all selected object groups
    /// and asssigns their children back to the document of this viewman
    /// </summary>
    /// <example>
    /// Object Hierarchy before ungrouping:
    /// [Group] 1
    /// ..[Object] 1.1
    /// ..[Object] 1.2
    /// [Object] 2
    /// 
    /// Object Tree after ungrouping, e.g. by selecting object [Object] 1.1
    /// [Object] 1
    /// [Object] 1.1
    /// [Object] 1.2
    /// [Object] 2
    /// </example>
    public virtual void UnGroupObjectGroup()
    {
      // All view managers are paused for the whole ungroup and resumed in finally, so an early
      // return or an exception cannot leave them disabled.
      this.ViewManDoc.DisableAllViewMans(ViewManEnableToggleFlags.AccumulateUpdates);

      try
      {
        BaseObjectCollList ungroupedGroups = new BaseObjectCollList();

        foreach (IBaseObject selectedObject in this.document.SelectedObjects)
        {
          BBaseObjectGroup group = selectedObject as BBaseObjectGroup;

          if (group != null)
          {
            if (!group.UnGroup())
            {
              // This stops at the first group that fails; groups ungrouped before it are still
              // removed from the document.
              break;
            }

            ungroupedGroups.Add(group);

            // assign the children back to the document
            foreach (IGroupableBaseObject child in group.Children)
            {
              BaseObject childObject = child as BaseObject;
              if (childObject != null)
              {
                childObject.Document = this.ViewManDoc;
              }
            }
          }
        }

        // remove the empty groups
        this.document.Remove(ungroupedGroups, Document.UndoMode.None);
      }
      catch (Exception exception)
      {
        Logging.Log(this, exception.Message);
      }
      finally
      {
        this.ViewManDoc.EnableAllViewMans(true);
      }
    }

    /// <summary>
    /// Guides changed - Inhalt der Ansicht neu aufbauen
    /// </summary>
    internal void ReInsertGuides()
    {
      bool disabled = false;

      if (this.viewManagerEnabled)
      {
        // not necessary because all-objects-handling is
        // already running (reload-feature)
        this.Disable(false);

        disabled = true;
      }

      // The same pause and resume pattern as ReInsertAllObjects keeps the guide rebuild from
      // redrawing once per guide.
      List<BGuide> allNonVisibleGuides = this.document.FindBaseObjectsByType<BGuide>(false, null, true);

      List<BGuide> changedGuides = new List<BGuide>();

      foreach (BGuide guide in allNonVisibleGuides)
      {
        // Only guides whose foil list also contains them in this view are collected; the others
        // are left unchanged.
        if (this.View.ViewMap.ViewFoil.BaseObjectList.Contains(guide))
        {
          changedGuides.Add(guide);
          if (guide.ExtensionType == GuideLineExtensionType.Infinite)
          {
            // All removals are done first and inserts second, so no guide is inserted while an old
            // representation of another guide is still present.
            guide.RemoveRepresentation(this, false);
          }
        }
      }

      foreach (BGuide guide in changedGuides)
      {
        if (guide.ExtensionType == GuideLineExtensionType.Infinite)
        {
          this.InsertRepresentation(guide);
        }
      }

      if (disabled)
      {
        this.Enable(true);
      }
    }
    #endregion

    /// <summary>
    /// Serializes this ViewManGeo
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // Set before the base writes, so the stream says version 12 and readers look for IsHidden.
      ViewManVersion = ClassVersion; // force actual version

      base.GetObjectData(info, context);
      // This cast to the own interface is never null; the else branch does not run.
      IHideableView iHideableView = this;
      if (iHideableView != null)
      {
        info.AddValue("IsHidden", iHideableView.IsHidden);
      }
      else
      {
        info.AddValue("IsHidden", false);
      }

    }

    #region Interface IHideableView

    /// <summary>
    /// Indicates whether or not this view is hidden
    /// </summary>
    public bool IsHidden { get; set; }

    /// <summary>
    /// Indictaes whether or not this view is hard closable and thus deletable
    /// </summary>
    public bool HardCloseView { get; set; }
    #endregion
  }
}
