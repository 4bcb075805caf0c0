/*
 * A 2D plan view manager that shows objects only for its own view foils. View-specific objects and
 * views themselves are inserted only if their view foil belongs to one of this manager's view
 * maps. An optional callback can build the view maps in place of a ViewMap2D, and another is told
 * about frozen-state changes before the base handles them. After the view maps exist,
 * InitializeVisibilities excludes the grid and origin types and almost every foil outside the
 * first map's view foil.
 */
namespace Brivelin.CyCore
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using Brivelin.CyMath;
    using Brivelin.CyUtil;

    [Serializable]
    public class ViewManPlan : ViewMan2D
    {
        private ViewMapCreationCallback callback;
        private FrozenStateChangeCallback frozenCallback;

        public ViewManPlan(Document doc, Matrix4 viewTrans)
            : base(doc, viewTrans)
        {
        } // ctor

        public ViewManPlan(ViewManPlan source)
            : base(source)
        {
            // Only the view-map creation callback is copied; frozenCallback is not.
            this.callback = source.callback;
        } // ctor

        protected ViewManPlan(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        } // ctor(SerializationInfo, StreamingContext)

        public override bool PrefersViewSpecific
        {
            get
            {
                return true;
            }
        } // PrefersViewSpecific

        public delegate IViewMap ViewMapCreationCallback(IView view, ViewMan viewMan);

        public delegate void FrozenStateChangeCallback(ViewMan viewMan, bool toFrozen);

        /// <summary>
        /// Returns a new empty list each time, so no foil can be selected through this manager.
        /// </summary>
        public override BaseObjectCollList GetSelectableFoils()
        {
            // do not give a direct reference to the list!!
            BaseObjectCollList foils = new BaseObjectCollList();

            return foils;
        }

        public override void InsertRepresentation(BaseObject baseObject)
        {
            // Add the baseObject only if the foil is a view contained in the list
            // or this view manager prefers not to be view specific.
            if (baseObject == null)
            {
                return;
            }

            // Views are checked against this manager's maps directly. Other objects are checked
            // only when they are view-specific and sit on a view foil, and anything else goes to
            // the base unchecked. For example, a view-specific line on a BView that no map here
            // shows is skipped, while the same line marked not view-specific is passed on.
            BView view = baseObject as BView;
            if (view == null)
            {
                view = baseObject.Foil as BView;
                if (baseObject.IsViewSpecific && view != null &&
                    !this.IsViewContainedInViewVisibilities(view))
                {
                    // baseObject is associated with a view, but the view is not included
                    // in this ViewMan.
                    return;
                }
            }
            else
            {
                // baseObject is a view. See if it is included in this ViewMan.
                if (!this.IsViewContainedInViewVisibilities(view))
                {
                    return;
                }
            }

            // The object should be added by this ViewMan.
            base.InsertRepresentation(baseObject);
        }

        public override IViewMap CreateViewMap(IView view)
        {
            if (view == null)
            {
                throw new BaseArgumentNullException("view");
            }

            IViewMap result;
            // A creation callback, if set, takes the place of the default ViewMap2D.
            if (this.callback != null)
            {
                result = this.callback(view, this);
            }
            else
            {
                result = new ViewMap2D(view, this);
            }

            return result;
        } // CreateViewMap

        public override object Clone()
        {
            // The copy gets a new Guid, so original and clone can be told apart.
            ViewManPlan newObj = new ViewManPlan(this);

            // new Guid
            newObj.viewManGuid = System.Guid.NewGuid();

            return newObj;
        } // Clone

        #region public function access

        public virtual ViewMapCreationCallback ViewMapCreator
        {
            get
            {
                return this.callback;
            }

            set
            {
                // Assigning null is ignored, so a callback cannot be cleared through this property
                // once it is set.
                if (value != null)
                {
                    this.callback = value;
                }
            } // set
        } // ViewMapCreator

        public virtual FrozenStateChangeCallback FrozenStateChange
        {
            get
            {
                return this.frozenCallback;
            }

            set
            {
                // Assigning null is ignored, just as in ViewMapCreator.
                if (value != null)
                {
                    this.frozenCallback = value;
                }
            }
        } // FrozenStateChange

        /// <summary>
        /// The type exclusions are added before AdjustVisibility runs, and so are the foil
        /// exclusions. The foil step reads this[0], so the view maps should exist before this is
        /// called.
        /// </summary>
        public virtual void InitializeVisibilities()
        {
            this.viewVisibilities.ExcludedBaseObjectTypes.Add(typeof(BGridRectangular));
            this.viewVisibilities.ExcludedBaseObjectTypes.Add(typeof(BOrigin));

            this.InitializeFoilVisibilities();
            this.AdjustVisibility();
        } // InitializeVisibilities

        public virtual void ValidateVisibilities()
        {
            // Every selectable foil in the document group that is not a view gets excluded; the
            // Contains check stops a foil from being added twice.
            foreach (IBaseObject baseObject in this.document.DocumentGroup.BaseObjectList)
            {
                BFoil foil = baseObject as BFoil;
                if ((foil != null) &&
                    !(baseObject is BView) &&
                    foil.IsSelectable &&
                    !this.viewVisibilities.ExcludedFoils.Contains(foil))
                {
                    this.viewVisibilities.ExcludedFoils.Add(foil);
                }
            }
        }

        #endregion

        /// <summary>
        /// The callback is told before the base handles the change.
        /// </summary>
        protected override void FrozenStateChanged(bool toFrozen)
        {
            if (this.frozenCallback != null)
            {
                this.frozenCallback(this, toFrozen);
            }

            base.FrozenStateChanged(toFrozen);
        } // FrozenStateChanged

        private bool IsViewContainedInViewVisibilities(BView view)
        {
            if (view == null)
            {
                return false;
            }

            // Matches by reference against the view foil of each owned view map; a null view, or
            // an empty manager, gives false.
            foreach (IViewMap viewMap in this)
            {
                if (view == viewMap.ViewFoil)
                {
                    return true;
                }
            }

            return false;
        }

        private void InitializeFoilVisibilities()
        {
            // Make all foils invisible, except for those in the viewMap viewfoils.
            foreach (IBaseObject baseObject in this.document.DocumentGroup.BaseObjectList)
            {
                BFoil foil = baseObject as BFoil;
                if (foil != null)
                {
                    // When there are view maps, a BView2D foil stays visible only if it is the
                    // first map's view foil. With no maps, view foils take the else branch and are
                    // excluded like other foils. Foils of type BFoilInternal are the ones that
                    // branch never excludes.
                    if (foil is BView2D && this.Count > 0)
                    {
                        if (foil != this[0].ViewFoil)
                        {
                            this.viewVisibilities.ExcludedFoils.Add(foil);
                        }
                    }
                    else if (!(foil is BFoilInternal))
                    {
                        this.viewVisibilities.ExcludedFoils.Add(foil);
                    }
                }
            }
        }
    } // class ViewManPlan
} // namespace Brivelin.CyCore
