/*
 * Mirrors the selected objects either about an axis drawn by two clicks or, in point mode, about
 * the center of a 2D outline. The constructor records every selected object and, in point mode,
 * their view outlines; with exactly one object the outline is taken at once. Otherwise the first
 * click with a snapped object supplies the outline. TransferPoint finishes once it has an outline
 * (point mode) or two points (axis mode), and then calls MirrorObject. In copy mode MirrorObject
 * mirrors clones: point mode puts them in the copy buffer, and OnRemovedFromToolStack pastes them
 * after a Done; axis mode inserts them directly.
 */
using System;

using Cad.CyCore.Collections;
using Cad.CyCore.Cursors;
using Cad.CyCore.UndoRedo;

using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;

using Cad.CyUtil;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Tools
{
    /// <summary>
    /// A tool to "mirror" objects.
    /// </summary>
    public class ToolMirror : ToolTwoPoints
    {
        /// <summary>
        /// True for two-click axis mirroring; false for mirroring about an outline center.
        /// </summary>
        protected readonly bool atAxis;
        protected readonly bool createCopy;
        /// <summary>
        /// Mirror center: the midpoint of the drawn axis, or in point mode an outline center set
        /// inside MirrorObject.
        /// </summary>
        protected Vector3 center;
        /// <summary>
        /// Unit direction of the drawn axis, in view-manager coordinates.
        /// </summary>
        protected Vector3 mirrorAxis;
        private Line3 line;
        private readonly Poly2List selectPolyList;
        protected readonly BaseObjectCollList objects = new BaseObjectCollList();

        /// <summary>
        /// Constructor to initialize the object.
        /// </summary>
        public ToolMirror(IViewMap viewMap, Document doc, BFoil foil, Cursor cursor, bool atAxis, bool createCopy)
            : base(doc, foil, ResourceHelper.GetString("strMirrorObject"),
                   cursor, ExclusiveMode.Nestable, false)
        {
            this.atAxis = atAxis;
            this.createCopy = createCopy;
            // Replaces the Nestable mode passed to the base, so the tool runs exclusive.
            exclusivityMode = ExclusiveMode.Exclusive;

            // All coordinate conversions and outlines use this view, even if clicks arrive from
            // another one.
            startViewMap = viewMap;

            if (atAxis)
                this.cursor = new CursorStandard(this, CursorStandard.CursorType.RubberLine);
            else
                this.cursor = new CursorMirror(this, CursorStandard.CursorType.CrossWire);

            selectPolyList = new Poly2List();
            // Every selected object goes into objects. Its outline joins selectPolyList only in
            // point mode and only when it is not mutable by axis mirroring or is mutable by plane
            // mirroring.
            foreach (IBaseObject obj in document.SelectedObjects)
            {
                BaseObject bobj = (BaseObject)obj;
                if (!bobj.IsMutableBy(Modifications.MirrorByAxis) || bobj.IsMutableBy(Modifications.MirrorByPlane))
                {
                    if (!atAxis)
                    {
                        Poly2 p2 = bobj.GetPoly2D((ViewMan2D)startViewMap.ViewMan);
                        selectPolyList.Add(p2);
                    }
                }
                objects.Add(bobj);
            }

            // With a single object in point mode, its outline is the snapped outline right away,
            // so the next click mirrors without any search.
            if (objects.Count == 1 && !atAxis)
            {
                SnappedPoly = new Poly2(objects[0].GetPoly2D(viewMap.ViewMan as ViewMan2D));
                ((CursorMirror)this.cursor).CacheEdgeMidPoints();
            }

            Axis = new Vector3();
            // Points are held to the working plane in every view except section views.
            restrictToWorkingPlane = !(startViewMap.ViewMan is ViewManSection);
        }

        internal Poly2List SelectPolyList
        {
            get { return selectPolyList; }
        }

        internal Poly2 SnappedPoly { get; private set; }

        public Vector3 Axis { get; set; }

        /// <summary>
        /// TransferPoint
        /// </summary>
        /// <param name="point">Point.</param>
        /// <returns>Tool.Result.</returns>
        protected override Result TransferPoint(Vector3 point)
        {
            // Point mode without an outline: the first snap entry with a snap object gives its
            // owner's outline and bumps count by hand, and mirroring waits for the next click.
            if (SnappedPoly == null)
            {
                if (!atAxis)
                {
                    if (snapInfo.Count > 0)
                    {
                        foreach (SnapData data in snapInfo)
                        {
                            if (data.SnapObject != null)
                            {
                                BaseObject obj = data.SnapObject.Owner;
                                SnappedPoly = obj.GetPoly2D(startViewMap.ViewMan as ViewMan2D);
                                count++;
                                if (cursor is CursorMirror tCursor)
                                    tCursor.CacheEdgeMidPoints();

                                break;
                            }
                        }
                    }

                    return Result.GoOn;
                }
                else
                {
                    // In axis mode the base two-point handling takes the click; count is checked
                    // below.
                    base.TransferPoint(point);
                }
            }

            // Both points are taken into the view's 2D coordinates and back. Example: view points
            // (0,0) and (2,0) give center (1,0,0), mirrorAxis (1,0,0) and an Axis perpendicular to
            // it, (0,±1,0).
            if(count > 1 && atAxis)
            {
                if (!(startViewMap is ViewMap2D viewMap))
                    return Result.GoOn;

                Vector2 average1 = viewMap.WCtoViewManC(startPoint);
                Vector2 average2 = viewMap.WCtoViewManC(currentPoint);

                startPoint = viewMap.ViewManCtoWC(average1);
                currentPoint = viewMap.ViewManCtoWC(average2);

                line = new Line3(new Vector3(average1), new Vector3(average2));
                center = line.p1.MidPoint(line.p2);
                mirrorAxis = new Vector3(line.p2 - line.p1).Normalized();

                Vector2 v = new Vector2(mirrorAxis);
                v.Perpendicular();
                Axis = new Vector3(v);
            }

            // Finishes once point mode has an outline or axis mode has exactly two points.
            if ((!atAxis && SnappedPoly != null) || (atAxis && count == 2))
            {
                MirrorObject();
                return Result.Done;
            }
            
            return Result.GoOn;
        }

        /// <summary>
        /// Set tool specific text in status bar.
        /// </summary>
        public override void SetStatusbarText()
        {
            // The hint is shown only while fewer than two points are placed.
            if (Count < 2)
                Application.StatusbarText = ResourceHelper.GetString("strMirrorSelection");
        }

        /// <summary>
        /// Method to call if the tool has been removed from Document.ToolStack.
        /// </summary>
        /// <param name="result">Result why the tool has been removed.</param>
        public override void OnRemovedFromToolStack(Result result)
        {
            // Only point-mode copies wait in the copy buffer, so only they are pasted here, and
            // only after a Done.
            if (result == Result.Done && createCopy && !atAxis)
            {
                document.Paste(startViewMap.View, false, null);
            }
        }

        /// <summary>
        /// Without copying, each object is mirrored in place. In point mode, each object uses its
        /// own outline center. In copy mode, the first object's center is used for every clone, and
        /// the clone work is wrapped in one undo entry.
        /// </summary>
        protected virtual void MirrorObject()
        {
            try
            {
                if (!createCopy)
                {
                    foreach (IBaseObject item in objects)
                    {
                        if (!atAxis)
                        {
                            Poly2 tempPoly = item.GetPoly2D((ViewMan2D)startViewMap.ViewMan);
                            center = new Vector3(tempPoly.GetCenter());
                        }

                        document.MirrorObject((BaseObject)item, center, mirrorAxis, Axis, true);
                    }

                    UpdateAllViews(ViewUpdateReason.ClearCursor);
                }
                else
                {
                    if (!atAxis)
                        center = new Vector3(objects[0].GetPoly2D((ViewMan2D)startViewMap.ViewMan).GetCenter());

                    BaseObjectCollList copies = new BaseObjectCollList();

                    foreach (IBaseObject item in objects)
                    {
                        BaseObject copy = item.Clone() as BaseObject;
                        copies.Add(copy);
                    }

                    document.DocUndoManager.OpenEntry(UndoManager.UndoType.Inserted, ResourceHelper.GetString("strInsertMirroredObject"));
                    if (!atAxis)
                    {
                        // These copies are not inserted; they replace the copy buffer's contents
                        // and are pasted when the tool is removed.
                        document.MirrorObjects(copies, center, mirrorAxis, Axis, false);
                        Application.CopyBuffer.Clear();
                        Application.CopyBuffer.AddRange(copies);
                        document.DocUndoManager.CloseEntry();
                    }
                    else
                    {
                        // Axis-mode copies go onto the first object's foil and are then mirrored
                        // in the document.
                        document.Insert(copies, objects[0].Foil, Document.UndoMode.CreateItem);
                        document.MirrorObjects(copies, center, mirrorAxis, Axis, true);
                        // The undo entry is closed here in axis mode, as it is in point mode.
                        document.DocUndoManager.CloseEntry();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions stop the mirroring without reaching the caller. The message is logged
                // only at the LOW logging level.
                if (GlobalConfig.LoggingLevel == LoggingLevelType.LOW)
                    Logging.Log(this, ex.Message);
            }
        }

        /// <summary>
        /// Keeps the x and y of the view-manager coordinates and drops z.
        /// </summary>
        private Vector2 ToViewManCoords(Vector3 point, ViewMan2D viewMan)
        {
            Vector3 vec = viewMan.WCtoViewManC(point);
            return new Vector2(vec.x, vec.y);
        }
    }
}
