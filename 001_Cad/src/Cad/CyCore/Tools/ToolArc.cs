/*
 * Drives the interactive arc tool on top of ToolNPoints. It keeps the arc variant and flags chosen
 * at construction. As the user places points, it rebuilds the status bar text with a live center
 * and radius, computed from the placed points plus the cursor point. For the three-point variant
 * it borrows ToolCircle.GetCornersFromThreePoints and takes the midpoint of the returned corners
 * as the center. Mouse moves go on to the base tool, optionally after invalidating the screen
 * rectangle that covers the placed points and the cursor.
 */
using System;
using System.Drawing;
using System.Text;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyUtil;
using Cad.CyCore.Cursors;
using Cad.CyUtil.Win32;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Tools
{
    /// <summary>
    /// Creates arcs or circles, based on Cad.CyCore.Tools.ToolNPoints.
    /// </summary>
    public class ToolArc : ToolNPoints
    {
        readonly ArcType type;
        readonly bool arcCircle;
        readonly bool drawXorGDIPlus;
        double radiusX;
        double radiusY;

        public ToolArc(Document doc,
                       BFoil foil,
                       string undoText,
                       Cursor cursor,
                       ExclusiveMode exclusiveMode,
                       int nPoints,
                       ArcType arcType,
                       bool ac)
            : base(doc, foil, undoText, cursor, exclusiveMode, nPoints)
        {
            drawXorGDIPlus=false;
            arcCircle=ac;
            radiusX=0;
            radiusY=0;
            this.type=arcType;
            adjustAtObjectFlags=SnapOnObjectFlags.SnapOnObjects
                                |SnapOnObjectFlags.IsReshapeable;
        }

        public override void SetStatusbarText()
        {
            StringBuilder sb=new StringBuilder(ResourceHelper.GetString("strStatusToolArc"));
            sb.Append(": ");
            Unit unit=Application.DefaultLengthUnit;
            // With no fixed point yet, the text only prompts for the first point and echoes the
            // raw cursor coordinates; for ThreePointsRadius that first point is asked for as the
            // center.
            if (this.Count==0)
            {
                if (type==ArcType.ThreePointsRadius)
                    sb.Append(ResourceHelper.GetString("strStatusHintCircleEnterCenter"));
                else
                    sb.Append(ResourceHelper.GetString("strStatusHintArcEnterPoint"));
                sb.Append(String.Format(" (x: {0}, y: {1}, z: {2})",
                                        unit.FormatValue(currentPoint.x, false),
                                        unit.FormatValue(currentPoint.y, false),
                                        unit.FormatValue(currentPoint.z, false)));
            }
            else
            {
                // Both stay zero when no case matches or the three-point construction finds no
                // center, so the status bar then shows the origin and a radius of 0.
                Vector3 center=new Vector3();
                Double radius=0;
                switch (type)
                {
                    case ArcType.ThreePointsRadius:
                    {
                        Vector2 p1=new Vector2(Points[0].x, Points[0].y);
                        Vector2 p2=new Vector2(CurrentPoint.x, CurrentPoint.y);
                        // The radius is measured in the XY plane only: first point (1,1,5) and
                        // cursor (4,5,0) give 5, and the z difference is ignored.
                        radius=p1.Subtracted(p2).Length;
                        center.CopyValuesFrom(StartPoint);
                        break;
                    }
                    case ArcType.ThreePoints:
                    {
                        // With only one fixed point the third point is still missing, so the
                        // preview jumps to the diameter case and treats the first point and the
                        // cursor as the ends of a diameter.
                        if (this.Count==1)
                            goto case ArcType.ThreePointsDiameter;
                        Vector2 cp=new Vector2(currentPoint.x, currentPoint.y);
                        Vector2 cp0=new Vector2();
                        Vector2 cp1=new Vector2();
                        // The cursor goes in as the first argument and the two fixed points after
                        // it; cp0 and cp1 are filled in place, and a false result leaves center
                        // and radius at zero.
                        if (ToolCircle.GetCornersFromThreePoints(cp, new Vector2(Points[0]), new Vector2(Points[1]), cp0, cp1))
                        {
                            Vector3 p=new Vector3(currentPoint);
                            Vector3 p0=new Vector3(cp0.x, cp0.y, 0);
                            Vector3 p1=new Vector3(cp1.x, cp1.y, 0);
                            // The corners are opposite corners of the square around the circle, so
                            // their midpoint is the center: fixed points (0,0) and (2,0) with
                            // cursor (1,1) give corners (0,1) and (2,-1), center (1,0) and radius
                            // 1. The center has z 0 while the cursor keeps its own z, so a nonzero
                            // cursor z adds to the radius.
                            center.CopyValuesFrom(p0.MidPoint(p1));
                            radius=center.GetDistanceTo(p);
                        }
                        break;
                    }
                    case ArcType.ThreePointsDiameter:
                    {
                        // Center is the 3D midpoint of the first point and the cursor, and the
                        // radius is half their 3D distance: (0,0,0) and (6,8,0) give center
                        // (3,4,0) and radius 5.
                        Vector3 p1=new Vector3(Points[0]);
                        Vector3 p2=new Vector3(CurrentPoint);
                        center.CopyValuesFrom(p1.MidPoint(p2));
                        radius=center.GetDistanceTo(p2);
                        break;
                    }
                }
                sb.Append(ResourceHelper.GetString("strStatusHintArcEnterPoint"));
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

        public override Tool.Result OnMouseMove(Object sender, System.Windows.Forms.MouseEventArgs e, IViewMapGeo viewMap)
        {
            // DrawXorOverlay needs Points[0], so the overlay is only drawn once at least one point
            // has been placed.
            if (drawXorGDIPlus)
            {
                if (this.Count>0)
                    DrawXorOverlay(viewMap);
            }
            return base.OnMouseMove(sender, e, viewMap);
        }

        /// <summary>
        /// Gets the value that indicate wheter the xor overlay should drawn with the GDI+ API
        /// on Tool.OnMouseMove.
        /// </summary>
        public bool DrawXorGDIPlus
        {
            get
            {
                return drawXorGDIPlus;
            }
        }

        public ArcType Type
        {
            get
            {
                return type;
            }
        }
        public bool ArcCircle
        {
            get
            {
                return arcCircle;
            }
        }

        public double RadiusX
        {
            get
            {
                return radiusX;
            }
            set
            {
                radiusX=value;
            }
        }

        public double RadiusY
        {
            get
            {
                return radiusY;
            }
            set
            {
                radiusY=value;
            }
        }

        /// <summary>
        /// Enumerates the possible arc types.
        /// </summary>
        public enum ArcType
        {
            /// <summary>
            /// The center point should be set as the first point. Then the radius of the
            /// circle could be defined by two points.
            /// </summary>
            ThreePointsRadius=0,

            /// <summary>
            /// The two points define the diameter of the circle.
            /// </summary>
            ThreePointsDiameter=1,

            /// <summary>
            /// Three points are needed to define the circle.
            /// </summary>
            ThreePoints=2,
        }

        /// <summary>
        /// Creates the default cursor for this tool.
        /// </summary>
        protected void CreateDefaultCursor()
        {
            this.cursor=new CursorArc(this);
        }

        /// <summary>
        /// Computes the XY bounding box of every placed point and the cursor point, with the minima
        /// in p0 and the maxima in p1. It needs Count of at least one because it starts from
        /// Points[0]. Points (2,3) and (5,1) with cursor (4,6) give p0 (2,1) and p1 (5,6).
        /// </summary>
        void GetMinMaxPoints(out Vector2 p0, out Vector2 p1)
        {
            p0=new Vector2(Points[0].x, Points[0].y);
            p1=new Vector2(Points[0].x, Points[0].y);
            for (int i=1; i<Count; ++i)
            {
                if (p0.x>Points[i].x)
                    p0.x=Points[i].x;
                if (p0.y>Points[i].y)
                    p0.y=Points[i].y;
                if (p1.x<Points[i].x)
                    p1.x=Points[i].x;
                if (p1.y<Points[i].y)
                    p1.y=Points[i].y;
            }
            if (p0.x>CurrentPoint.x)
                p0.x=CurrentPoint.x;
            if (p0.y>CurrentPoint.y)
                p0.y=CurrentPoint.y;
            if (p1.x<CurrentPoint.x)
                p1.x=CurrentPoint.x;
            if (p1.y<CurrentPoint.y)
                p1.y=CurrentPoint.y;
        }

        void DrawXorOverlay(IViewMapGeo viewMap)
        {
            Vector2 p0, p1;
            GetMinMaxPoints(out p0, out p1);
            // The box is widened by one world unit on each side before being mapped to device
            // coordinates.
            Point p0pix=viewMap.WCtoDC(new Vector3(p0.x-1, p0.y-1, 0));
            Point p1pix=viewMap.WCtoDC(new Vector3(p1.x+1, p1.y+1, 0));
            int width=p1pix.X-p0pix.X;
            // The rectangle's top is the mapped maximum p1pix.Y and its height is p0pix.Y minus
            // p1pix.Y, which is positive only when device y grows downward as world y grows
            // upward.
            int height=p0pix.Y-p1pix.Y;
            Rectangle rect=new Rectangle(p0pix.X, p1pix.Y, width, height);

            // Invalidation happens only when the view is a Windows Forms Form; any other view is
            // left as it is.
            System.Windows.Forms.Form form=viewMap.View as System.Windows.Forms.Form;
            if (form!=null)
                form.Invalidate(rect);
        }
    }
}
