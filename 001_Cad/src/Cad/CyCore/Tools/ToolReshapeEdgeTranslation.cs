/*
 * Moves one edge of a reshapeable polygon, or all of its edges, parallel to itself by a distance
 * the user picks or types. The constructor turns the hooked Poly3, Rect3 or Triangle3 into a
 * working polygon and keeps a copy as the starting shape. It also pushes a polygon constraint so
 * that the first click picks an edge. TransferPoint reads that edge from the constraint and swaps
 * in a line constraint across the edge, a reshape cursor and an options panel. A second click or a
 * panel button then runs EdgeTranslation, which offsets the polygon in its own plane and sends the
 * result to the document. Escape or an aborted finish reshapes the object back to the starting
 * copy.
 */
namespace Cad.CyCore.Tools
{
    using System;
    using System.Windows.Forms;
    using Cad.CyCore;
    using Cad.CyCore.Cursors;
    using Cad.CyCore.Tools;
    using Cad.CyMath;
    using Cad.CyMath.Geo2D;
    using Cad.CyMath.Geo3D;
    using Cad.CyUtil;
    using Cad.CyCore.Resources;

    public class ToolReshapeEdgeTranslation : Tool, ISnapableTool
    {
        /// <summary>
        /// Index of the picked edge, which runs from this point to the next one with wraparound. -1
        /// means no edge has been picked yet.
        /// </summary>
        private int indexOfLine = -1;
        /// <summary>
        /// Set only when the hooked base object is IReshapeable.
        /// </summary>
        private readonly HookInformation hookInformation;
        /// <summary>
        /// Working polygon built from the hooked geometry. For a Poly3 source it is that same
        /// object, and the constructor may switch its winding to clockwise.
        /// </summary>
        private readonly Cad.CyMath.Geo3D.Poly3 oldPoly;
        /// <summary>
        /// Null until the first click picks an edge. Several members use this null to tell the
        /// edge-picking phase from the distance phase.
        /// </summary>
        private Cad.CyMath.Geo3D.Line3 reshapeLine;
        /// <summary>
        /// Plane of the starting polygon, in which distances to the edge are measured.
        /// </summary>
        private readonly Cad.CyMath.Plane supportPlane;
        /// <summary>
        /// Set only for objects that allow CompatiblePlane changes. In a 2D view the view plane
        /// normal must also be +Z.
        /// </summary>
        private readonly Cad.CyMath.Plane reshapePlane;
        protected readonly bool moveAllEdges;
        /// <summary>
        /// Copy of the starting polygon. It is the "from" shape of each reshape and the shape
        /// restored on abort or Escape.
        /// </summary>
        private Cad.CyMath.Geo3D.Poly3 resultingPoly;

