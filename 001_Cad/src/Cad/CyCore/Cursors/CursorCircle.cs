/*
 * Rubber-band cursor for the circle tool in 2D views. From the tool's fixed points and the current
 * point it derives a centre and radius according to the tool's circle type. It discretizes a
 * circle around the view transform's Z axis and draws it with a small cross at the mouse position.
 * The polygon is kept in m_circle, which GetCursorHull refreshes with a null Graphics and then
 * turns into its 2D bounding box.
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
	public class CursorCircle : Cursor, ISnapableCursor
	{
		#region Members
		//***************************************************
		private Poly3 m_circle = null;

		//***************************************************
		#endregion Members
		#region ConstructorsDestructor
		//***************************************************
		public CursorCircle( Tools.Tool Tool ) : base( Tool )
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
			Vector3 center = new Vector3();
			double radius = 0d;

			this.Lines3DClear();
			Tools.ToolCircle toolCircle = this.Tool as Tools.ToolCircle;
			// With no fixed point nothing is drawn, not even the cross.
			if ( toolCircle != null && toolCircle.Count > 0 )
			{
				Matrix4 transform = new Matrix4();
				transform.InitIdentity();
				ViewMan2D viewMan2d = vm.ViewMan as ViewMan2D;
				// A view manager that is not a ViewMan2D keeps the identity transform, so the
				// circle lies around the identity's Z axis.
				if ( viewMan2d != null )
					transform = viewMan2d.Transform;

				switch ( toolCircle.Type )
				{

					//two points: mid point and start point or diameter
					case Tools.ToolCircle.CircleType.TwoPointsRadius:
						// The first point is the centre, e.g. (0,0,0) and a cursor at (3,4,0) give
						// radius 5.
						radius = toolCircle.Points[0].GetDistanceTo( point );
						center = toolCircle.Points[0];
						break;
					case Tools.ToolCircle.CircleType.ThreePoints:
						// With one fixed point the three-point type behaves like the diameter type
						// until a second point exists.
						if ( toolCircle.Count == 1 )
						{
							radius = toolCircle.Points[0].GetDistanceTo( point ) / 2;
							center = toolCircle.Points[0].MidPoint( point );
							break;
						}

						//Calc Real Radius (Fix PL000878)
						Vector2 p1_ = vm.WCtoViewManC( toolCircle.Points[0] );
						Vector2 p2_ = vm.WCtoViewManC( toolCircle.Points[1] );
						Vector2 curPt_ = vm.WCtoViewManC( point );

						Vector2 center_ = Tools.ToolCircle.GetCenterFromThreePoints( p1_, p2_, curPt_ );
						// If no centre comes back, the radius stays 0 and the centre stays at the
						// new vector's initial value.
						if ( center_ != null )
						{
							radius = center_.GetDistanceTo( curPt_ );
							center = vm.ViewManCtoWC( center_ );
						}
						break;
					case Tools.ToolCircle.CircleType.TwoPointsDiameter:
						radius = toolCircle.Points[0].GetDistanceTo( point ) / 2;
						center = toolCircle.Points[0].MidPoint( point );
						break;
					case Tools.ToolCircle.CircleType.TwoPointsRectangle :
						center = toolCircle.Points[0].MidPoint( point );
						//Calculate Radius;
						Vector2 _p1 = vm.WCtoViewManC( toolCircle.Points[0] );
						Vector2 _p2 = vm.WCtoViewManC( point );

						// Fits the circle inside the rectangle, e.g. view points (0,0) and (6,4)
						// give half sizes 3 and 2, so the radius is 2.
						double yDif = Util.Abs( _p2.y - _p1.y ) / 2;
						double xDif = Util.Abs( _p2.x - _p1.x ) / 2;

						radius = yDif;
						if(xDif < yDif )
							radius = xDif;

						break;
				}

				//add circle to lines
				//world coordinates
				m_circle = new Circle3( center, radius, transform.ZAxis ).Discretize();

				// A null Graphics only refreshes m_circle for GetCursorHull; the lines were
				// already cleared and stay empty.
				if ( graphics == null )
					return;

				//work coordinates
				Lines3DAddPoly( m_circle );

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


		public IGeo3D GetCursorHull( Vector3 point, ViewMapGeo viewMap )
		{
			ViewMan2D vm = viewMap.ViewMan as ViewMan2D;
			// Returns null until Draw has produced a non-empty circle at least once.
			if ( vm == null || m_circle == null || m_circle.PointCount == 0 )
				return null;

			//calculate figure for current viewport
			this.Draw( null, viewMap, point );

			// The hull is the axis-aligned 2D box of the circle, turned back into a 3D polygon.
			Poly2 poly = new Poly2( m_circle );
			Poly2 box = poly.GetBBox().CreatePolygon();

			return new Poly3( box );
		}

		//***************************************************
		#endregion Methodes
		#region Properties
		//***************************************************

		#endregion Properties
	} //end CursorCircle


}
