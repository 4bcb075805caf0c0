/*
 * Moves one hook point of an object's geometry to the picked point and submits the change to the
 * document as a reshape. TransferPoint asks GetReshapedHook for a changed copy of the hook
 * geometry. That method clones the geometry, measures the offset from the hook point to the picked
 * point, moves the clone's hook point by it, then checks polygons and stretches rectangles.
 * GetHookDelta repeats the offset calculation without cloning, only for the status bar. Both read
 * hookInformation and hookIndex, which are fixed in the constructor, and KeepAspectRatio, which is
 * read from the keyboard each time.
 */
using System;
using System.Windows.Forms;

using Brivelin.CyCore.Cursors;
using Brivelin.CyCore.Graphics;
using Brivelin.CyCore.Graphics.Graphics2D;
using Brivelin.CyCore.Graphics.Graphics3D;
using Brivelin.CyCore.GUI.ViewMaps;

namespace Brivelin.CyCore.Tools {
    using Brivelin.CyMath;
    using Brivelin.CyMath.Geo3D;
    using Brivelin.CyUtil;

    /// <summary>
    /// Description of ToolReshapeObject.
    /// </summary>
    public class ToolReshapeObject : Tool, ISnapableTool {

        /// <summary>
        /// Holds the object being reshaped and its geometry; that geometry is only read and cloned
        /// here, never changed.
        /// </summary>
        private readonly HookInformation hookInformation;
        /// <summary>
        /// Selects the hook: 0 or another value for a line's end, a rectangle hook number, or a
        /// vertex index for polygons.
        /// </summary>
        private readonly int hookIndex = -1;
        /// <summary>
        /// Protected so derived tools can turn off the coplanarity check that is added to polygon
        /// validation.
        /// </summary>
        protected bool checkCoplanar = true;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="doc"> document </param>
        /// <param name="foil"> current foil </param>
        /// <param name="hookInformation"> hook information </param>
        /// <param name="index"> index </param>
        /// <param name="undoText"> undo text </param>
        public ToolReshapeObject(Document doc, BFoil foil,
                                 HookInformation hookInformation,
                                 int index,
                                 string undoText)
            : base(doc, foil, undoText, null, Tool.ExclusiveMode.Exclusive) {
            // A null hook or a negative index throws before any state is set, so the methods below
            // can assume a valid hook object.
            if (hookInformation == null)
                throw new BaseArgumentNullException(nameof(hookInformation));
            if (index < 0)
                throw new BaseIndexOutOfRangeException(nameof(index));

            restrictToWorkingPlane = false;
            // Points are taken only from the view where the tool started, which is the view both
            // delta methods read through startViewMap.
            restrictToStartViewMap = true;
            this.hookInformation = hookInformation;
            this.hookIndex = index;

            // The cursor gets the same hook and index, so it follows the same hook point that
            // TransferPoint moves.
            cursor = new CursorReshapeObject(this, hookInformation, this.hookIndex);
            // Snapping is set to include objects and reshapeable objects while the hook is
            // dragged.
            adjustAtObjectFlags = SnapOnObjectFlags.SnapOnObjects
                                  | SnapOnObjectFlags.IsReshapeable;
        }

        /// <summary>
        /// Finishs the tool.
        /// </summary>
        /// <param name="aborted"> aborted </param>
        /// <returns> result </returns>
        public override Tool.Result Finish(bool aborted) {
            // Adds nothing to the base behaviour.
            return base.Finish(aborted);
        }

