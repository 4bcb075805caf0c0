using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyCore.Cursors;
using Cad.CyCore.Tools;
using Cad.CyUtil.Configuration;

namespace Cad.CyCore.Measuring
{
	/// <summary>
	/// Provides a MeasuringCursor for MeasuringTool drawing.<BR/>
	/// (Erzeugt ein MeasuringCursor für das Zeichen des MeasuringTools)
	/// </summary>
	public class CursorMeasuring : Cursor
	{
		/// <summary>
		/// Owned by this cursor and released in Dispose, so one font is created per cursor rather
		/// than one per redraw.
		/// </summary>
		private readonly Font font;
		private bool disposed;

		/// <summary>
		/// Constructor.<BR/>
		/// (Konstruktor)
		/// </summary>
		/// <param name="tool">
		/// Tool.<BR/>
		/// (Das Tool)
		/// </param>
        public CursorMeasuring(Tool tool) : base(tool)
        {
            font = new Font("Arial", 12);
		}

		/// <summary>
		/// Dispose method for cleanup.<BR/>
		/// (Dispose-Methode zur Bereinigung)
		/// </summary>
		/// <param name="disposing">
		/// Disposing.<BR/>
		/// (Disposing)
		/// </param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // The flag makes sure the font is released only once, even if Dispose runs more
                // than once.
                if (!disposed)
                {
                    if (disposing)
                    {
                        // Gib andere geschützte Ressourcen frei
                        if (font != null)
                            font.Dispose();
                    }
                }
                disposed = true;
            }
            finally
            {
                // The finally block makes sure the base cleanup still runs if releasing the font
                // throws.
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Zeichnet die Maßkette.<BR/>
        /// (Draws the measuring chain.)
        /// </summary>
        /// <param name="graphics">
        /// Dient zum Zeichnen.<BR/>
        /// (Used for drawing.)
        /// </param>
        /// <param name="viewMap">
        /// ViewMap.<BR/>
        /// (ViewMap)
        /// </param>
        /// <param name="point">
        /// Position des Cursors in Weltkoordinaten.<BR/>
        /// (Position of the cursor in world coordinates.)
        /// </param>
        public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
        {
            base.Draw(graphics, viewMap, point);

			MeasuringTool tool = Tool as MeasuringTool;
			if (tool == null) return;
            // Feedback is drawn only in views that share the ViewMan of the view where the
            // measurement started.
            if (viewMap.ViewMan != tool.StartViewMap?.ViewMan) return;

            // Schrift zeichnen klappt im 3D-Raum nicht --> Abbruch
            ViewMap2D viewMap2D = viewMap as ViewMap2D;
            // Text cannot be drawn in 3D views, so feedback is limited to 2D view maps.
            if (viewMap2D == null) return;

            // With no fixed point yet there is nothing to stretch to the cursor.
            if (tool.Count < 1) return;

            switch (tool.Type)
            {
                case MeasuringType.Distance:
                    // The rubber line is shown only while the first point is set. After the second
                    // point the tool inserts the measurement and resets its count to 0.
                    if (tool.Count != 1) break;
                    DrawMeasuringLine(graphics, viewMap2D, tool.StartPoint, point);
                    break;
                // The start point is projected onto the snapped line. Example: snap line from
                // (0,0) to (10,0), cursor (3,4), Direction (0,1) gives the foot point (3,0) and a
                // measured length of 4.
                case MeasuringType.LinePoint:
                    // 1. Punkt := snapLine mit startPunktLOT
                    if (tool.Count == 1 && tool.SnapLine != null)
                    {
                        // The intersection is computed in ViewMan coordinates, between the snapped
                        // line and a line through the cursor along Direction.
                        Vector2 SnapLineStart = viewMap2D.WCtoViewManC(tool.SnapLine.p1);
                        Vector2 SnapLineEnd = viewMap2D.WCtoViewManC(tool.SnapLine.p2);
                        Vector2 StartPoint = viewMap2D.WCtoViewManC(point);
                        Vector2 EndPoint = viewMap2D.WCtoViewManC(point + tool.Direction);

                        Intersection2.LineIntersectionResult result = Intersection2.IntersectionTwoLines(SnapLineStart, SnapLineEnd, StartPoint, EndPoint);
                        // A line parallel to the snap line gives no hit. Then nothing is drawn and
                        // StartPoint keeps its previous value.
                        if (result.Hit)
                        {
                            // This writes back to the tool on every redraw, so the measurement
                            // inserted later starts at the current foot point.
                            tool.StartPoint = viewMap2D.ViewManCtoWC(result.IntersectionPoint);
                            DrawMeasuringLine(graphics, viewMap2D, tool.StartPoint, point);
                        }
                    }
                    break;
            }
        }

		/// <summary>
		/// Prepares the continuous feedback for the second point.<BR/>
        /// (Bereitet die Rückmeldung für den zweiten Punkt vor.)
		/// </summary>
		/// <param name="g">
		/// Graphics used.<BR/>
        /// (Verwendete Graphics.)
		/// </param>
		/// <param name="viewMap">
		/// The ViewMap.
		/// </param>
        /// <param name="p1">
        /// First point.<BR/>
        /// (Erster Punkt)
        /// </param>
        /// <param name="p2">
        /// Second point.<BR/>
        /// (Zweiter Punkt)
        /// </param>
        private void DrawMeasuringLine(Graphics g, ViewMap2D viewMap, Vector3 p1, Vector3 p2)
        {
            // The measuring line is drawn only for 2D ViewMans.
            if (!(viewMap.ViewMan is ViewMan2D)) return;

            // The graphics state is saved here and restored in finally, so settings changed by the
            // arrow and text drawing do not leak into later drawing.
            GraphicsState state = g.Save();

            try
            {
                Point from = viewMap.WCtoDC(p1);
                Point to = viewMap.WCtoDC(p2);

                // die Geraden (dünn)
                g.DrawLine(Pens.Black, from, to);

                DrawArrows2D(viewMap, g, new Line3(p1, p2), Brushes.Blue, 12, false, true);

                DrawMeasureText(viewMap, g, new Line3(p1, p2), font, Brushes.Black, true, false);
            }
            finally
            {
                g.Restore(state);
            }
        }

    }
}
