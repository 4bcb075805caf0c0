using System.Drawing;
using System.Windows.Forms;
using Cad.CyCore.Tools;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyUtil;
using Cad.CyVisu;
using Cad.CyVisu.Public;
using Cad.MiveTro;

namespace Cad.CyCore.Cursors
{
	/// <summary>
	/// Cursor for picking a plane: it draws an axis arrow in 2D, a height label in top views and
	/// the snapped face in 3D.
	/// </summary>
	public class CursorChoosePlane : Cursor
	{
		#region Members
		//***************************************************
		protected readonly Line2List viewManCursorLines = new Line2List( 6 );

		// Font for z-coordinate-indications
		private readonly Font dot_net_Font;

		#region Members_IDisposable
		// Indicates whether Dispose was already called. 
		private bool disposedValue_;
		#endregion

		//***************************************************
		#endregion Members

		#region ConstructorsDestructor
		//***************************************************
		public CursorChoosePlane( Tool tool ) : base( tool )
		{
			// The fixed red color and width 1 override the inherited line style.
			this.lineColor = System.Drawing.Color.Red;
			this.lineWidth = 1;

			this.dot_net_Font = new Font( "Arial", 12 );

			this.CreateViewManCursorLines();
			this.CreateDefaultCursor3D();
		}

		#region Protected_Dispose_IDisposable
		protected override void Dispose( bool disposing )
		{
			try
			{
				// Check to see if Dispose has already been called. 
				if ( !disposedValue_ )
				{
					// If disposing equals true, dispose all managed  and unmanaged resources. 
					if ( disposing )
					{
						if ( this.dot_net_Font != null )
						{
							this.dot_net_Font.Dispose();
						}
					}
				}
				// The flag is set outside the disposing branch, so a finalizer call also stops any
				// later dispose of the font.
				disposedValue_ = true;
			} finally
			{
				// Call base class implementation.
				base.Dispose( disposing );
			}
		}
		#endregion	

		//***************************************************
		#endregion ConstructorsDestructor

		#region Methodes
		//***************************************************
		public override void Draw( Graphics graphics, IViewMapGeo viewMap, Vector3 point )
		{
			//call base method for general cursor drawing
			base.Draw( graphics, viewMap, point );

			//check if tool is assigned to the view
			if ( viewMap != this.tool.CurrentViewMap )
				return;

			//special method implementation
			ViewMap2D vm = viewMap as ViewMap2D;
			if ( vm != null )
			{
				Vector3 offset = null;
				ViewManSection viewManSection = vm.ViewMan as ViewManSection;
				if ( viewManSection != null )
					offset = vm.ViewManCtoWC( Vector2.zeroVector );
				this.DrawViewManLines2D( graphics, viewMap, (offset != null ? point - offset : point), this.viewManCursorLines );
				
				ViewManTopView viewMan = vm.ViewMan as ViewManTopView;
				if ( viewMan != null )
				{
					//ToolChoosePlane3D doesn't need transformation of 3d figure, already translated of drop height
					double dropLevel = this.tool is ToolChoosePlane3D ? point.z : vm.ActiveFoil.GetDropLevel( point.x, point.y );

					Vector2 pointViewMan = vm.WCtoViewManC( point );
					Unit unit = Application.Settings.Unit.Units[1]; //length is second unit

					string test = "";
					//show Zero
					if ( Util.NearZero( dropLevel ) )
						test += "±";
					//show plus
					else if ( 0 < dropLevel )
						test += "+";

					if ( unit != null )
						test += unit.FormatValue( dropLevel, true );
					else
						test += string.Format( "{0:F3} {1}", dropLevel, "m" );

					Point dcPosition = vm.ViewManCtoDC( pointViewMan );
					dcPosition.X += 4;
					// The label sits up and to the right of the cursor so it does not cover the
					// crosswire.
					dcPosition.Y -= 28;
					graphics.DrawString( test, this.dot_net_Font, Brushes.Red, dcPosition.X, dcPosition.Y );
				}
			}
		}

		/// <summary>
		/// Draws Cursor Node
		/// </summary>
		/// <param name="viewMap">view map to draw cursor</param>
		/// <param name="point">position of cursor</param>
		public override void  Draw3D( IViewMapGeo viewMap, Vector3 point )
		{
			ViewMap3D vm = viewMap as ViewMap3D;
			if ( vm == null )
				return;

			if ( visuObject == null )
				return;

			//remove cursor lines first
			visuObject.Lines3D.Clear();

			DrawCrosswire3D( point, null );

			//add snap triangle representation
			this.DrawSnapObjectPlane3D();

			//update viewmanager lines
			vm.AddVisuObject( visuObject );
		}
		#region Privat
		//***************************************************
		/// <summary>
		/// Creates ViewManager cursor lines, which describe a relative arrow in NDC
		/// </summary>
		protected void CreateViewManCursorLines()
		{
			viewManCursorLines.Clear();
			viewManCursorLines.Add( new CyMath.Geo2D.Line2( 0, 0, 0, 0.8 ) );
			viewManCursorLines.Add( new CyMath.Geo2D.Line2( 0, 0.8, 0.1, 0.6 ) );
			viewManCursorLines.Add( new CyMath.Geo2D.Line2( 0, 0.8, -0.1, 0.6 ) );
			viewManCursorLines.Add( new CyMath.Geo2D.Line2( 0, 0, 0.8, 0 ) );
			viewManCursorLines.Add( new CyMath.Geo2D.Line2( 0.8, 0, 0.6, 0.1 ) );
			viewManCursorLines.Add( new CyMath.Geo2D.Line2( 0.8, 0, 0.6, -0.1 ) );
		}

		//***************************************************
		#endregion Privat

		#region Protected
		//***************************************************
		protected virtual void DrawSnapObjectPlane3D()
		{
			//remove visuObject geometries
			visuObject.RemoveChildren();
			visuFaces.ClearGeometry();

			SnapInfo sInfo = this.tool != null ? this.tool.SnapInfo : null;
			if ( sInfo != null && sInfo.Count > 0 )
			{
				// Only the first snap entry that has a 3D object, a valid triangle id and
				// triangles is shown; the method returns after it.
				for ( int i = 0; i < sInfo.Count; i++ )
				{
					if ( sInfo[i].SnapObject3D != null && sInfo[i].SnapObject3DTriangleID >= 0 )
					{
						Triangle3List tl = sInfo[i].GetSnapTriangles3D();
						if ( tl != null )
						{
							//create visuobject
							foreach ( CyMath.Geo3D.Triangle3 t in tl )
							{
								// Each vertex's x and y serve as its texture coordinates.
								visuFaces.AddVertex(  t.p1,  new Vector2( t.p1.x, t.p1.y ) );
								visuFaces.AddVertex(  t.p2,  new Vector2( t.p2.x, t.p2.y ) );
								visuFaces.AddVertex(  t.p3,  new Vector2( t.p3.x, t.p3.y ) );
								visuFaces.AddFace();
							}
							
							visuObject.AddChild( visuFaces );
							
							return;
						}
					}
				}
			}
		}

		//***************************************************
		#endregion Protected
		#endregion Methodes

		#region Properties
		//***************************************************

		//***************************************************
		#endregion Properties
	} //end CursorChoosePlane


}
