/*
 * Inserts a new vertex into a polygon in two clicks. The constructor pushes a ToolConstraintPoly
 * on a copy of the polygon and suppresses snapping. The first TransferPoint pops that constraint
 * to learn which edge was hit. It then builds a three-point preview, edge start, picked point and
 * edge end, and hands it to a reshape cursor on the middle point. It re-enables snapping and, in
 * 3D, pushes the object's move constraint. The second TransferPoint places the new point,
 * adjusting it for the reshape plane, inserts it after the edge start, validates the result and
 * reshapes the object. secondStep carries the phase between calls.
 */
using Brivelin.CyCore.Cursors;
using Brivelin.CyCore.GUI.ViewMaps;
using Brivelin.CyCore.Graphics;
using Brivelin.CyCore.Graphics.Graphics2D;
using Brivelin.CyCore.Graphics.Graphics3D;

namespace Brivelin.CyCore.Tools {
    using Brivelin.CyMath;
    using Brivelin.CyMath.Geo3D;
    using Brivelin.CyUtil;

    /// <summary>
    /// Description of ToolReshapePointInsertion.
    /// </summary>
    public class ToolReshapePointInsertion : Tool {

        protected readonly HookInformation hookInformation;
        /// <summary>
        /// Null when the hook geometry is not a Poly3; TransferPoint then always aborts.
        /// </summary>
        private readonly Poly3 poly;
        private bool secondStep;
        /// <summary>
        /// The edge chosen in the first step; edge i runs from vertex i to vertex i+1, and the last
        /// index is the closing edge back to vertex 0.
        /// </summary>
        private int polyLineIndex = -1;
        protected bool checkCoplanar = true;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="doc"> document </param>
        /// <param name="foil"> current foil </param>
        /// <param name="hookInformation"> hook information </param>
        /// <param name="undoText"> undo text </param>
        public ToolReshapePointInsertion(Document doc, BFoil foil,
                                         HookInformation hookInformation,
                                         string undoText)
            : base(doc, foil, undoText, null, Tool.ExclusiveMode.Exclusive) {
            if (hookInformation == null)
                throw new BaseArgumentNullException(nameof(hookInformation));

            this.hookInformation = hookInformation;

            restrictToWorkingPlane = false;
            restrictToStartViewMap = true;
            suppressSnapping = true;

            poly = hookInformation.Geometry as Poly3;
            if (poly != null) {
                // A copy is constrained, so the constraint cannot alter the hook geometry that
                // later serves as the "before" polygon.
                var constraint = new ToolConstraintPoly(new Poly3(poly));
                ToolConstraintStack.Push(constraint);
            }

            // 2D hooks keep the base cursor until the first step replaces it.
            if (!hookInformation.Is2DInformation)
                cursor = new CursorCrossWire3D(this, 0.5);
        }

