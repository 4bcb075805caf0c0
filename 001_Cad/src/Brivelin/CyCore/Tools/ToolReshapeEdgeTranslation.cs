/*
 * Two-stage reshape tool that moves one edge, or all edges, of a reshapeable object's polygon
 * parallel to itself. In the first stage a ToolConstraintPoly keeps picks on the outline. The
 * first transfer pops that constraint, reads the chosen edge index, builds the edge line, pushes a
 * line constraint through the edge midpoint at right angles to it, and swaps in the reshape cursor
 * and a distance options control. The second transfer measures the edge-to-point distance in the
 * polygon plane and calls EdgeTranslation. Passing indexOfLine runs the first stage from the
 * constructor.
 */
using Brivelin.CyCore.Cursors;
using Brivelin.CyCore.Logging;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using static Brivelin.CyMath.Util;
using Brivelin.CyUtil;
using Infragistics.Win.UltraWinToolbars;
using System;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using System.Text;


namespace Brivelin.CyCore.Tools
{
    public class ToolReshapeEdgeTranslation : Tool, ISnapableTool
    {

        /// <summary>
        /// Stays -1 until an edge is chosen. It is an index into iShape.Points, where PointCount -
        /// 1 means the closing edge.
        /// </summary>
        private int iLineIndex = -1;
        /// <summary>
        /// Stays null when the hooked object is not IReshapeable.
        /// </summary>
        private readonly HookInformation iHookInformation;
        private readonly Poly3 iShape;
        /// <summary>
        /// Null during edge selection; a non-null value marks the second stage for TransferPoint
        /// and SetStatusbarText.
        /// </summary>
        private Line3 iReshapeAlongLine = null;
        protected readonly bool moveAllEdges;
        /// <summary>
        /// The shape's own plane, or null when the hook geometry is not a Poly3, in which case
        /// TransferPoint aborts.
        /// </summary>
        private readonly Plane iPlane;
        /// <summary>
        /// Set only when the object allows CompatiblePlane modification. In a 2D view its view
        /// plane normal must also be near +Z.
        /// </summary>
        private readonly Plane iReshapePlane;

        public ToolReshapeEdgeTranslation(Document doc, BFoil foil, bool moveAllEdges, HookInformation hookInformation, string undoText, int indexOfLine = -1) :
            base(doc, foil, undoText, null, ExclusiveMode.Exclusive)
        {
            if (hookInformation == null)
            {
                throw new BaseArgumentNullException(nameof(hookInformation));
            }

            this.adjustAtObjectFlags = SnapOnObjectFlags.SnapOnObjects | SnapOnObjectFlags.IsReshapeable;

            if (hookInformation.BaseObject is IReshapeable)
            {
                this.iHookInformation = hookInformation;
            }
            this.moveAllEdges = moveAllEdges;
            restrictToWorkingPlane = false;
            restrictToStartViewMap = true;
            // In 2D views snapping is off during edge selection and is turned back on once an edge
            // is chosen.
            if (startViewMap.ViewMan is ViewMan2D)
            {
                this.suppressSnapping = true;
            }
            this.iShape = hookInformation.Geometry as Poly3;
            if (this.iShape != null)
            {
                // The winding is assigned on the hooked polygon itself, while the constraint
                // receives a copy.
                if (iShape.Winding == WindingRule.NotDefined)
                {
                    iShape.Winding = WindingRule.CounterClockwise;
                }
                var newPoly = new Brivelin.CyMath.Geo3D.Poly3(this.iShape);
                var shapeConstraint = new ToolConstraintPoly(newPoly);
                this.ToolConstraintStack.Push(shapeConstraint);
                iPlane = this.iShape.GetPolygonPlane();
            }
            IReshapeable reshapeObj = hookInformation.BaseObject as IReshapeable;
            ViewMap2D vm2d = hookInformation.ViewMap as ViewMap2D;
            if (reshapeObj != null)
            {
                if(vm2d != null) // 2D View, check plane
                {
                    if (reshapeObj.IsModifiableBy(ReshapeModifications.CompatiblePlane) && vm2d.ViewMan2D.ViewPlane.Normal.NearEqual(Vector3.unitZ))
                    {
                        this.iReshapePlane = reshapeObj.ReshapePlane;
                    }
                }
                else if (reshapeObj.IsModifiableBy(ReshapeModifications.CompatiblePlane))
                {
                    this.iReshapePlane = reshapeObj.ReshapePlane;
                }
                if (reshapeObj.AllowedViews.HasFlag(AllowedReshapeViews.View3D))
                {
                    this.cursor = new CursorCrossWire3D(this, 0.5);
                }
            }
            // Must stay last: TransferPoint pops the constraint and reads iShape, iPlane and
            // iHookInformation, which are all set above.
            if (indexOfLine > -1)
            {
                this.TransferIndexOfLine(indexOfLine);
            }
        }

