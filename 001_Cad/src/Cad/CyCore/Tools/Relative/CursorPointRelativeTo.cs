/*
 * Draws the cursor for a NestToolPointRelativeTo tool: in 2D views through GDI+ and line lists,
 * and in 3D views by filling a scene group node that is handed to the view. The tool's Step picks
 * what is shown. Steps 0 and 1 show axis-direction glyphs for the reference line or plane. Step 2
 * shows the offset from the tool's first point to the cursor as two perpendicular legs, then lets
 * the parent tool's cursor draw too. Reference frames come from ReferencePlaneMatrix or from
 * GetMatrixFromLine, and points are mapped into that frame and back. The 3D helpers all add to
 * visuObject, so Draw3D clears its lines and measures first; the triangle mesh in visuGeoNode1 is
 * cleared on each Draw3D call, and several helpers also clear it when they catch an exception.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo3D;

using Cad.CyVisu.Public;
using Cad.CyVisu;
using Cad.CyCore.Cursors;
using Cad.MiveTro;

namespace Cad.CyCore.Tools.Relative
{
  /// <summary>
  /// Zeichnet den Cursor
  /// </summary>
  public class CursorPointRelativeTo : Cursor
  {
    /// <summary>
    /// Font for the distance labels that DrawLine writes beside the 2D dimension legs.
    /// </summary>
    readonly Font mArialFont;
    /// <summary>
    /// Semi-transparent red mesh under visuObject; DrawActiveTriangle fills it with the triangles
    /// under the cursor, and Draw3D empties it at the start of each call.
    /// </summary>
    readonly IGeometryNode visuGeoNode1 = null;
    /// <summary>
    /// Builds the arrow, letter and direction line sets for a given frame matrix; shared by the 2D
    /// and 3D drawing paths.
    /// </summary>
    DirectionLineFactory mDirectionFactory = new DirectionLineFactory();

    public CursorPointRelativeTo(Tool tool)
      : base(tool)
    {
      // The group node is the root that all 3D lines, measures and the triangle mesh hang under;
      // Draw3D passes it to the 3D view.
      this.visuObject = SceneManager.CreateGroupNode();
      this.visuObject.LockDispose = true;

      this.visuGeoNode1 = SceneManager.CreateGeometryNode();
      this.visuGeoNode1.Parent = this.visuObject;
      // Red at half transparency, so the highlighted face lets the model behind it show through.
      this.visuGeoNode1.Material.BaseColor = new Color4(1, 0, 0);
      this.visuGeoNode1.Material.Transparency = 0.5f;

      this.mArialFont = new Font("Arial", 12f);
    }

    /// <summary>
    /// Die Visualisierung des Cursors der 3D-Ansicht wird zur Verfügung gestellt
    /// </summary>
    public override ISceneNode Cursor3D
    {
      get { return base.Cursor3D; }
      set { base.Cursor3D = value; }
    }

    /// <summary>
    /// Zeichnet in einer 2D-Ansicht den Cursor
    /// </summary>
    /// <param name="graphics">
    /// Die Grafik auf die gezeichnet werden soll
    /// </param>
    /// <param name="viewMap">
    /// Die zugeordnete ViewMap
    /// </param>
    /// <param name="point">
    /// Der Punkt mit dem der Cursor Positioneirt wird
    /// </param>
    public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
    {
      // Old 3D lines are dropped first because each branch below adds a fresh set for the current
      // point.
      this.Lines3DClear();

      // With any other tool type, only the base cursor is drawn.
      NestToolPointRelativeTo tool = this.Tool as NestToolPointRelativeTo;

      if (tool != null)
      {
        this.lineColor = Color.Red;
        this.lineWidth = 2;

        switch (tool.Step)
        {
          // Step 0 shows the direction glyph only in views that are not ViewMap3D, and only before
          // a reference plane has been picked.
          case 0:
            if (tool.ReferencePlane == null && !(tool.CurrentViewMap is ViewMap3D))
              DrawIndependend2DDirection(viewMap, null, tool, true);
            break;

          case 1:
            DrawIndependend2DDirection(viewMap, null, tool, true);
            break;
          
          case 2:
            // Exceptions from the legs or from the parent cursor are swallowed, so base.Draw below
            // still runs.
            try
            {
              DrawRelatedTo2DDirection(graphics, viewMap, point, tool);
              tool.ParentTool.Cursor.Draw(graphics, viewMap, point);
            }
            catch
            {
            }
            break;
        }
      }
      base.Draw(graphics, viewMap, point);
    }

    /// <summary>
    /// Adds direction-glyph lines for the reference plane, the reference line or, with neither, the
    /// world axes. The scale is ten snap radii, which ties the glyph size to the snap radius at the
    /// current point.
    /// </summary>
    private void DrawIndependend2DDirection(IViewMapGeo aViewMap, 
                                   Vector3 aBasePoint,
                                   NestToolPointRelativeTo tool,
                                   bool aIsMovable)
    {
      double scale = tool.GetSnapRadiusWC(tool.CurrentPoint, aViewMap as ViewMapGeo) * 10;

      if (tool.ReferencePlane != null)
      {
        // Multiplying the plane matrix by the inverse translation of its origin keeps the plane's
        // orientation but moves the origin back to the world origin, so the glyph shows the
        // plane's axes at the origin.
        Vector3 p = tool.ReferencePlaneMatrix.Origin;
        Matrix34 mTransOrigin = Matrix34.Invert(Matrix34.Translation(p.x, p.y, p.z));
        Matrix34 mInvRefPlane = tool.ReferencePlaneMatrix * mTransOrigin;
                           
        // Both calls from Draw pass null for aBasePoint, so this shift is skipped there.
        if (aBasePoint != null)
          mInvRefPlane *= Matrix34.Translation(-aBasePoint.x, -aBasePoint.y, 0);

        this.Lines3DAddLines(this.mDirectionFactory.GetAllLines(mInvRefPlane, scale));
      }
      else 
      if (tool.ReferenceLine != null)
      {
        Matrix34 mInvRefLine = GetMatrixFromLine(tool);
        if (aBasePoint != null)
          mInvRefLine *= Matrix34.Translation(-aBasePoint.x, -aBasePoint.y, 0);

        if (aIsMovable)
        {
          //Draw the XAxis
          Vector3 pView1 = aViewMap.DCtoWC(new Point (0,0));
          Vector3 pView2 = aViewMap.DCtoWC(new Point(5000, 0));
          double distance = pView1.GetDistanceTo(pView2);

          // The frame's x and y axes, scaled to that length, give the endpoints; each axis is
          // drawn from the negated end to the end, through the origin.
          Vector3 pXend = mInvRefLine.MultNormalNotNormalize(new Vector3(distance, 0f, 0f));
          Vector3 pYEnd = mInvRefLine.MultNormalNotNormalize(new Vector3(0f, distance, 0f));

          this.Lines3DAddLine(new Line3(pXend * -1,
                pXend));
            
          this.Lines3DAddLine(new Line3(pYEnd * -1,
                pYEnd));
        }   
        
        this.Lines3DAddLines(this.mDirectionFactory.GetAllLines(mInvRefLine, scale));
      }
      else
      {
        if (aIsMovable)
        {
          //Draw the XAxis
          Vector3 pView1 = aViewMap.DCtoWC(new Point(0, 0));
          Vector3 pView2 = aViewMap.DCtoWC(new Point(5000, 0));
          double distance = pView1.GetDistanceTo(pView2);

          // Without a reference, the guide axes are the world X and Y, again through the origin.
          this.Lines3DAddLine(new Line3(0,-distance,0, 0,distance, 0));
          this.Lines3DAddLine(new Line3(-distance, 0, 0, distance, 0, 0));
        }
        Matrix34 mFinal = new Matrix34();  
        if (aBasePoint != null)
          mFinal *= Matrix34.Translation(-aBasePoint.x, -aBasePoint.y, 0);

        this.Lines3DAddLines(this.mDirectionFactory.GetAllLines(mFinal, scale));
      }
    }

    /// <summary>
    /// Builds a frame whose x axis follows the reference line, or returns the default matrix when
    /// there is none. The direction is flipped whenever its x part is negative, so both pick orders
    /// give the same frame: p1=(3,0,0) and p2=(1,1,0) give v=(-2,1,0), which becomes (2,-1,0). A
    /// purely vertical line keeps its y sign.
    /// </summary>
    private static Matrix34 GetMatrixFromLine(NestToolPointRelativeTo tool)
    {
      if (tool.ReferenceLine == null)
      return new Matrix34();

      Vector3 v = tool.ReferenceLine.p2 - tool.ReferenceLine.p1;

      if (v.x < 0.0)
        v = tool.ReferenceLine.p1 - tool.ReferenceLine.p2;

      return Matrix34.FromTwoPoints(new Vector3(), v);
    }

    /// <summary>
    /// Draws one 2D dimension leg from p1 to p2: a red line, a filled arrowhead at p2, and the
    /// length as text at the midpoint, turned to follow the line. Nothing is drawn unless the view
    /// map is a ViewMap2D whose ViewMan is a ViewMan2D.
    /// </summary>
    private void DrawLine(Graphics graphics, ViewMap2D viewMap, Vector3 p1, Vector3 p2)
    {
      if (viewMap == null) return;
      ViewMan2D viewMan = viewMap.ViewMan as ViewMan2D;
      if (viewMan == null) return;

      // The state is restored in the finally block because the label drawing below replaces
      // graphics.Transform.
      GraphicsState graphicsState = graphics.Save();
      Matrix tmpMatrix = graphics.Transform;
      // Only the translation of the current transform is kept, as whole pixels, and it is
      // reapplied after the label rotation.
      int offsetX = 0;
      int offsetY = 0;
      if (tmpMatrix != null)
      {
        offsetX = (int)graphics.Transform.OffsetX;
        offsetY = (int)graphics.Transform.OffsetY;
      }

      try
      {
        Vector3 p1v = viewMan.WCtoViewManC(p1);
        Vector3 p2v = viewMan.WCtoViewManC(p2);
        Vector3 lineDirection = p2v - p1v;
        Point tp1 = viewMap.WCtoDC(p1);
        Point tp2 = viewMap.WCtoDC(p2);

        graphics.DrawLine(Pens.Red, tp1, tp2);

        // punkt2 bestimmen
        Vector2 tViewManP1 = viewMap.DCtoViewManC (new Point(0, 0));
        Vector2 tViewManP2 = viewMap.DCtoViewManC(new Point(12, 0));
        double deltaX = tViewManP2.x - tViewManP1.x;
        double deltaY = 0.4 * deltaX;

        Vector2 pv1 = viewMap.WCtoViewManC(p1);
        Vector2 pv2 = viewMap.WCtoViewManC(p2);
        Vector2 dirV2 = pv2.SubtractNormalized(pv1);

        //ein ausgefüllter Pfeil mit Punkt P2 als Spitze
        Vector2 pvP2 = pv2;
        // P3 lies one head length back from the tip along the line; P4 and P5 sit on either side
        // of it, so P2, P4 and P5 form the triangle.
        Vector2 pvP3 = pvP2.AddedToPoint(deltaX, dirV2.Inverted());
        Vector2 pvP4 = pvP3.AddedToPoint(deltaY, dirV2.Perpendiculared());
        Vector2 pvP5 = pvP3.AddedToPoint(deltaY, dirV2.PerpendicularedRight());

        Point tP2 = viewMap.ViewManCtoDC(pvP2);
        Point tP4 = viewMap.ViewManCtoDC(pvP4);
        Point tP5 = viewMap.ViewManCtoDC(pvP5);

        graphics.FillPolygon (
            Brushes.Red ,
            new[] { tP2, tP4, tP5 }
        );

        Vector2 pv1_tmp = viewMap.WCtoViewManC(p1);
        Vector2 pv2_tmp = viewMap.WCtoViewManC(p2);
        Vector2 midViewManC = pv1_tmp.MidPoint(pv2_tmp);

        StringFormat sformat = new StringFormat(StringFormat.GenericTypographic);
        sformat.Alignment = StringAlignment.Center;

        // The label first shows the full 3D length with three decimals and metres; if unit index 1
        // exists in the settings, that unit formats the text instead.
        double distance = p1.GetDistanceTo(p2);
        string scaleDistance = string.Format("{0:F3} {1}", distance, "m");

        Cad.CyUtil.Unit unitDef = Application.Settings.Unit.Units[1];
        if (unitDef != null)
        {
          scaleDistance = unitDef.FormatValue(distance, true);
        }

        Point midDC = viewMap.ViewManCtoDC(midViewManC);

        tmpMatrix = new Matrix();
        PointF midPos = new PointF(midDC.X, midDC.Y);

        // The two angles differ by half a turn and are chosen by the sign of the direction's x
        // part, so the label flips with the line instead of reading upside down for leftward
        // lines.
        if (dirV2.x < 0)
        {
          tmpMatrix.RotateAt((float)Util.RadiansToDegrees(Math.PI - lineDirection.Angle), midPos);
        }
        else
        {
          tmpMatrix.RotateAt((float)Util.RadiansToDegrees(2 * Math.PI - lineDirection.Angle), midPos);
        }

        // The saved offset is appended after the rotation, so the rotated label is shifted by the
        // same offset the original transform gave the line.
        tmpMatrix.Translate(offsetX, offsetY, MatrixOrder.Append);
        graphics.Transform = tmpMatrix;

        // Far line alignment puts this label above the midpoint; the second label below uses Near
        // and sits under it.
        sformat.LineAlignment = StringAlignment.Far;
        graphics.DrawString(scaleDistance, this.mArialFont, Brushes.Black, midDC.X, midDC.Y, sformat);

        // es gab noch eien distanz über z, also dieses schaffen 
        if (Math.Abs(p2.z - p1.z) > 0.001)
        {
          double dx = p2.x - p1.x;
          double dy = p2.y - p1.y;

          distance = Math.Sqrt(dx*dx+dy*dy);
          scaleDistance = string.Format("{0:F3} {1}", distance, "m");

          unitDef = Application.Settings.Unit.Units[1];
          if (unitDef != null)
          {
            scaleDistance = unitDef.FormatValue(distance, true);
          }

          sformat.LineAlignment = StringAlignment.Near;
          graphics.DrawString(scaleDistance, this.mArialFont, Brushes.Black, midDC.X, midDC.Y, sformat);
        }
      }
      finally
      {
        graphics.Restore(graphicsState);
      }
    }

    /// <summary>
    /// Draws the offset from the tool's first point to the current point as two legs along the
    /// reference frame's x and y axes, each drawn with DrawLine. Both points are taken relative to
    /// aPoint and mapped into the frame, giving lBase, the offset in frame coordinates.
    /// </summary>
    private void DrawRelatedTo2DDirection(Graphics aGraph, 
                                          IViewMapGeo aViewMap, 
                                          Vector3 aPoint,
                                          NestToolPointRelativeTo tool)
    {
      Matrix34 mInvRef = null;
      Matrix34 mBasePoint = null;
      if (tool.ReferencePlane != null)
      {
        Vector3 p = tool.ReferencePlaneMatrix.Origin;
        mBasePoint = Matrix34.Invert(Matrix34.Translation(p.x, p.y, p.z));
        mInvRef = tool.ReferencePlaneMatrix * mBasePoint;
      }
      else
      if (tool.ReferenceLine != null)
        mInvRef = GetMatrixFromLine(tool);
      else
        mInvRef = new Matrix34();

      double scale = tool.GetSnapRadiusWC(tool.CurrentPoint, aViewMap as ViewMapGeo)*2;
      mBasePoint = Matrix34.Invert(mInvRef);

      Vector3 p1 = mBasePoint.MultPoint(tool.Point1 - aPoint);
      Vector3 p2 = mBasePoint.MultPoint(tool.CurrentPoint - aPoint);

      Vector3 lBase = p2 - p1;


      // The final matrix moves a leg's local origin back by lBase, applies the frame and then adds
      // aPoint, so local (0,0,0) lands on the first point when aPoint is the current point.
      mInvRef = Matrix34.Translation(-lBase.x, -lBase.y, -lBase.z) * mInvRef;
      mInvRef = mInvRef*Matrix34.Translation(aPoint.x, aPoint.y, aPoint.z);
      

      // Legs of 1e-3 or less are skipped, so a pure x or pure y offset draws a single leg.
      double epsilon = 1.0E-3;
      double distance = Math.Abs(lBase.x);
      if (distance > epsilon)
      {
        // Atan2(0, x) is 0 for positive x and pi for negative x, so the leg runs toward the
        // current point either way. For example, with the identity frame, first point (1,1) and
        // current point and aPoint (4,3), lBase=(3,2) and this leg runs from (1,1) to (4,1).
        Matrix34 invRef = Matrix34.RotationZ(-Math.Atan2(0, lBase.x))*
                          mInvRef; ;
        Vector3 legStart = invRef.MultPoint(0, 0, 0);
        Vector3 legEnd = invRef.MultPoint(distance, 0, 0);
        this.DrawLine(aGraph, aViewMap as ViewMap2D, legStart, legEnd);

      }

      distance = Math.Abs(lBase.y);
      if (distance > epsilon)
      {
        // A quarter turn whose sign follows lBase.y, shifted by lBase.x so the leg starts where
        // the x leg ended; in the example above it runs from (4,1) to (4,3).
        Matrix34 invRef = Matrix34.RotationZ(-Math.Atan2(lBase.y, 0)) *
                          Matrix34.Translation(lBase.x, 0.0, 0.0)*
                          mInvRef; ;
        Vector3 legStart = invRef.MultPoint(0, 0, 0);
        Vector3 legEnd = invRef.MultPoint(distance, 0, 0);
        this.DrawLine(aGraph, aViewMap as ViewMap2D, legStart, legEnd);

      }
    }

    /// <summary>
    /// Half the length of the cross product of two edges: the points (0,0,0), (2,0,0) and (0,3,0)
    /// give a cross product of length 6 and an area of 3.
    /// </summary>
    private static double CalculateTriangleArea(Triangle3 triangle)
    {
      Vector3 side1 = triangle.p2 - triangle.p1;
      Vector3 side2 = triangle.p3 - triangle.p1;
      Vector3 perp  = Vector3.CrossProduct(side1, side2);

      return Util.Abs(0.5 * perp.Length);
    }

    /// <summary>
    /// Collects triangles of the snapped 3D object that lie in the plane of the snapped triangle.
    /// Returns null when there is no snap entry, no snap object, a negative triangle id, a
    /// degenerate snapped triangle, or any exception.
    /// </summary>
    internal static Triangle3List GetActiveTriangle3List(Tool tool, Vector3 point, bool takeAllTriangles)
    {
      try
      {
        SnapInfo snapInfo = tool.SnapInfo;

        if (snapInfo != null && snapInfo.Count>0)
        {
          // Only the first snap entry is looked at.
          SnapData snapData = snapInfo[0];
          if (snapData.SnapObject3D == null || snapData.SnapObject3DTriangleID < 0)
          {
            return null;
          }

          Vector3 normal1 = new Vector3();
          Vector3 n = new Vector3();

          IDisplayList dl = snapData.SnapObject3D.DisplayList;

          int v1 = 0;
          int v2 = 0;
          int v3 = 0;

          Vector3 pv1 = new Vector3();
          Vector3 pv2 = new Vector3();
          Vector3 pv3 = new Vector3();
          Triangle3List tl = new Triangle3List();

          dl.GetFace(snapData.SnapObject3DTriangleID, ref v1, ref v2, ref v3);

          dl.GetVertex(v1, pv1);
          dl.GetVertex(v2, pv2);
          dl.GetVertex(v3, pv3);

          Triangle3 t3 = new Triangle3(pv1, pv2, pv3);

          // A snapped triangle with an area below 1e-8 gives no usable normal or plane.
          if (CalculateTriangleArea(t3) < 1.0E-8)
            return null;

          // With takeAllTriangles set, only the snapped triangle is returned, in the object's own
          // coordinates without the world transform.
          if (takeAllTriangles)
          {
            tl.Add(t3);
            return tl;
          }
          
          normal1 = t3.Normal.Clone() as Vector3;

          // Meshes with more than 10000 faces skip the scan and return only the snapped triangle,
          // transformed to world coordinates.
          if (dl.FaceCount > 10000)
          {
            t3.Transform(snapData.SnapObject3D.WorldTransform.Matrix);
            tl.Add(t3);
          }
          else
          for (int i = 0; i < dl.FaceCount; i++)
          {
            dl.GetFaceNormal(i, n);

            // A face counts as coplanar when the dot product of its normal with the snapped normal
            // is within 1e-5 of 1 and its plane offset D matches within 1e-5.
            if (Util.Abs(Vector3.DotProduct(normal1, n) - 1) < 1.0E-5)
            {
              dl.GetFace(i, ref v1, ref v2, ref v3);

              dl.GetVertex(v1, pv1);
              dl.GetVertex(v2, pv2);
              dl.GetVertex(v3, pv3);

              dl.GetFaceNormal(i, n);

              Plane plane = new Plane(n, pv1);
              Plane basePlane = new Plane(normal1, t3.p1);

              if (Util.Abs(plane.D - basePlane.D) < 1.0E-5)
              {
                Triangle3 t4 = new Triangle3(pv1, pv2, pv3);

                // Coplanar but degenerate faces are left out; kept faces are moved to world
                // coordinates.
                if (CalculateTriangleArea(t4) > 1.0E-8)
                {
                  t4.Transform(snapData.SnapObject3D.WorldTransform.Matrix);
                  tl.Add(t4);
                }
              }
            }
          }

          return tl;
        }
        return null;
      }
      catch(Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// While a reference plane is set, adds the tool's OutsideLines as finite, stay-on-top lines of
    /// width 2 in the default colour. On an exception the triangle mesh is cleared, and lines
    /// already added stay.
    /// </summary>
    private void DrawUnusedOutsides(IViewMapGeo aViewMap, 
                                    Vector3 aPoint,
                                    NestToolPointRelativeTo tool)
    {
      try
      {
        if (tool.ReferencePlane == null) return;

        foreach (Line3 line in tool.OutsideLines)
        {
          ColoredLine3 visuLine = new ColoredLine3();
          visuLine.Line.p1.CopyValuesFrom(line.p1);
          visuLine.Line.p2.CopyValuesFrom(line.p2);
          visuLine.Endless = false;
          visuLine.StayOnTop = true;

          visuLine.ParentNode = this.visuObject;
          visuLine.Width = 2;

          this.visuObject.Lines3D.Add(visuLine);
        }
      }
      catch (Exception)
      {
        this.visuGeoNode1.ClearGeometry();
      }
    }
    /// <summary>
    /// Same as the overload above, but with the width and colour given; Color.Empty keeps the
    /// default line colour.
    /// </summary>
    private void DrawUnusedOutsides(IViewMapGeo aViewMap,
                                    Vector3 aPoint,
                                    NestToolPointRelativeTo tool,
                                    float width,
                                    Color clr)
    {
      try
      {
        if (tool.ReferencePlane == null) return;

        Color4 c4 = null;
        if (clr != Color.Empty)
        {
          c4 = new Color4(clr);
        }

        foreach (Line3 line in tool.OutsideLines)
        {
          ColoredLine3 visuLine = new ColoredLine3();
          if (c4 != null)
          {
            visuLine.Color = c4;
          }
          visuLine.Line.p1.CopyValuesFrom(line.p1);
          visuLine.Line.p2.CopyValuesFrom(line.p2);
          visuLine.Endless = false;
          visuLine.StayOnTop = true;

          visuLine.ParentNode = this.visuObject;
          visuLine.Width = width;

          this.visuObject.Lines3D.Add(visuLine);
        }
      }
      catch (Exception)
      {
        this.visuGeoNode1.ClearGeometry();
      }
    }
    private void DrawPlaneSelection(IViewMapGeo aViewMap, 
                                    Vector3 aPoint,
                                    NestToolPointRelativeTo tool)
    {
      try
      {
        if (tool.ReferencePlane == null)
        {
          return;
        }
      }
      catch (Exception)
      {
        this.visuGeoNode1.ClearGeometry();
      }
    }

    /// <summary>
    /// Adds two measurements that split the offset from the tool's first point to aPoint into a leg
    /// along the frame's x axis and a leg ending at aPoint. Without a reference plane, the frame is
    /// the line frame placed at the first point; with one, it is the reference plane matrix.
    /// </summary>
    private void DrawFirstPoint(IViewMapGeo aViewMap, 
                              Vector3 aPoint, 
                              NestToolPointRelativeTo tool,
                              double aScale)
    {
      try
      {
        if (tool.ReferencePlane == null)
        {
          Vector3 p = tool.Point1;
          Matrix34 curMatrix = GetMatrixFromLine(tool) * Matrix34.Translation(p.x, p.y, p.z);

          Matrix34 invMatrix = Matrix34.Invert(curMatrix);

          Vector3 localUnPoint = invMatrix.MultPoint(tool.Point1);
          Vector3 localPoint = invMatrix.MultPoint(aPoint);
          Vector3 p2Temp = tool.Point1;
          // The corner takes aPoint's local x and the first point's local y at height 0, so it
          // lies in the frame's XY plane and the first leg runs parallel to the frame's x axis.
          Vector3 p3Temp = curMatrix.MultPoint(localPoint.x, localUnPoint.y, 0);
          Vector3 p4Temp = aPoint;
          DrawDimensions(p2Temp, p3Temp , p4Temp );
        }
        else
        {
          if (tool.ReferencePlaneMatrix == null) return;

          Matrix34 curMatrix = tool.ReferencePlaneMatrix;
          Vector3 localUnPoint = tool.ReferencePlaneMatrixInvers.MultPoint(tool.Point1);
          Vector3 localPoint = tool.ReferencePlaneMatrixInvers.MultPoint(aPoint);
          Vector3 p2Temp = tool.Point1;
          Vector3 p3Temp = curMatrix.MultPoint(localPoint.x, localUnPoint.y, 0);
          Vector3 p4Temp = aPoint;

          DrawDimensions(p2Temp, p3Temp, p4Temp);
        }
      }
      catch (Exception)
      {
        this.visuGeoNode1.ClearGeometry();
      }
    }

    /// <summary> Baut aus den 3 Punkten zwei Messungen und fügt sie dem cursor hinzu. </summary>
    private void DrawDimensions(Vector3 p1, Vector3 p2, Vector3 p3)
    {
      // Both measures hang on visuObject and are removed by Draw3D's Measures.Clear on the next
      // call.
      Color4 color = new Color4(Color.Red);

      Measurement3D measure = new Measurement3D();
      measure.TextHeight = 36;
      measure.Color = color;
      measure.Node1 = this.visuObject;
      measure.Node2 = this.visuObject;
      measure.Label = "";
      // Factor is the presentation value of one base unit in unit index 1, so the measure follows
      // the configured unit.
      measure.Factor = CyUtil.GlobalConfig.Units[1].GetPresentationValue(1.0);
      measure.Position1.CopyValuesFrom(p1); ;
      measure.Position2.CopyValuesFrom(p2);
      this.visuObject.Measures.Add(measure);

      measure = new Measurement3D();
      measure.TextHeight = 36;
      measure.Color = color;
      measure.Node1 = this.visuObject;
      measure.Node2 = this.visuObject;
      measure.Label = "";
      measure.Factor = CyUtil.GlobalConfig.Units[1].GetPresentationValue(1.0);
      measure.Position1.CopyValuesFrom(p2);
      measure.Position2.CopyValuesFrom(p3);
      this.visuObject.Measures.Add(measure);
    }

    /// <summary>
    /// Builds an arrow from aP1 to aP2 in the frame aMatrix and draws it on top. Points closer than
    /// 0.001 give nothing, and below aScale only the shaft is drawn. Otherwise a head of length
    /// aScale and half-width aScale/2 is added: a distance of 5 with aScale 1 puts the head's base
    /// corners at local (4, 0.5) and (4, -0.5).
    /// </summary>
    private void DrawPoint(Matrix34 aMatrix,
                           Vector3 aP1,
                           Vector3 aP2,
                           double aScale,
                           float width,
                           Color clr)
    {
      double distance = aP1.GetDistanceTo(aP2);

      if (distance < 0.001)
        return;
      
      Vector3 p = aP2 - aP1;
      // Local x is turned toward aP2 and the origin moved to aP1 before the caller's frame is
      // applied.
      aMatrix = Matrix34.RotationZ(-Math.Atan2(p.y, p.x)) * 
                Matrix34.Translation(aP1.x, aP1.y, aP1.z)*
                aMatrix;

      Line3[] directionLineData = null;
      if (distance < aScale)
      {
        directionLineData = new Line3[1];

        directionLineData[0] = new Line3(aMatrix.MultPoint(0, 0, 0),
                                         aMatrix.MultPoint(distance, 0, 0));
      }
      else
      {
        double halfScale = 0.5 * aScale;
        directionLineData = new Line3[4];

        directionLineData[0] = new Line3(aMatrix.MultPoint(0, 0, 0),
                                         aMatrix.MultPoint(distance, 0, 0));

        directionLineData[1] = new Line3(directionLineData[0].p2,
                                         aMatrix.MultPoint(distance - aScale, halfScale, 0));

        directionLineData[2] = new Line3(directionLineData[1].p2,
                                         aMatrix.MultPoint(distance - aScale, -halfScale, 0));

        directionLineData[3] = new Line3(directionLineData[2].p2,
                                         directionLineData[0].p2);
      }


      this.Draw3DLines(directionLineData, width, false, true, clr);

    }

    /// <summary>
    /// Wraps each line in a ColoredLine3 under visuObject; Color.Empty leaves each line's default
    /// colour.
    /// </summary>
    private void Draw3DLines(Line3[] aLines, 
                             float width, 
                             bool endLess, 
                             bool stayOnTop,
                             Color aColor)
    {
      Color4 c4 = null;
      if (aColor != Color.Empty)
      {
        c4 = new Color4(aColor);
      }
      foreach (Line3 line in aLines)
      {
        ColoredLine3 tmp = new ColoredLine3();
        if (c4!= null)
        {
          tmp.Color = c4;
        }
        tmp.Line.p1.CopyValuesFrom(line.p1);
        tmp.Line.p2.CopyValuesFrom(line.p2);
        tmp.Endless = endLess;
        tmp.StayOnTop = stayOnTop;
        tmp.ParentNode = this.visuObject;
        tmp.Width = width;

        this.visuObject.Lines3D.Add(tmp);
      }
    }

    /// <summary>
    /// Places the axis glyph, scaled to ten times aScale, at aPoint in the line frame, or at
    /// aPoint's foot on the reference plane when one is set. When aIsMovable is set, long thin
    /// guide lines are added along both axes.
    /// </summary>
    private void DrawDirection(IViewMapGeo aViewMap, 
                               Vector3 aPoint,
                               NestToolPointRelativeTo tool,
                               double aScale,
                               bool aIsMovable)
    {
      try
      {
        if (tool.ReferencePlane == null)
        {
          double scale = aScale * 10;

          Vector3 tBasePoint = aPoint;

          Matrix34 mInvRef = GetMatrixFromLine(tool);
          Matrix34 mTotal = Matrix34.Scaling(scale, scale, scale) *
                            mInvRef * Matrix34.Translation(tBasePoint.x, tBasePoint.y, tBasePoint.z);

          DrawDirection(mTotal);

          if (aIsMovable)
          {
            // The guide lines use the unscaled frame because DirectionGeometric2DHelper takes its
            // gaps and lengths in world units.
            mTotal = mInvRef * Matrix34.Translation(tBasePoint.x, tBasePoint.y, tBasePoint.z);
            DirectionGeometric2DHelper(mTotal, 
                                       aScale, 
                                       scale,
                                       scale * 20);
          }
        }
        else
        {
          if (tool.ReferencePlaneMatrix == null) return;

          double scale = aScale * 10;


          // aPoint is mapped into the plane's local coordinates and its z is dropped, so the glyph
          // sits on the plane even when the cursor is off it.
          Vector3 tBasePoint = tool.ReferencePlaneMatrixInvers.MultPoint(aPoint);
          tBasePoint.z = 0;
          Matrix34 mTotal = (Matrix34.Scaling(scale,
                                             scale,
                                             scale) *
                              Matrix34.Translation(tBasePoint.x, tBasePoint.y, 0.0) *
                              tool.ReferencePlaneMatrix);

          DrawDirection(mTotal);

          if (aIsMovable)
          {
            mTotal = Matrix34.Translation(tBasePoint.x, tBasePoint.y, 0.0) * 
                     tool.ReferencePlaneMatrix;

            DirectionGeometric2DHelper(mTotal, 
                                       aScale,
                                       scale,
                                       scale*20);
          }
        }
      }
      catch (Exception)
      {
        this.visuGeoNode1.ClearGeometry();
      }
    }

    /// <summary>
    /// Adds four white guide lines, two per axis, leaving a gap around the origin. The negative
    /// side stops aOffset short of it, and the positive side starts at aScale, past the glyph's
    /// arrows. With aOffset 2, aScale 20 and aLength 400, the x lines run from -402 to -2 and from
    /// 20 to 420.
    /// </summary>
    private void DirectionGeometric2DHelper(Matrix34 aMatrix, 
                                            double aOffset, 
                                            double aScale,
                                            double aLength)
    {
      float width = 1;
      Line3[] lines = new Line3[4];

      lines[0] =  new Line3(
          aMatrix.MultPoint(
          -aLength - aOffset,
          0,
          0.0),
          aMatrix.MultPoint(
          -aOffset,
          0,
          0.0));

      lines[1] = new Line3(
          aMatrix.MultPoint(
          aScale,
          0,
          0.0),
          aMatrix.MultPoint(
          aScale + aLength,
          0,
          0.0));

      lines[2] = new Line3(
          aMatrix.MultPoint(
          0,
          -aLength - aOffset,
          0.0),
          aMatrix.MultPoint(
          0,
          -aOffset,
          0.0));

      lines[3] = new Line3(
          aMatrix.MultPoint(
          0,
          aScale,
          0.0),
          aMatrix.MultPoint(
          0,
          aScale + aLength,
          0.0));

      this.Draw3DLines(lines, width, false, true, Color.White);
    }

    /// <summary>
    /// Only edge-intersection snaps draw anything: a red cross through aPoint whose arms reach the
    /// two diagonal points of the snap radius and their mirror images. If either diagonal point is
    /// null, no cross is drawn.
    /// </summary>
    private void DrawSnapInfo(IViewMapGeo aViewMap, 
                              Vector3 aPoint,
                              NestToolPointRelativeTo tool)
    {
      NestToolPointRelativeTo.eSnapType snapType = tool.SnapType;
      switch (snapType)
      {
        case NestToolPointRelativeTo.eSnapType.intersectionWithEdge:
        {
          Vector3 p1 = NestToolPointRelativeTo.GetSnapRadiusDiagonalpoint(aPoint, aViewMap as ViewMapGeo, true);
          Vector3 p2 = NestToolPointRelativeTo.GetSnapRadiusDiagonalpoint(aPoint, aViewMap as ViewMapGeo, false);

          if (p1 != null && p2 != null)
          {
            Line3[] lineData = new Line3[2];

            Vector3 scale = p1 - aPoint;
            // aPoint minus and plus the same offset mirrors the diagonal point through aPoint,
            // forming one arm.
            lineData[0] = new Line3(aPoint - scale,
                                    aPoint + scale);

            scale = p2 - aPoint;
            lineData[1] = new Line3(aPoint - scale,
                                    aPoint + scale);

            this.Draw3DLines(lineData, 1, false, true, Color.Red);
          }
        }
          break;
      }
    }

    /// <summary>
    /// While a reference plane is set, adds each triangle under the cursor to the semi-transparent
    /// mesh, using vertex x and y as texture coordinates.
    /// </summary>
    private void DrawActiveTriangle(IViewMapGeo aViewMap, 
                                    Vector3 aPoint,
                                    NestToolPointRelativeTo tool)
    {
      try
      {
        if (tool.ReferencePlane == null)
        {
          return;
        }

        Triangle3List triangles = tool.TrianglesUnderCursor;
        if (triangles==null)
          return;

        foreach (Triangle3 triangle in triangles)
        {
          this.visuGeoNode1.AddVertex(triangle.p1, new Vector2(triangle.p1.x, triangle.p1.y));
          this.visuGeoNode1.AddVertex(triangle.p2, new Vector2(triangle.p2.x, triangle.p2.y));
          this.visuGeoNode1.AddVertex(triangle.p3, new Vector2(triangle.p3.x, triangle.p3.y));
          this.visuGeoNode1.AddFace();
        }
      }
      catch (Exception)
      {
        this.visuGeoNode1.ClearGeometry();
      }
    }

    private void DrawDirection(Matrix34 aMatrix)
    {
      // Draws white arrows along the frame's x and y axes with red X and Y letters, all at width
      // 2.
      float width = 2;

      this.Draw3DLines(this.mDirectionFactory.GetArrowX(aMatrix), width, false, true, Color.White);
      this.Draw3DLines(this.mDirectionFactory.GetArrowY(aMatrix), width, false, true, Color.White);

      Draw3DLines(mDirectionFactory.GetLetterX(aMatrix), width, false, true, Color.Red);
      Draw3DLines(mDirectionFactory.GetLetterY(aMatrix), width, false, true, Color.Red);
    }

    /// <summary>
    /// Zeichnet in einer 3D-Ansicht den Cursor
    /// </summary>
    /// <param name="viewMap">
    /// Die zugeordnete ViewMap
    /// </param>
    /// <param name="point">
    /// Der Punkt mit dem der Cursor Positioneirt wird
    /// </param>
    public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
    {
      // The mesh is emptied before the view checks, so a call with a non-3D view still clears it.
      if (this.visuGeoNode1 != null)
      {
        this.visuGeoNode1.ClearGeometry();
      }

      ViewMap3D viewMap3D = viewMap as ViewMap3D;
      if (viewMap3D == null)
      {
        return;
      }

      if (this.visuObject == null)
      {
        return;
      }

      // Lines and measures from the last call are removed, since each branch below rebuilds them
      // for the current point.
      this.visuObject.Lines3D.Clear();
      this.visuObject.Measures.Clear();

      NestToolPointRelativeTo tool = this.Tool as NestToolPointRelativeTo;

      if (tool != null)
      {
        this.lineColor = Color.Red;

        int step = tool.Step;
        switch (step)
        {
          // Step 0 highlights the face under the cursor and the outside lines and, while no
          // reference plane is set, draws the direction glyph at the tool's current point; both
          // ReferenceLine branches make the same call.
          case 0:
            this.DrawActiveTriangle(viewMap, point, tool);
            this.DrawUnusedOutsides(viewMap, point, tool);

            if (tool.ReferencePlane == null)
            {
              double scale = tool.GetSnapRadiusWC(point, viewMap as ViewMapGeo);
              if (tool.ReferenceLine != null)
                this.DrawDirection(viewMap, tool.CurrentPoint, tool, scale, true);
              else 
                this.DrawDirection(viewMap, tool.CurrentPoint, tool, scale, true);
            }
            
            viewMap3D.AddVisuObject(this.visuObject);
            break;

          // Step 1 draws the glyph with guide lines at the current point, in the plane frame when
          // a plane is set.
          case 1:
          {
            double scale = tool.GetSnapRadiusWC(point, viewMap as ViewMapGeo);
            this.DrawUnusedOutsides(viewMap, point, tool);
            this.DrawDirection(viewMap, tool.CurrentPoint, tool, scale, true);
            viewMap3D.AddVisuObject(this.visuObject);
            break;
          }
          // Step 2 draws the outside lines thin and white and the dimensions from the first point
          // to the cursor, then lets the parent tool's cursor draw, swallowing its exceptions.
          case 2:
          {
            double scale = tool.GetSnapRadiusWC(tool.Point1, viewMap as ViewMapGeo);

            this.DrawUnusedOutsides(viewMap, point, tool,1,Color.White);
            this.DrawFirstPoint(viewMap, point, tool, scale);
            viewMap3D.AddVisuObject(this.visuObject);

            try
            {
              tool.ParentTool.Cursor.Draw3D(viewMap, point);
            }
            catch
            {
            }

            break;
          }
        }
        // Runs after the switch, so the snap cross is added to visuObject in every step, after
        // steps 0 to 2 have handed the group to the view.
        this.DrawSnapInfo(viewMap, point, tool);
      }
    }

    public override void Clear3D(IViewMapGeo viewMap)
    {
      base.Clear3D(viewMap);
     
    }
  }
}
