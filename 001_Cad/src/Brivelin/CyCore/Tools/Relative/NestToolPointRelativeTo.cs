/*
 * Nested point-input tool that lets a parent tool pick a point as an X/Y offset from an origin on
 * a reference plane. It works in steps. Step 0 finds the plane from the surface under the cursor,
 * a reference line, or a polygon given at construction. Step 1 stores the origin in point1. Step 2
 * opens an XY dialog, maps its deltas through the plane matrix and stores the result in point2.
 * Cursor callbacks keep the plane, the triangles under the cursor and their outer edges current,
 * and UpdateCurrentPointOnSurface pulls cursor points onto the plane, preferring nearby corners.
 * Abort or exit is reported back to the parent tool, which also takes over input-mode toggling.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using Brivelin.CyCore.Collections;
using Brivelin.CyMath;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Windows.Forms;
using Brivelin.CyVisu.Public;

using NestPolygonDlg=Brivelin.CyCore.Dlg.DlgToolNestPolygonRelativeTo;

namespace Brivelin.CyCore.Tools.Relative
{
	public class NestToolPointRelativeTo : Tool
	{
		/// <summary>
		/// A handler supplies the triangles of the surface under the cursor. UpdatePlaneUnderCursor
		/// treats a non-null result as a click and null as a plain mouse move.
		/// </summary>
		public delegate Triangle3List OnSurfaceUnderCursorEventHandler(object sender, EventArgsRelativeTo args);
		/// <summary>
		/// Raised after the base mouse-move handling, with the view map as sender.
		/// </summary>
		public System.EventHandler RelativeToolMouseMove;

		/// <summary>
		/// Reset to nothing on every UpdateCurrentPointOnSurface call, and set to
		/// intersectionWithEdge only when a corner or triangle vertex is snapped.
		/// </summary>
		private eSnapType snapType = eSnapType.nothing;
		private int step = 0;
		private Tool parentTool;
		private Vector3 point1;
		/// <summary>
		/// Stays null until the step 2 dialog is confirmed.
		/// </summary>
		private Vector3 point2 = null;
		private Plane referencePlane = null;
		/// <summary>
		/// Read in step 0 when no 3D plane is used: if it is set, the two-point matrix built from
		/// it defines the X/Y axes.
		/// </summary>
		internal Line3 referenceLine = null;
		/// <summary>
		/// Maps plane-local coordinates to world coordinates; referencePlaneMatrixInvers is its
		/// inverse, mapping world points into the plane frame.
		/// </summary>
		private Matrix34 referencePlaneMatrix;
		private Matrix34 referencePlaneMatrixInvers;
		/// <summary>
		/// Refilled only when the reference plane object changes, so it and outsideLines stay
		/// consistent with referencePlane.
		/// </summary>
		private Triangle3List trianglesUnderCursor = new Triangle3List();
		/// <summary>
		/// Outer edges used for corner snapping: polygon contour edges from the polygon
		/// constructor, or edges with no neighbour found by UpdateOutsideLinesAndWalkAreas.
		/// </summary>
		private Line3List outsideLines = new Line3List();
		/// <summary>
		/// Null unless the constructor that takes element properties got a non-null value, so
		/// Properties can return null.
		/// </summary>
		private readonly BasePropertiesCollList elementProperties;
		/// <summary>
		/// Passed to the translation dialog in step 2.
		/// </summary>
		private bool allowToggle = true;

		public event OnSurfaceUnderCursorEventHandler OnSurfaceUnderCursor = null;
		public event System.EventHandler OnBasePropertiesChanged;

		public eSnapType SnapType { set => snapType = value; get => snapType; }
		public int Step => step;

		public Tool ParentTool { set => parentTool = value; get => parentTool; }
		public Vector3 Point1 { set => point1 = value; get => point1; }
		public Vector3 Point2 { set => point2 = value; get => point2; }
		public Plane ReferencePlane => referencePlane;
		public Line3 ReferenceLine => referenceLine;
		public Triangle3List TrianglesUnderCursor => trianglesUnderCursor;
		public Line3List OutsideLines => outsideLines;
		public Matrix34 ReferencePlaneMatrix => referencePlaneMatrix;
		public Matrix34 ReferencePlaneMatrixInvers => referencePlaneMatrixInvers;
		public bool AllowToggle { set => allowToggle = value; get => allowToggle; }

		/// <summary>
		/// Each constructor falls back to a CursorPointRelativeTo cursor when none is given, and
		/// pushes the relative-to constraint that ConstrainPoint applies in steps 1 and 2.
		/// </summary>
		public NestToolPointRelativeTo(Tool tool, Document doc, BFoil foil,
	 string undoText, Cursors.Cursor cursor) : base(doc, foil, undoText, cursor, Tool.ExclusiveMode.Nestable)
		{
			parentTool = tool;

			if (cursor == null)
				this.cursor = new CursorPointRelativeTo(this);
			//Tool-specific constraints
			ToolConstraintStack.Push(new NestConstraintRelativeTo(this));
		}
		public NestToolPointRelativeTo(Tool tool, Document doc, BFoil foil,
		 string undoText, Cursors.Cursor cursor, BaseProperties elementProps) : base(doc, foil, undoText, cursor, Tool.ExclusiveMode.Nestable)
		{
			parentTool = tool;

			// The single property set is wrapped in a list so it can be returned as the tool's
			// Properties.
			if (elementProps != null)
			{
				elementProperties = new BasePropertiesCollList();
				elementProperties.Add(elementProps);
			}

			if (cursor == null)
				this.cursor = new CursorPointRelativeTo(this);
			//Tool-specific constraints
			ToolConstraintStack.Push(new NestConstraintRelativeTo(this));
		}
		/// <summary>
		/// Starts from a known polygon. When its plane can be determined, the matrices are built at
		/// once and the tool begins at step 1, so the first click is the origin. Otherwise it stays
		/// at step 0.
		/// </summary>
		public NestToolPointRelativeTo(Tool tool, Document doc, BFoil foil, string undoText, Cursors.Cursor cursor, Poly3Ex polyEx) : base(doc, foil, undoText, cursor, Tool.ExclusiveMode.Nestable)
		{
			this.parentTool = tool;
			this.referencePlane = polyEx.GetPolygonPlane();
			this.step = 0;
			if (this.referencePlane != null)
			{
				// Flipping both normal and D describes the same plane with a normal that has
				// non-negative z. For example, normal (0,0,-1) with D 5 becomes (0,0,1) with D -5.
				if (this.referencePlane.Normal.z < -0.0001)
				{
					// Reverse plane normal
					Plane buf = new Plane(this.referencePlane.Normal * -1d, this.referencePlane.D * -1d);
					this.referencePlane = buf;
				}

				// The point passed to PlanePN is Normal * D, taken here as the plane's point for
				// the transform to origin.
				PlanePN pnBuf = new PlanePN(this.referencePlane.Normal * this.referencePlane.D, this.referencePlane.Normal);

				this.referencePlaneMatrixInvers = DisplaceToOrigin(pnBuf);
				this.referencePlaneMatrix = Matrix34.Invert(this.referencePlaneMatrixInvers);

				this.step = 1;

				// Lines from edges of polygon
				foreach(Poly3 poly in polyEx.Contours)
				{
					for(int i=0;i<poly.Points.Count;++i)
					{
						// Wraps to the first point so each contour is closed: with 4 points the
						// last edge runs from index 3 to index 0, and every vertex is p1 of
						// exactly one line.
						int i_buf = (i + 1) % poly.Points.Count;
						Line3 ln = new Line3();
						ln.p1.CopyValuesFrom(poly.Points[i]);
						ln.p2.CopyValuesFrom(poly.Points[i_buf]);

						outsideLines.Add(ln);
					}
				}                   
			}

			if (cursor == null) this.cursor = new CursorPointRelativeTo(this);
			//Tool-specific constraints
			ToolConstraintStack.Push(new NestConstraintRelativeTo(this));
		}

		/// <summary>
		/// Converts the pixel snap radius from the settings into a world-space length at point3D.
		/// It returns 0 when the view map is null or anything throws.
		/// </summary>
		public double GetSnapRadiusWC(Vector3 point3D, ViewMapGeo viewMapGeo)
		{
			try
			{
				// get snap radius in DC
				int snapRadius = Application.Settings.Snap.SnapRadius;

				double wcRadius = 0;

				// 3D: project point3D onto the view ray through its own pixel, then project that
				// point onto the ray through the pixel snapRadius to the right. The distance
				// between the two projections is the radius at that depth.
				if (viewMapGeo is ViewMap3D)
				{
					System.Drawing.Point snapCenter = viewMapGeo.WCtoDC(point3D);
					System.Drawing.Point p2 = new System.Drawing.Point(snapCenter.X + snapRadius, snapCenter.Y);

					// 3D
					Ray ray1 = viewMapGeo.GetViewRay(snapCenter);
					Ray ray2 = viewMapGeo.GetViewRay(p2);

					double parameter = 0;
					Vector3 buf1 = Vector3.PlumbPoint(point3D, ray1.origin, ray1.origin + ray1.direction, ref parameter);
					Vector3 buf2 = Vector3.PlumbPoint(buf1, ray2.origin, ray2.origin + ray2.direction, ref parameter);
					if (buf2 != null)
					{
						// The 0.0005 lower bound keeps the radius from reaching zero when the two
						// projections coincide.
						wcRadius = Math.Max(0.0005, buf1.GetDistanceTo(buf2));
					}
				}
				else if (viewMapGeo != null)
				{
					// 2D
					Vector3 p1WC = viewMapGeo.DCtoWC(new System.Drawing.Point(0, 0));
					// 2D: the world distance between the images of pixel (0,0) and pixel
					// (snapRadius,0), which is the same anywhere in the view.
					wcRadius = viewMapGeo.DCtoWC(new System.Drawing.Point(snapRadius, 0)).GetDistanceTo(p1WC);
				}

				return wcRadius;
			}
			catch (Exception ex)
			{
				Logging.Log(this, ex.StackTrace, LoggingType.Error);
				return 0;
			}
		}

		/// <summary>
		/// Tests the axis-aligned cube of half-width rd around o, one coordinate at a time. With o
		/// at the origin and rd 1, p (0.9, 0.9, 0.9) passes although its distance is about 1.56.
		/// </summary>
		private static bool PntInSphere(Vector3 p, Vector3 o, double rd)
		{
			if (p.x < o.x - rd)
				return false;
			if (p.y < o.y - rd)
				return false;
			if (p.z < o.z - rd)
				return false;

			if (p.x > o.x + rd)
				return false;
			if (p.y > o.y + rd)
				return false;
			if (p.z > o.z + rd)
				return false;
			return true;
		}

		/// <summary>
		/// Modifies point3D in place. With no reference plane the point is left unchanged and
		/// snapType stays nothing.
		/// </summary>
		internal void UpdateCurrentPointOnSurface(ViewMapGeo viewMap, Vector3 point3D)
		{
			this.snapType = eSnapType.nothing;

			if (referencePlane == null)
			{
				return;
			}

			ViewMap3D viewMap3D = viewMap as ViewMap3D;
			if (viewMap3D != null)
			{
				this.UpdateCurrentPointOnSurface3D(viewMap3D, point3D);
			}
			else
			{
				// Non-3D views: the point is replaced by the intersection of its view ray with the
				// plane, and stays unchanged if the ray is parallel to the plane.
				IntersectionResult isect = viewMap.GetViewRay(point3D).Intersection(referencePlane);
				if (isect.IsIntersecting)
				{
					point3D.CopyValuesFrom(isect.Intersection3);
				}
			}
		}

		/// <summary>
		/// Priority: the nearest outsideLines corner within the snap radius, then the nearest
		/// vertex of the snapped triangle, then the plain intersection of the cursor ray with the
		/// plane.
		/// </summary>
		private void UpdateCurrentPointOnSurface3D(ViewMap3D viewMap3D, Vector3 point3D)
		{
			if (referencePlane == null || viewMap3D == null) return;

			// The ray comes from the current pixel position, not from point3D, which is used only
			// as output.
			Ray viewRay = viewMap3D.GetViewRay(this.CurrentPixPoint);

			IntersectionResult isect = viewRay.Intersection(referencePlane);
			if (isect.IsIntersecting)
			{
				Vector3 p = isect.Intersection3;
				double snapDistance = this.GetSnapRadiusWC(p, viewMap3D);

				// check outside edges
				List<Vector3> cornerPoints = new List<Vector3>();
				// Only each line's p1 is tested. For closed contours that covers every vertex
				// once.
				foreach (Line3 ln in outsideLines)
				{
					if (PntInSphere(p, ln.p1, snapDistance))
					{
						cornerPoints.Add(ln.p1);
					}
				}
				// Example: with a snap radius of 0.5 and cursor intersection (0,0,0), corners
				// (0.3,0,0) and (0.1,0.1,0) both qualify, and the second one is taken because it
				// is nearer.
				if (cornerPoints.Count > 0)
				{
					double shortestDist = double.MaxValue;
					Vector3 shortestPoint = new Vector3();
					foreach (Vector3 v in cornerPoints)
					{
						double dist = v.GetDistanceTo(p);
						if (dist < shortestDist)
						{
							shortestDist = dist;
							shortestPoint.CopyValuesFrom(v);
						}
					}
					if (shortestDist < double.MaxValue)
					{
						point3D.CopyValuesFrom(shortestPoint);
						this.snapType = eSnapType.intersectionWithEdge;
						return;
					}
				}

				// check corners of the snapped triangle
				viewRay = viewMap3D.GetViewRay(this.CurrentPixPoint);
				isect = viewRay.Intersection(referencePlane);
				if (isect.IsIntersecting)
				{
					// Only the first snap entry is used, and only when it is a point or line hit
					// on a 3D object with a valid triangle ID.
					if (snapInfo.Count > 0)
					{
						SnapData snapData = snapInfo[0];
						if (snapData.Type == SnapData.SnapType.Point || snapData.Type == SnapData.SnapType.Line)
						{
							try
							{
								if (snapData.SnapObject3D != null && snapData.SnapObject3DTriangleID >= 0)
								{
									IDisplayList displayList = snapData.SnapObject3D.DisplayList;
									int index1 = 0;
									int index2 = 0;
									int index3 = 0;
									Vector3[] vertices = new Vector3[] { new Vector3(), new Vector3(), new Vector3() };
									// Reads the three vertex positions of the hit triangle from
									// the object's display list.
									displayList.GetFace(snapData.SnapObject3DTriangleID, ref index1, ref index2, ref index3);
									displayList.GetVertex(index1, vertices[0]);
									displayList.GetVertex(index2, vertices[1]);
									displayList.GetVertex(index3, vertices[2]);
									Vector3 rayEnd = viewRay.origin + viewRay.direction;
									double parameter = 0;
									double nearestDist = double.MaxValue;
									Vector3 nearestVertex = null;
									foreach (Vector3 vertex in vertices)
									{
										// A vertex qualifies if its perpendicular distance to the
										// view ray is below the snap radius. The closest
										// qualifying vertex wins.
										Vector3 plumb = Vector3.PlumbPoint(vertex, viewRay.origin, rayEnd, ref parameter);
										if (plumb != null)
										{
											double vertexDist = plumb.GetDistanceTo(vertex);
											if (vertexDist < snapDistance && vertexDist < nearestDist)
											{
												nearestDist = vertexDist;
												nearestVertex = new Vector3(vertex);
											}
										}
									}
									if (nearestVertex != null && referencePlane != null)
									{
										// The vertex is projected onto the reference plane along
										// the plane normal, so the result lies on the plane.
										Vector3 projected = new PlanePN(referencePlane.Normal * referencePlane.D, referencePlane.Normal).Intersection(nearestVertex, nearestVertex + referencePlane.Normal);
										if (projected != null)
										{
											point3D.CopyValuesFrom(projected);
											this.snapType = eSnapType.intersectionWithEdge;
											return;
										}
									}
								}
							}
							catch { }
						}
					}
					// Reached when no vertex qualified or the vertex lookup threw, since the catch
					// above swallows the error.
					point3D.CopyValuesFrom(p);
				}
			}
		}

		/// <summary>
		/// Returns the world point that lies at the snap radius diagonally from point3D on screen,
		/// to the lower left or lower right depending on xNegativ. It returns null outside 3D views
		/// or on error.
		/// </summary>
		public static Vector3 GetSnapRadiusDiagonalpoint(Vector3 point3D, ViewMapGeo viewMapGeo, bool xNegativ)
		{
			try
			{
				int snapRadius = Application.Settings.Snap.SnapRadius;
				int snapRadiusDiagonal;

				if (viewMapGeo is ViewMap3D)
				{
					// 0.70711 is about 1/sqrt(2), so the diagonal offset has length snapRadius.
					// For example, a radius of 10 gives an offset of 7 pixels on each axis after
					// truncation.
					snapRadiusDiagonal = (int)(snapRadius * 0.70711);
					System.Drawing.Point snapCenter = viewMapGeo.WCtoDC(point3D);
					System.Drawing.Point p2;

					if (xNegativ)
					{
						p2 = new System.Drawing.Point(snapCenter.X - snapRadiusDiagonal, snapCenter.Y + snapRadiusDiagonal);
					}
					else
					{
						p2 = new System.Drawing.Point(snapCenter.X + snapRadiusDiagonal, snapCenter.Y + snapRadiusDiagonal);
					}
					// 3D
					Ray ray1 = viewMapGeo.GetViewRay(snapCenter);
					Ray ray2 = viewMapGeo.GetViewRay(p2);

					double parameter = 0;
					Vector3 buf1 = Vector3.PlumbPoint(point3D, ray1.origin, ray1.origin + ray1.direction, ref parameter);
					Vector3 buf2 = Vector3.PlumbPoint(buf1, ray2.origin, ray2.origin + ray2.direction, ref parameter);
					if (buf2 != null)
					{
						return buf2;
					}
				}

				return null;
			}
			catch (Exception ex)
			{
				Logging.Log(null, ex.StackTrace, LoggingType.Error);
				return null;
			}
		}

		/// <summary>
		/// Returns the document object owning the first usable snap hit: in 3D it is found by the
		/// GUID of the hit object's root, in 2D it is the hit object's Owner.
		/// </summary>
		internal static BaseObject GetOwnerBaseObject(Tool tool)
		{
			// get snapInfo
			SnapInfo snapInfo = tool.SnapInfo;
			if (snapInfo != null && snapInfo.Count > 0)
			{
				if (tool.CurrentViewMap is ViewMap3D)
				{
					foreach (SnapData snapData in snapInfo)
					{
						if (snapData.SnapObject3D != null)
						{
							// Returns at the first 3D hit even if the GUID lookup yields nothing
							// or something that is not a BaseObject, in which case the result is
							// null.
							return tool.Document.FindBaseObjectByGuid(snapData.SnapObject3D.Root.GUID) as BaseObject;
						}
					}
				}
				else
				{
					foreach (SnapData snapData in snapInfo)
					{
						if (snapData.SnapObject != null && snapData.SnapObject.Owner != null)
						{
							return snapData.SnapObject.Owner;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Null when no handler is attached, which the caller treats as the mouse-move case.
		/// </summary>
		private Triangle3List OnSurfaceUnderCursor_(EventArgsRelativeTo args)
		{
			if (OnSurfaceUnderCursor != null)
			{
				return OnSurfaceUnderCursor(this, args);
			}
			return null;
		}

		/// <summary>
		/// Runs on cursor updates in step 0. It derives referencePlane from the first triangle
		/// under the cursor and rebuilds triangles and outer edges only when the plane object
		/// changes. Any exception is swallowed, leaving whatever state was already set.
		/// </summary>
		private void UpdatePlaneUnderCursor(IViewMapGeo viewMap)
		{
			Vector3 intersectPoint = null;
			Plane oldRefplane = referencePlane;
			try
			{
				EventArgsRelativeTo args = new EventArgsRelativeTo(GetOwnerBaseObject(this), viewMap);
				Triangle3List tris = OnSurfaceUnderCursor_(args);
				ViewMap3D vm3D = viewMap as ViewMap3D;
				if (vm3D != null)
				{
					// 3D
					intersectPoint = vm3D.DCtoWC(this.CurrentPixPoint);

					Triangle3List usedTris = null;
					// Click
					if (tris != null)
					{
						usedTris = tris;
					}
					// Mousemove
					else
					{
						usedTris = CursorPointRelativeTo.GetTrianglesUnderCursorPlane(this, intersectPoint, true);
					}
					if (usedTris != null && usedTris.Count > 0)
					{
						Triangle3 tr = usedTris[0];
						Plane newPlane = new Plane(tr.p1, tr.p2, tr.p3);
						if (referencePlane == null)
						{
							referencePlane = newPlane;
						}
						else
						{
							// Plane will not be unnecessarily changed
							const double eps = 0.000001;
							// Keeping the old Plane instance when no coefficient differs by more
							// than 1e-6 makes the ReferenceEquals check below skip the rebuild
							// while the cursor stays on the same face.
							if (Math.Abs(newPlane.A - referencePlane.A) > eps || Math.Abs(newPlane.B - referencePlane.B) > eps || Math.Abs(newPlane.C - referencePlane.C) > eps || Math.Abs(newPlane.D - referencePlane.D) > eps)
							{
								// Plane has changed
								referencePlane = newPlane;
							}
						}
					}
					else
					{
						referencePlane = null;
					}
				}
				else
				{
					// Outside 3D views there is no surface plane, so the plane and the triangles
					// are cleared.
					referencePlane = null;
					trianglesUnderCursor.Clear();
				}
				// A clicked surface supplies its own triangles. Otherwise the full triangle set
				// under the cursor is fetched, with false as the last argument instead of the true
				// used for the plane lookup.
				if (!ReferenceEquals(oldRefplane, referencePlane))
				{
					trianglesUnderCursor.Clear();
					if (tris != null)
					{
						this.trianglesUnderCursor.AddRange(tris);
						UpdateOutsideLinesAndWalkAreas(tris);
					}
					else
					{
						Triangle3List trisBuffer = CursorPointRelativeTo.GetTrianglesUnderCursorPlane(this, intersectPoint, false);
						if (trisBuffer != null && trisBuffer.Count > 0)
						{
							this.trianglesUnderCursor.AddRange(trisBuffer);
							UpdateOutsideLinesAndWalkAreas(trisBuffer);
						}
					}
				}
			}
			catch { }
		}

		/// <summary>
		/// Finds the outer edges of a triangle set. Each triangle becomes a WalkArea, and every
		/// pair whose members both have at most two neighbour edges is linked with SetNeighbors.
		/// The work grows with the square of the triangle count.
		/// </summary>
		private void UpdateOutsideLinesAndWalkAreas(Triangle3List tris)
		{
			outsideLines.Clear();
			List<NestPolygonDlg.WalkArea> walkAreas = new List<NestPolygonDlg.WalkArea>();
			foreach (Triangle3 t in tris)
			{
				walkAreas.Add(new NestPolygonDlg.WalkArea(t));
			}

			int count = walkAreas.Count;
			for (int i = 0; i < count; i++)
			{
				NestPolygonDlg.WalkArea t1 = walkAreas[i];
				if (t1.cntNeigborEdges <= 2)
				{
					for (int j = 0; j < count; j++)
					{
						if (i != j)
						{
							NestPolygonDlg.WalkArea t2 = walkAreas[j];
							if (t2.cntNeigborEdges <= 2)
							{
								NestPolygonDlg.WalkArea.SetNeighbors(t1, t2);
							}
						}
					}
				}
			}

			// Edges whose Tag is still null after linking are taken as boundary edges and copied
			// into outsideLines.
			foreach (NestPolygonDlg.WalkArea wa in walkAreas)
			{
				foreach (Line3 edge in wa.edges)
				{
					if (edge.Tag == null)
					{
						outsideLines.Add(new Line3(edge));
					}
				}
			}
		}

		private void UpdateOutsideLinesAndReferenzeplane(IViewMapGeo viewMap)
		{

		}

		/// <summary>
		/// Returns the x- and y- translation relativ to the Tool properties X- and Y-Axis
		/// </summary>
		/// <returns></returns>
		public Vector2 GetRelativeTranslation()
		{
			Vector2 temp2D = new Vector2();
			try
			{
				// Both points are mapped into the plane frame, and the X/Y of their difference is
				// returned. If the matrix or a point is missing, the exception is swallowed and
				// (0,0) is returned.
				Vector3 startPointRelativ = this.referencePlaneMatrixInvers.MultPoint(point1);
				Vector3 currentPoint = this.referencePlaneMatrixInvers.MultPoint(this.currentPoint) - startPointRelativ;
				temp2D.x = currentPoint.x;
				temp2D.y = currentPoint.y;
			}
			catch { }
			return temp2D;
		}

		/// <summary>
		/// Sets the current point relativ to the Tool properties X- and Y-Axis
		/// </summary>
		/// <param name="relativeX"></param>
		/// <param name="relativeY"></param>
		public bool SetCurrentPoint(double relativeX, double relativeY)
		{
			try
			{
				// An offset below 0.0001 on both axes is rejected and currentPoint keeps its
				// value.
				if (Math.Abs(relativeX) < 0.0001 && Math.Abs(relativeY) < 0.0001)
				{
					return false;
				}
				// The local offset is mapped as a direction, without translation, and then added
				// to the origin. With an identity matrix and point1 (1,2,3), input (5,0) gives
				// currentPoint (6,2,3).
				Vector3 relativeCurretnpoint = this.referencePlaneMatrix.MultNormalNotNormalize(new Vector3(relativeX, relativeY, 0));
				this.currentPoint = this.point1 + relativeCurretnpoint;

				return true;
			}
			catch 
			{
				return false;
			}

			}

		/// <summary>
		/// Only Abort and Exit are forwarded to the parent. A completed point is handed over
		/// through Result.Point from TransferPoint.
		/// </summary>
		public override void OnDeactivate(Result result)
		{
			base.OnDeactivate(result);
			if (ParentTool != null)
			{
				if (result == Result.Abort || result == Result.Exit)
				{
					ParentTool.OnDataReceived(result);
				}
			}
		}

		public override Result OnMouseMove(object sender, MouseEventArgs e, IViewMapGeo viewMap)
		{
			Result res = base.OnMouseMove(sender, e, viewMap);
			if (RelativeToolMouseMove != null)
				RelativeToolMouseMove(viewMap, e);
			return res;
		}

		/// <summary>
		/// While nested, toggling is delegated so that the parent's input mode changes rather than
		/// this tool's.
		/// </summary>
		public override void ToggleInputMode()
		{
			if (ParentTool != null)
			{
				ParentTool.ToggleInputMode();
				return;
			}
			base.ToggleInputMode();
		}

		/// <summary>
		/// Builds the world-to-plane transform: translate the plane point to the origin, then
		/// rotate about Z and X so the normal lines up with the z axis.
		/// </summary>
		private Matrix34 DisplaceToOrigin(PlanePN polygonPlanePN)
		{
			Matrix34 result = Matrix34.Translation(-polygonPlanePN.Point.x, -polygonPlanePN.Point.y, -polygonPlanePN.Point.z);
			// n is the length of the normal's XY part. When it is near zero the normal is already
			// along z and only the translation, plus the RotationX for a negative normal, is used.
			double n = Util.Sqrt(polygonPlanePN.Normal.x * polygonPlanePN.Normal.x + polygonPlanePN.Normal.y * polygonPlanePN.Normal.y);
			if (n > 1e-08)
			{
				// Example: normal (1,0,0) gives n = 1, rotXAngle = atan2(0,1) - pi/2 = -pi/2 and
				// rotZAngle = atan2(0,1) - pi/2 = -pi/2.
				double rotXAngle = Util.Atan2(polygonPlanePN.Normal.z, n) - Math.PI / 2;
				double rotZAngle = Util.Atan2(polygonPlanePN.Normal.y, polygonPlanePN.Normal.x) - Math.PI / 2;
				double sinX = Util.Sin(rotXAngle);
				double cosX = Util.Cos(rotXAngle);
				double sinZ = Util.Sin(rotZAngle);
				double cosZ = Util.Cos(rotZAngle);
				result *= Matrix34.RotationZ(cosZ, sinZ);
				result *= Matrix34.RotationX(cosX, sinX);
			}
			else
			{
				if (polygonPlanePN.Normal.z < -1e-08)
				{
					result *= Matrix34.RotationX(1, 0);
				}
				return result;
			}
			// to ensure that the polygon surface normal points parallel to the positive z-axis
			if (result.MultNormalNotNormalize(polygonPlanePN.Normal).z > 1e-08)
			{
				result *= Matrix34.RotationZ(-1, 0);
			}
			return result;
		}

		/// <summary>
		///      tool-specific actions after data point received
		/// </summary>
		/// <param name="point"></param>
		/// <returns status="Result"></returns>
		protected override Result TransferPoint(Vector3 point)
		{
// This tool uses several steps:
// 0 no reference plane exists
// 1 define the origin on the reference plane
// 2 define the second point and transfer the coordinates to the parent tool

			// no reference plane defined yet
			if (step == 0)
			{
				// In a 3D view with a plane already found, this click only fixes the plane
				// matrices and returns GoOn, so the next click gives the origin.
				if ( (currentViewMap as ViewMap3D) != null)
				{
					step = 1;

					// Is a reference Plane defined?
					if (referencePlane != null)
					{
						PlanePN pnBuf = new PlanePN(referencePlane.Normal * referencePlane.D, referencePlane.Normal);

						referencePlaneMatrixInvers = DisplaceToOrigin(pnBuf);
						referencePlaneMatrix = Matrix34.Invert(referencePlaneMatrixInvers);
						return Result.GoOn;
					}
				}
				// Other cases, 2D or no plane found, fall through to the step 1 block in this same
				// call, so this point becomes the origin right away.
				step = 1;
				if (referenceLine != null)
				{
					// Axes come from the reference line's two points; without a line,
					// default-constructed matrices are used.
					referencePlaneMatrix = Brivelin.CyMath.Matrix34.FromTwoPoints(referenceLine.p1, referenceLine.p2);
					referencePlaneMatrixInvers = Matrix34.Invert(referencePlaneMatrix);
				}
				else
				{
					referencePlaneMatrix = new Matrix34();
					referencePlaneMatrixInvers = new Matrix34();
				}
			}

			// set reference plane matrices
			if(step == 1)
			{
				// The constraint pushed in the constructor adjusts currentPoint before it is
				// stored.
				if (this.ToolConstraintStack != null)
				{
					this.ToolConstraintStack.ConstrainPoint(this, ref this.currentPoint);
				}
				// Set corrdinates for parent tool
				step = 2;
				// A copy is stored, so later changes to currentPoint do not move the origin.
				point1 = new Vector3(currentPoint);
				return Result.GoOn;
			}

			// second point received
			if (step == 2)
			{
				if (this.ToolConstraintStack != null)
				{
					this.ToolConstraintStack.ConstrainPoint(this, ref this.currentPoint);
				}
				//ShowDialog
				DlgTranslationsXY dlg = new DlgTranslationsXY(this,allowToggle);
				// The dialog's deltas are plane-local offsets from point1, mapped to world like in
				// SetCurrentPoint. Result.Point hands point2, also copied into currentPoint, to
				// the caller.
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					Vector3 relativCurrentPoint = new Vector3(dlg.DeltaX, dlg.DeltaY, 0);
					relativCurrentPoint = referencePlaneMatrix.MultNormalNotNormalize(relativCurrentPoint);
					this.point2 = this.point1 + relativCurrentPoint;
					this.currentPoint.CopyValuesFrom(point2);

					return Result.Point;

				}
				else
				{
				// Cancelling resets to step 0 and aborts, and OnDeactivate then tells the parent.
				step = 0;
				return Result.Abort;

				}
			}
			// Base class moves all data to the CurrentPoint field
			return base.TransferPoint(point);
		}

		public override void ModifyCursorOnReplace(IViewMapGeo viewMap)
		{
			switch (step)
			{
				case 0:
					// Plane tracking runs only before a plane is fixed. Steps 1 and 2 keep the
					// plane chosen in step 0.
					UpdatePlaneUnderCursor(viewMap);
					break;
				case 1:
					UpdateOutsideLinesAndReferenzeplane(viewMap);
					break;
				default:
					break;
			}

			base.ModifyCursorOnReplace(viewMap);
		}

		public override void SetStatusbarText()
		{
			// Step 0 shows one prompt when a plane is under the cursor and another when none is.
			switch (step)
			{
				case 0:
					if (referencePlane != null)
					{
						Application.StatusbarText = ResourceHelper.GetString("strStatusRelChoosePlane");
					}
					else
					{
						Application.StatusbarText = ResourceHelper.GetString("strStatusRelPlaceOriDir");

					}
					break;
				case 1:
					Application.StatusbarText = ResourceHelper.GetString("strStatusRelPlaceOri");
					break;
				case 2:
					Application.StatusbarText = ResourceHelper.GetString("strStatusRelPlaceDist");
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Null for tools built without element properties.
		/// </summary>
		public override BasePropertiesCollList Properties => elementProperties;

		/// <summary>
		/// caseID is not used. The event receives the property list as sender.
		/// </summary>
		public override void OnPropertiesChanged(int caseID, DialogEventArgs e)
		{
			if (OnBasePropertiesChanged != null)
			{
				OnBasePropertiesChanged(this.Properties, e);
			}
		}

		/// <summary>
		/// Uses this tool's own snap information.
		/// </summary>
		public Line3 GetSnapEdge()
		{
			return GetSnapEdge(true, this.snapInfo);
		}

		/// <summary>
		/// The loop stops at the first line-type entry, the nearest one. In 2D without a ViewMan2D
		/// it returns null.
		/// </summary>
		public static Line3 GetSnapEdge(bool doProjectToRefPlane, SnapInfo snapInfo)
		{
			Trace.WriteLine("GetSnapEdge");
			Line3 line = null;
			if (snapInfo != null)
			{
				foreach (SnapData snapData in snapInfo)
				{
					Trace.WriteLine(" Distance : " + snapData.Distance.ToString());
					if (snapData.Type == SnapData.SnapType.Line)
					{
						if (snapData.SnapLineWC != null)
						{
							// The endpoints are copied so the returned line does not share points
							// with the snap data.
							line = new Line3(new Vector3(snapData.SnapLineWC.p1), new Vector3(snapData.SnapLineWC.p2));
						}
						else if (snapInfo.ViewMap is ViewMap2D && snapData.SnapLine != null)
						{
							// 2D
							ViewMan2D vm2D = snapInfo.ViewMap.ViewMan as ViewMan2D;
							if (vm2D == null)
								return null;
							Line3 lineWC = new Line3(new Vector3(snapData.SnapLine.p1), new Vector3(snapData.SnapLine.p2));
							line = vm2D.ViewManCtoWC(lineWC);
						}
					}
					if (line != null)
						break;
				}
			}

			return line;
		}

		/// <summary>
		/// Clearing before drawing removes the old cursor image in every view before the new one is
		/// drawn.
		/// </summary>
		public virtual void ShowCursorInAllViews()
		{
			UpdateAllViews(ViewUpdateReason.ClearCursor);
			UpdateAllViews(ViewUpdateReason.DrawCursor);
		}

		/// <summary>
		/// Only nothing and intersectionWithEdge are assigned inside this class.
		/// </summary>
		public enum eSnapType
		{
			nothing = 0,
			point = 1,
			edge = 2,
			intersectionWithEdge = 3,
		}
	}
}
