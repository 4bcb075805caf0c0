/*
 * Previews an angle measurement in a 2D view as a rubber-band cursor. Draw picks what to show from
 * the angle tool's points: a crosswire while there is no start point, a rubber line after one
 * point, and with two points a full preview. That preview has a small cross, two legs from the
 * start point, an arc, the angle text from DrawAngleText and a filled arrowhead on each leg. The
 * cross, legs and arc go through XOR drawing, while the arrowheads and text are painted normally.
 * The font made in the constructor is shared with DrawAngleText and released in Dispose.
 */
using System;
using System.Drawing;

using Cad.CyCore.Tools;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;


namespace Cad.CyCore.Cursors {
  public class CursorAngle : CursorStandard {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="CursorAngle"/> class.
    /// </summary>
    /// <param name="tool">The tool.</param>
    public CursorAngle( Tool tool )
      : base( tool, CursorType.None ) {
      font = new Font( "Arial", 12 );
    }
    #endregion

    #region Methods

    /// <summary>
    /// Draws the specified graphics.
    /// </summary>
    /// <param name="graphics">The graphics.</param>
    /// <param name="viewMap">The view map.</param>
    /// <param name="point">The point.</param>
    public override void Draw( Graphics graphics, IViewMapGeo viewMap, Vector3 point ) {
      if ( graphics == null || viewMap == null || point == null ) {
        return;
      }
      // Only the view in which the tool was started gets the preview; every other view draws
      // nothing.
      if ( viewMap != tool.StartViewMap ) {
        return;
      }
      Point dcCursorPoint = viewMap.WCtoDC( point );
      ViewMap2D viewMap2D = viewMap as ViewMap2D;
      if ( viewMap2D == null ) {
        return;
      }
      if ( viewMap2D.ViewMan2D == null ) {
        return;
      }
      ToolAngle angleTool = tool as ToolAngle;
      if ( angleTool != null ) {
        // Without a start point the crosswire is drawn, and the code still falls through to the
        // point-count switch below.
        if ( angleTool.StartPoint == null ) {
          cursorType = CursorType.CrossWire;
          base.Draw( graphics, viewMap, point );
        }
        int pointCount = angleTool.Points.Count;
        // One picked point shows a rubber line, exactly two show the angle preview, and any other
        // count draws nothing more.
        switch ( pointCount ) {
          case 1:
            cursorType = CursorType.RubberLine;
            base.Draw( graphics, viewMap, point );
            return;
          case 2:
            break;
          default:
            return;

        }
        Vector2 cursorPointViewManC = viewMap2D.WCtoViewManC( point );
        BView2D b2 = viewMap2D.ViewFoil as BView2D;
        if ( b2 != null ) {
          Line2 line, line2;
          double ang;
          using ( GdiXorDrawing xorDrawing = new GdiXorDrawing( graphics, lineWidth, lineColor ) ) {
            // The cross is two 20-pixel strokes centred on the cursor in device coordinates.
            Point d = new Point( dcCursorPoint.X, dcCursorPoint.Y - 10 ), dP2 = new Point( dcCursorPoint.X, dcCursorPoint.Y + 10 );
            xorDrawing.DrawLine( d, dP2 );
            d.X = dcCursorPoint.X - 10;
            d.Y = dcCursorPoint.Y;
            dP2.X = dcCursorPoint.X + 10;
            dP2.Y = dcCursorPoint.Y;
            xorDrawing.DrawLine( d, dP2 );
            Vector2 startPointViewManC = viewMap2D.WCtoViewManC( angleTool.StartPoint );
            Line3 l3 = new Line3( angleTool.Points[ 0 ].x, angleTool.Points[ 0 ].y, angleTool.Points[ 0 ].z, angleTool.Points[ 1 ].x, angleTool.Points[ 1 ].y, angleTool.Points[ 1 ].z );
            Line3 l3W = new Line3( l3.p1.x, l3.p1.y, l3.p1.z, point.x, point.y, point.z );

            // In a section view both lines are taken back through the inverse section transform,
            // so the angle is measured in the section's untransformed coordinates.
            ViewManSection manSection = viewMap.ViewMan as ViewManSection;
            if ( manSection != null ) {
              l3.Transform( manSection.Transform.Inverse() );
              l3W.Transform( manSection.Transform.Inverse() );
            }
            // Both lines start at the first picked point, so this equals the cursor line's angle
            // minus the reference line's angle.
            ang = -( l3.Angle - l3W.Angle );

            Point dcP1 = viewMap2D.ViewManCtoDC( startPointViewManC );
            // For a non-section view the second point is used as it stands, taken as already being
            // in view-manager coordinates.
            Point dcP2 = viewMap2D.ViewManCtoDC( b2.IsSectionView ? viewMap2D.WCtoViewManC( angleTool.Points[ 1 ] ) : new Vector2( angleTool.Points[ 1 ] ) );
            line = new Line2( new Vector2( dcP1.X, dcP1.Y ), new Vector2( dcP2.X, dcP2.Y ) );
            Point dcCursorPointVM = viewMap2D.ViewManCtoDC( cursorPointViewManC );
            line2 = new Line2( new Vector2( dcP1.X, dcP1.Y ), new Vector2( dcCursorPointVM.X, dcCursorPointVM.Y));
            // The reference leg is stretched or shrunk at its far end to match the cursor leg's
            // length, so both arrows sit the same distance from the start. For example, an
            // 80-pixel reference leg and a 50-pixel cursor leg give Extend(0, -30). A zero-length
            // reference line is left unchanged.
            if ( line.Length > 0 ) {
              line.Extend( 0, line2.Length - line.Length);

              line.p2.x = Util.RoundToInt( line.p2.x );
              line.p2.y = Util.RoundToInt( line.p2.y );
            }
            dcP1 = new Point( ( int ) line.p1.x, ( int ) line.p1.y );
            dcP2 = new Point( ( int ) line.p2.x, ( int ) line.p2.y );

            xorDrawing.DrawLine( dcP1, dcP2 );
            // The arc radius is a quarter of the start-to-cursor distance in view-manager units.
            // The circle's corners give the arc's bounding square, and the two leg ends mark where
            // the arc starts and stops.
            double radius = startPointViewManC.GetDistanceTo( cursorPointViewManC );
            xorDrawing.DrawLine( dcP1, dcCursorPointVM );
            Vector2 circ1, circ2;
            Circle2 circle = new Circle2( startPointViewManC, radius * 0.25 );
            circle.GetCorners( out circ1, out circ2 );
            Point circDc1 = viewMap2D.ViewManCtoDC( circ1 );
            Point circDc2 = viewMap2D.ViewManCtoDC( circ2 );
            
            xorDrawing.DrawArc( circDc1, circDc2, dcP2, dcCursorPointVM);
          }
          DrawAngleText( graphics, line, line2, ang );
          Vector2 dc0 = viewMap2D.DCtoViewManC( new Point(0,0));
          // defSize is the view-manager width of 12 device pixels, so the arrowhead keeps the same
          // on-screen size at any zoom; its half-width is 0.4 of that, about 4.8 pixels.
          double defSize = viewMap2D.DCtoViewManC(new Point(12,0)).x-dc0.x;
          double p2P3 = 0.4 * defSize;
          Vector2 p1 = viewMap2D.DCtoViewManC( new Point((int)line.p1.x, (int)line.p1.y) );
          Vector2 p2 = viewMap2D.DCtoViewManC(new Point((int)line.p2.x, (int)line.p2.y));
          // The tip is the leg's end, the base centre lies defSize back along the leg, and the two
          // base corners are offset to either side of that centre.
          Vector2 direction = p2.SubtractNormalized(p1);

          Vector2 point2 = p2.AddedToPoint( defSize, direction.Inverted());

          Vector2 point1 = point2.AddedToPoint( p2P3, direction.Perpendiculared() );
          Vector2 point3 = point2.AddedToPoint( p2P3, direction.PerpendicularedRight() );
          Point dc1 = viewMap2D.ViewManCtoDC( p2 );
          Point dc2 = viewMap2D.ViewManCtoDC( point1 );
          Point dc3 = viewMap2D.ViewManCtoDC( point3 );
          Point[] dc = new Point[ 3];
          dc[ 0]= dc1;
          dc[ 1]= dc2;
          dc[ 2]= dc3;

          graphics.FillPolygon(Brushes.Blue, dc );

          // The same arrowhead is built again for the cursor leg.
          dc0 = viewMap2D.DCtoViewManC(new Point(0,0));
          defSize = viewMap2D.DCtoViewManC( new Point( 12, 0 ) ).x - dc0.x;
          p2P3 = 0.4 * defSize;
          p1 = viewMap2D.DCtoViewManC( new Point( ( int ) line2.p1.x, ( int ) line2.p1.y ) );
          p2 = viewMap2D.DCtoViewManC( new Point( ( int ) line2.p2.x, ( int ) line2.p2.y ) );
          direction = p2.SubtractNormalized( p1 );

          point2 = p2.AddedToPoint( defSize, direction.Inverted() );

          point1 = point2.AddedToPoint( p2P3, direction.Perpendiculared() );
          point3 = point2.AddedToPoint( p2P3, direction.PerpendicularedRight() );
          dc1 = viewMap2D.ViewManCtoDC( p2 );
          dc2 = viewMap2D.ViewManCtoDC( point1 );
          dc3 = viewMap2D.ViewManCtoDC( point3 );
          dc = new Point[ 3 ];
          dc[ 0 ] = dc1;
          dc[ 1 ] = dc2;
          dc[ 2 ] = dc3;

          graphics.FillPolygon( Brushes.Blue, dc );
        }
        
      }
    }