        public ToolReshapeEdgeTranslation(Document doc, BFoil foil, bool moveAllEdges, HookInformation hookInformation, string undoText, int indexOfLine = -1, Vector3 point = null) : base(doc, foil, undoText, null, Tool.ExclusiveMode.Exclusive)
        {
            (this.startViewMap.View as System.Windows.Forms.Control).Cursor = System.Windows.Forms.Cursors.Default;
            if (hookInformation == null)
            {
                throw new Cad.CyUtil.BaseArgumentNullException("hookInformation");
            }
            this.adjustAtObjectFlags = Tool.SnapOnObjectFlags.SnapOnObjects | Tool.SnapOnObjectFlags.IsReshapeable;
            if (hookInformation.BaseObject is IReshapeable)
            {
                this.hookInformation = hookInformation;
            }
            this.moveAllEdges = moveAllEdges;
            this.restrictToWorkingPlane = false;
            this.restrictToStartViewMap = true;
            if (this.startViewMap.ViewMan is ViewMan2D)
            {
                // Snapping stays off in 2D views until an edge is picked, at which point
                // TransferPoint turns it back on.
                this.suppressSnapping = true;
            }
            // A Poly3 source fills resultingPoly here; a Rect3 or Triangle3 source fills it once
            // its polygon is created.
            this.oldPoly = hookInformation.Geometry as Poly3;
            if (this.oldPoly != null)
            {
                this.resultingPoly = new Cad.CyMath.Geo3D.Poly3(this.oldPoly);
                // Only the working polygon is made clockwise here; resultingPoly was built before
                // this switch.
                if (this.oldPoly.Winding == Cad.CyMath.Util.WindingRule.CounterClockWise)
                {
                    this.oldPoly.Winding = Cad.CyMath.Util.WindingRule.ClockWise;
                }
            }
            if (this.oldPoly == null)
            {
                Rect3 rect = hookInformation.Geometry as Rect3;
                if (rect != null)
                {
                    this.oldPoly = rect.CreatePolygon();
                }
            }
            if (this.oldPoly == null)
            {
                Triangle3 triangle = hookInformation.Geometry as Triangle3;
                if (triangle != null)
                {
                    this.oldPoly = triangle.CreatePolygon();
                }
            }
            if (this.resultingPoly == null && this.oldPoly != null)
            {
                this.resultingPoly = new Cad.CyMath.Geo3D.Poly3(this.oldPoly);
            }
            // By this point the hooked geometry must have been a Poly3, Rect3 or Triangle3,
            // because the plane is read from oldPoly.
            this.supportPlane = this.oldPoly.GetPolygonPlane();
            BaseObject baseObject = hookInformation.BaseObject;
            IReshapeable reshapeable = baseObject as IReshapeable;
            // The first phase constrains picks to the polygon outline so that a click identifies
            // an edge. TransferPoint pops this constraint to read its LineIndex.
            ToolConstraintPoly toolConstraint = new ToolConstraintPoly(new Cad.CyMath.Geo3D.Poly3(this.oldPoly));
            this.ToolConstraintStack.Push(toolConstraint);
            ViewMap2D viewMap = hookInformation.ViewMap as ViewMap2D;
            if (reshapeable != null)
            {
                if (viewMap != null)
                {
                    if (reshapeable.IsModifiableBy(ReshapeModifications.CompatiblePlane) && viewMap.ViewMan2D.ViewPlane.Normal.NearEqual(Cad.CyMath.Vector3.unitZ))
                    {
                        this.reshapePlane = reshapeable.ReshapePlane;
                    }
                    // In a 2D view with both a hit point and a given point, the edge is picked at
                    // once. The rest of the setup, including the 3D cursor and the indexOfLine
                    // argument, is then skipped.
                    if ((hookInformation.HitPoint != null) && (point != null))
                    {
                        this.TransferPoint(point);
                        return;
                    }
                }
                else if (reshapeable.IsModifiableBy(ReshapeModifications.CompatiblePlane))
                {
                    this.reshapePlane = reshapeable.ReshapePlane;
                }
                // The 3D crosshair cursor is used only for objects that allow reshaping in 3D
                // views.
                if (reshapeable.AllowedViews.HasFlag(AllowedReshapeViews.View3D))
                {
                    this.cursor = new CursorCrossWire3D(this, 0.5);
                }
            }
            // A caller-given edge index picks that edge straight away by feeding its midpoint to
            // TransferPoint.
            if (indexOfLine > -1)
            {
                this.TransferPoints(indexOfLine);
            }
        }

