using System;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyUtil;
using Cad.CyUtil.Drawing;
using Cad.CyCore;

namespace Cad.CyCore.V2D
{
    //===============================================================
    //
    // Radiales Koordinatensystem als V2DObjekt
    //
    //===============================================================

    [Serializable]
    public class V2DGridRadial : V2DObject
    {
        #region V2DGridRadial - private Datenelement

        private readonly double angleOrigin;		// Ursprungswinkel
        private readonly double angleDivision;		// Unterteilung des Winkels
        private readonly double lengthDivision;		// Unterteilung der Länge (0 = keine)
        private readonly bool isPointProjection;	// Projektion von Punkten aktiv
        private readonly Line2List gridLines;		// Gitterlinien
        private readonly Vector2 origin;			// Ursprung (Default = (0,0))

        #endregion
        #region V2DGridRadial - Konstruktoren / Destruktor

        //------------------------------------------
        // Konstruktoren
        //------------------------------------------
        public V2DGridRadial(V2DObjectBehaviorFlags behaviorFlags)
            : base(behaviorFlags)
        {
            var gridSettings = Application.Settings.Grid;
            angleOrigin = 0;
            angleDivision = gridSettings.RadialDivision;
            // A length step of 0 switches off the extra length snapping in SnapToClosestLine.
            // Otherwise the length step is the general grid size.
            lengthDivision = gridSettings.RadialLengthDivision ? gridSettings.GridSize : 0;
            isPointProjection = gridSettings.RadialProjectPoint;
            origin = new Vector2();
            gridLines = new Line2List();
            // Every grid line is a rotated copy of this segment from (-100,0) to (100,0). The
            // lines are therefore finite with a half-length of 100 around (0,0).
            Line2 line = new Line2(new Vector2(-100, 0), new Vector2(100, 0));
            gridLines.Add(line);
            double angle = angleDivision;
            // Lines are added at angleDivision, 2*angleDivision and so on while the angle stays
            // below 2π. With a division of π/4 this gives the base line plus seven rotated copies.
            // Each line runs through the center in both directions, so most rays are covered
            // twice. A zero or negative division would never end this loop.
            while (angle < 2 * Math.PI)
            {
                Line2 nextLine = new Line2(line);
                nextLine.Rotate(angle);
                gridLines.Add(nextLine);
                angle += angleDivision;
            }
        }

        /// <summary>
        /// DeepCopy-Konstruktor.
        /// </summary>
        public V2DGridRadial(V2DGridRadial source) 
            : base(source)
        {
            angleOrigin = source.angleOrigin;
            angleDivision = source.angleDivision;
            lengthDivision = source.lengthDivision;
            isPointProjection = source.isPointProjection;
            // Origin is copied too, because Transform changes it in place.
            origin = new Vector2(source.origin);
            // The ray list is copied rather than shared, so a later Transform on the copy leaves
            // the source's lines alone.
            gridLines = source.gridLines.Copy();
        }

        //------------------------------------------
        // Serialization
        //------------------------------------------
        protected V2DGridRadial(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The keys must match those written in GetObjectData exactly. A missing key makes
            // GetValue throw while loading.
            angleOrigin = (double)info.GetValue("AngleOrigin", typeof(double));
            angleDivision = (double)info.GetValue("AngleDivision", typeof(double));
            lengthDivision = (double)info.GetValue("LengthDivision", typeof(double));
            isPointProjection = (bool)info.GetValue("PointProjection", typeof(bool));
            origin = (Vector2)info.GetValue("Origin", typeof(Vector2));
            gridLines = (Line2List)info.GetValue("GridLines", typeof(Line2List));
        }
        #endregion

        #region V2DGridRadial - public Methoden

        /// <summary>
        /// Lässt nur die Punkte innerhalb eines Bereichs zu.
        /// Radiale Gitter werden nicht begrenzt.
        /// </summary>
        /// <param name="minVal">Untere Grenze (inklusive).</param>
        /// <param name="maxVal">Obere Grenze (inklusive).</param>
        public override void ClipBounds(double minVal, double maxVal)
        {
        }
        
        /// <summary>
        /// Gibt eine leere Bounding-Box zurück.
        /// </summary>
        /// <param name="viewMan">Referenz auf das V2DViewManager-Objekt.</param>
        /// <param name="viewMap">Referenz auf die ViewMap.</param>
        /// <returns>Ein V2DBoundingBox-Objekt (hier nur Dummy).</returns>
        public override V2DBoundingBox GetBoundingBox(ViewMan2D viewMan, ViewMap2D viewMap)
        {
            // The grid has no extent of its own, so it returns an empty box. This keeps it out of
            // zoom-to-fit and region checks that use bounding boxes.
            return new V2DBoundingBox(new BBox2());
        }

