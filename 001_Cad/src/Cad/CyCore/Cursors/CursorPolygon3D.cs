/*
 * Draws the 3D preview of a polygon being entered: the tool's placed points plus the path from the
 * last point to the cursor, shaded with a normal facing the camera, then a crosswire at the
 * cursor. Each call first clears the shared line and face geometry, so only the latest preview
 * stays visible.
 */
using System.Collections.Generic;
using Cad.CyCore.Tools;
using Cad.CyMath;
using Cad.CyUtil;
using Cad.CyMath.Geo3D;
using Cad.CyVisu;
using Cad.CyVisu.Collections;
using Cad.MiveTro;

namespace Cad.CyCore.Cursors
{
  public class CursorPolygon3D : CursorPolygon
  {
    private double m_scanSegLength;

    public CursorPolygon3D(Tool tool, double scanSegmentLength)
      : base(tool)
    {
      this.m_scanSegLength = scanSegmentLength;
    }

    public CursorPolygon3D(Tool tool, bool show3D)
      : base(tool, show3D)
    {
    }

    public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
    {
      ViewMap3D viewMap3D = viewMap as ViewMap3D;
      if (viewMap3D == null || this.visuObject == null)
        return;
      this.visuObject.Lines3D.Clear();
      this.visuFaces.ClearGeometry();
      if (!this.drawFlags.AnyFlagsSet(CursorDrawingFlags.DrawCursor3D))
        return;
      ToolPolygon tool = this.Tool as ToolPolygon;
      if (tool != null && tool.Poly.PointCount > 0)
      {
        Poly3 poly3 = (Poly3) tool.Poly.Clone();
        // Works on a clone so the tool's polygon is untouched; the edge from the last placed point
        // to the cursor is added as the points that CreateSegments builds for that line, not as
        // one straight segment.
        poly3.Points.AddRange((IEnumerable<Vector3>) ViewMap3D.CreateSegments(viewMap3D, new Line3(poly3.Points[tool.Poly.Points.Count - 1], point), tool.Document, this.m_scanSegLength = 0.02, new SceneNodeList(), true, (SceneNodeList) null, true, true, true).Points);
        poly3.Closed = false;
        Vector3 normal = null;
        // A plane can only be fitted from three points; a positive dot product means the normal
        // points away from the viewer, so it is inverted, and unit Z is the fallback when no plane
        // results.
        if (poly3.PointCount >= 3)
        {
          Plane polygonPlane = poly3.GetPolygonPlane();
          if (polygonPlane != (Plane) null)
          {
            normal = polygonPlane.Normal;
            if (viewMap3D.Camera.Direction.DotProduct(normal) > 0.0)
              normal.Invert();
          }
        }
        this.DrawPolygon3D(poly3, normal ?? Vector3.unitZ, (Color4) null);
      }
      viewMap3D.AddVisuObject(this.visuObject);
      this.DrawCrosswire3D(point, (Color4) null);
    }
  }
}
