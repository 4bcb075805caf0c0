/*
 * Lets the user reshape a polygon or rectangle by typing lengths. The constructor adds one numeric
 * editor to the active view for each polygon side, or two for a rectangle's left and bottom sides,
 * each centred on its side; an editor's position in the list is its segment index. Entering an
 * editor makes its side the tool's reshape line. Draw then paints one or two green triangles on
 * that line, showing whether the typed length grows or shrinks the side. SetGeoData moves the
 * editors after the geometry changes, and Dispose takes them off the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Cad.CyCore.Tools;
using Cad.CyGUI.Controls;
using Cad.CyMath;
using Cad.CyMath.Geo3D;


namespace Cad.CyCore.Cursors {
  internal class NumericReshapeToolCursor : Cursor {
    private readonly int c_cursorSize;
    private readonly List<NumericReshapeToolEditor> editors = new List<NumericReshapeToolEditor>();
    private ToolReshapeObjectNumeric t;
    public NumericReshapeToolCursor( Tool tool, int selectionRadius ) : base( tool ) {
      t= tool as ToolReshapeObjectNumeric;

      c_cursorSize = selectionRadius;
      if ( t != null ) {
        IReshapeable r = t.Reshapeable;
        if ( r != null && r.IsReshapeableNumeric ) {
          Poly3 poly = r.GeometricData as Poly3;
          if ( poly != null ) {
            for ( int i = 0; i < poly.Points.Count; i++ ) {
              // The last side closes the polygon, running from the final point back to the first.
              Line3 line= new Line3( poly.Points[i], (i<poly.Points.Count-1)?poly.Points[i+1]:poly.Points[0]);
              CreateEditor( line, i );
            }
          }
          else {
            Rect3 rect = r.GeometricData as Rect3;
            if ( rect != null ) {
              Line3 offsetLine = new Line3( rect.leftBottom, rect.leftTop );
              CreateEditor( offsetLine, 0);
              offsetLine = new Line3( rect.leftBottom, rect.RightBottom );
              CreateEditor( offsetLine, 1 );

            }
          }
        }
        // -1 means no side has been chosen yet, so entering any editor, even segment 0, counts as
        // a change.
        t.SegmentIndex= -1;
      }
    }

    private void t_PreviewKeyDown( object sender, PreviewKeyDownEventArgs e ) {
      if ( e.KeyCode == Keys.Escape ) {
        t.Finish( true );
        return;
      }
      // Any other view key only repositions the editors, and typed values are kept because
      // setInputValues is false.
      SetGeoData( t.Reshapeable.GeometricData, false );

    }

    private void editor_MouseLeave( object sender, EventArgs e ) {
      // Focus returns to the view when the pointer leaves an editor.
      Application.ActiveView.ViewMap.ViewForm.Focus();
    }

    internal List<NumericReshapeToolEditor> Editors {
      get {
        return editors;
      }
    }

    public override void Draw( Graphics graphics, IViewMapGeo viewMap, Vector3 point ) {
      t = tool as ToolReshapeObjectNumeric;
      if ( t == null || t.ReshapeLine == null ) {
        return;
      }

      Lines3D.Clear();

      Line3 refLine = new Line3( t.ReshapeLine );

      // The editor of the side's first point supplies the typed length; if it matches the current
      // length within 1e-05, there is nothing to preview.
      NumericReshapeToolEditor editor = editors[ t.SelectedPoints[ 0 ] ];
      if ( Math.Abs( editor.Value - refLine.Length ) < 1e-05 ) {
        return;
      }
      // The triangle size is the world length of selectionRadius device pixels, so it stays the
      // same size on screen at any zoom.
      Line3 dcLine = new Line3( viewMap.DCtoWC( new Point( 0, 0 ) ),
                                viewMap.DCtoWC( new Point( 0, c_cursorSize ) ) );
      double length = dcLine.Length;
      // A shorter typed value negates the size, which puts the triangle's tip inside the side's
      // end so it points inward; a longer value makes it point outward.
      if ( editor.Value < refLine.Length ) {
        length *= -1;
      }

      Poly3 cursorPolygon = new Poly3();
      // The tip comes from the side extended by the size at both ends, and the two base corners
      // come from the parallels offset by the size to either side.
      refLine.Extend( length, length );
      Line3 refLine1 = t.ReshapeLine.CreateParallel( length );
      Line3 refLine2 = t.ReshapeLine.CreateParallel( -length );
      Vector3 perpendicularPoint = t.ReshapeLine.PerpendicularPoint( point );
      // The pointer is projected onto the side, and the projection is clamped to the nearer
      // endpoint when it falls outside the side.
      if ( !t.ReshapeLine.OnLineSegment( perpendicularPoint ) ) {
        if ( t.ReshapeLine.p1.GetDistanceTo( perpendicularPoint ) < t.ReshapeLine.p2.GetDistanceTo( perpendicularPoint ) ) {
          perpendicularPoint = t.ReshapeLine.p1;
        }
        else {
          perpendicularPoint = t.ReshapeLine.p2;
        }
      }
      double pdist= perpendicularPoint.GetDistanceTo(t.ReshapeLine.CreateCollinearPoint( t.ReshapeLine.Length/2));
      Poly3 cursorPoly1 = null;
      // Nearer p1, the triangle is drawn at p1's end with ResizePosition 1; nearer p2, it is drawn
      // at p2's end with -1. Within a quarter of the side's length from its midpoint, a second,
      // opposite triangle is added and ResizePosition becomes 0. For example, on a 100-unit side,
      // a projection 20 units from the midpoint gives two triangles.
      if ( t.ReshapeLine.p1.GetDistanceTo( perpendicularPoint ) < t.ReshapeLine.p2.GetDistanceTo( perpendicularPoint ) ) {
        cursorPolygon.Points.Add( new Vector3( refLine1.p1 ) );
        cursorPolygon.Points.Add( new Vector3( refLine.p1 ) );
        cursorPolygon.Points.Add( new Vector3( refLine2.p1 ) );
        t.ResizePosition = 1;

        if(pdist< t.ReshapeLine.Length / 4){
          cursorPoly1 = new Poly3();
          cursorPoly1.Points.Add( refLine1.CreateCollinearPoint( -Util.Abs( length )/5) );
          cursorPoly1.Points.Add( refLine.CreateCollinearPoint( length * 2 ) );
          cursorPoly1.Points.Add( refLine2.CreateCollinearPoint( -Util.Abs(length )/5) );
          t.ResizePosition = 0;
        }
      }
      else if ( t.ReshapeLine.p1.GetDistanceTo( perpendicularPoint ) > t.ReshapeLine.p2.GetDistanceTo( perpendicularPoint ) || pdist < t.ReshapeLine.Length/4) {
        cursorPolygon.Points.Add( new Vector3( refLine1.p2 ) );
        cursorPolygon.Points.Add( new Vector3( refLine.p2 ) );
        cursorPolygon.Points.Add( new Vector3( refLine2.p2 ) );
        t.ResizePosition = -1;
        if(pdist< t.ReshapeLine.Length / 4){
          cursorPoly1 = new Poly3();
          cursorPoly1.Points.Add( refLine1.CreateCollinearPoint( refLine1.Length + Util.Abs( length )/5) );
          cursorPoly1.Points.Add( refLine.CreateCollinearPoint( refLine.Length - length * 2) );
          cursorPoly1.Points.Add( refLine2.CreateCollinearPoint( refLine2.Length+Util.Abs( length )/5) );
          t.ResizePosition = 0;
        }
      }
      cursorPolygon.Closed = true;
      Vector3 center = cursorPolygon.GetCenter();
      // The triangle is moved so its centre sits on the projected point rather than on the side's
      // end.
      cursorPolygon.Translate( perpendicularPoint - center );
      Point dc1 = viewMap.WCtoDC( cursorPolygon.Points[ 0 ] );
      Point dc4 = viewMap.WCtoDC( cursorPolygon.Points[ 1 ] );
      Point dc3 = viewMap.WCtoDC( cursorPolygon.Points[ 2 ] );
      var brush = new SolidBrush(Color.Green);

      graphics.FillPolygon(brush, new Point[] {dc1, dc4, dc3 } );
      if ( cursorPoly1 != null ) {
        double distAtoMiddle = perpendicularPoint.GetDistanceTo(t.ReshapeLine.p1);
       // The second triangle goes to the mirrored spot on the other half: the side's length minus
       // the projection's distance from p1. For example, 40 units along a 100-unit side gives 60.
       Vector3 otherPerpendicularPoint = t.ReshapeLine.CreateCollinearPoint( t.ReshapeLine.Length-distAtoMiddle);
       cursorPoly1.Translate( otherPerpendicularPoint - center );
        Point dcE1 = viewMap.WCtoDC( cursorPoly1.Points[ 0 ] );
        Point dcE4 = viewMap.WCtoDC( cursorPoly1.Points[ 1 ] );
        Point dcE3 = viewMap.WCtoDC( cursorPoly1.Points[ 2 ] );
        graphics.FillPolygon( brush, new Point[]{dcE1, dcE4, dcE3} );


      }


    }

    protected override void Dispose(bool disposing)
    {
      // Each editor is removed from the active view's form before it is disposed.
      while (Editors.Count > 0)
      {
        NumericReshapeToolEditor tb = Editors[0];
        Application.ActiveViewMap.ViewForm.Controls.Remove(tb);
        Editors.Remove(tb);
        tb.Dispose();
      }

      base.Dispose(disposing);
    }

    private void CreateEditor( Line3 line, int i ) {
      NumericReshapeToolEditor editor;
      editor = new NumericReshapeToolEditor( 0 ) {ValueType = NumericValueType.Length, Value = line.Length};
      editor.Enter += editor_Enter;
      editor.MouseLeave += editor_MouseLeave;
      editor.ViewSpecificKeysDown += t_PreviewKeyDown;
      Editors.Add( editor );
      // The editor is centred vertically on the side's midpoint and moved left by half the width
      // not taken by its label. For example, a width of 100 and a label of 20 shift it 40 pixels.
      Point dcP1 = Application.ActiveViewMap.WCtoDC(line.CreateCollinearPoint( line.Length / 2));
      dcP1.Y -= ( editor.Height / 2 );
      dcP1.X -= ( editor.Width - editor.LabelWidth ) / 2;
      editor.Location = dcP1;
      editor.SegmentIndex = i;
      Application.ActiveViewMap.ViewForm.Controls.Add( editor );
    }

    private void UpdateEditor( NumericReshapeToolEditor editor, bool setValue, Line3 line ) {
      if ( setValue ) {
        editor.Value = line.Length;
      }
      Point dcP1 = Application.ActiveViewMap.WCtoDC( line.CreateCollinearPoint( line.Length / 2 ) );
      dcP1.Y -= ( editor.Height / 2 );
      dcP1.X -= ( editor.Width - editor.LabelWidth ) / 2;
      editor.Location = dcP1;


    }

    /// <summary>
    /// Editors are matched to sides by position, so a polygon must still have as many points as
    /// there are editors, and a rectangle needs the two editors made at construction.
    /// </summary>
    internal void SetGeoData( IGeo3D pGeo3D, bool setInputValues ) {
      if ( pGeo3D is Poly3 ) {
        Poly3 poly = ( Poly3 ) pGeo3D;
        for ( int i = 0; i < poly.Points.Count; i++ ) {
          Line3 line = new Line3( poly.Points[i], i < poly.Points.Count - 1 ? poly.Points[i + 1] : poly.Points[0] );
          UpdateEditor( Editors[i], setInputValues, line );

        }
      }
      else {
        if ( pGeo3D is Rect3 ) {
          Rect3 rect = ( Rect3 ) pGeo3D;
          Line3 offsetLine = new Line3( rect.leftBottom, rect.leftTop );
          UpdateEditor( Editors[0], setInputValues, offsetLine );
          offsetLine = new Line3( rect.leftBottom, rect.RightBottom );
          UpdateEditor( Editors[1], setInputValues, offsetLine );
        }
      }
    }

    private void editor_Enter( object sender, EventArgs e ) {
      if ( sender is NumericReshapeToolEditor ) {
        NumericReshapeToolEditor editor = ( NumericReshapeToolEditor ) sender;
        // Only a switch to a different side rewrites the tool's reshape line and selected points.
        if ( t.SegmentIndex != editor.SegmentIndex ) {
          t.SegmentIndex = editor.SegmentIndex;

          IReshapeable position = t.Reshapeable;
          if ( position.GeometricData is Poly3 ) {
            Poly3 poly = new Poly3( position.GeometricData as Poly3 );
            // The last editor's side wraps to point 0, matching the order in which the editors
            // were made.
            int secondPoint = ( editor.SegmentIndex < poly.Points.Count - 1 ) ? editor.SegmentIndex + 1 : 0;
            t.ReshapeLine = new Line3( poly.Points[ editor.SegmentIndex], poly.Points[secondPoint]);
            t.SelectedPoints[ 0]= editor.SegmentIndex;
            t.SelectedPoints[ 1]= secondPoint;
          }
          else {
            if ( position.GeometricData is Rect3 ) {
              Rect3 rect = ( Rect3 ) position.GeometricData;
              // Segment 0 is the rectangle's left side and segment 1 its bottom side, as in the
              // constructor; only the first selected point is set here.
              t.ReshapeLine = t.SegmentIndex == 0 ? new Line3( rect.leftBottom, rect.leftTop ) : new Line3( rect.leftBottom, rect.RightBottom );
              t.SelectedPoints[ 0 ] = editor.SegmentIndex;
            }
          }
        }
      }
    }

    /// <summary>
    /// No snap marker is drawn for this cursor.
    /// </summary>
    public override void DrawSnapPoint( Graphics graphics, Point dcPoint ) {
      return;
    }
  }
}
