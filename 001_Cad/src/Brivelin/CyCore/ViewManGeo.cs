/*
 * Adds to the view manager an enabled flag that suspends automatic updates, and two rebuild
 * routines that use it. ReInsertAllObjects and RecreateGuides run the same steps: turn updating
 * off if it was on, remove and reinsert representations, then turn it back on with an immediate
 * update. A manager that was already disabled stays disabled, and no update is forced.
 * RecreateGuides only touches line guides that are in the current view foil's object list.
 */
namespace Brivelin.CyCore
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using Brivelin.CyCore.Guides;
    using Brivelin.CyMath;

    [Serializable]
    public abstract class ViewManGeo : ViewMan
    {
        // enable or disable view (auto-update)
        protected bool viewManagerEnabled = true;

        public ViewManGeo(Document doc)
            : base(doc)
        {
        } // ctor

        public ViewManGeo(ViewManGeo source)
            : base(source)
        {
        } // ctor

        protected ViewManGeo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        } // ctor(SerializationInfo, StreamingContext)

        #region public member access

        public bool ViewManagerEnabled
        {
            get
            {
                return this.viewManagerEnabled;
            }
        }
        #endregion
        #region public functions

        ////////////////////////////////////////////
        ////
        //// object functions
        ////
        ////////////////////////////////////////////

        // this is for adjustment of scene to change of model units
        // changes scene and visualization immediately
        public virtual void ReInsertAllObjects()
        {
            // Remembers whether this call did the disabling, so only that case re-enables
            // afterwards.
            bool viewManagerWasEnabled = false;

            if (this.viewManagerEnabled)
            {
                this.Disable(false);
                viewManagerWasEnabled = true;
            }

            // All objects are removed before any is inserted again, so objects cannot end up with
            // two representations.
            this.RemoveAllObjects(false);
            this.InsertAllObjects();

            if (viewManagerWasEnabled)
            {
                // One full invalidation replaces the many updates the rebuild would otherwise have
                // caused.
                this.Enable(true);
            }
        } // ReInsertAllObjects
        #endregion

        ////////////////////////////////////////////
        ////
        //// visualization functions
        ////
        ////////////////////////////////////////////
        internal void RecreateGuides()
        {
            bool viewManagerWasEnabled = false;

            if (this.viewManagerEnabled)
            {
                this.Disable(false);
                viewManagerWasEnabled = true;
            }

            // Remove and reinsert the 3D reps of visible line guides
            List<BGuide> ovsGuideList = this.document.FindBaseObjectsByType<BGuide>(false);
            // Holds the visible guides, so reinsertion starts only after every line guide's 3D
            // representation has been removed.
            List<BGuide> myGuideList = new List<BGuide>();

            foreach (BGuide guide in ovsGuideList)
            {
                // Only for visible Guides
                if (this.View.ViewMap.ViewFoil.BaseObjectList.Contains(guide))
                {
                    myGuideList.Add(guide);

                    if (guide.ExtensionType == GuideExtensionType.Line)
                    {
                        // Call RemoveRepresentation to remove 3D rep
                        guide.RemoveRepresentation(this, false);
                    }
                }
            }

            // Only guides with the Line extension type are reinserted; other visible guides were
            // collected but never removed.
            foreach (BGuide guide in myGuideList)
            {
                // Re-Add 3D rep
                if (guide.ExtensionType == GuideExtensionType.Line)
                {
                    this.InsertRepresentation(guide);
                }
            }

            if (viewManagerWasEnabled)
            {
                this.Enable(true);
            }
        } // RecreateGuides
    } // class ViewManGeo
} // namespace Brivelin.CyCore
