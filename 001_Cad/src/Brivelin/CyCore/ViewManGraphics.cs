/*
 * A 2D view manager for graphics views. It hides the shell foil and the origin and grid types, and
 * shows only objects that lie on view, internal or shell foils. InitializeFromView fills the
 * manager from another 2D view manager. It copies the scale, and every visible drawn primitive of
 * that view becomes a new, independent document object: a point, line, polygon, polygon with
 * holes, multi-line, image or text. Symbols are copied as view-specific symbols. Every new object
 * is inserted into the document for the first view map with UndoMode.None.
 */
namespace Brivelin.CyCore
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using Brivelin.CyCore.Collections;
    using Brivelin.CyCore.Graphics2D;
    using Brivelin.CyCore.Text;
    using Brivelin.CyCore.V2D;
    using Brivelin.CyGUI.Base;
    using Brivelin.CyMath;
    using Brivelin.CyMath.Collections;
    using Brivelin.CyMath.Geo2D;
    using Brivelin.CyMath.Geo3D;
    using Brivelin.CyUtil;

    [Serializable]
    public class ViewManGraphics : ViewMan2D
    {
        /// <summary>
        /// Starts with the document's shell foil hidden, if it has one, and with every BOrigin and
        /// BGridRectangular object hidden by type.
        /// </summary>
        public ViewManGraphics(Document doc, Matrix4 viewTrans)
            : base(doc, viewTrans)
        {
            BFoil shell = this.document.FoilShell;
            if (shell != null)
            {
                this.viewVisibilities.SetFoilInvisible(shell);
            }

            this.viewVisibilities.SetBaseObjectTypeInvisible(typeof(BOrigin));
            this.viewVisibilities.SetBaseObjectTypeInvisible(typeof(BGridRectangular));
        } // ctor

        public ViewManGraphics(ViewManGraphics source)
            : base(source)
        {
        } // ctor

        protected ViewManGraphics(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        } // ctor(SerializationInfo, StreamingContext)

        /// <summary>
        /// Always true: this manager prefers objects that are specific to one view.
        /// </summary>
        public override bool PrefersViewSpecific
        {
            get
            {
                return true;
            }
        }

        public override object Clone()
        {
            // The copy gets a new Guid, so original and clone can be told apart.
            ViewManGraphics newObj = new ViewManGraphics(this);

            // new Guid
            newObj.viewManGuid = System.Guid.NewGuid();

            return newObj;
        } // Clone

        /// <summary>
        /// A foil passes on to the base check only if it is a BView, BFoilInternal or BFoilShell
        /// itself. Any other object passes on only if its foil is one of those. Everything else is
        /// invisible here, even if the base check would accept it.
        /// </summary>
        public override bool IsObjectVisible(BaseObject baseObject)
        {
            BFoil foil = baseObject.Foil;
            if (baseObject is BFoil)
            {
                if (baseObject is BView || baseObject is BFoilInternal || baseObject is BFoilShell)
                {
                    return base.IsObjectVisible(baseObject);
                }
            }
            else if (foil is BView || foil is BFoilInternal || foil is BFoilShell)
            {
                return base.IsObjectVisible(baseObject);
            }

            return false;
        }

        public override BaseObjectCollList GetSelectableFoils()
        {
            BaseObjectCollList foils = this.document.GetSelectableFoils();
            // Walks backwards so RemoveAt does not shift entries that are still to be checked.
            // Only BFoilShell entries remain.
            for (int i = foils.Count - 1; i >= 0; i--)
            {
                if (!(foils[i] is BFoilShell))
                {
                    foils.RemoveAt(i);
                }
            }

            return foils;
        }

        public virtual void InitializeFromView(IView originView)
        {
            if (originView == null)
            {
                throw new BaseArgumentNullException("originView");
            }

            if (originView.ViewMap == null)
            {
                throw new BaseNullReferenceException("originView.ViewMap is null");
            }

            // An origin view whose manager is not 2D leaves this manager unchanged and raises no
            // error.
            ViewMan2D viewMan2D = originView.ViewMap.ViewMan as ViewMan2D;
            if (viewMan2D != null)
            {
                this.FillFromViewMan2D(viewMan2D);
            }
        }

        /// <summary>
        /// Copies the source scale, then turns each visible 2D primitive of each source object into
        /// a document object. Symbols and objects on internal or shell foils are not converted.
        /// Most results are collected and inserted at the end of each object's pass; contour lines
        /// and small meshes are inserted as soon as they are made.
        /// </summary>
        private void FillFromViewMan2D(ViewMan2D viewMan2D)
        {
            if (viewMan2D == null)
            {
                return;
            }

            this.scale = viewMan2D.Scale;

            // Use the ObjectV2DDictionary to add all objects from the source view.
            foreach (BaseObjectV2DObjectListPair objPair in viewMan2D.ObjectV2DDictionary)
            {
                BaseObject baseObj = objPair.Key;

                // Exclude invisible objects (shell, internal)
                if (baseObj == null || baseObj.Foil is BFoilInternal || baseObj.Foil is BFoilShell)
                {
                    continue;
                }

                // A symbol is copied whole and marked view-specific rather than rebuilt from its
                // drawn primitives, and the loop then moves on to the next object.
                if (baseObj is BSymbol)
                {
                    BSymbol symbol = new BSymbol(baseObj as BSymbol);
                    symbol.IsViewSpecific = true;
                    #pragma warning disable SA1008
                    this.document.InsertExclusively(symbol, this.Count > 0 ? this[0] : null, Document.UndoMode.None);
                    #pragma warning restore SA1008

                    continue;
                }

                // Find all in-view-space objects associated with the base-object.
                V2DObjectList v2dObjectList = objPair.Value;
                BaseObjectCollList resultObjectList = new BaseObjectCollList();

                foreach (V2DObject v2dObject in v2dObjectList)
                {
                    if (!v2dObject.Visible)
                    {
                        continue;
                    }

                    // Primitives drawn only while their owner is selected are copied only if the
                    // owner is selected now.
                    if (v2dObject.DrawSelectedOnly && !v2dObject.Owner.IsSelected)
                    {
                        continue;
                    }

                    // Convert each V2DObject to a BaseObject.
                    BaseObject bObj = null;

                    // Each 2D coordinate becomes a Vector3 through its constructor, so the new
                    // objects live in document space; the 0 passed with each properties object and
                    // the last false argument are the same for every kind.
                    if (v2dObject is V2DPoint)
                    {
                        V2DPoint p = v2dObject as V2DPoint;

                        Point2DProperties pointProps = new Point2DProperties(typeof(BasePoint), 0, p.MarkerProps);
                        bObj = new BasePoint(this.document, true, new Vector3(p.Point), pointProps, false);
                    }

                    if (v2dObject is V2DLine)
                    {
                        V2DLine l = v2dObject as V2DLine;

                        Line2DProperties lineProps = new Line2DProperties(typeof(BaseLine), 0, l.LineProps);
                        bObj = new BaseLine(this.document, true, new Vector3(l.Line.p1), new Vector3(l.Line.p2), lineProps, false);
                    }
                    else if (v2dObject is V2DPolygon)
                    {
                        try
                        {
                            V2DPolygon poly = v2dObject as V2DPolygon;
                            Filled2DProperties fillProps = new Filled2DProperties(
                                    typeof(BasePoly), 0, Filled2DType.Poly, poly.LineProps, poly.FillProps);

                            if (poly.Poly == null || poly.Poly.Contours == null)
                            {
                                continue;
                            }

                            // A single contour with 2 points becomes a line, and one with 3 or
                            // more becomes a polygon. With fewer than 2 points bObj stays null and
                            // nothing is made.
                            if (poly.Poly.Contours.Count == 1)
                            {
                                Poly2 polyNl = poly.Poly.Contours[0];
                                if (polyNl.Points.Count == 2)
                                {
                                    Line2DProperties lineProps = new Line2DProperties(typeof(BaseLine), 0, fillProps.LineProps);
                                    bObj = new BaseLine(this.document, true, new Vector3(polyNl.Points[0]), new Vector3(polyNl.Points[1]), lineProps, false);
                                }
                                else if (polyNl.Points.Count > 2)
                                {
                                    Poly3 poly3 = new Poly3(polyNl);
                                    bObj = new BasePoly(this.document, true, poly3, fillProps, false, false);
                                }
                            }
                            else if (poly.Poly.Contours.Count > 1)
                            {
                                // handle polygons with holes...
                                Poly3Ex poly3ex = new Poly3Ex();
                                foreach (Poly2 ctr in poly.Poly.Contours)
                                {
                                    if (ctr == null || ctr.Points == null)
                                    {
                                        continue;
                                    }

                                    if (ctr.Points.Count == 2)
                                    {
                                        #pragma warning disable SA1009
                                        Line2DProperties lineProps = new Line2DProperties(typeof(BaseLine), 0, fillProps.LineProps);
                                        BaseLine baseLine = new BaseLine(this.document, true, new Vector3(ctr.Points[0]), new Vector3(ctr.Points[1]), lineProps, false);
                                        #pragma warning restore SA1009

                                        baseLine.DrawingPriority = v2dObject.DrawingPriority;
                                        #pragma warning disable SA1008
                                        this.document.InsertExclusively(baseLine, this.Count > 0 ? this[0] : null, Document.UndoMode.None);
                                        #pragma warning restore SA1008
                                    }
                                    else if (ctr.Points.Count > 2)
                                    {
                                        #pragma warning disable SA1014
                                        Poly3 poly3Nl = new Poly3(ctr);
                                        #pragma warning restore SA1014
                                        poly3ex.Contours.Add(poly3Nl);
                                    }
                                }

                                if (poly3ex.Contours.Count > 0)
                                {
                                    bObj = new BasePolyEx(this.document, true, poly3ex, fillProps, false, false);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logging.Log(this, "FillFromViewMan2D", ex, LoggingType.Error);
                        }
                    }
                    else if (v2dObject is V2DMeshObject)
                    {
                        V2DMeshObject mesh = v2dObject as V2DMeshObject;
                        Line2List lines = mesh.MeshLines;

                        // The cut-off is 50 lines: a mesh with 51 lines becomes one multi-line
                        // object, while one with 50 becomes 50 separate lines inserted at once,
                        // each taking the mesh's drawing priority.
                        if (lines.Count > 50)
                        {
                            Line2DProperties lineProps = new Line2DProperties(typeof(BaseMultiLines), 0, mesh.LineProps);

                            Line3List lines3 = new Line3List();
                            foreach (Line2 line in lines)
                            {
                                Line3 l3 = new Line3(line);
                                lines3.Add(l3);
                            }

                            bObj = new BaseMultiLines(this.document, true, lines3, lineProps, false);
                        }
                        else
                        {
                            Line2DProperties lineProps = new Line2DProperties(typeof(BaseLine), 0, mesh.LineProps);
                            foreach (Line2 line in lines)
                            {
                                BaseLine l = new BaseLine(this.document, true, new Vector3(line.p1), new Vector3(line.p2), lineProps, false);
                                l.DrawingPriority = v2dObject.DrawingPriority;
                                #pragma warning disable SA1008
                                this.document.InsertExclusively(l, this.Count > 0 ? this[0] : null, Document.UndoMode.None);
                                #pragma warning restore SA1008
                            }
                        }
                    }
                    else if (v2dObject is V2DPolyList)
                    {
                        V2DPolyList pList = v2dObject as V2DPolyList;
                        #pragma warning disable SA1009
                        Poly3ExList poly3ExL = new Poly3ExList();
                        #pragma warning restore SA1009
                        Filled2DProperties fillProps = new Filled2DProperties(
                                typeof(BasePoly), 0, Filled2DType.Poly, pList.LineProps, pList.FillProps);

                        // Null entries and polygons with no contours are left out; the
                        // multi-polygon is made from the rest.
                        foreach (Poly2Ex p in pList.PolyList)
                        {
                            if (p == null || p.ContourCount == 0)
                            {
                                continue;
                            }

                            poly3ExL.Add(new Poly3Ex(p));
                        }

                        bObj = new BasePolyExList(this.document, true, poly3ExL, fillProps, false);
                    }
                    else if (v2dObject is V2DMultiLines)
                    {
                        // Unlike meshes, multi-lines always become a single multi-line object,
                        // whatever their line count.
                        V2DMultiLines ml = v2dObject as V2DMultiLines;
                        Line2List lines = ml.Lines;
                        Line2DProperties lineProps = new Line2DProperties(typeof(BaseMultiLines), 0, ml.LineProps);
                        Line3List lines3 = new Line3List();
                        foreach (Line2 line in lines)
                        {
                            Line3 l3 = new Line3(line);
                            lines3.Add(l3);
                        }

                        bObj = new BaseMultiLines(this.document, true, lines3, lineProps, false);
                    }
                    else if (v2dObject is V2DImage)
                    {
                        V2DImage image = v2dObject as V2DImage;
                        Poly2Ex poly2ex = image.Poly;
                        // Only the first contour is used, so a missing or empty contour list is
                        // skipped. Fewer than 4 points is skipped because the image
                        // needs 4 corners.
                        if (poly2ex == null ||
                            poly2ex.Contours == null ||
                            poly2ex.Contours.Count == 0 ||
                            poly2ex.Contours[0] == null)
                        {
                            continue;
                        }

                        Vector2List pts = poly2ex.Contours[0].Points;
                        if (pts == null || pts.Count < 4)
                        {
                            continue;
                        }

                        // The corner points are taken in contour order, and fill and line settings
                        // are copied by value from the drawn image.
                        Image2DProperties fillProps = new Image2DProperties(typeof(BaseImage), 0, Filled2DType.Poly);
                        fillProps.FillProps.CopyValuesFrom(image.FillProps);
                        fillProps.LineProps.CopyValuesFrom(image.LineProps);

                        bObj = new BaseImage(this.document, true, new Vector3(pts[0]), new Vector3(pts[1]), new Vector3(pts[2]), new Vector3(pts[3]), fillProps, false);
                    }
                    else if (v2dObject is V2DText)
                    {
                        V2DText text = v2dObject as V2DText;
                        // Text is recreated only when its owner is a BText; it gets the owner's
                        // text properties at the drawn position and is bound to the first view
                        // map's view.
                        BText org = text.Owner as BText;
                        if (org == null)
                        {
                            continue;
                        }

                        Vector3 pos = new Vector3(text.Position);
                        bObj = new BText(this.document, this.Count > 0 ? this[0].View : null, true, pos, org.TextProps, false);
                    }

                    // Primitives of a kind no branch handles, or that a branch skipped, leave bObj
                    // null and add nothing.
                    if (bObj != null)
                    {
                        bObj.DrawingPriority = v2dObject.DrawingPriority;
                        resultObjectList.Add(bObj);
                    }
                }

                // Insert each created BaseObject.
                IView view = this.Count > 0 ? this[0] : null;
                foreach (IBaseObject iBaseObject in resultObjectList)
                {
                    BaseObject bObj = (BaseObject)iBaseObject;
                    #pragma warning disable SA1008
                    this.document.InsertExclusively(bObj, view, Document.UndoMode.None);
                    #pragma warning restore SA1008
                }
            }
        }
    } // class ViewManGraphics
} // namespace Brivelin.CyCore
