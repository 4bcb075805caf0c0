/*
 * Previews the rotation of one or more objects around the tool's start point while the angle is
 * being picked. Draw fills Lines3D with world-space outline lines on first use, rotates them with
 * a matrix on each call and paints them through GdiXorDrawing. In the view where rotation started
 * it also draws the pivot, a reference line and an angle arc. Draw3D builds a scene group from the
 * objects once and rotates it incrementally, keeping the last angle and pivot so it can undo them
 * before applying the new rotation. Nothing rotates unless the tool is a ToolRotate with a
 * StartPoint.
 */
using System;
using System.Drawing;
using Cad.CyCore.Tools;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyVisu.Public;
using Cad.CyCore.Collections;
using Cad.MiveTro;

namespace Cad.CyCore.Cursors
{
	public class CursorRotate : CursorBaseObject
  {
    /// <summary>
    /// Angle applied to visuObject by the previous Draw3D call; 0 before the first call.
    /// </summary>
    double rotationAngle;
    /// <summary>
    /// Pivot of that previous rotation; it starts at the origin, and with angle 0 the first undo
    /// changes nothing.
    /// </summary>
    readonly Vector3 cursorRefPoint = new Vector3(0, 0, 0);
    public CursorRotate(Cad.CyCore.Tools.Tool tool, BaseObject baseObject, Vector3 refPoint)
      :base(tool, baseObject, refPoint)
    {

    }

    public CursorRotate(Cad.CyCore.Tools.Tool tool, BaseObjectCollList baseObjects, Vector3 refPoint)
      :base(tool, baseObjects, refPoint)
    {

    }

    public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
    {
      // The using block disposes the drawing context on every return path, including the early
      // ones.
      using (Cursor.GdiXorDrawing xorDrawing = new GdiXorDrawing(graphics, this.lineWidth, this.lineColor))
      {
        Point p1 = viewMap.WCtoDC(point);
        ToolRotate tool = this.tool as ToolRotate;

        if (tool != null)
        {
          if (tool.StartPoint == null)
          {
            return;
          }

          Vector3 newPos = (Vector3)tool.StartPoint.Clone();
          double angle = tool.CalculateAngle(point);
          // The angle sign is inverted when rotation started in a top or plan view; Draw3D does
          // the same.
          if (tool.StartViewMap.ViewMan is ViewManTopView ||
            tool.StartViewMap.ViewMan is ViewManPlan)
            angle = -angle;

          // Rotation about the axis through StartPoint: move the pivot to the origin, rotate, then
          // move it back.
          Matrix4 matrix = new Matrix4();

          matrix.InitAxisRotated(tool.Axis, angle);
          matrix.PreTranslate(newPos.Inverted());
          matrix.PostTranslate(newPos);

          // Outline lines are built only once; later calls just transform the cached lines.
          if (this.Lines3D.Count == 0)
          {
            foreach (IBaseObject obj in this.baseObjects)
            {
              var to = ((BaseObject)obj);
              if (to is BConstructionalElement)
              {
                ISceneNode node = ((BConstructionalElement)to).GetVisualizationObject();
                if (node != null)
                {
                  // Constructional elements contribute the 12 edges of their world bounding box:
                  // four bottom, four top and four vertical.
                  IBounds b = node.WorldBounds;
                  Vector3 min = b.BoxMin;
                  Vector3 max = b.BoxMax;
                  Lines3D.Add(new Line3(min.x, min.y, min.z, max.x, min.y, min.z));
                  Lines3D.Add(new Line3(max.x, min.y, min.z, max.x, max.y, min.z));
                  Lines3D.Add(new Line3(max.x, max.y, min.z, min.x, max.y, min.z));
                  Lines3D.Add(new Line3(min.x, max.y, min.z, min.x, min.y, min.z));

                  Lines3D.Add(new Line3(min.x, min.y, max.z, max.x, min.y, max.z));
                  Lines3D.Add(new Line3(max.x, min.y, max.z, max.x, max.y, max.z));
                  Lines3D.Add(new Line3(max.x, max.y, max.z, min.x, max.y, max.z));
                  Lines3D.Add(new Line3(min.x, max.y, max.z, min.x, min.y, max.z));

                  Lines3D.Add(new Line3(min.x, min.y, max.z, min.x, min.y, min.z));
                  Lines3D.Add(new Line3(max.x, max.y, max.z, max.x, max.y, min.z));
                  Lines3D.Add(new Line3(max.x, min.y, max.z, max.x, min.y, min.z));
                  Lines3D.Add(new Line3(min.x, max.y, max.z, min.x, max.y, min.z));
                }
              }
              else if (viewMap is ViewMap2D)
              {
                // Other objects are outlined only in 2D views, as a closed loop through their 2D
                // polygon converted back to world coordinates; the last point links back to the
                // first.
                Poly2 p = to.GetPoly2D(viewMap.ViewMan as ViewMan2D);
                if (p != null)
                {
                  for (int i = 0; i < p.PointCount; i++)
                  {
                    int nextIndx = i + 1;
                    if (nextIndx >= p.PointCount)
                      nextIndx = 0;
                    Vector3 startPoint = ((ViewMap2D)viewMap).ViewManCtoWC(p.Points[i]);
                    Vector3 endPoint = ((ViewMap2D)viewMap).ViewManCtoWC(p.Points[nextIndx]);
                    Lines3D.Add(new Line3(startPoint.x, startPoint.y, startPoint.z, endPoint.x, endPoint.y, endPoint.z));
                  }
                }
              }
            }
          }

          // Segments that land on the same device pixels are drawn only once.
          LinePixList list = new LinePixList();

          foreach (Line3 l in Lines3D)
          {
            Vector3 p3 = l.p1.Transformed(matrix);
            Vector3 p4 = l.p2.Transformed(matrix);
            Point pt1 = viewMap.WCtoDC(p3);
            Point pt2 = viewMap.WCtoDC(p4);

            LinePix pix = new LinePix(pt1.X, pt1.Y, pt2.X, pt2.Y);
            bool found = false;
            foreach (LinePix li in list)
            {
              found = li.Equals(pix);
              if (found)
              {
                break;
              }
            }

            if (!found)
            {
              list.Add(pix);
            }
          }

          foreach (LinePix lpx in list)
          {
            xorDrawing.DrawLine(lpx.p1, lpx.p2);
          }

          // Crosshair, pivot line and angle marks appear only in the view where rotation started.
          if (tool.StartViewMap != viewMap)
          {
            return;
          }

          Point p1s = new Point(p1.X, p1.Y - 10);
          Point p2s = new Point(p1.X, p1.Y + 10);
          xorDrawing.DrawLine(p1s, p2s);
          p1s.X = p1.X - 10;
          p1s.Y = p1.Y;
          p2s.X = p1.X + 10;
          p2s.Y = p1.Y;
          xorDrawing.DrawLine(p1s, p2s);


          Point p3d = viewMap.WCtoDC(newPos);
          xorDrawing.DrawLine(p3d, p1);
          double radius = newPos.GetDistanceTo(point);
          // The reference line runs from the pivot along BaseAxis, with the cursor's distance as
          // its length.
          Point pRef = viewMap.WCtoDC(newPos + tool.BaseAxis * radius);
          xorDrawing.DrawLine(pRef, p3d);
          ViewMap2D vm2D = viewMap as ViewMap2D;
          if (vm2D == null)
          {
            return;
          }
          // The arc uses three quarters of that radius: a cursor 40 units from the pivot gives a
          // 30-unit arc between the cursor and the reference line.
          Circle2 circ = new Circle2(vm2D.WCtoViewManC(newPos), radius * 0.75);
          Vector2 rectMin, rectMax;
          circ.GetCorners(out rectMin, out rectMax);
          Point rectBoundMin = vm2D.ViewManCtoDC(rectMin);
          Point rectBoundMax = vm2D.ViewManCtoDC(rectMax);
          Point arcStart = p1;
          Point arcEnd = pRef;
          xorDrawing.DrawArc(rectBoundMin, rectBoundMax, arcEnd, arcStart);
        }
      }
    }

