/*
 * Previews a mirror axis across a snapped polygon. CacheEdgeMidPoints must run after the tool
 * snaps a polygon: it stores the midpoints of two pairs of opposite sides, and until it has run,
 * Draw shows the standard cursor instead. Draw then chooses one pair from the direction of the
 * pointer. DrawAxis draws the line through that pair, extended on screen, and writes the matching
 * axis vector back into the tool.
 */
using System.Drawing;

using Cad.CyCore.Tools;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyUtil;


namespace Cad.CyCore.Cursors {
  public class CursorMirror : CursorStandard {
    public CursorMirror( Tool tool, CursorType cursorType ) : base( tool, cursorType ) {
    }
    #region Methods

    public override void Draw( Graphics graphics, IViewMapGeo viewMap, Vector3 point ) {
      ToolMirror t= Tool as ToolMirror;
      if ( t != null ) {
        // Until a polygon is snapped and CacheEdgeMidPoints has set the corner, fall back to the
        // standard cursor.
        if ( t.SnappedPoly == null || cornerPoint == null ) {
          base.Draw( graphics, viewMap, point );
          return;
        }
        ViewMap2D viewMap2D = viewMap as ViewMap2D;

        // The rubber line runs from the centre of the first axis candidate to the pointer, and its
        // slope picks which of the two axes to show. The midpoints are view-manager coordinates,
        // so the world pointer is taken into them too.
        Line2 axisLine = new Line2( firstEdgeMidPoint, firstOppositeEdgeMidPoint );
        Vector2 mid = axisLine.CreateCollinearPoint( axisLine.Length/2 );
        axisLine.p1.CopyValuesFrom( mid );
        Vector2 pointViewMan = viewMap2D.WCtoViewManC( point );
        axisLine.p2.x = pointViewMan.x;
        axisLine.p2.y = pointViewMan.y;

        // A rubber line steeper than 45 degrees (slope above 1 or below -1) selects the first
        // pair, and otherwise the second pair is used. For example, slope 2 picks the first pair
        // and slope 0.5 the second.
        if ( axisLine.Slope > 1 || ( axisLine.Slope < 0 && axisLine.Slope < -1 ) ) {
          DrawAxis( t, graphics, viewMap2D, firstEdgeMidPoint, firstOppositeEdgeMidPoint );
        }
        else {
          DrawAxis( t, graphics, viewMap2D, secondOppositeEdgeMidPoint, secondEdgeMidPoint );
        }
      }
    }

    private void DrawAxis( ToolMirror t, Graphics graphics, ViewMap2D viewMap2D, Vector2 point1, Vector2 point2 ) {
      t.Axis.x = t.Axis.y = t.Axis.z = 0;
      Point p1 = viewMap2D.ViewManCtoDC( point1 );
      Point p2 = viewMap2D.ViewManCtoDC( point2 );
      Line2 axisLine = new Line2( p1.X, p1.Y, p2.X, p2.Y );
      // The tool's axis is the unit vector perpendicular to the line between the two midpoints,
      // not the direction of that line itself.
      Vector2 axisVec = new Vector2( (point1 ) - ( point2 ) ).Normalized();
      axisVec.Perpendicular();
      t.Axis = new Vector3( axisVec );
      // The line is lengthened by 100 at each end in device units, so the drawn axis reaches past
      // the midpoints.
      axisLine.Extend( 100, 100 );
      p1.X = Util.RoundToInt( axisLine.p1.x);
      p1.Y = Util.RoundToInt( axisLine.p1.y );
      p2.X = Util.RoundToInt( axisLine.p2.x );
      p2.Y = Util.RoundToInt( axisLine.p2.y );

      using ( GdiXorDrawing xorDrawing= new GdiXorDrawing( graphics, lineWidth, lineColor ) ) {
        xorDrawing.DrawLine( p1, p2 );
      }

    }

    Vector2 firstEdgeMidPoint;
    Vector2 cornerPoint;
    Vector2 firstOppositeEdgeMidPoint;
    Vector2 secondEdgeMidPoint;
    Vector2 secondOppositeEdgeMidPoint;
    internal void CacheEdgeMidPoints() {
      Poly2 p = new Poly2(
        ( Tool  as ToolMirror).SnappedPoly );
      // Counter-clockwise winding fixes the walk order that names the neighbouring corners below.
      p.Winding = Util.WindingRule.CounterClockwise;

      Vector2 nextPoint, oppositePoint, previousPoint;
      // For a rectangle the lowest-Y corner is the start, and the next three points in order
      // become next, opposite and previous, wrapping to index 0 at the end. For example, with four
      // points and the corner at index 2, these are indices 3, 0 and 1.
      if (p.IsRectangle) {
        cornerPoint = p.GetPointMin(Util.AxisType.AxisY );
        int index = p.Points.IndexOf( cornerPoint );
        int nextIndex = index + 1;
        index += (nextIndex==p.Points.Count) ? -index : 1;
        nextPoint = p.Points[index];
        nextIndex= index + 1;
        index += ( nextIndex == p.Points.Count ) ? -index : 1;
        oppositePoint = p.Points[ index];
        nextIndex = index + 1;
        index += ( nextIndex == p.Points.Count ) ? -index : 1;
        previousPoint = p.Points[ index];
      }
      else {
        // Any other shape uses its bounding box: min and max act as two opposite corners, and
        // (min.x, max.y) and (max.x, min.y) are the other two.
        BBox2 bBox = p.GetBBox();
        previousPoint = bBox.min;
        nextPoint = bBox.max;
        cornerPoint = new Vector2( previousPoint.x, nextPoint.y );
        oppositePoint = new Vector2( nextPoint.x, previousPoint.y );

      }

      // Each pair joins the midpoints of two opposite sides. In the bounding-box case, the first
      // pair is the midpoints of the sides at min.x and max.x, and the second is the midpoints of
      // the sides at min.y and max.y.
      firstEdgeMidPoint = previousPoint.MidPoint(cornerPoint);
      firstOppositeEdgeMidPoint = oppositePoint.MidPoint(nextPoint);
      secondEdgeMidPoint = nextPoint.MidPoint(cornerPoint);
      secondOppositeEdgeMidPoint = oppositePoint.MidPoint(previousPoint);

    }
    #endregion Methods
  }
}
