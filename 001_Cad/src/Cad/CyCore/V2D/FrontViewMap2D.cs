/*
 * Turns a list of front-view representations into 2D view graphics and adds click selection plus
 * soft delete and restore of the shown polygons. Insert rebuilds everything: it clears old view
 * objects and asks each representation for its display list. It attaches all polygons and V2D
 * objects to one shared DefaultFrontViewObject and, in an embedded document, adds measures.
 * Selection highlights polygons by swapping their line properties, while DisplayItem records keep
 * the originals. Delete dashes the selected polygons and the Insert key restores them from those
 * records. A full redraw re-runs Insert with the stored representations and keeps the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cad.CyCore.Collections;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.Hatchures;
using Cad.CyCore.Measurement;
using Cad.CyCore.Settings;
using Cad.CyCore.Views;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyUtil;
using Cad.CyUtil.Collections;
using Cad.MiveTro.Collections;
using Cad.MiveTro.Settings;

namespace Cad.CyCore.V2D
{
    public class FrontViewMap2D : ViewMap2D

    {
        #region Fields

        /// <summary>
        /// Records of polygons marked deleted, at most one per display index, holding the
        /// properties to restore when the Insert key is pressed.
        /// </summary>
        private readonly List<DisplayItem> deletedItems = new List<DisplayItem>();


        /// <summary>
        /// Insert sets this to each representation's display list in turn, so after its loop it
        /// holds the last one; all selection and delete indices refer into it.
        /// </summary>
        protected List<FrontViewDisplayItem> displayList;


        private readonly LineProperties dashedLineProps;
        private readonly HatchFillProperties defaultHatchFillProps;
        private readonly DefaultFrontViewObject defaultObject;
        protected readonly LineProperties selectedLineProps;
        /// <summary>
        /// Kept so a RedrawAllObjects update can rebuild the view from the same objects.
        /// </summary>
        private BaseList<IFrontViewRepresentable> frontViewReps = new BaseList<IFrontViewRepresentable>();
        private readonly List<FrontViewDisplayItem> selectedItems = new BaseList<FrontViewDisplayItem>();
        /// <summary>
        /// Original line and fill properties of highlighted polygons, one record per index into
        /// displayList.
        /// </summary>
        protected readonly List<DisplayItem> selectedSubItems = new List<DisplayItem>();

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Selected polygons use the configured selection color when settings are available,
        /// otherwise a default LineProperties. Deleted polygons get a dashed pen and no fill.
        /// </summary>
        public FrontViewMap2D(IView view, ViewMan2D viewMan) : base(view, viewMan)
        {
            selectedLineProps = new LineProperties();
            dashedLineProps = new LineProperties();
            dashedLineProps.PenStyle = PenStyle.Dash;
            defaultHatchFillProps = new HatchFillProperties();
            defaultHatchFillProps.FillStyle = FillStyle.None;
            frontViewReps = new BaseList<IFrontViewRepresentable>();
            if (Application.Settings != null && Application.Settings.Selection != null)
            {
                selectedLineProps.LineColor = Application.Settings.Selection.SelectionColor;
            }
            // A single owner for all front-view graphics, bound to the view manager's document at
            // construction.
            defaultObject = new DefaultFrontViewObject(viewMan.ViewManDoc);
        }

        #endregion

        #region Properties



        public List<FrontViewDisplayItem> SelectedDisplayItems
        {
            get { return selectedItems; }
        }


        #endregion

        #region Methods

        /// <summary>
        /// With onlyUpdate false the selection lists are cleared; true keeps them, which is how a
        /// full redraw preserves the highlighting.
        /// </summary>
        public void Insert(BaseList<IFrontViewRepresentable> displayObjectsList, bool onlyUpdate = false)
        {
            frontViewReps = displayObjectsList;

            //update
            if (!onlyUpdate)
            {
                selectedSubItems.Clear();
                SelectedDisplayItems.Clear();

            }
            // The view manager stays disabled through the rebuild and is enabled again at the end
            // only when both a document and a view foil exist.
            ViewMan2D.Disable(true);
            // remove old forms object only
            if (!viewMan.ViewManDoc.IsEmbedded)
            {
                // Outside an embedded document, only the first entry keyed by an
                // IFrontViewRepresentable is removed and the other entries stay. An embedded
                // document drops all view and foil objects.
                BaseObject old = null;
                foreach (BaseObjectV2DObjectListPair pair in ViewMan2D.ObjectV2DDictionary)
                {

                    if ((pair.Key as IFrontViewRepresentable) != null)
                    {
                        old = pair.Key;
                        break;
                    }
                }
                if (old != null)
                {
                    ViewMan2D.ObjectV2DDictionary.Remove(old);
                    viewFoil.BaseObjectList.Remove(old);
                }
            }
            else
            {
                ViewMan2D.ObjectV2DDictionary.Clear();
                viewFoil.BaseObjectList.Clear();
            }


            // Resets the view extent to the box from (-1,-1) to (7,7) before new objects arrive;
            // ZoomAll refits it at the end.
            InitViewMap(new Vector3(-1, -1, 0), new Vector3(7, 7, 0));

            foreach (IFrontViewRepresentable representation in frontViewReps)
            {

                var v2dObjects = new V2DObjectList();
                // The shared object is inserted only when its guid is not found, so repeated calls
                // do not add it twice. It is then re-parented to each representation in turn.
                if (ViewMan.ViewManDoc.FindBaseObjectByGuid(defaultObject.ObjectGuid) == null)
                {
                    ViewMan.ViewManDoc.InsertExclusively(new BaseObjectCollList { defaultObject }, this, Document.UndoMode.None);
                }
                defaultObject.SetParentObject(representation);
                // An embedded document passes a null view manager. Otherwise the view manager is
                // cast to ViewManFrontView, which throws if it is another type.
                displayList = representation.GetDisplayList((ViewManFrontView)(ViewMan.ViewManDoc.IsEmbedded ? null : viewMan));

                foreach (FrontViewDisplayItem item in displayList)
                {
                    if (item.Poly != null)
                    {
                        v2dObjects.Add(item.Poly);
                    }

                    if (item.V2DObjects != null && item.V2DObjects.Count > 0) v2dObjects.AddRange(item.V2DObjects);
                }

                // Each representation's graphics are filed under the same defaultObject.
                ViewMan2D.InsertV2DObjectList(defaultObject, v2dObjects);


                var measureDList = representation.MeasureDisplayList;
                var measures = new BaseObjectCollList();
                // Measures are built only for embedded documents; otherwise an empty list is
                // inserted.
                if (measureDList != null && viewMan.ViewManDoc.IsEmbedded)
                {


                    foreach (MeasureDisplayItem measureItem in measureDList)
                    {
                        // Each measure's offset shrinks by 2.5 world text heights per Index step;
                        // distance 10, text height 1 and Index 2 give 10 - 1*2*2.5 = 5.
                        var distance = measureItem.Distance -
                                       measureItem.MeasureProps.TextProps.TextData.WorldHeight
                                       * measureItem.Index * 2.5;
                        var m = new BMeasure(ViewFoil.Document, View, true,
                                  measureItem.P1, measureItem.P2, distance,
                                  false, MeasureType.Single, measureItem.MeasureProps)
                                  { IsViewSpecific = false };
                        m.Props.TextProps.TextData.Scaled = true;

                        measures.Add(m);
                    }






                }

                ViewFoil.Document.Insert(measures, (BFoil)ViewFoil, Document.UndoMode.None);

            }

            if (ViewMan.ViewManDoc != null && viewFoil != null)
            {
                ViewControl.Invalidate();


                ZoomAll();
                ViewMan2D.Enable(true);
            }
        }
        #endregion

        #region overriden methods
        public override void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // While a tool is active, every key goes to the base handler.
            if (!viewMan.ViewManDoc.ToolStack.IsEmpty)
            {
                base.OnKeyDown(sender, e);
                return;
            }
            if (e.KeyCode == System.Windows.Forms.Keys.Delete)
            {
                // Each selected polygon is recorded once with the properties it had before
                // selection, flagged deleted and drawn dashed without fill. It stays in the
                // display list, so it can still be clicked and selected for restore.
                foreach (DisplayItem item in selectedSubItems)
                {
                    if (deletedItems.Find(a => a.Index == item.Index) == null)
                    {
                        deletedItems.Add(item);
                    }

                    item.Deleted = true;
                    displayList[item.Index].Deleted = true;
                    displayList[item.Index].Poly.FillProps = defaultHatchFillProps;
                    displayList[item.Index].Poly.LineProps = dashedLineProps;
                }
                if (selectedSubItems.Count > 0)
                {
                    selectedSubItems.Clear();
                    selectedItems.Clear();
                    ZoomAll();
                }
            }

            // Only polygons that are both selected and recorded as deleted are restored, using the
            // saved properties. Their records are removed in a second pass because deletedItems is
            // being enumerated here.
            if (e.KeyCode == System.Windows.Forms.Keys.Insert)
            {
                List<int> deletedIndexes = new List<int>();
                foreach (DisplayItem deletedItem in deletedItems)
                {
                    foreach (DisplayItem selectedItem in selectedSubItems)
                    {
                        if (selectedItem.Index == deletedItem.Index)
                        {
                            deletedIndexes.Add(deletedItem.Index);
                            displayList[deletedItem.Index].Deleted = false;
                            displayList[deletedItem.Index].Poly.FillProps = deletedItem.FillProps;
                            displayList[deletedItem.Index].Poly.LineProps = deletedItem.LineProps;
                            selectedItem.Deleted = false;
                        }
                    }

                }

                foreach (int deletedIndex in deletedIndexes)
                {
                    for (int i = 0; i < deletedItems.Count; i++)
                    {
                        if (deletedItems[i].Index == deletedIndex)
                        {
                            deletedItems.Remove(deletedItems[i]);

                            break;
                        }
                    }
                }
            }
            else
            {
                // Every key other than Insert, including Delete after its own handling, also
                // reaches the base handler.
                base.OnKeyDown(sender, e);
            }
        }

        public override void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Converts the click to world coordinates for hit testing against the polygons.
            Vector3 wcPoint = DCtoWC(new System.Drawing.Point(e.X, e.Y));

            bool performBaseOnMouseDown = !viewMan.ViewManDoc.ToolStack.IsEmpty;

            if (!performBaseOnMouseDown)
            {
                performBaseOnMouseDown = true;
                // Unless Shift alone is held, earlier highlights are undone, except on deleted
                // polygons, which keep their dashed look, and the selection is cleared; Shift adds
                // to it.
                if (System.Windows.Forms.Control.ModifierKeys != System.Windows.Forms.Keys.Shift)
                {
                    foreach (DisplayItem item in selectedSubItems)
                    {
                        if (!item.Deleted)
                        {
                            displayList[item.Index].Poly.LineProps = item.LineProps;
                        }
                    }
                    selectedSubItems.Clear();
                    selectedItems.Clear();
                }
                // Every polygon whose first ring contains the point is selected, so overlapping
                // polygons are picked together. The Find keeps the first recorded properties, so
                // reselecting a highlighted polygon does not store the highlight as its original.
                for (int i = 0; i < displayList.Count; i++)
                {
                    FrontViewDisplayItem item = displayList[i];
                    if (item.Poly != null && item.Poly.Poly[0].IsPointInside(
                            new Vector2(wcPoint.x, wcPoint.y)))
                    {
                        if (selectedSubItems.Find(a => a.Index == i) == null)
                        {
                            selectedSubItems.Add(new DisplayItem(item.Poly.LineProps, item.Poly.FillProps, i));
                        }
                        item.Poly.LineProps = selectedLineProps;
                        item.Poly.DrawingPriority = 20;
                        selectedItems.Add(item);
                        performBaseOnMouseDown = false;
                    }

                }
            }

            // A click that hits nothing, or any click while a tool is active, is handled by the
            // base; a hit triggers a full rebuild through UpdateView.
            if (performBaseOnMouseDown)
            {
                base.OnMouseDown(sender, e);

                return;
            }
            UpdateView(ViewUpdateReason.RedrawAllObjects, null);

        }

        /// <summary>
        /// Fits zoomBox into the client area by mapping both client corners to view manager
        /// coordinates and zooming by the tighter side. A client area 400 wide and 200 high (ratio
        /// 0.5) with a 100 by 100 box (ratio 1) is limited by height, giving a zoom of 200 / 100 =
        /// 2.
        /// </summary>
        public override void ZoomRect(BBox2 zoomBox)
        {
            if (view == null || viewForm == null) return;
            double wcwidth = zoomBox.Width;
            double wcheight = zoomBox.Height;
            System.Drawing.Point dclt = new System.Drawing.Point(viewForm.ClientRectangle.Left, viewForm.ClientRectangle.Top);
            System.Drawing.Point dcrb = new System.Drawing.Point(viewForm.ClientRectangle.Right,
                                                                 viewForm.ClientRectangle.Bottom);
            Vector2 vmlt = coordTrans.DCtoViewManC(dclt);
            Vector2 vmrb = coordTrans.DCtoViewManC(dcrb);
            var dh = vmlt.y - vmrb.y;
            var dw = vmrb.x - vmlt.x;
            var zoom = 1.0;
            var dr = dh / dw;
            var wr = wcheight / wcwidth;
            if (dr < wr)
            {
                zoom = dh / wcheight;
            }
            else
            {
                zoom = dw / wcwidth;
            }
            ZoomFactor(zoom, false);

            // After zooming, the box centre is mapped back to device coordinates and the view is
            // panned by its offset from the client centre.
            var dcpos = coordTrans.ViewManCtoDC(zoomBox.GetCenter(), minDC, maxDC);
            int px = (viewForm.ClientRectangle.Right - viewForm.ClientRectangle.Left) / 2;
            int py = (viewForm.ClientRectangle.Bottom - viewForm.ClientRectangle.Top) / 2;
            var scrCenter = new System.Drawing.Point(px, py);
            PanStepXY(dcpos.X - scrCenter.X, dcpos.Y - scrCenter.Y);
            viewForm.Update();
        }
        /// <summary>
        /// RedrawAllObjects rebuilds through Insert with onlyUpdate true, keeping the selection.
        /// InvalidateView, or a missing or hidden control, draws nothing here. Other reasons draw
        /// with a temporary Graphics that is disposed afterwards.
        /// </summary>
        public override void UpdateView(ViewUpdateReason reason, IViewMap viewMap)
        {
            if (reason == ViewUpdateReason.RedrawAllObjects)
            {
                Insert(frontViewReps, true);
                return;
            }

            System.Windows.Forms.Control currentViewControl = ViewControl;
            if (currentViewControl == null || !currentViewControl.Visible) return;

            //if view (Panel) can be seen and  not inaccessible while proceeding Cursor
            if (reason == ViewUpdateReason.InvalidateView) return;

            using (System.Drawing.Graphics viewGraphic = currentViewControl.CreateGraphics())
            {
                UpdateView(reason, viewMap, viewGraphic);
            }
        }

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
            // When snapping is disabled in settings, no snap is attempted.
            SnapSettings settings = Application.Settings.Snap;
            if (!settings.Enabled)
            {
                return false;
            }
            // DefaultFrontViewObject is added to the detectable types so the front-view graphics,
            // all filed under it, can be snapped to.
            var detectionArgs = new ObjectDetectionArgs(settings.SnapableObjects);
            if (!detectionArgs.IncludeTypes.Contains(typeof(DefaultFrontViewObject)))
            {
                detectionArgs.IncludeTypes.Add(typeof(DefaultFrontViewObject));

            }
            return Snap(point, snapInfo, detectionArgs);
        }
        #endregion

        #region manage selection
        /// <summary>
        /// Replaces the current selection with every polygon near-equal to the given item's
        /// polygon; displayItem and its Poly must be non-null. A full redraw runs once for each
        /// match.
        /// </summary>
        public void Select(FrontViewDisplayItem displayItem)
        {
            foreach (DisplayItem item in selectedSubItems)
            {
                if (!item.Deleted)
                {
                    displayList[item.Index].Poly.LineProps = item.LineProps;
                }
            }
            selectedSubItems.Clear();
            selectedItems.Clear();
            for (int i = 0; i < displayList.Count; i++)
            {
                FrontViewDisplayItem item = displayList[i];

                if (item.Poly != null && item.Poly.Poly.NearEqual(displayItem.Poly.Poly))
                {
                    if (selectedSubItems.Find(a => a.Index == i) == null)
                    {
                        selectedSubItems.Add(new DisplayItem(item.Poly.LineProps, item.Poly.FillProps, i));
                    }
                    item.Poly.LineProps = selectedLineProps;
                    item.Poly.DrawingPriority = 20;
                    selectedItems.Add(item);
                    UpdateView(ViewUpdateReason.RedrawAllObjects, null);
                }
            }
        }

        /// <summary>
        /// Undoes every highlight except on deleted polygons, empties both selection lists and
        /// always redraws everything.
        /// </summary>
        public void Deselect()
        {
            foreach (DisplayItem item in selectedSubItems)
            {
                if (!item.Deleted)
                {
                    displayList[item.Index].Poly.LineProps = item.LineProps;
                }
            }
            selectedSubItems.Clear();
            selectedItems.Clear();
            UpdateView(ViewUpdateReason.RedrawAllObjects, null);
        }

        #endregion
    }
}
