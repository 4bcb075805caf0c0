/*
 * Builds the rubber-band preview for the arc tool from the points the tool already holds plus the
 * current cursor point. Draw clears the cursor lines, chooses a construction from tool.Type and
 * tool.Count, and discretizes a circle, ellipse or arc into outline. Only when a Graphics is
 * supplied does it add that outline to the line list and call the base Draw. GetCursorHull calls
 * Draw with a null Graphics to refresh outline for a new point, then returns its bounding
 * rectangle. It returns null until an earlier Draw has produced a non-empty outline.
 */
using System;
using System.Drawing;
using Cad.CyUtil;
using Cad.CyMath;
using Cad.CyGUI.Drawing;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyCore.Tools;
using Cad.CyCore.Graphics2D;
using Cad.CyMath.Collections;

namespace Cad.CyCore.Cursors
{
	/// <summary>
	/// Rubber-band preview for the arc tool: each Draw rebuilds the discretized outline from
	/// the points picked so far plus the current point, and GetCursorHull reuses it.
	/// </summary>
	public class CursorArc : Cursor, ISnapableCursor 
	{
		/// <summary>
		/// Last discretized shape, shared by Draw and GetCursorHull; null when the tool holds no
		/// points or the construction yields no shape.
		/// </summary>
		private Poly3 outline = null;
			
		public CursorArc(Tool Tool) 
			: base (Tool)
		{
		}

