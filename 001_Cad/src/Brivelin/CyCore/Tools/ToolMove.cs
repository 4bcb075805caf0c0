using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Brivelin.CyCore.Collections;
using Brivelin.CyCore.Cursors;
using Brivelin.CyCore.Graphics;
using Brivelin.CyCore.Graphics3D;
using Brivelin.CyCore.Tools.MultiSelection;
using Brivelin.CyGUI.Controls.EditGrid;
using Brivelin.CyMath;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyUtil;
using Brivelin.CyVisu.Public;
using Brivelin.CyVisu.SceneGraph;

namespace Brivelin.CyCore.Tools
{
    /// <summary>
    /// Tool for moving document objects
    /// </summary>
    public class ToolMove : Tool, IMultiSelectionTool
    {
        [Flags]
        public enum ToolMoveFlags
        {
            None = 0x0,

            /// <summary>
            /// Flag to set when the grip point is provided from outside, 
            /// on provide false when the grip point is a point of the moved objects
            /// </summary>
            WithReferencePoint = 0x1,

            /// <summary>
            /// Flag to provide the ToolMove with a ToolMoveOptionsControl castable to ToolOptionsControl
            /// </summary>
            ShowOptionsControl = 0x2,

            /// <summary>
            ///  Flag to finish the tool on MouseUp when there are no clicks
            /// </summary>
            FinishOnMouseUp = 0x4,

            /// <summary>
            /// Flag which cause the not finished tool to remove the moved objects on abort.
            /// The tool is considered as not finished, when there were no clicks made after its initialization
            /// </summary>
            RemoveSelectionOnAbort = 0x8,
        }

        #region Members
        /// <summary>
        /// List with all objects which has tobe moved, conatining also references to ToolConstraints and tool cursors
        /// </summary>
        protected readonly MultiSelectionModificationList transformableObjects;

        /// <summary>
        /// Translation vector
        /// </summary>
        protected readonly Vector3 translation = new Vector3();

        /// <summary>
        /// Flags to guide we tool bevaviour
        /// </summary>
        protected readonly ToolMoveFlags toolMoveFlags;

        /// <summary>
        /// First point of the tool
        /// </summary>
        private Vector3 startPoint;

        #region Disabler for the coordinates transformation axis
        /// <summary>
        /// Variable to disabled x
        /// </summary>
        private bool disableX;

        /// <summary>
        /// Variable to disabled y
        /// </summary>
        private bool disableY;

        /// <summary>
        /// Variable to disabled z
        /// </summary>
        private bool disableZ;
        #endregion

        #endregion

