/*
 * Lets the user hover over entities and pick one. CurrentObject holds the entity under the cursor.
 * In simplified mode, changing it only refreshes the cursor bounds; otherwise the transparent
 * highlight moves from the old constructional element to the new one in the 3D view managers. For
 * each 2D view map the cursor outline is built once, lazily through ModifyCursorOnReplace, and
 * cached in viewMapLines; any change of CurrentObject empties that cache. A transferred point ends
 * the tool with the current object as result, and deactivation resets CurrentObject so the
 * highlight is taken away.
 */
using System;
using System.Collections.Generic;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyCore.Cursors;
using Cad.CyCore.Graphics3D;
using Cad.CyCore.V2D;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CySolid;
using Cad.CyUtil;
using Cad.CyCore.Resources;
using Cad.MiveTro;

namespace Cad.CyCore.Tools
{
    /// <summary>
    /// Base tool for editing tools. Allows the user to move the mouse pointer on an 
    /// ViewMap3D or ViewMap2D and chose a entity.
    /// </summary>
    public class ToolChooseObject : ToolOnePoint, IChooseObjectTool
    {
        protected BaseObject currentObject;
        /// <summary>
        /// Created once per tool with the tool's foil as ActiveFoil and handed out through
        /// DetectionArgs.
        /// </summary>
        protected ObjectDetectionArgs detectionArgs;
        protected bool simplifiedRepresentation;

        /// <summary>
        /// Cursor outlines cached per view map. A null value marks a view map that is not 2D, so
        /// ModifyCursorOnReplace does not try it again.
        /// </summary>
        readonly IDictionary<IViewMapGeo, Line3List> viewMapLines=new Dictionary<IViewMapGeo, Line3List>();

        public ToolChooseObject(Document doc,
                                BFoil foil,
                                string undoText)
            : this(doc, foil, undoText, false)
        {
        }
        public ToolChooseObject(Document doc,
                                BFoil foil,
                                string undoText,
                                bool simplifiedRepresentation)
            : base(doc,
                   foil,
                   undoText,
                   null,
                   ExclusiveMode.Nestable)
        {
            // The base gets a null cursor, which is replaced by CursorChooseObject at the end,
            // after detectionArgs is set up and a ToolConstraintChooseObject has been pushed onto
            // ToolConstraintStack.
            this.restrictToWorkingPlane=false;
            this.simplifiedRepresentation=simplifiedRepresentation;
            this.currentObject=null;
            this.detectionArgs=new ObjectDetectionArgs();
            this.detectionArgs.ActiveFoil=this.foil;
            ToolConstraintStack.Push(new ToolConstraintChooseObject());
            this.cursor=new CursorChooseObject(this);
        }

        public bool SimplifiedRepresentation
        {
            get
            {
                return simplifiedRepresentation;
            }
        }

        public IDictionary<IViewMapGeo, Line3List> ViewMapLines
        {
            get
            {
                return viewMapLines;
            }
        }

        /// <summary>
        /// Property to access detectionArgs
        /// </summary>
        public ObjectDetectionArgs DetectionArgs
        {
            get
            {
                return detectionArgs;
            }
        }

        public BaseObject CurrentObject
        {
            get
            {
                return currentObject;
            }
            set
            {
                // Assigning the same reference again does nothing, so the view managers are not
                // rebuilt and the cached outlines are kept.
                if (!Object.ReferenceEquals(currentObject, value))
                {
                    if (this.simplifiedRepresentation)
                    {
                        this.currentObject=value;
                        // In simplified mode no view manager is touched; only the cursor's 3D
                        // bounds are recomputed, and only if the cursor is a CursorChooseObject.
                        CursorChooseObject cursor=this.cursor as CursorChooseObject;
                        if (cursor!=null)
                            cursor.UpdateBounds3D();
                    }
                    else
                    {
                        Type entityType=typeof(ViewMan3D);
                        // View managers are disabled while elements are removed and reinserted.
                        // The returned flag decides whether the finally block re-enables them, and
                        // that block runs even if a removal or insertion throws.
                        bool enabledVm=document.DisableAllViewMans(ViewManEnableToggleFlags.WaitCursor);
                        try
                        {
                            BConstructionalElement constructionalElement=this.currentObject as BConstructionalElement;
                            if (constructionalElement!=null)
                            {
                                // The old element is taken out of the ViewMan3D managers, its
                                // transparency is cleared, and it is put back so they show it
                                // opaque again; the new element gets the same treatment with
                                // transparency on. Objects that are not BConstructionalElement are
                                // assigned without any highlight.
                                constructionalElement.Document.ViewManRemove(constructionalElement, false, entityType);
                                constructionalElement.TransparentVisualization=false;
                                constructionalElement.Document.ViewManInsert(constructionalElement, false, entityType);
                            }
                            this.currentObject=value;
                            constructionalElement=this.currentObject as BConstructionalElement;
                            if (constructionalElement!=null)
                            {
                                constructionalElement.Document.ViewManRemove(constructionalElement, false, entityType);
                                constructionalElement.TransparentVisualization=true;
                                constructionalElement.Document.ViewManInsert(constructionalElement, false, entityType);
                            }
                        }
                        finally
                        {
                            if (enabledVm)
                                document.EnableAllViewMans(true);
                        }
                    }
                    // The cached outlines describe the previous object, so they are dropped before
                    // subclasses are notified through OnCurrentObjectChanged.
                    this.viewMapLines.Clear();
                    OnCurrentObjectChanged();
                }
            }
        }

        protected virtual void OnCurrentObjectChanged()
        {
        }

