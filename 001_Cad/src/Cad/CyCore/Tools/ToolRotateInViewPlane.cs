/*
 * Rotates the selected objects that allow view-plane rotation about the normal of a 2D view. The
 * reference and base-axis points are held in the view manager's 2D coordinates. The constructor
 * takes the axis from the view transform and, without a reference point, centres the rotation on
 * the objects' 2D outline bounds. TransferPoint moves through reference point, base-axis point and
 * final angle, converting to world coordinates only to compute the angle or apply the rotation.
 * With RotateInstantly set, mouse moves rotate the document step by step, and the final click
 * applies only the remaining difference.
 */
using Cad.CyCore.Collections;
using Cad.CyCore.Cursors;
using Cad.CyCore.Graphics2D;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyMath;
using Cad.CyMath.Geo2D;

using Cad.CyUtil;
using Cad.CyCore.V2D;
using System.Windows.Forms;

namespace Cad.CyCore.Tools
{
	public class ToolRotateInViewPlane : Tool, IRotationTool, IRefPointTool
	{
		#region Fields (6)

		/// <summary>
		/// Reference point in view-manager coordinates; null until the bounds centre or the first
		/// click sets it.
		/// </summary>
		private Vector2 startPoint;
		/// <summary>
		/// Base-axis point in view-manager coordinates; null while the tool still waits for it.
		/// </summary>
		private Vector2 endPoint;
		/// <summary>
		/// World rotation axis: the view transform's Z axis, flipped for section views facing −Y.
		/// </summary>
		private readonly Vector3 axis;
		/// <summary>
		/// Unit 2D zero-angle direction, (1,0) at first; its values are overwritten once the
		/// base-axis point is known.
		/// </summary>
		private readonly Vector2 baseAxis;
		private double angle;
		protected BaseObjectCollList transformableObjects = new BaseObjectCollList();
        #endregion Fields

        #region Constructors (1)

        public ToolRotateInViewPlane(Document doc, BFoil foil, IView view, bool withReferencePoint) 
			: base(doc, foil, null, null, Tool.ExclusiveMode.Exclusive)
		{
			restrictToWorkingPlane = false;
			// OnMouseMove ignores moves in any view map other than the start one.
			restrictToStartViewMap = true;
			((Form)startViewMap.View).Cursor = System.Windows.Forms.Cursors.Default;
			
			foreach (BaseObject item in doc.SelectedObjects)
			{
				if (item.IsMutableBy(Modifications.RotateInViewPlane))
					transformableObjects.Add(item);
			}

            // rotation axis
            ViewMap2D vm = view.ViewMap as ViewMap2D;
            if (vm == null)
                throw new BaseInvalidOperationException("This rotation tool is restricted to 2D-Views.");
            // The view's Z axis is copied, so the axis is its own vector.
            axis = new Vector3(vm.ViewMan2D.Transform.ZAxis);

            // A section view whose Z axis is (0,-1,0) rotates about (0,1,0) instead.
            if (vm.ViewMan2D is ViewManSection && axis.NearEqual(new Vector3(0.0, -1.0, 0.0)))
                axis.Invert();
            // base axis
            baseAxis = new Vector2(1.0, 0.0);
			
			// Without a reference point, the centre of the 2D outline bounds is used and the end
			// point is set 0.1 to the right. This gives a base axis of (0.1,0) normalised to
			// (1,0), so with both points set the next click finishes.
			if (!withReferencePoint)
			{
				V2DBoundingBox box = new V2DBoundingBox();
				foreach (BaseObject item in transformableObjects)
				{
					ViewMap2D vm2 = currentViewMap as ViewMap2D;
					if (vm2 != null)
					{
						Poly2 poly = item.GetPoly2D(vm2.ViewMan as ViewMan2D);
						foreach (Vector2 v in poly.Points)
							box.Add(v);
					}
				}
				
				// If no outline contributed, neither a cursor nor the options control is created
				// here.
				if (!box.IsEmpty)
				{
					//reference point is the center of the bounding box
					startPoint = box.GetCenter();
					endPoint = new Vector2(startPoint);
					endPoint.x += 0.1;
					baseAxis.CopyValuesFrom(endPoint - startPoint);
					baseAxis.Normalize();
					cursor = new CursorRotateInViewPlane(this);
					optionsControl = new ToolRotateOptionsControl(this);
				}
			}
			else
			{
				// Only a requested reference point reaches this branch, so the cross-wire cursor
				// is the one used.
				if (!withReferencePoint)
				{
					cursor = new CursorStandard(this, CursorStandard.CursorType.RubberLine);
				}
				else
				{
					cursor = new CursorStandard(this, CursorStandard.CursorType.CrossWire);
				}
			}
		}

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Applies the full stored angle if the tool was not aborted and the base class reports
        /// Done, for example after the options control's OK button.
        /// </summary>
        public override Tool.Result Finish(bool aborted)
		{
			Result res = base.Finish(aborted);
			if (!aborted && res == Result.Done)
				PerformRotation(angle);

			return res;
		}

