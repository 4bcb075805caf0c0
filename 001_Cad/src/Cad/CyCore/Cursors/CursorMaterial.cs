/*
 * Cursor for the material tool that shows only a 3D crosswire. The constructor gives it its own
 * group node with LockDispose set. On every Draw3D call for a 3D view, the node's old lines are
 * cleared, the crosswire is drawn at the point, and the node is added to the view again.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Cad.CyMath;
using Cad.CyVisu.Public;
using Cad.MiveTro;

namespace Cad.CyCore.Cursors
{
	public class CursorMaterial : Cursor
	{
		#region Members
		//***************************************************

		//***************************************************
		#endregion Members
		#region ConstructorsDestructor
		//***************************************************
		public CursorMaterial( Tools.Tool tool ) : base( tool )
		{
			visuObject = SceneManager.CreateGroupNode();
			visuObject.LockDispose = true;
		}

		//***************************************************
		#endregion ConstructorsDestructor

		#region Methodes
		//***************************************************

		/// <summary>
		/// Draws Cursor Node
		/// </summary>
		/// <param name="viewMap">view map to draw cursor</param>
		/// <param name="point">position of cursor</param>
		public override void Draw3D( IViewMapGeo viewMap, Vector3 point )
		{
			ViewMap3D vm = viewMap as ViewMap3D;
			// Views other than ViewMap3D get no 3D cursor.
			if ( vm == null )
				return;
			
			if ( visuObject == null )
				return;

			//remove cursor lines first
			visuObject.Lines3D.Clear();

			// The lines were cleared first, so each call shows only the crosswire at the current
			// point.
			DrawCrosswire3D( point, null );

			//update viewmanager lines
			vm.AddVisuObject( visuObject );
	
		}

		//***************************************************
		#endregion Methodes
		#region Properties
		//***************************************************

		#endregion Properties
	} //end CursorMaterial


}