        #region Constructor & Destructor

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="doc">document</param>
        /// <param name="foil">GeoFoil</param>
        public ToolMove(Document doc, BFoil foil, ToolMoveFlags toolMoveFlags) :
            base(doc, foil, null, null, ExclusiveMode.Exclusive)
        {
            // Moving is not tied to the working plane, so a grip point may lie at any height.
            restrictToWorkingPlane = false;
            startPoint = null;

            this.toolMoveFlags = toolMoveFlags;

            // Only selected objects that can move along at least one axis get an entry. A child
            // whose move parent is also selected is left out, so it is not moved twice.
            this.transformableObjects = new MultiSelectionModificationList(document.SelectedObjects.Count);
            for (int i = 0; i < document.SelectedObjects.Count; i++)
            {
                BaseObject obj = (BaseObject) document.SelectedObjects[i];
                
                // Object snapping is turned on only when the first selected object is snapable and
                // the grip point comes from the objects themselves.
                if (i == 0 && obj is ISnapable && !toolMoveFlags.HasFlag(ToolMoveFlags.WithReferencePoint))
                    this.adjustAtObjectFlags = SnapOnObjectFlags.SnapOnObjects;

                if (obj.IsMutableBy(Modifications.MoveX) || obj.IsMutableBy(Modifications.MoveY) || obj.IsMutableBy(Modifications.MoveZ))
                {
                    BaseObject parentObject = obj.GetMutationParent(Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ);
                    if (parentObject == null || !document.SelectedObjects.Contains(parentObject))
                    {
                        MultiSelectionModification modification = new MultiSelectionModification(obj);
                        ToolConstraint toolConstraint = obj.GetMutationConstraint(this, Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ);
                        if (toolConstraint != null)
                            modification.ToolConstraintStack.Push(toolConstraint);

                        // The axis locks add up over the objects. One object that cannot move in x
                        // locks x for every object handled after it, and for the tool as a whole.
                        if (!obj.IsMutableBy(Modifications.MoveX))
                            this.disableX = true;
                        if (!obj.IsMutableBy(Modifications.MoveY))
                            this.disableY = true;
                        if (!obj.IsMutableBy(Modifications.MoveZ))
                            this.disableZ = true;
                        if (this.disableX || this.disableY || this.disableZ)
                        {
                            // The axis constraint is pushed after the object's own constraint, so
                            // it sits on top of the stack.
                            modification.ToolConstraintStack.Push(new ToolConstraintAxis(this.disableX, this.disableY, this.disableZ));
                        }

                        Vector3 mutationOrigin = obj.GetMutationOrigin(Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ);
                        modification.MutationOrigin.CopyValuesFrom(mutationOrigin);

                        modification.Cursor = obj.GetMutationCursor(Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ, this, mutationOrigin);
                        if (modification.Cursor == null)
                            modification.Cursor = new CursorBaseObject(this, obj, mutationOrigin);

                        this.transformableObjects.Add(modification);
                    }
                }
            }
            // With an outside reference point the start point stays null until the first click
            // sets it in TransferPoint.
            if (!this.WithReferencePoint && this.transformableObjects.Count > 0)
            {
                //  calculate startPoint
                if (this.transformableObjects.Count == 1)
                {
                    // A single object grips at its own mutation origin and may add its own snap
                    // offsets.
                    this.startPoint = this.transformableObjects[0].TransformableObject.GetMutationOrigin(Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ);
                    IToggleOffsetProvider toggleOffsetProvider = this.transformableObjects[0].TransformableObject as IToggleOffsetProvider;
                    if (toggleOffsetProvider != null)
                        toggleOffsetProvider.AddToggleOffsets(toggleOffsets, Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ);
                }
                else
                {
                    // With several objects the grip is taken from the combined bounds.
                    // Constructional elements add their scene bounds. Other objects add their 2D
                    // outline, mapped to world coordinates, and only when the current view is 2D.
                    BoundingBox box = new BoundingBox();
                    foreach (MultiSelectionModification modification in this.transformableObjects)
                    {
                        BConstructionalElement constructionalElement = modification.TransformableObject as BConstructionalElement;
                        if (constructionalElement != null)
                        {
                            ISceneNode visualizationObject = constructionalElement.GetVisualizationObject();
                            if (visualizationObject != null)
                            {
                               IBounds bounds = visualizationObject.WorldBounds;
                                box.AddBounds(bounds);
                            }
                        }
                        else
                        {
                            ViewMap2D viewMap2D = this.currentViewMap as ViewMap2D;
                            if (viewMap2D != null)
                            {
                                Poly2 poly = modification.TransformableObject.GetPoly2D(viewMap2D.ViewMan as ViewMan2D);
                                IBounds bounds = new BoundingBox();
                                foreach (Vector2 point in poly.Points)
                                {
                                    Vector3 point3 = viewMap2D.ViewManCtoWC(point);
                                    bounds.AddPoint(point3.x, point3.y, point3.z);
                                }
                                box.AddBounds(bounds);
                            }
                        }
                    }
                    if (!box.Empty)
                    {
                        Vector3 boxMin = box.BoxMin;
                        Vector3 boxMax = box.BoxMax;
                        // The grip is the bounding sphere centre lowered to the box floor. For a
                        // box from (0,0,0) to (4,2,6) that gives (2,1,0).
                        this.startPoint = box.SphereCenter;
                        this.startPoint.z = boxMin.z;

                        // These are the eight offsets from the grip to the box corners, bottom
                        // four first. For the box above, the first offset is (2,1,0).
                        this.toggleOffsets.Add(this.startPoint - new Vector3(boxMin.x, boxMin.y, boxMin.z));
                        this.toggleOffsets.Add(this.startPoint - new Vector3(boxMax.x, boxMin.y, boxMin.z));
                        this.toggleOffsets.Add(this.startPoint - new Vector3(boxMax.x, boxMax.y, boxMin.z));
                        this.toggleOffsets.Add(this.startPoint - new Vector3(boxMin.x, boxMax.y, boxMin.z));
                        this.toggleOffsets.Add(this.startPoint - new Vector3(boxMin.x, boxMin.y, boxMax.z));

                        this.toggleOffsets.Add(this.startPoint - new Vector3(boxMax.x, boxMin.y, boxMax.z));
                        this.toggleOffsets.Add(this.startPoint - new Vector3(boxMax.x, boxMax.y, boxMax.z));
                        this.toggleOffsets.Add(this.startPoint - new Vector3(boxMin.x, boxMax.y, boxMax.z));
                    }
                }
            }
            if (this.startPoint != null)
                this.currentPoint.CopyValuesFrom(this.startPoint);
            // An outside grip point uses a plain crosshair cursor. Otherwise the cursor and a
            // constraint follow the moved objects from the start.
            if (this.WithReferencePoint)
            {
                this.cursor = new CursorStandard(this, CursorStandard.CursorType.CrossWire);
            }
            else
            {
                this.cursor = new CursorMultiSelection(this, this.transformableObjects);

                this.ToolConstraintStack.Push(new ToolConstraintMultiSelection(this.transformableObjects));
            }
            // With an outside reference point the options panel is only built after the first
            // click in TransferPoint.
            if (this.ShowsOptionsControl && !this.WithReferencePoint)
            {
                this.optionsControl = new ToolMoveOptionsControl(this, this.disableX, this.disableY, this.disableZ);
            }
            else if (this.startViewMap != null && this.startViewMap.ViewMan != null && !this.disableZ)
            {
                // Without an options panel, a top view locks z, because depth cannot be picked
                // there.
                if (this.startViewMap.ViewMan is ViewManTopView)
                    this.DisableZ = true;
            }
        }
        #endregion