		protected override Tool.Result TransferPoint(Vector3 point)
		{
			base.TransferPoint(point);

			ViewMap2D vm = startViewMap as ViewMap2D;
			// Points can be mapped to 2D coordinates only through a 2D start view.
			if (vm == null)
				return Result.Abort;

			if (startPoint == null)
			{
				// First click: the reference point is stored in view-manager coordinates, and a
				// rubber line then shows the base axis.
				startPoint = vm.WCtoViewManC(currentPoint);
				UpdateAllViews(ViewUpdateReason.ClearCursor); //erase after using reference point for dynamic drawing
				cursor = new CursorStandard(this, CursorStandard.CursorType.RubberLine);
				UpdateAllViews(ViewUpdateReason.DrawCursor);
				return Result.GoOn;
			}
			else if (endPoint == null)
			{
				// Second click: the base axis becomes the unit direction to this point. Selected
				// images are hidden during rotation, and the rotation cursor and options control
				// take over.
				endPoint = new Vector2(vm.ViewMan2D.WCtoViewManC(currentPoint));
				baseAxis.CopyValuesFrom(endPoint - startPoint);
				baseAxis.Normalize();

				UpdateAllViews(ViewUpdateReason.ClearCursor); //erase after using reference point for dynamic drawing
				cursor = new CursorRotateInViewPlane(this);
				optionsControl = new ToolRotateOptionsControl(this);
				ShowStartPicture(false);
				UpdateAllViews(ViewUpdateReason.DrawCursor);
				return Result.GoOn;
			}
			else
			{
				// Third click: with RotateInstantly the objects already carry the previous angle,
				// so only the difference is applied; for example, 0.5 rad before and 0.6 now
				// rotates by 0.1. Otherwise the full angle is applied.
				double previousAngle = angle;
				angle = CalculateAngle(point);
				PerformRotation(RotateInstantly ? angle - previousAngle : angle);
				return Result.Done;
			}
		}

		/// <summary>
		/// Sets the StatusbarText of the main window.
		/// </summary>
		public override void SetStatusbarText()
		{
			if (startPoint == null)
			{
				Application.StatusbarText = ResourceHelper.GetString("strReferencePoint");
			}
			else if (endPoint == null)
			{
				Application.StatusbarText = ResourceHelper.GetString("strBaseAxis");
			}
			else  //both reference point and  base-axis point have already been fixed
			{
				double sAngle = CyMath.Util.Round(
					CyMath.Util.RadiansToDegrees(angle), 1);
				Application.StatusbarText = string.Format(
					"{0}: {1} °", ResourceHelper.GetString("strStatusToolAngle"), sAngle);
			}
		}

		public override void OnDeactivate(Tool.Result result)
		{
			base.OnDeactivate(result);
			// Images hidden after the base-axis point are shown again whatever the result.
			this.ShowStartPicture(true);
		}

		public override Tool.Result OnMouseMove(object sender, 
			MouseEventArgs e, IViewMapGeo viewMap)
		{
			if (restrictToStartViewMap && startViewMap != viewMap)
				return Result.GoOn;

			// Instantly rotation
			if(RotateInstantly)
			{
				// Instant rotation runs before the base handler, applies only the change since the
				// last move, and passes false as the last RotateObjects argument.
				double currentAngle = angle;
				angle = CalculateAngle(currentPoint);
				PerformRotation(angle - currentAngle, false);
			}

			Result res = base.OnMouseMove(sender, e, viewMap);
			// No instantly rotation
			if(!RotateInstantly)
				angle = CalculateAngle(currentPoint);

			// set current angle in options panel
			ToolRotateOptionsControl rotOptionsControl = 
				optionsControl as ToolRotateOptionsControl;
			if (rotOptionsControl != null)
				rotOptionsControl.CurrentAngle = angle;

			return res;
		}

