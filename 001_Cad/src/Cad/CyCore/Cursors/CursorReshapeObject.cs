/*
 * Shows the rubber-band preview while an object is reshaped, either by dragging one hook point or,
 * given a move line, by shifting an edge parallel to itself. Draw paints the 2D preview for lines,
 * rectangles and polygons and ends with a crosshair at the cursor, and Draw3D builds the matching
 * 3D polygon into the visual object. GetCursorHull returns the preview outline as geometry. Edge
 * moves go through PrepareMoveEdgeDrawing, which offsets the move line through the cursor and
 * meets it with the neighbouring edges of the tool's OldPoly. Draw and GetCursorHull both
 * overwrite the poly field, and Draw can also write into the tool's OldPoly, so drawing has side
 * effects.
 */
using System.Drawing;
using System.Windows.Forms;
using Cad.CyCore.Collections;
using Cad.CyCore.Tools;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using static Cad.CyMath.Util;
using Cad.CyUtil;
using Cad.MiveTro;

namespace Cad.CyCore.Cursors
{
  public class CursorReshapeObject : Cursor, ISnapableCursor
  {
    /// <summary>
    /// Object and geometry being reshaped; never null once a constructor has finished.
    /// </summary>
    readonly HookInformation hookInformation;
    /// <summary>
    /// Index of the dragged hook; -1 marks edge-move mode, set by the move-line constructor.
    /// </summary>
    readonly int hookIndex;

    /// <summary>
    /// Edge that is shifted in edge-move mode; stays null when the hook-index constructor is used.
    /// </summary>
    readonly Cad.CyMath.Geo3D.Line3 moveLine;

    /// <summary>
    /// Last preview outline, rewritten by Draw for rectangles and polygons and by GetCursorHull,
    /// which returns it.
    /// </summary>
    private IGeo3D poly;

    /// <summary>
    /// Hook-point mode: rejects a null hook, a negative index and a base object that is not
    /// IReshapeable; the 3D cursor is only created when the object allows reshaping in 3D views.
    /// </summary>
    public CursorReshapeObject(Cad.CyCore.Tools.Tool tool, HookInformation hookInformation, int hookIndex)
      : base(tool)
    {
      if ((this.hookInformation = hookInformation) == null)
      {
        throw new Cad.CyUtil.BaseArgumentNullException("hookInformation");
      }

      if ((this.hookIndex = hookIndex) <0)
      {
        throw new BaseIndexOutOfRangeException("hookIndex");
      }

      IReshapeable reshapeable = hookInformation.BaseObject as IReshapeable;

      if (reshapeable == null)
      {
        throw new BaseIndexOutOfRangeException("reshapeable");
      }

      if(reshapeable.AllowedViews.HasFlag(AllowedReshapeViews.View3D))
      {
        CreateDefaultCursor3D();
      }
    }

    /// <summary>
    /// Edge-move mode: a base object that is not IReshapeable is accepted here, it just gets no 3D
    /// cursor.
    /// </summary>
    public CursorReshapeObject(Cad.CyCore.Tools.Tool tool, HookInformation hookInformation, Cad.CyMath.Geo3D.Line3 moveLine)
      : base(tool)
    {
      if ((this.hookInformation = hookInformation) == null)
      {
        throw new Cad.CyUtil.BaseArgumentNullException("hookInformation");
      }

      hookIndex = -1;
      this.moveLine = moveLine;

      IReshapeable reshapeable = hookInformation.BaseObject as IReshapeable;

      if (reshapeable != null && reshapeable.AllowedViews.HasFlag(AllowedReshapeViews.View3D))
      {
        CreateDefaultCursor3D();
      }
    }

