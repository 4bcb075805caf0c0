/*
 * Drives the interactive circle tool on top of ToolNPoints and supplies the three-point geometry
 * that ToolArc reuses. While points are being placed, SetStatusbarText derives a live center and
 * radius from the fixed points plus the cursor, according to CircleType. GetCenterFromThreePoints
 * returns the center of the circle through three points. GetCornersFromThreePoints returns two
 * opposite corners of the axis-aligned square enclosing that circle. TransferPoint swaps in
 * lastCurrentPoint when the cursor is snapped onto an object, then hands the point to the base
 * tool.
 */
using System;
using System.Text;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;
using Cad.CyCore.Cursors;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Tools
{
    /// <summary>
    /// Creates circles, based on Cad.CyCore.Tools.ToolNPoints.
    /// </summary>
    public class ToolCircle : ToolNPoints
    {
        readonly CircleType circleType;
        readonly bool withDiameter;

        public ToolCircle(Document doc,
                          BFoil foil,
                          string undoText,
                          Cursor cursor,
                          ExclusiveMode exclusiveMode,
                          int nPoints,
                          CircleType circleType,
                          bool withDiameter)
            : base(doc, foil, undoText, cursor, exclusiveMode, nPoints)
        {
            this.circleType=circleType;
            this.withDiameter=withDiameter;
            this.adjustAtObjectFlags=SnapOnObjectFlags.SnapOnObjects
                                |SnapOnObjectFlags.IsReshapeable;
        }

        public override void SetStatusbarText()
        {
            StringBuilder sb=new StringBuilder(ResourceHelper.GetString("strStatusToolCircle"));
            sb.Append(": ");
            Unit unit=Application.DefaultLengthUnit;
            // Before the first point the text only prompts and echoes the cursor coordinates;
            // TwoPointsRadius asks for the center first.
            if (this.Count==0)
            {
                if (circleType==CircleType.TwoPointsRadius)
                    sb.Append(ResourceHelper.GetString("strStatusHintCircleEnterCenter"));
                else
                    sb.Append(ResourceHelper.GetString("strStatusHintCircleEnterPoint"));
                sb.Append(String.Format(" (x: {0}, y: {1}, z: {2})",
                                        unit.FormatValue(currentPoint.x, false),
                                        unit.FormatValue(currentPoint.y, false),
                                        unit.FormatValue(currentPoint.z, false)));
            }
            else
            {
                Vector3 center=new Vector3();
                Double radius=0;
                // TwoPointsRectangle has no case here, so it reports the origin and a radius of 0.
                switch (circleType)
                {
                    case CircleType.TwoPointsRadius:
                    {
                        Vector2 p1=new Vector2(Points[0].x, Points[0].y);
                        Vector2 p2=new Vector2(CurrentPoint.x, CurrentPoint.y);
                        // The radius is the XY distance from the first point to the cursor,
                        // ignoring z: (0,0) and (3,4) give 5.
                        radius=p1.Subtracted(p2).Length;
                        center.CopyValuesFrom(StartPoint);
                        break;
                    }
                    case CircleType.ThreePoints:
                    {
                        // With one fixed point the third point is still missing, so the first
                        // point and the cursor are previewed as the ends of a diameter.
                        if (this.Count==1)
                            goto case CircleType.TwoPointsDiameter;
                        Vector2 cp=new Vector2(currentPoint.x, currentPoint.y);
                        Vector2 cp0=new Vector2();
                        Vector2 cp1=new Vector2();
                        // The cursor is passed first and the fixed points after it; a false result
                        // leaves center and radius at zero.
                        if (GetCornersFromThreePoints(cp, new Vector2(Points[0]), new Vector2(Points[1]), cp0, cp1))
                        {
                            Vector3 p=new Vector3(currentPoint);
                            Vector3 p0=new Vector3(cp0.x, cp0.y, 0);
                            Vector3 p1=new Vector3(cp1.x, cp1.y, 0);
                            // The midpoint of the opposite square corners is the circle center.
                            // Its z is 0, while the cursor keeps its own z for the distance.
                            center.CopyValuesFrom(p0.MidPoint(p1));
                            radius=center.GetDistanceTo(p);
                        }
                        break;
                    }
                    case CircleType.TwoPointsDiameter:
                    {
                        // Center is the 3D midpoint and the radius half the 3D distance: (0,0,0)
                        // and (6,8,0) give (3,4,0) and 5.
                        Vector3 p1=new Vector3(Points[0]);
                        Vector3 p2=new Vector3(CurrentPoint);
                        center.CopyValuesFrom(p1.MidPoint(p2));
                        radius=center.GetDistanceTo(p2);
                        break;
                    }
                }
                sb.Append(ResourceHelper.GetString("strStatusHintCircleEnterPoint"));
                sb.Append(String.Format(" ({0}  x: {1}, y: {2}, z: {3}; {4}: {5})",
                                        ResourceHelper.GetString("strStatusToolCenter"),
                                        unit.FormatValue(center.x, false),
                                        unit.FormatValue(center.y, false),
                                        unit.FormatValue(center.z, false),
                                        ResourceHelper.GetString("strStatusToolRadius"),
                                        unit.FormatValue(radius, false)));
            }
            Application.StatusbarText=sb.ToString();
        }

        /// <summary>
        /// Gets the Center of the Circle that is boarded by the given ThreePoints
        /// </summary>
        /// <param name="p0">Point one</param>
        /// <param name="p1">Point two</param>
        /// <param name="p2">Point three</param>
        /// <returns>The center, or null if no intersection was found</returns>
        public static Vector2 GetCenterFromThreePoints(Vector2 p0, Vector2 p1, Vector2 p2)
        {
            // Each bisector is given as a line through the chord's midpoint and that midpoint plus
            // the perpendiculared chord vector. Where the two bisectors meet, the point is equally
            // far from all three points.
            Vector2 mpP0P1=p0.MidPoint(p1);
            Vector2 perpP0P1=p1.Subtracted(p0).Perpendiculared();
            Vector2 p2P2=mpP0P1.Added(perpP0P1);

            Vector2 mpP1P2=p1.MidPoint(p2);
            Vector2 perpP1P2=p2.Subtracted(p1).Perpendiculared();
            Vector2 p3P3=mpP1P2.Added(perpP1P2);

            Intersection2.LineIntersectionResult ip;
            ip=Intersection2.IntersectionTwoLines(mpP0P1, p2P2, mpP1P2, p3P3);
            // For collinear points the bisectors are parallel, and no hit returns null. (0,0),
            // (2,0), (0,2) give the bisectors x=1 and the line through (0,0) and (1,1), which meet
            // at center (1,1).
            if (ip.Hit)
                return ip.IntersectionPoint;
            else
                return null;
        }

        /// <summary>
        /// p is the cursor point and p0, p1 are the fixed points. resP1 and resP2 are written in
        /// place, so callers must pass allocated vectors; when the bisectors do not meet, the
        /// method returns false and leaves them untouched.
        /// </summary>
        public static bool GetCornersFromThreePoints(Vector2 p, Vector2 p0, Vector2 p1, Vector2 resP1, Vector2 resP2)
        {
            Vector2 _p0=new Vector2(p0.x, p0.y);
            Vector2 _p1=new Vector2(p1.x, p1.y);

            Vector2 perpP0P1=_p1.Subtracted(_p0).Perpendiculared();
            Vector2 perpP2P1=_p1.Subtracted(p).Perpendiculared();

            Vector2 mpP02=new Vector2(((_p0.x+_p1.x)/2), ((_p0.y+_p1.y)/2));
            Vector2 mpP12=new Vector2(((p.x+_p1.x)/2), ((p.y+_p1.y)/2));

            Vector2 p2P2=mpP02.Added(perpP0P1);
            Vector2 p3P3=mpP12.Added(perpP2P1);

            Intersection2.LineIntersectionResult ip;
            ip=Intersection2.IntersectionTwoLines(mpP02, p2P2, mpP12, p3P3);

            if (ip.Hit)
            {
                // After the hit the local vectors are reused as scratch space; the radius is the
                // distance from p0 to the intersection point.
                perpP0P1=_p0.Subtracted(ip.IntersectionPoint);
                double distP=perpP0P1.Length;

                perpP0P1.x=ip.IntersectionPoint.x;
                perpP0P1.y=ip.IntersectionPoint.y+distP;

                perpP2P1.x=ip.IntersectionPoint.x;
                perpP2P1.y=ip.IntersectionPoint.y-distP;

                p2P2.x=-distP;
                p2P2.y=0;

                p3P3.x=distP;
                p3P3.y=0;

                // The results are (cx-r, cy+r) and (cx+r, cy-r), opposite corners of the square
                // around the circle: center (1,0) with radius 1 gives (0,1) and (2,-1).
                Vector2 p20=perpP0P1.Added(p2P2);
                Vector2 p30=perpP2P1.Added(p3P3);

                resP1.x=p20.x;
                resP1.y=p20.y;
                resP2.x=p30.x;
                resP2.y=p30.y;

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Enumerates the possible circle types.
        /// </summary>
        public enum CircleType
        {
            /// <summary>
            /// The center point should be set as the first point. Then the radius of the
            /// circle could be defined by two points.
            /// </summary>
            TwoPointsRadius=0,
            /// <summary>
            /// The two points define the diameter of the circle.
            /// </summary>
            TwoPointsDiameter=1,
            /// <summary>
            /// Three points are needed to define the circle.
            /// </summary>
            ThreePoints=2,
            /// <summary>
            /// Two points define the rectangle.
            /// </summary>
            TwoPointsRectangle=3,
        }

        /// <summary>
        /// Creates the default cursor for this tool.
        /// </summary>
        protected void CreateDefaultCursor()
        {
            this.cursor=new CursorCircle(this);
        }

        protected override Result TransferPoint(Vector3 point)
        {
            // When the cursor snapped onto an object, the incoming point is overwritten in place
            // with lastCurrentPoint before the base records it, so the caller's vector changes
            // too.
            if (this.SnapInfo.SnappedOnObject)
                point.CopyValuesFrom(lastCurrentPoint);
            return base.TransferPoint(point);
        }

        /// <summary>
        /// Gets the type of the circle.
        /// </summary>
        /// <value>
        /// The type of the circle.
        /// </value>
        public virtual CircleType Type
        {
            get
            {
                return circleType;
            }
        }

        public virtual bool WithDiameter
        {
            get
            {
                return withDiameter;
            }
        }
    }
}
