namespace Cad.CyCore
{
  using System;
  using System.Runtime.Serialization;
  using Cad.CyCore.Collections;
  using Cad.CyMath;
  using Cad.CyUtil;

  /// <summary>
  /// Summary description for ViewManPlan.
  /// </summary>
  [Serializable()]
  public class ViewManPlan : ViewMan2D
  {
    #region Delegates

    /// <summary>
    /// Delegate prototype for creation of user defined viewmap
    /// </summary>
    /// <param name="view"></param>
    /// <param name="viewMan"></param>
    /// <returns></returns>
    public delegate IViewMap ViewMapCreationCallback(IView view, ViewMan viewMan);

    /// <summary>
    /// Delegate prototype for frozenstate change
    /// </summary>
    public delegate void FrozenStateChangeCallback(ViewMan viewMan, bool toFrozen);

    #endregion

    #region Fields

    /// <summary>
    /// Creation callback
    /// </summary>
    private ViewMapCreationCallback viewMapCreationCallback;

    /// <summary>
    /// Field holding the FrozenStateChangeCallback
    /// </summary>
    private FrozenStateChangeCallback frozenStateChangeCallback;

    #endregion

    #region Construction and Finalization
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="viewTrans"></param>
    public ViewManPlan(Document doc, Matrix4 viewTrans)
      : base(doc, viewTrans)
    {
    }

    /// <summary>
    /// Copy constructor.
    /// </summary>
    /// <param name="source"></param>
    public ViewManPlan(ViewManPlan source)
      : base(source)
    {
      // The creation callback is copied and the frozen state callback is not; a copy therefore
      // never gets the frozen state notices.
      this.viewMapCreationCallback = source.viewMapCreationCallback;
    }

    /// <summary>
    /// Deserialization constructor
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    protected ViewManPlan(SerializationInfo info, StreamingContext context)
      : base(info, context)
    { }
    #endregion

    #region Public Properties

    #region ViewMan Overrides

    /// <summary>
    ///	Specific Viewmap Creation
    /// </summary>
    public override bool PrefersViewSpecific
    {
      get { return true; }
    }

    /// <summary>
    /// Determines all selectable foils
    /// </summary>
    /// <returns>an <c>BaseObjectCollList</c> containing all selectable foils</returns>
    public override BaseObjectCollList GetSelectableFoils()
    {
      // return empty collection because internal comp lists contain all others ...
      return new BaseObjectCollList();
    }

    #endregion

    #region Overridden ViewMan2D Methods

    /// <summary>
    /// Insert representation for a <c>BaseObject</c> into this <c>ViewMan</c>
    /// </summary>
    /// <param name="baseObject">the <c>BaseObject</c> to be inserted</param>
    public override void InsertRepresentation(BaseObject baseObject)
    {
      if (baseObject == null)
      {
        return;
      }

      // a) Case Baseobject = Foil
      BView bv = baseObject as BView;
      // A view is judged on its own membership; any other object is judged by the view that owns
      // it.
      if (bv == null)
      {
        // b) Case Baseobject = Baseobject, but owner is foil 
        bv = baseObject.Foil as BView;

        // b1) if baseobject is viewspecific - test owner of this viewman
        if (baseObject.IsViewSpecific && bv != null && this.HasView(bv) == false)
        {
          // Objects that are not view specific, or that have no view as their foil, are always
          // passed on to the base.
          return;
        }
      }
      else
      {
        // a1)
        if (this.HasView(bv) == false)
        {
          return;
        }
      }

      // visibility was accepted, thus insert the 2D rep
      base.InsertRepresentation(baseObject);
    }
    #endregion

    #region ViewManPlan Specific Geo2D
    /// <summary>
    /// Sets and retrieves a user defined callback for creating viewmaps
    /// </summary>
    /// <remarks>Assigning null is ignored.</remarks>
    /// <returns></returns>
    public virtual ViewMapCreationCallback ViewMapCreator
    {
      get { return this.viewMapCreationCallback; }
      set
      {
        // A callback cannot be removed again once set, because null is ignored.
        if (value != null)
        {
          this.viewMapCreationCallback = value;
        }
      }
    }

    /// <summary>
    /// Callback for changing the frozen state from unfrozen to frozen and vice versa
    /// </summary>
    /// <remarks>Assigning null is ignored.</remarks>
    /// <returns></returns>
    public virtual FrozenStateChangeCallback FrozenStateChange
    {
      get { return this.frozenStateChangeCallback; }
      set
      {
        if (value != null)
        {
          this.frozenStateChangeCallback = value;
        }
      }
    }
    #endregion

    #endregion

