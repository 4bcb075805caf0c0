/*
 * Draws the cursor for an angle-measuring tool in the 2D view where the tool started. With no
 * start point it shows a cross-wire. With one point it shows a rubber line. With two points it
 * draws a cross, two equal-length legs from the start point, an arc between them, the angle as
 * text and blue arrowheads on both legs. Draw reads the tool's points again on each call, and
 * passes the simpler shapes to the base class after setting cursorType. The font made in the
 * constructor is used by DrawAngleText and released in Dispose.
 */
using Brivelin.CyCore.Tools;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyUtil;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Brivelin.CyCore.Cursors
{
  public class CursorAngle : CursorStandard
  {
    #region Construction/Destruction

    /// <summary>
    /// Starts as CursorType.None; Draw reassigns cursorType on each call to match how many points
    /// the tool holds. The font created here belongs to this cursor and is disposed in Dispose.
    /// </summary>
    public CursorAngle(Tool tool) : base(tool, CursorType.None)
    {
      font = new Font("Arial", 12.0f);
    }
    #endregion // Construction/Destruction

    #region Public methods

    public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
    {
      if (graphics == null || viewMap == null || point == null)
      {
        return;
      }
      // Draws only in the view map where the tool started; any other view gets nothing from this
      // cursor.
      if (viewMap != tool.StartViewMap)
      {
        return;
      }
      Point screenPoint = viewMap.WCtoDC(point);
      ViewMap2D viewMap2D = viewMap as ViewMap2D;
      if (viewMap2D == null)
      {
        return;
      }
      if (viewMap2D.ViewMan2D == null)
      {
        return;
      }
      ToolAngle toolAngle = tool as ToolAngle;
      if (toolAngle != null)
      {
        if (toolAngle.StartPoint == null)
        {
          cursorType = CursorType.CrossWire;
          base.Draw(graphics, viewMap, point);
        }
        // A count of 1 gives the rubber line and 2 gives the full angle figure; any other count
        // draws nothing beyond the possible cross-wire above.
        int count = toolAngle.Points.Count;
        switch (count)
        {
          case 1:
            cursorType = CursorType.RubberLine;
            base.Draw(graphics, viewMap, point);
            break;
          case 2:
            {
              Vector2 vangle = viewMap2D.WCtoViewM(point);

              BView2D view2D = viewMap2D.ViewFoil as BView2D;
              if (view2D != null)
              {
                Line2 line1;
                Line2 line2;
                double angle;
                // Draw Cursor
                using (Cursor.GdiXorDrawing gdiDrawing = new Cursor.GdiXorDrawing(graphics, lineWidth, lineColor))
                {
                  // Draws a cross with 10-pixel arms around the cursor in XOR mode; the using
                  // block disposes the XOR helper once the cross, legs and arc are drawn.
                  Point cSPoint1 = new Point(screenPoint.X, screenPoint.Y - 10);
                  Point cSPoint2 = new Point(screenPoint.X, screenPoint.Y + 10);

                  gdiDrawing.DrawLine(cSPoint1, cSPoint2);

                  cSPoint1.X = screenPoint.X - 10;
                  cSPoint1.Y = screenPoint.Y;

                  cSPoint2.X = screenPoint.X + 10;
                  cSPoint2.Y = screenPoint.Y;

                  gdiDrawing.DrawLine(cSPoint1, cSPoint2);

                  // Get Angle Graphics Elements

                  Vector2 vPoint0 = viewMap2D.WCtoViewM(toolAngle.StartPoint);
                  // The reference leg runs from Points[0] to Points[1]; lineReal starts at the
                  // same point and ends at the cursor, so the two lines share a vertex.
                  Line3 lineFoil = new Line3(toolAngle.Points[0].x, toolAngle.Points[0].y, toolAngle.Points[0].z, toolAngle.Points[1].x, toolAngle.Points[1].y, toolAngle.Points[1].z);
                  Line3 lineReal = new Line3(lineFoil.p1.x, lineFoil.p1.y, lineFoil.p1.z, point.x, point.y, point.z);
                  ViewManSection viewManSec = viewMap.ViewMan as ViewManSection;
                  if (viewManSec != null)
                  {
                    // Transform into section coordinates
                    lineFoil.Transform(viewManSec.Transform.Inverse());
                    // Both lines are moved back into section coordinates by the inverse section
                    // transform, so that their Angle values are measured in the section plane.
                    lineReal.Transform(viewManSec.Transform.Inverse());
                  }
                  // Equals lineReal.Angle minus lineFoil.Angle; for example, a reference leg at
                  // 0.524 rad and a cursor leg at 1.571 rad give 1.047. A negative result is
                  // wrapped later in DrawAngleText.
                  angle = -(lineFoil.Angle - lineReal.Angle);

                  Point eC0 = viewMap2D.ViewManCtoDC(vPoint0);
                  // Points[1] goes through WCtoViewM only in section views; otherwise its
                  // coordinates are used directly as a Vector2.
                  Point sP2 = viewMap2D.ViewManCtoDC(view2D.IsSectionView ? 
                                                     viewMap2D.WCtoViewM(toolAngle.Points[1]) : new Vector2(toolAngle.Points[1]));
                  line1 = new Line2(new Vector2(eC0.X, eC0.Y), new Vector2(sP2.X, sP2.Y));
                  Point eP1 = viewMap2D.ViewManCtoDC(vangle);
                  line2 = new Line2(new Vector2(eC0.X, eC0.Y), new Vector2(eP1.X, eP1.Y));
                  // Scale to the angular lines
                  if (line1.Length > 0.0)
                  {
                    // Stretches line1 by the difference in screen length so both legs end up
                    // equally long; e.g. 80 px and 120 px gives an extension of 40. A zero-length
                    // line1 is skipped because it has no direction.
                    line1.Extend(0, line2.Length - line1.Length);
                    line1.p2.x = Util.RoundToInt(line1.p2.x);
                    line1.p2.y = Util.RoundToInt(line1.p2.y);
                  }
                  // Casting truncates the leg ends back to whole device pixels for GDI drawing.
                  eC0 = new Point((int)(line1.p1.x), (int)(line1.p1.y));
                  sP2 = new Point((int)(line1.p2.x), (int)(line1.p2.y));

                  // Draw angle graphics elements
                  // Line1
                  gdiDrawing.DrawLine(eC0, sP2);
                  double distance = vPoint0.GetDistanceTo(vangle);
                  // Line2
                  gdiDrawing.DrawLine(eC0, eP1);
                  // Draw Arc
                  Circle2 circle = new Circle2(vPoint0, distance * 0.25);
                  Vector2 C1, C2;
                  // The circle is centred on the start point with a quarter of the start-to-cursor
                  // distance as radius; its corners, converted to device points, bound the arc
                  // that runs between the leg ends sP2 and eP1.
                  circle.GetCorners(out C1, out C2);
                  Point _C1 = viewMap2D.ViewManCtoDC(C1);
                  Point _C2 = viewMap2D.ViewManCtoDC(C2);
                  Point _eP1 = eP1;
                  Point _sP2 = sP2;
                  gdiDrawing.DrawArc(_C1, _C2, _sP2, _eP1);
                }
                // Draw elements in view map
                DrawAngleText(graphics, line1, line2, angle);
                // Draw Line1 Arrow
                // Get Size
                Vector2 temp0 = viewMap2D.DCtoViewManC(new Point(0, 0));
                // The arrow length is 12 device pixels expressed in view-manager units, taken from
                // the x difference of two converted points; the half-width is 0.4 of that, about
                // 4.8 pixels.
                double arrowAL = viewMap2D.DCtoViewManC(new Point(12, 0)).x - temp0.x;
                double arrowLAL = arrowAL * 0.4;
                // Start Points
                Vector2 l1_sP = viewMap2D.DCtoViewManC(new Point((int)(line1.p1.x), (int)(line1.p1.y)));
                Vector2 l1_eP = viewMap2D.DCtoViewManC(new Point((int)(line1.p2.x), (int)(line1.p2.y)));
                // vector director
                Vector2 l1_vI = l1_eP.SubtractNormalized(l1_sP);
                // pX lies one arrow length back from the tip along the leg; the two perpendicular
                // offsets from pX give the base corners of the triangle.
                Vector2 pX = l1_eP.AddedToPoint(arrowAL, l1_vI.Inverted());
                Vector2 leftP = pX.AddedToPoint(arrowLAL, l1_vI.Perpendiculared());
                Vector2 rightP = pX.AddedToPoint(arrowLAL, l1_vI.PerpendicularedRight());
                // Convert to device
                Point __l1_eP = viewMap2D.ViewManCtoDC(l1_eP);
                Point temp1 = viewMap2D.ViewManCtoDC(leftP);
                Point temp2 = viewMap2D.ViewManCtoDC(rightP);
                Point[] pointArray = new Point[3];
                pointArray[0] = __l1_eP;
                pointArray[1] = temp1;
                pointArray[2] = temp2;
                // Filled with the plain Graphics object, outside the XOR block, as is the angle
                // text.
                graphics.FillPolygon(Brushes.Blue, pointArray);

                // Drsw Line 2 Arrow
                // Get Size
                temp0 = viewMap2D.DCtoViewManC(new Point(0, 0));
                // Repeats the arrowhead steps for line2, whose tip is at the cursor.
                arrowAL = viewMap2D.DCtoViewManC(new Point(12, 0)).x - temp0.x;
                arrowLAL = arrowAL * 0.4;
                // Start Points
                Vector2 l2_sP = viewMap2D.DCtoViewManC(new Point((int)(line2.p1.x), (int)(line2.p1.y)));
                Vector2 l2_eP = viewMap2D.DCtoViewManC(new Point((int)(line2.p2.x), (int)(line2.p2.y)));
                // vector director
                Vector2 l2_vI = l2_eP.SubtractNormalized(l2_sP);
                pX = l2_eP.AddedToPoint(arrowAL, l2_vI.Inverted());
                leftP = pX.AddedToPoint(arrowLAL, l2_vI.Perpendiculared());
                rightP = pX.AddedToPoint(arrowLAL, l2_vI.PerpendicularedRight());
                // Convert to device
                __l1_eP = viewMap2D.ViewManCtoDC(l2_eP);
                temp1 = viewMap2D.ViewManCtoDC(leftP);
                temp2 = viewMap2D.ViewManCtoDC(rightP);
                pointArray = new Point[3];
                pointArray[0] = __l1_eP;
                pointArray[1] = temp1;
                pointArray[2] = temp2;
                graphics.FillPolygon(Brushes.Blue, pointArray);
              }
            break;
            }
        }
      }
    }

    /// <summary>
    /// Left empty, so this cursor draws nothing in 3D.
    /// </summary>
    public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
    {
    }
    #endregion //Public Methods

    #region Protected methods

    protected override void Dispose(bool disposing)
    {
      try
      {
        // The disposed flag makes repeated calls release the font only once.
        if (!disposed)
        {
          if (disposing)
          {
            if (font != null)
            {
              font.Dispose();
            }

          }
        }
        disposed = true;
      }
      finally
      {
        // Calling the base in finally lets its cleanup run even if releasing the font throws.
        base.Dispose(disposing);
      }



    }

    /// <summary>
    /// Writes the angle label at the midpoint of the two leg ends, with its top edge on that point.
    /// </summary>
    protected void DrawAngleText(Graphics graphics, Line2 line, Line2 line2, double ang)
    {
      // convert
      if (ang < 0.0)
      {
        // Wraps negative angles into 0 to 2π; for example, -π/2 becomes 3π/2.
        ang = ang + (2.0 * Math.PI);
      }
      Vector2 cPoint = line.p2.MidPoint(line2.p2);
      // If the unit at index 2 is null, the raw radian value is printed unchanged next to the
      // degree sign.
      Unit degUnit = Application.Settings.Unit.Units[2];
      // convert to degrees
      double dAngle = (degUnit != null) ? degUnit.GetPresentationValue(ang) : ang;
      // One decimal place: 59.96 becomes "60.0 °".
      string text = string.Format("{0:F1} {1}", dAngle, "°");
      Point strPPoint = new Point((int)(cPoint.x), (int)(cPoint.y));
      // Alignment is at the top
      StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
      stringFormat.LineAlignment = StringAlignment.Near;
      graphics.DrawString(text, font, Brushes.Black, strPPoint.X, strPPoint.Y, stringFormat);
    }
    #endregion // Protected methods

    #region Private members

    /// <summary>
    /// Set on the first Dispose call so later calls skip the font release.
    /// </summary>
    private bool disposed;

    #endregion Private members

    #region Protected Membres
    /// <summary>
    /// Created in the constructor and used for the angle text; this class disposes it.
    /// </summary>
    protected Font font;
    #endregion // Protected Membres
  }
}
