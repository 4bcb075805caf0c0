/*
 * Draws an on-screen cursor that follows a tool's current point, both in 2D views through a .NET
 * Graphics and in 3D views through a CyVisu scene node. For 2D, world lines collected in lines3D
 * are projected to pixels, merged where they overlap, shifted to the cursor point and drawn with a
 * NOT-XOR pen, so drawing the same lines twice restores the screen. Snap markers and snap help
 * lines are drawn the same way. For 3D, a subclass builds a group node via CreateDefaultCursor3D
 * and fills it through the DrawLine3D/DrawPolygon3D helpers, which check drawFlags; Draw3D then
 * moves that node to the point and adds it to the view. Replace chains these steps: it clears or
 * repaints, lets the tool adjust the cursor, then redraws at tool.CurrentPoint.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Brivelin.CyCore.Tools;
using Brivelin.CyMath;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CySolid;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Win32;
using Brivelin.CyVisu;
using Brivelin.CyVisu.Public;

namespace Brivelin.CyCore.Cursors
{
    /// <summary>
    /// Defines a onscreen cursor in 2D or 3D.
    /// There are methodes to define it and to draw it in 2D View-Window with a .NET Graphics object.
    /// There are methodes to define it und to draw it in 3D View-Window with a visu object.
    /// </summary>
    public abstract class Cursor : IDisposable
    {
        /// <summary>Color of the cursor lines.</summary> 
        protected Color lineColor = Color.Black;

        /// <summary>Width of all cursor lines and crosswire.</summary> 
        protected int lineWidth = 1;

        /// <summary>Indicates that the cursor should draw the old position to be erased instead of the current position.</summary> 
        protected bool drawOldCursor;

        /// <summary>The tool using this cursor.</summary>
        protected Tool tool;

        /// <summary>Lines of the cursor in world coordinates.</summary>
        protected Line3List lines3D;

        /// <summary>Lines of the cursor in device coordinates.</summary>
        protected LinePixList pixelLines;

        /// <summary>Snap help lines in device coordinates.</summary>
        protected LinePixList pixelSnapHelpLines;

        /// <summary>Scene node representing the cursor in CyVisu.</summary>
        protected ISceneNode visuObject;

        /// <summary>Geometry node holding the filled faces of the cursor.</summary>
        protected IGeometryNode visuFaces;

        /// <summary>Offset applied to polygons drawn in CyVisu.</summary>
        private const double mEpsilonCrosswireOffset = 0.001;

        /// <summary>All drawing flags.</summary>
        protected const CursorDrawingFlags drawingFlagsAll = CursorDrawingFlags.DrawCursor3D | CursorDrawingFlags.DrawCrosswire3D | CursorDrawingFlags.FillFaces3D;

        /// <summary>Default color of the 3D cursor lines.</summary>
        private static readonly Color4 cColor = new Color4(0, 1, 0);

        /// <summary>
        /// Shows the type of drawing done on CYVISU.
        /// </summary>
        protected CursorDrawingFlags drawFlags = CursorDrawingFlags.DrawCursor3D | CursorDrawingFlags.DrawCrosswire3D | CursorDrawingFlags.FillFaces3D;


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="tool">The tool.</param>
        protected Cursor(Tool tool)
        {
            // The three lists start empty rather than null, so Draw, DrawLines3D and
            // DrawSnapHelpLine can iterate them at once. The scene nodes stay null until a
            // subclass calls CreateDefaultCursor3D or assigns Cursor3D, and every 3D helper in
            // this class returns without drawing while visuObject is null.
            this.tool = tool;
            this.lines3D = new Line3List();
            this.pixelLines = new LinePixList();
            this.pixelSnapHelpLines = new LinePixList();
            visuObject = null;
            visuFaces = null;
        }

        #region IDisposable

        /// <summary>
        /// Becomes true after the first Dispose call, so a later call does not try to release the
        /// scene node again.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Releases the scene node only when called with disposing true. LockDispose, which
        /// CreateDefaultCursor3D sets to true, is cleared before the node goes to
        /// SceneManager.DisposeSceneNode. The reference is then dropped, so every 3D helper returns
        /// early afterwards.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Free other state (managed objects).
                    if (visuObject != null)
                    {
                        visuObject.LockDispose = false;
                        SceneManager.DisposeSceneNode(visuObject);
                        visuObject = null;
                    }
                }
            }
            // The flag is set on both paths, so a call with disposing false also marks the cursor
            // as disposed without touching the node.
            disposed = true;
        }

        /// <summary>
        /// Free Resources.
        /// </summary>
        public void Dispose()
        {
            // Subclasses that hold their own resources override Dispose(bool) and get here through
            // this call.
            Dispose(true);
        }
        #endregion IDisposable

        #region Attributes

        /// <summary>All of cursor Lines3D.</summary> 
        protected internal Line3List Lines3D
        {
            // Returns the live list rather than a copy, so lines added through it are drawn by the
            // next DrawLines3D call.
            get { return lines3D; }
        }

        /// <summary>All of cursor PixelLines.</summary> 
        protected Brivelin.CyMath.Collections.LinePixList PixelLines
        {
            // Holds the pixel lines from the most recent DrawLines3D call; that method clears and
            // rebuilds the list on every call.
            get { return pixelLines; }
        }
        #endregion

        #region Methods for Drawing Support

        /// <summary>Add two additional line to the ligne to represent an arrow.</summary> 
        protected Line3List CreateArrowLines(Line3 line, Vector3 normal)
        {
            // The shaft in the returned list is the caller's own Line3 instance, not a copy.
            return CreateArrowLines(line, normal, false);
        }

        /// <summary>Add two additional line to the ligne to represent an arrow.</summary> 
        protected Line3List CreateArrowLines(Line3 line, Vector3 normal, bool cloneLine)
        {
            // Both head strokes start a quarter of the shaft length back from p2, and the head is
            // 18 percent of the length wide. With a unit direction, a shaft from (0,0,0) to
            // (10,0,0) with the default normal gives the side vector (0,-1,0), offsets 2.5 and
            // 1.8, and head points (7.5,-0.9,0) and (7.5,0.9,0).
            double lineLength = line.Length;
            double offsetMain = lineLength * 0.25;
            double offsetSlope = lineLength * 0.18;

            Line3List lines = new Line3List(3);
            // When cloneLine is false, the list shares the caller's Line3, so a change to the
            // first line in the list also changes the caller's line.
            lines.Add(cloneLine ? new Line3(line) : line);
            Vector3 vecEmphasHLine = line.GetDirection(true);
            // With no normal given, the head is built around the Z axis, so a shaft lying in the
            // XY plane gets a head in that plane.
            Vector3 vecNormal = normal ?? Vector3.unitZ;
            // The cross product of shaft direction and normal gives the sideways direction in
            // which the two head strokes spread.
            Vector3 vecEmphasLineNormale = (vecEmphasHLine.CrossProduct(vecNormal));
            vecEmphasLineNormale.Normalize();
            Vector3 vecEmphasLineNormale_i = vecEmphasLineNormale.Inverted();
            // The first head point is stepped back along the shaft by offsetMain and to one side
            // by half of offsetSlope.
            Vector3 startPointEmphasLineNormale1 = line.p2 - vecEmphasHLine * offsetMain + vecEmphasLineNormale * (offsetSlope * 0.5);
            lines.Add(new Line3(line.p2, startPointEmphasLineNormale1));
            // The second head point mirrors the first across the shaft by moving the full
            // offsetSlope to the other side.
            Vector3 startPointEmphasLineNormale2 = (startPointEmphasLineNormale1 + vecEmphasLineNormale_i * offsetSlope);
            lines.Add(new Line3(line.p2, startPointEmphasLineNormale2));

            return lines;
        }

        /// <summary>
        /// Restricts given poly using the defined restricting end point of the tool
        /// </summary>
        /// <param name="poly"></param>
        /// <param name="theTool"></param>
        protected virtual void RestrictPoly(Poly3 poly, Tool theTool)
        {
            // Acts only when the tool implements IRestrictedAreaTool and is also a ToolNPoints or
            // a ToolPolygon. It changes the given polygon in place and then stores it on the tool.
            // The tool's first point is the anchor: the edges that get moved are picked by which
            // side of that anchor the tool's current point lies on.
            if (theTool != null)
            {
                IRestrictedAreaTool sTool = theTool as IRestrictedAreaTool;
                if (sTool != null)
                {
                    if (theTool is ToolNPoints || theTool is ToolPolygon)
                    {
                        // The anchor is the first clicked point of a ToolNPoints or the first
                        // vertex of a ToolPolygon's polygon. For both tools this needs at least
                        // one point, or the index fails.
                        Vector3 firstPoint = theTool is ToolNPoints ? ((ToolNPoints)theTool).Points[0] : ((ToolPolygon)theTool).Poly.Points[0];
                        // A height above MaxHeight always triggers this step. Without AllowSwap, a
                        // width above MaxWidth also triggers it. With AllowSwap, width and height
                        // must both exceed MaxWidth, so a shape may be turned to fit.
                        if ((!sTool.AllowSwap && (poly.FlatHeight > sTool.MaxHeight || poly.FlatWidth > sTool.MaxWidth)) ||
                            (poly.FlatHeight > sTool.MaxHeight || (poly.FlatWidth > sTool.MaxWidth && poly.FlatHeight > sTool.MaxWidth)))
                        {
                            // Picks edge 2 unless the current point is below the anchor in y, in
                            // which case it picks edge 0.
                            int edge = 2;
                            if (theTool.CurrentPoint.y < firstPoint.y)
                            {
                                edge = 0;
                            }
                            // Without AllowSwap the target height is MaxHeight. With AllowSwap it
                            // is MaxWidth when the width also exceeds MaxWidth, and MaxHeight
                            // otherwise.
                            double newHeight = !sTool.AllowSwap ? sTool.MaxHeight : (poly.FlatWidth > sTool.MaxWidth ? sTool.MaxWidth : sTool.MaxHeight);
                            // Example without swap, MaxWidth 4, MaxHeight 2, polygon 6 wide and 3
                            // high: the target height is 2, so -1 is passed both to the edge move
                            // and to Extend.
                            poly.MoveEdgeParallel(edge, (newHeight - poly.FlatHeight));
                            poly.Extend(newHeight - poly.FlatHeight, edge);
                        }

                        // Width is checked after the height step, so it sees the polygon as that
                        // step left it. In the example above it passes -2 (4 minus 6) for edge 1
                        // or edge 3.
                        if (poly.FlatWidth > sTool.MaxWidth)
                        {
                            int edge = 1;
                            if (theTool.CurrentPoint.x < firstPoint.x)
                            {
                                edge = 3;
                            }

                            // With AllowSwap the target width is MaxWidth when the height exceeds
                            // MaxWidth, and MaxHeight otherwise. This lets a restricted area be
                            // used turned on its side.
                            double newWidth = !sTool.AllowSwap ? sTool.MaxWidth : (poly.FlatHeight > sTool.MaxWidth ? sTool.MaxWidth : sTool.MaxHeight);
                            poly.MoveEdgeParallel(edge, newWidth - poly.FlatWidth);
                        }
                        // The restricted polygon is handed back to the tool.
                        // DrawRectangle3D(point, planeNormal) later draws this same polygon for
                        // restricted tools instead of building its own.
                        sTool.RestrictedPoly = poly;
                    }
                }
            }
        }

        /// <summary>
        /// Draws the lenght of the given line 3D as a text in 2D viewmap
        /// </summary>
        protected void DrawLineLength(ViewMap2D viewMap, Graphics graphics, Line3 line)
        {
            Point dcPoint;
            // A line no longer than 1e-5 is labelled at its start point, and CreateCollinearPoint
            // is not used on it.
            if (line.Length > 0.00001)
            {
                Vector3 middlePoint = line.CreateCollinearPoint(line.Length / 2.0);
                dcPoint = viewMap.WCtoDC(middlePoint);
            }
            else
            {
                dcPoint = viewMap.WCtoDC(line.p1);
            }

            // Uses the unit configured for measurements. When there is none, no label is drawn.
            Unit distance = Application.Settings.Unit.Units[(int)AccuracyItem.Measure];
            if (distance != null)
            {
                // The text is the formatted length followed by the unit's token, separated by a
                // space.
                string str = distance.FormatValue(line.Length) + " " + distance.PresentationDescription.Token;

                Font font = new Font("Arial", 10);
                SizeF lenght = graphics.MeasureString(str, font);

                // Moving the point back by the measured text size puts the label's bottom-right
                // corner at the midpoint. A 40×14 pixel label for point (100,50) is drawn from
                // (60,36).
                dcPoint.Offset((int)-lenght.Width, -(int)lenght.Height);
                graphics.DrawString(str, font, Brushes.Black, dcPoint.X, dcPoint.Y);
            }
        }

        /// <summary>
        /// Draws the lines with resspect to viewman to the given point on 2D viewmap.
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="viewMap"></param>
        /// <param name="viewManLines"></param>
        protected virtual void DrawViewManLines2D(Graphics graphics, IViewMapGeo viewMap, Vector3 point, Line2List viewManLines)
        {
            // Works only on 2D view maps and only when there are lines. The lines are given in
            // view-manager coordinates and are converted with ViewManCtoDC, not with WCtoDC.
            ViewMap2D viewMap2D = viewMap as ViewMap2D;
            if (viewMap2D == null ||
                viewManLines.Count == 0)
            {
                return;
            }

            // Euliminate duplicated lines or overlapping lines

            LinePixList delimitedLines = new LinePixList();
            // Merges the converted segments. A segment whose two endpoints fall inside an already
            // kept line is folded into that line, possibly by moving one of the kept line's
            // endpoints. Otherwise it is kept as a new line.
            foreach (Line2 viewManLine in viewManLines)
            {
                Point startPoint = viewMap2D.ViewManCtoDC(viewManLine.p1);
                Point endPoint = viewMap2D.ViewManCtoDC(viewManLine.p2);
                // Segments that collapse to a single pixel are dropped before merging.
                if (startPoint == endPoint)
                {
                    continue;
                }
                LinePix actualLine = new LinePix(startPoint, endPoint);
                bool cloned = false;
                foreach (LinePix delimitedLine in delimitedLines)
                {
                    // SectionIndicator places a point along the kept line, and the code treats 0
                    // to 1 as the span between p1 and p2. If the new segment lies wholly before 0
                    // or after 1 (with a tolerance of 1e-5), this kept line is passed over and the
                    // next one is tried.
                    if (delimitedLine.Contains(startPoint) && delimitedLine.Contains(endPoint))
                    {
                        double indicatorStart = delimitedLine.SectionIndicator(startPoint);
                        double indicatorEnd = delimitedLine.SectionIndicator(endPoint);
                        if (indicatorStart < indicatorEnd)
                        {
                            if (indicatorEnd < -0.00001)
                                continue;
                            if (indicatorStart > 1 + 0.00001)
                                continue;
                        }
                        else
                        {
                            if (indicatorStart < -0.00001)
                                continue;
                            if (indicatorEnd > 1 + 0.00001)
                                continue;
                        }

                        // When an indicator falls outside 0 to 1, that endpoint of the new segment
                        // is written into the kept line, so the kept line grows to cover it.
                        if (indicatorStart < 0)
                        {
                            delimitedLine.p2 = startPoint;
                        }
                        else if (indicatorStart > 1)
                        {
                            delimitedLine.p1 = startPoint;
                        }
                        if (indicatorEnd < 0)
                        {
                            delimitedLine.p2 = endPoint;
                        }
                        else if (indicatorEnd > 1)
                        {
                            delimitedLine.p1 = endPoint;
                        }
                        // The first kept line that absorbs the segment ends the search, so the
                        // segment is never added to two lines.
                        cloned = true;
                        break;
                    }    
                }
                if (!cloned)
                {
                    delimitedLines.Add(actualLine);
                }
            }

            // The GDI device context is held only inside this using block. It must be disposed
            // before the Graphics is used again.
            using (GdiXorDrawing gdiXor = new GdiXorDrawing(graphics, lineWidth, lineColor))
            {
                // The offset is the screen distance between the world origin and the cursor point,
                // so lines built around the origin are moved to the point. Origin at (200,300) and
                // point at (250,280) give (50,-20); a line from (10,10) to (20,10) is then drawn
                // from (60,-10) to (70,-10).
                Point start = viewMap.WCtoDC(point) - new Size(viewMap.WCtoDC(new Vector3(0, 0, 0)));
                Size distance = new Size(start);
                foreach (LinePix delimitedLine in delimitedLines)
                {
                    Point startPnt = delimitedLine.p1 + distance;
                    Point endPnt = delimitedLine.p2 + distance;
                    gdiXor.DrawLine(startPnt, endPnt);
                }
            }
        }

        #endregion Methods for Drawing Support

        #region Support for CyVisu

        /// <summary>
        /// Creates a default scene node.
        /// </summary>
        protected void CreateDefaultCursor3D()
        {
            // Builds the node layout that all the 3D helpers rely on: lines go into the group
            // node's Lines3D, and filled polygons go into the child geometry node.
            visuObject = SceneManager.CreateGroupNode();
            // LockDispose is set here and cleared again by Dispose(bool) before the node is
            // released.
            visuObject.LockDispose = true;
            visuFaces = SceneManager.CreateGeometryNode();
            visuFaces.Parent = visuObject;
            visuFaces.Material = SceneManager.CreateBaseMaterial();
            // Faces get a fixed base color at half transparency. TwoSided makes them visible from
            // both sides, whichever way the polygon winds.
            visuFaces.Material.BaseColor.Set(1, 0, 0);
            visuFaces.Material.Transparency = 0.5;
            visuFaces.Material.TwoSided = true;
        }

        /// <summary>
        /// Draws a plain line: not endless, not on top, not selected, and one unit thick.
        /// </summary>
        protected void DrawLine3D(Vector3 p1, Vector3 p2, Color4 color)
        {
            DrawLine3D(p1, p2, color, false, false, false);
        }

        /// <summary>
        /// Returns without drawing when there is no node, when either point is null, or when
        /// DrawCursor3D is cleared in drawFlags. Each call adds one ColoredLine3 to the node. The
        /// lines build up until ClearCursor3D empties them.
        /// </summary>
        protected void DrawLine3D(Vector3 p1, Vector3 p2, Color4 color, bool endless, bool stayOnTop, bool selected, int lineThickness = 1)
        {
            if (visuObject == null || p1 == null || p2 == null)
            {
                return;
            }

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D))
            {
                return;
            }

            ColoredLine3 coloredLine3 = new ColoredLine3();
            // A null color falls back to the class default cColor.
            coloredLine3.Color = color ?? cColor;
            coloredLine3.Line.p1.CopyValuesFrom(p1);
            coloredLine3.Line.p2.CopyValuesFrom(p2);
            coloredLine3.Endless = endless;
            coloredLine3.ParentNode = visuObject;
            coloredLine3.StayOnTop = stayOnTop;
            coloredLine3.Selected = selected;
            coloredLine3.Width = lineThickness;
            visuObject.Lines3D.Add(coloredLine3);
        }
        
        /// <summary>
        /// Rotation about the Z axis applied to the X and Y arms of the 3D crosswire. The Z arm is
        /// never rotated.
        /// </summary>
        protected double crosswire3DRotation = 0.0;

        /// <summary>
        /// Adds three arms through the point, along X, Y and Z, each 2 × SizeCrosswire3D long. It
        /// checks the DrawCrosswire3D flag rather than DrawCursor3D, so the crosswire can be shown
        /// without the rest of the cursor. With size 0.1 at (1,2,3), the X arm runs from (0.9,2,3)
        /// to (1.1,2,3).
        /// </summary>
        protected virtual void DrawCrosswire3D(Vector3 point, Color4 color)
        {
            if (visuObject == null || point == null)
            {
                return;
            }

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCrosswire3D))
            {
                return;
            }

            ColoredLine3 coloredLine3D1 = new ColoredLine3();
            coloredLine3D1.Color = color ?? cColor;
            coloredLine3D1.Line.p1.CopyValuesFrom(point);
            coloredLine3D1.Line.p1.x -= mCrosswire3DSize;
            coloredLine3D1.Line.p2.CopyValuesFrom(point);
            coloredLine3D1.Line.p2.x += mCrosswire3DSize;
            coloredLine3D1.Endless = false;
            // The arm is rotated about its own midpoint, which is the given point, so it stays
            // centered while it turns.
            coloredLine3D1.Line.Rotate(coloredLine3D1.Line.CreateCollinearPoint(coloredLine3D1.Line.Length / 2.0), Vector3.unitZ, crosswire3DRotation);
            coloredLine3D1.ParentNode = visuObject;
            visuObject.Lines3D.Add(coloredLine3D1);
            // A new ColoredLine3 is created for each arm, because each instance added to Lines3D
            // stays in the node.
            coloredLine3D1 = new ColoredLine3();
            coloredLine3D1.Color = color ?? cColor;
            coloredLine3D1.Line.p1.CopyValuesFrom(point);
            coloredLine3D1.Line.p1.y -= mCrosswire3DSize;
            coloredLine3D1.Line.p2.CopyValuesFrom(point);
            coloredLine3D1.Line.p2.y += mCrosswire3DSize;
            coloredLine3D1.Endless = false;
            coloredLine3D1.Line.Rotate(coloredLine3D1.Line.CreateCollinearPoint(coloredLine3D1.Line.Length / 2.0), Vector3.unitZ, crosswire3DRotation);
            coloredLine3D1.ParentNode = visuObject;
            visuObject.Lines3D.Add(coloredLine3D1);
            // The Z arm gets no rotation: a rotation about Z would not change a line parallel to
            // Z.
            coloredLine3D1 = new ColoredLine3();
            coloredLine3D1.Color = color ?? cColor;
            coloredLine3D1.Line.p1.CopyValuesFrom(point);
            coloredLine3D1.Line.p1.z -= mCrosswire3DSize;
            coloredLine3D1.Line.p2.CopyValuesFrom(point);
            coloredLine3D1.Line.p2.z += mCrosswire3DSize;
            coloredLine3D1.Endless = false;
            coloredLine3D1.ParentNode = visuObject;
            visuObject.Lines3D.Add(coloredLine3D1);
        }

        /// <summary>
        /// A lighter form of the three-argument overload: it does no restriction and no angle
        /// snapping, and always shifts the drawing along +Z.
        /// </summary>
        protected void DrawPolygon3D(Poly3 poly, Color4 color)
        {
            if (visuObject == null || poly == null)
            {
                return;
            }

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D))
            {
                return;
            }

            // unitZ is passed as the offset direction, so the drawn copy sits 0.001 above the
            // polygon in z.
            DrawOffsetedPolygon3D(poly, Vector3.unitZ, color);
        }

        /// <summary>
        /// Draws the given (possibly flat) polygon in 3D with the corresponding plane given into CyVisu
        /// </summary>
        protected void DrawPolygon3D(Poly3 poly, Vector3 planeNormal, Color4 color)
        {
            if (visuObject == null || poly == null)
            {
                return;
            }

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D))
            {
                return;
            }

            // The polygon is restricted in place before drawing, so the caller's polygon may come
            // back changed.
            RestrictPoly(poly, tool);
            // A ToolPolygon's reference plane is used as the drawing plane, and it also sets the
            // offset direction at the end.
            ToolPolygon tPol = tool as ToolPolygon;
            Plane geoPlane = null;

            if (tPol != null)
            {
                geoPlane = tPol.ReferencePlane;
            }

            // Angle snapping runs only when Control alone is held, because ModifierKeys must equal
            // Keys.Control exactly. It turns the last edge of the polygon to the nearest multiple
            // of the grid's radial division.
            if (Control.ModifierKeys == Keys.Control)
            {
                // With three or more points, lastEdge is the edge before the last one. With two
                // points it is the only edge. With fewer it is null.
                Line3 lastEdge = poly.Points.Count > 2 ? new Line3(poly.Points[poly.Points.Count - 3], poly.Points[poly.Points.Count - 2]) : poly.Points.Count > 1 ? new Line3(poly.Points[poly.Points.Count - 2], poly.Points[poly.Points.Count - 1]) : null;

                if (poly.Points.Count > 1)
                {
                    // actLine is the last edge. With exactly two points it is the same object as
                    // lastEdge, and the ReferenceEquals check below relies on that.
                    Line3 actLine = (poly.Points.Count == 2 ? lastEdge : new Line3(poly.Points[poly.PointCount - 2], poly.Points[poly.PointCount - 1]));
                    if (poly.Points.Count > 2)
                    {
                        // With three or more points, the polygon's own plane replaces the tool's
                        // plane.
                        geoPlane = poly.GetPolygonPlane();
                    }
                    if (geoPlane != null)
                    {
                        // Both edges are moved into the plane's local frame so that their Angle
                        // values are measured within that plane.
                        Matrix4 m = geoPlane.CreateInverseMatrix();

                        actLine.Transform(m);
                        double currentAngle;

                        // With three or more points the angle is measured between the two edges.
                        // With two points it is the edge's own angle, since lastEdge and actLine
                        // are the same object and must not be transformed twice.
                        if (!ReferenceEquals(actLine, lastEdge))
                        {
                            lastEdge.Transform(m);
                            currentAngle = actLine.Angle - lastEdge.Angle;
                        }
                        else
                        {
                            // There are only 2 points, so the angle is only between the polyline and the positive x coordinate axe
                            currentAngle = lastEdge.Angle;
                        }

                        float angleStep = (float)Application.Settings.Grid.RadialDivision;
                        double newAngle, previousAngle, nextAngle;
                        // The ratio is rounded to 8 digits before Floor, so a value such as
                        // 2.9999999999 counts as 3. Example with step 15 and angle 37: previous is
                        // 30 and next is 45.
                        previousAngle = (Math.Floor(Util.Round(Util.Abs(currentAngle) / angleStep, 8)) * angleStep);
                        nextAngle = previousAngle + angleStep;
                        double absoluteCurrentAngle = Util.Abs(currentAngle);
                        double prevDistance = absoluteCurrentAngle - previousAngle;
                        double nextDistance = nextAngle - absoluteCurrentAngle;

                        // Picks the nearer multiple. For 37 the distance to 30 is 7 and to 45 is
                        // 8, so newAngle is -7 and the edge is pulled back by 7.
                        if (nextDistance < prevDistance)
                        {
                            // return an angle in the past
                            newAngle = nextDistance;
                        }
                        else
                        {
                            // return an angle in the future
                            newAngle = -prevDistance;
                        }


                        double angle;
                        double correction;
                        // The rotation sign follows whether the last edge's angle is below the
                        // current edge's angle. When the two angles are equal within 1e-5, a
                        // positive currentAngle decides.
                        if (lastEdge.Angle < actLine.Angle || (Math.Abs(lastEdge.Angle - actLine.Angle) < 0.00001 && currentAngle > 0))
                        {
                            angle = actLine.Angle + newAngle;
                            correction = newAngle;
                            actLine.Rotate(actLine.p1, Vector3.unitZ, newAngle);
                        }
                        else
                        {
                            angle = (actLine.Angle - newAngle);
                            correction = -newAngle;
                            actLine.Rotate(actLine.p1, Vector3.unitZ, -newAngle);
                        }

                        // If the edge did not reach the expected angle, the rotation went the
                        // other way. Rotating by minus twice the correction undoes it and applies
                        // the correction in the opposite sense.
                        if (Math.Abs(angle - actLine.Angle) > 0.00001)
                        {
                            actLine.Rotate(actLine.p1, Vector3.unitZ, -2 * correction);
                        }

                        // Returns to world coordinates and writes the snapped end point into the
                        // tool's CurrentPoint and into the polygon's last vertex. The snap
                        // therefore changes the tool's input, not only what is drawn.
                        actLine.Transform(m.Inverse());
                        tool.CurrentPoint.CopyValuesFrom(actLine.p2);
                        poly.Points[poly.Points.Count - 1].CopyValuesFrom(tool.CurrentPoint);
                    }
                }
            }
            // The plane normal, when a plane is known, takes precedence over the planeNormal
            // argument as the offset direction.
            DrawOffsetedPolygon3D(poly, geoPlane != null ? geoPlane.Normal : planeNormal, color);
        }

        protected void DrawRectangle3D(Vector3 point)
        {
            // Needs a ToolNPoints that already has a point. The rectangle spans from that first
            // point to the given point.
            ToolNPoints tNP = tool as ToolNPoints;
            if (tNP == null || tNP.Count < 1)
            {
                return;
            }

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D))
            {
                return;
            }

            // The rectangle is built and restricted on each call, then drawn with the default
            // color.
            Poly3 rectangle3d = Poly3.CreateShapeRectangular(tNP.Points[0], point);
            RestrictPoly(rectangle3d, tNP);
            DrawOffsetedPolygon3D(rectangle3d, Vector3.unitZ, null);
        }

        /// <summary>
        /// Returns the polygon it drew, or null when the tool or the DrawCursor3D flag rules out
        /// drawing.
        /// </summary>
        protected Poly3 DrawRectangle3D(Vector3 point, Vector3 planeNormal)
        {
            ToolNPoints toolNPoints = tool as ToolNPoints;
            if (toolNPoints == null || toolNPoints.Count < 1)
            {
                return null;
            }

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D))
            {
                return null;
            }

            IRestrictedAreaTool rTool = toolNPoints as IRestrictedAreaTool;
            // A restricted tool's RestrictedPoly is used as it stands, so RestrictPoly must
            // already have run for that tool. If that polygon is null, nothing is drawn and null
            // is returned.
            Poly3 rectangle3d = rTool != null ? rTool.RestrictedPoly : Poly3.CreateShapeRectangular(new Vector3(toolNPoints.Points[0]), new Vector3(point), planeNormal);
            DrawOffsetedPolygon3D(rectangle3d, planeNormal, null);
            return rectangle3d;
        }

        /// <summary>
        /// Draws the box edges as plain lines: not endless, not on top, not selected.
        /// </summary>
        protected void DrawBounds3D(IBounds bounds, Color4 color)
        {
            DrawBounds3D(bounds, color, false, false, false);
        }

        /// <summary>
        /// Draws the 12 edges of the axis-aligned box: four round the top face at BoxMax.z (F
        /// points), four round the bottom face at BoxMin.z (G points), and four uprights joining
        /// them. Corners A to D go (minX,minY), (minX,maxY), (maxX,maxY), (maxX,minY).
        /// </summary>
        protected void DrawBounds3D(IBounds bounds, Color4 color, bool endless, bool stayOnTop, bool selected)
        {
            if (visuObject == null || bounds == null)
            {
                return;
            }

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D))
            {
                return;
            }

            Vector3 pAFB = new Vector3(bounds.BoxMin.x, bounds.BoxMin.y, bounds.BoxMax.z);
            Vector3 pBFB = new Vector3(bounds.BoxMin.x, bounds.BoxMax.y, bounds.BoxMax.z);
            Vector3 pCFB = new Vector3(bounds.BoxMax.x, bounds.BoxMax.y, bounds.BoxMax.z);
            Vector3 pDFB = new Vector3(bounds.BoxMax.x, bounds.BoxMin.y, bounds.BoxMax.z);
            Vector3 pAGB = new Vector3(bounds.BoxMin.x, bounds.BoxMin.y, bounds.BoxMin.z);
            Vector3 pBGB = new Vector3(bounds.BoxMin.x, bounds.BoxMax.y, bounds.BoxMin.z);
            Vector3 pCGB = new Vector3(bounds.BoxMax.x, bounds.BoxMax.y, bounds.BoxMin.z);
            Vector3 pDGB = new Vector3(bounds.BoxMax.x, bounds.BoxMin.y, bounds.BoxMin.z);

            // Each edge goes through DrawLine3D, so each one is also subject to its null and flag
            // checks.
            DrawLine3D(pAFB, pBFB, color, endless, stayOnTop, selected, 1);
            DrawLine3D(pBFB, pCFB, color, endless, stayOnTop, selected, 1);
            DrawLine3D(pCFB, pDFB, color, endless, stayOnTop, selected, 1);
            DrawLine3D(pDFB, pAFB, color, endless, stayOnTop, selected, 1);
            DrawLine3D(pAGB, pBGB, color, endless, stayOnTop, selected, 1);
            DrawLine3D(pBGB, pCGB, color, endless, stayOnTop, selected, 1);
            DrawLine3D(pCGB, pDGB, color, endless, stayOnTop, selected, 1);
            DrawLine3D(pDGB, pAGB, color, endless, stayOnTop, selected, 1);
            DrawLine3D(pAGB, pAFB, color, endless, stayOnTop, selected, 1);
            DrawLine3D(pBGB, pBFB, color, endless, stayOnTop, selected, 1);
            DrawLine3D(pCGB, pCFB, color, endless, stayOnTop, selected, 1);
            DrawLine3D(pDGB, pDFB, color, endless, stayOnTop, selected, 1);
        }

        /// <summary>
        /// Draws the box as six closed quads instead of loose edges, so they also produce filled
        /// faces when FillFaces3D is set.
        /// </summary>
        protected void DrawBoundingBox3D(IBounds bounds, Color4 color)
        {
            if (visuObject == null || bounds == null)
            {
                return;
            }

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D))
            {
                return;
            }

            Vector3 pAFB = new Vector3(bounds.BoxMin.x, bounds.BoxMin.y, bounds.BoxMax.z);
            Vector3 pBFB = new Vector3(bounds.BoxMin.x, bounds.BoxMax.y, bounds.BoxMax.z);
            Vector3 pCFB = new Vector3(bounds.BoxMax.x, bounds.BoxMax.y, bounds.BoxMax.z);
            Vector3 pDFB = new Vector3(bounds.BoxMax.x, bounds.BoxMin.y, bounds.BoxMax.z);
            Vector3 pAGB = new Vector3(bounds.BoxMin.x, bounds.BoxMin.y, bounds.BoxMin.z);
            Vector3 pBGB = new Vector3(bounds.BoxMin.x, bounds.BoxMax.y, bounds.BoxMin.z);
            Vector3 pCGB = new Vector3(bounds.BoxMax.x, bounds.BoxMax.y, bounds.BoxMin.z);
            Vector3 pDGB = new Vector3(bounds.BoxMax.x, bounds.BoxMin.y, bounds.BoxMin.z);

            // One polygon is reused for all six faces and cleared between them. Each DrawPolygon3D
            // call draws the face it holds at that moment.
            Poly3 poly3 = new Poly3(4, true);
            poly3.Points.Add(pAFB);
            poly3.Points.Add(pBFB);
            poly3.Points.Add(pCFB);
            poly3.Points.Add(pDFB);
            // Each face goes through the three-argument DrawPolygon3D, so restriction and
            // Control-key snapping apply to it as well. The normal passed sets the offset
            // direction unless the tool supplies a plane.
            DrawPolygon3D(poly3, Vector3.unitZ, null);

            poly3.Points.Clear();
            poly3.Points.Add(pAGB);
            poly3.Points.Add(pAFB);
            poly3.Points.Add(pDFB);
            poly3.Points.Add(pDGB);
            DrawPolygon3D(poly3, Vector3.negativeUnitY, null);

            poly3.Points.Clear();
            poly3.Points.Add(pDGB);
            poly3.Points.Add(pDFB);
            poly3.Points.Add(pCFB);
            poly3.Points.Add(pCGB);
            DrawPolygon3D(poly3, Vector3.negativeUnitY, null);

            poly3.Points.Clear();
            poly3.Points.Add(pCGB);
            poly3.Points.Add(pCFB);
            poly3.Points.Add(pBFB);
            poly3.Points.Add(pBGB);
            DrawPolygon3D(poly3, Vector3.negativeUnitY, null);

            poly3.Points.Clear();
            poly3.Points.Add(pBGB);
            poly3.Points.Add(pBFB);
            poly3.Points.Add(pAFB);
            poly3.Points.Add(pAGB);
            DrawPolygon3D(poly3, Vector3.negativeUnitY, null);

            poly3.Points.Clear();
            poly3.Points.Add(pAGB);
            poly3.Points.Add(pDGB);
            poly3.Points.Add(pCGB);
            poly3.Points.Add(pBGB);
            DrawPolygon3D(poly3, Vector3.unitZ, null);
        }

        /// <summary>
        /// Draws the outline of each face of a solid, using each face's first contour only.
        /// </summary>
        protected void DrawSolid3D(Solid solid, Color4 color)
        {
            if (visuObject == null || solid == null)
            {
                return;
            }

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D))
            {
                return;
            }

            Poly3ExList polyExFaces = solid.FacesPolys();
            BBox3 bbox = polyExFaces.GetBBox();
            // The faces are moved so that their bounding-box center sits at the origin. Draw3D
            // then places the node's origin at the cursor point.
            polyExFaces.Translate(-bbox.GetCenter());
            foreach (Poly3Ex face in polyExFaces)
            {
                // Only Contours[0] of each face is drawn, so further contours of a face do not
                // appear.
                DrawPolygon3D(face.Contours[0], null);
            }
        }

        /// <summary>
        /// Draws a copy of the polygon shifted by 0.001 × pointsOffset, so the caller's polygon is
        /// not moved. The offset is not normalized, so a longer vector gives a larger shift. A null
        /// offset draws the polygon where it is.
        /// </summary>
        private void DrawOffsetedPolygon3D(Poly3 poly, Vector3 pointsOffset, Color4 color)
        {
            if (visuObject == null || poly == null)
            {
                return;
            }

            if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D))
            {
                return;
            }

            Poly3 offsetedPoly = poly;
            if (pointsOffset != null)
            {
                offsetedPoly = new Poly3(poly);
                offsetedPoly.Translate(mEpsilonCrosswireOffset * pointsOffset);
            }

            // Each edge goes through DrawLine3D with the given color, or the default color when it
            // is null.
            foreach (Line3 edge in offsetedPoly.GetEdges())
            {
                DrawLine3D(edge.p1, edge.p2, color);
            }
            // Only closed polygons with more than two points are filled, and only when the faces
            // node exists and FillFaces3D is set in drawFlags.
            if (poly.Closed)
            {
                if (offsetedPoly.Points.Count > 2 && visuFaces != null && FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.FillFaces3D))
                {
                    visuFaces.AddPolygon(offsetedPoly);
                }
            }
        }


        #endregion Support for CyVisu

        #region Attributes

        /// <summary>
        /// Strategy of CursorPlugIn.
        /// </summary>
        public virtual Tool Tool
        {
            // The tool supplies the current point, the snap data, the toggle offset and the
            // restriction limits used throughout this class.
            get
            {
                return tool;
            }

            set
            {
                tool = value;
            }
        }

        /// <summary>
        /// Onscreen cursor representative in CyVisu.
        /// </summary>
        public virtual ISceneNode Cursor3D
        {
            get
            {
                return visuObject;
            }

            set
            {
                // A different node replaces the old one and the old one is disposed. Assigning the
                // node already held leaves it in place, while assigning null disposes the current
                // node.
                if (visuObject != null && visuObject != value)
                {
                    SceneManager.DisposeSceneNode(visuObject);
                }
                visuObject = value;
            }
        }

        /// <summary>Indicates that the cursor should draw the old position to be erased instead of the current position.</summary> 
        public virtual bool DrawOldCursor
        {
            // DrawSnap reads this flag to choose between the current and the previous snap
            // information.
            get
            {
                return drawOldCursor;
            }
            set
            {
                drawOldCursor = value;
            }
        }

        /// <summary>Color of the cursor lines.</summary> 
        public virtual Color LineColor
        {
            // Sets the pen color for DrawLines3D and DrawViewManLines2D. With NOT-XOR drawing, the
            // color on screen also depends on the background.
            get
            {
                return lineColor;
            }
            set
            {
                lineColor = value;
            }
        }

        /// <summary>
        /// Half-length of each crosswire arm, in the same world units as the point.
        /// </summary>
        private double mCrosswire3DSize = 0.1;
        /// <summary>Size of the Crosswire.</summary> 
        public double SizeCrosswire3D
        {
            get
            {
                return mCrosswire3DSize;
            }
            set
            {
                mCrosswire3DSize = value;
            }
        }
        #endregion Attributes

        /// <summary>
        /// Draws this Cursor.
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="viewMap"></param>
        /// <param name="point"></param>
        public virtual void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            // Nothing is drawn while the cursor has no lines. The point is shifted by the tool's
            // ToggleOffset, so a tool must be set.
            if (lines3D.Count > 0)
            {
                DrawLines3D(graphics, viewMap, point + tool.ToggleOffset);
            }
        }

        /// <summary>
        /// Draws a cursor snap help in 2D graphics
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="viewMap"></param>
        /// <param name="point"></param>
        public virtual void DrawSnap(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            // Returns when the tool has no current snap information, even when only the previous
            // snap information would be drawn.
            if (tool.SnapInfo == null)
            {
                return; // no snap to be drawn
            }

            Point dcPoint = viewMap.WCtoDC(point);
            // Draws only for the view the snap was found in. Only the first snap entry's type
            // chooses the marker; other types draw nothing.
            if (false == drawOldCursor && tool.SnapInfo != null && tool.SnapInfo.ViewMap == viewMap)
            {
                SnapInfo snapInfo = tool.SnapInfo;
                if (snapInfo != null && snapInfo.Count > 0)
                {
                    if (snapInfo[0].Type == SnapData.SnapType.Intersection)
                    {
                        DrawSnapIntersection(graphics, dcPoint);
                    }
                    else if (snapInfo[0].Type == SnapData.SnapType.Line)
                    {
                        DrawSnapLine(graphics, dcPoint);
                    }
                    else if (snapInfo[0].Type == SnapData.SnapType.Point)
                    {
                        DrawSnapPoint(graphics, dcPoint);
                    }
                }
                // The view map is told which snap is now shown, even when no marker was drawn.
                viewMap.CursorSnapInfo = snapInfo;
            }
            else if (true == drawOldCursor && tool.LastSnapInfo != null && tool.LastSnapInfo.ViewMap == viewMap)
            {
                // In old-cursor mode, the marker is drawn again at the same pixel position from
                // the previous snap information. With NOT-XOR drawing this second pass removes the
                // earlier marker.
                SnapInfo lastSnapInfo = tool.LastSnapInfo;
                if (lastSnapInfo != null && lastSnapInfo.Count > 0)
                {
                    if (lastSnapInfo[0].Type == SnapData.SnapType.Intersection)
                    {
                        DrawSnapIntersection(graphics, dcPoint);
                    }
                    else if (lastSnapInfo[0].Type == SnapData.SnapType.Line)
                    {
                        DrawSnapLine(graphics, dcPoint);
                    }
                    else if (lastSnapInfo[0].Type == SnapData.SnapType.Point)
                    {
                        DrawSnapPoint(graphics, dcPoint);
                    }
                }

                // Draw the old cursor only one time . . .
                viewMap.CursorSnapInfo = null;
            }
        }

        /// <summary>
        /// Draws the Cursor3D.
        /// </summary>
        /// <param name="viewMap"></param>
        /// <param name="point"></param>
        public virtual void Draw3D(IViewMapGeo viewMap, Vector3 point)
        {
            // Does nothing until a node exists and when the view is not 3D.
            if (visuObject == null)
            {
                return;
            }

            ViewMap3D viewMap3D = viewMap as ViewMap3D;
            if (viewMap3D != null)
            {
                // Empty bounds leave the point as it is. Otherwise the node is raised by half its
                // height.
                IBounds b = visuObject.WorldBounds;
                Vector3 middle = new Vector3(point);
                if (!b.Empty)
                {
                    middle.z += 0.5 * b.BoxHeight;
                }

                middle += tool.ToggleOffset;

                // MoveBy takes a difference, so the move is computed from where the node is now.
                // Example: point (5,5,0), height 2, node at (1,1,1) and no toggle offset: the move
                // is (4,4,0), which puts the node at (5,5,1).
                visuObject.TransformControl.MoveBy(middle - visuObject.GetWorldPosition());
                viewMap3D.AddVisuObject(visuObject);
            }
        }

        /// <summary>
        /// Clear the 3D cursor on the 3D viewmap.
        /// </summary>
        /// <param name="viewMap"></param>
        public virtual void Clear3D(IViewMapGeo viewMap)
        {
            // Removes the node from the 3D view and leaves its contents in place, so a later
            // Draw3D can add it again.
            if (visuObject == null)
            {
                return;
            }

            ViewMap3D viewMap3D = viewMap as ViewMap3D;
            if (viewMap3D != null)
            {
                viewMap3D.RemoveVisuObject(visuObject, true);
            }
        }

        /// <summary>Draws Snap-Status Line.</summary> 
        public virtual void DrawSnapLine(Graphics graphics, Point dcPoint)
        {
            // Draws a 10 pixel circle around the snapped point as the line-snap marker.
            using (GdiXorDrawing gdiXor = new GdiXorDrawing(graphics, 1, GdiXorDrawing.RGB(0, 0, 255)))
            {
                gdiXor.DrawEllipse(new Point(dcPoint.X - 5, dcPoint.Y - 5), new Point(dcPoint.X + 5, dcPoint.Y + 5));
            }
        }

        /// <summary>Draws Snap-Status Intersection.</summary> 
        public virtual void DrawSnapIntersection(Graphics graphics, Point dcPoint)
        {
            // Draws an X across the point. LineTo leaves out the final pixel, so ending at +5
            // gives arms that cover -4 to +4.
            using (GdiXorDrawing gdiXor = new GdiXorDrawing(graphics, 1, GdiXorDrawing.RGB(255, 0, 0)))
            {
                gdiXor.DrawLine(new Point(dcPoint.X - 4, dcPoint.Y - 4), new Point(dcPoint.X + 5, dcPoint.Y + 5));
                gdiXor.DrawLine(new Point(dcPoint.X - 4, dcPoint.Y + 4), new Point(dcPoint.X + 5, dcPoint.Y - 5));
            }
        }

        /// <summary>Draws Snap-Status Point.</summary> 
        public virtual void DrawSnapPoint(Graphics graphics, Point dcPoint)
        {
            // Draws the same X as the intersection marker, with a different pen color.
            using (GdiXorDrawing gdiXor = new GdiXorDrawing(graphics, 1, GdiXorDrawing.RGB(0, 0, 255)))
            {
                gdiXor.DrawLine(new Point(dcPoint.X - 4, dcPoint.Y - 4), new Point(dcPoint.X + 5, dcPoint.Y + 5));
                gdiXor.DrawLine(new Point(dcPoint.X - 4, dcPoint.Y + 4), new Point(dcPoint.X + 5, dcPoint.Y - 5));
            }
            // Flush runs after the using block has released the device context.
            graphics.Flush();  // nur um den Fehler zu beseitigen, dass nach einem Line to der Strich weiter gezeichnet wird.
        }

        /// <summary>
        /// Clears the old cursor position and redraws it by the new one.
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="viewMap"></param>
        public virtual void Replace(Graphics graphics, IViewMapGeo viewMap)
        {
            // On a 3D view, drawOldCursor is true only while Clear3D runs, so an override of
            // Clear3D can tell that it is removing the old cursor.
            if (viewMap is ViewMap3D)
            {
                drawOldCursor = true;
                Clear3D(viewMap);
                drawOldCursor = false;
                if (tool != null)
                {
                    // The tool may change the cursor, for example its lines or node contents,
                    // before the redraw.
                    tool.ModifyCursorOnReplace(viewMap);
                    Draw3D(viewMap, tool.CurrentPoint);
                }
                return;
            }

            // On a 2D view the repaint restores the picture underneath, so the cursor is redrawn
            // on a clean view instead of being erased by a second XOR pass.
            if (viewMap is ViewMap2D)
            {
                ((ViewMap2D)viewMap).Repaint(graphics);
            }
            // The order is fixed: cursor lines, then the snap marker, then the snap help lines,
            // all at the tool's current point. A view that is neither 2D nor 3D gets no repaint
            // but is still drawn.
            drawOldCursor = false;
            if (tool != null)
            {
                tool.ModifyCursorOnReplace(viewMap);
                Draw(graphics, viewMap, tool.CurrentPoint);
                DrawSnap(graphics, viewMap, tool.CurrentPoint);
                DrawSnapHelpLine(graphics, viewMap, tool.CurrentPoint);
            }
        }

        /// <summary>
        /// Clean the cursor 3D
        /// </summary>
        public virtual void ClearCursor3D()
        {
            // Empties the node's lines and face geometry, so the next build starts from nothing.
            // The node itself stays in the scene.
            if (visuObject != null)
            {
                visuObject.Lines3D.Clear();
            }

            if (visuFaces != null)
            {
                visuFaces.ClearGeometry();
            }
        }

        /// <summary>
        /// Clears the points.
        /// </summary>
        public virtual void Lines3DClear()
        {
            // Clears the world lines that Draw projects. The pixel copy is rebuilt on the next
            // draw.
            lines3D.Clear();
        }

        /// <summary>
        /// Adds a line3 into a line list of the cursor.
        /// </summary>
        /// <param name="line"></param>
        public virtual void Lines3DAddLine(Line3 line)
        {
            lines3D.Add(line);
        }

        /// <summary>
        /// Adds a line list into a line list of the cursor.
        /// </summary>
        /// <param name="lines"></param>
        public virtual void Lines3DAddLines(Line3List lines)
        {
            lines3D.AddRange(lines);
        }

        /// <summary>
        /// Adds as line list a Polygon into a line list of the cursor.
        /// </summary>
        /// <param name="poly"></param>
        public virtual void Lines3DAddPoly(Poly3 poly)
        {
            // Adds each of the polygon's EdgeCount edges as its own line.
            for (int i = 0; i < poly.EdgeCount; i++)
            {
                lines3D.Add(poly.GetEdge(i));
            }
        }

        /// <summary>
        /// Adds all of the polygons into the cursor.
        /// </summary>
        /// <param name="poly">Polygon to be added into the cursor</param>
        public virtual void Lines3DAddPoly(Poly3Ex poly)
        {
            // A polygon with several contours adds the edges of every contour.
            foreach (Poly3 polDetail in poly.Contours)
            {
                Lines3DAddPoly(polDetail);
            }
        }

        public virtual void Lines3DAddPolys(Poly3List polyList)
        {
            foreach (Poly3 p in polyList)
            {
                Lines3DAddPoly(p);
            }
        }

        public virtual void Lines3DAddPolys(Poly3ExList polyList)
        {
            foreach (Poly3Ex p in polyList)
            {
                Lines3DAddPoly(p);
            }
        }

        /// <summary>
        /// Draws a line list in 2D graphics.
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="ViewMap"></param>
        /// <param name="point"></param>
        public virtual void DrawLines3D(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            // Projects each world line to pixels and merges overlapping segments, in the same way
            // as DrawViewManLines2D. Here the world lines use WCtoDC, and the result is kept in
            // pixelLines.
            pixelLines.Clear();
            foreach (Line3 line in lines3D)
            {
                Point start = viewMap.WCtoDC(line.p1);
                Point end = viewMap.WCtoDC(line.p2);

                // Lines that map to a single pixel are skipped.
                if (start != end)
                {
                    LinePix actLine = new LinePix(start, end);
                    bool cloned = false;
                    foreach (LinePix pline in pixelLines)
                    {
                        // A kept line that contains both endpoints absorbs the new segment. A
                        // candidate wholly outside 0 to 1 (with a tolerance of 1e-5) is passed
                        // over and the next one is tried.
                        if (pline.Contains(start) && pline.Contains(end))
                        {
                            double indicatorStart = pline.SectionIndicator(start);
                            double indicatorEnd = pline.SectionIndicator(end);
                            if (indicatorStart < indicatorEnd)
                            {
                                if (indicatorEnd < -0.00001)
                                    continue;
                                if (indicatorStart > 1 + 0.00001)
                                    continue;
                            }
                            else
                            {
                                if (indicatorStart < -0.00001)
                                    continue;
                                if (indicatorEnd > 1 + 0.00001)
                                    continue;
                            }

                            // An indicator outside 0 to 1 moves one endpoint of the kept line onto
                            // the new segment's endpoint.
                            if (indicatorStart < 0)
                            {
                                pline.p2 = start;
                            }
                            else if (indicatorStart > 1)
                            {
                                pline.p1 = start;
                            }
                            if (indicatorEnd < 0)
                            {
                                pline.p2 = end;
                            }
                            else if (indicatorEnd > 1)
                            {
                                pline.p1 = end;
                            }
                            cloned = true;
                            break;
                        }
                    }
                    if (!cloned)
                    {
                        pixelLines.Add(actLine);
                    }
                }
            }


            // The pixel lines are relative to the world origin. They are shifted by the screen
            // distance from the origin to the point, so the cursor shape follows the point.
            using (GdiXorDrawing gdiXor = new GdiXorDrawing(graphics, lineWidth, lineColor))
            {
                Point start = viewMap.WCtoDC(point) - new Size(viewMap.WCtoDC(new Vector3(0, 0, 0)));
                foreach (LinePix line in pixelLines)
                {
                    Point startPnt = line.p1 + new Size(start);
                    Point endPnt = line.p2 + new Size(start);
                    gdiXor.DrawLine(startPnt, endPnt);
                }
            }

        }

        /// <summary>
        /// Empty the application StatusbarText.
        /// </summary>
        public virtual void ClearStatusbarText()
        {
            // Clears the status bar text for the whole application.
            Application.StatusbarText = "";
        }

        /// <summary>
        /// Loaded once for all cursors. If the image is missing, DrawNotAllowedCursor draws
        /// nothing.
        /// </summary>
        private static Image mImgNotAllowedCursor = ResourceHelper.LoadBitmap("imgNotAllowedCursor");
        
        /// <summary>
        /// Draw the image not_allowed_cursor into the graphics of the viewMap.
        /// </summary>
        /// <param name="graphics">The graphics of the viewmap on which you want to draw the cursor.</param>
        /// <param name="viewMap">The viewmap on whose graphics you want to draw the cursor.</param>
        public static void DrawNotAllowedCursor(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            // Any null argument, or a missing image, makes the call a no-op.
            if (graphics == null || viewMap == null || point == null || mImgNotAllowedCursor == null)
            {
                return;
            }
            Point dcPoint = viewMap.WCtoDC(point);
            // Centering example: a 32×32 image at pixel (100,100) is drawn with its top-left
            // corner at (84,84).
            dcPoint.X -= mImgNotAllowedCursor.Width / 2; //essential to center the cursor on the point.
            dcPoint.Y -= mImgNotAllowedCursor.Height / 2;
            graphics.DrawImageUnscaled(mImgNotAllowedCursor, dcPoint);
        }

        /// <summary>
        /// Draw snap-dependant help lines 
        /// </summary>
        /// <param name="graphics">The graphics of the viewmap on which you want to draw the cursor.</param>
        /// <param name="viewMap">The viewmap on whose graphics you want to draw the cursor.</param>
        public void DrawSnapHelpLine(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            // Help lines are drawn where they lie in the world, with no shift to the point and no
            // merging. Segments of a single pixel are skipped.
            pixelSnapHelpLines.Clear();
            foreach (Line3 line in tool.SnapHelpLines)
            {
                Point start = viewMap.WCtoDC(line.p1);
                Point end = viewMap.WCtoDC(line.p2);

                if (start != end)
                {
                    LinePix actLine = new LinePix(start, end);
                    pixelSnapHelpLines.Add(actLine);
                }
            }

            // Help lines use a fixed pen color and the cursor's line width.
            using (GdiXorDrawing gdiXor = new GdiXorDrawing(graphics, lineWidth, Color.Violet))
            {
                foreach (LinePix line in pixelSnapHelpLines)
                {
                    Point startPnt = line.p1;
                    Point endPnt = line.p2;
                    gdiXor.DrawLine(startPnt, endPnt);
                }
            }
        }


        #region Drawing Methodes (originaly from WindowsControls.cs)

        /// <summary>
        /// Class for drawing in respect to the windows standard for "Non-Destroyed" painting.
        /// Creates/Destroys the graphics objects on Demand when constructed/destructed.
        /// (Destructore for such a class is needed anyway! Try destroying the object manually by calling Dispose().)
        /// A Dispose() before creating another GdiXorDrawing object is needed to prevent flickering!
        /// </summary>
        [NineRays.Obfuscator.NotObfuscateAttribute]
        protected sealed class GdiXorDrawing : IDisposable
        {
            /// <summary>
            /// Stock object index of the null brush.
            /// </summary>
            private const int NULL_BRUSH = 5;

            /// <summary>
            /// Constant defining the xor drawing-mode.
            /// </summary>
            private const int R2_XORPEN = 7;

            /// <summary>
            /// Constant defining the used drawing-mode.  
            /// </summary>  
            private const int R2_NOTXORPEN = 10;

            /// <summary>
            /// Constant defining the default text alignment.
            /// </summary>
            private const int TA_LEFT = 0;

            /// <summary>
            /// Constant defining the used transparency-mode in text-drawing. 
            /// </summary>  
            private const int TRANSPARENT = 1;

            /// <summary>
            /// Constant defining the used transparency-mode in text-drawing.
            /// </summary>  
            private const int OPAQUE = 2;

            /// <summary>
            /// Constant defining the pen-type to use. 
            /// </summary>  
            private enum PenStyles
            {
                /// <summary>
                /// Values passed to CreatePen; only PS_SOLID is used here.
                /// </summary>
                PS_SOLID = 0, PS_DASH = 1,
                PS_DOT = 2, PS_DASHDOT = 3, PS_DASHDOTDOT = 4
            };

            /// <summary>
            /// These gdi32 calls act on mintHdc. That handle is valid only from the constructor's
            /// GetHdc until ReleaseHdc in Dispose.
            /// </summary>
            [DllImport("gdi32.dll", EntryPoint = "SelectClipRgn")]
            private static extern int SelectClipRgn(IntPtr hdc, IntPtr hrgn);

            [DllImport("gdi32.dll", EntryPoint = "CreateRectRgn")]
            private static extern IntPtr CreateRectRgn(int left, int top, int right, int bottom);

            [DllImport("gdi32.dll", EntryPoint = "SetViewportOrgEx")]
            private static extern bool SetViewportOrgEx(IntPtr hdc, int x, int y, IntPtr lpPoint);

            [DllImport("gdi32.dll", EntryPoint = "SetWindowOrgEx")]
            private static extern bool SetWindowOrgEx(IntPtr hdc, int x, int y, IntPtr lpPoint);

            [DllImport("gdi32.dll", EntryPoint = "SetROP2")]
            private static extern int SetROP2(IntPtr hdc, int drawMode);

            [DllImport("gdi32.dll", EntryPoint = "CreatePen")]
            private static extern IntPtr CreatePen(PenStyles penStyle, int width, int color);

            [DllImport("gdi32.dll", EntryPoint = "CreateSolidBrush")]
            private static extern IntPtr CreateSolidBrush(int color);

            [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
            private static extern bool DeleteObject(IntPtr hObject);

            [DllImport("gdi32.dll", EntryPoint = "SelectObject")]
            private static extern IntPtr SelectObject(IntPtr hdc, IntPtr hObject);

            [DllImport("gdi32.dll", EntryPoint = "Rectangle")]
            private static extern void Rectangle(IntPtr hdc, int left, int top, int right, int bottom);

            [DllImport("gdi32.dll", EntryPoint = "Ellipse")]
            private static extern void Ellipse(IntPtr hdc, int left, int top, int right, int bottom);

            [DllImport("gdi32.dll", EntryPoint = "Arc")]
            private static extern void Arc(IntPtr hdc, int left, int top, int right, int bottom, int xStart, int yStart, int xEnd, int yEnd);

            [DllImport("gdi32.dll", EntryPoint = "GetStockObject")]
            private static extern IntPtr GetStockObject(int stockObject);

            [DllImport("gdi32.dll", EntryPoint = "MoveToEx")]
            private static extern bool MoveToEx(IntPtr hdc, int x, int y, IntPtr lpPoint);

            [DllImport("gdi32.dll", EntryPoint = "LineTo")]
            private static extern bool LineTo(IntPtr hdc, int x, int y);

            [DllImport("gdi32.dll", EntryPoint = "BeginPath")]
            private static extern bool BeginPath(IntPtr hdc);

            [DllImport("gdi32.dll", EntryPoint = "EndPath")]
            private static extern bool EndPath(IntPtr hdc);

            [DllImport("gdi32.dll", EntryPoint = "AbortPath")]
            private static extern bool AbortPath(IntPtr hdc);

            [DllImport("gdi32.dll", EntryPoint = "FillPath")]
            private static extern bool FillPath(IntPtr hdc);

            [DllImport("gdi32.dll", EntryPoint = "SaveDC")]
            private static extern int SaveDC(IntPtr hdc);

            [DllImport("gdi32.dll", EntryPoint = "RestoreDC")]
            private static extern bool RestoreDC(IntPtr hdc, int savedDc);

            [DllImport("gdi32.dll", EntryPoint = "SetBkMode")]
            private static extern int SetBkMode(IntPtr hdc, int bkMode);

            /// <summary>
            /// Creates a GDI color value from its red, green and blue parts.
            /// </summary>
            [NineRays.Obfuscator.NotObfuscateAttribute]
            public static int RGB(int R, int G, int B)
            {
                // Packs the color into the GDI layout with red in the lowest byte. For example,
                // RGB(1,2,3) is 0x030201. Parts above 255 spill into the next byte.
                return R | G << 8 | B << 16;
            }

            /// <summary>
            /// Construct fast XOR-graphic-pen for device context of passed bitmap-graphics (until Dispose-Method is called -> Destructor!).
            /// </summary>
            /// <param name="graphics">.NET graphics, where drawing object should be created</param>
            [NineRays.Obfuscator.NotObfuscateAttribute]
            public GdiXorDrawing(Graphics graphics)
                : this(graphics, 1, 0)
            {
            }

            /// <summary>
            /// Construct XOR-graphic-pen for device context of passed graphics and destruct it on Dispose.
            /// </summary>
            /// <param name="penWidth">width of the pen used for starting new "Draw"s</param>
            /// <param name="graphics">.NET graphics, where drawing object should be created</param>
            /// <param name="penColor">color of the pen used for starting new "Draw"s</param>
            [NineRays.Obfuscator.NotObfuscateAttribute]
            public GdiXorDrawing(Graphics graphics, int penWidth, Color penColor)
                : this(graphics, penWidth, RGB(penColor.R, penColor.G, penColor.B))
            {
            }

            /// <summary>
            /// Constructs XOR-graphic-pen for DeviceContext of passed graphics and destruct it on Dispose/Finalize.
            /// </summary>
            /// <param name="penWidth">Width of the pen used for starting new "Draw"s.</param>
            /// <param name="penColorRGB">Color of the pen used for starting new "Draw"s.</param>
            /// <param name="graphics">.NET graphics, where drawing object should be created.</param>
            [NineRays.Obfuscator.NotObfuscateAttribute]
            public GdiXorDrawing(Graphics graphics, int penWidth, int penColorRGB)
            {
                // A null Graphics is rejected at once, because every later step needs its device
                // context.
                if (graphics == null)
                {
                    throw new BaseArgumentNullException("graphics");
                }

                mGraphics = graphics;
                // The clip region is converted to a GDI region before GetHdc, because the Graphics
                // cannot be used while its device context is held.
                Region region = graphics.Clip;
                if (region != null)
                {
                    this.mintClipRegion = region.GetHrgn(graphics);
                }
                int lx = 0;
                int ly = 0;

                // Only the translation part of the Graphics transform is carried over, so scale or
                // rotation in that transform do not apply to GDI drawing.
                lx = (int)(graphics.Transform.OffsetX);
                ly = (int)(graphics.Transform.OffsetY);

                mintHdc = graphics.GetHdc();
                // With NOT-XOR mixing, drawing the same shape twice gives back the original
                // pixels. The cursor methods rely on this when they erase by drawing again.
                SetROP2(mintHdc, R2_NOTXORPEN);

                // Applies the Graphics clip to the raw device context, since GDI+ clipping does
                // not apply to it.
                if (this.mintClipRegion != System.IntPtr.Zero)
                {
                    SelectClipRgn(mintHdc, mintClipRegion);
                }

                // The Graphics offset becomes the viewport origin. With offset (10,20), a line
                // drawn from (0,0) starts at device pixel (10,20).
                if (lx != 0 || ly != 0)
                {
                    SetViewportOrgEx(mintHdc, lx, ly, IntPtr.Zero);
                }
                // The pen's width and color are fixed for the object's lifetime. Each earlier
                // selection is saved so that Dispose can put it back.
                mintPen = CreatePen(PenStyles.PS_SOLID, penWidth, penColorRGB);
                mintPenSav = SelectObject(mintHdc, mintPen);

                // Selecting the null brush makes Rectangle and Ellipse draw outlines only, without
                // filling.
                mintBrush = GetStockObject(NULL_BRUSH);
                mintBrushSav = SelectObject(mintHdc, mintBrush);

                // A font is created and selected so that text calls have a font and Dispose has a
                // handle to delete.
                Gdi32Api.LOGFONT lgfnt = new Gdi32Api.LOGFONT();
                mintFont = Gdi32Api.CreateFontIndirect(ref lgfnt);
                mintFontSav = SelectObject(mintHdc, mintFont);
            }

            /// <summary>
            /// The pairs hold created objects and the objects they replaced in the device context.
            /// Dispose uses them to restore the context before releasing it.
            /// </summary>
            IntPtr mintHdc = IntPtr.Zero;
            IntPtr mintPen = IntPtr.Zero;
            IntPtr mintPenSav = IntPtr.Zero;
            IntPtr mintBrush = IntPtr.Zero;
            IntPtr mintBrushSav = IntPtr.Zero;
            IntPtr mintFont = IntPtr.Zero;
            IntPtr mintFontSav = IntPtr.Zero;
            /// <summary>
            /// Stays zero when the Graphics has no clip and in the LOGFONT constructor.
            /// </summary>
            readonly IntPtr mintClipRegion = IntPtr.Zero;

            /// <summary>
            /// The .NET graphics the device context was taken from.
            /// </summary>
            private readonly Graphics mGraphics;

            /// <summary>
            /// Construct fast XOR-graphic for device context of passed .NET graphics (until Dispose-Method is called -> Destructur!)
            /// LogFont is used for font creation on construction allowing different font creation for xor drawings!
            /// </summary>
            /// <param name="graphics">.NET graphics, where drawing object should be created</param>
            /// <param name="logFont">LogFont describing wanted font attributes.</param>
            [NineRays.Obfuscator.NotObfuscateAttribute]
            public GdiXorDrawing(Graphics graphics, Gdi32Api.LOGFONT logFont)
            {
                // This constructor sets no mix mode, clip or viewport origin, so it draws with the
                // context's current settings. It uses the caller's LOGFONT for text.
                if (graphics == null)
                {
                    throw new BaseArgumentNullException("graphics");
                }

                this.mGraphics = graphics;

                // From here until Dispose, the Graphics must not be used for drawing of its own.
                mintHdc = graphics.GetHdc();
                mintPen = CreatePen(PenStyles.PS_SOLID, 1, 0);
                mintPenSav = SelectObject(mintHdc, mintPen);
                mintBrush = GetStockObject(NULL_BRUSH);
                mintBrushSav = SelectObject(mintHdc, mintBrush);
                this.mintFont = Gdi32Api.CreateFontIndirect(ref logFont);
                mintFontSav = SelectObject(mintHdc, mintFont);
            }

            /// <summary>
            /// Destructor calls Dispose with disposing = false.
            /// </summary>
            ~GdiXorDrawing()
            {
                // The finalizer does the same GDI cleanup as Dispose.
                Dispose(false);
            }

            /// <summary>
            /// Disposable-flag.
            /// Set true on object disposing.
            /// </summary>
            private bool mboDisposed = false;

            /// <summary>
            /// Destroy all the resources of the class.
            /// </summary>
            /// <param name="disposing">Is the function called deterministicley from within Dispose()?</param>
            private void Dispose(bool disposing)
            {
                //No worry about calling this twice - You can never know who's playing with your code once you start opening it up
                if (!mboDisposed)
                {
                    // Free your own state (unmanaged objects).
                    SelectObject(mintHdc, mintPenSav);
                    // Each saved object is put back before the created one is deleted, because a
                    // GDI object should not be deleted while it is selected into a device context.
                    DeleteObject(mintPen);

                    SelectObject(mintHdc, mintFontSav);
                    DeleteObject(mintFont);

                    SelectObject(mintHdc, mintBrushSav);
                    DeleteObject(mintBrush);

                    DeleteObject(mintClipRegion);
                    // Returns the device context to the Graphics, which can then be used again.
                    mGraphics.ReleaseHdc(mintHdc);

                    // Handles are zeroed after release. The disposed flag then keeps a second call
                    // from freeing them again.
                    mintHdc = IntPtr.Zero;
                    mintPen = IntPtr.Zero;
                    mintPenSav = IntPtr.Zero;
                    mintFont = IntPtr.Zero;
                    mintFontSav = IntPtr.Zero;
                    mintBrush = IntPtr.Zero;
                    mintBrushSav = IntPtr.Zero;
                }
                mboDisposed = true;
            }

            /// <summary>
            /// Destroy all the resources of the object.
            /// </summary>
            public void Dispose()
            {
                // After deterministic cleanup the finalizer is no longer needed.
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Draw a line using twice the normal pen attributes.
            /// </summary>
            /// <param name="startPoint">Defines the startpoint.</param>
            /// <param name="endPoint">Defines the endpoint.</param>
            [NineRays.Obfuscator.NotObfuscateAttribute]
            public void DrawLine(Point startPoint, Point endPoint)
            {
                // MoveToEx sets the start and LineTo draws to the end, leaving out the end pixel
                // itself.
                MoveToEx(mintHdc, startPoint.X, startPoint.Y, (IntPtr)0);
                LineTo(mintHdc, endPoint.X, endPoint.Y);
            }

            /// <summary>
            /// Draw a rectangle using twice the normal pen attributes.
            /// </summary>
            /// <param name="topLeft">Defines top left corner of rectangle.</param>
            /// <param name="bottomRight">Defines the bottom right corner of rectangle.</param>
            [NineRays.Obfuscator.NotObfuscateAttribute]
            public void DrawRectangle(Point topLeft, Point bottomRight)
            {
                // Draws an outline only, because the null brush is selected.
                Rectangle(mintHdc, topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y);
            }

            /// <summary>
            /// Draw an Arc using twice the normal pen attributes.
            /// </summary>
            /// <param name="topLeft">Defines top left corner of circle.</param>
            /// <param name="bottomRight">Defines the bottom right corner of circle.</param>
            /// <param name="startPoint">Defines the startpoint of arc.</param>
            /// <param name="endPoint">Defines the endpoint of arc.</param>
            [NineRays.Obfuscator.NotObfuscateAttribute]
            public void DrawArc(Point topLeft, Point bottomRight, Point startPoint, Point endPoint)
            {
                // GDI draws the arc counterclockwise by default, from the radial through
                // startPoint to the radial through endPoint, on the ellipse inside the box.
                Arc(mintHdc, topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y,
                    startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
            }

            /// <summary>
            /// Draw an Ellipse using twice the normal pen attributes.
            /// </summary>
            [NineRays.Obfuscator.NotObfuscateAttribute]
            public void DrawEllipse(Point topLeft, Point bottomRight)
            {
                // With the null brush, only the ellipse outline inside the box is drawn.
                Ellipse(mintHdc, topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y);
            }

            /// <summary>
            /// Draws a text using twice the normal font attributes.
            /// </summary>
            /// <param name="pos">The position of the text.</param>
            /// <param name="text">The text to be drawn.</param>
            [NineRays.Obfuscator.NotObfuscateAttribute]
            public void DrawText(Point pos, string text)
            {
                // The device context state is saved first and restored at the end, so the path and
                // the brush do not outlast this call.
                int iOldDc = SaveDC(mintHdc);
                int oldBkMode = SetBkMode(mintHdc, TRANSPARENT);
                // The text is recorded as a path rather than drawn directly, and the path is then
                // filled.
                BeginPath(mintHdc);
                Gdi32Api.TextOut(mintHdc, pos.X, pos.Y, text, text.Length);
                EndPath(mintHdc);
                // A solid brush is created for this call only, and FillPath fills the text outline
                // with it.
                IntPtr oldPen = SelectObject(mintHdc,
                    CreateSolidBrush(GdiXorDrawing.RGB(0, 0, 0)));
                FillPath(mintHdc);
                SetBkMode(mintHdc, oldBkMode);
                // Putting back the previous object returns the temporary brush, which is deleted
                // at once.
                DeleteObject(SelectObject(mintHdc, oldPen));
                RestoreDC(mintHdc, iOldDc);
            }

            /// <summary>
            /// Align the text.
            /// </summary>
            /// <param name="wFlags">TextAlign.</param>
            [NineRays.Obfuscator.NotObfuscateAttribute]
            public void TextAlign(int wFlags)
            {
                // The alignment applies to later text output on this device context.
                Gdi32Api.SetTextAlign(mintHdc, wFlags);
            }

            #endregion
        }
    }
}