    public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
    {
      // Builds the preview group once, from each object's cursoring node, or from a clone of a
      // constructional element's visualization node when there is none; with no children
      // visuObject stays null and nothing is drawn.
      if (visuObject == null)
      {
        ViewMan3D viewMan = viewMap.ViewMan as ViewMan3D;
        if (viewMan == null)
        {
          return;
        }
        IGroupNode group = SceneManager.CreateGroupNode();
        foreach (IBaseObject iObj in this.baseObjects)
        {
          var obj = ((BaseObject)iObj);
          ISceneNode curObj = viewMan.GetCursoringObject(obj);
          if (curObj != null)
          {
            group.AddChild(curObj);
          }
          else
          {
            BConstructionalElement elem = obj as BConstructionalElement;
            if (elem != null)
            {
              curObj = elem.GetVisualizationObject();
              if (curObj != null)
              {
                curObj = (ISceneNode)curObj.Clone();
                group.AddChild(curObj);
              }
            }
          }
        }
        if (group.ChildCount > 0)
        {
          visuObject = group;
        }
      }
      if (visuObject == null)
      {
        return;
      }

      ViewMap3D viewMap3D = viewMap as ViewMap3D;
      if (viewMap3D != null)
      {
        ToolRotate tool = this.tool as ToolRotate;
        if (tool != null)
        {
          if (tool.StartPoint == null)
          {
            return;
          }

          Vector3 newPos = (Vector3)tool.StartPoint.Clone();
          double angle = tool.CalculateAngle(point);

          if (tool.StartViewMap.ViewMan is ViewManTopView ||
            tool.StartViewMap.ViewMan is ViewManPlan)
          {
            angle = -angle;
          }
          // Undo the previous rotation before applying the new one so rotations do not pile up:
          // after 30° and then 45° about the same pivot the group ends at 45°, not 75°.
          visuObject.TransformControl.Rotate(cursorRefPoint, tool.Axis, -rotationAngle);
          visuObject.TransformControl.Rotate(newPos, tool.Axis, angle);

          viewMap3D.AddVisuObject(visuObject);

          // Remember the applied angle and pivot for the next undo.
          rotationAngle = angle;
          cursorRefPoint.CopyValuesFrom(newPos);
        }
      }
    }
  }
}
