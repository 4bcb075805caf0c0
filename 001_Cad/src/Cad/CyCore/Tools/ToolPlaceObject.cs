/*
 * Places copies of a template object in the document, one per picked point, while the cursor
 * previews the object. The mouse wheel or the Angle property turns the object about Z in steps.
 * Each TransferPoint clones the template, moves the clone so the reference point lands on the
 * constrained pick, rotates it and inserts it as one undo entry. For meshes, a list of snap
 * candidates is built once from the mutation origin, the mesh's own snap points and its bounds,
 * and ToggleInputMode cycles through them. Changing drop mode or floor height rebuilds the
 * constraint stack.
 */
using System.Collections.Generic;
using Cad.CyCore.Cursors;
using static Cad.CyCore.Document;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.Graphics3D;
using Cad.CyCore.UndoRedo;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.IO;
using Cad.CyVisu.Public;
using Cad.CyCore.Resources;
using Cad.MiveTro;

namespace Cad.CyCore.Tools
{
	public class ToolPlaceObject : ToolOnePoint
	{
		/// <summary>
		/// Index into snapPoints of the candidate now used as reference point; wraps to 0 in
		/// ToggleInputMode.
		/// </summary>
		private int snapPointIndex;
		/// <summary>
		/// Updated in place with CopyValuesFrom, so holders of the instance returned by
		/// ReferencePoint see each change.
		/// </summary>
		private readonly Vector3 referencePoint = new Vector3();
		/// <summary>
		/// Stays empty unless the object is a BMeshObject with non-empty world bounds.
		/// </summary>
		private readonly Vector3List snapPoints = new Vector3List();
		protected BaseObject dragObject;
		protected double angle;
		/// <summary>
		/// Default wheel step of 15 degrees, held in radians; ReadSettings may replace it.
		/// </summary>
		protected double angleStep = Util.DegreesToRadians(15);
		public static Dictionary<IFileTypeCategory, System.Type> SpecializedToolTypes = new Dictionary<IFileTypeCategory, System.Type>();

		
		#region Constructor/Destructor

		public ToolPlaceObject(BaseObject baseObject, Document document, BFoil foil, string undoText, ExclusiveMode exclusiveMode) :
				base(document, foil, undoText, null, exclusiveMode)
		{
			// Turns wheel handling on; IsProcessingMouseWheel also requires an options control.
			flags |= ToolFlags.ProcessingMouseWheel;
			// Stored angle and step replace the defaults before the options control is created.
			ReadSettings();
			CreateOptionsControl();
			this.cursor = new CursorBaseObject(this, baseObject, baseObject.GetMutationOrigin(Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ));
			this.dragObject = baseObject;
			restrictToWorkingPlane = false;
			// The object may supply its own movement constraint, which then filters every picked
			// point.
			ToolConstraint tc = baseObject.GetMutationConstraint(this, Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ);
			if (tc != null)
				this.ToolConstraintStack.Push(tc);

			if (baseObject is BMeshObject)
			{
				// The visualization's world bounds supply the extra snap candidates.
				ISceneNode vo = (baseObject as BConstructionalElement).GetVisualizationObject();
				if (vo != null)
				{
					IBounds bounds = vo.WorldBounds;
					if (bounds != null && !bounds.Empty)
					{
						Vector3 boxMin = bounds.BoxMin;
						Vector3 boxMax = bounds.BoxMax;
						Vector3 sphereCenter = bounds.SphereCenter;
						// Index 0 is the mutation origin, so the first reference point matches the
						// origin the cursor was built with; mesh snap points and then the eight
						// box corners follow.
						snapPoints.Add(baseObject.GetMutationOrigin(Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ));
						vo.ExtractSnapPoints(snapPoints, true);
						snapPoints.Add(new Vector3(boxMin.x, boxMin.y, boxMin.z));
						snapPoints.Add(new Vector3(boxMax.x, boxMin.y, boxMin.z));
						snapPoints.Add(new Vector3(boxMax.x, boxMax.y, boxMin.z));
						snapPoints.Add(new Vector3(boxMin.x, boxMax.y, boxMin.z));
						snapPoints.Add(new Vector3(boxMin.x, boxMin.y, boxMax.z));
						snapPoints.Add(new Vector3(boxMax.x, boxMin.y, boxMax.z));
						snapPoints.Add(new Vector3(boxMax.x, boxMax.y, boxMax.z));
						snapPoints.Add(new Vector3(boxMin.x, boxMax.y, boxMax.z));
						// Six more points, each made from the bounding sphere center with one
						// coordinate taken from the box minimum or maximum.
						snapPoints.Add(new Vector3(sphereCenter.x, sphereCenter.y, boxMin.z));
						snapPoints.Add(new Vector3(sphereCenter.x, sphereCenter.y, boxMax.z));
						snapPoints.Add(new Vector3(sphereCenter.x, boxMin.y, sphereCenter.z));
						snapPoints.Add(new Vector3(sphereCenter.x, boxMax.y, sphereCenter.z));
						snapPoints.Add(new Vector3(boxMin.x, sphereCenter.y, sphereCenter.z));
						snapPoints.Add(new Vector3(boxMax.x, sphereCenter.y, sphereCenter.z));
							
						snapPointIndex = 0;
						// Without candidates the reference point keeps its default value.
						referencePoint.CopyValuesFrom(snapPoints[0]);
					}
				}
			}
			adjustAtObjectFlags = SnapOnObjectFlags.SnapOnObjects;
		}

