/*
 * Keeps a 3D view manager's link from each document object to its scene node and pushes node
 * changes into every view map it owns. InsertVisualizationObject registers a node once and adds it
 * to each ViewMap3D. RemoveBaseObject takes it out of the dictionary and out of every map again.
 * Selection sets the node's Selected flag and shows or hides reshape hooks on the first map. Two
 * settings are saved with a version number, the walkthrough-panel flag and the view adjustment,
 * and the deserializing constructor reads each one only when the stored version has it.
 */
namespace Brivelin.CyCore
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using Brivelin.CyCore.Collections;
    using Brivelin.CyUtil;
    using Brivelin.CyUtil.Attributes;
    using Brivelin.CyUtil.Collections;
    using Brivelin.CyVisu.Public;

    [Serializable]
    [ClassVersion(11)]
    public class ViewMan3D : ViewManGeo
    {
        /// <summary>
        /// Each BaseObject maps to the one scene node made for it; InsertVisualizationObject adds
        /// entries and RemoveBaseObject drops them. Copies start with an empty dictionary, because
        /// the copy constructor does not transfer entries.
        /// </summary>
        protected BaseObjectISceneNodeDictionary baseObjISceneNodeDict = new BaseObjectISceneNodeDictionary();

        private const int CurrentViewMan3DVersion = 11;

        /// <summary>
        /// Defaults to true, so objects that are new or were read from a stream older than version
        /// 10 show the panel.
        /// </summary>
        private bool _showWalkthroughPanel = true;

        /// <summary>
        /// Saved as part of the stream from version 11 on; older streams leave it at the enum's
        /// default value.
        /// </summary>
        private ViewAdjustment viewAdjustment;

        public ViewMan3D(Document doc)
            : base(doc)
        {
        } // ctor

        /// <summary>
        /// Copies only the two saved settings; the scene-node dictionary is left empty and filled
        /// again as objects are inserted.
        /// </summary>
        public ViewMan3D(ViewMan3D source)
            : base(source)
        {
            this._showWalkthroughPanel = source._showWalkthroughPanel;
            this.viewAdjustment = source.viewAdjustment;
        } // ctor

#pragma warning disable SA1618
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
#pragma warning restore SA1618
        protected ViewMan3D(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Any exception while reading these two entries is swallowed, so the fields keep the
            // values they already had and the rest of the object still loads.
            try
            {
                // The version was read by the base constructor. A stream written at version 10
                // restores showWalkthroughPanel but skips viewAdjustment; one written at version 9
                // restores neither.
                if (ViewManVersion > 9)
                {
                    this._showWalkthroughPanel = info.GetBoolean("showWalkthroughPanel");
                }

                if (this.ViewManVersion > 10)
                {
                    this.viewAdjustment = (ViewAdjustment)info.GetInt32("viewAdjustment");
                }
            }
            catch
            {
            }
        } // ctor(SerializationInfo, StreamingContext)

        #region public member access

        public bool ShowWalkthroughPanel
        {
            get
            {
                return this._showWalkthroughPanel;
            }

            set
            {
                this._showWalkthroughPanel = value;
            }
        }

        internal ViewAdjustment ViewAdjustment
        {
            get
            {
                return this.viewAdjustment;
            }

            set
            {
                this.viewAdjustment = value;
            }
        } // ViewAdjustment

        #endregion
        #region public functions

        public override void InsertRepresentation(BaseObject baseObject)
        {
            // Check if baseObject should be visible.
            if (!this.IsObjectVisible(baseObject))
            {
                return;
            }

            // The object builds its own 3D representation against this manager, and only objects
            // that IsObjectVisible accepts get this far.
            baseObject.Insert3DRep(this);
        } // InsertRepresentation

        public override void RemoveBaseObject(BaseObject baseObject, bool updateOnly)
        {
            // The lookup result is null-checked below, so an object with no scene node leaves the
            // dictionary and every view map untouched.
            ISceneNode visuNode = this.baseObjISceneNodeDict[baseObject];

            if (visuNode != null)
            {
                // remove visu node from dictionary
                this.baseObjISceneNodeDict.Remove(baseObject);

                // Cast throws InvalidCastException if any owned map is not a ViewMap3D;
                // CreateViewMap makes only ViewMap3D maps.
                foreach (ViewMap3D viewMap3D in this.Cast<ViewMap3D>())
                {
                    viewMap3D.RemoveVisuObject(visuNode, updateOnly);
                    // Hooks are hidden in each map, so a removed reshapeable object leaves no
                    // handles behind.
                    viewMap3D.HideHooks(baseObject as IReshapeable);
                }
            }
        } // RemoveBaseObject

        /// <summary>
        /// Returns true only when this call switched the manager from enabled to disabled, and
        /// false if it was already disabled; no views are updated here.
        /// </summary>
        public override bool Disable(bool accumulateUpdates)
        {
            if (this.viewManagerEnabled)
            {
                this.viewManagerEnabled = false;

                return true;
            }

            return false;
        } // Disable

        /// <summary>
        /// Only a switch from disabled to enabled has any effect, and with immediateUpdate every
        /// view is invalidated once so changes made while disabled become visible.
        /// </summary>
        public override void Enable(bool immediateUpdate)
        {
            if (!this.viewManagerEnabled)
            {
                this.viewManagerEnabled = true;

                if (immediateUpdate)
                {
                    this.UpdateAllViews(ViewUpdateReason.InvalidateView, null);
                }
            }
        } // Enable

        /// <summary>
        /// Every map this manager creates is a ViewMap3D, which the Cast calls in this class depend
        /// on.
        /// </summary>
        public override IViewMap CreateViewMap(IView view)
        {
            if (view == null)
            {
                throw new BaseArgumentNullException("view");
            }

            return new ViewMap3D(view, this);
        } // CreateViewMap

        /// <summary>
        /// Constructional elements and visualization objects each get their own scene node marked
        /// as selected; a node that is null is skipped.
        /// </summary>
        public override void SelectObject(BaseObject baseObject)
        {
            BConstructionalElement cElem = baseObject as BConstructionalElement;
            if (cElem != null)
            {
                ISceneNode sceneNode = cElem.GetVisualizationObject();

                if (sceneNode != null)
                {
                    sceneNode.Selected = true;
                }
            }

            BVisuObject visu = baseObject as BVisuObject;
            if (visu != null)
            {
                ISceneNode sceneNode = visu.GetVisualizationObject();

                if (sceneNode != null)
                {
                    sceneNode.Selected = true;
                }
            }

            IReshapeable reshapeable = baseObject as IReshapeable;
            BConstructionalElement baseCElem = reshapeable as BConstructionalElement;
            // Hooks are shown only in the first view map, and only when the element's scene node
            // is already in that map's scene graph.
            ViewMap3D viewMap3D = this.Count > 0 ? this[0] as ViewMap3D : null;

            if (reshapeable != null && viewMap3D != null && baseCElem != null && viewMap3D.SceneGraph.Objects.Contains(baseCElem.GetVisualizationObject()))
            {
                viewMap3D.ShowHooks(reshapeable);
            }
        } // Select

        /// <summary>
        /// Clears the Selected flag the same way SelectObject sets it. Hooks are hidden in the
        /// first map without checking the scene graph.
        /// </summary>
        public override void DeselectObject(BaseObject baseObject)
        {
            BConstructionalElement cElem = baseObject as BConstructionalElement;

            if (cElem != null)
            {
                ISceneNode sceneNode = cElem.GetVisualizationObject();

                if (sceneNode != null)
                {
                    sceneNode.Selected = false;
                }
            }

            BVisuObject visu = baseObject as BVisuObject;

            if (visu != null)
            {
                ISceneNode sceneNode = visu.GetVisualizationObject();

                if (sceneNode != null)
                {
                    sceneNode.Selected = false;
                }
            }

            IReshapeable reshapeable = baseObject as IReshapeable;
            ViewMap3D viewMap3D = this.Count > 0 ? this[0] as ViewMap3D : null;

            if (reshapeable != null && viewMap3D != null)
            {
                viewMap3D.HideHooks(reshapeable);
            }
        } // Deselect

        public virtual void InsertVisualizationObject(BaseObject baseObject, ISceneNode visuObject)
        {
            if (baseObject == null)
            {
                throw new ArgumentNullException("baseObject");
            }

            if (visuObject == null)
            {
                throw new ArgumentNullException("visuObject");
            }

            //put baseObject and visuObject in dictionary for getting the right visuObject to a BaseObject quickly
            if (this.baseObjISceneNodeDict.IndexOfKey(baseObject) < 0)
            {
                // An object that is already registered is ignored, so inserting it twice adds no
                // second node to any map.
                this.baseObjISceneNodeDict.Add(baseObject, visuObject);

                foreach (ViewMap3D viewMap3D in this.Cast<ViewMap3D>())
                {
                    viewMap3D.AddVisuObject(visuObject);

                    // make sure handles are updated to any hook changes
                    if (baseObject.IsSelected)
                    {
                        IReshapeable reshapeable = baseObject as IReshapeable;
                        if (reshapeable != null && reshapeable.AllowedViews.HasFlag(AllowedReshapeViews.View3D))
                        {
                            // For a selected object whose reshaping allows the 3D view, hiding and
                            // then showing the hooks again rebuilds them from the newly added
                            // node.
                            viewMap3D.HideHooks(baseObject as IReshapeable);
                            viewMap3D.ShowHooks(baseObject as IReshapeable);
                        }
                    }
                }
            }
        } // InsertVisualizationObject

        /// <summary>
        /// Returns a clone of the object's registered scene node, or null if none is registered, so
        /// the copy can be changed without touching the node in the scene.
        /// </summary>
        public virtual ISceneNode GetCursoringObject(BaseObject baseObject)
        {
            if (baseObject == null)
            {
                throw new BaseArgumentNullException("baseObject");
            }

            ISceneNode visuObject = this.baseObjISceneNodeDict[baseObject];

            if (visuObject != null)
            {
                // The hard cast throws if the node does not implement ICloneable, and the as-cast
                // yields null if the clone is not an ISceneNode.
                return ((ICloneable)visuObject).Clone() as ISceneNode;
            }

            return null;
        } // GetCursoringObject

        public override object Clone()
        {
            // The copy gets a new Guid, so original and clone can be told apart.
            ViewMan3D newObj = new ViewMan3D(this);

            // new Guid
            newObj.viewManGuid = System.Guid.NewGuid();

            return newObj;
        } // Clone

#pragma warning disable SA1618
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
#pragma warning restore SA1618
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The version is set before the base writes its data, so the stream records version 11
            // and the deserializing constructor later reads both values below.
            this.ViewManVersion = CurrentViewMan3DVersion;

            base.GetObjectData(info, context);
            info.AddValue("showWalkthroughPanel", this._showWalkthroughPanel);
            info.AddValue("viewAdjustment", this.viewAdjustment);
        } // GetObjectData
        #endregion
    } // class ViewMan3D
} // namespace Brivelin.CyCore