		/// <summary>
		/// point is the current cursor position in world coordinates; graphics may be null, in
		/// which case only outline is recomputed.
		/// </summary>
		public override void Draw(System.Drawing.Graphics graphics, IViewMapGeo viewMap, Cad.CyMath.Vector3 point) 
		{
			ViewMap2D viewMap2D = viewMap as ViewMap2D;
			if (viewMap2D == null) return;
			viewMap.WCtoDC(point);


			// Reset before any case runs, so a shape from an earlier call cannot survive a call
			// that builds nothing (no tool points, or no circle center found).
			this.Lines3DClear();
			outline = null;
			ToolArc tool = this.Tool as ToolArc;
			if (tool != null && tool.Count > 0)
			{
				// Identity unless the view the tool started in is 2D; its ZAxis becomes the plane
				// normal of every circle, ellipse and arc below.
				Matrix4 transform = new Matrix4();
				transform.InitIdentity();
				ViewMan2D viewMan2D = tool.StartViewMap.ViewMan as ViewMan2D;
				if (viewMan2D != null)
				{
					transform = viewMan2D.Transform;
				}

				switch (tool.Type)
				{
					case ToolArc.ArcType.ThreePoints:
					{
						if (tool.Count == 1)
						{
							// The first point and the cursor are the two ends of a diameter:
							// (0,0,0) and (4,0,0) give center (2,0,0) and radius 2.
							double radius = tool.Points[0].GetDistanceTo(point) / 2;
							Vector3 center = tool.Points[0].MidPoint(point);							
							outline = (new Circle3(center, radius, transform.ZAxis)).Discretize();
							// A null graphics means the call only computes the outline (see
							// GetCursorHull); nothing is drawn.
							if (graphics != null)
							{
								this.Lines3DAddPoly(outline);
								base.Draw (graphics, viewMap, Cad.CyMath.Vector3.zeroVector );
							}
						}
						if (tool.Count == 2)
						{
							Vector2 p1 = viewMap2D.WCtoViewManC(tool.Points[0]);
							Vector2 p2 = viewMap2D.WCtoViewManC(tool.Points[1]);
							Vector2 p3 = viewMap2D.WCtoViewManC(point);
							// The side test runs in the view manager's 2D coordinates, and the
							// result is inverted for section views; it picks which picked point is
							// the arc's start.
							bool clockwise = p3.OnLeftSide(p1,p2);
							if (viewMap2D.ViewMan is ViewManSection)
							{
								clockwise = !clockwise;
							}

							// When no center is returned, outline stays null and nothing is drawn
							// for this point.
							Vector2 center = ToolCircle.GetCenterFromThreePoints(p1,p2,p3);
							if (center != null)
							{
								double radius1 = center.GetDistanceTo(p1);
								double radius2 = center.GetDistanceTo(p2);
								Vector3 center3 = viewMap2D.ViewManCtoWC(center);
								Vector3 p13 = viewMap2D.ViewManCtoWC(p1);
								Vector3 p23 = viewMap2D.ViewManCtoWC(p2);
								// The arc spans between the first two picked points around the
								// computed center; only their order changes with the clockwise
								// flag, and the cursor point sets only the center.
								outline  = ( clockwise 
									? new Arc3(center3, radius1, radius2, p23, p13, transform.ZAxis)
									: new Arc3(center3, radius1, radius2, p13, p23, transform.ZAxis)
									).Discretize(false, true);
								if (graphics != null)
								{
									this.Lines3DAddPoly(outline);
                                    base.Draw (graphics, viewMap, Cad.CyMath.Vector3.zeroVector );
								}
							}
						}
						break;
					}
					// The first point is the center. With one point, ArcCircle gives a circle
					// through the cursor; otherwise an ellipse whose semi-axes are the x and y
					// offsets in the view's frame, so a cursor offset of (3,4) gives a=3, b=4.
					case ToolArc.ArcType.ThreePointsRadius:
					{
						if (tool.Count == 1)
						{
							if (tool.ArcCircle)
							{
								double radius = tool.Points[0].GetDistanceTo(point);
								Vector3 center = tool.Points[0];
								outline = (new Circle3(center, radius, transform.ZAxis)).Discretize();
								if (graphics != null)
								{
									Lines3DAddPoly(outline);
                                    base.Draw(graphics, viewMap, Cad.CyMath.Vector3.zeroVector); 
								}

							}
							else
							{
								Vector3 p0 = tool.Points[0].Transformed(transform);
								Vector3 p1 = point.Transformed(transform);
								double a = Util.Abs(p1.x - p0.x);
								double b = Util.Abs(p1.y - p0.y);
								outline =(new Ellipse3(tool.Points[0], a, b, transform.ZAxis)).Discretize();
								if (graphics != null)
								{
									Lines3DAddPoly(outline);
                                    base.Draw(graphics, viewMap, Cad.CyMath.Vector3.zeroVector); 
								}
							}
						}
						else
						{
							// With two or more points, the second point fixes the first radius and
							// the cursor sets the arc's other end.
							if (tool.ArcCircle)
							{
								double a = tool.Points[0].GetDistanceTo(tool.Points[1]);
								double b = tool.Points[0].GetDistanceTo(point);
								outline = (new Arc3(tool.Points[0], a, a, tool.Points[1], point, transform.ZAxis)).Discretize(false,true);
								if (graphics != null)
								{
									Lines3DAddPoly(outline);
                                    base.Draw(graphics, viewMap, Cad.CyMath.Vector3.zeroVector); 
								}
							}
							else
							{
								// Elliptic arc: a is the distance to the second point and b the
								// distance to the cursor, running from the cursor to the second
								// point.
								double a = tool.Points[0].GetDistanceTo(tool.Points[1]);
								double b = tool.Points[0].GetDistanceTo(point);
								outline = (new Arc3(tool.Points[0], a, b, point, tool.Points[1], transform.ZAxis)).Discretize(false,true);
								if (graphics != null)
								{
									Lines3DAddPoly(outline);
                                    base.Draw(graphics, viewMap, Cad.CyMath.Vector3.zeroVector); 
								}
							}
						}
						break;
					}
					// The first two points are the ends of a diameter: (0,0) and (6,0) give center
					// (3,0) and radius 3.
					case ToolArc.ArcType.ThreePointsDiameter:
					{
						if (tool.Count == 1)
						{
							if (tool.ArcCircle)
							{
								double radius = 0.5 * tool.Points[0].GetDistanceTo(point);
								Vector3 center = tool.Points[0].MidPoint(point);
								outline = (new Circle3(center, radius, transform.ZAxis)).Discretize();
								if (graphics != null)
								{
									Lines3DAddPoly(outline);
                                    base.Draw(graphics, viewMap, Cad.CyMath.Vector3.zeroVector); 
								}
							}
							else
							{
								// The ellipse is centered on the midpoint, and its semi-axes are
								// the cursor's x and y offsets from that midpoint in the view's
								// frame.
								Vector3 center0 = tool.Points[0].MidPoint(point).Transformed(transform);
								Vector3 p0 = point.Transformed(transform);								
								double a = Util.Abs(p0.x - center0.x);
								double b = Util.Abs(p0.y - center0.y);
								outline = (new Ellipse3(tool.Points[0].MidPoint(point), a, b, transform.ZAxis)).Discretize();
								if (graphics != null)
								{									
									Lines3DAddPoly(outline);
                                    base.Draw(graphics, viewMap, Cad.CyMath.Vector3.zeroVector); 
								}
							}
						}
						else
						{
							if (tool.ArcCircle)
							{
								Vector3 center = tool.Points[0].MidPoint(tool.Points[1]);
								double radius = 0.5 * tool.Points[0].GetDistanceTo(tool.Points[1]);
								outline = (new Arc3(center, radius, radius, tool.Points[1], point, transform.ZAxis)).Discretize(false,true);
								if (graphics != null)
								{
									Lines3DAddPoly(outline);
                                    base.Draw(graphics, viewMap, Cad.CyMath.Vector3.zeroVector); 
								}
							}
							else
							{
								// Both semi-axes are half-distances measured from the first point,
								// and the arc is centered on the midpoint of the first two points.
								double a = 0.5 * tool.Points[0].GetDistanceTo(tool.Points[1]);
								double b = 0.5 * tool.Points[0].GetDistanceTo(point);
								outline = (new Arc3(tool.Points[0].MidPoint(tool.Points[1]), a, b, point, tool.Points[1], transform.ZAxis)).Discretize(false,true);
								if (graphics != null)
								{
									Lines3DAddPoly(outline);
                                    base.Draw(graphics, viewMap, Cad.CyMath.Vector3.zeroVector); 
								}
							}
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returns null for non-2D views and before any Draw has produced a non-empty outline. It
		/// then recomputes outline for point without drawing and returns the 2D bounding box of
		/// that outline as a polygon.
		/// </summary>
		public IGeo3D GetCursorHull( Vector3 point, ViewMapGeo viewMap )
		{
			if (!(viewMap.ViewMan is ViewMan2D) || this.outline == null || outline.PointCount == 0 ) return null;
			Draw(null, viewMap, point);
			// The recomputation can clear outline, for example when no arc center is found.
			if ( this.outline == null ) return null;
			return new Poly3(new Poly2(outline).GetBBox().CreatePolygon());
		}
	}	
}