        /// <summary>
        /// Gibt die lokale Bounding-Box zurück. Koordinaten in ViewM.
        /// </summary>
        /// <param name="viewMan">Referenz auf das V2DViewManager-Objekt.</param>
        /// <param name="viewMap">Referenz auf die ViewMap.</param>
        /// <returns>Ein V2DBoundingBox-Object.</returns>
        public override V2DBoundingBox GetDrawingRect(ViewMan2D viewMan, ViewMap2D viewMap)
        {
            // The box is built once and cached until Transform clears it. For a grid it is always
            // the empty box from GetBoundingBox.
            if (lastDrawingRect == null)
            {
                lastDrawingRect = GetBoundingBox(viewMan, viewMap);
            }
            return lastDrawingRect;
        }
        
        /// <summary>
        /// Gibt nichts zurück.
        /// </summary>
        /// <returns>null</returns>
        public override Line2List GetLines()
        {
            return null;
        }
        
        /// <summary>
        /// Nicht benötigt
        /// </summary>
        /// <param name="viewMap">Die ViewMap.</param>
        /// <param name="graphics">Das Graphics-Objekt.</param>
        /// <param name="drawingFlags">Das Zeichen-Flag.</param>
        public override void Draw(ViewMap2D viewMap, Graphics graphics, V2DObjectDrawingFlags drawingFlags)
        {
        }

        /// <summary>
        /// Nicht benötigt.
        /// </summary>
        /// <param name="viewMap">Die ViewMap.</param>
        /// <param name="graphics">Das Graphics-Objekt.</param>
        public override void DrawSelected(ViewMap2D viewMap, Graphics graphics)
        {
        }
        /// <summary>
        /// Finden der nächstgelegene Linie am Gitter. Der gefundene Punkt 'snapPoint' liegt automatisch auf dem Gitter.
        /// </summary>
        /// <param name="viewMap">Die ViewMap.</param>
        /// <param name="point">Der gesuchte Punkt.</param>
        /// <param name="snapPoint">Der gefundene Punkt.</param>
        /// <param name="snapLine">Die gefundene Linie.</param>
        /// <param name="distance">Der Abstand zur gefundenen Linie.</param>
        public void SnapToClosestLine(ViewMap2D viewMap, Vector2 point, out Vector2 snapPoint, out Line2 snapLine, out double distance)
        {
            if (viewMap == null) throw new BaseArgumentNullException("viewMap");
            if (point == null) throw new BaseArgumentNullException("point");

            Vector2 closestPoint = null;
            int closestIndex = -1;
            // Despite its name, this holds the smallest perpendicular distance found so far, not
            // an angle.
            double angleToDiff = double.MaxValue;
            // This is a linear search over all rays. The comparison is strict, so on equal
            // distances the lower index wins. With an empty list, snapPoint stays null, snapLine
            // is null and distance is double.MaxValue.
            for (int i = 0; i < gridLines.Count; i++)
            {
                Vector2 p = gridLines[i].PerpendicularPoint(point);
                double d = point.GetDistanceTo(p);
                if (d < angleToDiff)
                {
                    angleToDiff = d;
                    closestPoint = p;
                    closestIndex = i;
                }
            }
            snapPoint = closestPoint;
            // The caller gets a copy of the line, so changing snapLine does not touch the grid.
            snapLine = closestIndex >= 0 && closestIndex < gridLines.Count ? new Line2(gridLines[closestIndex]) : null;
            distance = angleToDiff;

            // Snapeffekt für zusätzliche Gitter-Länge 
            if (!Util.NearZero(lengthDivision))
            {
                Vector2 diff = snapPoint - origin;
                double length = diff.Length;
                // Floor picks the lower length step and counter + 1 the upper one. With
                // lengthDivision 10 and length 23, counter is 2, the candidates are 20 and 30, and
                // 20 wins because it is 3 away rather than 7.
                int counter = (int)Math.Floor(length / lengthDivision);
                double lowLength = counter * lengthDivision;
                double highLength = (counter + 1) * lengthDivision;
                // On an exact tie the strict comparison picks highLength. With length 25 and step
                // 10, the snap goes to 30.
                double lengthSnap = Util.Abs(length - lowLength) < Util.Abs(length - highLength) ? lowLength : highLength;
                // Only the length of diff is changed, so snapPoint stays on the ray through origin
                // and the chosen grid line. The returned distance is still the distance to that
                // line, not to this stepped point.
                diff.Length = lengthSnap;
                // This overwrites the perpendicular foot that was already written to snapPoint.
                // The stepped point replaces it and is measured from origin, not from the line's
                // own start point.
                snapPoint = origin.Translated(diff);
            }
        }

        /// <summary>
        /// Punktfang am radialen Gitter wird nicht unterstützt.
        /// </summary>
        /// <param name="viewMap">Die ViewMap.</param>
        /// <param name="point">Referenz-Punkt im ViewManC.</param>
        /// <param name="snapPoint">Der Referenz-Punkt im ViewManC.</param>
        /// <param name="distance">Der Abstand.</param>
        /// <returns>false</returns>
        public override bool SnapToPoint(ViewMap2D viewMap, Vector2 point, Vector2 snapPoint, double distance)
        {
            return false;
        }

