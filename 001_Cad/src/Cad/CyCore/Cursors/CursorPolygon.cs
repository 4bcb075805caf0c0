using System;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyCore.Tools;
using System.Drawing;
using System.Drawing.Drawing2D;
using Cad.CyUtil;

namespace Cad.CyCore.Cursors
{
	using Cad.CyVisu;
	using Cad.CyVisu.Public;
	using Cad.MiveTro;

	/// <summary>
	/// Cursor that previews a polygon under construction, with optional size limits from an
	/// IRestrictedAreaTool.
	/// </summary>
	public class CursorPolygon : Cursor
	{
		public CursorPolygon( Tool tool ) : this( tool, false )
		{
		}

		public CursorPolygon( Tool tool, bool show3D ) : base( tool )
		{
			if ( show3D )
				CreateDefaultCursor3D();
			else
				drawFlags = CursorDrawingFlags.None;
		}

		public override void Draw( Graphics graphics, IViewMapGeo viewMap, Vector3 point )
		{
			//convert position to screen coordinates for GDI
			Point posDC = viewMap.WCtoDC( point );

			ToolPolygon tool = this.Tool as ToolPolygon;
			if ( tool != null && tool.Poly.PointCount > 0 )
			{
				Lines3D.Clear();

				IRestrictedAreaTool resTool = tool as IRestrictedAreaTool;
				Poly3 poly = new Poly3( tool.Poly );
				Vector3 newPoint = new Vector3( point );

				if ( resTool != null )
				{
					//No Point -> take care of X and Y Restriction
					if ( tool.Poly.Points.Count < 2 )
					{
						Vector3 endPoint = poly.Points.Count == 1 ? tool.CurrentPoint : poly.Points[1];

						Line3 line = new Line3( poly.Points[0], endPoint );

						BBox3 lineBox = line.GetBBox();

						//X - Restriction
						if ( lineBox.Width > resTool.MaxWidth + 1e-05 )
						{
							double overlap = lineBox.Width - resTool.MaxWidth;

							//lineBox.Add( -1 * overlap) -> weil wir von negativen Werten ausgehen müssen
							if ( line.p1.x > line.p2.x )
								overlap = -overlap;

							newPoint.x +=  -overlap;
							// The point moves along the line so its direction is kept, e.g. an
							// overlap of 2 on a slope of 0.5 moves it back 2 in x and 1 in y.
							newPoint.y += -overlap * line.Slope;

							line.p2.CopyValuesFrom( newPoint );
							lineBox = line.GetBBox();
						}

						//Y - Restriction
						if ( lineBox.Depth > resTool.MaxHeight )
						{
							double overlap =  lineBox.Depth - resTool.MaxHeight;

							//lineBox.Add( -1 * overlap) -> weil wir von negativen Werten ausgehen müssen
							if ( line.p1.y < line.p2.y ) 
								overlap = -overlap;

							newPoint.y += overlap;

							//We need Vertical Line Cut some dimensions to get in project limits 
							Line3 vertical = new Line3( new Vector3( - 100000, newPoint.y, newPoint.z ), new Vector3(100000, newPoint.y, newPoint.z ) );
							IntersectionResult  res = line.Intersection(vertical);
							if( res.IsIntersecting)
								newPoint.x = res.Intersection3.x ;

						}

						//Fix Res. Poly
						if( resTool.RestrictedPoly == null )
							resTool.RestrictedPoly = new Poly3( poly );
						else if ( resTool.RestrictedPoly.PointCount == poly.PointCount )
							resTool.RestrictedPoly.Points[resTool.RestrictedPoly.Points.Count - 1].CopyValuesFrom( newPoint );
						else
							resTool.RestrictedPoly.Points.Add( newPoint );

					} else
					{
						poly.Points.Add( newPoint );
						DrawRestrictedPolygon( poly, graphics , viewMap, resTool );
						return;
					}
				}

				poly.Points.Add( newPoint );
				Lines3DAddPoly( poly );
				
				base.Draw( graphics, viewMap, new Vector3() );

				//only polygon lines, not visible cursor lines
				if ( lines3D.Count > 0 )
				{
					//status line draw (second last)
					int index = lines3D.Count == 1 ? 0 : lines3D.Count - 2;
					this.DrawLineLength( viewMap as ViewMap2D, graphics, lines3D[index] );
					//cross wire line draw (last)
					if ( lines3D.Count > 1 )
						this.DrawLineLength( viewMap as ViewMap2D, graphics, lines3D[lines3D.Count - 1] );
				}
			}

			//cursor draw
			using ( GdiXorDrawing gdi = new GdiXorDrawing( graphics, lineWidth, lineColor ) )
			{
				Point p1 = new Point( posDC.X, posDC.Y - 10 );
				Point p2 = new Point( posDC.X, posDC.Y + 10 );
				gdi.DrawLine( p1, p2 );
				p1.X = posDC.X - 10;
				p1.Y = posDC.Y;
				p2.X = posDC.X + 10;
				p2.Y = posDC.Y;
				gdi.DrawLine( p1, p2 );
			}
		}