    /// <summary>
    /// Nothing is drawn for this cursor in 3D views.
    /// </summary>
    public override void Draw3D( IViewMapGeo viewMap, Vector3 point ) {
    }

    #endregion

    #region Destructor

    private bool disposedValue;

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    /// <param name="disposing">
    /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
    /// </param>
    protected override void Dispose( bool disposing ) {
      // The font is disposed at most once, and the base class is still released if that throws.
      try {
        if ( !disposedValue ) {
          if ( disposing ) {
            if ( font != null ) 
              font.Dispose();
          }

          disposedValue = true;
        }
      }
      finally {
        base.Dispose( disposing );
      }
    }

    #endregion
    protected Font font;
    /// <summary>
    /// Writes the angle next to the two leg ends, placed at their midpoint in device coordinates.
    /// </summary>
    protected void DrawAngleText( Graphics graphics, Line2 line, Line2 line2, double ang ) {
      // A negative angle is moved into the positive range; for example, -π/2 becomes 3π/2.
      if ( ang < 0 ) {
        ang += ( 2 * Math.PI );
      }
      Vector2 mp = line.p2.MidPoint( line2.p2 );
      // The third configured unit converts the radian value for display; if that unit is missing,
      // the raw radians are shown.
      Unit unit = Application.Settings.Unit.Units[ 2 ];
      double angle;
      if ( unit != null ) {
        angle = unit.GetPresentationValue( ang );
      }
      else {
        angle = ang;
      }

      // The value is shown with one decimal place and a degree sign, for example "45.0 °".
      string s = string.Format( "{0:F1} {1}", angle, "°" );
      Point dc2 = new Point( ( int ) mp.x, ( int )mp.y);
      StringFormat stringFormat;
      stringFormat = new StringFormat( StringFormat.GenericTypographic );
      stringFormat.LineAlignment = StringAlignment.Near;
      graphics.DrawString( s, font, Brushes.Black, dc2.X, dc2.Y, stringFormat );
    }

  }
}
