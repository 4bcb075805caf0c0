/*
 * Shows a 3D crosswire at the pointer for the material tool and draws nothing else. The crosswire
 * is drawn into a group node that the constructor creates once with LockDispose set.
 */
using Brivelin.CyCore.Tools;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyVisu;
using Brivelin.CyVisu.Public;
using Brivelin.CyUtil;

namespace Brivelin.CyCore.Cursors
{
	/// <summary>
	/// Cursor spezifisch für Materialtool (ToolMaterial)
	/// </summary>
	public class CursorMaterial : Cursor
	{
		//--- Constructor ---
		// ---------------------------------------------------------
		public CursorMaterial(Tool tool)
			: base(tool)
		{
			visuObject = SceneManager.CreateGroupNode();
			visuObject.LockDispose = true;
		}
		//--- Draw3D ---
		// ---------------------------------------------------------
		public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
		{
			ViewMap3D viewMap3D = viewMap as ViewMap3D;
			if (viewMap3D == null)
				return;

			if (visuObject == null)
				return;
			// The lines are cleared on every call, so only the current crosswire is shown.
			visuObject.Lines3D.Clear();

			DrawCrosswire3D(point, null);

			viewMap3D.AddVisuObject(visuObject);
		}
	}
}