        /// <summary>
        /// Linienfang am radialen Gitter wird nicht unterstützt.
        /// </summary>
        /// <param name="viewMap">Die ViewMap.</param>
        /// <param name="point">Referenz-Punkt im ViewManC.</param>
        /// <param name="snapLine">Die Linie, die geprüft wird.</param>
        /// <param name="snapPoint">Der Referenz-Punkt im ViewManC.</param>
        /// <param name="distance">Der Abstand.</param>
        /// <returns>false, da Gitter nicht selektierbar sein soll.</returns>
        public override bool SnapToLine(ViewMap2D viewMap, Vector2 point, Line2 snapLine, Vector2 snapPoint, double distance)
        {
            // Gitter können nicht selektiert werden.
            return false;
        }

        /// <summary>
        /// Selektion per Punkt.
        /// </summary>
        /// <param name="viewMap">Die ViewMap.</param>
        /// <param name="point">Referenz-Punkt im ViewManC.</param>
        /// <param name="distance">Der maximale Suchabstand.</param>
        /// <returns>Immer false, da Gitter nicht selektierbar sein soll.</returns>
        public override bool SelectByPoint(ViewMap2D viewMap, Vector2 point, ref double distance)
        {
            // Gitter kann nicht selektiert werden.
            return false;
        }
        
        /// <summary>
        /// Selektion per Rechteck.
        /// </summary>
        /// <param name="viewMap">Die ViewMap.</param>
        /// <param name="rect">Das Suchrechteck im ViewM-System.</param>
        /// <param name="distance">Der Abstand.</param>
        /// <returns>Ist immer false, da Gitter nicht selektierbar sein soll.</returns>
        public override bool SelectByRect(ViewMap2D viewMap, BBox2 rect, ref double distance)
        {
            // Gitter kann nicht selektiert werden.
            return false;
        }
        
        /// <summary>
        /// Klonen eines V2DGridRadial-Objekts.
        /// </summary>
        /// <returns>Ein neues V2DGridRadial-Objekt.</returns>
        public override object Clone()
        {
            return new V2DGridRadial(this);
        }

        /// <summary>
        /// A grid is a view aid, not a document object: none is created.
        /// </summary>
        public override BaseObject CreateBaseObject(ViewMan2D viewMan2D)
        {
            return null;
        }
        
        public override void Transform(Matrix4 matrix)
        {
            // Origin and rays are changed in place by the same matrix, so the length snapping
            // keeps measuring from the moved center. The cached drawing rectangle is cleared so
            // that it is rebuilt on the next request.
            origin.Transform(matrix);
            gridLines.Transform(matrix);
            lastDrawingRect = null;
        }