        #region ITool Members

        /// <summary>
        /// Finish the Toll in situation when it is abort or when it is OK
        /// </summary>
        /// <param name="aborted">True if the Tool was aborted</param>
        /// <returns></returns>
        public override Result Finish(bool aborted)
        {
            Result result = base.Finish(aborted);

            // The move is applied only when the base finish reports Done and the tool was not
            // aborted.
            if (!aborted && result == Result.Done)
                this.MoveSelectedObjects();

            return result;
        }

        /// <summary>
        /// Takes a point: the first one sets the start point, the next one moves the objects
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        protected override Result TransferPoint(Vector3 point)
        {
            base.TransferPoint(point);

            // With nothing movable, the first point ends the tool at once.
            if (this.transformableObjects.Count == 0)
                return Result.Done;

            if (this.startPoint == null)
            {
                if (this.startPoint == null && this.document.SelectedObjects.Count > 0)
                {
                    if (this.document.SelectedObjects[0] is ISnapable)
                        this.adjustAtObjectFlags = SnapOnObjectFlags.SnapOnObjects;
                }
                this.startPoint = new Vector3(point);
                // In a top view the picked point has no usable height, so it is set to the working
                // plane height.
                if (this.currentViewMap.ViewMan is ViewManTopView)
                    this.startPoint.z = this.foil.WorkingPlane.PlanePoint.z;
                this.currentPoint.CopyValuesFrom(this.startPoint);
                this.lastCurrentPoint.CopyValuesFrom(this.startPoint);

                // Every object starts tracking from the new start point, so the first mouse move
                // gives no jump.
                foreach (MultiSelectionModification modification in this.transformableObjects)
                    modification.LastCurrentPoint.CopyValuesFrom(this.startPoint);

                if (this.ShowsOptionsControl)
                    this.optionsControl = new ToolMoveOptionsControl(this, this.disableX, this.disableY, this.disableZ);

                // The old crosshair is cleared before the cursor is replaced by the multi
                // selection cursor.
                this.UpdateAllViews(ViewUpdateReason.ClearCursor);
                this.cursor = new CursorMultiSelection(this, this.transformableObjects);

                ToolConstraint toolConstraint = new ToolConstraintMultiSelection(this.transformableObjects);
                // The start point itself is constrained before the constraint is pushed for later
                // points.
                toolConstraint.ConstrainPoint(this, ref this.startPoint);
                this.ToolConstraintStack.Push(toolConstraint);

                this.UpdateAllViews(ViewUpdateReason.DrawCursor);
                return Result.GoOn;
            }

            // A second point gives the translation and performs the move.
            this.UpdateTranslation(point);
            MoveSelectedObjects();
            return Result.Done;
        }

