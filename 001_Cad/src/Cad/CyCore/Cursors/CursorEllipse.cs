/*
 * Rubber-band cursor for the ellipse tool in 2D views. Each ellipse type turns the tool's fixed
 * points and the current point into a centre and two semi-axes, with the axis extents measured in
 * view-manager coordinates. The ellipse is discretized around the view transform's Z axis and kept
 * in m_ellipse. Draw then adds it to the cursor lines and draws a small cross at the mouse
 * position. GetCursorHull redraws with a null Graphics to refresh m_ellipse for the given point
 * and returns its 2D bounding box.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;
using Cad.CyVisu;
using Cad.CyVisu.Public;

namespace Cad.CyCore.Cursors
{
	public class CursorEllipse : Cursor, ISnapableCursor
	{
		#region Members
		//***************************************************
		private Poly3 m_ellipse = null;

		//***************************************************
		#endregion Members
		#region ConstructorsDestructor
		//***************************************************
		public CursorEllipse( Tools.Tool Tool ) : base( Tool )
		{
		}

		//***************************************************
		#endregion ConstructorsDestructor

		#region Methodes
		//***************************************************

		public override void Draw( Graphics graphics, IViewMapGeo viewMap, Vector3 point )
		{
			ViewMap2D vm = viewMap as ViewMap2D;
			if ( vm == null )
				return;

			Point dcPoint = viewMap.WCtoDC( point );

			//create circle for view manager
			this.Lines3DClear();
			MiveTro.Tools.ToolEllipse toolEllipse = this.Tool as MiveTro.Tools.ToolEllipse;
			// With no fixed point nothing is drawn, not even the cross.
			if ( toolEllipse != null && toolEllipse.Count > 0 )
			{
				Matrix4 transform = new Matrix4();
				transform.InitIdentity();
				ViewMan2D viewMan2d = vm.ViewMan as ViewMan2D;
				// A view manager that is not a ViewMan2D keeps the identity transform.
				if ( viewMan2d != null )
					transform = viewMan2d.Transform;

				switch ( toolEllipse.Type )
				{
					//two points: mid point and start point or diameter
					case MiveTro.Tools.ToolEllipse.EllipseType.TwoPointsRadius:
						//compute points globally fixed (see PL001659)
						Vector2 _startPosViewMan = vm.WCtoViewManC( toolEllipse.Points[0] );
						Vector2 _endPosViewMan = vm.WCtoViewManC( point );

						// The axes come from the absolute x and y offsets around the first point,
						// e.g. view points (0,0) and (4,-2) give semi-axes 4 and 2.
						double min = Util.Abs( _endPosViewMan.x - _startPosViewMan.x );
						double max = Util.Abs( _endPosViewMan.y - _startPosViewMan.y );
						
						//add ellipse to lines
						//world coordinates
						m_ellipse = new Ellipse3( toolEllipse.Points[0], min, max, transform.ZAxis ).Discretize();
						Lines3DAddPoly( m_ellipse );
						break;
					// An ellipse needs two fixed points; with only one, a line from that point to
					// the cursor is drawn instead.
					case MiveTro.Tools.ToolEllipse.EllipseType.ThreePoints:
						//MidPoint and Radius already fixed (see PL001166)
						if ( toolEllipse.Count > 1 )
						{
							Vector3 p1 = toolEllipse.Points[0];
							Vector3 p2 = toolEllipse.Points[1];
							Vector3 p3 = point;

							double radius2_ = 0;
							Vector3 _direction = p2 - p1;	
							double angle_ = _direction.Angle;

							// The first two points span one axis, e.g. p1 (0,0), p2 (4,0) and
							// cursor (2,1) give centre (2,0), radii 2 and 1, and the angle of the
							// direction (4,0).
							Vector3 _midpoint = p1.MidPoint( p2 );

							radius2_ = (p2 - _midpoint).Length;
							double radius1_ = (p3 - _midpoint).Length;
						

							//add circle to lines
							//world coordinates
							m_ellipse = new Ellipse3( toolEllipse.Points[0].MidPoint( toolEllipse.Points[1] ), radius2_, radius1_, transform.ZAxis, angle_ ).Discretize();
							Lines3DAddPoly( m_ellipse );
						} else
						{
							//draw line from first point to cross-wire position
							Lines3DAddLine( new Line3( toolEllipse.Points[0], point ) ); 
						}
						break;
					case MiveTro.Tools.ToolEllipse.EllipseType.TwoPointsDiameter:
						//compute points globally fixed (see PL001161)
						Vector2 p1Viewman = vm.WCtoViewManC( toolEllipse.Points[0] );
						Vector2 p2Viewman = vm.WCtoViewManC( point );

						// The midpoint is in view coordinates only to size the axes, e.g. (0,0)
						// and (6,2) give 3 and 1; the world centre is taken separately.
						Vector2 midpoint = p1Viewman.MidPoint( p2Viewman );

						double max2D = Util.Abs( p2Viewman.x - midpoint.x );
						double min2D = Util.Abs( p2Viewman.y - midpoint.y );

						//add ellipse to lines
						//world coordinates
						Vector3 center = toolEllipse.Points[0].MidPoint( point );

						m_ellipse = new Ellipse3( center, max2D, min2D, transform.ZAxis ).Discretize();
						Lines3DAddPoly( m_ellipse );
						break;

				}

				// A null Graphics only refreshes m_ellipse for GetCursorHull; the ellipse lines
				// are already added.
				if ( graphics != null )
				{
					// With the diameter option, the axis from the first point to the cursor is
					// drawn as well.
					if ( toolEllipse.WithDiameter )
					{
						//add line to lines keep c# semantic in mind draw main axis of ellipse
						Lines3DAddLine( new Line3( toolEllipse.Points[0], point ) );
					}

					//work coordinates
					base.Draw( graphics, viewMap, Vector3.zeroVector );

					// Cross of 10 device pixels each way around the mouse position.
					using ( GdiXorDrawing gdi = new GdiXorDrawing( graphics, lineWidth, lineColor ) )
					{
						Point p1 = new Point( dcPoint.X, dcPoint.Y - 10 );
						Point p2 = new Point( dcPoint.X, dcPoint.Y + 10 );
						gdi.DrawLine( p1, p2 );
						p1.X = dcPoint.X - 10;
						p1.Y = dcPoint.Y;
						p2.X = dcPoint.X + 10;
						p2.Y = dcPoint.Y;
						gdi.DrawLine( p1, p2 );
					}
				}

			}
		}


		public IGeo3D GetCursorHull( Vector3 point, ViewMapGeo viewMap )
		{
			ViewMan2D vm = viewMap.ViewMan as ViewMan2D;
			// Returns null until Draw has produced a non-empty ellipse at least once.
			if ( vm == null || m_ellipse == null || m_ellipse.PointCount == 0 )
				return null;

			//calculate figure for current viewport
			this.Draw( null, viewMap, point );

			// The hull is the axis-aligned 2D box of the ellipse, returned as a 3D polygon.
			Poly2 poly = new Poly2( m_ellipse );
			Poly2 box = poly.GetBBox().CreatePolygon();

			return new Poly3( box );
		}

		//***************************************************
		#endregion Methodes
		#region Properties
		//***************************************************


		//***************************************************
		#endregion Properties
	} //end CursorEllipse


}