        protected override Result TransferPoint(Brivelin.CyMath.Vector3 point)
        {
            base.TransferPoint(point);
            if (this.iShape == null || this.iPlane == null)
            {
                return Result.Abort;
            }


            ToolConstraint ct;
            if (this.iReshapeAlongLine == null)
            {

                // Pops the top constraint whatever its type; if it is not a ToolConstraintPoly,
                // the tool aborts with it already removed.
                ct = this.ToolConstraintStack.Pop() as ToolConstraintPoly;
                if (ct == null)
                {
                    return Result.Abort;
                }
                var ctp = ct as ToolConstraintPoly;
                // LineIndex comes from the constraint's latest ConstrainPoint call; -1 means no
                // edge was ever found, so the tool aborts.
                if ((iLineIndex = ctp.LineIndex) >= 0) //A valid track was selected
                {
                    this.suppressSnapping = false;

                    //Determine reshape line
                    this.iReshapeAlongLine = new Line3();
                    // The closing edge wraps to point 0. Example: with 4 points, index 3 gives the
                    // edge Points[3]→Points[0].
                    if (iLineIndex == iShape.PointCount - 1)
                    {
                        this.iReshapeAlongLine.p1.CopyValuesFrom(iShape.Points[this.iLineIndex]);
                        this.iReshapeAlongLine.p2.CopyValuesFrom(iShape.Points[0]);
                    }
                    else
                    {
                        this.iReshapeAlongLine.p1.CopyValuesFrom(iShape.Points[this.iLineIndex]);
                        this.iReshapeAlongLine.p2.CopyValuesFrom(iShape.Points[this.iLineIndex + 1]);
                    }
                    // The cross product of the edge direction and the plane normal lies in the
                    // plane at right angles to the edge. A two-point line through the midpoint
                    // along it becomes the constraint for the second pick.
                    var crossP = this.iReshapeAlongLine.GetDirection(true).CrossProduct(this.iPlane.Normal);
                    crossP.Normalize();
                    var middleLine = this.iReshapeAlongLine.CreateCollinearPointEx(0.5);
                    ToolConstraint constraint2 = new ToolConstraintLine(new Line3(middleLine + crossP, middleLine + crossP.Inverted()), true);
                    this.ToolConstraintStack.Push(constraint2);


                    // The cursor previews only the edge, or a copy of the whole polygon when all
                    // edges move.
                    IGeo3D reshapingLine3;
                    if (!moveAllEdges)
                    {
                        reshapingLine3 = iReshapeAlongLine;
                    }
                    else
                    {
                        reshapingLine3 = new Brivelin.CyMath.Geo3D.Poly3(this.iShape);
                    }

                    // In a 3D view the cast yields null for the view map passed to the cursor.
                    HookInformation info = new HookInformation(this.startViewMap as ViewMap2D, this.iHookInformation.BaseObject, reshapingLine3);
                    CreateReshapeCursor(info, this.iReshapeAlongLine);
                    if (this.iReshapePlane != null)
                    {
                        this.optionsControl = new ToolReshapeDistanceInPlaneOptionsControl(this);
                    }
                    else
                    {
                        this.optionsControl = new ToolReshapeDistanceOptionsControl(this);
                    }

                    return Result.GoOn;
                }
                else
                {
                    return Result.Abort;
                }
            } 
            // Guards the index before it is used by MoveEdgeParallel.
            if (this.iLineIndex < 0 || this.iLineIndex >= this.iShape.PointCount)
            {
                return Result.Abort;
            }
            
            
            // Distance is measured from the edge line to the current point in iPlane, with inPlane
            // false. A failed validation returns Abort.
            if(this.EdgeTranslation(this.iReshapeAlongLine.GetDistanceTo(base.currentPoint, this.iPlane), false))
            {
                return Result.Done;
            }
            else
            {
                return Result.Abort;
            }    
        }

        /// <summary>
        /// Virtual so that subclasses can supply their own reshape cursor.
        /// </summary>
        protected virtual void CreateReshapeCursor(HookInformation cursorInfo, Line3 reshapeLine)
        {
            this.cursor = new CursorReshapeObject(this, cursorInfo, reshapeLine);
        }
        public override void SetStatusbarText()
        {
            if (this.iReshapeAlongLine == null)
            {
                Application.StatusbarText = ResourceHelper.GetString("strStatusReshapeDefineEdge");
            }
            else
            {
                Application.StatusbarText = ResourceHelper.GetString("strStatusReshapeDefinePos");
            }
        }