        protected override Tool.Result TransferPoint(Vector3 point)
        {
            IReshapeable baseObject = this.hookInformation.BaseObject as IReshapeable;
            // For objects that are always reshaped in 3D, the click is lifted onto the polygon
            // plane by recomputing z from x and y.
            if (baseObject != null && baseObject.AlwaysReshape3D)
            {
                point.z = this.oldPoly.GetPolygonPlane().GetZHeightAt(new Vector2(point));
            }
            base.TransferPoint(point);
            if (this.oldPoly == null || this.supportPlane == null)
            {
                return Tool.Result.Abort;
            }
            // The first call picks the edge; later calls apply the translation.
            if (this.reshapeLine == null)
            {
                ToolConstraintPoly constraintPoly = this.ToolConstraintStack.Pop() as ToolConstraintPoly;
                if (constraintPoly != null)
                {
                    this.indexOfLine = constraintPoly.LineIndex;
                    if (this.indexOfLine >= 0)
                    {
                        this.suppressSnapping = false;
                        this.reshapeLine = new Cad.CyMath.Geo3D.Line3();
                        // The last edge closes the polygon, so it runs from the last point back to
                        // point 0. For example, with 4 points, index 3 joins points 3 and 0.
                        if (indexOfLine == this.oldPoly.PointCount - 1)
                        {
                            reshapeLine.p1.CopyValuesFrom(oldPoly.Points[indexOfLine]);
                            reshapeLine.p2.CopyValuesFrom(oldPoly.Points[0]);
                        }
                        else
                        {
                            reshapeLine.p1.CopyValuesFrom(oldPoly.Points[indexOfLine]);
                            reshapeLine.p2.CopyValuesFrom(oldPoly.Points[indexOfLine + 1]);
                        }

                        // Crossing the edge direction with the plane normal gives the in-plane
                        // direction perpendicular to the edge. The new line constraint is built
                        // from the edge midpoint plus and minus that unit vector, so the second
                        // pick moves across the edge.
                        Vector3 direction = this.reshapeLine.GetDirection(true).CrossProduct(this.supportPlane.Normal);
                        direction.Normalize();
                        Vector3 p = this.reshapeLine.CreateCollinearPointEx(0.5);
                        ToolConstraintLine toolConstraint = new ToolConstraintLine(new Cad.CyMath.Geo3D.Line3(p + direction, p + direction.Inverted()), true);
                        this.ToolConstraintStack.Push(toolConstraint);
                        Cad.CyMath.IGeo3D dataObject;
                        // The reshape cursor previews either the edge alone or the whole polygon,
                        // to match moveAllEdges.
                        if (!this.moveAllEdges)
                        {
                            dataObject = this.reshapeLine;
                        }
                        else
                        {
                            dataObject = new Poly3(this.oldPoly);
                        }
                        HookInformation cursorInfo = new HookInformation(this.startViewMap as ViewMap2D, this.hookInformation.BaseObject, dataObject);
                        this.CreateReshapeCursor(cursorInfo, this.reshapeLine);
                        // The panel offers a separate in-plane distance only when a reshape plane
                        // exists.
                        if (this.reshapePlane != null)
                        {
                            this.optionsControl = new ToolReshapeDistanceInPlaneOptionsControl(this);
                        }
                        else
                        {
                            this.optionsControl = new ToolReshapeDistanceOptionsControl(this);
                        }
                        return Tool.Result.GoOn;
                    }
                }
                // A pick without a polygon constraint, or one with a negative edge index, aborts
                // the tool.
                return Tool.Result.Abort;
            }
            if ((this.indexOfLine < 0) || (this.indexOfLine >= this.oldPoly.PointCount))
            {
                return Tool.Result.Abort;
            }
            // The second click gives the signed distance from the edge to the click in the support
            // plane, which is applied with undo.
            bool flag = this.EdgeTranslation(this.reshapeLine.GetDistanceTo(this.currentPoint, this.supportPlane), false, true);
            if (flag)
            {
                return Tool.Result.Done;
            }
            return Tool.Result.Abort;
        }

        /// <summary>
        /// Subclasses can override this to supply a different preview cursor for the same edge.
        /// </summary>
        protected virtual void CreateReshapeCursor(HookInformation cursorInfo, Cad.CyMath.Geo3D.Line3 reshapeLine)
        {
            this.cursor = new CursorReshapeObject(this, cursorInfo, reshapeLine);
        }

        public override void SetStatusbarText()
        {
            if (this.reshapeLine == null)
            {
                Cad.CyCore.Application.StatusbarText = ResourceHelper.GetString("strStatusReshapeDefineEdge");
            }
            else
            {
                Cad.CyCore.Application.StatusbarText = ResourceHelper.GetString("strStatusReshapeDefinePos");
            }
        }

        public override Tool.Result Finish(bool aborted)
        {
            // On abort the object is reshaped from its hooked geometry back to the starting copy,
            // with no undo entry.
            if (aborted)
            {
                BaseObjectEventDataReshaped data = new BaseObjectEventDataReshaped(this.hookInformation.Geometry as Cad.CyMath.IGeo3D, this.resultingPoly);
                this.document.ReshapeObject(this.hookInformation.BaseObject, data, false);
            }
            return base.Finish(aborted);
        }