    public override void Draw(Graphics graphics, IViewMapGeo viewMap, Cad.CyMath.Vector3 point)
    {
      base.Draw(graphics, viewMap, point);

      // Device position of the cursor, used as the end of rubber bands and as the centre of the
      // closing crosshair.
      Point p1 = viewMap.WCtoDC(point);

      if (this.hookInformation == null)
      {
        return;
      }

      IGeo3D geometry = this.hookInformation.Geometry;

      if(geometry is Line3)
      {
        Line3 line = geometry as Line3;

        // Edge move of a line: nothing is drawn when PrepareMoveEdgeDrawing cannot build a valid
        // polygon.
        if (hookIndex<0)
        {
          Poly3 poly;
          if (!PrepareMoveEdgeDrawing(point, out poly))
          {
            return;
          }

          if(poly!=null)
          {
            Point[] ps = new Point[poly.PointCount];
            for (int i = 0; i < poly.PointCount; i++)
            {
              ps[i] = viewMap.WCtoDC(poly.Points[i]);
            }

            graphics.DrawPolygon(Pens.Black, ps);
          }
          else
          {
            Plane pln = new Plane(this.moveLine.p1, this.moveLine.p2, point);
            double dist = this.moveLine.GetDistanceTo(point, pln);

            Line3 parallel = this.moveLine.CreateParallel(-dist, pln);

            Point p1a = viewMap.WCtoDC(parallel.p1);
            Point p2a = viewMap.WCtoDC(parallel.p2);
            graphics.DrawLine(Pens.Black, p1a, p2a);
          }
        }
        else
        {
          // The opposite endpoint stays fixed: hook 0 keeps p2, any other hook keeps p1, and the
          // rubber band runs from it.
          Vector3 v = (hookIndex == 0) ? line.p2 : line.p1;
          Point p = viewMap.WCtoDC(v);
          // With Shift held the band ends at the point PerpendicularPoint returns for the cursor
          // instead of at the cursor itself.
          if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
          {
            Vector3 normal = line.PerpendicularPoint(point);
            Point pr = viewMap.WCtoDC(normal);
            graphics.DrawLine(Pens.Black, p, pr);
          }
          else
          {
            graphics.DrawLine(Pens.Black, p, p1);
          }
        }
      }
      else if(geometry is Rect3)
      { 
        Rect3 rect = geometry as Rect3;

        ToolReshapeObject reshapeTool = tool as ToolReshapeObject;

        // Aspect ratio is only kept when the active tool is a ToolReshapeObject with
        // KeepAspectRatio set.
        bool keepAspectRatio = reshapeTool != null ? reshapeTool.KeepAspectRatio : false;

        // The stretch is applied to a new Rect3 built from the original, and its polygon becomes
        // the preview outline.
        Rect3 testRect = new Rect3(rect);

        testRect.StretchAtHook(hookIndex, point, keepAspectRatio);
        this.poly = testRect.CreatePolygon();

        Point lefttop = viewMap.WCtoDC(testRect.leftTop);
        Point leftbottom = viewMap.WCtoDC(testRect.leftBottom);
        Point rightbottom = viewMap.WCtoDC(testRect.RightBottom);
        Point righttop = viewMap.WCtoDC(testRect.rightTop);

        graphics.DrawLine(Pens.Black, lefttop, leftbottom);
        graphics.DrawLine(Pens.Black, leftbottom, rightbottom);
        graphics.DrawLine(Pens.Black, rightbottom, righttop);
        graphics.DrawLine(Pens.Black, righttop, lefttop);
      }
      else if (geometry is Poly3)
      {
        Poly3 polygon = geometry as Poly3;
        Poly2 coords = new Poly2();
        bool closed = polygon.Closed;

        // A hook index inside the point range moves one vertex; anything else, such as -1 in
        // edge-move mode, shifts all edges parallel.
        if (hookIndex >= 0 && hookIndex < polygon.PointCount)
        {
          // Konturknoten soll bewegt werden
          int prev = hookIndex - 1;
          int next = hookIndex + 1;
          Vector3 point3Prev = null, point3Next = null;
          // Neighbours wrap only on closed polygons: with 4 points, hook 0 gets prev 3 and next 1,
          // hook 3 gets prev 2 and next 0; on an open polygon the missing neighbour stays null.
          if (hookIndex == 0)
          { // der erste
            point3Next = polygon.Points[next];
            if (polygon.Closed)
            {
              prev = polygon.PointCount - 1;
              point3Prev = polygon.Points[prev];
            }
          }
          else if (hookIndex == polygon.PointCount - 1)
          {// der letzte
            point3Prev = polygon.Points[prev];
            if (polygon.Closed)
            {
              next = 0;
              point3Next = polygon.Points[next];
            }
          }
          else
          {
            point3Prev = polygon.Points[prev];
            point3Next = polygon.Points[next];
          }
          // coords collects the cursor plus each existing neighbour in 2D, giving at most a
          // triangle as the outline.
          coords.Points.Add(new Vector2(point));
          if (point3Prev != null)
          {
            coords.Points.Add(new Vector2(point3Prev));
            Point prevPoint = viewMap.WCtoDC(point3Prev);
            graphics.DrawLine(Pens.Black, prevPoint, p1);

            // Each rubber band also gets a length label; DrawLineLength receives null when the
            // view map is not a ViewMap2D.
            DrawLineLength(viewMap as ViewMap2D, graphics, new Line3(point3Prev, point));
          }
          if (point3Next != null)
          {
            coords.Points.Add(new Vector2(point3Next));
            Point nextPoint = viewMap.WCtoDC(point3Next);
            graphics.DrawLine(Pens.Black, nextPoint, p1);

            DrawLineLength(viewMap as ViewMap2D, graphics, new Line3(point3Next, point));

          }
        }
        else
        {
          // Edge offset: the distance from the move line to the cursor, measured in the polygon
          // plane, is applied with the opposite sign to every edge of a copy.
          Cad.CyMath.Plane plane = polygon.GetPolygonPlane();
          double dist = moveLine.GetDistanceTo(point, plane);
          // In the top view a polygon whose plane normal is -Z gets the sign flipped;
          // GetCursorHull and Draw3D make the same adjustment.
          if (viewMap.ViewMan is ViewManTopView && plane.Normal.NearEqual(Vector3.negativeUnitZ))
          {
            dist *= -1;
          }

          Poly3 testPoly = new Poly3(polygon);
          testPoly.Closed = closed;
          testPoly.MoveEdgesParallel(-dist, plane);
          Point[] ps = new Point[testPoly.PointCount];
          for (int i = 0; i < testPoly.PointCount; i++)
          {
            ps[i] = viewMap.WCtoDC(testPoly.Points[i]);
          }

          // Open polygons are drawn as a polyline, so no closing edge appears.
          if (testPoly.Closed)
          {
            graphics.DrawPolygon(Pens.Black, ps);
          }
          else
          {
            graphics.DrawLines(Pens.Black, ps);
          }

          // The stored outline is the convex hull of the offset polygon's edges in 2D, not the
          // offset polygon itself.
          coords = Poly2.ConvexHull(
            new Line2List(
              new Poly2(testPoly, AxisType.Z).GetEdges()
            )
          );

          // The offset copy is written into the tool's OldPoly on every draw, so the edge-move
          // tool holds the last previewed shape.
          ToolReshapeEdgeTranslation edgeMoveTool = tool as ToolReshapeEdgeTranslation;
          if (edgeMoveTool != null)
            edgeMoveTool.OldPoly.CopyValuesFrom(testPoly);
        }
        this.poly = new Poly3(coords);
      }

      // Crosshair: a vertical and a horizontal 20-pixel line centred on the cursor.
      Point p1s = new Point(p1.X, p1.Y - 10);
      Point p2s = new Point(p1.X, p1.Y + 10);
      graphics.DrawLine(Pens.Black, p1s, p2s);
      p1s.X = p1.X - 10;
      p1s.Y = p1.Y;
      p2s.X = p1.X + 10;
      p2s.Y = p1.Y;
      graphics.DrawLine(Pens.Black, p1s, p2s);
    }