        /// <summary>
        /// Transfers a fetched snapPoint to current ToolObject.
        /// Normally this is included in <c>TransferPoint()</c>.
        /// </summary>
        /// <param name="point"> current point </param>
        /// <returns> result of the tool operation </returns>
        protected override Tool.Result TransferPoint(Vector3 point) {
            // The base call runs first; its result is ignored and this method returns its own.
            base.TransferPoint(point);

            // Any exception while building or applying the reshape is logged and turned into
            // Abort, so a failed reshape never reaches the caller as an exception.
            try {
                var geo = GetReshapedHook(point);
                // A null result covers every refusal in GetReshapedHook: an unsupported type, a 2D
                // hook outside a 2D view, or a failed polygon check.
                if (geo == null)
                    return Tool.Result.Abort;

                // The event pairs the untouched original geometry with the reshaped clone.
                BaseObjectEventDataReshaped data
                    = new BaseObjectEventDataReshaped(hookInformation.Geometry,
                                                      geo);
                document.ReshapeObject(hookInformation.BaseObject, data, true);
            } catch (Exception ex) {
                Logging.Log(this, nameof(TransferPoint), ex, LoggingType.Error);
                return Tool.Result.Abort;
            }

            return Tool.Result.Done;
        }

        /// <summary>
        /// Reshaped copy of the hook geometry
        /// </summary>
        /// <param name="point"> current point </param>
        /// <returns> reshaped geometry, null if not possible </returns>
        private IGeo3D GetReshapedHook(Vector3 point) {
            // Returns null rather than throwing; TransferPoint then aborts.
            if ((point == null) || (hookInformation == null))
                return null;

            var actVm2D = startViewMap.ViewMan as ViewMan2D;
            // After this check, 2D hook information always comes with a non-null actVm2D, which
            // the compatible-plane test below relies on.
            if ((actVm2D == null)
                && hookInformation.Is2DInformation)
                return null;

            var reshapeable = hookInformation.BaseObject as IReshapeable;
            Plane plane = null;
            if (reshapeable != null) {
                plane = reshapeable.ReshapePlane;
            }

            IGeo3D reshapedGeo;
            Vector3 hookPoint, hookPointOrg;
            var geoData = hookInformation.Geometry;
            // In each branch, hookPoint comes from the original geometry and hookPointOrg comes
            // from the clone. Moving hookPointOrg therefore changes only the copy that is
            // returned.
            if (geoData is Vector3) {
                hookPoint = geoData as Vector3;
                hookPointOrg = new Vector3(hookPoint);
                reshapedGeo = hookPointOrg;
            } else if (geoData is Line3) {
                var line = geoData as Line3;
                var lineClone = new Line3(line);
                // Index 0 takes p1; any other index takes p2.
                hookPoint = (hookIndex == 0) ? line.p1 : line.p2;
                hookPointOrg = (hookIndex == 0) ? lineClone.p1 : lineClone.p2;
                reshapedGeo = lineClone;
            } else if (geoData is Rect3) {
                var rect3 = geoData as Rect3;
                var rectClone = new Rect3(rect3);
                hookPoint = rect3.GetHookPoint(hookIndex);
                hookPointOrg = rectClone.GetHookPoint(hookIndex);
                reshapedGeo = rectClone;
            } else if (geoData is Poly3) {
                var poly = geoData as Poly3;
                var polyClone = new Poly3(poly);
                hookPoint = poly.Points[hookIndex];
                hookPointOrg = polyClone.Points[hookIndex];
                reshapedGeo = polyClone;
            } else if (geoData is Poly3Ex) {
                var polyEx = geoData as Poly3Ex;
                var polyExClone = new Poly3Ex(polyEx);
                // Only the first sub-polygon of a Poly3Ex is used.
                hookPoint = polyEx[0].Points[hookIndex];
                hookPointOrg = polyExClone[0].Points[hookIndex];
                reshapedGeo = polyExClone;
            } else {
                // not supported
                return null;
            }

            Vector3 vec1;
            Vector3 vec2;
            // With a reshape plane, both points are projected onto it, so the offset lies in the
            // plane. The exception is a 2D hook in a view whose normal is +Z on an object that
            // allows CompatiblePlane: there only z is zeroed. For example, hook (2,3,5) and pick
            // (4,7,0) give delta (2,4,0), so the point keeps its height.
            if (plane != null) {
                // calculate difference on plane
                if ((hookInformation.Is2DInformation)
                    && reshapeable.IsModifiableBy(ReshapeModifications.CompatiblePlane)
                    && actVm2D.ViewPlane.Normal.NearEqual(Vector3.unitZ)) {
                    vec1 = new Vector3(hookPoint);
                    vec1.z = 0;
                    vec2 = new Vector3(point);
                    vec2.z = 0;
                } else {
                    vec1 = plane.Project(hookPoint);
                    vec2 = plane.Project(point);
                }
            } else if ((actVm2D != null) && actVm2D.ViewPlane.Normal.NearEqual(Vector3.unitZ)) {
                //Set z values to zero
                vec1 = new Vector3(hookPoint.x, hookPoint.y, 0);
                vec2 = new Vector3(point.x, point.y, 0);
            } else {
                // Raw points are used when there is no plane and the view is not looking along Z,
                // including 3D views.
                vec1 = hookPoint;
                vec2 = point;
            }

            // Fix aspect ratio if Shift key is pressed
            if (KeepAspectRatio) {
                // The constraint uses the original line and rectangle, not the clones, so it
                // always refers to the shape before the drag.
                var line = geoData as Line3;
                if (line != null) {
                    vec2 = line.PerpendicularPoint(vec2);
                }

                var rect3 = geoData as Rect3;
                if (rect3 != null) {
                    rect3.ProjectHookToDiagonal(hookIndex, ref vec2);
                }
            }

            // Worked example: for a vertex at (1,1,0) picked to (3,4,0) in a top view without a
            // plane, the delta is (2,3,0), and the cloned vertex ends at (3,4,0).
            var delta = vec2 - vec1;
            hookPointOrg.Translate(delta);
            var poly3 = reshapedGeo as Poly3;
            if (poly3 != null) {
                var valFlags = Poly3.UserValidationFlags.SelfIntersection
                               | Poly3.UserValidationFlags.MinVectorLength;
                // Only Poly3 clones are validated; Poly3Ex, lines, points and rectangles are
                // returned without this check.
                if (checkCoplanar)
                    valFlags |= Poly3.UserValidationFlags.Coplanar;

                // Polygons that self-intersect, gain a too short segment or (while checkCoplanar
                // is set) leave their plane are rejected, and the caller then aborts without
                // reshaping.
                if (!poly3.UserValidation(valFlags, false))
                    return null;
            }

            // Adjust rectangle this is more difficult!
            // we have to clone rectangle because we need original one
            var rectClone3 = reshapedGeo as Rect3;
            // The moved hook point and the aspect flag are passed in explicitly, so the
            // rectangle's own stretch logic decides where the rectangle ends up.
            rectClone3?.StretchAtHook(hookIndex, hookPointOrg, KeepAspectRatio);

            return reshapedGeo;
        }