        public override Tool.Result OnMouseMove(object sender, MouseEventArgs e, IViewMapGeo viewMap)
        {
            Tool.Result result = base.OnMouseMove(sender, e, viewMap);
            ToolReshapeDistanceInPlaneOptionsControl optionsControl = this.optionsControl as ToolReshapeDistanceInPlaneOptionsControl;
            if (optionsControl != null)
            {
                // Whichever panel type is active receives the live distances; the in-plane panel
                // also receives DistanceInPlane.
                optionsControl.CurrentDistance = this.Distance;
                optionsControl.CurrentDistanceInPlane = this.DistanceInPlane;
            }
            ToolReshapeDistanceOptionsControl control2 = this.optionsControl as ToolReshapeDistanceOptionsControl;
            if (control2 != null)
            {
                control2.CurrentDistance = this.Distance;
            }
            IReshapeable baseObject = this.hookInformation.BaseObject as IReshapeable;
            // Once an edge is picked, objects that resize at once are translated on every move,
            // without undo.
            if ((this.reshapeLine != null) && ((baseObject != null) && baseObject.ResizeAtOnce))
            {
                this.EdgeTranslation(this.reshapeLine.GetDistanceTo(this.currentPoint, this.supportPlane), false, false);
            }
            return result;
        }

        public override Tool.Result OnKeyDown(object sender, KeyEventArgs e, IViewMapGeo viewMap)
        {
            // Escape performs the same restore as an aborted Finish, then the base class handles
            // the key.
            if (e.KeyCode == Keys.Escape)
            {
                BaseObjectEventDataReshaped data = new BaseObjectEventDataReshaped(this.hookInformation.Geometry as Cad.CyMath.IGeo3D, this.resultingPoly);
                this.document.ReshapeObject(this.hookInformation.BaseObject, data, false);
            }
            return base.OnKeyDown(sender, e, viewMap);
        }

        public double Distance
        {
            get
            {
                // Signed distance from the picked edge to the current point within the support
                // plane. It is 0 before an edge is picked.
                if ((this.supportPlane != null) && (this.reshapeLine != null))
                {
                    return this.reshapeLine.GetDistanceTo(this.currentPoint, this.supportPlane);
                }
                return 0.0;
            }
        }

        public double DistanceInPlane
        {
            get
            {
                // Without a reshape plane this is just Distance. Otherwise the current point and
                // its foot on the edge line both get z from the reshape plane, and the gap between
                // them takes the sign of Distance. For example, a Distance of -2 and a measured
                // 2.3 give -2.3.
                double distance = this.Distance;
                if ((this.reshapePlane == null) || (this.reshapeLine == null))
                {
                    return distance;
                }
                Vector3 perp = this.reshapeLine.PerpendicularPoint(this.currentPoint);
                perp.z = this.reshapePlane.GetZHeightAt(perp.x, perp.y);
                Vector3 v2 = new Vector3(this.currentPoint) {
                    z = this.reshapePlane.GetZHeightAt(this.currentPoint.x, this.currentPoint.y)
                };
                double num2 = v2.GetDistanceTo(perp);
                if (((distance < 0.0) && (num2 > 0.0)) || ((distance > 0.0) && (num2 < 0.0)))
                {
                    num2 *= -1.0;
                }
                return num2;
            }
        }

        public Cad.CyMath.Geo3D.Poly3 OldPoly =>
            this.oldPoly;

        public int LineIndex
        {
            get
            {
                return this.indexOfLine;
            }
            set
            {
                this.indexOfLine = value;
            }
        }

