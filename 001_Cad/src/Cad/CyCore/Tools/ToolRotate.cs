/*
 * Rotates the selected objects that allow it about one world axis (X, Y or Z) through a sequence
 * of picked points: a reference point, a base-axis point, then a point whose direction gives the
 * angle. The constructor filters the selection and fixes the axis and base axis. Without a
 * reference point, it also takes the rotation centre from the objects' bounds. TransferPoint moves
 * through the phases by checking which of startPoint and endPoint is still null. It swaps cursors
 * and creates the options control once the base axis is known. Mouse moves, the options control
 * and the final click all write the shared angle, which PerformRotation passes to the document.
 */
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;

using Cad.CyMath;

using Cad.CyVisu.Public;
using Cad.CyVisu.SceneGraph;

using System;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyCore.Cursors;
using Cad.CyMath.Geo2D;
using Cad.MiveTro;

namespace Cad.CyCore.Tools
{
	public class ToolRotate : Tool, IRotationTool, IRefPointTool
	{
		#region Fields (6)

		/// <summary>
		/// Reference point and rotation centre. It is null until the bounds centre or the first
		/// click fixes it, and after the second click its values are replaced by its projection
		/// onto the view or working plane.
		/// </summary>
		private Vector3 startPoint;
		/// <summary>
		/// Base-axis point; null means the tool still waits for it. Once it is set, the next
		/// transferred point ends the tool.
		/// </summary>
		private Vector3 endPoint;
		private readonly Vector3 axis;
		/// <summary>
		/// Zero-angle direction. It starts as a unit world axis perpendicular to the rotation axis,
		/// and the second click overwrites its values with the projected click direction.
		/// </summary>
		private readonly Vector3 baseAxis;
		/// <summary>
		/// Rotation in radians. CalculateRotationAngle gives values in [0, 2π), and the options
		/// editor can also set values in its ±2π range.
		/// </summary>
		private double angle;
		/// <summary>
		/// Only the selected objects that allow rotation about the chosen axis; PerformRotation
		/// rotates only these.
		/// </summary>
		protected BaseObjectCollList transformableObjects = new BaseObjectCollList();

		#endregion Fields

		public ToolRotate(Document doc, BFoil foil, string undoText,
			CyCore.Cursors.Cursor cursor, Tool.ExclusiveMode exclusiveMode,
			Util.AxisType axisType, bool withReferencePoint)
			: base(doc, foil, undoText, cursor, exclusiveMode)
		{
			// Picked points are not forced onto the working plane; TransferPoint projects the
			// second click explicitly instead.
			restrictToWorkingPlane = false;
			
			// Objects without the rotate permission for the chosen axis are left out, and an axis
			// type other than the three listed adds nothing.
			foreach (BaseObject item in doc.SelectedObjects)
			{
				switch (axisType)
				{
					case Util.AxisType.AxisZ:
						if (item.IsMutableBy(Modifications.RotateZ))
							transformableObjects.Add(item);
						break;
					case Util.AxisType.AxisX:
						if (item.IsMutableBy(Modifications.RotateX))
							transformableObjects.Add(item);
						break;
					case Util.AxisType.AxisY:
						if (item.IsMutableBy(Modifications.RotateY))
							transformableObjects.Add(item);
						break;
				}
			}
			
			// The base axis is a world axis perpendicular to the rotation axis and marks angle
			// zero: Y for Z and X rotation, X for Y rotation.
			switch (axisType)
			{
				case Util.AxisType.AxisZ:
					axis = new Vector3(0.0, 0.0, 1.0);
					baseAxis = new Vector3(0.0, 1.0, 0.0);
					break;
				case Util.AxisType.AxisX:
					axis = new Vector3(1.0, 0.0, 0.0);
					baseAxis = new Vector3(0.0, 1.0, 0.0);
					break;
				case Util.AxisType.AxisY:
					axis = new Vector3(0.0, 1.0, 0.0);
					baseAxis = new Vector3(1.0, 0.0, 0.0);
					break;
			}

			if (!withReferencePoint)
			{
				//For the rotation tool, visualization data is used instead of document data, 
				//because this will include dimension- and annotation (hyperlink) images.
				BoundingBox box = new BoundingBox();
				foreach (BaseObject item in transformableObjects)
				{
					bool objectNotFoundInScene = false;
					// Only constructional elements are looked up in the scene. Any other object,
					// or one with no scene node or empty world bounds, falls back to its 2D
					// outline.
					if (item is BConstructionalElement)
					{
						ISceneNode sceneNode = (item as BConstructionalElement).GetVisualizationObject();
						if (sceneNode != null)
						{
							IBounds bounds = sceneNode.WorldBounds;
							if (bounds.Empty)
								objectNotFoundInScene = true;

							else
								box.AddBounds(bounds);
						}
						else
							objectNotFoundInScene = true;
					}
					else
						objectNotFoundInScene = true;

					if (objectNotFoundInScene)
					{
						// The fallback needs a 2D current view; in a 3D view such an object adds
						// nothing to the box.
						ViewMap2D viewMap2D = currentViewMap as ViewMap2D;
						if (viewMap2D != null)
						{
							Poly2 poly = item.GetPoly2D(viewMap2D.ViewMan as ViewMan2D);
							IBounds bounds = new BoundingBox();
							foreach (Vector2 v in poly.Points)
							{
								// Outline points are in view-manager coordinates and are converted
								// to world coordinates before joining the world-space box.
								Vector3 wcv = viewMap2D.ViewManCtoWC(v);
								bounds.AddPoint(wcv.x, wcv.y, wcv.z);
							}
							box.AddBounds(bounds);
						}
					}
				}

				// If no object contributed bounds, startPoint stays null and the first click
				// supplies the reference point.
				if (!box.Empty)
				{
					//reference point is the center of the bounding box
					startPoint = box.SphereCenter;
					//lastTransferPoint will be used by align-option controls
					this.lastTransferPoint = new Vector3(startPoint);
                }

            }

			if (startViewMap is ViewMap3D)
			{
				// With the centre already known in a 3D view, the tool skips both picking clicks,
				// so the next click sets the angle.
				if (!withReferencePoint && startPoint != null)
				{
					// For rotation tool in 3D start view, the second bearing point indicates the rotation axis base
					endPoint = startPoint + baseAxis;
					this.cursor = new CursorRotate(this, transformableObjects, startPoint);
					optionsControl = new ToolRotateOptionsControl(this);
				}
				else
				{
					this.cursor = new CursorStandard(this, CursorStandard.CursorType.CrossWire);
				}
			}
			else
			{
				// In 2D views, a rubber line from the bounds centre picks the base-axis point.
				// When a reference point is requested, a cross-wire picks that point first.
				if (!withReferencePoint)
				{
					this.cursor = new CursorStandard(this, CursorStandard.CursorType.RubberLine);
				}
				else
				{
					this.cursor = new CursorStandard(this, CursorStandard.CursorType.CrossWire);
				}
			}
        }