    /// <summary>
    /// Shifts the move line parallel through the cursor and makes it meet the edges before and
    /// after the moved edge of the tool's OldPoly. Returns false with a null polygon when the move
    /// line is missing or degenerate, the cursor lies on one of its ends, the tool is not a
    /// ToolReshapeEdgeTranslation, or the result fails validation.
    /// </summary>
    protected bool PrepareMoveEdgeDrawing(Vector3 point, out Poly3 drawPoly)
    {
      drawPoly = null;

      // The plane below needs three distinct points, so these degenerate cases stop here.
      if(this.moveLine == null || this.moveLine.p1.NearEqual(this.moveLine.p2) || this.moveLine.p1.NearEqual(point) || this.moveLine.p2.NearEqual(point))
      {
        return false;
      }

      Plane pln = new Plane(this.moveLine.p1, this.moveLine.p2, point);
      double dist = this.moveLine.GetDistanceTo(point, pln);

      Line3 parallel = this.moveLine.CreateParallel(-dist, pln);
      ToolReshapeEdgeTranslation edgeMoveTool = tool as ToolReshapeEdgeTranslation;

      if (edgeMoveTool != null)
      {
        Poly3 polyOld = new Poly3(edgeMoveTool.OldPoly);
        Line3 inters1 = new Line3(parallel);
        // Both lines are extended far past their ends so an intersection is found even outside the
        // original segments.
        inters1.Extend(100000, 100000);

        // The previous edge ends at LineIndex and wraps: with LineIndex 0 and 5 points it runs
        // from point 4 to point 0.
        int indx = (edgeMoveTool.LineIndex == 0) ? polyOld.Points.Count - 1 : edgeMoveTool.LineIndex - 1;

        Line3 refLine1 = new Line3(polyOld.Points[indx], polyOld.Points[edgeMoveTool.LineIndex]);
        refLine1.Extend(100000, 100000);

        IntersectionResult inter = refLine1.IntersectionNew(inters1);
        // The corner at LineIndex moves to the intersection unless that coincides with an end of
        // the previous edge.
        if (inter.Intersection3 != null && !polyOld.Points[indx].NearEqual(inter.Intersection3) && !polyOld.Points[edgeMoveTool.LineIndex].NearEqual(inter.Intersection3))
        {
          polyOld.Points[edgeMoveTool.LineIndex].CopyValuesFrom(inter.Intersection3);
        }

        // The next edge starts right after LineIndex, wrapping to 0: for LineIndex 4 of 5 points
        // it runs from point 0 to point 1, and point 0 is the corner that moves.
        int indx2 = (polyOld.Points.Count > (edgeMoveTool.LineIndex + 1)) ? edgeMoveTool.LineIndex + 1 : 0;
        int indx3 = (polyOld.Points.Count > (indx2 + 1)) ? indx2 + 1 : 0;

        Line3 refLine2 = new Line3(polyOld.Points[indx2], polyOld.Points[indx3]);
        if (inter.Intersection3 != null)
        {
          polyOld.Points[edgeMoveTool.LineIndex].CopyValuesFrom(inter.Intersection3);
        }

        refLine2.Extend(100000, 100000);

        inter = refLine2.IntersectionNew(inters1);
        if (inter.Intersection3 != null && !polyOld.Points[indx2].NearEqual(inter.Intersection3) && !polyOld.Points[indx3].NearEqual(inter.Intersection3))
        {
          polyOld.Points[indx2].CopyValuesFrom(inter.Intersection3);
        }

        // The changed polygon is only accepted if it passes the self-intersection and consistency
        // checks.
        if (polyOld.UserValidation(Poly3.UserValidationFlags.SelfIntersectionCheck |
                                        Poly3.UserValidationFlags.CheckConsistency, false))
        {
          drawPoly = polyOld;
          // For objects with ResizeAtOnce the accepted shape is copied into OldPoly, so the next
          // preview starts from it.
          if (hookInformation.BaseObject is IReshapeable && ((IReshapeable)hookInformation.BaseObject).ResizeAtOnce)
          {
            edgeMoveTool.OldPoly.CopyValuesFrom(drawPoly);
          }
        }
      }

      return (drawPoly!=null);
    }