        /// <summary>
        /// Active point delta
        /// </summary>
        /// <param name="point"> current point </param>
        /// <returns> delta </returns>
        private Vector3 GetHookDelta(Vector3 point) {
            // Same offset as GetReshapedHook, without cloning, validating or the compatible-plane
            // z-zeroing; whenever a plane exists, both points are projected onto it.
            if ((point == null) || (hookInformation == null))
                return null;

            var actVm2D = startViewMap.ViewMan as ViewMan2D;
            // Unlike GetReshapedHook, any non-2D start view returns null here, which clears the
            // status bar.
            if (actVm2D == null)
                return null;

            var reshapeable = hookInformation.BaseObject as IReshapeable;
            Plane plane = null;
            if (reshapeable != null) {
                plane = reshapeable.ReshapePlane;
            }

            Vector3 hookPoint;
            // Poly3Ex is not handled here, so reshaping such a geometry shows an empty status bar.
            var geoData = hookInformation.Geometry;
            if (geoData is Vector3) {
                hookPoint = geoData as Vector3;
            } else if (geoData is Line3) {
                var line = geoData as Line3;
                hookPoint = (hookIndex == 0) ? line.p1 : line.p2;
            } else if (geoData is Rect3) {
                var rect3 = geoData as Rect3;
                hookPoint = rect3.GetHookPoint(hookIndex);
            } else if (geoData is Poly3) {
                var poly = geoData as Poly3;
                hookPoint = poly.Points[hookIndex];
            } else {
                // not supported
                return null;
            }

            Vector3 vec1;
            Vector3 vec2;
            if (plane != null) {
                // calculate difference on plane
                vec1 = plane.Project(hookPoint);
                vec2 = plane.Project(point);
            } else if (actVm2D.ViewPlane.Normal.NearEqual(Vector3.unitZ)) {
                //Set z values to zero
                vec1 = new Vector3(hookPoint.x, hookPoint.y, 0);
                vec2 = new Vector3(point.x, point.y, 0);
            } else {
                vec1 = hookPoint;
                vec2 = point;
            }

            // Fix aspect ratio if Shift key is pressed
            if (KeepAspectRatio) {
                var line = geoData as Line3;
                if (line != null) {
                    vec2 = line.PerpendicularPoint(vec2);
                }

                var rect3 = geoData as Rect3;
                if (rect3 != null) {
                    rect3.ProjectHookToDiagonal(hookIndex, ref vec2);
                }
            }

            return vec2 - vec1;
        }

