/*
 * Moves the document's selected objects by a translation measured from a start point to the
 * current pointer point. The constructor keeps only selected objects that can move along at least
 * one axis and whose mutation parent is not also selected. For each one it records constraints,
 * axis locks, origin and cursor in transformableObjects. Without a reference point the start point
 * is derived from the selection right away; otherwise the first TransferPoint supplies it.
 * ComputeTranslation turns pointer points into the shared translation vector, and
 * MoveSelectedObjects applies it per object through each object's constraint stack, either live on
 * mouse moves when MoveInstantly is set or once when the tool finishes. Selected images are hidden
 * while the tool runs and shown again when it is deactivated.
 */
namespace Cad.CyCore.Tools {
	using Cad.CyCore.Collections;
	using Cad.CyCore.Cursors;
	using Cad.CyCore.Graphics2D;
	using Cad.CyCore.Graphics3D;
	using Cad.CyCore.Tools.MultiSelection;
	using Cad.CyMath;
	using Cad.CyMath.Collections;
	using Cad.CyMath.Geo2D;
	using Cad.CyUtil;
	using Cad.CyVisu.Public;
	using Cad.CyVisu.SceneGraph;
	using System;
	using System.Windows.Forms;
	using Application = Cad.CyCore.Application;
	using Cad.MiveTro.Tools.MultiSelection;
	using Cad.CyCore.Resources;
	using Cad.MiveTro;
	using Cad.MiveTro.Tools;

	public class ToolMove : Tool, IMultiSelectionTool {
		/// <summary>
		/// Bit flags combined with | and fixed at construction; each is read back through one of
		/// the flag properties below.
		/// </summary>
		[Flags]
		public enum ToolMoveFlags {
			None = 0,
			/// <summary>
			/// When set, the start point comes from the first click instead of the selection, no
			/// snapping is forced at construction, and hiding the objects and creating the options
			/// control wait for that click.
			/// </summary>
			WithReferencePoint = 0x01,
			/// <summary>
			/// Creates a ToolMoveOptionsControl, either at construction or on the first click in
			/// reference-point mode.
			/// </summary>
			ShowOptionsControl = 0x02,
			/// <summary>
			/// A mouse-up adds externalOffset to the current point and transfers it, ending the
			/// move without a separate click.
			/// </summary>
			FinishOnMouseUp = 0x04,
			/// <summary>
			/// On abort, the objects in transformableObjects are removed from the document with an
			/// undo item instead of being left in place.
			/// </summary>
			RemoveSelectionOnAbort = 0x08,
		}

		/// <summary>
		/// One entry per object this tool moves, filled only by the constructor; an empty list
		/// makes TransferPoint return Done at once.
		/// </summary>
		protected readonly MultiSelectionModificationList transformableObjects;
		protected readonly ToolMoveFlags toolMoveFlags;
		/// <summary>
		/// Mutated in place by ComputeTranslation and the axis setters, so the Translation property
		/// and the options control always see the latest value.
		/// </summary>
		protected readonly Vector3 translation = new Vector3();