		#endregion


		#region ToolOnePoint implementation

		protected override void CreateOptionsControl()
		{
			// Created only when settings enable an options control for this tool type; otherwise
			// optionsControl stays null.
			if (Application.Settings.Tool.ShowOptionsControl(GetType()))
				optionsControl = new ToolPlaceOptionsControl(this);
		}

		#endregion


		#region Properties

		public Vector3 ReferencePoint
		{
			get { return referencePoint; }
		}

		public double Angle
		{
			get { return angle; }
			set
			{
				// delta holds the old angle; the cursor gets the new angle and the signed change,
				// e.g. going from 0.2 to 0.5 it receives 0.5 and 0.3.
				double delta = this.angle;
				angle = Util.NormalizeAngle(value);
				CursorBaseObject cursor = this.cursor as CursorBaseObject;
				if (cursor != null)
					cursor.OnAngleChanged(angle, angle - delta);
			}
		}

		public double AngleStep
		{
			get { return angleStep; }
			set { angleStep = value; }
		}

		/// <summary>
		/// For objects that are not meshes the getter returns the enum default and the setter does
		/// nothing.
		/// </summary>
		public DropMode CurrentDropMode
		{
			get
			{
				BMeshObject bMesh = dragObject as BMeshObject;
				if (bMesh != null)
					return bMesh.Props.DropMode;
				return default(DropMode);
			}
			set
			{
				BMeshObject bMesh = dragObject as BMeshObject;
				if (bMesh != null)
				{
					bMesh.Props.DropMode = value;
					// The constraint depends on the drop mode, so the whole stack is cleared and
					// rebuilt from the mesh, dropping any other constraint on it.
					ToolConstraintStack.Clear();
					ToolConstraint tc = bMesh.GetMutationConstraint(this, Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ);
					if (tc != null)
						ToolConstraintStack.Push(tc);
				}
			}
		}
		public double CurrentHeightFloor
		{
			get
			{
				BMeshObject bMesh = dragObject as BMeshObject;
				if (bMesh != null)
					return bMesh.Props.CalculateFloorHeight(bMesh.Props.ShiftByHalfHeight(new Vector3(currentPoint)), foil);
				return 0;
			}
			set
			{
				BMeshObject bMesh = dragObject as BMeshObject;
				if (bMesh != null)
				{
					bMesh.Props.HeightFloor = value;
					ToolConstraintStack.Clear();
					ToolConstraint tc = bMesh.GetMutationConstraint(this, Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ);
					if (tc != null)
						ToolConstraintStack.Push(tc);
				}
			}
		}
		#endregion

		#region Methods

		public override bool IsProcessingMouseWheel
		{
			get
			{
				// Wheel input is claimed only when an options control exists.
				return optionsControl != null && base.IsProcessingMouseWheel;
			}
		}

		public override void ToggleInputMode()
		{
			// With one candidate or none, the base toggle behavior applies.
			if (snapPoints.Count > 1)
			{
				snapPointIndex++;
				if (snapPointIndex >= snapPoints.Count)
					snapPointIndex = 0;
				Vector3 newReferencePoint = new Vector3(snapPoints[snapPointIndex]);
				// The candidate is turned by the negative angle about Z before use as reference
				// point.
				if (!Util.NearZero(angle))
					newReferencePoint.RotateZ(-angle);
				referencePoint.CopyValuesFrom(newReferencePoint);

				// The cursor is cleared before and redrawn after the reference point changes.
				UpdateAllViews(ViewUpdateReason.ClearCursor);
				CursorBaseObject cbo = this.cursor as CursorBaseObject;
				if (cbo != null)
					cbo.ReferencePoint.CopyValuesFrom(newReferencePoint);
				UpdateAllViews(ViewUpdateReason.DrawCursor);
			}
			else
				base.ToggleInputMode();
		}

