/*
 * Mirrors the selected objects, either about a line drawn with two points (axis mode) or about
 * each object's own 2D centre (centre mode), and can make mirrored copies instead of changing the
 * originals. The constructor captures the selection and picks a cursor. TransferPoint gathers
 * clicks until it has enough input, then calls MirrorObject and reports Done. In centre mode with
 * copies, the mirrored clones go into the application copy buffer and are pasted in
 * OnRemovedFromToolStack after a Done finish. In axis mode the clones are inserted into the
 * document directly.
 */
using Brivelin.CyCore.Cursors;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using System;

namespace Brivelin.CyCore.Tools
{
    public class ToolMirror : ToolTwoPoints
    {
        /// <summary>
        /// True for axis mode, where the mirror line comes from two picked points; false for centre
        /// mode.
        /// </summary>
        protected readonly bool atAxis;

        protected readonly bool createCopy;

        /// <summary>
        /// Mirror centre passed to the document: the axis line's midpoint in axis mode, or taken
        /// from an object's 2D polygon inside MirrorObject in centre mode.
        /// </summary>
        protected Vector3 center;

        private Line3 axisLine;

        private readonly CyMath.Collections.Poly2List mirrorablePolys;

        /// <summary>
        /// Holds every object selected at construction, whether or not it also went into
        /// mirrorablePolys; MirrorObject works on this list.
        /// </summary>
        protected readonly Collections.BaseObjectCollList objects = new Collections.BaseObjectCollList();

        public ToolMirror(IViewMap viewMap, Document doc, BFoil foil, Cursor cursor, bool atAxis, bool createCopy) : base(doc, foil, ResourceHelper.GetString("strMirrorObject"), cursor, Tool.ExclusiveMode.Nestable)
        {
            this.atAxis = atAxis;
            this.createCopy = createCopy;
            exclusivityMode = Tool.ExclusiveMode.Exclusive;
            base.startViewMap = viewMap;
            if (atAxis)
            {
                this.cursor = new CursorStandard(this, CursorStandard.CursorType.RubberLine);
            }
            else
            {
                this.cursor = new CursorMirror(this, CursorStandard.CursorType.CrossWire);
            }
            mirrorablePolys = new CyMath.Collections.Poly2List();
            foreach (IBaseObject selectedObject in document.SelectedObjects)
            {
                BaseObject baseObject = (BaseObject)selectedObject;
                // Only in centre mode does an object's 2D polygon join mirrorablePolys, and only
                // when the object either cannot be mirrored by axis or can be mirrored by plane.
                if ((!baseObject.IsMutableBy(Modifications.MirrorByAxis) || baseObject.IsMutableBy(Modifications.MirrorByPlane)) && !atAxis)
                {
                    Poly2 item = baseObject.GetPoly2D((ViewMan2D)base.startViewMap.ViewMan);
                    mirrorablePolys.Add(item);
                }
                objects.Add(baseObject);
            }
            // With exactly one object in centre mode the snapped polygon is known up front, so the
            // first TransferPoint skips snapping and mirrors at once.
            if (objects.Count == 1 && !atAxis)
            {
                SnappedPoly = new Poly2(objects[0].GetPoly2D(viewMap.ViewMan as ViewMan2D));
                ((CursorMirror)this.cursor).UpdateMirrorPreview();
            }
            Axis = new Vector3();
            // The working-plane restriction is off when the tool starts in a section view.
            restrictToWorkingPlane = !(startViewMap.ViewMan is ViewManSection);
        }

        internal CyMath.Collections.Poly2List MirrorablePolys => mirrorablePolys;

        internal Poly2 SnappedPoly
        {
            get;
            private set;
        }

        public Vector3 Axis
        {
            get;
            set;
        }