		/// <summary>
		/// The base gets no undo text or cursor; the cursor is chosen at the end of the constructor
		/// depending on the reference-point flag.
		/// </summary>
		public ToolMove(Document doc, BFoil foil, ToolMoveFlags toolMoveFlags)
			: base(doc, foil, null, null, ExclusiveMode.Exclusive) {
			this.restrictToWorkingPlane = false;
			this.startPoint = null;
			this.toolMoveFlags = toolMoveFlags;

			// The list is sized for the whole selection, although objects that cannot move or
			// whose parent is selected are left out.
			this.transformableObjects = new MultiSelectionModificationList(this.document.SelectedObjects.Count);
			for (int i = 0; i < this.document.SelectedObjects.Count; ++i) {
				BaseObject baseObject = (BaseObject) this.document.SelectedObjects[i];
				// Only the first selected object decides whether snapping on objects is turned on.
				if (i == 0 && baseObject is ISnapable && !this.toolMoveFlags.HasFlag(ToolMoveFlags.WithReferencePoint))
					this.adjustAtObjectFlags = SnapOnObjectFlags.SnapOnObjects;
				if (baseObject.IsMutableBy(Modifications.MoveX) || baseObject.IsMutableBy(Modifications.MoveY) || baseObject.IsMutableBy(Modifications.MoveZ)) {
					BaseObject parentObject = baseObject.GetMutationParent(Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ);
					// An object is skipped when its mutation parent is part of the selection too,
					// so such a pair gets only the parent's entry.
					if (parentObject == null || !this.document.SelectedObjects.Contains(parentObject)) {
						MultiSelectionModification selectionModification = new MultiSelectionModification(baseObject);
						ToolConstraint toolConstraint = baseObject.GetMutationConstraint(this, Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ);
						if (toolConstraint != null)
							selectionModification.ToolConstraintStack.Push(toolConstraint);

						// The lock fields accumulate across the loop: once any object cannot move
						// along an axis, that axis stays locked for the tool and for every later
						// entry. Example: if object A cannot move in Z and object B can, B's entry
						// still gets a ToolConstraintAxis(false, false, true).
						if (!baseObject.IsMutableBy(Modifications.MoveX))
							this.disableX = true;
						if (!baseObject.IsMutableBy(Modifications.MoveY))
							this.disableY = true;
						if (!baseObject.IsMutableBy(Modifications.MoveZ))
							this.disableZ = true;
						if (this.disableX || this.disableY || this.disableZ)
							selectionModification.ToolConstraintStack.Push(new ToolConstraintAxis(this.disableX, this.disableY, this.disableZ));

						// The origin is copied into the entry's own vector; GetCurrentPoint and
						// MoveSelectedObjects measure each object's target from it.
						Vector3 mutationOrigin = baseObject.GetMutationOrigin(Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ);
						selectionModification.MutationOrigin.CopyValuesFrom(mutationOrigin);
						// A generic CursorBaseObject is the fallback when the object supplies no
						// cursor of its own.
						selectionModification.Cursor = baseObject.GetMutationCursor(Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ, this, mutationOrigin);
						if (selectionModification.Cursor == null)
							selectionModification.Cursor = new CursorBaseObject(this, baseObject, mutationOrigin);
						this.transformableObjects.Add(selectionModification);
					}
				}
			}
			// Without a reference point the start point is derived now; with an empty list it
			// stays null and the first click sets it.
			if (!this.WithReferencePoint && this.transformableObjects.Count > 0) {
				// For a single object the start point is its mutation origin, and the object may
				// add its own toggle offsets.
				if (this.transformableObjects.Count == 1) {
					this.startPoint = this.transformableObjects[0].TransformableObject.GetMutationOrigin(Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ);
					IToggleOffsetProvider toggleOffsetProvider = this.transformableObjects[0].TransformableObject as IToggleOffsetProvider;
					if (toggleOffsetProvider != null)
						toggleOffsetProvider.AddToggleOffsets(this.toggleOffsets, Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ);
					this.lastStartPoint.CopyValuesFrom(this.startPoint);
				} else {
					// For several objects the start point comes from one bounding box around all
					// of them: 3D elements contribute their scene node's world bounds, and other
					// objects contribute their 2D polygon mapped to world coordinates.
					BoundingBox boundingBox = new BoundingBox();
					foreach (MultiSelectionModification selectionModification in this.transformableObjects) {
						BConstructionalElement d3Object = selectionModification.TransformableObject as BConstructionalElement;
						if (d3Object != null) {
							ISceneNode sceneNode = d3Object.GetVisualizationObject();
							if (sceneNode != null) {
								IBounds bounds = sceneNode.WorldBounds;
								boundingBox.AddBounds(bounds);
							}
						} else {
							// Non-3D objects add nothing unless the current view map is 2D, so the
							// box can stay empty.
							ViewMap2D viewMap2D = this.currentViewMap as ViewMap2D;
							if (viewMap2D != null) {
								Poly2 poly = selectionModification.TransformableObject.GetPoly2D(viewMap2D.ViewMan as ViewMan2D);
								IBounds bounds = new BoundingBox();
								foreach (Vector2 point2D in poly.Points) {
									Vector3 worldCoord = viewMap2D.ViewManCtoWC(point2D);
									bounds.AddPoint(worldCoord.x, worldCoord.y, worldCoord.z);
								}
								boundingBox.AddBounds(bounds);
							}
						}
					}
					// An empty box leaves startPoint null, and TransferPoint then takes the first
					// click as the start point.
					if (!boundingBox.Empty) {
						Vector3 boundingBoxMin = boundingBox.BoxMin;
						Vector3 boundingBoxMax = boundingBox.BoxMax;
						// The start point takes x and y from SphereCenter and z from the bottom of
						// the box.
						this.startPoint = boundingBox.SphereCenter;
						this.startPoint.z = boundingBoxMin.z;
						// Eight offsets, one per box corner (four bottom corners, then four top),
						// each pointing from that corner to the start point. Example: with start
						// point (2,1,0) and minimum corner (0,0,0), the first offset is (2,1,0).
						// ComputeTranslation adds the active one through ToggleOffset.
						this.toggleOffsets.Add(this.startPoint - new Vector3(boundingBoxMin.x, boundingBoxMin.y, boundingBoxMin.z));
						this.toggleOffsets.Add(this.startPoint - new Vector3(boundingBoxMax.x, boundingBoxMin.y, boundingBoxMin.z));
						this.toggleOffsets.Add(this.startPoint - new Vector3(boundingBoxMax.x, boundingBoxMax.y, boundingBoxMin.z));
						this.toggleOffsets.Add(this.startPoint - new Vector3(boundingBoxMin.x, boundingBoxMax.y, boundingBoxMin.z));
						this.toggleOffsets.Add(this.startPoint - new Vector3(boundingBoxMin.x, boundingBoxMin.y, boundingBoxMax.z));
						this.toggleOffsets.Add(this.startPoint - new Vector3(boundingBoxMax.x, boundingBoxMin.y, boundingBoxMax.z));
						this.toggleOffsets.Add(this.startPoint - new Vector3(boundingBoxMax.x, boundingBoxMax.y, boundingBoxMax.z));
						this.toggleOffsets.Add(this.startPoint - new Vector3(boundingBoxMin.x, boundingBoxMax.y, boundingBoxMax.z));
						this.lastStartPoint.CopyValuesFrom(this.startPoint);
					}
				}
			}
			// Starting currentPoint at the start point makes the first computed translation zero.
			if (this.startPoint != null)
				this.currentPoint.CopyValuesFrom(this.startPoint);
			// In reference-point mode the hiding, the multi-selection cursor and the constraint
			// are set up by the first TransferPoint instead.
			if (!this.WithReferencePoint) {
				this.HideSelectedObjects(false);
				this.cursor = new CursorMultiSelection(this, this.transformableObjects);
				this.ToolConstraintStack.Push(new ToolConstraintMultiSelection(this.transformableObjects));
			} else
				this.cursor = new CursorStandard(this, CursorStandard.CursorType.CrossWire);

			// In a top view, Z is locked through the DisableZ setter, which also recomputes the
			// translation and updates every entry's axis constraint.
			if (this.ShowOptionsControl && !this.WithReferencePoint)
				this.optionsControl = new ToolMoveOptionsControl(this, this.disableX, this.disableY, this.disableZ);
			else if (this.startViewMap != null && this.startViewMap.ViewMan != null && !this.disableZ && this.startViewMap.ViewMan is ViewManTopView)
				this.DisableZ = true;
		}