        /// <summary>
        /// Returns true only when the translated polygon passes UserValidation and has been sent to
        /// the document. Callers pass undo false for live previews during mouse moves.
        /// </summary>
        public bool EdgeTranslation(double distance, bool inPlane, bool undo = true)
        {
            ViewManTopView viewMan = this.currentViewMap.ViewMan as ViewManTopView;
            // For in-plane requests on objects with a reshape plane, the live Distance replaces
            // the passed value.
            if (inPlane && this.reshapePlane != null)
            {
                distance = this.Distance;
            }
            if (viewMan != null && this.supportPlane.Normal.NearEqual(Vector3.negativeUnitZ))
            {
                // In a top view the sign is flipped when the support plane normal points along -Z.
                distance *= -1.0;
            }
            Cad.CyMath.Geo3D.Poly3 result;
            // Polygons with three or more points use their own plane; smaller ones use the support
            // plane. The polygon is taken into that plane's coordinates with this matrix, offset
            // as a 2D polygon, and taken back with its inverse.
            Matrix4 worldToPlane = (this.oldPoly.PointCount > 2 ? this.oldPoly.GetPolygonPlane() : this.supportPlane).CreateInverseMatrix();
            IReshapeable baseObject = this.hookInformation.BaseObject as IReshapeable;
            // Objects that do not resize at once get a fresh offset of the working polygon by
            // -distance, either on all edges or on the picked edge.
            if (baseObject != null && baseObject.ResizeAtOnce != true)
            {
                Cad.CyMath.Geo3D.Poly3 originalCoordsPoly = new Poly3(this.oldPoly);
                originalCoordsPoly.Transform(worldToPlane);
                Poly2 poly2 = new Poly2(originalCoordsPoly, Cad.CyMath.Util.AxisType.None);
                if (this.moveAllEdges)
                {
                    poly2.MoveEdgesParallel(-distance);
                }
                else
                {
                    poly2.MoveEdgeParallel(this.indexOfLine, -distance);
                }
                result = new Poly3(poly2);
                Matrix4 plateToWorld = worldToPlane.Inverse();
                result.Transform(plateToWorld);
            }
            else if (baseObject.ResizeAtOnce & undo)
            {
                // For resize-at-once objects committing with undo, the object's current geometry
                // is read back as a polygon and copied into oldPoly. The object is first reset to
                // the starting shape without undo, so that the current shape is recorded below as
                // a single undoable change from the start.
                Cad.CyMath.Geo3D.Poly3 geometricData = baseObject.GeometricData as Poly3;
                if (geometricData == null)
                {
                    Rect3 rect = baseObject.GeometricData as Rect3;
                    if (rect != null)
                    {
                        geometricData = rect.CreatePolygon();
                    }
                }
                if (geometricData == null)
                {
                    Triangle3 triangle = baseObject.GeometricData as Triangle3;
                    if (triangle != null)
                    {
                        geometricData = triangle.CreatePolygon();
                    }
                }
                this.oldPoly.CopyValuesFrom(geometricData);
                BaseObjectEventDataReshaped data2 = new BaseObjectEventDataReshaped(geometricData, this.resultingPoly);
                this.document.ReshapeObject(this.hookInformation.BaseObject, data2, false);
                result = geometricData;
            }
            else
            {
                // In the remaining case, a resize-at-once call without undo, the working polygon
                // is reapplied as it is.
                result = this.oldPoly;
            }
            // A shape that fails UserValidation is not applied, and the call reports false.
            if (result.UserValidation(Cad.CyMath.Geo3D.Poly3.UserValidationFlags.SetResult, false))
            {
                BaseObjectEventDataReshaped data = new BaseObjectEventDataReshaped(this.resultingPoly, result);
                this.document.ReshapeObject(this.hookInformation.BaseObject, data, undo);
                return true;
            }
            return false;
        }

        private void TransferPoints(int index)
        {
            // The modulo wraps the last index to point 0, so the closing edge's midpoint is used.
            // For example, index 4 of 5 points joins points 4 and 0.
            Cad.CyMath.Geo3D.Line3 line = new Cad.CyMath.Geo3D.Line3(oldPoly.Points[index], oldPoly.Points[(index + 1) % oldPoly.PointCount]);
            this.TransferPoint(line.CreateCollinearPoint(0.5));
        }

        public ISnapable SnapSource =>
            (this.hookInformation.BaseObject as ISnapable);

        public Vector3 RestrictedDir =>
            null;

        public ToolSnapOptions SnapSnapOptions =>
            ToolSnapOptions.IsReshapeTool;
    }
}