        protected override Tool.Result TransferPoint(Vector3 point)
        {
            // In centre mode with no snapped polygon yet, a click only tries to snap onto an
            // object's polygon and returns GoOn, so mirroring happens on a later click; with no
            // snapped object in snapInfo the tool keeps waiting.
            if (SnappedPoly == null)
            {
                if (!atAxis)
                {
                    if (snapInfo.Count > 0)
                    {
                        foreach (SnapData item in snapInfo)
                        {
                            if (item.SnapObject != null)
                            {
                                // The owner is taken from the first snap entry that has a
                                // snapped object.
                                BaseObject owner = item.SnapObject.Owner;
                                SnappedPoly = owner.GetPoly2D(base.startViewMap.ViewMan as ViewMan2D);
                                count++;
                                CursorMirror cursorMirror = cursor as CursorMirror;
                                if (cursorMirror != null)
                                {
                                    cursorMirror.UpdateMirrorPreview();
                                    break;
                                }
                                break;
                            }
                        }
                    }
                    return Tool.Result.GoOn;
                }
                // Axis mode never sets SnappedPoly, so every axis-mode click reaches the two-point
                // base here.
                base.TransferPoint(point);
            }
            // Once both points exist, they are projected into the 2D view plane and back, which
            // puts them on the view plane. Example: picks (0,0) and (4,0) give centre (2,0) and
            // direction (1,0); Perpendicular is applied to that direction before it becomes Axis.
            // A view map that is not 2D leaves the tool waiting.
            if (count > 1 && atAxis)
            {
                ViewMap2D viewMap2D = base.startViewMap as ViewMap2D;
                if (viewMap2D == null)
                {
                    return Tool.Result.GoOn;
                }
                Vector2 a = viewMap2D.WCtoViewPlane(base.startPoint);
                Vector2 v = viewMap2D.WCtoViewPlane(base.currentPoint);
                base.startPoint = viewMap2D.ViewPlaneToWC(a);
                base.currentPoint = viewMap2D.ViewPlaneToWC(v);
                axisLine = new Line3(new Vector3(a), new Vector3(v));
                center = axisLine.p1.MidPoint(axisLine.p2);
                Vector2 vector = new Vector2(axisLine.p2 - axisLine.p1).Normalized();
                vector.Perpendicular();
                Axis = new Vector3(vector);
            }
            // Centre mode mirrors as soon as a polygon is snapped; axis mode needs exactly two
            // counted points.
            if ((!atAxis && SnappedPoly != null) || (atAxis && base.count == 2))
            {
                MirrorObject();
                return Tool.Result.Done;
            }
            return Tool.Result.GoOn;
        }

        public override void SetStatusbarText()
        {
            // The prompt is set only while fewer than two points are counted.
            if (Count < 2)
            {
                Application.StatusbarText = ResourceHelper.GetString("strMirrorSelection");
            }
        }

        public override void OnRemovedFromToolStack(Tool.Result result)
        {
            // Pastes the clones that MirrorObject left in the copy buffer; only centre-mode
            // copying fills the buffer this way.
            if (result == Tool.Result.Done && createCopy && !atAxis)
            {
                base.document.Paste(startViewMap.View, false);
            }
        }

        protected virtual void MirrorObject()
        {
            try
            {
                // Mirrors in place: in centre mode each object is flipped about its own centre,
                // while in axis mode all objects share the midpoint of the axis line.
                if (!createCopy)
                {
                    foreach (BaseObject baseObject in objects)
                    {
                        if (!atAxis)
                        {
                            center = new Vector3(baseObject.GetPoly2D((ViewMan2D)base.startViewMap.ViewMan).GetCenter());
                        }
                        base.document.MirrorObject(baseObject, center, Axis, updateView: true);
                    }
                    UpdateAllViews(ViewUpdateReason.ClearCursor);
                }
                else
                {
                    if (!atAxis)
                    {
                        // In centre mode every copy uses the first object's centre.
                        center = new Vector3(objects[0].GetPoly2D((ViewMan2D)base.startViewMap.ViewMan).GetCenter());
                    }
                    Collections.BaseObjectCollList baseObjectCollList = new Collections.BaseObjectCollList();
                    foreach (IBaseObject source in objects)
                    {
                        BaseObject item = source.Clone() as BaseObject;
                        baseObjectCollList.Add(item);
                    }
                    // The undo entry is closed in centre mode as well as in axis mode.
                    base.document.DocUndoManager.OpenEntry(UndoRedo.UndoManager.UndoType.Inserted, ResourceHelper.GetString("strInsertMirroredObject"));
                    if (!atAxis)
                    {
                        // Centre-mode copies are mirrored without being inserted, and they replace
                        // the copy buffer's contents for the later paste.
                        base.document.MirrorObjects(baseObjectCollList, center, Axis, updateView: false);
                        Application.CopyBuffer.Clear();
                        Application.CopyBuffer.AddRange(baseObjectCollList);
                        base.document.DocUndoManager.CloseEntry();
                    }
                    else
                    {
                        // Axis-mode copies are inserted into the first object's foil before they
                        // are mirrored.
                        base.document.Insert(baseObjectCollList, objects[0].Foil, Document.UndoMode.CreateItem);
                        base.document.MirrorObjects(baseObjectCollList, center, Axis, updateView: true);
                        base.document.DocUndoManager.CloseEntry();
                    }
                }
            }
            catch (Exception exception)
            {
                // An exception ends the mirror without further action; it is logged only at the
                // full logging level.
                if (CyUtil.GlobalConfig.LoggingLevel == CyUtil.LoggingLevelType.Full)
                {
                    CyUtil.Logging.Log(this, exception.Message);
                }
            }
        }
    }
}
