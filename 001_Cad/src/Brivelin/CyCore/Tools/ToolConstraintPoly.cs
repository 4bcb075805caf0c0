/*
 * Constraint that moves a point to the nearest position on a polygon's edges. Each segment is
 * projected onto, and a projection that falls outside the segment is clamped to the nearer
 * endpoint; the smallest distance wins. Closed polygons also test the edge from the last point
 * back to the first. LineIndex records the start vertex of the winning edge, and the closing edge
 * reports PointCount - 1.
 */
using Brivelin.CyMath;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyUtil;
using System;

namespace Brivelin.CyCore.Tools
{
    public class ToolConstraintPoly : ToolConstraint
    {
        private Poly3 constraintPoly;
        /// <summary>
        /// Stays -1 until a call finds an edge. It keeps the last successful value, because a later
        /// call that finds nothing does not reset it.
        /// </summary>
        private int lineIndex = -1;

        public ToolConstraintPoly(Poly3 constraintPoly)
        {
            if (constraintPoly == null)
            {
                throw new BaseArgumentNullException("constraintPoly");
            }
            this.constraintPoly = constraintPoly;
        }

        /// <summary>
        /// A null point returns false, and so does an open polygon with fewer than two points; in
        /// both cases the point is left unchanged.
        /// </summary>
        public override bool ConstrainPoint(Tool tool, ref Vector3 point)
        {
            if (point != null)
            {
                Vector3 pointResult = null;
                double distanceMin = Double.MaxValue;
                
                // Example: square (0,0),(10,0),(10,10),(0,10) and point (12,4). Edge 1 projects to
                // (10,4) at distance 2 and wins, so lineIndex is 1. Ties keep the earlier edge
                // because the comparison is strict.
                for (int i = 1; i < this.constraintPoly.PointCount; i++)
                {
                    var line = new Line3(this.constraintPoly.Points[i - 1], this.constraintPoly.Points[i]);
                    var projectedPoint = line.Project(point);
                    if (!line.OnLineSegment(projectedPoint))
                    {
                        // Clamps to whichever endpoint is closer to the off-segment projection.
                        if (projectedPoint.GetDistanceTo(line.p1) < projectedPoint.GetDistanceTo(line.p2))
                        {
                            projectedPoint = line.p1;
                        }
                        else
                        {
                            projectedPoint = line.p2;
                        }
                    }
                    var distance = projectedPoint.GetDistanceTo(point);
                    if (distance < distanceMin)
                    {
                        distanceMin = distance;
                        pointResult = projectedPoint;
                        this.lineIndex = i - 1;
                    }
                }
                // The closing edge is tested after the loop, so on a tie an earlier edge is kept.
                if (this.constraintPoly.Closed)
                {
                    var line = new Line3(this.constraintPoly.Points[this.constraintPoly.PointCount - 1], this.constraintPoly.Points[0]);
                    var projectedPoint = line.Project(point);
                    if (!line.OnLineSegment(projectedPoint))
                    {
                        if (projectedPoint.GetDistanceTo(line.p1) < projectedPoint.GetDistanceTo(line.p2))
                        {
                            projectedPoint = line.p1;
                        }
                        else
                        {
                            projectedPoint = line.p2;
                        }
                    }
                    var distance = projectedPoint.GetDistanceTo(point);
                    if (distance < distanceMin)
                    {
                        distanceMin = distance;
                        pointResult = projectedPoint;
                        this.lineIndex = this.constraintPoly.PointCount - 1;
                    }
                }
                if (pointResult != null)
                {
                    point = pointResult;
                    return true;
                }
            }
            return false;
        }

        public int LineIndex
        {
            get { return this.lineIndex; }
        }
    }
}
