/*
 * Drags one hook point of an existing object to reshape it. The constructor records the hooked
 * object, the hook index and a clone of the original geometry. Each mouse move builds a reshaped
 * copy through getTransformedGeometry, and objects that resize at once have that copy applied to
 * them directly. The transferred point commits the final copy with the last argument of
 * ReshapeObject set to true. Escape and an aborted Finish push the saved clone back, and
 * SetStatusbarText reports the current displacement through getDistanceTransformation.
 */
using System;
using System.Windows.Forms;

using Cad.CyCore.Cursors;

using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyMath.Collections;

using Cad.CyCore.Graphics2D;

using Cad.CyUtil;
using Cad.CyUtil.Win32;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Tools
{
	/// <summary>
	/// Summary description for ToolReshapeObject.
	/// </summary>
	public class ToolReshapeObject : Tool, ISnapableTool
	{
		#region Fields (4)

		private readonly HookInformation hookInformation;
		/// <summary>
		/// Clone of the geometry taken before any change, used to restore the object on Escape or
		/// abort. It stays null when the object is not IReshapeable.
		/// </summary>
		private IGeo3D origGeometry;
		private readonly int hookIndex = -1;
		/// <summary>
		/// When true, a reshaped Poly3 must also stay coplanar to be accepted.
		/// </summary>
		protected bool checkCoplanar = true; // for Poly3, trace poly for example

		#endregion Fields

		public ToolReshapeObject(Document doc, BFoil foil, HookInformation hookInformation, int index, string undoText)
			: base(doc, foil, undoText, null, ExclusiveMode.Exclusive)
		{
			((System.Windows.Forms.Form)this.startViewMap.View).Cursor = System.Windows.Forms.Cursors.Default;

			if (hookInformation == null)
			{
				throw new BaseArgumentNullException("hookInformation");
			}
			if (index < 0)
			{
				throw new BaseIndexOutOfRangeException("index");
			}

			this.restrictToWorkingPlane = false;
			this.restrictToStartViewMap = true;
			this.hookInformation = hookInformation;
			this.hookIndex = index;

			IReshapeable reshapeable = hookInformation.BaseObject as IReshapeable;
			// Objects that resize at once get no reshape cursor; OnMouseMove instead applies the
			// new geometry to the object itself on every move.
			if (reshapeable == null || !reshapeable.ResizeAtOnce)
			{
				cursor = new CursorReshapeObject(this, hookInformation, hookIndex);
			}

			this.adjustAtObjectFlags =
				SnapOnObjectFlags.SnapOnObjects |
				SnapOnObjectFlags.IsReshapeable;

			if (reshapeable != null)
			{
				origGeometry = (IGeo3D) ((ICloneable)reshapeable.GeometricData).Clone();
			}
		}

		#region Public Methods (2)

		public override Result Finish(bool aborted)
		{
			if (aborted)
			{
				// On abort the saved clone replaces the current geometry, which undoes any live
				// changes made while dragging.
				BaseObjectEventDataReshaped e = new BaseObjectEventDataReshaped(hookInformation.Geometry, origGeometry);
				document.ReshapeObject(hookInformation.BaseObject, e, false);
			}

			return base.Finish(aborted);
		}

		protected override Result TransferPoint(Vector3 point)
		{
			base.TransferPoint(point);

			try
			{
				IGeo3D transformed = getTransformedGeometry(point);
				// A null result means an unsupported geometry type, a view that does not fit the
				// hook information, or a reshaped poly that failed validation; the tool then
				// aborts.
				if (transformed == null)
				{
					return Result.Abort;
				}

				BaseObjectEventDataReshaped e = 
					new BaseObjectEventDataReshaped(
					hookInformation.Geometry,
					transformed);

				// Only this commit passes true; the live and restoring calls in this class pass
				// false.
				document.ReshapeObject(hookInformation.BaseObject, e, true);

			}
			catch (Exception ex)
			{
				Logging.Log(this, "TransferPoint", ex, LoggingType.Error);
				return Result.Abort;
			}

			return Result.Done;
		}

		public override void SetStatusbarText()
		{
			Vector3 d = getDistanceTransformation(currentPoint);

			// Without a displacement, for example in a 3D start view or for an unsupported
			// geometry type, the status bar is cleared.
			if (d == null)
			{
				Application.StatusbarText = string.Empty;
			}
			else
			{
				Unit usedLengthUnit = Application.DefaultLengthUnit;

				Application.StatusbarText = String.Format("{0}: dx: {1}, dy: {2}, dz: {3};  {4}: {5})",
					ResourceHelper.GetString("strStatusReshapeObject"),
					usedLengthUnit.FormatValue(d.x, false),
					usedLengthUnit.FormatValue(d.y, false),
					usedLengthUnit.FormatValue(d.z, false),
					ResourceHelper.GetString("strStatusToolDistance"),
					usedLengthUnit.FormatValue(d.Length, false)
					);
			}
		}

		#endregion Public Methods

		#region Properties (3)

		public HookInformation HookInformation
		{
			get { return hookInformation; }
		}

		public int HookIndex
		{
			get { return hookIndex; }
		}

		public bool KeepAspectRatio
		{
			get
			{
				// Holding Shift requests proportional reshaping. The key is read from the current
				// keyboard state at each access.
				bool keep = (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift;

				if (hookInformation.BaseObject is BaseCircle)
					keep = true; // Circle ALWAYS maintain proportion, of course...

				return keep;
			}
		}

		#endregion Properties

		#region Private Methods (2)

		private IGeo3D getTransformedGeometry(Vector3 pt)
		{
			if (pt == null || hookInformation == null)
			{
				return null;
			}

			ViewMan2D startViewMan2D = startViewMap.ViewMan as ViewMan2D;

			// 2D hook information can only be interpreted against a 2D start view, so a 3D start
			// view yields null.
			if (startViewMan2D == null && hookInformation.Is2DInformation)
			{
				return null;
			}

			IReshapeable reshapeable = hookInformation.BaseObject as IReshapeable;

			Plane geoPlane = null;
			if (reshapeable != null)
			{
				geoPlane = reshapeable.ReshapePlane;
			}

			IGeo3D transformedGeo;
			Vector3 origPoint;
			Vector3 transPoint;

			IGeo3D iGeo = hookInformation.Geometry;

			// vom Mauszeiger abzuziehender Anteil,
			// im WS
			Vector3 moveByPtWS;
			Vector3 origPointWS;
			Vector3 mousePointWS;

			// Each branch clones the geometry and picks the hooked point in both the original and
			// the clone. For Line3, Poly3, Poly3Ex and Triangle3, transPoint is taken from the
			// clone's own point members, so translating it later moves that vertex of the clone
			// and leaves the original alone.
			if (iGeo is Vector3)
			{
				Vector3 geo = iGeo as Vector3;
				Vector3 transGeo = new Vector3(geo);
				origPoint = geo;
				transPoint = transGeo;
				transformedGeo = transGeo;
			}
			else if (iGeo is Line3)
			{
				Line3 line = iGeo as Line3;
				Line3 transLine = new Line3(line);

				// Index 0 selects p1; any other index selects p2.
				origPoint =		(hookIndex == 0) ? line.p1 : line.p2;
				transPoint =	(hookIndex == 0) ? transLine.p1 : transLine.p2;

				transformedGeo = transLine;
			}
			else if (iGeo is Rect3)
			{
				Rect3 rect = iGeo as Rect3;
				Rect3 transRect = new Rect3(rect);

				origPoint = rect.GetHookPoint(hookIndex);
				transPoint = transRect.GetHookPoint(hookIndex);
				
				transformedGeo = transRect;
			}
			else if (iGeo is Poly3)
			{
				Poly3 poly = iGeo as Poly3;
				Poly3 transPoly = new Poly3(poly);

				origPoint =		poly.Points[hookIndex];
				transPoint =	transPoly.Points[hookIndex];

				transformedGeo = transPoly;
			}
			else if (iGeo is Poly3Ex)
			{
				Poly3Ex poly = iGeo as Poly3Ex;
				Poly3Ex transPoly = new Poly3Ex(poly);

				// Only the first polygon of a Poly3Ex is addressed by the hook index.
				origPoint =		poly[0].Points[hookIndex];
				transPoint =	transPoly[0].Points[hookIndex];

				transformedGeo = transPoly;
			}
			else if (iGeo is CyMath.Geo3D.Triangle3)
			{
				CyMath.Geo3D.Triangle3 tri = iGeo as CyMath.Geo3D.Triangle3;
				CyMath.Geo3D.Triangle3 transTri = new CyMath.Geo3D.Triangle3(tri);

				// Indices 0 and 1 select p1 and p2; any other index selects p3.
				origPoint =	(hookIndex == 0) ? tri.p1 :
							(hookIndex == 1) ? tri.p2 : tri.p3;

				transPoint = (hookIndex == 0) ? transTri.p1 :
							 (hookIndex == 1) ? transTri.p2 : transTri.p3;
				
				transformedGeo = transTri;
			}
			else
			{
				// Geometry types not listed above cannot be reshaped here.
				return null;
			}

			// The hook point and the mouse point are first brought into one common space, so that
			// only their difference moves the hook.
			if (geoPlane != null)
			{
				// Is2DInformation implies startViewMan2D is non-null, because of the check above.
				// reshapeable is non-null because geoPlane came from it.
				if (hookInformation.Is2DInformation && reshapeable.IsModifiableBy(ReshapeModifications.CompatiblePlane) && startViewMan2D.ViewPlane.Normal.NearEqual(Vector3.unitZ))
				{
					// In a top-down 2D view of a plane-compatible 2D reshape, both points are
					// flattened to z = 0. When the object always reshapes in 3D, they are lifted
					// onto the reshape plane at their own x and y instead.
					origPointWS = new Vector3(origPoint);
					mousePointWS = new Vector3(pt);
					if (!reshapeable.AlwaysReshape3D)
					{
						origPointWS.z = 0;
						mousePointWS.z = 0;
					}
					else
					{
						// z-Wert der 2D-Konturen aus der Ebene übernehmen
						origPointWS.z = geoPlane.GetZHeightAt(origPoint.x, origPoint.y);
						mousePointWS.z = geoPlane.GetZHeightAt(pt.x, pt.y);
					}
				}
				else
				{
					// In every other case with a reshape plane, both points are projected onto
					// that plane.
					origPointWS = geoPlane.Project(origPoint);
					mousePointWS = geoPlane.Project(pt);
				}
			}
			else if (startViewMan2D != null && startViewMan2D.ViewPlane.Normal.NearEqual(Vector3.unitZ))
			{
				// Without a reshape plane, a top-down 2D view compares only x and y, and other
				// views use the raw points.
				origPointWS = new Vector3(origPoint.x, origPoint.y, 0);
				mousePointWS = new Vector3(pt.x, pt.y, 0);
			}
			else
			{
				origPointWS = origPoint;
				mousePointWS = pt;
			}

			// In proportional mode a line replaces the mouse point by its PerpendicularPoint, and
			// a rectangle projects it onto the diagonal through the hook.
			if (KeepAspectRatio)
			{
				Line3 l = iGeo as Line3;
				if (l != null)
				{
					mousePointWS = l.PerpendicularPoint(mousePointWS);
				}

				Rect3 r = iGeo as Rect3;
				if (r != null)
				{
					r.ProjectHookToDiagonal(hookIndex, ref mousePointWS);
				}
			}

			// For example, hook (2,3,5) and mouse (7,3,8) in a top view with no plane become
			// (2,3,0) and (7,3,0). The move is (5,0,0), so the hook ends at (7,3,5) and keeps its
			// own z.
			moveByPtWS = mousePointWS - origPointWS;

			transPoint.Translate(moveByPtWS);
			// Triangle objects overwrite the whole result with their own TransformPoint
			// computation from the mouse point and hook index.
			BaseTriangle bt = reshapeable as BaseTriangle;
			if (bt != null)
			{
				transformedGeo.CopyValuesFrom(bt.TransformPoint(mousePointWS, hookIndex));
			}

			Poly3 p3 = transformedGeo as Poly3;
			if (p3 != null)
			{
				// A reshaped poly must have no repeated points and must remain a valid polygon;
				// failing validation returns null, so the caller aborts.
				Poly3.UserValidationFlags validationFlags = Poly3.UserValidationFlags.NoDoubledPoints | Poly3.UserValidationFlags.Polygon;
				if (checkCoplanar)
					validationFlags |= Poly3.UserValidationFlags.Coplanar;
				if (!p3.UserValidation(validationFlags, false))
				{
					return null;
				}
			}

			Rect3 r3 = transformedGeo as Rect3;
			if (r3 != null)
			{
				// Rectangles are rebuilt from the moved hook point, keeping proportions when
				// requested.
				r3.StretchAtHook(hookIndex, transPoint, KeepAspectRatio);
			}

			return transformedGeo;
		}

		/// <summary>
		/// Computes the same hook displacement as getTransformedGeometry, for status display only,
		/// without building any geometry. It handles fewer geometry types and returns null for any
		/// 3D start view.
		/// </summary>
		private Vector3 getDistanceTransformation(Vector3 pt)
		{
			if (pt == null || hookInformation == null)
			{
				return null;
			}

			ViewMan2D startViewMan2D = startViewMap.ViewMan as ViewMan2D;

			if (startViewMan2D == null)
			{
				return null;
			}

			IReshapeable reshapeable = hookInformation.BaseObject as IReshapeable;

			Plane geoPlane = null;
			if (reshapeable != null)
			{
				geoPlane = reshapeable.ReshapePlane;
			}

			Vector3 transformed;
			Vector3 origPoint;

			IGeo3D iGeo = hookInformation.Geometry;

			if (iGeo is Vector3)
			{
				Vector3 geo = iGeo as Vector3;
				origPoint = geo;
			}
			else if (iGeo is Line3)
			{
				Line3 line = iGeo as Line3;

				origPoint = (hookIndex == 0) ? line.p1 : line.p2;
			}
			else if (iGeo is Rect3)
			{
				Rect3 rect = iGeo as Rect3;

				origPoint = rect.GetHookPoint(hookIndex);
			}
			else if (iGeo is Poly3)
			{
				Poly3 poly = iGeo as Poly3;

				origPoint = poly.Points[hookIndex];
			}
			else
			{
				return null;
			}

			if (geoPlane != null)
			{
				// Here any reshape plane simply projects both points, without the flattening case
				// used when reshaping.
				origPoint = geoPlane.Project(origPoint);
				transformed = geoPlane.Project(pt);
			}
			else if (startViewMan2D.ViewPlane.Normal.NearEqual(Vector3.unitZ))
			{
				origPoint = new Vector3(origPoint.x, origPoint.y, 0);
				transformed = new Vector3(pt.x, pt.y, 0);
			}
			else
			{
				// origPoint stays the raw hook point in this case.
				transformed = pt;
			}

			if (KeepAspectRatio)
			{
				Line3 l = iGeo as Line3;
				if (l != null)
				{
					transformed = l.PerpendicularPoint(transformed);
				}

				Rect3 r = iGeo as Rect3;
				if (r != null)
				{
					r.ProjectHookToDiagonal(hookIndex, ref transformed);
				}
			}

			// The displacement is the adjusted mouse point minus the hook point; its Length gives
			// the reported distance.
			return transformed - origPoint;
		}
		#endregion Private Methods

		#region ISnapableTool Members

		public ISnapable SnapSource
		{
			get
			{
				// Snapping uses the object being reshaped as its source.
				return this.hookInformation.BaseObject as ISnapable;
			}
		}

		public Vector3 RestrictedDir
		{
			get
			{
				// No direction restriction applies while reshaping.
				return null;
			}
		}

		public ToolSnapOptions SnapSnapOptions
		{
			get { return ToolSnapOptions.IsReshapeTool; }
		}

		#endregion

		#region Events

		public override Result OnMouseMove(object sender, MouseEventArgs e, IViewMapGeo viewMap)
		{
			base.OnMouseMove(sender, e, viewMap);

			try
			{
				// The reshaped copy is rebuilt from currentPoint on every move, and a null result
				// returns Abort.
				IGeo3D transformed = getTransformedGeometry(currentPoint);
				if (transformed == null)
				{
					return Result.Abort;
				}

				// Live application happens only for objects that resize at once, passing false as
				// the last argument.
				if (hookInformation.BaseObject is IReshapeable reshapeable && reshapeable.ResizeAtOnce)
				{
					BaseObjectEventDataReshaped e2 = new BaseObjectEventDataReshaped(hookInformation.Geometry, transformed);
					document.ReshapeObject(hookInformation.BaseObject, e2, false);
				}
			}
			catch (Exception ex)
			{
				Logging.Log(this, "OnMouseMove", ex, LoggingType.Error);
				return Result.Abort;
			}

			return Result.GoOn;
		}

		public override Result OnKeyDown(object sender, KeyEventArgs e, IViewMapGeo viewMap)
		{
			// Escape restores the saved clone before the base class handles the key.
			if (e.KeyCode == Keys.Escape)
			{
				BaseObjectEventDataReshaped eReshaped = new BaseObjectEventDataReshaped(hookInformation.Geometry, origGeometry);
				document.ReshapeObject(hookInformation.BaseObject, eReshaped, false);
			}

			return base.OnKeyDown(sender, e, viewMap);
		}
		#endregion Events
	}
}