		/// <doc />
	    public override Vector3 ToggleOffset
	    {
		    get
		    {
			    // Snap offsets are changed by the object only when exactly one object is moved.
			    // The base offset is copied so the object can change it freely.
			    if (this.transformableObjects.Count != 1)
				    return base.ToggleOffset;

				//  single object
				Vector3 offset = new Vector3(base.ToggleOffset);
				IToggleOffsetProvider toggleOffsetProvider = this.transformableObjects[0].TransformableObject as IToggleOffsetProvider;
				if (toggleOffsetProvider != null)
					toggleOffsetProvider.TransformToggleOffset(offset);
				return offset;
		    }
	    }

	    /// <summary>
        /// Method to set the statusbar text
        /// </summary>
        public override void SetStatusbarText()
        {
            Unit lengthUnit = Application.DefaultLengthUnit;
            Application.StatusbarText = string.Format("{0}: dx: {1}, dy: {2}, dz: {3};  {4}: {5})",
                                                      ResourceHelper.GetString("strStatusMoveSelection"),
                                                      lengthUnit.FormatValue(this.translation.x, false), 
                                                      lengthUnit.FormatValue(this.translation.y, false), 
                                                      lengthUnit.FormatValue(this.translation.z, false),
                                                      ResourceHelper.GetString("strStatusToolDistance"),
                                                      lengthUnit.FormatValue(this.translation.Length, false));
        }

