/*
 * Draws front-view representations of IFrontViewRepresentable objects and lets the user select
 * polygons, hatch them out as deleted and restore them. Insert rebuilds the scene. It stores the
 * object list and removes the previous front-view object. Then, for each object, it attaches the
 * shared DefaultFrontViewObject, passes the object's display-list polygons and V2D objects to the
 * view manager, and in embedded documents adds BMeasure objects from its measure list. Selection
 * state lives in selectedSubItems (saved pen and fill plus index) and selectedDisplayItems, both
 * indexed into displayList. A redraw with RedrawAllObjects re-runs Insert and keeps the selection
 * lists.
 */
namespace Brivelin.CyCore.V2D
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Brivelin.CyCore.Collections;
    using Brivelin.CyCore.Tools;
    using Brivelin.CyCore.Graphics2D;
    using Brivelin.CyGUI.Drawing;
    using Brivelin.CyMath;
    using Brivelin.CyMath.Geo2D;
    using Brivelin.CyCore.Settings;
    using Brivelin.CyCore.Output;
    using Brivelin.CyCore.Views;
    using Brivelin.CyCore.Hatchures;
    using Brivelin.CyCore.Measurement;
    using Brivelin.CyUtil;
    using Brivelin.CyUtil.Collections;
    using System.Collections.Generic;    


    /// <summary>
    /// ViewMap For 2D View
    /// </summary>
    public class FrontViewMap2D : ViewMap2D
    {
        #region Fields

        /// <summary>
        /// Pen given to selected polygons; it takes the configured selection colour when settings
        /// are available.
        /// </summary>
        protected readonly LineProperties selectedLineProps;
        /// <summary>
        /// Deleted polygons get a hidden pen and a left-diagonal hatch fill; their original props
        /// stay in a DisplayItem so the Insert key can restore them.
        /// </summary>
        private readonly LineProperties deleteObjectLineProp;
        private readonly HatchFillProperties deleteObjectHatchProp;
        private readonly DefaultFrontViewObject defaultFrontViewObject;
        /// <summary>
        /// Display list of the most recently inserted object; every DisplayItem.Index points into
        /// this list.
        /// </summary>
        protected List<FrontViewDisplayItem> displayList;
        /// <summary>
        /// Polygons currently marked deleted, holding at most one entry per display-list index.
        /// </summary>
        private readonly List<DisplayItem> deletedObjects = new List<DisplayItem>();
        private BaseList<IFrontViewRepresentable> displayObjectsList = new BaseList<IFrontViewRepresentable>();
        /// <summary>
        /// Display items currently drawn with the selection pen.
        /// </summary>
        private readonly List<FrontViewDisplayItem> selectedDisplayItems = new BaseList<FrontViewDisplayItem>();
        /// <summary>
        /// Original pen and fill of each selected polygon, with its display-list index, so
        /// deselection can restore them.
        /// </summary>
        protected readonly List<DisplayItem> selectedSubItems = new List<DisplayItem>();

        #endregion

        #region Construction / Destruction

        public FrontViewMap2D(IView view, ViewMan2D viewMan)
            :
            base(view, viewMan)
        {
            this.selectedLineProps = new LineProperties();
            if (Application.Settings != null && Application.Settings.Selection != null)
            {
                this.selectedLineProps.LineColor = Application.Settings.Selection.SelectionColor;
            }

            this.deleteObjectLineProp = new LineProperties();
            this.deleteObjectLineProp.PenStyle = PenStyle.Hide;
            this.deleteObjectHatchProp = new HatchFillProperties();
            this.deleteObjectHatchProp.FillStyle = CyGUI.Drawing.FillStyle.LeftDiagonalHatch;
            this.displayObjectsList = new BaseList<IFrontViewRepresentable>();
            // One shared front-view object serves every represented object; Insert puts it into
            // the document only when its guid is not found there.
            this.defaultFrontViewObject = new DefaultFrontViewObject(viewMan.ViewManDoc);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Insert 2d foil.
        /// </summary>
        public void Insert(BaseList<IFrontViewRepresentable> displayObjectsList, bool onlyUpdate = false)
        {
            // save object
            this.displayObjectsList = displayObjectsList;

            // init 
            if (!onlyUpdate)
            {
                // A full insert drops the selection; with onlyUpdate, as used by redraws, both
                // selection lists survive.
                this.selectedSubItems.Clear();
                this.SelectedDisplayItems.Clear();
            }
            // The view manager stays disabled while objects are swapped and is re-enabled at the
            // end only when both document and foil exist.
            this.ViewMan2D.Disable(true);

            // clear objects
            if (!this.viewMan.ViewManDoc.IsEmbedded)
            {
                // In a non-embedded document only the first IFrontViewRepresentable key found is
                // removed from the dictionary and the foil; an embedded document is cleared
                // completely.
                BaseObject obj = null;
                foreach (BaseObjectV2DObjectListPair objInView in this.ViewMan2D.ObjectV2DDictionary)
                {
                    if (objInView.Key is IFrontViewRepresentable)
                    {
                        obj = (BaseObject)objInView.Key;
                        break;
                    }
                }
                if (obj != null)
                {
                    this.ViewMan2D.ObjectV2DDictionary.Remove(obj);
                    this.viewFoil.BaseObjectList.Remove(obj);
                }
            }
            else
            {
                this.ViewMan2D.ObjectV2DDictionary.Clear();
                this.viewFoil.BaseObjectList.Clear();
            }

            // init map
            this.InitViewMap(new Vector3(-1.0, -1.0, 0.0), new Vector3(7.0, 7.0, 0.0));
            // displayList is overwritten on each pass, so after the loop the selection indices
            // refer to the last object's list.
            foreach (IFrontViewRepresentable displayObj in this.displayObjectsList)
            {
                V2DObjectList viewList = new V2DObjectList();
                
                // The shared object is inserted, without undo, only if the document does not
                // already hold its guid, so repeated inserts do not duplicate it.
                if (this.ViewMan.ViewManDoc.FindBaseObjectByGuid(this.defaultFrontViewObject.ObjectGuid) == null)
                {
                    this.ViewMan.ViewManDoc.InsertExclusively(
                        new BaseObjectCollList() { defaultFrontViewObject }, this, CyCore.Document.UndoMode.None, true);
                }
                this.defaultFrontViewObject.SetParentObject(displayObj);

                // 1. Create V2DObjectList from the currently displayed object
                this.displayList = displayObj.GetDisplayList(this.ViewMan.ViewManDoc.IsEmbedded ? null : (ViewManFrontView)this.viewMan);
               
                // Each display item contributes its polygon, if any, and its extra V2D objects to
                // one list attached to the shared object.
                foreach (FrontViewDisplayItem displayItem in this.displayList)
                {
                    if (displayItem.Poly!= null)
                    {
                        viewList.Add(displayItem.Poly);
                    }
                    if (displayItem.V2DObjects != null && displayItem.V2DObjects.Count>0)
                    {
                        viewList.AddRange((V2DObjectCollList)displayItem.V2DObjects);
                    }                   
                }

                this.ViewMan2D.InsertV2DObjectList(this.defaultFrontViewObject, viewList);

                // 4. insert measures
                List<MeasureDisplayItem> measDispList = displayObj.MeasureDisplayList;
                BaseObjectCollList measures = new BaseObjectCollList();
                // Measures are built only in an embedded document, each offset by Index times 2.5
                // text heights: Distance 10, WorldHeight 0.5 and Index 2 give 10 - 0.5*2*2.5 =
                // 7.5.
                if (measDispList != null  && this.viewMan.ViewManDoc.IsEmbedded)
                {
                    foreach (MeasureDisplayItem measDi in measDispList)
                    {
                        double dist = measDi.Distance - measDi.MeasureProps.TextProps.TextData.WorldHeight * measDi.Index * 2.5;
                        BMeasure m = new BMeasure(this.ViewFoil.Document, this.View, true, measDi.P1, measDi.P2, dist, false, MeasureType.Single, measDi.MeasureProps);
                        m.IsViewSpecific = false;
                        m.Props.TextProps.TextData.Scaled = true;
                        measures.Add(m);
                    }
                }
                // The measure collection is inserted without undo, even when it is empty.
                this.ViewFoil.Document.Insert(measures, this.ViewFoil, CyCore.Document.UndoMode.None, true);                
            }


            if (this.viewMan.ViewManDoc != null && this.viewFoil != null)
            {
                this.ViewControl.Invalidate();
                this.ZoomAll();
                this.ViewMan2D.Enable(true);
            }
        }

        /// <summary>
        /// Called by Framework when a key is pressed.
        /// </summary>
        public override void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // While a tool is running, every key goes straight to the base map.
            if (!this.viewMan.ViewManDoc.ToolStack.IsEmpty)
            {
                base.OnKeyDown(sender, e);
                return;
            }

            // Delete marks each selected polygon deleted, records its saved props once per index
            // and swaps its pen and fill for the hidden and hatched ones. If anything was
            // selected, the selection is then dropped and the view zoomed to fit all.
            if (e.KeyCode == Keys.Delete)
            {                
                foreach (var item in this.selectedSubItems)
                {
                    if (!this.deletedObjects.Exists(d => d.Index == item.Index))
                    {
                        this.deletedObjects.Add(item);
                    }
                    item.Deleted = true;
                    this.displayList[item.Index].Deleted = true;
                    this.displayList[item.Index].Poly.FillProps = this.deleteObjectHatchProp;
                    this.displayList[item.Index].Poly.LineProps = this.deleteObjectLineProp;
                }
                if (this.selectedSubItems.Count > 0)
                {
                    this.selectedSubItems.Clear();
                    this.selectedDisplayItems.Clear();
                    this.ZoomAll();                    
                }
            }

            // Insert restores the selected polygons that are in deletedObjects to their saved pen
            // and fill. Their entries are removed in a second pass, so the list is not changed
            // while it is being enumerated.
            if (e.KeyCode == Keys.Insert)
            {
                var deleteIndices = new List<int>();// to be deleted from deleteObject
                foreach (DisplayItem deleted in this.deletedObjects)
                {
                    foreach (var item in this.selectedSubItems)
                    {
                        if (item.Index == deleted.Index)
                        {
                            deleteIndices.Add(deleted.Index);

                            this.displayList[deleted.Index].Deleted = false;
                            this.displayList[deleted.Index].Poly.FillProps = deleted.FillProps;
                            this.displayList[deleted.Index].Poly.LineProps = deleted.LineProps;
                            item.Deleted = false;                            
                        }
                    }
                }

                foreach (var delIndex in deleteIndices)
                {
                    for (int i = 0; i < this.deletedObjects.Count; i++)
                    {
                        if (this.deletedObjects[i].Index == delIndex)
                        {
                            this.deletedObjects.Remove(this.deletedObjects[i]);
                            break;
                        }
                    }
                }
            }
            else
            {
                // Every key other than Insert, Delete included, also reaches the base handler.
                base.OnKeyDown(sender, e);
            }
        }

        /// <summary>Called by Framework when mouse is pressed
        /// </summary>
        public override void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            var point = this.DCtoWC(new Point(e.X, e.Y));
            
            // While a tool is running the click goes to the base map unchanged; otherwise it
            // reaches the base only when no polygon was hit.
            bool callBaseMouseDown = !viewMan.ViewManDoc.ToolStack.IsEmpty;

            if (!callBaseMouseDown)
            {
                callBaseMouseDown = true;

                // Without Shift, the previous selection's pens are restored and the selection is
                // cleared; deleted polygons keep their hidden pen. With Shift, new hits are added
                // to the existing selection.
                if (Control.ModifierKeys != Keys.Shift)
                {
                    foreach (var item in selectedSubItems)
                    {
                        if (!item.Deleted)
                        {
                            displayList[item.Index].Poly.LineProps = item.LineProps;
                        }
                    }

                    this.selectedSubItems.Clear();
                    this.selectedDisplayItems.Clear();
                }

                // Every polygon whose Poly[0] contains the click point is selected, so overlapping
                // polygons are selected together; original props are saved once per index.
                for (int i = 0; i < displayList.Count; ++i)
                {
                    var item = displayList[i];                    
                    if (item.Poly != null && item.Poly.Poly[0].IsPointInside(new Vector2(point.x ,point.y)))
                    {                        
                        if (this.selectedSubItems.Find(a=> a.Index== i) == null)
                        {
                            this.selectedSubItems.Add(new DisplayItem(item.Poly.LineProps, item.Poly.FillProps, i));
                        }                       
                        item.Poly.LineProps = this.selectedLineProps;
                        item.Poly.DrawingPriority = 20;
                        this.selectedDisplayItems.Add(item);
                        callBaseMouseDown = false;                       
                    }                   
                }
            }

            if (callBaseMouseDown)
            {
                base.OnMouseDown(sender, e);
                return;
            }

            // A hit triggers a full redraw, which re-runs Insert with onlyUpdate so the new
            // selection is kept.
            this.UpdateView(ViewUpdateReason.RedrawAllObjects, null);
        }        

        /// <summary>
        /// Zooms a rectangular area in the 2D map to a view rectangle
        /// </summary>
        /// <param name="zoomBox">Region to be zoomed.</param>
        public override void ZoomRect(BBox2 zoomBox)
        {
            // The zoom factor is chosen by comparing the two ratios, and the view is then panned
            // so the box centre lands on the client-area centre. With viewWidth 8 and viewHeight 4
            // (ratio 2) and a box 2 high and 3 wide (ratio 0.67), 2 is not below 0.67, so zoomX =
            // 4 / 3.
            if (this.view == null || this.viewForm == null)
            {
                return;
            }

            Point viewMin = new Point(this.viewForm.ClientRectangle.Left, this.viewForm.ClientRectangle.Top);
            Point viewMax = new Point(this.viewForm.ClientRectangle.Right, this.viewForm.ClientRectangle.Bottom);
            Vector2 vecMin = this.coordTrans.DCtoViewManC(viewMin);
            Vector2 vecMax = this.coordTrans.DCtoViewManC(viewMax);

            double viewWidth = vecMin.y - vecMax.y;
            double viewHeight = vecMax.x - vecMin.x;

            double zoomX = 1.0;
            double vecRatio = viewWidth / viewHeight;
            double boxRatio = zoomBox.Height / zoomBox.Width;
            if (vecRatio < boxRatio)
            {
                zoomX = viewWidth / zoomBox.Height;
            }
            else
            {
                zoomX = viewHeight / zoomBox.Width;
            }
            this.ZoomFactor(zoomX, false); 
            Point center = this.coordTrans.ViewManCtoDC(zoomBox.GetCenter());
            // The pan step is the pixel offset from the client-area centre to the box centre.
            int cx = (this.viewForm.ClientRectangle.Right - this.viewForm.ClientRectangle.Left) / 2;
            int cy = (this.viewForm.ClientRectangle.Bottom - this.viewForm.ClientRectangle.Top) / 2;
            Point widgetCenter = new Point(cx, cy);
            this.PanStepXY(center.X - widgetCenter.X, center.Y - widgetCenter.Y);
            this.viewForm.Update();
        }

        /// <summary>Updates the display
        /// </summary>
        /// <param name="reason">Reason for updating: e.g. because something has changed or due to a WM_PAINT message</param>
        /// <param name="viewMap">See as explanation for this parameter at <see cref="Tool.UpdateAllViews"/></param>
        public override void UpdateView(ViewUpdateReason reason, IViewMap viewMap)
        {      
            // RedrawAllObjects is handled before the visibility check and rebuilds the scene
            // through Insert with onlyUpdate, which keeps the selection.
            if (reason == ViewUpdateReason.RedrawAllObjects)
            {
                this.Insert(displayObjectsList, true);                
                return;
            }

            Control control = this.ViewControl;
            if (control == null || !control.Visible)
            {
                return;
            }

            // InvalidateView requests are ignored; any other reason is drawn immediately with a
            // Graphics object created for the control and disposed afterwards.
            if (reason == ViewUpdateReason.InvalidateView)
            {
                return;		// ignore
            }

            using (Graphics pPlanCanvas = control.CreateGraphics())
            {
                this.UpdateView(reason, viewMap, pPlanCanvas);
            }
        }

        /// <summary>
        /// If snapping is enabled, looks for snap objects around point by using a 2d bounding box
        /// for the world scale aperture. Writes all objects found into snapInfo object.
        /// </summary>
        /// <param name="point">Point around that is searched.</param>
        /// <param name="snapInfo">Info on snapped object: kind of snapping and objects found also with priority.</param>
        /// <returns>Returns true if point could successfully being snapped.</returns>
        public override bool Snap(Vector3 point, SnapInfo snapInfo)
        {
            if (point == null)
            {
                throw new BaseArgumentNullException("point");
            }
            if (snapInfo == null)
            {
                throw new BaseArgumentNullException("snapInfo");
            }

            SnapSettings settings = Application.Settings.Snap;

            if (!settings.Enabled)
            {
                return false;
            }

            // When snapping is enabled, DefaultFrontViewObject is added to the detection types if
            // the settings omit it, so the front-view polygons can be snapped to.
            ObjectDetectionArgs args = new ObjectDetectionArgs(settings.SnapableObjects);
            if (!args.IncludeTypes.Contains(typeof(DefaultFrontViewObject)))
            {
                args.IncludeTypes.Add(typeof(DefaultFrontViewObject));
            }
            return this.Snap(point, snapInfo, args);
        }               
        #endregion

        #region Properties

        public List<FrontViewDisplayItem> SelectedDisplayItems
        {
            get { return this.selectedDisplayItems; }
        }
        /// <summary>
        /// Replaces the current selection with every display-list polygon that is NearEqual to
        /// displayItem's, restoring the previous pens first; a full redraw runs once for each
        /// match.
        /// </summary>
        public void Select(FrontViewDisplayItem displayItem)
        {
            foreach (var item in selectedSubItems)
            {
                if (!item.Deleted)
                {
                    displayList[item.Index].Poly.LineProps = item.LineProps;
                }
            }

            this.selectedSubItems.Clear();
            this.selectedDisplayItems.Clear();

            for (int i = 0; i < displayList.Count; ++i)
            {
                var item = displayList[i];
                if (item.Poly != null && item.Poly.Poly.NearEqual(displayItem.Poly.Poly))
                {                       
                    if (this.selectedSubItems.Find(a => a.Index == i) == null)                    
                    {
                        this.selectedSubItems.Add(new DisplayItem(item.Poly.LineProps, item.Poly.FillProps, i));
                    }                       
                    
                    item.Poly.LineProps = this.selectedLineProps;
                    item.Poly.DrawingPriority = 20;
                    this.selectedDisplayItems.Add(item);

                    this.UpdateView(ViewUpdateReason.RedrawAllObjects, null);  
                }
            }
        }

        /// <summary>
        /// Restores the saved pens of non-deleted selected polygons, clears both selection lists
        /// and redraws.
        /// </summary>
        public void Deselect()
        {
            foreach (var item in selectedSubItems)
            {
                if (!item.Deleted)
                {
                    displayList[item.Index].Poly.LineProps = item.LineProps;
                }
            }

            this.selectedSubItems.Clear();
            this.selectedDisplayItems.Clear();

            this.UpdateView(ViewUpdateReason.RedrawAllObjects, null);
        }
        #endregion
    }

    /// <summary>
    /// Pen and fill of a polygon captured when it is selected, with its index into displayList;
    /// Deleted records whether the polygon is hatched out.
    /// </summary>
    public class DisplayItem
    {
        internal LineProperties LineProps { get; private set; }
        internal HatchFillProperties FillProps { get; private set; }

        public int Index { get; private set; }

        public bool Deleted { get; set; }

        public DisplayItem(LineProperties lineProps, HatchFillProperties fillProps, int index)
        {
            this.LineProps = lineProps;
            this.FillProps = fillProps;
            this.Index = index;
        }
    }
}