        /// <summary>
        /// Sets the status bar text.
        /// </summary>
        public override void SetStatusbarText() {
            // Uses the current cursor point, so the text follows the drag before any point is
            // transferred.
            Vector3 delta = GetHookDelta(currentPoint);
            if (delta == null) {
                Application.StatusbarText = string.Empty;
                return;
            }

            Unit unit = Application.DefaultLengthUnit;
            // Shows the three components and the length of the offset, each formatted in the
            // default length unit; an offset of (3,4,0) shows a distance of 5.
            Application.StatusbarText = string.Format(
                "{0}: dx: {1}, dy: {2}, dz: {3};  {4}: {5}",
                                                       ResourceHelper.GetString(
                                                           "strStatusReshapeObject"),
                                                       unit.FormatValue(
                                                           delta.x, false),
                                                       unit.FormatValue(
                                                           delta.y, false),
                                                       unit.FormatValue(
                                                           delta.z, false),
                                                       ResourceHelper.GetString(
                                                           "strStatusToolDistance"),
                                                       unit.FormatValue(
                                                           delta.Length, false));
        }

        /// <summary>
        /// Hook information
        /// </summary>
        public HookInformation HookInformation { get { return hookInformation; } }

        /// <summary>
        /// Hook index
        /// </summary>
        public int HookIndex { get { return hookIndex; } }

        /// <summary>
        /// Keep aspect ratio
        /// </summary>
        public bool KeepAspectRatio {
            get {
                // Read from the keyboard on every access, so holding or releasing Shift between
                // two reads can change the result.
                bool keepRatio = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
                // Circles always keep their aspect ratio, whatever the Shift state.
                if (hookInformation.BaseObject is Brivelin.CyCore.Graphics2D.BaseCircle)
                    keepRatio = true;

                return keepRatio;
            }
        }

        #region ISnapableTool Members

        /// <summary>
        /// Snap source of tool.
        /// </summary>
        public ISnapable SnapSource {
            // Null when the reshaped object is not ISnapable.
            get { return hookInformation.BaseObject as ISnapable; }
        }

        /// <summary>
        /// Vector, which refers orientation of current tool.
        /// </summary>
        /// <remarks> intended for snaps </remarks>
        public Vector3 RestrictedDir {
            // No direction restriction is given to snapping.
            get { return null; }
        }

        /// <summary>
        /// Snap options
        /// </summary>
        public ToolSnapOptions SnapSnapOptions {
            get { return ToolSnapOptions.IsReshapeTool; }
        }

        #endregion
    }
}
