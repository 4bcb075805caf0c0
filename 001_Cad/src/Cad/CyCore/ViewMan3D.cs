namespace Cad.CyCore
{
  using System;
  using System.Runtime.Serialization;
  using Cad.CyCore.Collections;
  using Cad.CyCore.Guides;
  using Cad.CyCore.Measurement;
  using Cad.CyUtil;
  using Cad.CyUtil.Attributes;
  using Cad.CyVisu.Public;
  using Cad.MiveTro;

  /// <summary>
  /// Summary description for ViewMan3D.
  /// </summary>
  [Serializable()]
  [ClassVersion(ViewMan3D.ClassVersion)]
  public class ViewMan3D : ViewManGeo
  {
    #region Fields

    /// <summary>
    /// Flag indicating whether or not to show walkthrough control panel
    /// </summary>
    private bool showWalkthroughPanel = true;

    /// <summary>
    /// CurrentClassVersion
    /// </summary>
    private const int ClassVersion = 11;

    /// <summary>
    /// Maintaining BaseObject-ISceneNode pairs
    /// </summary>
    protected BaseObjectISceneNodeDictionary baseObjISceneNodeDict = new BaseObjectISceneNodeDictionary();

    /// <summary>
    /// View adjustment stored with this view
    /// </summary>
    private ViewAdjustment viewAdjustment;

    #endregion

    #region Construction
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="doc"></param>
    public ViewMan3D(Document doc)
      : base(doc)
    {
    }

    /// <summary>
    /// Copy constructor.
    /// </summary>
    /// <param name="source"></param>
    public ViewMan3D(ViewMan3D source)
      : base(source)
    {
      this.showWalkthroughPanel = source.showWalkthroughPanel;
      this.viewAdjustment = source.viewAdjustment;
    }

    /// <summary>
    /// Deserialization constructor
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    protected ViewMan3D(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // A failed or missing entry leaves the remaining fields at their defaults, so an older or
      // damaged stream still loads; because one try covers both reads, a failure on the
      // walkthrough flag also skips the view adjustment.
      try
      {
        // ViewManVersion holds the version read by the base constructor; the walkthrough flag is
        // only present in streams written at version 10 or later.
        if (ViewManVersion > 9)
        {
          this.ShowWalkthroughPanel = info.GetBoolean("showWalkthroughPanel");
        }

        // The view adjustment is only present from version 11, which matches ClassVersion, the
        // version this class now writes.
        if (ViewManVersion > 10)
        {
          // The adjustment is read back as an Int32 and cast to the enum type, so writing and
          // reading must keep using the same integral form.
          this.viewAdjustment = (ViewAdjustment)info.GetInt32("viewAdjustment");
        }
      }
      catch
      {
      }
    }
    #endregion

    #region ViewMan3D specific Properties

    /// <summary>
    /// Set/reset property for flag indicating showing/hiding walkthrough
    /// control panel
    /// </summary>
    public bool ShowWalkthroughPanel
    {
      get { return this.showWalkthroughPanel; }
      set { this.showWalkthroughPanel = value; }
    }

    /// <summary>
    /// Gets or sets the view adjustment which is serialized with this view man
    /// </summary>
    internal ViewAdjustment ViewAdjustment
    {
      get { return this.viewAdjustment; }
      set { this.viewAdjustment = value; }
    }
    #endregion

    #region ViewTypeSpecific Implementations

    /// <summary>
    /// Insert representation for a <c>BaseObject</c> into this <c>ViewMan</c>
    /// </summary>
    /// <param name="baseObject">the <c>BaseObject</c> to be inserted</param>
    public override void InsertRepresentation(BaseObject baseObject)
    {
      // Objects not visible in this view get no 3D representation at all, so they never reach the
      // dictionary or the scene graphs.
      if (this.IsObjectVisible(baseObject) == true)
      {
        baseObject.Insert3DRep(this);
      }
    }

    /// <summary>
    /// Remove the visuObject of a baseObject from this viewman.
    /// </summary>
    /// <param name="baseObject">the BaseObject to be removed</param>
    /// <param name="updateOnly">removing for updating, but keeping the object alive,
    /// or removing for deleting</param>
    public override void RemoveBaseObject(BaseObject baseObject, bool updateOnly)
    {
      // An object that was never inserted has no entry, and the call then does nothing; the null
      // check covers that case.
      Cad.CyVisu.Public.ISceneNode vo = this.baseObjISceneNodeDict[baseObject] as Cad.CyVisu.Public.ISceneNode;
      if (vo != null)
      {
        // if so, remove it from view graphic and all sceneGraphs
        this.baseObjISceneNodeDict.Remove(baseObject);
        // Each view map holds its own scene graph, so the node and the reshape handles must be
        // removed from every map and not only the first one.
        foreach (IViewMap vm in this)
        {
          // The cast assumes every map of this view manager was made by CreateViewMap, which
          // always returns a ViewMap3D.
          ViewMap3D vm3D = (ViewMap3D)vm;
          vm3D.RemoveVisuObject(vo, updateOnly);
          vm3D.HideHooks(baseObject as IReshapeable);
        }
      }
    }

    /// <summary>
    /// Disable this <c>ViewMan</c>
    /// </summary>
    /// <param name="accumulateUpdates"></param>
    /// <returns></returns>
    public override bool Disable(bool accumulateUpdates)
    {
      //ignore accumulateUpdates because there is only one view in a ViewMan3D - the View3D
      if (this.viewManagerEnabled)
      {
        // The return value reports whether this call changed the state, so a caller only
        // re-enables what it disabled itself.
        this.viewManagerEnabled = false;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Enable this <c>ViewMan</c>
    /// </summary>
    /// <param name="immediateUpdate"></param>
    /// <remarks>Updates the view only if the viewManager is not already enabled.</remarks>
    public override void Enable(bool immediateUpdate)
    {
      // Enabling an already enabled manager does nothing, so nested enable calls never trigger
      // extra redraws.
      if (!this.viewManagerEnabled)
      {
        this.viewManagerEnabled = true;
        if (immediateUpdate)
        {
          // Updates that arrived while disabled were not drawn, so the whole view is invalidated
          // and not only single objects.
          this.UpdateAllViews(ViewUpdateReason.InvalidateView, null);
        }
      }
    }

    /// <summary>
    /// Creates the right ViewMap depending on type of this view.
    /// </summary>
    /// <param name="view">the <c>IView</c> to create an <c>IViewMap</c> in</param>
    /// <returns> a <c>ViewMap3D</c></returns>
    public override IViewMap CreateViewMap(IView view)
    {
      if (view == null)
      {
        throw new BaseArgumentNullException("view");
      }

      return new ViewMap3D(view, this);
    }

    /// <summary>
    /// Hightlights a <c>BaseObject</c>
    /// </summary>
    /// <remarks>
    /// Sets the <c>Highlighted</c> property to <c>true</c>
    /// </remarks>
    public override void SelectObject(BaseObject baseObject)
    {
      // pipestuff ------------------------------
      BConstructionalElement element = baseObject as BConstructionalElement;
      // One object may match several of the type checks below; each matching branch marks its
      // node, and a later branch reassigns sceneNode.
      Cad.CyVisu.Public.ISceneNode sceneNode = null;
      if (element != null)
      {
        sceneNode = element.GetVisualizationObject();
        if (sceneNode != null)
        {
          // IHighlightSubNodeProvider
          IHighlightSubNodeProvider highlightProvider = baseObject as IHighlightSubNodeProvider;
          // With a highlight sub node, the two flags are opposites: while the sub node is
          // highlighted the main node is not shown as selected, and the reverse.
          if (highlightProvider != null && highlightProvider.HighLightNode != null)
          {
            // BaseObject
            sceneNode.Selected = !highlightProvider.IsHighlighted;

            // HighLightNode
            highlightProvider.HighLightNode.Highlighted = highlightProvider.IsHighlighted;
            // change also material/transparency states accordingly
            highlightProvider.ChangeHighlightState(highlightProvider.HighLightNode.Highlighted, this.ViewMap as ViewMap3D);
          }
          else
          {
            // highlight sad visObject of BaseObject
            sceneNode.Selected = true;
          }
        }
      }
      // -------------------------------------------
      BVisuObject bv = baseObject as BVisuObject;
      if (bv != null)
      {
        sceneNode = bv.GetVisualizationObject();
        if (sceneNode != null)
        {
          sceneNode.Selected = true;
        }
      }

      // This check runs even after the branches above, so an object that is also an
      // IVisuObjectProvider is marked a second time.
      IVisuObjectProvider visuProvider = baseObject as IVisuObjectProvider;
      if (visuProvider != null)
      {
        sceneNode = visuProvider.GetVisualizationObject();
        if (sceneNode != null)
        {
          sceneNode.Selected = true;
        }
      }

      IReshapeable hook = baseObject as IReshapeable;
      BConstructionalElement cElement = hook as BConstructionalElement;
      // Reshape handles are only drawn in the first view map.
      ViewMap3D vm = (this.Count > 0) ? this[0] as ViewMap3D : null;
      // Handles are only shown when the element's node is already part of the scene graph; this
      // avoids handles for an object that has no representation in the view yet.
      if (hook != null && vm != null && cElement != null
        && vm.SceneGraph.Objects.Contains(cElement.GetVisualizationObject()))
      {
        vm.ShowHooks(hook);
      }
    }

    /// <summary>
    /// Deselects a <c>BaseObject</c>
    /// </summary>
    /// <remarks>
    /// Sets the <c>Highlighted</c> property to <c>false</c>
    /// </remarks>
    public override void DeselectObject(BaseObject baseObject)
    {
      // pipestuff -----------------------------------------
      Cad.MiveTro.BConstructionalElement element = baseObject as Cad.MiveTro.BConstructionalElement;
      if (element != null)
      {
        Cad.CyVisu.Public.ISceneNode sceneNode = element.GetVisualizationObject();
        if (sceneNode != null)
        {
          // deactivate selected node
          sceneNode.Selected = false;
        }
      }
      // --------------------------------------------
      // BVisuObject
      BVisuObject bv = baseObject as BVisuObject;
      if (bv != null)
      {
        ISceneNode sceneNode = bv.GetVisualizationObject();
        if (sceneNode != null)
        {
          sceneNode.Selected = false;	// deactivate selected node
        }
      }

      // Handles are hidden for any reshapeable object, with no scene graph check, because hiding
      // handles that are not shown has no effect to guard against.
      IReshapeable hook = baseObject as IReshapeable;
      ViewMap3D vm = (this.Count > 0) ? this[0] as ViewMap3D : null;
      if (hook != null && vm != null)
      {
        vm.HideHooks(hook);
      }

      // Any IMeasure3DProvider hides the shared 3D measure object, whichever object it is
      // currently showing.
      if (baseObject is IMeasure3DProvider)
      {
        Cad.CyCore.Graphics3D.Measure3DObject measure3DObject =
          Cad.CyCore.Measurement.Measures.Measure3DObject;

        if (measure3DObject != null)
        {
          measure3DObject.HideMeasureObject();
        }
      }

      IVisuObjectProvider visuProvider = baseObject as IVisuObjectProvider;
      if (visuProvider != null)
      {
        ISceneNode sceneNode = visuProvider.GetVisualizationObject();
        if (sceneNode != null)
        {
          sceneNode.Selected = false;	// deactivate selected node
        }
      }
    }

    /// <summary>
    /// Inserts a visualization object for a base object into the <c>BaseObjISceneNodeDictionary</c>
    /// The visuObject and the baseObject exist for a long time within an undo/redo-environment (!!)
    /// and do have therefore the same content all of the time although their attributes may change.
    /// Therefore, the visuObjects always keep their references to their belonging baseObjects
    /// </summary>
    /// <param name="baseObject"></param>
    /// <param name="visuObject"></param>
    public virtual void InsertVisualizationObject(BaseObject baseObject, Cad.CyVisu.Public.ISceneNode visuObject)
    {
      // baseObject must not be null
      if (baseObject == null)
      {
        // Both arguments are checked before the dictionary changes, so a failed call leaves
        // nothing half inserted.
        throw new ArgumentNullException("baseObject");
      }
      // visuObject must not be null
      if (visuObject == null)
      {
        throw new ArgumentNullException("visuObject");
      }

      // modify dictionary or avoid dual insertion
      if (this.baseObjISceneNodeDict.IndexOfKey(baseObject) < 0)
      {
        // add baseObject-visoObect combination
        this.baseObjISceneNodeDict.Add(baseObject, visuObject);

        // also insert visuObject into all scenegraphs
        foreach (IViewMap vm in this)
        {
          // Every map gets the same node instance, not a copy.
          ViewMap3D vMap3D = (ViewMap3D)vm;
          vMap3D.AddVisuObject(visuObject);

          // if baseObject is selected - hooks - in terms, where applicaple,
          // since the representation was recreated - "ReInsert"-operation
          // in this viewman
          if (baseObject.IsSelected == true)
          {
            // The representation was rebuilt, so handles of a selected object would still point at
            // the old node; hiding and then showing them again redraws them for the new one.
            IReshapeable reshapeable = baseObject as IReshapeable;

            if (reshapeable != null
              && reshapeable.AllowedViews.HasFlag(AllowedReshapeViews.View3D) == true)
            {
              // Hide must come before show, or the old handles stay in the scene next to the new
              // ones.
              vMap3D.HideHooks(baseObject as IReshapeable);
              vMap3D.ShowHooks(baseObject as IReshapeable);
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns a clone of the visuObject of a baseObject from ViewMan3D's intern dictionary.
    /// </summary>
    /// <param name="baseObject">the baseObject to find the visuObject for</param>
    /// <returns>a clone of the visuObject of the baseObject</returns>
    /// <remarks>This method is intended to return the visuObjects that are correctly
    /// initialized for aligning cursoring objects.</remarks>
    public virtual Cad.CyVisu.Public.ISceneNode GetCursoringObject(BaseObject baseObject)
    {
      // baseObject must not be null
      if (baseObject == null)
      {
        throw new BaseArgumentNullException("baseObject");
      }

      // get visuObject from dictionary and return it's clone
      Cad.CyVisu.Public.ISceneNode vo = this.baseObjISceneNodeDict[baseObject] as Cad.CyVisu.Public.ISceneNode;
      // Unknown objects give null here instead of throwing.
      if (vo != null)
      {
        // A clone is returned so the cursor can move and change it without touching the node shown
        // in the scene.
        return (vo as ICloneable).Clone() as Cad.CyVisu.Public.ISceneNode;
      }
      return null;
    }
    #endregion

    #region Overriden FoilObject members

    /// <summary>
    /// Clone or deep copy
    /// </summary>
    /// <returns>a clone</returns>
    public override object Clone()
    {
      // create copiy
      ViewMan3D viewCopy = new ViewMan3D(this);

      // set new guid for switcher
      viewCopy.viewManGuid = Guid.NewGuid();

      return viewCopy;
    }

    /// <summary>
    /// Serializes the ViewMan3D
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // The version is set before the base writes, so the base stores this class's version and the
      // reader then expects the fields added below.
      ViewManVersion = ClassVersion; // force actual version

      base.GetObjectData(info, context);

      info.AddValue("showWalkthroughPanel", this.showWalkthroughPanel);

      // The adjustment is stored as its enum value; the deserialization constructor reads it back
      // with GetInt32.
      info.AddValue("viewAdjustment", this.viewAdjustment);
    }
    #endregion
  }
}