    #region ViewManPlan Specific Methods

    /// <summary>
    /// set visibilities to default values.
    /// </summary>
    public virtual void InitializeVisibilities()
    {
      // invisible, um Bereich im Ursprung nicht zu ueberzeichnen
      this.viewVisibilities.SetBaseObjectTypeInvisible(typeof(BOrigin));

      // invisible, da keine Texte als Slide Symbole
      this.viewVisibilities.SetBaseObjectTypeInvisible(typeof(BGridRectangular));

      // Add all Foils not being internal foils or the own view to the collection
      // of foils which are invisible in this viewman
      this.AccumulateExcludedFoils();

      // Adjust visibility of ExcludedFoils of this viewman regarding
      // what viewcomps of types are visibile in this viewman
      this.AdjustVisibility();
    }

    #endregion

    #region Overrides
    /// <summary>
    /// Creates the desired ViewMap depending on View Type, be it generic or specific
    /// </summary>
    /// <param name="view"></param>
    /// <returns></returns>
    public override IViewMap CreateViewMap(Cad.CyCore.IView view)
    {
      if (view == null)
      {
        throw new BaseArgumentNullException("view");
      }

      // create viewmap, may by direct or indirect by callback
      IViewMap vm;
      // A callback may return any IViewMap; without one a plain ViewMap2D is used.
      if (this.viewMapCreationCallback != null)
      {
        vm = this.viewMapCreationCallback(view, this);
      }
      else
      {
        vm = new ViewMap2D(view, this);
      }

      return vm;
    }

    /// <summary>
    /// Clone or deep copy
    /// </summary>
    /// <returns>a clone</returns>
    public override object Clone()
    {
      // create copiy
      ViewManPlan viewCopy = new ViewManPlan(this);

      // set new guid for switcher
      viewCopy.viewManGuid = Guid.NewGuid();

      return viewCopy;
    }

    /// <summary>
    /// Helper method determining wether or not an BView is a member of this viewman
    /// </summary>
    /// <param name="view">the BView to determine membership from</param>
    /// <returns>true if the BView is a member of this viewman</returns>
    private bool HasView(BView view)
    {
      if (view == null)
      {
        return false;
      }

      // Identity of the view foil decides membership, not equality of content.
      foreach (IViewMap vm in this)
      {
        if (view == vm.ViewFoil)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Adds all Foils, which are neither internal foils nor the view foil of
    /// this viewman, into the ExcludedFoil collection of this Viewman
    /// </summary>
    private void AccumulateExcludedFoils()
    {
      foreach (IBaseObject bObj in this.document.DocumentGroup.BaseObjectList)
      {
        BFoil foil = bObj as BFoil;

        if (foil != null)
        {
          // With no view maps, a BView2D goes to the else branch and is excluded unless it is a
          // BFoilInternal.
          if ((foil is BView2D) && (this.Count > 0))
          {
            // the second specialized foil can only be visible in one (the
            // first) viewman!
            if (foil != this[0].ViewFoil)
            {
              this.viewVisibilities.ExcludedFoils.Add(foil);
            }
          }
          else
          {
            if (!(foil is BFoilInternal))
            {
              this.viewVisibilities.ExcludedFoils.Add(foil);
            }
          }
        }
      }
    }

    /// <summary>
    /// Update the collection of foils excluded from this viewman
    /// </summary>
    /// <remarks>
    /// Adds all selectable foils which are not views and not yet excluded
    /// </remarks>
    public virtual void ValidateVisibilities()
    {
      foreach (IBaseObject baseObject in this.document.DocumentGroup.BaseObjectList)
      {
        // not only BFoils but also all other descendants of Bcomponent!
        // make selectable if flag is set
        BFoil fnd = baseObject as BFoil;

        // Views are never excluded here, only selectable non-view foils.
        if (fnd != null && !(baseObject is BView) && fnd.IsSelectable)
        {
          // The Contains check keeps the same foil from being added twice when this method runs
          // again.
          if (!this.viewVisibilities.ExcludedFoils.Contains(fnd))
          {
            this.viewVisibilities.ExcludedFoils.Add(fnd);
          }
        }
      }
    }
    #endregion

    #region Interface Handling
    /// <summary>
    /// Trap change in frozen state
    /// </summary>
    /// <param name="toFrozen"></param>
    protected override void FrozenStateChanged(bool toFrozen)
    {
      if (this.frozenStateChangeCallback != null)
      {
        // The callback runs before the base handles the change, so it still sees the state from
        // before.
        this.frozenStateChangeCallback(this, toFrozen);
      }

      base.FrozenStateChanged(toFrozen);
    }
    #endregion
  }
}