    /// <summary>
    /// Rebuilds the 3D preview on each call; old lines and faces are cleared first, so with the
    /// DrawCursor3D flag off the preview simply disappears.
    /// </summary>
    public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
    {
      ViewMap3D viewMap3D = viewMap as ViewMap3D;
      if (viewMap3D == null)
      {
        return;
      }
      if (visuObject == null)
      {
        return;
      }
      visuObject.Lines3D.Clear();
      this.visuFaces.ClearGeometry();
      if (FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCursor3D) == false)
      {
        return;
      }

      DrawCrosswire3D(point, null);

      IGeo3D geometry = hookInformation.Geometry;

      Poly3 polygon = null;

      if (geometry is Poly3Ex)
      {
        Poly3Ex polygon3Ex = geometry as Poly3Ex;

        // For a Poly3Ex only the first contour is previewed; with no contours only the crosshair
        // remains.
        polygon = (polygon3Ex.Contours.Count > 0) ? polygon3Ex.Contours[0] : null;
      }
      else if (geometry is Poly3)
      {
        polygon = geometry as Poly3;
      }

      if (polygon != null)
      {
        if (polygon.PointCount > 0)
        {
          Poly3 testPoly = (Poly3)polygon.Clone();
          // Point insertion replaces point 1 of the copy with the cursor.
          if (tool is ToolReshapePointInsertion)
          {
            testPoly.Points[1].CopyValuesFrom(point);
          }
          else
          {
            Poly3 testPoly1 = new Poly3();
            // Vertex move: the copy is rebuilt starting after the hooked point, wrapping around
            // and ending at the cursor, so A,B,C,D with PointIndex 1 becomes C,D,A,cursor.
            // PointIndex comes from the hook information, not from hookIndex.
            if (this.hookIndex > -1)
            {
              for (int i = hookInformation.PointIndex + 1; i < testPoly.Points.Count; i++)
              {
                testPoly1.Points.Add(testPoly.Points[i]);
              }

              for (int i = 0; i < hookInformation.PointIndex; i++)
              {
                testPoly1.Points.Add(testPoly.Points[i]);
              }

              testPoly1.Points.Add(point);

              testPoly = testPoly1;
            }
            else
            {
              Cad.CyMath.Plane plane = testPoly.GetPolygonPlane();
              double dist = moveLine.GetDistanceTo(point, plane);
              if (viewMap.ViewMan is ViewManTopView && plane.Normal.NearEqual(Vector3.negativeUnitZ))
              {
                dist *= -1;
              }
              testPoly.MoveEdgesParallel(-dist, plane);
            }
          }

          Vector3 normal = null;

          Cad.CyMath.Plane plane3 = testPoly.GetPolygonPlane();
          if (plane3 != null)
          {
            normal = plane3.Normal;
            // The normal is turned around when it points along the camera's viewing direction.
            if (viewMap3D.Camera.Direction.DotProduct(normal) > 0)
            {
              normal.Invert();
            }
            // The preview is always drawn closed, whatever the source polygon's setting.
            testPoly.Closed = true;
            DrawPolygon3D(testPoly, normal != null ? normal : Vector3.unitZ);
          }
        }
      }
      else if(geometry is Line3 && this.hookIndex<0)
      {
        Poly3 poly;
        if (!PrepareMoveEdgeDrawing(point, out poly))
        {
          // Returning here skips AddVisuObject, so an invalid edge move adds nothing to the view.
          return;
        }

        if (poly != null)
        {
          Cad.CyMath.Plane plane = poly.GetPolygonPlane();
          Vector3 normal = null;
          if (plane != null)
          {
            normal = plane.Normal;
            if (viewMap3D.Camera.Direction.DotProduct(normal) > 0)
            {
              normal.Invert();
            }
          }
          // Unit Z is used when the polygon has no plane.
          DrawPolygon3D(poly, normal != null ? normal : Vector3.unitZ);
        }
        else
        {
          Cad.CyVisu.Public.ColoredLine3 visuLine = new Cad.CyVisu.Public.ColoredLine3((Cad.CyMath.Geo3D.Line3)geometry, false, new Cad.CyMath.Color4(Color.Green), new Cad.CyMath.Color4(Color.Green), false, null,true);

          visuObject.Lines3D.Add(visuLine);
        }
      }

