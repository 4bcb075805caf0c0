using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Cad.CyCore.Collections;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;
using Cad.CyUtil.Collections;
using Cad.CyCore.Resources;


namespace Cad.CyCore
{
	/// <summary>
	/// The HookInformation class checks the position of the cursor in reference to the hooks and returns the position
	/// (as an index and as a cursor) of the reshape which is possible from this point.
	/// </summary>
	public class HookInformation : IHookInformation
	{
		#region fields

		private static Cursor rotateCursor;
		private static Cursor vertCursor;
		private static Cursor horiCursor;
		private static Cursor reshapeCursor;
		private static Cursor moveCursor;
		private static Cursor arrowPointCursor;
		/// <summary>
		/// Angle of the last edge hit, written in IsCursorNearReshapeMarker and read by GetCursor
		/// and ReshapeLineCursor.
		/// </summary>
		private static double currentAngle;

		/// <summary>
		/// Hook positions in view-manager coordinates, in the order filled by
		/// CalculateHookPoints2DCoordinate; GetReshapePointCursor indexes it by ReshapeIndex.
		/// </summary>
		private Vector2List hookPoints2D = new Vector2List();

		#endregion fields

		[DllImport("user32.dll", EntryPoint = "DestroyIcon", CharSet = CharSet.Auto)]
		private static extern bool DestroyIcon(IntPtr handle);

		#region properties

		public int PointIndex { get; set; }

		public ViewMapGeo ViewMap { get; set; }

		public BaseObject BaseObject { get; set; }

		public IGeo3D Geometry { get; set; }

		public Guid Hook3DGuid { get; set; }

		public bool Is2DInformation { get; private set; }

		public Vector2List HookPoints2D
		{
			get { return hookPoints2D; }
			set { hookPoints2D = value; }
		}

		public Vector2 HitPoint { get; set; }

		public Vector2 CenterPoint2D { get; private set; }

		#endregion properties

