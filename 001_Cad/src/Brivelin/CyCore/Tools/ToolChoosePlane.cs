using System;

using Brivelin.CyCore.Cursors;
using Brivelin.CyCore.GUI.ViewMaps;
using Brivelin.CyCore.Graphics;
using Brivelin.CyCore.Graphics.Graphics2D;
using Brivelin.CyCore.Graphics.Graphics3D;

using Brivelin.CyMath;

namespace Brivelin.CyCore.Tools {

    /// <summary>
    /// Description of ToolChoosePlane.
    /// </summary>
    public class ToolChoosePlane : ToolOnePoint {

        /// <summary>
        /// The plane picked by the last TransferPoint. It stays null until a point has been
        /// transferred and is exposed as ChosenPlane.
        /// </summary>
        private Plane plane;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="doc"> document </param>
        /// <param name="foil"> current foil </param>
        /// <param name="undoText"> undo text </param>
        public ToolChoosePlane(Document doc, BFoil foil, string undoText)
            : base(doc, foil, undoText, null, Tool.ExclusiveMode.Nestable) {

            // Points are taken as snapped rather than pinned to the current working plane.
            restrictToWorkingPlane = false;
            plane = null;
            cursor = new CursorChoosePlane(this);
        }

        /// <summary>
        /// Sets the status bar text.
        /// </summary>
        public override void SetStatusbarText() {
            Application.StatusbarText = ResourceHelper.GetString("strStatusToolChoosePlane");
        }

        /// <summary>
        /// Transfers a fetched snapPoint to current ToolObject.
        /// Normally this is included in <c>TransferPoint()</c>.
        /// </summary>
        /// <param name="point"> current point </param>
        /// <returns> result of the tool operation </returns>
        protected override Tool.Result TransferPoint(Vector3 point) {
            // Sources are tried in a fixed order: a snapped plane, then the 2D view, then the 3D
            // working plane. The first one that applies ends the tool with the plane as its
            // result.
            base.TransferPoint(point);

            SnapInfo si = SnapInfo;
            if (si?.Count > 0) {
                // The first snap that carries a plane wins, and any later snaps are ignored.
                for (int i = 0; i < si.Count; i++) {
                    if (si[i].SnapPlane != null) {
                        plane = new Plane(si[i].SnapPlane);
                        // Tag holds the current point projected onto the chosen plane.
                        plane.Tag = plane.Project(currentPoint);
                        ResultingObject = plane;
                        return Tool.Result.Object;
                    }
                }
            }

            ViewMap2D actVm2D = currentViewMap as ViewMap2D;
            if (actVm2D != null) {
                // In the top view the plane uses the view normal but passes through the clicked
                // x,y at the foil's drop level there. For example, a click at (10, 4) with drop
                // level 2.5 gives a plane through (10, 4, 2.5).
                if (actVm2D.ViewMan is ViewManTopView) {
                    double level =
                        currentViewMap.ActiveFoil.GetDropLevel(point.x, point.y);
                    plane = new Plane(
                        actVm2D.ViewMan2D.ViewPlane.Normal,
                        new Vector3(point.x, point.y, level));
                } else {
                    plane = new Plane(actVm2D.ViewMan2D.ViewPlane);
                }

                plane.Tag = plane.Project(currentPoint);
                ResultingObject = plane;
                return Tool.Result.Object;
            }

            ViewMap3D actVm3D = currentViewMap as ViewMap3D;
            if (actVm3D != null) {
                // In 3D views the active foil's working plane is copied, and no Tag is set.
                plane = new Plane(
                    currentViewMap.ActiveFoil.WorkingPlane.Normal,
                    currentViewMap.ActiveFoil.WorkingPlane.PlanePoint);

                ResultingObject = plane;
                return Tool.Result.Object;
            }

            // With no snap plane and no known view type, the tool keeps waiting for points.
            return Tool.Result.GoOn;
        }

        /// <summary>
        /// Chosen plane
        /// </summary>
        public Plane ChosenPlane { get { return plane; } }
    }
}