		/// <summary>
		/// Ends the tool outside the click sequence, as the options control's OK button does. The
		/// stored angle is applied only if the tool was not aborted and the base class reports
		/// Done.
		/// </summary>
		public override Tool.Result Finish(bool aborted)
		{
			Result res = base.Finish(aborted);
			if (!aborted && res == Result.Done)
				PerformRotation();

			return res;
		}

		protected override Tool.Result TransferPoint(Vector3 point)
		{
			base.TransferPoint(point);

			// First click fixes the reference point. In a 3D start view the base axis is implied,
			// as in the constructor, so the next click already gives the angle.
			if (startPoint == null)
			{
				startPoint = new Vector3(currentPoint);
				UpdateAllViews(ViewUpdateReason.ClearCursor); //erase after using reference point for dynamic drawing
				if (startViewMap is ViewMap3D)
				{
					endPoint = startPoint + baseAxis;
					cursor = new CursorRotate(this, transformableObjects, startPoint);
					optionsControl = new ToolRotateOptionsControl(this);
				}
				else
				{
					cursor = new CursorStandard(this, CursorStandard.CursorType.RubberLine);
				}
				UpdateAllViews(ViewUpdateReason.DrawCursor);
				return Result.GoOn;
			}
			else if (endPoint == null)
			{
				// Second click: both points are projected onto the 2D view plane, or onto the
				// working plane when there is no 2D view manager. The base axis becomes the unit
				// direction between the projected points; for example, start (0,0,0) and end
				// (3,4,0) on plane z=0 give (0.6,0.8,0).
				endPoint = new Vector3(currentPoint);

				Plane plane;
				ViewMan2D vm = (currentViewMap != null) ? (currentViewMap.ViewMan as ViewMan2D) : null;
				if (vm != null)
				{
					plane = vm.ViewPlane;
				}
				else
				{
					plane = new Plane(foil.WorkingPlane.Normal, foil.WorkingPlane.PlanePoint);
				}

				Vector3 sp = plane.Project(startPoint);
				startPoint.CopyValuesFrom(sp);
				Vector3 epp = plane.Project(endPoint) - sp;
				epp.Normalize();
				baseAxis.CopyValuesFrom(epp); //baseAxis is then untypical in fact not exaclty orthogonal to rotation axis

				UpdateAllViews(ViewUpdateReason.ClearCursor); //erase after using reference point for dynamic drawing
				cursor = new CursorRotate(this, transformableObjects, startPoint);
				optionsControl = new ToolRotateOptionsControl(this);
				UpdateAllViews(ViewUpdateReason.DrawCursor);
				return Result.GoOn;
			}
			else
			{
				// Third click: the angle from this point is applied at once and the tool reports
				// Done.
				angle = CalculateAngle(point);
				PerformRotation();
				return Result.Done;
			}
		}