		/// <summary>
		/// Measure lines are switched back on for every object whatever the outcome. The final
		/// move, with undo, runs only when the tool was not aborted and the base reported Done.
		/// </summary>
		public override Result Finish(bool aborted) {
			Result result = base.Finish(aborted);
			foreach (MultiSelectionModification selectionModification in this.transformableObjects) {
				IShowMeasureLinesProvider showMeasureLinesProvider = selectionModification.TransformableObject as IShowMeasureLinesProvider;
				if (showMeasureLinesProvider != null)
					showMeasureLinesProvider.ShowMeasure = true;
			}
			if (!aborted && result == Result.Done)
				this.MoveSelectedObjects(new Vector3(), true);
			return result;
		}

		/// <summary>
		/// The first call without a start point takes the point as start point and returns GoOn;
		/// the next call computes the translation, moves the objects and returns Done.
		/// </summary>
		protected override Result TransferPoint(Vector3 point) {
			base.TransferPoint(point);
			if (this.transformableObjects.Count == 0)
				return Result.Done;
			// Reached in reference-point mode, or when no start point could be derived at
			// construction.
			if (this.startPoint == null) {
				if (this.startPoint == null && this.document.SelectedObjects.Count > 0 && this.document.SelectedObjects[0] is ISnapable)
					this.adjustAtObjectFlags = SnapOnObjectFlags.SnapOnObjects;
				this.startPoint = new Vector3(point);
				// In a top view the clicked height is replaced by the working plane's z.
				if (this.currentViewMap.ViewMan is ViewManTopView)
					this.startPoint.z = this.foil.WorkingPlane.PlanePoint.z;
				this.currentPoint.CopyValuesFrom(this.startPoint);
				this.lastCurrentPoint.CopyValuesFrom(this.startPoint);
				foreach (MultiSelectionModification selectionModification in this.transformableObjects)
					selectionModification.LastCurrentPoint.CopyValuesFrom(this.startPoint);

				if (this.ShowOptionsControl)
					this.optionsControl = new ToolMoveOptionsControl(this, this.disableX, this.disableY, this.disableZ);
				this.HideSelectedObjects(false);
				this.UpdateAllViews(ViewUpdateReason.ClearCursor);
				this.cursor = new CursorMultiSelection(this, this.transformableObjects);
				ToolConstraint toolConstraint = new ToolConstraintMultiSelection(this.transformableObjects);
				// The start point itself passes through the multi-selection constraint before it
				// is stored in lastStartPoint; the constraint is pushed onto the tool's stack
				// afterwards.
				toolConstraint.ConstrainPoint(this, ref this.startPoint);
				this.lastStartPoint.CopyValuesFrom(this.startPoint);
				this.ToolConstraintStack.Push(toolConstraint);
				this.UpdateAllViews(ViewUpdateReason.DrawCursor);
				return Result.GoOn;
			}

			// Measure lines are turned back on before the move, and the parameterless overload
			// applies the full translation with undo.
			this.ComputeTranslation(point);
			foreach (MultiSelectionModification selectionModification in this.transformableObjects) {
				IShowMeasureLinesProvider showMeasureLinesProvider = selectionModification.TransformableObject as IShowMeasureLinesProvider;
				if (showMeasureLinesProvider != null)
					showMeasureLinesProvider.ShowMeasure = true;
			}
			this.MoveSelectedObjects();
			return Result.Done;
		}

