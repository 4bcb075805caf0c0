using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;
using Cad.CyVisu;
using Cad.CyVisu.Public;
using Cad.CyCore.Tools;
using Cad.MiveTro;

namespace Cad.CyCore.Cursors
{
	/// <summary>
	/// Cursor for point of view tool.
	/// </summary>
	public class CursorPOV : CursorStandard
	{
		/// <summary>
		/// Constructor of CursorPOV
		/// </summary>
		public CursorPOV( Tool tool, CursorStandard.CursorType cursorType ) : base( tool, cursorType )
		{
			this.cursorCrossWireAlways = true;
			this.visuObject = SceneManager.CreateGroupNode();
			this.visuObject.LockDispose = true;
		}

		/// <summary>
		/// Draws viewport cursors for point of view tool.
		/// </summary>
		/// <param name="graphics">canvas to draw on</param>
		/// <param name="viewMap">view map to draw cursor</param>
		/// <param name="point">drawing position</param>
		public override void Draw( Graphics graphics, IViewMapGeo viewMap, Vector3 point )
		{
			ToolPOV povTool = this.Tool as ToolPOV;
			// Until a start point exists, the standard cursor is drawn.
			if ( povTool == null || povTool.Count < 1 )
			{
				base.Draw( graphics, viewMap, point );
				return;
			}

			//non 2D views won't be drawn
			if ( !( viewMap is ViewMap2D ) )
				return;

			this.Lines3DClear();

			double radius = point.GetDistanceTo( povTool.StartPoint );
			Vector3 dirVector = point - povTool.StartPoint;
			Vector3 start = povTool.StartPoint;
			// The two rays lie 30° on each side of the view direction and are joined by an arc,
			// giving a 60° field-of-view wedge.
			Vector3 firstPoint = start + dirVector.RotatedZ( Math.PI / 6 );
			Vector3 secondPoint = start + dirVector.RotatedZ( -Math.PI / 6 );
			Poly3 circle = new Arc3( start, radius, radius, secondPoint, firstPoint, Vector3.unitZ ).Discretize( false, true );

			//world coordinates
			this.Lines3DAddPoly( circle );

			this.Lines3DAddLine( new Line3( start, firstPoint ) );
			this.Lines3DAddLine( new Line3( start, secondPoint ) );

			//work coordinates
			base.Draw( graphics, viewMap, Vector3.zeroVector );
		}

		/// <summary>
		/// Draws orientation cursor for point of view tool.
		/// </summary>
		/// <param name="viewMap">view map to draw cursor</param>
		/// <param name="point">position of cursor</param>
		public override void Draw3D( IViewMapGeo viewMap, Vector3 point )
		{
			ViewMap3D vm = viewMap as ViewMap3D;
			if ( vm == null )
				return;

			ToolPOV povTool = this.Tool as ToolPOV;
			if ( povTool == null )
				return;

			if ( visuObject == null )
				return;

			//remove cursor lines first
			visuObject.Lines3D.Clear();

			DrawCrosswire3D( point );

			if ( povTool.Count >= 1 )
			{
				double radius = point.GetDistanceTo( povTool.StartPoint );
				Vector3 dirVector = point - povTool.StartPoint;
				Vector3 start = povTool.StartPoint;
				Vector3 firstPoint = start + dirVector.RotatedZ( Math.PI / 6 );
				Vector3 secondPoint = start + dirVector.RotatedZ( -Math.PI / 6 );
				Poly3 circle = new Arc3( start, radius, radius, secondPoint, firstPoint, Vector3.unitZ ).Discretize( false, true );
				// All arc points are moved to the start height so the wedge lies flat at the eye
				// level.
				circle.Points[0].z = start.z;
				for ( int i = 1; i < circle.PointCount; i++ )
				{
					circle.Points[i].z = start.z;
					this.DrawLine3D( circle.Points[i - 1], circle.Points[i] );
				}

				this.DrawLine3D( start, firstPoint );
				this.DrawLine3D( start, secondPoint );
	
			}

			//update viewmanager lines
			vm.AddVisuObject( visuObject );
		}
	}
}