        /// <summary>
        /// Sets the StatusbarText of the main window.
        /// </summary>
        public override void SetStatusbarText()
        {
            // The status text follows the same phases as TransferPoint. The angle is shown in
            // degrees rounded to one decimal, so π/6 shows as 30.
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
                double sAngle = CyMath.Util.Round(CyMath.Util.RadiansToDegrees(angle), 1);
                Application.StatusbarText = String.Format("{0}: {1} °", ResourceHelper.GetString("strStatusToolAngle"), sAngle);
            }
        }

        public override Tool.Result OnMouseMove(object sender, 
			System.Windows.Forms.MouseEventArgs e, 
			IViewMapGeo viewMap)
		{
			Result res = base.OnMouseMove(sender, e, viewMap);
			// The angle follows currentPoint after the base handler has run and is mirrored into
			// the options editor.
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
				// Values within NearEqual tolerance of the current angle are ignored, so the
				// status bar refreshes only on a real change.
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
				// Null until the reference point is fixed.
				if (startPoint != null)
					return startPoint;
				else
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
		/// Gets the baseAxis.
		/// </summary>
		/// <value>The baseAxis.</value>
		public Vector3 BaseAxis
		{
			get { return baseAxis; }
		}

		/// <summary>
		/// Gets the startPoint.
		/// </summary>
		/// <value>The startPoint.</value>
		public Vector3 StartPoint
		{
			get { return startPoint; }
		}


		/// <summary>
		/// Angle of point around the axis, measured from the base axis through startPoint; it is 0
		/// while any of these is missing.
		/// </summary>
		public double CalculateAngle(Vector3 point)
		{
			return ToolRotate.CalculateRotationAngle(
				startPoint, point, axis, baseAxis);
		}

		/// <summary>
		/// Angles smaller in magnitude than double.Epsilon are not applied. Top and plan view
		/// managers receive the negated angle, and other views receive it unchanged.
		/// </summary>
		private void PerformRotation()
		{
			if (Util.Abs(angle) < double.Epsilon)
				return;

			if (startViewMap.ViewMan is ViewManTopView || startViewMap.ViewMan is ViewManPlan)
				document.RotateObjects(
					transformableObjects,
					startPoint,
					axis,
					-angle,
					true);
			else
				document.RotateObjects(
					transformableObjects,
					startPoint,
					axis,
					angle,
					true);

			UpdateAllViews(ViewUpdateReason.ClearCursor); //erase after using reference point for dynamic drawing
		}


        #region Static Methods (1)

        /// <summary>
        /// Returns the angle in [0, 2π) from baseAxis to the direction startPoint→endPoint about
        /// axis, or 0 when any input is null.
        /// </summary>
        public static double CalculateRotationAngle(Vector3 startPoint, 
			Vector3 endPoint, Vector3 axis, Vector3 baseAxis)
		{
			if (startPoint == null || endPoint == null ||
				axis == null || baseAxis == null)
				return 0.0;

			Vector3 p = endPoint - startPoint;
			p.Normalize();

			// For an axis-aligned rotation axis, the component along that axis is dropped so only
			// the part in the rotation plane counts. Other axes keep all components.
			if (axis.NearEqual(Vector3.unitX))
			{
				p.x = 0.0;
			}
			else if (axis.NearEqual(Vector3.unitY))
			{
				p.y = 0.0;
			}
			else if (axis.NearEqual(Vector3.unitZ))
			{
				p.z = 0.0;
			}
			p.Normalize();

			// A direction that vanishes after projection, or that matches the base axis, means no
			// rotation.
			if (p.NearEqual(Vector3.zeroVector) || p.NearEqual(baseAxis))
				return 0.0;

			// Acos only yields 0 to π, so the side is decided by the sign against axis × baseAxis.
			// For example, axis Z and base (0,1,0) give direction (-1,0,0). A point along +X gives
			// θ = π/2 with dot −1, so the result becomes 3π/2, while a point along −X stays π/2.
			Vector3 direction = axis.CrossProduct(baseAxis);
			double costheta = baseAxis.DotProduct(p);
			// Clamping the cosine to [-1, 1] keeps rounding errors from making Acos return NaN.
			double theta = Math.Acos(Util.Min(1.0, Util.Max(-1.0, costheta)));

			while (theta < 0.0)
				theta += 2.0 * Math.PI;

			while (theta > 2.0 * Math.PI)
				theta -= 2.0 * Math.PI;

			if (theta < double.Epsilon)
				return 0.0;

			if (direction.DotProduct(p) < 0.0)
				theta = 2.0 * Math.PI - theta;

			return theta;
		}

		#endregion Static Methods
	}
}