		/// <summary>
		/// With one object, a copy of the base offset is handed to the object's
		/// IToggleOffsetProvider for transformation; with zero or several objects the base offset
		/// is returned unchanged.
		/// </summary>
		public override Vector3 ToggleOffset {
			get {
				if (this.transformableObjects.Count != 1)
					return base.ToggleOffset;
				Vector3 toggleOffset = new Vector3(base.ToggleOffset);
				IToggleOffsetProvider toggleOffsetProvider = this.transformableObjects[0].TransformableObject as IToggleOffsetProvider;
				if (toggleOffsetProvider != null)
					toggleOffsetProvider.TransformToggleOffset(toggleOffset);
				return toggleOffset;
			}
		}

		/// <summary>
		/// Shows the three translation components and their total length, formatted in the default
		/// length unit.
		/// </summary>
		public override void SetStatusbarText() {
			Unit u = Application.DefaultLengthUnit;
			Application.StatusbarText = string.Format("{0}: dx: {1}, dy: {2}, dz: {3};  {4}: {5})",
				ResourceHelper.GetString("strStatusMoveSelection"), u.FormatValue(this.translation.x, false), u.FormatValue(this.translation.y, false), u.FormatValue(this.translation.z, false),
				ResourceHelper.GetString("strStatusToolDistance"), u.FormatValue(this.translation.Length, false));
		}

		/// <summary>
		/// Hidden images are made visible on every result; only an abort does more.
		/// </summary>
		public override void OnDeactivate(Result result) {
			base.OnDeactivate(result);
			this.HideSelectedObjects(true);
			switch (result) {
				case Result.Abort:
					// The removal creates an undo item, so the deletion of the moved objects can
					// be undone.
					if (this.removeSelectionOnAbort) {
						BaseObjectCollList objects = new BaseObjectCollList(this.transformableObjects.Count);
						foreach (MultiSelectionModification selectionModification in this.transformableObjects)
							objects.Add(selectionModification.TransformableObject);
						this.document.Remove(objects, Document.UndoMode.CreateItem);
					} else {
						foreach (MultiSelectionModification selectionModification in this.transformableObjects) {
							BMeshObject mesh3D = selectionModification.TransformableObject as BMeshObject;
							if (mesh3D != null) {
								ISceneNode sceneNode = mesh3D.GetVisualizationObject();
								if (sceneNode != null)
									sceneNode.InvalidateBounds(true);
							}
						}
					}
					break;
			}
		}