        /// <summary>
        /// After the base move, the live distance is pushed into whichever options control is
        /// active; before an edge is chosen neither exists.
        /// </summary>
        public override Result OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e, IViewMapGeo viewMap)
        {
            var toolResult = base.OnMouseMove(sender, e, viewMap);
            var moOption = this.optionsControl as ToolReshapeDistanceInPlaneOptionsControl;
            if (moOption != null)
            {
                moOption.CurrentDistance = this.Distance;
                moOption.CurrentDistanceInPlane = this.DistanceInPlane;
            }
            var normalOption = this.optionsControl as ToolReshapeDistanceOptionsControl;
            if (normalOption != null)
            {
                normalOption.CurrentDistance = this.Distance;
            }
            return toolResult;
        }

        /// <summary>
        /// Returns 0 until both the plane and the edge line exist.
        /// </summary>
        public double Distance
        {
            get
            {
                if (this.iPlane != null && this.iReshapeAlongLine != null)
                {
                    return this.iReshapeAlongLine.GetDistanceTo(this.currentPoint, this.iPlane);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Projects the current point and its perpendicular foot on the edge onto the reshape plane
        /// by replacing each z with the plane height at its x/y. It then takes their distance and
        /// gives it the sign of Distance. Example: Distance -3 with a delta of 3.2 returns -3.2.
        /// </summary>
        public double DistanceInPlane
        {
            get
            {
                var distance = this.Distance;

                if (this.iReshapePlane == null || this.iReshapeAlongLine == null)
                {
                    return distance;
                }
                var perpVector = this.iReshapeAlongLine.PerpendicularPoint(this.currentPoint);
                Vector3 vecOnPlane = new Vector3(currentPoint) {z = iReshapePlane.GetZHeightAt(currentPoint.x,currentPoint.y) };
                
                perpVector.z = iReshapePlane.GetZHeightAt(perpVector.x, perpVector.y);
                var positionDelta = vecOnPlane.GetDistanceTo(perpVector);
                if ((distance < 0 && positionDelta > 0) || (distance > 0 && positionDelta < 0))
                {
                    positionDelta = positionDelta * -1;
                }

                return positionDelta;
            }
        }

        public Poly3 OldPoly
        {
            get { return this.iShape; }
        }

        public int LineIndex
        {
            get { return iLineIndex; }
            set { this.iLineIndex = value; }
        }

        /// <summary>
        /// With inPlane and a reshape plane, the argument is replaced by Distance. The polygon is
        /// moved into its plane's local coordinates and flattened along Z, its edges are offset by
        /// -distance, and the result is transformed back. Example: distance 5 becomes
        /// MoveEdgeParallel(index, -5).
        /// </summary>
        public bool EdgeTranslation(double distance, bool inPlane)
        {

            if (inPlane && this.iReshapePlane != null)
            {
                distance = this.Distance;

            }

            // In a top view with a plane normal near -Z, the sign is flipped.
            if (this.currentViewMap.ViewMan is ViewManTopView && this.iPlane.Normal.NearEqual(Vector3.negativeUnitZ))
            {
                distance = distance * -1;
            }

            var toCS = this.iShape.GetPolygonPlane().CreateInverseMatrix();
            var hullPoly = new Poly3(this.iShape);
            hullPoly.Transform(toCS);

            Poly2 hull = new Poly2(hullPoly, AxisType.Z);

            if (moveAllEdges)
            {
                hull.MoveEdgesParallel(-distance);
            }
            else
            {
                hull.MoveEdgeParallel(iLineIndex, -distance);
            }
            
            var newPoly = new Poly3(hull);


            var fromCS = toCS.Inverse();
            newPoly.Transform(fromCS);
            // If validation fails, the method returns false and the document is not changed.
            if (newPoly.UserValidation(Poly3.UserValidationFlags.SamePlane | Poly3.UserValidationFlags.SelfIntersections | Poly3.UserValidationFlags.ExistingOrZeroArea, false))
            {
                // The reshape event carries both the old shape and the new polygon.
                BaseObjectEventDataReshaped data = new BaseObjectEventDataReshaped(this.iShape, newPoly);
                this.document.ReshapeObject(this.iHookInformation.BaseObject, data, true);
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Hands the midpoint of edge index to TransferPoint as if it were picked, wrapping the
        /// last index to point 0.
        /// </summary>
        private void TransferIndexOfLine(int index)
        {
            var nextIndex = index + 1 < this.iShape.PointCount ? index + 1 : 0;
            var lineSeg = new Line3(this.iShape.Points[index], this.iShape.Points[nextIndex]);
            this.TransferPoint(lineSeg.CreateCollinearPoint(0.5));
        }
        #region ISnapableTool Members

        /// <summary>
        /// The hooked object acts as the snap source; RestrictedDir below returns null.
        /// </summary>
        public ISnapable SnapSource
        {
            get { return this.iHookInformation.BaseObject as ISnapable; }
        }

        public Brivelin.CyMath.Vector3 RestrictedDir
        {
            get { return null; }
        }

        public ToolSnapOptions SnapSnapOptions
        {
            get
            {
                return ToolSnapOptions.IsReshapeTool;
            }
        }

        #endregion


    }

}