        protected virtual void CreateCursorLines3D(IViewMapGeo viewMap)
        {
            // Lines are cleared first, so an early return leaves an empty cursor rather than the
            // previous object's outline.
            cursor.Lines3DClear();

            // check wether we have a current entity to visualize with the cursor
            if (currentObject==null)
                return;

            // if we have no 2d world space (current view map is the 3D world space)
            // we dont't need to construct a visible cursor with 2d lines 
            ViewMan2D viewMan2D=viewMap.ViewMan as ViewMan2D;
            // Only 2D view managers get an outline; in a 3D view the cursor stays empty.
            if (viewMan2D==null)
                return;

            // some constructional elements can provide its own polys
            BConstructionalElement constructionalElement=currentObject as BConstructionalElement;

            if (constructionalElement!=null)
            {
                // FacesPolys lives on the element, so it is filled from the element's solids on
                // first use and reused on later calls.
                if (constructionalElement.FacesPolys.Count==0)
                {
                    foreach (Solid solid in constructionalElement.Solids)
                        constructionalElement.FacesPolys.AddRange(solid.FacesPolys());
                }
                ISolidCursorProvider solidProvider=constructionalElement as ISolidCursorProvider;
                // Simplified mode prefers a solid from ISolidCursorProvider; that temporary solid
                // is disposed once its faces are copied into the cursor.
                if (this.simplifiedRepresentation&&solidProvider!=null)
                {
                    Solid solid=solidProvider.CreateSolid();
                    cursor.Lines3DAddPolys(solid.FacesPolys());
                    solid.Dispose();
                }
                else if (this.simplifiedRepresentation && constructionalElement.FacesPolys.Count>0)
                {
                    BBox3 bbox=constructionalElement.FacesPolys.GetBBox();
                    Vector3 pos=bbox.GetCenter();
                    Solid solid=new Solid();
                    // A box of the bbox size is moved by center minus half the size: min (2,4,0)
                    // and max (6,8,2) give size (4,4,2), center (4,6,1) and a shift of (2,4,0),
                    // which equals min.
                    solid.Box(bbox.max-bbox.min);
                    solid.Translate(-bbox.Width*0.5+pos.x, -bbox.Depth*0.5+pos.y, -bbox.Height*0.5+pos.z);
                    cursor.Lines3DAddPolys(solid.FacesPolys());
                    solid.Dispose();
                }
                else
                    cursor.Lines3DAddPolys(constructionalElement.FacesPolys);
            }

            // check wether we have a valid VisualizationCursorLines2D
            if (cursor.Lines3D.Count==0)
            {
                // Fallback when no face polygons produced lines. The object's 2D visualization
                // objects are turned back into world lines with ViewManCtoWC, either as the four
                // edges of their bounding rectangle in simplified mode or line by line.
                Cad.CyCore.V2D.V2DObjectList cursorLines2D=viewMan2D.ObjectV2DDictionary[currentObject];
                if (cursorLines2D!=null)
                {
                    if (this.simplifiedRepresentation)
                    {
                        V2DBoundingBox bbox=cursorLines2D.GetBoundingBox();
                        foreach (var l2 in Poly2.CreateShapeRectangular(bbox.min.x, bbox.min.y, bbox.max.x, bbox.max.y).GetEdges())
                            cursor.Lines3DAddLine(viewMan2D.ViewManCtoWC(l2));
                    }
                    else
                    {
                        foreach (Line2 l2 in cursorLines2D.GetLines(false, true))
                            cursor.Lines3DAddLine(viewMan2D.ViewManCtoWC(l2));
                    }
                }
            }
        }

        void TryCreateViewMapLines3D(IViewMapGeo viewMap)
        {
            ViewMap2D viewMapGeo2D=viewMap as ViewMap2D;
            ViewMan2D viewMan2D=viewMap.ViewMan as ViewMan2D;
            bool createVisualization=(viewMapGeo2D!=null&&viewMan2D!=null);
            Line3List lines=createVisualization ? new Line3List() : null;
            // An entry is added before any lines are built, with null for non-2D view maps.
            // Dictionary.Add throws on a key that is already present, which the ContainsKey check
            // in ModifyCursorOnReplace prevents.
            viewMapLines.Add(viewMap, lines);
            if (!createVisualization)
                return;

            CreateCursorLines3D(viewMap);

            // The cursor's Lines3D serves as a scratch buffer: its lines are copied into the
            // cached list and the cursor is cleared again.
            lines.AddRange(cursor.Lines3D);
            cursor.Lines3DClear();
        }

        public override void OnDeactivate(Tool.Result result)
        {
            base.OnDeactivate(result);
            // When the document is disposed or has no visible view, CurrentObject keeps its value
            // and no view manager is touched.
            if (document.IsDisposed||document.VisibleViewCount==0)
                return;
            this.CurrentObject=null;
        }

        protected override Result TransferPoint(Vector3 point)
        {
            base.TransferPoint(point);
            // With an object under the cursor the tool ends and returns it as resultingObject;
            // otherwise GoOn keeps the tool waiting for another click.
            if (currentObject!=null)
            {
                this.resultingObject=currentObject;
                return Result.Object;
            }
            return Result.GoOn;
        }

        public override void ModifyCursorOnReplace(IViewMapGeo viewMap)
        {
            if (!viewMapLines.ContainsKey(viewMap))
                TryCreateViewMapLines3D(viewMap);
        }

        public override void SetStatusbarText()
        {
            Application.StatusbarText=ResourceHelper.GetString("strStatusChooseObject");
        }
    }
}