		/// <summary>
		/// The options control mirrors the current translation on every move.
		/// </summary>
		public override Result OnMouseMove(object sender, MouseEventArgs e, IViewMapGeo viewMap) {
			Result result = base.OnMouseMove(sender, e, viewMap);
			ToolMoveOptionsControl optionsControl = this.optionsControl as ToolMoveOptionsControl;
			if (optionsControl != null) {
				optionsControl.CurrentDX = this.translation.x;
				optionsControl.CurrentDY = this.translation.y;
				optionsControl.CurrentDZ = this.translation.z;
			}
			// A live move passes translation as lastPos and creates no undo step; the final
			// undoable move happens in Finish or TransferPoint.
			if (this.MoveInstantly)
				this.MoveSelectedObjects(this.translation, false);
			// In a 2D view, an object whose measure lines are shown has its hooks hidden and the
			// flag cleared, and is reinserted into the view managers while updates accumulate.
			// This happens once per object until Finish, TransferPoint or Escape/Return switch
			// measure lines on again.
			ViewMap2D viewMap2D = viewMap as ViewMap2D;
			if (viewMap2D != null) {
				foreach (MultiSelectionModification selectionModification in this.transformableObjects) {
					IShowMeasureLinesProvider showMeasureLinesProvider = selectionModification.TransformableObject as IShowMeasureLinesProvider;
					if (showMeasureLinesProvider != null && showMeasureLinesProvider.ShowMeasure) {
						viewMap2D.HideHooksAndViewButtons(selectionModification.TransformableObject);
						showMeasureLinesProvider.ShowMeasure = false;
						this.document.DisableAllViewMans(ViewManEnableToggleFlags.AccumulateUpdates);
						this.document.ViewManRemove(selectionModification.TransformableObject, false);
						this.document.ViewManInsert(selectionModification.TransformableObject, false);
						this.document.EnableAllViewMans(true);
						viewMap2D.UpdateView(ViewUpdateReason.InvalidateView, viewMap2D);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// With FinishOnMouseUp, the release point plus externalOffset is transferred directly,
		/// bypassing the base mouse-up handling.
		/// </summary>
		public override Result OnMouseUp(object sender, MouseEventArgs e, IViewMapGeo viewMap, ContextMenuStrip contextMenu) {
			if (this.finishOnMouseUp) {
				this.currentPoint += this.externalOffset;
				return this.TransferPoint(this.currentPoint);
			}
			return base.OnMouseUp(sender, e, viewMap, contextMenu);
		}

		/// <summary>
		/// Does nothing until a start point exists, because ComputeTranslation would return early
		/// anyway.
		/// </summary>
		public void InitializeConstrainPoint(Vector3 point) {
			if (this.startPoint != null)
				this.ComputeTranslation(point);
		}

		/// <summary>
		/// Gives a null entry a copy of the tool's current point. Otherwise it returns the entry's
		/// origin plus the translation, passed through that entry's constraints. Example: origin
		/// (1,0,0) and translation (2,3,0) give (3,3,0) before constraints.
		/// </summary>
		public Vector3 GetCurrentPoint(MultiSelectionModification selectionModification) {
			if (selectionModification == null)
				return new Vector3(this.currentPoint);
			Vector3 currentPoint = selectionModification.MutationOrigin + this.translation;
			selectionModification.ToolConstraintStack.ConstrainPoint(this, ref currentPoint);
			return currentPoint;
		}

		/// <summary>
		/// Exact flag test, so other flag bits do not affect the result.
		/// </summary>
		public bool WithReferencePoint {
			get { return (this.toolMoveFlags & ToolMoveFlags.WithReferencePoint) == ToolMoveFlags.WithReferencePoint; }
		}

		public MultiSelectionModificationList MultiSelection {
			get { return this.transformableObjects; }
		}

		/// <summary>
		/// When set, ComputeTranslation measures from the previous point instead of the start
		/// point, and OnMouseMove moves the objects on every move.
		/// </summary>
		public bool MoveInstantly { get; set; }
		public virtual Vector3 StartPoint { get { return this.startPoint; } }
		public Vector3 Translation { get { return this.translation; } }
		/// <summary>
		/// Rebuilds currentPoint from start point plus translation, then recomputes the translation
		/// so the new lock zeroes its component, pushes the locks into every entry's axis
		/// constraint and sets the current point. Example with zero toggle offset: translation
		/// (2,3,0), then locking X gives (0,3,0).
		/// </summary>
		public bool DisableX {
			get { return this.disableX; }
			set {
				this.disableX = value;
				if (this.startPoint != null)
					this.currentPoint.CopyValuesFrom(this.startPoint + this.translation);
				this.ComputeTranslation(this.currentPoint);
				this.UpdateToolConstraintAxis();
				if (this.startPoint != null)
					this.SetCurrentPoint(this.startPoint + this.translation, false);
			}
		}
		/// <summary>
		/// Same sequence as DisableX, for the Y component.
		/// </summary>
		public bool DisableY {
			get { return this.disableY; }
			set {
				this.disableY = value;
				if (this.startPoint != null)
					this.currentPoint.CopyValuesFrom(this.startPoint + this.translation);
				this.ComputeTranslation(this.currentPoint);
				this.UpdateToolConstraintAxis();
				if (this.startPoint != null)
					this.SetCurrentPoint(this.startPoint + this.translation, false);
			}
		}
		/// <summary>
		/// Same sequence as DisableX, for the Z component; the constructor sets it in top views.
		/// </summary>
		public bool DisableZ {
			get { return this.disableZ; }
			set {
				this.disableZ = value;
				if (this.startPoint != null)
					this.currentPoint.CopyValuesFrom(this.startPoint + this.translation);
				this.ComputeTranslation(this.currentPoint);
				this.UpdateToolConstraintAxis();
				if (this.startPoint != null)
					this.SetCurrentPoint(this.startPoint + this.translation, false);
			}
		}
		public int SelectedIndex { get; private set; }

		private bool ShowOptionsControl { get { return (this.toolMoveFlags & ToolMoveFlags.ShowOptionsControl) == ToolMoveFlags.ShowOptionsControl; } }
		private bool finishOnMouseUp { get { return (this.toolMoveFlags & ToolMoveFlags.FinishOnMouseUp) == ToolMoveFlags.FinishOnMouseUp; } }
		private bool removeSelectionOnAbort { get { return (this.toolMoveFlags & ToolMoveFlags.RemoveSelectionOnAbort) == ToolMoveFlags.RemoveSelectionOnAbort; } }
		/// <summary>
		/// Applies the full translation (lastPos is zero) with undo.
		/// </summary>
		protected virtual void MoveSelectedObjects() {
			this.MoveSelectedObjects(new Vector3(), true);
		}
		/// <summary>
		/// Images are made visible before moving. A single object with a near-zero translation is
		/// not moved, but the finally block still clears the cursor.
		/// </summary>
		protected virtual void MoveSelectedObjects(Vector3 lastPos, bool undo = true) {
			foreach (MultiSelectionModification selectionModification in this.transformableObjects) {
				BaseImage baseImage = selectionModification.TransformableObject as BaseImage;
				if (baseImage != null)
					baseImage.Visible = true;
			}

			try {
				// Only the single-object reference-point branch measures relative to lastPos and
				// runs the object's constraint stack; the other single-object path moves by the
				// raw translation.
				if (this.transformableObjects.Count == 1) {
					if (this.translation.LengthSquared.NearZero())
						return;
					Vector3 objectTranslation, targetPoint;
					if (this.WithReferencePoint) {
						objectTranslation = new Vector3(this.translation - lastPos);
						targetPoint = this.transformableObjects[0].MutationOrigin + objectTranslation;
						this.lastCurrentPoint.CopyValuesFrom(this.transformableObjects[0].MutationOrigin);
						this.transformableObjects[0].ToolConstraintStack.ConstrainPoint(this, ref targetPoint);
						objectTranslation = targetPoint - this.transformableObjects[0].MutationOrigin;
						this.document.MoveObject(this.transformableObjects[0].TransformableObject, objectTranslation, undo);
					} else
						this.document.MoveObject(this.transformableObjects[0].TransformableObject, this.translation, undo);
				} else {
					// Each object's target is constrained separately, so objects may end up with
					// different translations; all of them are moved in one MoveObjects call.
					// lastCurrentPoint ends up holding the last entry's origin.
					BaseObjectCollList objects = new BaseObjectCollList(this.transformableObjects.Count);
					Vector3List translations = new Vector3List(this.transformableObjects.Count);
					foreach (MultiSelectionModification selectionModification in this.transformableObjects) {
						Vector3 objectTranslation = new Vector3(this.translation);
						Vector3 targetPoint = selectionModification.MutationOrigin + objectTranslation;
						this.lastCurrentPoint.CopyValuesFrom(selectionModification.MutationOrigin);
						selectionModification.ToolConstraintStack.ConstrainPoint(this, ref targetPoint);
						objectTranslation = targetPoint - selectionModification.MutationOrigin;
						objects.Add(selectionModification.TransformableObject);
						translations.Add(objectTranslation);
					}
					this.document.MoveObjects(objects, translations, undo);
				}
			}
			finally { this.UpdateAllViews(ViewUpdateReason.ClearCursor); }
		}

		/// <summary>
		/// Tool-wide axis locks, read by ComputeTranslation and copied into the per-object axis
		/// constraints.
		/// </summary>
		private bool disableX, disableY, disableZ;
		/// <summary>
		/// Null until it is derived from the selection or taken from the first click; many members
		/// do nothing while it is null.
		/// </summary>
		private Vector3 startPoint;
		/// <summary>
		/// The point the next live-move step is measured from; ComputeTranslation overwrites it on
		/// each call.
		/// </summary>
		private Vector3 lastStartPoint = new Vector3();
		/// <summary>
		/// An existing axis constraint is reset to the current locks, including when all axes are
		/// unlocked.
		/// </summary>
		private void UpdateToolConstraintAxis() {
			foreach (MultiSelectionModification selectionModification in this.transformableObjects) {
				if (selectionModification.ToolConstraintStack != null) {
					// Entries that had no axis lock at construction have no ToolConstraintAxis yet
					// and get a new one here.
					ToolConstraintAxis toolConstraintAxis = selectionModification.ToolConstraintStack.Peek(typeof(ToolConstraintAxis)) as ToolConstraintAxis;
					if (toolConstraintAxis != null) {
						toolConstraintAxis.Reset(this.disableX, this.disableY, this.disableZ);
					} else
						selectionModification.ToolConstraintStack.Push(new ToolConstraintAxis(this.disableX, this.disableY, this.disableZ));
				}
			}
		}

		// this method ignores a change of a length unit ! therefore the cached unit must be converted before this method is called !
		private void ComputeTranslation(Vector3 currentPoint) {
			// Without a start point the translation keeps its old value.
			if (this.startPoint == null)
				return;
			// Without MoveInstantly the result is the total offset from the start point; with it,
			// only the step since the last call. Example: start (0,0,0), previous point (1,0,0),
			// current (3,0,0) gives (3,0,0) or (2,0,0), plus ToggleOffset.
			Vector3 moveVector = currentPoint - (!this.MoveInstantly ? this.startPoint : this.lastStartPoint);
			this.translation.CopyValuesFrom(moveVector + this.ToggleOffset);
			if (this.disableX)
				this.translation.x = 0d;
			if (this.disableY)
				this.translation.y = 0d;
			if (this.disableZ)
				this.translation.z = 0d;
			// Recorded on every call, so the next live-move step starts here.
			this.lastStartPoint.CopyValuesFrom(currentPoint);
		}

		public override Result OnKeyDown(object sender, KeyEventArgs e, IViewMapGeo viewMap) {
			if (e.KeyCode == Keys.I) {
				this.SelectedIndex = this.transformableObjects.Count == this.SelectedIndex + 1 ? 0 : this.SelectedIndex + 1;
				if (viewMap is ViewMap2D) {
					base.UpdateSnapInfo();
					viewMap.UpdateView(ViewUpdateReason.ReplaceCursor, viewMap);
				}
			} else if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.Return) {
				foreach (MultiSelectionModification selectionModification in this.transformableObjects) {
					IShowMeasureLinesProvider showMeasureLinesProvider = selectionModification.TransformableObject as IShowMeasureLinesProvider;
					if (showMeasureLinesProvider != null)
						showMeasureLinesProvider.ShowMeasure = true;
				}
			}
			return base.OnKeyDown(sender, e, viewMap);
		}

		/// <summary>
		/// Only images whose visibility differs are changed; each is removed from and reinserted
		/// into the view managers so the views show the new state.
		/// </summary>
		private void HideSelectedObjects(bool visible) {
			foreach (MultiSelectionModification selectionModification in this.transformableObjects) {
				BaseImage baseImage = selectionModification.TransformableObject as BaseImage;
				if (baseImage != null && baseImage.Visible != visible) {
					baseImage.Visible = visible;
					this.document.ViewManRemove(baseImage, true);
					this.document.ViewManInsert(baseImage, true);
				}
			}
		}
	}
}
