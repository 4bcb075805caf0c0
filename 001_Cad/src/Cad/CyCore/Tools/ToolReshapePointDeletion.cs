/*
 * Removes the clicked vertex from a Poly3 object. The clicked point is resolved to a hook and a
 * vertex index and checked against the poly, then a copy without that vertex is committed through
 * ReshapeObject.
 */
using Cad.CyCore.Cursors;

using Cad.CyMath;
using Cad.CyMath.Geo3D;

using Cad.CyUtil.Win32;
using Cad.CyCore.Resources;
using Cad.MiveTro;

namespace Cad.CyCore.Tools
{
	/// <summary>
	/// Punkt aus einem Poly3 löschen
	/// </summary>
	public class ToolReshapePointDeletion : Tool
	{
		public ToolReshapePointDeletion(Document doc, BFoil foil, string undoText)
			: base(doc, foil, undoText, null, ExclusiveMode.Exclusive)
		{
			this.restrictToWorkingPlane = false;
			this.restrictToStartViewMap = true;
			this.cursor = new CursorCrossWire3D(this, 0.5);
		}

		#region Added IToolClass Methods (2)

		protected override Result TransferPoint(Vector3 point)
		{
			base.TransferPoint(point);

			int hookIndex = -1;
			HookInformation hi = null;
			Poly3 poly;

			ViewMap2D vm2D = startViewMap as ViewMap2D;

			// In a 2D view the hook under the point is hit-tested. A hit on an object that is not
			// selected aborts, and no hit leaves hi null, which aborts below.
			if (vm2D != null)
			{
				Vector2 viewManPoint = vm2D.WCtoViewManC(point);
				if (vm2D.HookHitTest(viewManPoint, out hi, out hookIndex))
				{
					if (hi != null && !document.SelectedObjects.Contains(hi.BaseObject))
					{
						return Result.Abort;
					}
				}
			}

			ViewMap3D vm3D = startViewMap as ViewMap3D;
			if (vm3D != null)
			{
				// In a 3D view the first snap result's object is mapped back to its hook, which
				// also supplies the vertex index.
				if (snapInfo != null && snapInfo.Count > 0)
				{
					hi = vm3D.FindHookInfoByGuid(snapInfo[0].SnapObject3D.GUID);
					if (hi == null)
					{
						return Result.Abort;
					}
					else
					{
						hookIndex = hi.PointIndex;
					}
				}
			}

			if (hi == null)
			{
				return Result.Abort;
			}

			poly = hi.Geometry as Poly3;
			if (poly == null)
			{
				return Result.Abort;
			}

			if (hookIndex < 0 || hookIndex >= poly.PointCount)
			{
				return Result.Abort;
			}

			// Minimum Point count for Hook to delete
			if (poly.Closed && poly.PointCount < 4 || 
				!poly.Closed && poly.PointCount < 3)
			{
				// Deletion must leave a usable shape: a closed poly needs at least four points so
				// that three remain, and an open one needs three so that two remain. A closed
				// triangle, for example, beeps and aborts.
				CyUtil.Win32.User32Api.MessageBeep(User32Api.MB_ICONEXCLAMATION);
				return Result.Abort;
			}

			// The copy is changed instead of the original, so ReshapeObject receives both the old
			// and the new geometry.
			Poly3 transPoly = new Poly3(poly);

			transPoly.Points.RemoveAt(hookIndex);

			BaseObjectEventDataReshaped eReshaped =
				new BaseObjectEventDataReshaped(poly,transPoly);

			document.ReshapeObject(hi.BaseObject, eReshaped, true);

			return Result.Done;
		}

		/// <summary>
		/// Override this method to restore the statusbar when the tool is not active.
		/// </summary>
		public override void SetStatusbarText()
		{
			Application.StatusbarText = ResourceHelper.GetString("strStatusReshapeSelectPoint");
		}

		#endregion
	}
}