		protected override Result TransferPoint(Vector3 point)
		{
			base.TransferPoint(point);
			// The template stays untouched; each click inserts a new clone, and GoOn keeps the
			// tool ready for the next one.
			BaseObject drag = CloneDragObject();
			// View updates are held off during move, rotate and insert, and are re-enabled in
			// finally only if this call disabled them.
			bool viewMansDisabled = document.DisableAllViewMans(drag.ViewManUpdateFlags);
			try
			{
				Vector3 reference = new Vector3(referencePoint);
				if (ToolConstraintStack != null)
					ToolConstraintStack.ConstrainPoint(this, ref point);

				Vector3 delta = point - reference;
				// Moves are skipped when the squared length is below 1e-10, that is, a length
				// under 1e-5.
				if (delta.LengthSquared > 1.0000000000000002e-10)
					drag.Move(delta, false);
				if (!Util.NearZero(angle))
				{
					BMeshObject mesh = drag as BMeshObject;
					// Rotates about the clone's transformation origin as it stands after the move.
					if (mesh != null)
						mesh.Rotate(drag.Transformation.Matrix.Origin, Vector3.unitZ, angle, false);
					else
						drag.Rotate(drag.Transformation.Matrix.Origin, Vector3.unitZ, angle, false);
				}
				// The insertion is recorded as a single undo entry.
				document.DocUndoManager.OpenEntry(UndoManager.UndoType.Inserted, ResourceHelper.GetString("strMeshObjectSingular"));
				document.Insert(drag, foil, UndoMode.CreateItem);
				document.DocUndoManager.CloseEntry();
			}
			finally
			{
				if (viewMansDisabled)
					document.EnableAllViewMans(true);
			}
			return Result.GoOn;
		}

		public override Vector3 ToggleOffset
		{
			get
			{
				// The base offset is rotated only when both the angle and the offset are nonzero,
				// and a copy is rotated so the base vector stays unchanged.
				Vector3 offset = base.ToggleOffset;
				if (offset != null)
				{
					if (!Util.NearZero(angle))
					{
						if (!Util.NearZero(offset.x) || !Util.NearZero(offset.y) || !Util.NearZero(offset.z))
						{
							offset = new Vector3(offset);
							// Symbol offsets turn by the negative angle and other objects by the
							// positive angle; in a 2D view that is not a top view, the offset is
							// turned about world Z mapped into view coordinates and then converted
							// back.
							if (dragObject is BSymbol)
							{
								ViewMan2D vm = CurrentViewMap.ViewMan as ViewMan2D;
								if (vm != null && !(vm is ViewManTopView))
								{
									Vector3 zAxisViewManC = new Vector3(0.0, 0.0, 1.0);
									zAxisViewManC = vm.WCtoViewManC(zAxisViewManC);
									offset = vm.WCtoViewManC(offset);
									Matrix4 rot = new Matrix4();
									rot.InitAxisRotated(zAxisViewManC, -angle);
									offset.Transform(rot);
									offset = vm.ViewManCtoWC(offset);
								}
								else
									offset.RotateZ(-angle);
							}
							else
								offset.RotateZ(angle);
						}
					}
				}
				return offset;
			}
		}

		public override Tool.Result OnMouseWheel(object sender, System.Windows.Forms.MouseEventArgs e, IViewMapGeo viewMap)
		{
			// A positive delta raises the angle by one step; zero or negative lowers it.
			if (e.Delta > 0)
				angle += angleStep;
			else
				angle -= angleStep;
			angle = Util.NormalizeAngle(angle);
			ToolPlaceOptionsControl ctrl = optionsControl as ToolPlaceOptionsControl;
			if (ctrl != null)
			{
				// The options control is kept in sync with the new angle and step.
				ctrl.CurrentAngle = angle;
				ctrl.CurrentAngleStep = angleStep;
			}
			else
				return base.OnMouseWheel(sender, e, viewMap);

			// The cursor gets the signed step rather than the change left after normalization.
			CursorBaseObject cursor = this.cursor as CursorBaseObject;
			if (cursor != null)
				cursor.OnAngleChanged(angle, e.Delta > 0 ? angleStep : -angleStep);
			UpdateAllViews(ViewUpdateReason.ReplaceCursor);
			return base.OnMouseWheel(sender, e, viewMap);
		}

		public override Tool.Result OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e, IViewMapGeo viewMap)
		{
			Tool.Result ret = base.OnMouseMove(sender, e, viewMap);
			ToolPlaceOptionsControl ctrl = optionsControl as ToolPlaceOptionsControl;
			if (ctrl != null)
			{
				BMeshObject bMesh = dragObject as BMeshObject;
				if (bMesh != null)
					ctrl.CurrentHeightFloor = bMesh.Props.CalculateFloorHeight(currentPoint, foil);
			}
			return ret;
		}

		protected virtual BaseObject CloneDragObject()
		{
			// Virtual so subclasses can supply the copy that TransferPoint inserts.
			return (BaseObject)dragObject.Clone();
		}

		#endregion

		#region Helper

		private void ReadSettings()
		{
			// Settings are looked up per tool; Angle and AngleStep are applied only when present
			// and non-null, and are cast to double.
			string optionsPath = GlobalConfig.GetCategoryName(CyConfigCategoryType.Tool, this);
			CyConfigCategory category = GlobalConfig.Categories[optionsPath];
			if (category != null)
			{
				CyConfigOption option = category.Options["Angle"];
				if (option != null && option.Value != null)
					this.angle = (double)option.Value;
				option = category.Options["AngleStep"];
				if (option != null && option.Value != null)
					this.angleStep = (double)option.Value;
			}
		}
		#endregion
	}
}