		/// <summary>
		/// Clamps the last point so the polygon's box stays within MaxWidth and MaxHeight, then
		/// draws it with its length labels.
		/// </summary>
		private void DrawRestrictedPolygon( Poly3 poly, Graphics graphics, IViewMapGeo viewMap, IRestrictedAreaTool resTool ) 
		{
			//more then 1 point already exist
			BBox3 polyBox = poly.GetBBox();
			// newPoint refers to the polygon's last point, so moving it changes poly directly.
			Vector3 newPoint = poly.Points[poly.PointCount - 1];
			Line3 line = new Line3( poly.Points[0], poly.Points[poly.PointCount - 1] );

			//X - Restriction
			if ( line.p1.x < line.p2.x )
				line = new Line3( poly.Points[poly.PointCount - 2], poly.Points[poly.PointCount - 1] );

			if ( polyBox.Width > resTool.MaxWidth )
			{
				double overlap = polyBox.Width - resTool.MaxWidth;

				//lineBox.Add( -1 * overlap) -> weil wir von negativen Werten ausgehen müssen
				if ( line.p1.x > line.p2.x )
					overlap = -overlap;

				newPoint.x += -overlap;
				polyBox = poly.GetBBox();
			}

			//Y - Restriction
			if ( polyBox.Depth > resTool.MaxHeight )
			{
				double overlap = polyBox.Depth - resTool.MaxHeight;

				//Based on First Point
				line = new Line3( poly.Points[0], poly.Points[poly.PointCount - 1] );

				//lineBox.Add( -1 * overlap) -> weil wir von negativen Werten ausgehen müssen
				if ( line.p1.y < line.p2.y )
					overlap = -overlap;

				newPoint.y += overlap;
			}
			
			resTool.RestrictedPoly.CopyValuesFrom( poly );

			polyBox = poly.GetBBox();

			Lines3DAddPoly( poly );
			if ( lines3D.Count > 0 )
				this.DrawLineLength( viewMap as ViewMap2D, graphics, lines3D[lines3D.Count - 1] );
			
			if ( lines3D.Count > 1 )
				this.DrawLineLength( viewMap as ViewMap2D, graphics, lines3D[lines3D.Count - 2] );
				
			base.Draw( graphics, viewMap, new Vector3() );
		}


		public override void Draw3D( IViewMapGeo viewMap, Vector3 point )
		{
			ViewMap3D vm = viewMap as ViewMap3D;
			if ( vm == null )
				return;

			//check visuObject
			if ( visuObject == null )
				return;

			//remove lines and faces before redrawing
			visuObject.Lines3D.Clear();
			visuFaces.ClearGeometry();

			//check flags
			if (!FlagSet.AnyFlagsSet( drawFlags, CursorDrawingFlags.DrawCursor3D ) )
				return;

			ToolPolygon tool = this.tool as ToolPolygon;
			if ( tool != null && tool.Poly.PointCount > 0 )
			{
				Poly3 poly3 = (Poly3)tool.Poly.Clone();

				//add current point to poly3
				poly3.Points.Add( point );
				
				Vector3 normal = null;
				
				//create normal from polygon
				if ( poly3.PointCount >= 3 )
				{
					Plane plane = poly3.GetPolygonPlane();
					if ( plane != null )
					{
						normal = plane.Normal;
						// The normal is flipped to face the camera, so the preview face points
						// toward the viewer.
						if ( vm.Camera.Direction.DotProduct( normal ) > 0 )
							normal.Invert();
					}
				}

				// With fewer than three points or no plane, the face uses +Z.
				DrawPolygon3D( poly3, normal != null ? normal : Vector3.unitZ );
			}

			//add visuObject to viewManager
			vm.AddVisuObject( visuObject );

			DrawCrosswire3D( point );
		}
	}
}