        //------------------------------------------
        // Serialization
        //------------------------------------------
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("AngleOrigin", angleOrigin);
            info.AddValue("AngleDivision", angleDivision);
            info.AddValue("LengthDivision", lengthDivision);
            info.AddValue("PointProjection", isPointProjection);
            info.AddValue("Origin", origin);
            info.AddValue("GridLines", gridLines);
        }
        #endregion
    }

    //===============================================================
    //
    // rechtwinkliges Gitter als V2DObjekt
    //
    //===============================================================

    [Serializable]
    public class V2DGridRectangular : V2DObject
    {
        #region V2DGridRectangular - private Datenelement

        /// <summary>
        /// This is the smallest on-screen spacing between dots, in pixels, below which the grid is
        /// neither drawn nor snapped.
        /// </summary>
        protected const int minPixelDistance = 6;

        protected Vector2	origin;
        protected MarkerProperties markerProperties;
        protected double stepX;
        protected double stepY;

        #endregion
        #region V2DGridRectangular - Konstruktoren / Destruktor

        //------------------------------------------
        // Konstruktoren
        //------------------------------------------
        public V2DGridRectangular(Vector2 origin, double stepX, double stepY, MarkerProperties markerProperties,
            V2DObjectBehaviorFlags behaviorFlags) : base(behaviorFlags)
        {
            this.origin = origin;
            this.stepX = stepX;
            this.stepY = stepY;
            this.markerProperties = markerProperties;
        }

        /// <summary>
        /// Kopier-Konstruktor.
        /// </summary>
        public V2DGridRectangular(V2DGridRectangular source) : base(source)
        {
            // Origin and markerProperties are shared with the source, not copied. A change through
            // one object is visible in the other.
            origin = source.origin;
            stepX = source.stepX;
            stepY = source.stepY;
            markerProperties = source.markerProperties;
        }

        //------------------------------------------
        // Serialization
        //------------------------------------------
        protected V2DGridRectangular(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            origin = (Vector2)info.GetValue("Origin", typeof (Vector2));
            stepX = (double)info.GetValue("StepX", typeof(double));
            stepY = (double)info.GetValue("StepY", typeof(double));
            markerProperties = (MarkerProperties)info.GetValue("MarkerProperties", typeof(MarkerProperties));
        }
        #endregion

        #region V2DGridRectangular - public Methoden

        /// <summary>
        /// Lässt nur die Punkte innerhalb eines Bereichs zu.
        /// Rechtwinklige Gitter werden nicht begrenzt.
        /// </summary>
        /// <param name="minVal">Untere Grenze (inklusive).</param>
        /// <param name="maxVal">Obere Grenze (inklusive).</param>
        public override void ClipBounds(double minVal, double maxVal)
        {
        }

        /// <summary>
        /// Gibt immer die Dummy-Bounding-Box zurück.
        /// </summary>
        /// <param name="viewMan">Referenz auf das V2DViewManager-Objekt.</param>
        /// <param name="viewMap">Referenz auf die ViewMap.</param>
        /// <returns>Ein Dummy-V2DBoundingBox-Objekt.</returns>
        public override V2DBoundingBox GetBoundingBox(ViewMan2D viewMan, ViewMap2D viewMap)
        {
            return new V2DBoundingBox(new BBox2());
        }

        /// <summary>
        /// Gibt die lokale Bounding-Box zurück. Koordinaten in ViewM.
        /// </summary>
        /// <param name="viewMan">Referenz auf das V2DViewManager-Objekt.</param>
        /// <param name="viewMap">Referenz auf die ViewMap.</param>
        /// <returns>Ein V2DBoundingBox-Object.</returns>
        public override V2DBoundingBox GetDrawingRect(ViewMan2D viewMan, ViewMap2D viewMap)
        {
            if (lastDrawingRect == null)
            {
                lastDrawingRect = GetBoundingBox(viewMan, viewMap);
            }
            return lastDrawingRect;
        }

        /// <summary>
        /// Gibt nichts zurück.
        /// </summary>
        /// <returns>null</returns>
        public override Line2List GetLines()
        {
            return null;
        }

        private void DrawGrid(ViewMap2D viewMap, Graphics graphics, Color drawColor)
        {
            // Damit es nicht auf dem Hard-DC zu unruhigen Zeichnungen kommt !
            if (Application.IsPrinting)	return;

            // Nur zeichnen, wenn's aktiviert ist
            if (Visible)
            {
                using (GdiDrawing drawTool = new GdiDrawing(graphics, 1,
                        GdiDrawing.RGB(drawColor.R, drawColor.G, drawColor.B)))
                {

                    // Sichtbarkeitsbereich in geometrischen Koordinaten
                    Vector2 clipMin, clipMax;
                    if (viewMap.ClipBox != null)
                    {
                        clipMin = viewMap.ClipBox.min;
                        clipMax = viewMap.ClipBox.max;
                    }
                    else
                    {
                        viewMap.ViewPortViewManC(out clipMin, out clipMax);
                    }
                    Vector2 vmMin = new Vector2(Util.Min(clipMin.x, clipMax.x), Util.Min(clipMin.y, clipMax.y));
                    Vector2 vmMax = new Vector2(Util.Max(clipMin.x, clipMax.x), Util.Max(clipMin.y, clipMax.y));

                    // The visible range is widened by one step plus a little on each side. This
                    // way dots just outside the edge are still walked, and rounding at the border
                    // does not drop them.
                    vmMin.x -= (stepX + 0.01);
                    vmMin.y -= (stepY + 0.01);

                    vmMax.x += (stepX + 0.01);
                    vmMax.y += (stepY + 0.01);

                    double dvmx = Math.Abs(vmMax.x - vmMin.x);
                    double dvmy = Math.Abs(vmMax.y - vmMin.y);

                    // Sichtbarkeitsbereich in DC-Koordinaten
                    Point dcMin = viewMap.ViewManCtoDC(vmMin);
                    Point dcMax = viewMap.ViewManCtoDC(vmMax);

                    int dcdx = Math.Abs(dcMax.X - dcMin.X);
                    int dcdy = Math.Abs(dcMax.Y - dcMin.Y);

                    // A zero extent in either system would make the spacing division below divide
                    // by zero or give a meaningless result, so drawing stops here.
                    if (dvmx == 0 || dvmy == 0 || dcdx == 0 || dcdy == 0) return;
                    
                    // This is the pixel distance between neighbouring dots: pixels per model unit
                    // times stepX. For example, 800 pixels across 400 units with a step of 10
                    // gives 20 pixels.
                    int spacingX = Util.RoundToInt(dcdx / (dvmx / stepX));
                    int spacingY = Util.RoundToInt(dcdy / (dvmy / stepY));

                    // Mindestabstand einzelner Gitterpunkte, sonst nicht zeichnen.
                    if (Math.Abs(spacingX) < minPixelDistance || Math.Abs(spacingY) < minPixelDistance) return;

                    // X-positive Achse           
                    for (double x = origin.x; x >= vmMin.x; x -= stepX)
                    {
                        if (x <= vmMax.x)
                        {
                            // Y-positive Achse                
                            for (double y = origin.y; y >= vmMin.y; y -= stepY)
                            {
                                if (y <= vmMax.y)
                                {
                                    Point point = viewMap.ViewManCtoDC(new Vector2(x, y));
                                    // A one-pixel line draws one dot per grid point.
                                    drawTool.DrawLine(point.X, point.Y, point.X + 1, point.Y);
                                }
                            }

                            // Y-negative Achse

                            for (double y = origin.y + stepY; y <= vmMax.y; y += stepY)
                            {
                                if (y >= vmMin.y)
                                {

                                    Point point = viewMap.ViewManCtoDC(new Vector2(x, y));
                                    drawTool.DrawLine(point.X, point.Y, point.X + 1, point.Y);
                                }
                            }
                        }
                    }
                    // X-negative Achse           
                    for (double x = origin.x + stepX; x <= vmMax.x; x += stepX)
                    {
                        if (x >= vmMin.x)
                        {
                            // Y-positive Achse                
                            for (double y = origin.y; y >= vmMin.y; y -= stepY)
                            {
                                if (y <= vmMax.y)
                                {
                                    Point point = viewMap.ViewManCtoDC(new Vector2(x, y));
                                    drawTool.DrawLine(point.X, point.Y, point.X + 1, point.Y);
                                }
                            }

                            // Y-negative Achse         
                            for (double y = origin.y + stepY; y <= vmMax.y; y += stepY)
                            {

                                if (y >= vmMin.y)
                                {
                                    Point point = viewMap.ViewManCtoDC(new Vector2(x, y));
                                    drawTool.DrawLine(point.X, point.Y, point.X + 1, point.Y);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Diese Methode kümmert sich um das korrekte Zeichnen des V2DGridRectangular.
        /// Das Raster wird punktweise gezeichnet; liegen die Gitterpunkte am Bildschirm
        /// zu dicht beieinander, wird nichts gezeichnet.
        /// </summary>
        /// <param name="viewMap">Die ViewMap.</param>
        /// <param name="graphics">Das Graphics-Objekt.</param>
        /// <param name="drawingFlags">Das Zeichen-Flag.</param>
        public override void Draw(ViewMap2D viewMap, Graphics graphics, V2DObjectDrawingFlags drawingFlags)
        {

            if (Visible)
            {
                // With DrawSelectedOnly set, the grid is drawn only when highlighted-only drawing
                // is on and the owner is highlighted. The next line then rejects an owner that is
                // not highlighted.
                if (!DrawSelectedOnly || DrawHighlightedOnly && owner != null && owner.IsHighlighted)
                {
                    if (DrawHighlightedOnly && owner != null && !owner.IsHighlighted) return;

                    Color newDrawColor = markerProperties.MarkerColor;
                    if (FlagSet.AllFlagsSet(drawingFlags, V2DObjectDrawingFlags.Highlighted))
                        newDrawColor = Cad.CyGUI.Drawing.DrawUtil.HighlightColor;
                    // Pale is applied after highlighting. When both flags are set, the highlight
                    // colour is the one that gets paled.
                    if (FlagSet.AllFlagsSet(drawingFlags, V2DObjectDrawingFlags.Pale))
                        newDrawColor = Cad.CyGUI.Drawing.DrawUtil.PaleColorFrom(newDrawColor);
                    DrawGrid(viewMap, graphics, newDrawColor);
                }
            }
        }

        /// <summary>
        /// Zeichenroutine für selektierte Objekte.
        /// Das Raster wird punktweise in der Selektionsfarbe gezeichnet.
        /// </summary>
        /// <param name="viewMap">Die ViewMap.</param>
        /// <param name="graphics">Das Graphics-Objekt.</param>
        public  override void DrawSelected(ViewMap2D viewMap, Graphics graphics)
        {
            if (Visible || DrawSelectedOnly)
            {
                if (!DrawAlwaysNormal)
                {
                    DrawGrid(viewMap, graphics, Application.Settings.Selection.SelectionColor);
                }
                else
                {
                    Color drawColor = markerProperties.MarkerColor;
                    DrawGrid(viewMap, graphics, drawColor);
                }
            }
        }

        /// <summary>
        /// Sucht den nächstgelegenen Gitterpunkt zum angegebenen Punkt.
        /// Liegt er innerhalb des Abstands, wird er in 'snapPoint' zurückgeliefert.
        /// </summary>
        /// <param name="viewMap">Die ViewMap.</param>
        /// <param name="point">Referenz-Punkt im ViewManC.</param>
        /// <param name="snapPoint">Der gefundene Gitterpunkt im ViewManC.</param>
        /// <param name="distance">Der Abstand.</param>
        /// <returns>true, falls ein Gitterpunkt gefangen wurde.</returns>
        public override bool SnapToPoint(ViewMap2D viewMap, Vector2 point, Vector2 snapPoint, double distance)
        {
            if (viewMap == null || point == null) return false;

            // Sichtbarkeitsbereich in geometrischen Koordinaten
            Vector2 viewManMin, viewManMax;
            viewMap.ViewPortViewManC(out viewManMin, out viewManMax);

            double dvmx = Math.Abs(viewManMax.x - viewManMin.x);
            double dvmy = Math.Abs(viewManMax.y - viewManMin.y);

            // Sichtbarkeitsbereich in DC-Koordinaten (zur Bestimmung Zoomstufe)
            System.Drawing.Rectangle clientRect = ((System.Windows.Forms.Form)viewMap.View).ClientRectangle;


            int spacingX = Util.RoundToInt(clientRect.Width / (dvmx / stepX));
            int spacingY = Util.RoundToInt(clientRect.Height / (dvmy / stepY));

            // Mindestabstand einzelner Gitterpunkte, sonst nicht fangen.
            if (Math.Abs(spacingX) < minPixelDistance || Math.Abs(spacingY) < minPixelDistance) return false;

            double newX, newY;

            double stepX2 = stepX / 2.0;
            double stepY2 = stepY / 2.0;

            bool found = false;
            double foundX = 0;
            double foundY = 0;

            // X-positive Achse           
            for (double x = origin.x; x >= viewManMin.x; x -= stepX)
            {
                // Each walk looks for the cell that contains point.x, then rounds to the nearer of
                // its two edges at the half step. For example, with origin 0, step 10 and x = -13,
                // the cell is (-20, -10]. Since -13 > -15, the result is -10.
                if (point.x <= x && point.x > x - stepX)
                {
                    if (point.x > x - stepX2) foundX = x;
                    else foundX = x - stepX;

                    // Y-positive Achse                
                    for (newY = origin.y; newY >= viewManMin.y; newY -= stepY)
                    {
                        if (point.y <= newY && point.y > newY - stepY)
                        {
                            if (point.y > newY - stepY2) foundY = newY;
                            else foundY = newY - stepY;
                            found = true;
                            break;
                        }
                    }
                    if (found) break;

                    // Y-negative Achse

                    for (newY = origin.y; newY <= viewManMax.y; newY += stepY)
                    {
                        if (point.y >= newY && point.y < newY + stepY)
                        {
                            if (point.y < newY + stepY2) foundY = newY;
                            else foundY = newY + stepY;
                            found = true;
                            break;
                        }

                    }
                    if (found) break;


                }
            }
            // X-negative Achse           
            for (newX = origin.x; newX <= viewManMax.x; newX += stepX)
            {
                if (point.x >= newX && point.x < newX + stepX)
                {
                    if (point.x < newX + stepX2) foundX = newX;
                    else foundX = newX + stepX;


                    // Y-positive Achse                
                    for (newY = origin.y; newY >= viewManMin.y; newY -= stepY)
                    {
                        if (point.y <= newY && point.y > newY - stepY)
                        {
                            if (point.y > newY - stepY2) foundY = newY;
                            else foundY = newY - stepY;
                            found = true;
                            break;
                        }
                    }
                    if (found) break;

                    // Y-negative Achse         
                    for (newY = origin.y; newY <= viewManMax.y; newY += stepY)
                    {
                        if (point.y >= newY && point.y < newY + stepY)
                        {
                            if (point.y < newY + stepY2) foundY = newY;
                            else foundY = newY + stepY;
                            found = true;
                            break;
                        }
                    }
                    if (found) break;
                }
            }
            if (found)
            {
                Vector2 val = new Vector2(foundX, foundY);
                // A lattice point is found even if it is far away. It is only returned when it
                // lies within the given distance, and only then is snapPoint written.
                if (distance >= point.GetDistanceTo(val))
                {
                    // The result is copied into the caller's instance, because the parameter is
                    // not out. With null, only the true or false answer is given.
                    if (snapPoint != null) snapPoint.CopyValuesFrom(val);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        
        /// <summary>
        /// Linienfang am rechtwinkligen Gitter wird nicht unterstützt.
        /// </summary>
        /// <param name="viewMap">Die ViewMap.</param>
        /// <param name="point">Referenz-Punkt im ViewManC.</param>
        /// <param name="snapLine">Die Linie, die geprüft wird.</param>
        /// <param name="snapPoint">Der Referenz-Punkt im ViewManC.</param>
        /// <param name="distance">Der Abstand</param>
        /// <returns>Immer false, da Gitter nicht von Geometrie-Objekten snapbar sein sollen.</returns>
        public override bool SnapToLine(ViewMap2D viewMap, Vector2 point, Line2 snapLine, Vector2 snapPoint, double distance)
        {
            return false;
        }
        
        /// <summary>
        /// Liegt der angegebene Punkt nahe an einem Gitterpunkt?
        /// Falls ja, wird der Abstand in 'distance' zurückgegeben.
        /// </summary>
        /// <param name="viewMap">Die ViewMap.</param>
        /// <param name="point">Referenz-Punkt im ViewManC.</param>
        /// <param name="distance">Der Suchabstand; bei Erfolg der gefundene Abstand.</param>
        /// <returns>true, falls Punkt selektiert werden kann.</returns>
        public override bool SelectByPoint(ViewMap2D viewMap, Vector2 point, ref double distance)
        {
            Vector2 snapPoint = new Vector2();
            double tempDistance = distance;
            if (SnapToPoint(viewMap, point, snapPoint, tempDistance))
            {
                // On success the reported distance is the real distance to the grid point, not the
                // search radius passed in.
                distance = point.GetDistanceTo(snapPoint);
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Selektion per Rechteck.
        /// </summary>
        /// <param name="viewMap">Die ViewMap.</param>
        /// <param name="rect">Referenz-Rechteck ViewM im geom. Koord.</param>
        /// <param name="distance">Der Suchabstand.</param>
        /// <returns>Immer false.</returns>
        public override bool SelectByRect(ViewMap2D viewMap, BBox2 rect, ref double distance)
        {
            return false;
        }
        
        /// <summary>
        /// Klonen eines V2DGridRectangular-Objekts.
        /// Es wird ein neues Objekt erstellt, jedoch nur die Referenzen der Objektdaten zugewiesen.
        /// </summary>
        /// <returns>Ein neues V2DGridRectangular-Objekt.</returns>
        public override object Clone()
        {
            return new V2DGridRectangular(this);
        }

        /// <summary>
        /// A grid is a view aid, not a document object: none is created.
        /// </summary>
        public override BaseObject CreateBaseObject(ViewMan2D viewMan2D)
        {
            return null;
        }

        /// <summary>
        /// The rectangular grid ignores transforms. Its origin and steps stay in view coordinates.
        /// </summary>
        public override void Transform(Matrix4 matrix)
        {
        }

        //------------------------------------------
        // Serialization
        //------------------------------------------

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Origin", origin);
            info.AddValue("StepX", stepX);
            info.AddValue("StepY", stepY);
            info.AddValue("MarkerProperties", markerProperties);
        }
        #endregion
    }

    [Serializable]
    public class V2DImage : V2DPolygon, IDisposable
    {
        private float rotationAngle = 0;
        private bool isDisposed = false;
        private System.Drawing.Brush cachedImageBrush;

        #region V2DImage - Konstruktoren / Destruktor

        //------------------------------------------
        // Konstruktor
        //------------------------------------------
        public V2DImage(Poly2 poly, Hatchures.HatchFillProperties fillProperties, Cad.CyGUI.Drawing.LineProperties lineProperties,
            V2DObjectBehaviorFlags behaviorFlags) : base(poly, fillProperties, lineProperties, behaviorFlags)
        {
            CalcRotationAngle();
            CacheImageBrush(fillProperties.FillColor);
        }

        public V2DImage(Poly2Ex poly, Hatchures.HatchFillProperties fillProperties, Cad.CyGUI.Drawing.LineProperties lineProperties,
            V2DObjectBehaviorFlags behaviorFlags) : base(poly, fillProperties, lineProperties, behaviorFlags)
        {
            CalcRotationAngle();
            CacheImageBrush(fillProperties.FillColor);
        }

        public V2DImage(Poly2Ex poly, Hatchures.HatchFillProperties fillProperties, Cad.CyGUI.Drawing.LineProperties lineProperties,
            V2DObjectBehaviorFlags behaviorFlags, int priority) : base(poly, fillProperties, lineProperties, behaviorFlags, priority)
        {
            CalcRotationAngle();
            CacheImageBrush(fillProperties.FillColor);
        }

        /// <summary>
        /// DeepCopy-Konstruktor.
        /// </summary>
        public V2DImage(V2DImage source) : base(source)
        {
        }

        //------------------------------------------
        // Serialization
        //------------------------------------------
        protected V2DImage(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion

        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                // The brush is a GDI+ resource and is released only on an explicit Dispose.
                // Without a finalizer, a Draw after Dispose would use the released brush.
                if (disposing && this.cachedImageBrush != null)
                {
                    this.cachedImageBrush.Dispose();
                }
                isDisposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        #region V2DImage - public Methoden

        /// <summary>
        /// Create base object from this V2D-object.
        /// </summary>
        /// <param name="viewMan2D">The V2DViewManager-object.</param>
        /// <returns></returns>
        public override Cad.CyCore.BaseObject CreateBaseObject(ViewMan2D viewMan2D)
        {
            if (viewMan2D == null) throw new BaseArgumentNullException("viewMan2D");
            if (viewMan2D.ViewManDoc == null) throw new BaseNullReferenceException("viewMan2D.ViewManDoc");
            // Only the first contour is used, and it needs at least four corners. Otherwise no
            // base object is created.
            if (poly == null || poly.Contours == null || poly.Contours[0] == null) return null;
            Vector2List vertices = poly.Contours[0].Points;
            if (vertices == null || vertices.Count < 4) return null;

            Graphics2D.Image2DProperties image2DProperties = new Graphics2D.Image2DProperties(typeof(Graphics2D.BaseImage), 0, Graphics2D.Filled2DType.Poly);
            image2DProperties.FillProps.CopyValuesFrom(fillProperties);
            image2DProperties.LineProps.CopyValuesFrom(lineProperties);

            // The first four vertices, in contour order, become the image corners in world
            // coordinates. Their order determines how the image lies.
            return new Cad.CyCore.Graphics2D.BaseImage(viewMan2D.ViewManDoc, true, viewMan2D.ViewManCtoWC(vertices[0]),
                viewMan2D.ViewManCtoWC(vertices[1]), viewMan2D.ViewManCtoWC(vertices[2]), viewMan2D.ViewManCtoWC(vertices[3]), image2DProperties, false);
        }


        /// <summary>
        /// Clone this object.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new V2DImage(this);
        }

        /// <summary>
        /// Zeichenroutine.
        /// </summary>
        /// <param name="viewMap">Die viewMap.</param>
        /// <param name="graphics">Das Graphics-Objekt.</param>
        /// <param name="fillColor">Die Zeichenfarbe für die Füllung.</param>
        /// <param name="lineColor">Die Zeichenfarbe für die Polylinie.</param>
        protected override void Draw(ViewMap2D viewMap, Graphics graphics, Color fillColor, Color lineColor)
        {
            if (Application.IsPrinting) return;
            // A brush that could not be created in the constructor is tried again here. A copy
            // made by the copy or serialization constructor has no brush and gets one on its first
            // draw.
            if (this.cachedImageBrush == null)
            {
                this.CacheImageBrush(fillColor);
            }
            if (this.cachedImageBrush != null)
            {
                GraphicsPath path = new GraphicsPath();
                Poly2 mainContour = this.poly.Contours[0];
                Point[] points = null;
                // Only contours with at least three points give a fillable path. With fewer,
                // points stays null and the texture mapping below would fail.
                if (mainContour.PointCount > 2)
                {
                    points = new Point[mainContour.PointCount];
                    for (int j = 0; j < mainContour.PointCount; j++)
                    {
                        points[j] = viewMap.ViewManCtoDC(mainContour.Points[j]);
                    }
                    path.AddPolygon(points);
                }
                System.Drawing.TextureBrush textureBrush = this.cachedImageBrush as System.Drawing.TextureBrush;
                if (textureBrush != null)
                {
                    // The image height is scaled to the length of edge 0→1 and its width to edge
                    // 1→2. For an edge of 200 pixels and an image 100 pixels high, scaleY is 2.
                    LinePix linePix = new LinePix(points[0], points[1]);
                    LinePix linePix2 = new LinePix(points[1], points[2]);
                    int length = linePix.Length;
                    int length2 = linePix2.Length;
                    Matrix scaleMatrix = new Matrix();
                    // Max(1, …) keeps a degenerate edge from giving a zero scale, which would make
                    // the matrix singular.
                    float scaleY = (float)Util.Max(1, length) / (float)textureBrush.Image.Height;
                    float scaleX = (float)Util.Max(1, length2) / (float)textureBrush.Image.Width;
                    // Scale, rotate and translate are appended in this order. The texture is sized
                    // first, then turned about its own origin, then moved to vertex 0. A different
                    // order would place it wrongly.
                    scaleMatrix.Scale(scaleX, scaleY, MatrixOrder.Append);
                    // The angle is worked out again on every draw, so a moved or transformed
                    // polygon rotates the texture to match.
                    this.CalcRotationAngle();
                    scaleMatrix.Rotate(this.rotationAngle, MatrixOrder.Append);
                    scaleMatrix.Translate((float)points[0].X, (float)points[0].Y, MatrixOrder.Append);
                    // The transform is set on the shared cached brush. It is therefore valid only
                    // for this draw and is overwritten every time.
                    textureBrush.Transform = scaleMatrix;
                }
                graphics.FillPath(this.cachedImageBrush, path);
            }
            using (Pen pen = viewMap.CreateScaledPen(lineProperties, graphics, lineColor))
            {
                if (pen != null)
                {
                    foreach (Poly2 contour in this.poly.Contours)
                    {
                        Point[] points = new Point[contour.PointCount];
                        for (int j = 0; j < contour.PointCount; j++)
                        {
                            points[j] = viewMap.ViewManCtoDC(contour.Points[j]);
                        }
                        graphics.DrawPolygon(pen, points);
                    }
                }
            }
        }

        /// <summary>
        /// This function calculates the rotation angle of this image.
        /// </summary>
        private void CalcRotationAngle()
        {
            Vector2 delta = (this.poly.Contours[0].Points[1] - this.poly.Contours[0].Points[0]);
            // The angle comes from the first edge. It is turned by a quarter turn and negated to
            // match GDI+ rotation, which is clockwise in degrees because the screen Y axis points
            // down.
            this.rotationAngle = - (float)Util.RadiansToDegrees(delta.Angle + System.Math.PI / 2.0 );
        }

        private void CacheImageBrush(Color fillColor)
        {
            // Rectangle.Empty is passed as the brush bounds. The texture is placed later only
            // through the transform in Draw.
            this.cachedImageBrush = this.fillProperties.CreateBrush(Rectangle.Empty, fillColor);
        }
        #endregion
    }
}
