/*
 * Deletes one vertex from a selected polygon-shaped object through the document's reshape
 * mechanism. In a 2D view the vertex is found by a hook hit test at the picked point, and the
 * object must already be selected. In a 3D view the hook is found from the first snap entry's
 * object identifier. The tool aborts unless the geometry is a Poly3 with a valid index and enough
 * points to stay a polygon afterwards.
 */
using Brivelin.CyCore.Cursors;
using Brivelin.CyCore.GUI.ViewMaps;
using Brivelin.CyCore.Graphics;
using Brivelin.CyCore.Graphics.Graphics2D;
using Brivelin.CyCore.Graphics.Graphics3D;

namespace Brivelin.CyCore.Tools {
    using Brivelin.CyMath;
    using Brivelin.CyMath.Geo3D;
    using Brivelin.CyUtil.Win32;

    /// <summary>
    /// Description of ToolReshapePointDeletion.
    /// </summary>
    public class ToolReshapePointDeletion : Tool {

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="doc"> document </param>
        /// <param name="foil"> current foil </param>
        /// <param name="undoText"> undo text </param>
        public ToolReshapePointDeletion(Document doc, BFoil foil,
                                        string undoText)
            : base(doc, foil, undoText, null, Tool.ExclusiveMode.Exclusive) {

            restrictToWorkingPlane = false;
            restrictToStartViewMap = true;
            cursor = new CursorCrossWire3D(this, 0.5);
        }

        /// <summary>
        /// Transfers a fetched snapPoint to current ToolObject.
        /// Normally this is included in <c>TransferPoint()</c>.
        /// </summary>
        /// <param name="point"> current point </param>
        /// <returns> result of the tool operation </returns>
        protected override Tool.Result TransferPoint(Vector3 point) {
            base.TransferPoint(point);
            int hookIndex = -1;
            HookInformation hinfo = null;

            var actVm2D = startViewMap as ViewMap2D;
            if (actVm2D != null) {
                Vector2 vec = actVm2D.WCtoViewMapC(point);
                // When the hit test finds nothing, hinfo stays null and the check after this
                // branch aborts.
                if ((actVm2D.HookHitTest(vec, out hinfo, out hookIndex))
                    && (hinfo != null)) {
                    if (!document.SelectedObjects.Contains(hinfo.BaseObject))
                        return Tool.Result.Abort;
                }
            } else {
                var actVm3D = startViewMap as ViewMap3D;
                if ((actVm3D != null) && (snapInfo != null)
                    && (snapInfo.Count > 0)) {
                    // Only the first snap entry is considered.
                    hinfo =
                        actVm3D.FindHookInfoByGuid(
                            snapInfo[0].SnapObject3D.GUID);
                    if (hinfo == null)
                        return Tool.Result.Abort;

                    hookIndex = hinfo.PointIndex;
                }
            }

            if (hinfo == null)
                return Tool.Result.Abort;

            Poly3 oldPoly = hinfo.Geometry as Poly3;
            if (oldPoly == null)
                return Tool.Result.Abort;

            if ((hookIndex < 0) || (hookIndex >= oldPoly.PointCount))
                return Tool.Result.Abort;

            // A closed polygon keeps at least 3 points and an open one at least 2. For example, a
            // closed triangle with 3 points is refused with a beep.
            if (((oldPoly.Closed) && (oldPoly.PointCount < 4))
                || ((!oldPoly.Closed) && (oldPoly.PointCount < 3))) {
                User32Api.MessageBeep(48);
                return Tool.Result.Abort;
            }

            // The removal is made on a copy, so oldPoly stays intact as the "before" half of the
            // reshape event.
            Poly3 newPoly = new Poly3(oldPoly);
            newPoly.Points.RemoveAt(hookIndex);

            BaseObjectEventDataReshaped data
                = new BaseObjectEventDataReshaped(oldPoly, newPoly);
            document.ReshapeObject(hinfo.BaseObject, data, true);

            return Tool.Result.Done;
        }

        /// <summary>
        /// Sets the statusbar text.
        /// </summary>
        public override void SetStatusbarText() {
            Application.StatusbarText = ResourceHelper.GetString("strStatusReshapeSelectPoint");
        }
    }
}