        /// <summary>
        /// Transfers a fetched snapPoint to current ToolObject.
        /// Normally this is included in <c>TransferPoint()</c>.
        /// </summary>
        /// <param name="point"> current point </param>
        /// <returns> result of the tool operation </returns>
        protected override Tool.Result TransferPoint(Vector3 point) {
            // The base result is kept and returned after the second step, whether or not the
            // reshape was applied.
            Tool.Result result = base.TransferPoint(point);
            if (poly == null)
                return Tool.Result.Abort;

            if (!secondStep) {
                // Relies on the constraint pushed in the constructor still being on top. If
                // something else is popped, no edge is taken and the base result is returned.
                var constraint = ToolConstraintStack.Pop() as ToolConstraintPoly;
                if (constraint != null) {
                    polyLineIndex = constraint.LineIndex;
                    if (polyLineIndex >= 0) {
                        secondStep = true;
                        suppressSnapping = false;

                        Poly3 dataPoly = new Poly3();
                        Vector3 p1, p2, p3;
                        // The closing edge joins the last vertex to the first. For example, with 4
                        // points and index 3, the preview is Points[3], pick, Points[0].
                        if (polyLineIndex == (poly.PointCount - 1)) {
                            p1 = poly.Points[poly.PointCount - 1];
                            p2 = point;
                            p3 = poly.Points[0];
                        } else {
                            p1 = poly.Points[polyLineIndex];
                            p2 = point;
                            p3 = poly.Points[polyLineIndex + 1];
                        }

                        dataPoly.Points.Add(p1);
                        dataPoly.Points.Add(p2);
                        dataPoly.Points.Add(p3);

                        HookInformation info
                            = new HookInformation(
                                startViewMap as ViewMap2D,
                                                  hookInformation.BaseObject,
                                                  dataPoly);

                        // Index 1 is the middle preview point, the vertex being placed.
                        var cursor = new CursorReshapeObject(this, info, 1);
                        this.cursor = cursor;

                        // Only 3D views get a move constraint, and only if the object supplies
                        // one.
                        if (startViewMap is ViewMap3D) {
                            var newConstraint
                                = hookInformation.BaseObject
                                                 .GetMutationConstraint(this,
                                                                        Modifications.MoveX
                                                                            | Modifications.MoveY
                                                                            | Modifications.MoveZ);
                            if (newConstraint != null)
                                ToolConstraintStack.Push(newConstraint);
                        }

                        return Tool.Result.GoOn;
                    }

                    // A negative LineIndex means no edge was hit.
                    return Tool.Result.Abort;
                }
            } else {
                // Guards against an edge index outside the current polygon.
                if ((polyLineIndex < 0) || (polyLineIndex >= poly.PointCount))
                    return Tool.Result.Abort;

                // The insertion is made on a copy; poly stays unchanged as the "before" half of
                // the event.
                Poly3 oldPoly = new Poly3(poly);
                Vector3 newPoint;
                ViewMan2D actVm2D = null;

                if (hookInformation.Is2DInformation) {
                    actVm2D = startViewMap.ViewMan as ViewMan2D;
                    if (actVm2D == null)
                        return Tool.Result.Abort;

                    // In 2D the point is converted into view coordinates and back into world
                    // coordinates before use.
                    newPoint = actVm2D.WCtoViewManC(point);
                    newPoint = actVm2D.ViewManCtoWC(newPoint);
                } else {
                    newPoint = new Vector3(point);
                }

                var reshapeable = hookInformation.BaseObject as IReshapeable;
                if (reshapeable == null)
                    return Tool.Result.Abort;

                Plane plane = reshapeable.ReshapePlane;

                // actVm2D is always set here, because the 2D branch above either assigned it or
                // aborted.
                if ((plane != null) && (hookInformation.Is2DInformation)) {
                    if (reshapeable.IsModifiableBy(ReshapeModifications.CompatiblePlane)
                        && actVm2D.ViewPlane.Normal.NearEqual(Vector3.unitZ)) {
                        // In a view whose normal is +Z on a compatible-plane object, the new point
                        // takes the first vertex's height instead of being projected.
                        newPoint.z = poly.Points[0].z;
                    } else {
                        newPoint = plane.Project(newPoint);
                    }
                }

                // With 5 points, edge 2 inserts at index 3, between old vertices 2 and 3. Edge 4,
                // the closing edge, appends the point at the end, between the last and first
                // vertices.
                if (polyLineIndex < (oldPoly.PointCount - 1)) {
                    oldPoly.Points.Insert(polyLineIndex + 1, newPoint);
                } else {
                    oldPoly.Points.Add(newPoint);
                }

                var valFlags = Poly3.UserValidationFlags.SelfIntersection
                               | Poly3.UserValidationFlags.MinVectorLength;
                if (checkCoplanar)
                    valFlags |= Poly3.UserValidationFlags.Coplanar;

                // An invalid result (self-intersection, too short segment or, while checkCoplanar
                // is set, a point off the plane) leaves the object
                // unchanged with no message, and the base result is still returned.
                if (oldPoly.UserValidation(valFlags, false)) {
                    BaseObjectEventDataReshaped data
                        = new BaseObjectEventDataReshaped(poly, oldPoly);
                    document.ReshapeObject(hookInformation.BaseObject, data,
                                           true);
                }
            }

            return result;
        }

        /// <summary>
        /// Sets the status bar text.
        /// </summary>
        public override void SetStatusbarText() {
            // The prompt switches from choosing an edge to positioning the new point once the
            // first step succeeds.
            if (!secondStep)
                Application.StatusbarText
                    = ResourceHelper.GetString("strStatusReshapeDefineEdge");
            else
                Application.StatusbarText =
                    ResourceHelper.GetString("strStatusReshapeDefinePos");
        }
    }
}