		/// <summary>
		/// Sets the current rotation angle in radians.
		/// </summary>
		/// <value>The angle.</value>
		public double CurrentAngle
		{
			set
			{
				// Values within NearEqual tolerance are ignored, so repeated values do not refresh
				// the status bar.
				if (!Util.NearEqual(angle, value))
				{
					angle = value;
					SetStatusbarText();
				}
			}
		}

		/// <summary>
		/// Gets the refPoint.
		/// </summary>
		/// <value>The refPoint.</value>
		public Vector3 RefPoint
		{
			get
			{
				// Converts the 2D reference point to world coordinates; returns null before it is
				// set or without a 2D start view.
				if (startViewMap != null && startPoint != null)
				{
					ViewMap2D vm = startViewMap as ViewMap2D;
					if (vm != null)
					{
						return vm.ViewManCtoWC(startPoint);
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the axis.
		/// </summary>
		/// <value>The axis.</value>
		public Vector3 Axis
		{
			get { return axis; }
		}

		/// <summary>
		/// Gets the baseAxis2D.
		/// </summary>
		/// <value>The baseAxis.</value>
		public Vector2 BaseAxis2D
		{
			get { return baseAxis; }
		}

		/// <summary>
		/// Gets the startPoint.
		/// </summary>
		/// <value>The startPoint.</value>
		public Vector2 StartPoint2D
		{
			get { return startPoint; }
		}

		public BaseObjectCollList TransformableObjects
		{
			get
			{
				return this.transformableObjects;
			}
		}

        /// <summary>
        /// When true, mouse moves rotate the document live and the final click applies only the
        /// remaining difference.
        /// </summary>
        public bool RotateInstantly { get; set; }

        public double CalculateAngle(Vector3 point)
		{
			// Both stored points are converted to world space, with startPoint standing in for a
			// missing endPoint. ToolRotate.CalculateRotationAngle then measures the angle about
			// the view axis.
			if (startPoint == null || baseAxis == null)
				return 0.0;

			ViewMap2D vm = startViewMap as ViewMap2D;
			if (vm == null)
				return 0.0;

			Vector3 endPointWC = vm.ViewManCtoWC(endPoint ?? startPoint);
			Vector3 startPointWC = vm.ViewManCtoWC(startPoint);

			Vector3 baseAxis3D = endPointWC - startPointWC;
			baseAxis3D.Normalize();

			return ToolRotate.CalculateRotationAngle(startPointWC, point, axis, baseAxis3D);
		}

        #endregion Methods

		private void PerformRotation(double angle, bool leaveCursor = true)
		{
			// Steps smaller in magnitude than double.Epsilon are skipped. Top and plan view
			// managers receive the negated angle.
			if (Util.Abs(angle) < double.Epsilon)
				return;

			ViewMap2D vm = startViewMap as ViewMap2D;
			if (vm == null)
				return;

			// The 2D reference point is converted to world coordinates for the document.
			Vector3 startPt = vm.ViewManCtoWC(startPoint);

			if (startViewMap.ViewMan is ViewManTopView || startViewMap.ViewMan is ViewManPlan)
				document.RotateObjects(
					transformableObjects,
					startPt,
					axis,
					-angle,
                    leaveCursor);
			else
				document.RotateObjects(
					transformableObjects,
					startPt,
					axis,
					angle,
                    leaveCursor);

			UpdateAllViews(ViewUpdateReason.ClearCursor); //erase after using reference point for dynamic drawing
		}

		private void ShowStartPicture(bool visible)
		{
			foreach (IBaseObject bo in Document.SelectedObjects)
			{
				BaseImage img = bo as BaseImage;
				// Only images whose visibility differs are touched, so repeated calls change
				// nothing more.
				if (img != null && img.Visible != visible)
				{
					img.Visible = visible;
					// change of visibility must be propagated to view managers
					this.document.ViewManRemove(img, true);
					this.document.ViewManInsert(img, true);
				}
			}
		}
	}
}