		#region constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="pointIndex">The number of the hook that was selected from the list of all hooks.</param> 
		/// <param name="reshapeObj">Currently selected reshape object.</param>
		public HookInformation(int pointIndex, Guid guid, BaseObject reshapeObj)
		{
			// The 3D constructor computes no 2D hook points, so HookPoints2D stays empty.
			this.Is2DInformation = false;
			this.PointIndex = pointIndex;
			this.Hook3DGuid = guid;
			this.BaseObject = reshapeObj;
			IReshapeable reshapeable = reshapeObj as IReshapeable;
			if (reshapeable != null)
			{
				this.Geometry = reshapeable.GeometricData;
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="viewMap">Defines the 2-dimensional view the 'reshape' tool was called in.</param>
		/// <param name="baseObject">The currently selected object to reshape.</param> 
		/// <param name="geometry">Defines the shape of the target object.</param> 
		/// <exception cref="BaseArgumentNullException">The 'baseObject' parameter is not allowed to be null.</exception> 
		/// <exception cref="BaseArgumentNullException">The 'geometry' parameter is not allowed to be null.</exception> 
		/// <remarks>
		/// The following Geometries are supported in this context: 
		/// - Vector3 (Point Geometry)
		/// - Line3 (Line Geometry)
		/// - Rect3 (Rectangle Geometry)
		/// - Poly3 (Poly - Spline, Polyline, Polygon - Geometry)
		/// - Triangle3 (Triangle Geometry)
		/// </remarks>
		public HookInformation(ViewMap2D viewMap, BaseObject baseObject, IGeo3D geometry)
		{
			// A null viewMap is allowed and only leaves the hook point list empty.
			if (viewMap != null)
			{
				Is2DInformation = true;
			}

			if (baseObject == null)
			{
				throw new BaseArgumentNullException("baseObject");
			}
			if (geometry == null)
			{
				throw new BaseArgumentNullException("geometry");
			}
			this.ViewMap = viewMap;
			this.BaseObject = baseObject;
			this.Geometry = geometry;
			CalculateHookPoints2DCoordinate();
		}

		#endregion constructors

		#region private methods

		/// <summary>
		/// Rectangle hooks run counter-clockwise from left-top, with edge midpoints between
		/// corners: 8 points, indices 0 to 7.
		/// </summary>
		private void CalculateHookPoints2DCoordinate()
		{
			var viewMap = this.ViewMap as ViewMap2D;
			if (viewMap == null) return;
			var manager = viewMap.ViewMan2D;
			if (manager == null) return;

			var vector = Geometry as Vector3;
			if (vector != null)
			{
				hookPoints2D.Add(new Vector2(manager.WCtoViewManC(vector)));
				return;
			}

			var line = Geometry as Line3;
			if (line != null)
			{
				hookPoints2D.Add(new Vector2(manager.WCtoViewManC(line.p1)));
				hookPoints2D.Add(new Vector2(manager.WCtoViewManC(line.p2)));
				return;
			}

			var rect = Geometry as Rect3;
			if (rect != null)
			{
				var rightBottom = rect.RightBottom;

				this.hookPoints2D.Add(new Vector2(manager.WCtoViewManC(rect.leftTop)));
				this.hookPoints2D.Add(new Vector2(manager.WCtoViewManC(rect.leftTop.MidPoint(rect.leftBottom))));
				this.hookPoints2D.Add(new Vector2(manager.WCtoViewManC(rect.leftBottom)));
				this.hookPoints2D.Add(new Vector2(manager.WCtoViewManC(rect.leftBottom.MidPoint(rightBottom))));
				this.hookPoints2D.Add(new Vector2(manager.WCtoViewManC(rightBottom)));
				this.hookPoints2D.Add(new Vector2(manager.WCtoViewManC(rightBottom.MidPoint(rect.rightTop))));
				this.hookPoints2D.Add(new Vector2(manager.WCtoViewManC(rect.rightTop)));
				this.hookPoints2D.Add(new Vector2(manager.WCtoViewManC(rect.rightTop.MidPoint(rect.leftTop))));
				// CenterPoint2D is set only when the object allows rotation in the view plane,
				// otherwise it stays null.
				if (this.BaseObject.IsMutableBy(Modifications.RotateInViewPlane))
				{
					CenterPoint2D = new Vector2(manager.WCtoViewManC(rect.GetCenter()));
				}
				return;
			}

			var poly = Geometry as Poly3;
			if (poly != null)
			{
				foreach (var v in manager.WCtoViewManC(poly).Points)
				{
					this.hookPoints2D.Add(new Vector2(v));
				}
				if (this.BaseObject.IsMutableBy(Modifications.RotateInViewPlane))
				{
					CenterPoint2D = new Vector2(manager.WCtoViewManC(poly.GetCenter()));
				}
			}
		
			// Unlike the cases above, the polygon branch does not return, so this test still runs
			// after it.
			var triangle = this.Geometry as Triangle3;
			if (triangle != null)
			{
				this.hookPoints2D.Add(new Vector2(manager.WCtoViewManC(triangle.p1)));
				this.hookPoints2D.Add(new Vector2(manager.WCtoViewManC(triangle.p2)));
				this.hookPoints2D.Add(new Vector2(manager.WCtoViewManC(triangle.p3)));
			}
		}

		#endregion private methods

		#region public methods

		/// <summary>
		/// A method to determine whether the cursor hovers over a reshape foil's hook point.
		/// </summary>
		/// <param name="tolerance">Defines a range around the cursor position, where hook points are assumed to be targeted.</param> 
		/// <param name="cursorPos">Defines the hover position of the cursor.</param> 
		/// <returns>- ReshapeIndex.Inside: Cursor hover hook point</returns> 
		/// <returns>- ReshapeIndex.Rotate: Cursor hover rotate point</returns> 
		/// <returns>- ReshapeIndex.None: Cursor doesn't hover any hook point</returns>
		/// <remarks>
		/// The following Geometries are supported in this context: 
		/// - Vector3 (Point Geometry)
		/// - Line3 (Line Geometry)
		/// - Rect3 (Rectangle Geometry)
		/// - Poly3 (Poly - Spline, Polyline, Polygon - Geometry)
		/// - Triangle3 (Triangle Geometry)
		/// </remarks>
		public ReshapeIndex IsCursorNearReshapeMarker(double tolerance, Vector3 cursorPos)
		{
			// HitPoint is set again only when a polygon or triangle is tested.
			this.HitPoint = null;
			ReshapeIndex reshapeAction = ReshapeIndex.None;
			var viewMap = this.ViewMap as ViewMap2D;

			// ViewMap must be a ViewMap2D; otherwise viewMap is null and this throws.
			Vector2 cpos = viewMap.WCtoViewManC(new Vector3(cursorPos));
			Vector2 cpos2d = new Vector2(viewMap.WCtoViewManC(cursorPos));

			// distance call
			Vector2 origin = viewMap.DCtoViewManC(new System.Drawing.Point(0, 0));
			// The tolerance argument is always replaced by half the hook size in view units, e.g.
			// a 10-pixel hook gives 5 pixels' worth.
			tolerance = (viewMap.DCtoViewManC(new System.Drawing.Point(Application.Settings.Selection.HookSize, 0)).x - origin.x) / 2;
			Vector3 v3 = this.Geometry as Vector3;
			if (v3 != null)
			{
				var v = new Vector2(viewMap.ViewMan2D.WCtoViewManC(v3));
				if (cpos2d.NearEqual(v, tolerance)) return ReshapeIndex.Inside;
			}

			var l = this.Geometry as Line3;
			if (l != null)
			{
				var line = new Line2(l);
				if (line.GetDistanceToNew(cpos2d) <= tolerance) return ReshapeIndex.Inside;
			}

			var r = this.Geometry as Rect3;
			if (r != null)
			{
				var a = new Vector2(viewMap.ViewMan2D.WCtoViewManC(r.leftTop));
				var b = new Vector2(viewMap.ViewMan2D.WCtoViewManC(r.rightTop));
				var c = new Vector2(viewMap.ViewMan2D.WCtoViewManC(r.leftBottom));
				var d = new Vector2(viewMap.ViewMan2D.WCtoViewManC(r.RightBottom));

				// One Line2 is reused by moving its ends: top a-b, left a-c, bottom d-c, right
				// d-b. A later edge hit overrides an earlier one.
				var line = new Line2(a, b);
				if (Util.Abs(line.GetDistanceToNew(cpos2d)) <= tolerance)
				{
					reshapeAction = ReshapeIndex.CenterTop;
					currentAngle = -line.Angle;
				}

				line.p2.CopyValuesFrom(c);
				if (Util.Abs(line.GetDistanceToNew(cpos2d)) <= tolerance)
				{
					reshapeAction = ReshapeIndex.LeftCenter;
					currentAngle = -line.Angle;
				}

				line.p1.CopyValuesFrom(d);
				if (Util.Abs(line.GetDistanceToNew(cpos2d)) <= tolerance)
				{
					reshapeAction = ReshapeIndex.CenterBottom;
					currentAngle = -line.Angle;
				}

				line.p2.CopyValuesFrom(b);
				if (Util.Abs(line.GetDistanceToNew(cpos2d)) <= tolerance)
				{
					reshapeAction = ReshapeIndex.RightCenter;
					currentAngle = -line.Angle;
				}

				Poly2 poly = new Poly2(r.CreatePolygon());
				var center = poly.GetCenter();
				// Inside the rectangle, the rotate handle is checked only when no edge was hit; it
				// lies one hook size to the right of the center.
				if (poly.IsPointInside(cpos2d) && reshapeAction == ReshapeIndex.None)
				{
					System.Drawing.Point originDC = new System.Drawing.Point(0, 0);
					System.Drawing.Point hookEndDC = new System.Drawing.Point(Application.Settings.Selection.HookSize, 0);
					Vector3 originWC = this.ViewMap.DCtoWC(originDC);
					Vector3 hookEndWC = this.ViewMap.DCtoWC(hookEndDC);
					double hookSizeWC = originWC.GetDistanceTo(hookEndWC);
					reshapeAction = Util.Abs(new Vector2(center.x + hookSizeWC, center.y).GetDistanceTo(cpos2d)) < tolerance &&
						this.BaseObject.IsMutableBy(Modifications.RotateInViewPlane) ? ReshapeIndex.Rotate : ReshapeIndex.Inside;
				}
			}

			var p = this.Geometry as Poly3;
			if (p == null)
			{
				var t = this.Geometry as Triangle3;
				// A triangle is handled through its polygon, so it shares the edge tests.
				if (t != null) p = t.CreatePolygon();
			}
			
			if (p != null)
			{
				Poly2 poly = new Poly2(p);
				poly.Points.Clear();
				foreach (var v in p.Points)
				{
					poly.Points.Add(new Vector2(viewMap.WCtoViewManC(v)));
				}

				var lines = poly.GetEdges();
				// Each edge overwrites reshapeAction, so the last edge within tolerance wins, and
				// Rotate can be set after an edge hit.
				foreach (var line in lines)
				{
					if (Util.Abs(line.GetDistanceToNew(cpos2d)) <= tolerance)
					{
						this.ReshapeLineCursor(line);
						reshapeAction = ReshapeIndex.PolyLine;
					}
					else
					{
						System.Drawing.Point originDC = new System.Drawing.Point(0, 0);
						System.Drawing.Point hookEndDC = new System.Drawing.Point(Application.Settings.Selection.HookSize, 0);
						Vector3 originWC = this.ViewMap.DCtoWC(originDC);
						Vector3 hookEndWC = this.ViewMap.DCtoWC(hookEndDC);
						double hookSizeWC = originWC.GetDistanceTo(hookEndWC);
						var center = poly.GetCenter();
						var rotatePos = new Vector2(center.x + hookSizeWC, center.y);
						if (Util.Abs(cpos2d.GetDistanceTo(rotatePos)) < tolerance &&
							this.BaseObject.IsMutableBy(Modifications.RotateInViewPlane))
						{
							reshapeAction = ReshapeIndex.Rotate;
						}
					}
					// Inside is set only when no earlier edge or rotate test has matched.
					if (reshapeAction == ReshapeIndex.None && poly.IsPointInside(cpos2d))
					{
						reshapeAction = ReshapeIndex.Inside;
					}
				}
				this.HitPoint = new Vector2(cpos2d);
			}
			return reshapeAction;
		}

		/// <summary>
		/// Skips rebuilding the cursor when the angles differ in sign but are within 1e-5 of each
		/// other.
		/// </summary>
		private void ReshapeLineCursor(Line2 line)
		{
			if (reshapeCursor != null)
			{
				if ((currentAngle < 0 && line.Angle > 0) ||
					(currentAngle > 0 && line.Angle < 0))
				{
					if (Util.Abs(currentAngle - line.Angle) < 0.00001) return;
				}
			}
			reshapeCursor = CreateReshapeCursor(-line.Angle);
		}

		#endregion public methods

		/// <summary>
		/// Create a cursor to indicate the direction of the reshape target point.
		/// </summary>
		/// <param name="angle">The angle between the resized point and a fixed coord. (usefull when the reshaped points build a polyline)</param> 
		/// <param name="isHookPoint">Indicates whether the reshape point is represented by a hook point.</param> 
		/// <returns>returns the cursor to indicate the direction that can be followed while modifying the reshape target</returns> 
		private static Cursor CreateReshapeCursor(double angle, bool isHookPoint = false)
		{
			// The old cursor's icon handle is freed before a new one is made, so it must no longer
			// be in use.
			Cursor res = isHookPoint ? arrowPointCursor : reshapeCursor;
			currentAngle = angle;

			if (res != null)
			{
				DestroyIcon(res.Handle);
			}

			AngleType type = angle.GetAngleType();
			if (type == AngleType.Vertical)
			{
				using (Bitmap vertBmp = ResourceHelper.LoadBitmap("imgCurResizeVert"))
				{
					vertCursor = new System.Windows.Forms.Cursor(vertBmp.GetHicon());
				}
				return vertCursor;
			}
			if (type == AngleType.Horizontal)
			{
				using (Bitmap horiBmp = ResourceHelper.LoadBitmap("imgCurResizeHori"))
				{
					horiCursor = new System.Windows.Forms.Cursor(horiBmp.GetHicon());
				}
				return horiCursor;
			}

			Bitmap bmp = isHookPoint ? ResourceHelper.LoadBitmap("cursorReshapePointVert") : ResourceHelper.LoadBitmap("imgCurResizeVert");
			Bitmap canvasBitmap = new Bitmap(bmp.Width, bmp.Height);
			try
			{
				using (Graphics g = Graphics.FromImage(canvasBitmap))
				{
					g.TranslateTransform(bmp.Width / 2f, bmp.Height / 2f); //set the rotate point as the middle of the picture
					g.RotateTransform((float)angle.RadiansToDegrees()); // rotate 
					g.TranslateTransform(-bmp.Width / 2f, -bmp.Height / 2f);//move rotate point to 0,0

					g.DrawImage(bmp, new System.Drawing.Point(0, 0));//draw rotated img
					g.Dispose();

					res = new Cursor(canvasBitmap.GetHicon());
					canvasBitmap.Dispose();
					bmp.Dispose();
				}
			}
			catch //an exception may occur if angle is NAN
			{
				res = System.Windows.Forms.Cursors.WaitCursor;
			}

			return res;
		}

		public Cursor GetCursor(ReshapeIndex index, bool isHook)
		{
			if (isHook)
			{
				// Hook-point cursors are used only if the object allows point translation;
				// otherwise the index falls through to the switch.
				if ((this.BaseObject as IReshapeable)?.IsModifiableBy(ReshapeModifications.PointTranslation) == true)
				{
					return GetReshapePointCursor(index);
				}
			}

			switch (index)
			{
				case ReshapeIndex.LeftTop:
				case ReshapeIndex.LeftCenter:
				case ReshapeIndex.LeftBottom:
				case ReshapeIndex.RightBottom:
				case ReshapeIndex.RightCenter:
				case ReshapeIndex.RightTop:
					reshapeCursor = CreateReshapeCursor(currentAngle);
					return reshapeCursor;
				case ReshapeIndex.CenterBottom:
				case ReshapeIndex.CenterTop:
					reshapeCursor = CreateReshapeCursor(currentAngle);
					return reshapeCursor;
				case ReshapeIndex.Inside:
				case ReshapeIndex.Center:
					if (moveCursor == null)
					{
						moveCursor = new System.Windows.Forms.Cursor(ResourceHelper.LoadBitmap("imgCursorMove32").GetHicon());
					}

					return moveCursor;
				case ReshapeIndex.PolyLine:
					if (reshapeCursor != null) return reshapeCursor;
					reshapeCursor = new System.Windows.Forms.Cursor(ResourceHelper.LoadBitmap("imgCurResizeVert").GetHicon());
					return vertCursor;
				case ReshapeIndex.Rotate:
					if (rotateCursor == null)
					{
						rotateCursor = new System.Windows.Forms.Cursor(ResourceHelper.LoadBitmap("imgCursorRotate24").GetHicon());
					}
					return rotateCursor;
				default:
					return System.Windows.Forms.Cursors.Default;
			}
		}

		private Cursor GetReshapePointCursor(ReshapeIndex index)
		{
			// An index beyond the stored hooks keeps the current cursor.
			if ((int)index < 0 || hookPoints2D.Count <= (int)index)
			{
				return Cursor.Current;
			}
			Vector2 affectedPoint = HookPoints2D[(int)index];

			if (arrowPointCursor == null)
			{
				arrowPointCursor = new Cursor(ResourceHelper.LoadBitmap("imgCursorMovePoint").GetHicon());
			}

			var viewMap = this.ViewMap as ViewMap2D;
			Poly3 poly = this.Geometry as Poly3;

			if (poly == null && this.Geometry is Rect3) poly = ((Rect3)this.Geometry).CreatePolygon();
			if (poly == null && this.Geometry is Triangle3) poly = ((Triangle3)this.Geometry).CreatePolygon();

			if (poly != null)
			{
				Poly2 poly2 = new Poly2(poly);
				poly2.Points.Clear();
				foreach (Vector3 v in poly.Points)
				{
					poly2.Points.Add(new Vector2(viewMap.WCtoViewManC(v)));
				}
				var lines = poly2.GetEdges();
				for (int i = 0; i < lines.Count; i++)
				{
					var line = lines[i];
					// At a vertex the arrow points along the mean angle of its two edges, wrapping
					// around from the first edge to the last.
					if (affectedPoint.NearEqual(line.p1))
					{
						Line2 prev = (i == 0) ? lines[lines.Count - 1] : lines[i - 1];
						return CreateReshapeCursor(-(prev.Angle + (line.Angle - prev.Angle) / 2), true);
					}

					if (affectedPoint.NearEqual(line.p2))
					{
						Line2 next = (i == lines.Count - 1) ? lines[0] : lines[i + 1];
						return CreateReshapeCursor(-(line.Angle + (next.Angle - line.Angle) / 2), true);
					}
				}
			}

			return arrowPointCursor;
		}
	}
}