        /// <doc />
        public override void OnDeactivate(Result result)
        {
            base.OnDeactivate(result);

            // On abort with RemoveSelectionOnAbort, the moved objects are deleted as one undo
            // step. Otherwise mesh bounds are refreshed so views drop any leftover preview
            // extents.
            if (result == Result.Abort)
            {
                if (this.RemovesSelectionOnAbort)
                {
                    //  delete the objects (when the tool still in SelectionMode due to the RemoveSelectionOnAbort flag)
                    BaseObjectCollList deleteList = new BaseObjectCollList(this.transformableObjects.Count);
                    foreach (MultiSelectionModification modification in this.transformableObjects)
                        deleteList.Add(modification.TransformableObject);

                    this.document.Remove(deleteList, Document.UndoMode.CreateItem);
                }
                else
                {
                    foreach (MultiSelectionModification modification in this.transformableObjects)
                    {
                        BMeshObject meshObject = modification.TransformableObject as BMeshObject;
                        if (meshObject != null)
                        {
                            ISceneNode visual = meshObject.GetVisualizationObject();
                            if (visual != null)
                                visual.InvalidateBounds(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hooked up event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="viewMap"></param>
        /// <returns></returns>
        public override Result OnMouseMove(object sender, MouseEventArgs e, IViewMapGeo viewMap)
        {
            Result result = base.OnMouseMove(sender, e, viewMap);
            // The live offsets in the panel show the translation worked out during the base mouse
            // move.
            ToolMoveOptionsControl moveOptionsControl = this.optionsControl as ToolMoveOptionsControl;
            if (moveOptionsControl != null)
            {
                moveOptionsControl.CurrentDX = this.translation.x;
                moveOptionsControl.CurrentDY = this.translation.y;
                moveOptionsControl.CurrentDZ = this.translation.z;
            }
            return result;
        }

        /// <summary>
        /// Hooked up event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="viewMap"></param>
        /// <param name="contextMenu"></param>
        /// <returns></returns>
        public override Result OnMouseUp(object sender, MouseEventArgs e, IViewMapGeo viewMap, ContextMenu contextMenu)
        {
            // The external offset is added so the mouse up point matches the shown position. The
            // point is then handled like a click.
            if (this.FinishesOnMouseUp)
            {
                currentPoint += externalOffset;
                return TransferPoint(currentPoint);
            }

            return base.OnMouseUp(sender, e, viewMap, contextMenu);
        }
        #endregion

        #region IMultiSelectionTool Members
        /// <summary>
        /// Provides initial point for other tools calculation
        /// </summary>
        /// <param name="point">The point.</param>
        public void InitializeConstrainPoint(Vector3 point)
        {
            if (this.startPoint != null)
                this.UpdateTranslation(point);
        }

        /// <summary>
        /// Get current point calculated with respect to a given MultiSelectionModification
        /// </summary>
        /// <param name="selectionModification"></param>
        /// <returns>Vector3 with the current point</returns>
        public Vector3 GetCurrentPoint(MultiSelectionModification selectionModification)
        {
            if (selectionModification == null)
                return new Vector3(this.currentPoint);

            // This object's target is its own origin plus the shared translation, run through that
            // object's constraints.
            Vector3 point = selectionModification.MutationOrigin + this.translation;
            selectionModification.ToolConstraintStack.ConstrainPoint(this, ref point);
            return point;
        }
        #endregion

        #region IMoveTool Members
        /// <summary>
        /// True if the grip point is provided from outside, 
        /// false when the grip point is a point of the moved objects
        /// </summary>
        public bool WithReferencePoint
        {
            get
            {
                return (this.toolMoveFlags & ToolMoveFlags.WithReferencePoint) == ToolMoveFlags.WithReferencePoint;
            }
        }

        /// <summary>
        /// Returns the transformableObjects of the ToolMove
        /// </summary>
        public MultiSelectionModificationList MultiSelection
        {
            get
            {
                return this.transformableObjects;
            }
        }


        /// <summary>
        /// Startpoint of the given move relocation
        /// </summary>
        public virtual Vector3 StartPoint
        {
            get
            {
                return this.startPoint;
            }
        }

        /// <summary>
        /// Returns the Translation of the ToolMove
        /// </summary>
        public Vector3 Translation
        {
            get
            {
                return translation;
            }
        }

        /// <summary>
        /// Get/set DisableX: DisableX lets the user disable the moving along the x-axis.
        /// </summary>
        public bool DisableX
        {
            get { return this.disableX; }
            set
            {
                this.disableX = value;
                // Each axis setter uses the same order. It rebuilds the current point from the old
                // translation, works out the translation again with the new lock, updates the
                // constraints, then moves the cursor to the result.
                if (this.startPoint != null)
                    this.currentPoint.CopyValuesFrom(this.startPoint + this.translation);
                this.UpdateTranslation(this.currentPoint);
                this.SetToolConstraintAxis();
                if (this.startPoint != null)
                    this.SetCurrentPoint(this.startPoint + this.translation, false);
            }
        }

        /// <summary>
        /// Get/set DisableY: DisableY lets the user disable the moving along the y-axis.
        /// </summary>
        public bool DisableY
        {
            get { return this.disableY; }
            set
            {
                this.disableY = value;
                if (this.startPoint != null)
                    this.currentPoint.CopyValuesFrom(this.startPoint + this.translation);
                this.UpdateTranslation(this.currentPoint);
                this.SetToolConstraintAxis();
                if (this.startPoint != null)
                    this.SetCurrentPoint(this.startPoint + this.translation, false);
            }
        }

        /// <summary>
        /// Get/set DisableZ: DisableZ lets the user disable the moving along the z-axis.
        /// </summary>
        public bool DisableZ
        {
            get { return this.disableZ; }
            set
            {
                this.disableZ = value;
                if (this.startPoint != null)
                    this.currentPoint.CopyValuesFrom(this.startPoint + this.translation);
                this.UpdateTranslation(this.currentPoint);
                this.SetToolConstraintAxis();
                if (this.startPoint != null)
                    this.SetCurrentPoint(this.startPoint + this.translation, false);
            }
        }

        /// <summary>
        /// Index of the currently selected modification
        /// </summary>
        public int SelectedIndex { get; private set; }
        #endregion

        #region Properties
        /// <summary>
        /// True if the an options control is been added to the ToolMove because of the ShowOptionsControl flag
        /// </summary> 
        private bool ShowsOptionsControl
        {
            get
            {
                return (this.toolMoveFlags & ToolMoveFlags.ShowOptionsControl) == ToolMoveFlags.ShowOptionsControl;
            }
        }
        /// <summary>
        /// True if the tool has to be finished when there were no clicks when the MouseUp arrives because of the FinishOnMouseUp flag
        /// </summary>  
        private bool FinishesOnMouseUp
        {
            get
            {
                return (this.toolMoveFlags & ToolMoveFlags.FinishOnMouseUp) == ToolMoveFlags.FinishOnMouseUp;
            }
        }

        /// <summary>
        /// True if the tool has to delete the moved objects on abort due to the RemoveSelectionOnAbort flag, 
        /// when the tool is NOT finished, so when there were no click/mouseup, the tool is considered not finised 
        /// at the flag will be used
        /// </summary>
        private bool RemovesSelectionOnAbort
        {
            get
            {
                return (this.toolMoveFlags & ToolMoveFlags.RemoveSelectionOnAbort) == ToolMoveFlags.RemoveSelectionOnAbort;
            }
        }
        #endregion

        #region Restricted methods
        /// <summary>
        /// Moves the selected objects after the move mode was called
        /// </summary>
        protected virtual void MoveSelectedObjects()
        {
            try
            {
                if (this.transformableObjects.Count == 1)
                {
                    // A near zero move on a single object is skipped, so no undo item is created.
                    if (this.translation.LengthSquared.NearZero())
                        return;

                    if (this.WithReferencePoint)
                    {
                        // With an outside grip the translation is run through the object's
                        // constraints. The object is then moved by the constrained difference from
                        // its origin.
                        Vector3 t = new Vector3(this.translation);
                        Vector3 point = this.transformableObjects[0].MutationOrigin + t;
                        // lastCurrentPoint is set to each object's origin before its constraints
                        // run, so constraints that read it see that object's origin.
                        this.lastCurrentPoint.CopyValuesFrom(this.transformableObjects[0].MutationOrigin);
                        this.transformableObjects[0].ToolConstraintStack.ConstrainPoint(this, ref point);
                        t = point - this.transformableObjects[0].MutationOrigin;
                        this.document.MoveObject(this.transformableObjects[0].TransformableObject, t, true);
                    }
                    else
                    {
                        this.document.MoveObject(this.transformableObjects[0].TransformableObject, this.translation, true);
                    }
                }
                else
                {
                    // Every object gets its own constrained offset, and all are moved in one call.
                    BaseObjectCollList moveList = new BaseObjectCollList(this.transformableObjects.Count);
                    Vector3List vector3List = new Vector3List(this.transformableObjects.Count);
                    foreach (MultiSelectionModification modification in this.transformableObjects)
                    {
                        Vector3 t = new Vector3(this.translation);
                        Vector3 point = modification.MutationOrigin + t;
                        this.lastCurrentPoint.CopyValuesFrom(modification.MutationOrigin);
                        modification.ToolConstraintStack.ConstrainPoint(this, ref point);
                        t = point - modification.MutationOrigin;
                        moveList.Add(modification.TransformableObject);
                        vector3List.Add(t);
                    }
                    this.document.MoveObjects(moveList, vector3List, true);
                }
            }
            finally
            {
                // The cursor is cleared even if the move throws.
                this.UpdateAllViews(ViewUpdateReason.ClearCursor);
            }
        }

        /// <summary>
        /// Adapt Toolconstraints
        /// </summary>
        private void SetToolConstraintAxis()
        {
            foreach (MultiSelectionModification modification in this.transformableObjects)
            {
                if (modification.ToolConstraintStack != null)
                {
                    // An existing axis constraint is reset to the current locks, also when all
                    // locks are off.
                    if (modification.ToolConstraintStack.Peek(typeof(ToolConstraintAxis)) is ToolConstraintAxis constraintAxis)
                    {
                        constraintAxis.Reset(this.disableX, this.disableY, this.disableZ);
                    }
                    else
                        modification.ToolConstraintStack.Push(new ToolConstraintAxis(this.disableX, this.disableY, this.disableZ));
                }
            }
        }

        /// <summary>
        /// Sets the translation vector from the start point to the point
        /// </summary>
        /// <param name="point">any point</param>
        private void UpdateTranslation(Vector3 point)
        {
            if (this.startPoint == null)
                return;

            // The translation is the offset from the start point plus the snap offset, with locked
            // axes set to zero. It stays unchanged until a start point exists.
            this.translation.CopyValuesFrom(point - this.startPoint + this.ToggleOffset);
            if (this.disableX)
                this.translation.x = 0;
            if (this.disableY)
                this.translation.y = 0;
            if (this.disableZ)
                this.translation.z = 0;
        }
        #endregion

        /// <doc/>
        public override Result OnKeyDown(object sender, KeyEventArgs e, IViewMapGeo viewMap)
        {
            if (e.KeyCode == Keys.I)
            {
                this.SelectedIndex = (this.transformableObjects.Count == this.SelectedIndex + 1 ? 0 : this.SelectedIndex + 1);

                if(viewMap is ViewMap2D)
                {
                   UpdateSnapInfo();
                   ((IViewMap)viewMap).UpdateView(ViewUpdateReason.ReplaceCursor, (IViewMap)viewMap);
                }
            }

            return base.OnKeyDown(sender, e, viewMap);
        }
    }
}
