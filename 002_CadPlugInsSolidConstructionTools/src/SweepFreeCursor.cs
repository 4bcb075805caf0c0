/*
 * Previews a free-form sweep while the user picks points. Update turns the tool's polygon plus the
 * cursor point into one swept solid per segment, adds a joint piece at each corner, and stores
 * their face polygons. Draw3D renders those faces with a rubber-band polygon, a 3D crosswire and
 * translucent squares on the restricted planes. Draw gives the 2D view the same polygon and a
 * crosshair. Update fills the face list and the squares, which Draw3D only reads, so Update must
 * run first for the preview to match the cursor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Infragistics.Win;
using Cad;
using Cad.CyAEC.Elements.PathConstruction;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyCore.Cursors;
using Cad.CyCore.Tools;
using Cad.MiveTro;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CySolid;
using Cad.CySolid.Collections;
using Cad.CyUtil;
using Cad.CyVisu;
using Cad.CyVisu.Public;

namespace Cad.PlugIns.SolidConstruction.Tools
{
  public class SweepFreeCursor : CursorPolygon
  {
    /// <summary>
    /// One line per picked point; after Update, entry i holds the endpoints of segment i, and an
    /// entry with no matching segment keeps its line from the picked point to the cursor.
    /// </summary>
    private List<Line3> paths;
    /// <summary>
    /// Face polygons of all swept segment solids, rebuilt on each Update and drawn by Draw3D.
    /// </summary>
    private Poly3ExList polys;
    /// <summary>
    /// Cross-section profile for the joint pieces; stays null if the properties hold no
    /// PathConstructionProperties.
    /// </summary>
    private Poly2 face;
    /// <summary>
    /// Square set by Update only from the second segment on, and only while the tool has a
    /// restricted plane.
    /// </summary>
    private Poly3 constraintSquare;
    private Poly3 constraintSquare2;


    public SweepFreeCursor(Cad.CyCore.Tools.Tool tool, BasePropertiesCollList propsList)
      : base(tool, true)
    {
      paths = new List<Line3>();
      var props = propsList.GetTypedObject(typeof(PathConstructionProperties)) as PathConstructionProperties;
      if (props != null)
        face = props.Face.GetPoly2(true);
    }

    public List<Line3> Paths
    {
      get { return paths; }
    }

    internal Cad.CyVisu.Public.ISceneNode VisuObject
    {
      get { return visuObject; }
    }

    /// <summary>
    /// Leaves polys empty when the tool is not a SolidToolFree, has no points, or the cursor sits
    /// on the first point.
    /// </summary>
    public void Update()
    {
      polys = null;
      polys = new Poly3ExList();
      Lines3DClear();
      var tool = this.tool as SolidToolFree;
      if (tool == null)
        return;

      if (tool.Poly == null || tool.Poly.PointCount == 0 || tool.Poly.Points[0].NearEqual(tool.CurrentPoint))
        return;
      paths.Clear();
      for (var i = 0; i < tool.Poly.Points.Count; i++)
        paths.Add(new Line3(tool.Poly.Points[i], tool.CurrentPoint));
      // Working copy, so the cursor point can be appended without changing the tool's polygon; a
      // cursor equal to the last point adds no zero-length segment.
      var poly = new Poly3(tool.Poly);
      if (!poly.LastPoint.NearEqual(tool.CurrentPoint))
        poly.Points.Add(tool.CurrentPoint);
      for (var i = 0; i < paths.Count; i++)
      {
        // Segment i needs points i and i+1; e.g. 3 picked points plus the cursor give 4 points, so
        // segments 0 to 2 are built.
        if (poly.PointCount < i + 2)
          break;
        var path = paths[i];
        var sweepPath = new Poly3();
        sweepPath.Points.Add(new Vector3(poly.Points[i]));
        sweepPath.Points.Add(new Vector3(poly.Points[i + 1]));
        path.p1.CopyValuesFrom(sweepPath.FirstPoint);
        path.p2.CopyValuesFrom(sweepPath.LastPoint);
        var solidTool = this.tool as SolidToolFree;
        var solid = new Solid();
        solid.IgnoreIntegrity = true;
        var profilePoly = new Poly3(((PathConstructionProperties)(solidTool.Properties.GetTypedObject(typeof(PathConstructionProperties)))).Face.GetPoly2(true));
        // The profile is turned a quarter turn about Z around its centre before it is swept along
        // the segment.
        profilePoly.Rotate(profilePoly.GetCenter(), Vector3.unitZ, Math.PI / 2);
        solid.Sweep(profilePoly, sweepPath, 0, 0, 0, 0);

        // From the second segment on, a joint piece is built at the corner shared with the
        // previous segment.
        if (i > 0)
        {
          if (solidTool?.RestrictedPlane != null)
          {
            constraintSquare = new Poly3();
            constraintSquare.Points.Add(new Vector3(-10, -10, 0));
            constraintSquare.Points.Add(new Vector3(10, -10, 0));
            constraintSquare.Points.Add(new Vector3(10, 10, 0));
            constraintSquare.Points.Add(new Vector3(-10, 10, 0));
            constraintSquare.Closed = true;
            constraintSquare2 = new Poly3(constraintSquare);
            // The inverse of the plane's inverse matrix maps the square from the XY plane onto the
            // restricted plane.
            constraintSquare.Transform(solidTool.RestrictedPlane.CreateInverseMatrix().Inverse());
            if (solidTool.RestrictedPlane2 != null)
              constraintSquare2.Transform(solidTool.RestrictedPlane2.CreateInverseMatrix().Inverse());
          }

          var line = new Line3(sweepPath.Points[0], sweepPath.Points[1]);
          if (line.Length > 0)
          {
            // The lengthened segment is swept in reverse, from p2 back to p1, with the unrotated
            // face profile.
            line.Extend(1, 0);
            sweepPath = new Poly3();
            sweepPath.Points.Add(line.p2);
            sweepPath.Points.Add(line.p1);
            var solid1 = new Solid();
            solid1.Sweep(new Poly3(face), sweepPath, 0, 0, 0, 0);

            sweepPath = new Poly3();
            sweepPath.Points.Add(new Vector3(paths[i - 1].p1));
            sweepPath.Points.Add(new Vector3(paths[i - 1].p2));
            line.p1.CopyValuesFrom(sweepPath.FirstPoint);
            line.p2.CopyValuesFrom(sweepPath.LastPoint);
            // A degenerate previous segment ends the whole update, so this and any later segment
            // add no faces.
            if (line.Length < 0.00001)
              return;

            line.Extend(0, 1);
            sweepPath = new Poly3();
            sweepPath.Points.Add(line.p1);
            sweepPath.Points.Add(line.p2);
            var solid2 = new Solid();
            solid2.Sweep(new Poly3(face), sweepPath, 0, 0, 0, 0);
            // Only the overlap of the two lengthened sweeps is merged into this segment's solid,
            // filling the corner.
            solid1.Intersection(new Solid(solid2));
            solid.Merge(solid1);
          }
        }

        polys.AddRange(solid.FacesPolys());
      }
    }

    /// <summary>
    /// Draws the picked polygon closed to the cursor as lines, then a crosshair in device
    /// coordinates. For example, a point mapped to (100, 50) gives arms from (100, 40) to (100, 60)
    /// and from (90, 50) to (110, 50).
    /// </summary>
    public override void Draw(Graphics graphics, IViewMapGeo viewMap, Vector3 point)
    {
      var pt = viewMap.WCtoDC(point);

      var polyTool = this.Tool as ToolPolygon;
      if (polyTool != null && polyTool.Poly.PointCount > 0)
      {
        var poly = new Poly3(polyTool.Poly);
        poly.Points.Add(point);
        Lines3DAddPoly(poly);
        DrawLines3D(graphics, viewMap, Vector3.zeroVector);
      }

      using (var gdiDrawing = new Cursor.GdiXorDrawing(graphics, lineWidth, lineColor))
      {
        var armStart = new Point(pt.X, pt.Y - 10);
        var armEnd = new Point(pt.X, pt.Y + 10);
        gdiDrawing.DrawLine(armStart, armEnd);
        armStart.X = pt.X - 10;
        armStart.Y = pt.Y;
        armEnd.X = pt.X + 10;
        armEnd.Y = pt.Y;
        gdiDrawing.DrawLine(armStart, armEnd);
      }
    }

    public override void Draw3D(IViewMapGeo viewMap, Vector3 point)
    {
      var viewMap3d = viewMap as ViewMap3D;
      if (viewMap3d == null)
        return;
      if (visuObject == null)
        return;
      // Old cursor geometry is removed first, so with the crosswire flag cleared the cursor shows
      // nothing.
      this.visuObject.Lines3D.Clear();
      this.visuObject.Lines3D.Clear();
      this.visuObject.RemoveChildren();
      this.visuFaces.ClearGeometry();
      this.visuFaces.RemoveChildren();
      if (!FlagSet.AnyFlagsSet(drawFlags, CursorDrawingFlags.DrawCrosswire3D))
        return;
      DrawCrosswire3D(point, null);
      var solidTool = this.tool as SolidToolFree;
      // The rubber polygon is skipped while the cursor lies on the first point.
      if (solidTool != null && solidTool.Poly.PointCount > 0 && !solidTool.Poly.Points[0].NearEqual(point))
      {
        var poly = (Poly3)solidTool.Poly.Clone();
        if (!poly.LastPoint.NearEqual(point))
          poly.Points.Add(point);

        Vector3 normal = null;
        if (poly.PointCount >= 3)
        {
          var plane = poly.GetPolygonPlane();
          if (plane != null)
          {
            normal = plane.Normal;
            // The normal is flipped when it points along the camera direction, so the polygon
            // faces the viewer; with fewer than three points or no plane, unitZ is used.
            if (viewMap3d.Camera.Direction.DotProduct(normal) > 0)
              normal.Invert();
          }
        }

        base.DrawPolygon3D(poly, normal ?? Vector3.unitZ, null);
      }

      // Sweep faces from the last Update are drawn opaque.
      visuFaces.Material.Transparency = 0;
      if (polys != null)
      {
        Lines3DAddPolys(polys);
        visuFaces.AddPolygons(polys);
      }

      // Half-transparent, two-sided squares mark the restricted planes: red for the first plane,
      // green for the second.
      var geoNode = SceneManager.CreateGeometryNode();
      geoNode.Material = SceneManager.CreateBaseMaterial();
      geoNode.Material.BaseColor = new Color4(Color.Red);
      geoNode.Material.Transparency = 0.5;
      geoNode.AddPolygon(constraintSquare);
      geoNode.Material.TwoSided = true;
      visuObject.AddChild(geoNode);
      visuObject.AddChild(visuFaces);
      viewMap3d.AddVisuObject(visuObject);

      if (solidTool.RestrictedPlane2 != null)
      {
        geoNode = SceneManager.CreateGeometryNode();
        geoNode.Material = SceneManager.CreateBaseMaterial();
        geoNode.Material.BaseColor = new Color4(Color.Green);
        geoNode.Material.Transparency = 0.5;
        geoNode.AddPolygon(constraintSquare2);
        geoNode.Material.TwoSided = true;
        visuObject.AddChild(geoNode);

        viewMap3d.AddVisuObject(visuObject);
      }
    }
  }
}
