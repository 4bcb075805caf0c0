namespace Cad.CyCore.Tools
{
	using System;
	using Cad.CyCore;
	using Cad.CyMath;
	using Cad.CyMath.Geo3D;
	using System.Windows.Forms;
	using Tools;
	using Cad.CyCore.Graphics3D;
	using Cad.CyMath.Geo2D;
	using Cad.CyCore.Cursors;
	using Cad.MiveTro;

	/// <summary>
	/// Summary description for ToolRotateView.
	/// </summary>
	internal sealed class ToolRotateView : Tool
	{
		#region Private Member
		/// <summary>
		/// The point the camera turns around with the angle buttons, about the Z axis; fixed for
		/// the life of the tool.
		/// </summary>
		private readonly Vector3 center;
		private readonly Vector3 camPos;
		/// <summary>
		/// Distance from the camera to the picked plane along the view direction;
		/// MoveCamToStandardPos reads it as the previous distance and overwrites it.
		/// </summary>
		private double DistMouse3D;
		/// <summary>
		/// Stays null until a plane arrives through OnDataReceived; SetDistance returns early while
		/// it is null.
		/// </summary>
		private Cad.CyMath.Plane plane;
		#endregion Private Member

		/// <summary>
		/// Initializes a new instance of the ToolRotateView class.
		/// </summary>
		/// <param name="doc">the parameter doc.</param>
		/// <param name="foil">the parameter foil.</param>
		/// <param name="undoText">the parameter undoText.</param>
		/// <param name="cursor">the parameter cursor.</param>
		/// <param name="exclusiveMode">the parameter exclusiveMode.</param>
		/// <param name="viewMap">the parameter viewMap.</param>
		/// <param name="center">the parameter center.</param>
		/// <param name="cameraPosition">the parameter cameraPosition.</param>
		public ToolRotateView(Document doc,
													BFoil foil,
													string undoText,
													CyCore.Cursors.Cursor cursor,
													ExclusiveMode exclusiveMode,
													ViewMap3D viewMap,
													Vector3 center,
													Vector3 cameraPosition)
			: base(doc, foil, undoText, null, exclusiveMode)
		{

			this.center = center;
			this.camPos = cameraPosition;
			// Made with the parameterless constructor, so it has no parent tool and no view until
			// CreateOptionsControl replaces it.
			optionsControl = new ToolRotate3DViewOptionControl();


			// The base constructor is given null for the cursor, so this cast finds whatever the
			// base left in the field; the cursor argument is not used here.
			CursorStandard cursorstandard = this.cursor as CursorStandard;
			if (cursorstandard != null)
				cursorstandard.TypeOfCursor = CursorStandard.CursorType.None;
			// The control set above is not a NextPointOptionsControl, so this call always replaces
			// it with one bound to this tool, the active view and center.
			CreateOptionsControl();
		}

		/// <summary>
		/// the method TransferPoint.
		/// </summary>
		/// <param name="point">the parameter point.</param>
		/// <returns>the return value.</returns>
		protected override Tool.Result TransferPoint(Vector3 point)
		{
			return Tool.Result.GoOn;
		}

		/// <summary>
		/// the method OnDataReceived.
		/// </summary>
		/// <param name="result">the parameter result.</param>
		public override void OnDataReceived(Tool.Result result)
		{
			((ToolRotate3DViewOptionControl)optionsControl).SetGroupEnabled();

			// Anything that is not a Plane, including null, ends the method here, after the option
			// group has already been enabled.
			this.plane = resultingObject as Plane;

			if (this.plane == null)
				return;

			Line3 planeNormal = new Line3(new Vector3(0, 0, 0), new Vector3(1, 0, 0));

			planeNormal.Transform(this.plane.CreateInverseMatrix().Inverse());

			Line2 normal = new Line2(new Vector3(), this.plane.Normal);
			base.OnDataReceived(result);

			// Turns the normal's direction into a turn about Z, split by the quadrant of the
			// normal's end point. When x is 0 and y is positive, or y is 0 and x is negative, no
			// branch matches and the first value is kept.
			double angle = Util.Abs(normal.Angle - Math.PI / 2);
			if (normal.p2.x >= 0 && normal.p2.y >= 0)
				angle = Math.PI + angle;
			if (normal.p2.x >= 0 && normal.p2.y < 0)
				angle = Math.PI / 2 + normal.Angle;
			if (normal.p2.x < 0 && normal.p2.y > 0)
				angle = normal.Angle;
			if (normal.p2.x < 0 && normal.p2.y < 0)
				angle = normal.Angle + Math.PI;

			ViewMap3D activeView = Cad.CyCore.Application.ActiveView.ViewMap as ViewMap3D;
			if (activeView == null)
				return;

			// Resetting the view angles and moving to the stored camera position first makes the
			// turn start from the same place each time, not add to the last one.
			activeView.Camera.SetPhiPsi(0, 0);
			activeView.Camera.MoveTo(camPos.x, camPos.y, camPos.z);

			activeView.Camera.Position.Rotate(
				center,
				Vector3.unitZ,
				angle);

			activeView.UpdateView(ViewUpdateReason.RedrawAllObjects, activeView);

			// Pushes plane picking again, so the next picked plane comes back through
			// OnDataReceived.
			Tool choosePlaneTool = new ToolChoosePlane(activeView.ViewMan.ViewManDoc, activeView.ActiveFoil, "");

			activeView.ViewMan.ViewManDoc.ToolStack.Push(choosePlaneTool, true);

			// True also resets the zoom and move sliders in the options control.
			SetDistance(activeView, true);
		}

		/// <summary>
		/// the method OnKeyDown.
		/// </summary>
		/// <param name="sender">the parameter sender.</param>
		/// <param name="e">the parameter e.</param>
		/// <param name="viewMap">the parameter viewMap.</param>
		/// <returns>the return value.</returns>
		public override Tool.Result OnKeyDown(object sender, KeyEventArgs e, IViewMapGeo viewMap)
		{
			Result result = base.OnKeyDown(sender, e, viewMap);
			// A finished key action, which the base decides, also sets the view manager's
			// adjustment to Side.
			if (result == Result.Done)
			{
				ViewMap3D viewMap3D = viewMap as ViewMap3D;
				if (viewMap3D != null)
					((ViewMan3D)viewMap3D.ViewMan).ViewAdjustment = ViewAdjustment.Side;
				return Result.Done;
			}
			else
				return result;
		}

		#region Internal Properties
		/// <summary>
		/// Gets or sets a value indicating whether DistMouseRef.
		/// </summary>
		internal double DistMouseRef
		{
			get { return this.DistMouse3D; }
			set { this.DistMouse3D = value; }
		}

		/// <summary>
		/// the method MoveCamToStandardPos.
		/// </summary>
		/// <param name="distanceCenter">the parameter distanceCenter.</param>
		internal void MoveCamToStandardPos(double distanceCenter)
		{
			ViewMap3D map = Cad.CyCore.Application.ActiveView.ViewMap as ViewMap3D;
			if (map == null)
				return;

			bool intersect = false;

			// Casts a long ray forward along the view direction; if it misses the plane, it tries
			// backwards and marks that the plane lies behind the camera.
			IntersectionResult res =
				new Ray(new Line3(map.Camera.Position, map.Camera.Direction, 100000000)).Intersection(this.plane);

			if (res.Intersection3 == null)
			{
				res = new Ray(new Line3(map.Camera.Position, map.Camera.Direction, -100000000)).Intersection(this.plane);
				intersect = true;
			}

			if (res.Intersection3 != null)
			{
				Line3 lineDist = new Line3(map.Camera.Position, res.Intersection3);

				// Forward case: lengthen by the new distance minus the old one. Example: old 50,
				// new 80 gives 30. Backward case: the sum is negated before extending.
				double dist = intersect ? distanceCenter + this.DistMouse3D : distanceCenter - this.DistMouse3D;
				if (intersect)
					dist *= -1.0;
				lineDist.Extend(dist, 0);
				// Stores the new length so the next call measures from here.
				this.DistMouse3D = lineDist.Length;
				map.Camera.Position.CopyValuesFrom(lineDist.p1);
			}
		}

		/// <summary>
		/// Sets the value of the DistMouseRef.
		/// </summary>
		/// <remarks>the method SetDistance.</remarks>
		internal void SetDistance(ViewMap3D activeView, bool InitOptionsControl)
		{
			if (this.plane == null)
				return;
			// Only a forward hit counts here; with the plane behind the camera the stored distance
			// and the field are left unchanged.
			IntersectionResult res =
				new Ray(new Line3(activeView.Camera.Position, activeView.Camera.Direction, 100000000)).
					Intersection(this.plane);
			if (res.Intersection3 != null)
			{
				this.DistMouse3D = activeView.Camera.Position.GetDistanceTo(res.Intersection3);
				((ToolRotate3DViewOptionControl)optionsControl).SetDistance(this.DistMouse3D, InitOptionsControl);
			}
		}
		#endregion Internal Properties

		#region Protected
		/// <summary>
		/// the method CreateOptionsControl.
		/// </summary>
		protected override void CreateOptionsControl()
		{
			// Replaces any control that is not a NextPointOptionsControl, which covers the one
			// made in the constructor.
			if (optionsControl == null || !(optionsControl is NextPointOptionsControl))
				optionsControl = new ToolRotate3DViewOptionControl(this,
					(ViewMap3D)Cad.CyCore.Application.ActiveViewMap,
					center
					);
		}

		/// <summary>
		/// the method SetStatusbarText.
		/// </summary>
		public override void SetStatusbarText()
		{
			// The text is built from shared resources, so it changes with the language of the
			// resource strings.
			Cad.CyCore.Application.StatusbarText = Cad.CyCore.Resources.Strings.strViewAdjustmentSide + " - " +
				Cad.CyCore.Resources.Strings.strCancelWithEscape;
		}
		#endregion Protected
	}
}