      viewMap3D.AddVisuObject(visuObject);
    }

    /// <summary>
    /// Computes the same outline Draw previews, without drawing, and stores polygon results in the
    /// poly field.
    /// </summary>
    public Cad.CyMath.IGeo3D GetCursorHull(Cad.CyMath.Vector3 point, ViewMapGeo viewMap)
    {
      Cad.CyCore.Tools.Tool tool = this.Tool;
      IGeo3D geometry = this.hookInformation.Geometry;

      if (geometry is Line3)
      {
        // Builds a new line from the geometry with both Z values set to 0.
        Line3 line = new Line3(geometry as Line3);

        line.p1.z = 0;
        line.p2.z = 0;

        if (hookIndex < 0)
        {
          Poly3 poly;
          // Validity is checked with the tool's current point, while the returned line is offset
          // through the given point.
          if (!PrepareMoveEdgeDrawing(this.Tool.CurrentPoint, out poly))
          {
            return null;
          }

          Plane pln = new Plane(this.moveLine.p1, this.moveLine.p2, point);
          double dist = this.moveLine.GetDistanceTo(point, pln);

          return this.moveLine.CreateParallel(-dist, pln);
        }
        else
        {
          Vector3 v = (hookIndex == 0) ? line.p2 : line.p1;
          Point p = viewMap.WCtoDC(v);
          if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
          {
            Vector3 normal = line.PerpendicularPoint(point);
            Point pr = viewMap.WCtoDC(normal);
          }
        }
      }
      else if (geometry is Rect3)
      {
        Rect3 rect = geometry as Rect3;

        ToolReshapeObject reshapeTool = tool as ToolReshapeObject;

        bool keepAspectRatio = reshapeTool != null ? reshapeTool.KeepAspectRatio : false;

        Rect3 testRect = new Rect3(rect);

        testRect.StretchAtHook(hookIndex, point, keepAspectRatio);

        return testRect.CreatePolygon();
      }
      else if (geometry is Poly3)
      {
        Poly3 polygon = geometry as Poly3;
        Poly2 coords = new Poly2();

        // Vertex move yields the cursor plus its neighbours; edge move yields the convex hull of
        // the offset polygon.
        if (hookIndex >= 0 && hookIndex < polygon.PointCount)
        {
          // Konturknoten soll bewegt werden
          int prev = hookIndex - 1;
          int next = hookIndex + 1;
          Vector3 point3Prev = null, point3Next = null;
          if (hookIndex == 0)
          { // der erste
            point3Next = polygon.Points[next];
            if (polygon.Closed)
            {
              prev = polygon.PointCount - 1;
              point3Prev = polygon.Points[prev];
            }
          }
          else if (hookIndex == polygon.PointCount - 1)
          {// der letzte
            point3Prev = polygon.Points[prev];
            if (polygon.Closed)
            {
              next = 0;
              point3Next = polygon.Points[next];
            }
          }
          else
          {
            point3Prev = polygon.Points[prev];
            point3Next = polygon.Points[next];
          }
          coords.Points.Add(new Vector2(point));
          if (point3Prev != null)
          {
            coords.Points.Add(new Vector2(point3Prev));
          }
          if (point3Next != null)
          {
            coords.Points.Add(new Vector2(point3Next));
          }
        }
        else
        {
          Cad.CyMath.Plane plane = polygon.GetPolygonPlane();
          double dist = moveLine.GetDistanceTo(point, plane);
          if (viewMap.ViewMan is ViewManTopView && plane.Normal.NearEqual(Vector3.negativeUnitZ))
          {
            dist *= -1;
          }
          // Unlike Draw, the Closed value is not copied explicitly here and the tool's OldPoly is
          // left untouched.
          Poly3 testPoly = new Poly3(polygon);
          testPoly.MoveEdgesParallel(-dist, plane);

          Point[] ps = new Point[testPoly.PointCount];
          for (int i = 0; i < testPoly.PointCount; i++)
          {
            ps[i] = viewMap.WCtoDC(testPoly.Points[i]);
          }

          coords = Poly2.ConvexHull(
            new Line2List(
              new Poly2(testPoly, AxisType.Z).GetEdges()
            )
          );
        }
        this.poly = new Poly3(coords);
      }

      return this.poly;
    }
  }
}
