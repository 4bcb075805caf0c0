using Cad.CyCore.Cursors;
using Cad.CyCore.Collections;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;
using Cad.CyUtil.Windows.Forms;
using Cad.CyVisu;
using Cad.CyVisu.Public;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Cursor = Cad.CyCore.Cursors.Cursor;
using Point = System.Drawing.Point;
using Cad.MiveTro;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Tools.Relative
{
  //	-------------------------
  /// <summary>
  /// Wird von anderen Tools gebraucht, sollte selbst nicht benutzt werden, außer zur Bestimmung
  /// einer  erst einmal irgendeinenE benein Ebene mit Hilfe der Autopunktsuche
  /// </summary>
  public class NestToolPointRelativeTo : Tool
  {
    #region Events, Delegates
    public delegate Triangle3List OnSurfaceUnderCursorEventHandler(object sender, EventArgsRelativeTo args);
    public event NestToolPointRelativeTo.OnSurfaceUnderCursorEventHandler OnSurfaceUnderCursor;
    public EventHandler RelativeToolMouseMove;
    public event EventHandler OnBasePropertiesChanged;
    #endregion Events, Delegates

    #region enum
    public enum eSnapType
    {
      nothing = 0,
      point = 1,
      edge = 2,
      intersectionWithEdge = 3,
    }
    #endregion Enums
    #region Properties
    #region public Properties
    public eSnapType SnapType { get; set; } = eSnapType.nothing;
    public int Step => step;
    public Tool ParentTool { get; set; }
    public Vector3 Point1 { get; set; }
    public Vector3 Point2 { get; set; }
    public Plane ReferencePlane => refPlane;
    public Line3 ReferenceLine => referenceLine;
    public Triangle3List TrianglesUnderCursor => tris;

    public Line3List OutsideLines => borderLines;

    public Matrix34 ReferencePlaneMatrix => refPlaneMatrix;

    public Matrix34 ReferencePlaneMatrixInvers => refPlaneMatrixInvers;
    #endregion public Properties

    #region private fields
    private Triangle3List tris = new Triangle3List();
    private Line3List borderLines = new Line3List();
    private int step;
    private bool allowToggle = true;
    private Plane refPlane;
    internal Line3 referenceLine;
    private Matrix34 refPlaneMatrix = null;
    private Matrix34 refPlaneMatrixInvers = null;
    private readonly BasePropertiesCollList propertyList;

    #endregion private fields
    #region public AllowToggle
    /// <summary>
    /// Kann die Eingabe gewechselt werden
    /// </summary>
    public bool AllowToggle { get => allowToggle; set => allowToggle = value; }
    #endregion public AllowToggle
    #endregion Properties
    //	---------------------


    //	---------------------
    #region Constructor


    public NestToolPointRelativeTo(Tool tool, Document doc, BFoil foil, string undoText, Cursor cursor)
      : base(doc, foil, undoText, cursor, ExclusiveMode.Nestable)
    {
      ParentTool = tool;
      if (cursor == null)
        this.cursor = new CursorPointRelativeTo(this);
      ToolConstraintStack.Push(new NestConstraintRelativeTo(this));
    }
    public NestToolPointRelativeTo(Tool tool, Document doc, BFoil foil, string undoText, Cursor cursor,
                             BaseProperties elementProps)
       : base(doc, foil, undoText, cursor, ExclusiveMode.Nestable)
    {
      ParentTool = tool;
      if (elementProps != null)
      {
        propertyList = new BasePropertiesCollList();
        propertyList.Add(elementProps);
      }
      if (cursor == null)
        this.cursor = new CursorPointRelativeTo(this);
      ToolConstraintStack.Push(new NestConstraintRelativeTo(this));
    }
    /// <summary>
    /// Ein Polygon3Ex könnte aus einem Vorgängerprojekt stammen.
    /// </summary>
    /// <param name="tool"></param>
    /// <param name="doc"></param>
    /// <param name="foil"></param>
    /// <param name="undoText"></param>
    /// <param name="cursor"></param>
    /// <param name="polyEx"></param>
    public NestToolPointRelativeTo(Tool tool, Document doc, BFoil foil, string undoText, Cursor cursor,
                             Cad.CyMath.Geo3D.Poly3Ex polyEx)
       : base(doc, foil, undoText, cursor, ExclusiveMode.Nestable)
    {
      ParentTool = tool; // der Vorgänger
      refPlane = polyEx.GetPolygonPlane();
      step = 0;
      if (refPlane != null)
      {
        if (refPlane.Normal.z < -0.0001)
        {
          Plane pln = new Plane(refPlane.Normal * -1, refPlane.D * -1);
          refPlane = pln;
        }
        PlanePN pn = new PlanePN(refPlane.Normal * refPlane.D, refPlane.Normal);
        refPlaneMatrixInvers = CalcMatrix(pn);
        refPlaneMatrix = Matrix34.Invert(refPlaneMatrixInvers);
        step = 1;
        foreach (Poly3 poly3D in polyEx.Contours)
        {
          for (int ii = 0; ii < poly3D.Points.Count; ii++)
          {
            int nextIndex = (ii + 1) % poly3D.Points.Count;
            Line3 line = new Line3();
            line.p1.CopyValuesFrom(poly3D.Points[ii]);
            line.p2.CopyValuesFrom(poly3D.Points[nextIndex]);
            borderLines.Add(line);
          }
        }
      }

      if (cursor == null)
        this.cursor = new CursorPointRelativeTo(this);
      ToolConstraintStack.Push(new NestConstraintRelativeTo(this));
    }
    #endregion Constructor
    //	-------------------------
    #region GetSnapRadiusWC

    /// <summary>
    /// Der Bereich für die Suche wird im WC Bereich als Kreis gelegt
    /// </summary>
    /// <param name="point3D">Der Punkt im WC, zu dem ein Radius bestimmt werden soll</param>
    /// <param name="viewMapGeo">Die Sicht, welche kalibriert werden soll</param>
    /// <returns>Der Radius in WC</returns>
    public double GetSnapRadiusWC(Vector3 point3D, ViewMapGeo viewMapGeo)
    {
      try
      {
        int snapRadiusPix = Application.Settings.Snap.SnapRadius;
        double distWC = 0;
        if (viewMapGeo is ViewMap3D)
        {
          // der WC Radius wird mit numerischen Mitteln im Raum bestimmt
          Point p1 = viewMapGeo.WCtoDC(point3D);
          Point p2 = new Point(p1.X + snapRadiusPix, p1.Y);
          Ray ray3D_p1 = viewMapGeo.GetViewRay(p1);
          Ray ray3D_p2 = viewMapGeo.GetViewRay(p2);
          double s = 0;
          Vector3 p1WC = Vector3.PlumbPoint(point3D, ray3D_p1.origin, ray3D_p1.origin + ray3D_p1.direction, ref s);
          Vector3 p2WC = Vector3.PlumbPoint(p1WC, ray3D_p2.origin, ray3D_p2.origin + ray3D_p2.direction, ref s);
          if (p2WC != null)
            distWC = Util.Max(0.0005, p1WC.GetDistanceTo(p2WC)); // man könnte auch einen Flächenmittelpunkt zu einer Kante nehmen
        }
        else if (viewMapGeo != null)
        {
          Vector3 point = viewMapGeo.DCtoWC(new Point(0, 0));
          distWC = viewMapGeo.DCtoWC(new Point(snapRadiusPix, 0)).GetDistanceTo(point);
        }
        return distWC;
      }
      catch (Exception x)
      {
        Logging.Log(this, x.StackTrace, LoggingType.Debug);
      }
      return 0;
    }
    #endregion
    #region private static bool InRange(Vector3 a, Vector3 b, double range)
    /// <summary>
    /// Prüft, ob ein Punkt in einem Bereich liegt
    /// </summary>
    /// <param name="a">Der zu testende Punkt</param>
    /// <param name="b">Der Bezugspunkt</param>
    /// <param name="range">Zahl mit Abstandswert</param>
    /// <returns>false / true</returns>
    private static bool InRange(Vector3 a, Vector3 b, double range)
    {
      if (a.x < b.x - range) return false;
      if (a.y < b.y - range) return false;
      if (a.z < b.z - range) return false;
      if (a.x > b.x + range) return false;
      if (a.y > b.y + range) return false;
      if (a.z > b.z + range) return false;
      return true;
    }
    #endregion  private static bool InRange(Vector3 a, Vector3 b, double range)
    #region internal void SnapToReferencePlane(ViewMapGeo viewMap, Vector3 point3D)
    /// <summary>
    /// In Konstruktionszeiche muss der Punkt berechnet werden, welcher mit
    /// snap_to_Surface_X bestimmt wurde. Er wird in die Erkennungsebene eingepasst.
    /// </summary>
    /// <param name="viewMap">Die Kamerasicht</param>
    /// <param name="point3D">Der zu berechnende Punkt im WC entspricht im DC CurrentPixPoint</param>
    internal void SnapToReferencePlane(ViewMapGeo viewMap, Vector3 point3D)
    {

      SnapType = eSnapType.nothing;
      if (refPlane == null)
        return;
      if (viewMap is ViewMap3D map)
      {//Die Erkennungsebene ist festgelegt, also auf diese umrechnen
        SnapToReferencePlane3D(map, point3D);
        return;
      }

      IntersectionResult intersectionResult3 = viewMap.GetViewRay(point3D).Intersection(refPlane);
      if (intersectionResult3.IsIntersecting)
        point3D.CopyValuesFrom(intersectionResult3.Intersection3);
      //Die Sicht ist nicht die 3Dsicht, ssomit wird das Ergebnis in die Ebene eingepasst
      return;
    }
    #endregion
    #region private void SnapToReferencePlane3D(ViewMap3D map3D, Vector3 point3D)
    /// <summary>
    /// In einer 3D Ansicht wird der Punkt auf die Erkennungsebene gelegt,
    /// zuvor wird noch eine Nistepunktsuche auf Eckpunkte und Kanten durchgeführt.
    /// </summary>
    /// <param name="map3D">Die 3D Ansicht</param>
    /// <param name="point3D">Der zu bearbeitende Punkt</param>
    private void SnapToReferencePlane3D(ViewMap3D map3D, Vector3 point3D)
    {
      if (refPlane == null || map3D == null)
      {
        return;
      }

      Ray cursorRay = map3D.GetViewRay(CurrentPixPoint);
      IntersectionResult rayPlaneIntersec = cursorRay.Intersection(refPlane);
      // bestimme die Schnittebene zur vorher bestimmten Plane, welche eine weitere Korrektur erlaubt
      if (rayPlaneIntersec.IsIntersecting)
      {
        Vector3 pWC = rayPlaneIntersec.Intersection3;
        double snapRadiusWC = GetSnapRadiusWC(pWC, map3D);
        #region Eckpunkt bestimmen
        //Snap auf die Eckpunkte der Randkanten
        //wenn mehrere vorhanden sind, den nahestehnden Punkt nehmen
        List<Vector3> listSnapPointsWC = new List<Vector3>();
        foreach (Line3 line in borderLines)
        {
          if (InRange(pWC, line.p1, snapRadiusWC))
            listSnapPointsWC.Add(line.p1);
          
        }
        if (listSnapPointsWC.Count > 0)
        {
          double minDistance = double.MaxValue;
          Vector3 pSelected = new Vector3();
          foreach (Vector3 pin in listSnapPointsWC)
          {
            double distance = pin.GetDistanceTo(pWC);
            if (distance < minDistance)
            {
              minDistance = distance;
              pSelected.CopyValuesFrom(pin);
            }
          }
          if (minDistance < double.MaxValue)
          {
            point3D.CopyValuesFrom(pSelected);
            SnapType = eSnapType.intersectionWithEdge;
            return;
          }
        }
        #endregion Eckpunkt bestimmen
        //wir benötigen jetzt einen Bezugspunkt
        //damit sind wir schon in der richigen Ebene
        cursorRay = map3D.GetViewRay(CurrentPixPoint);
        rayPlaneIntersec = cursorRay.Intersection(refPlane);
        if (rayPlaneIntersec.IsIntersecting)
        {
          //jetzt brauchenwir den letzten Snap
          if (snapInfo.Count > 0)
          {
            SnapData snapData = snapInfo[0];
            if (snapData.Type == SnapData.SnapType.Line)
            {
              //Snap auf eine Kante z.B. eine höhere Ebene
              try
              {

                if (snapData.SnapObject3D != null && snapData.SnapObject3DTriangleID >= 0)
                {
                  // bildet auch die Kante
                  IDisplayList dlSnap = snapData.SnapObject3D.DisplayList;
                  int v1 = 0;
                  int v2 = 0;
                  int v3 = 0;
                  Vector3[] pv = new Vector3[] { new Vector3(), new Vector3(), new Vector3() };
                  dlSnap.GetFace(snapData.SnapObject3DTriangleID, ref v1, ref v2, ref v3);
                  dlSnap.GetVertex(v1, pv[0]);
                  dlSnap.GetVertex(v2, pv[1]);
                  dlSnap.GetVertex(v3, pv[2]);
                  Vector3 p1 = cursorRay.origin + cursorRay.direction;//ein punkt auf der Linie
                  double s = 0;
                  double mindist = double.MaxValue;
                  Vector3 pSel = null;
                  foreach (Vector3 p in pv)
                  {
                    Vector3 plumbPoint = Vector3.PlumbPoint(p, cursorRay.origin, p1, ref s);
                    if (plumbPoint != null)
                    {
                      double distance = plumbPoint.GetDistanceTo(p);
                      if (distance < snapRadiusWC && distance < mindist)
                      {
                        mindist = distance;
                        pSel = new Vector3(p);
                      }
                    }
                  }
                  if (pSel != null && refPlane != null)
                  {
                    Vector3 ip = new PlanePN(refPlane.Normal * refPlane.D, refPlane.Normal).Intersection(pSel, pSel + refPlane.Normal);
                    if (ip != null)
                    {
                      point3D.CopyValuesFrom(ip);
                      SnapType = eSnapType.intersectionWithEdge;
                      return;
                    }
                  }
                }
              }
              catch { }
            }


          }
          //letzter Resort
          point3D.CopyValuesFrom(pWC);
        }
      }
    }
    #endregion
    #region static public Vector3 GetSnapRadiusDiagonalpoint(Vector3 point3D, ViewMapGeo viewMapGeo, bool xNegativ)
    /// <summary>
    /// Bestimmt einen Punkt Sichtebene, welcher einen Anhaltpunkt in
    /// einer 3D Sicht bietet.
    /// Der erste Punkt des Kreises wird in X-Richtung berechnet, der zweite
    /// 45° weiter links unten , wobei der übergebene Punkt point3D das Zentrum ist.
    /// </summary>
    /// <param name="point3D">Der Kreismittelpunkt</param>
    /// <param name="viewMapGeo">Die Sicht</param>
    /// <param name="xNegativ">falls xNegativ= true wird der Punkt in der -X Achse bestimmt. </param>
    /// <returns>Ein Punkt3D, welcher den Radius bestimmt</returns>
    public static Vector3 GetSnapRadiusDiagonalpoint(Vector3 point3D, ViewMapGeo viewMapGeo, bool xNegativ)
    {
      try
      {
        int snapRadiusPix = Application.Settings.Snap.SnapRadius;

        #region wenn viewMapGeo ViewMap3D ist, einen Mindestscreen-Bereich in WC speichern
        if (viewMapGeo is ViewMap3D)
        {
          int sh45 = (int)(snapRadiusPix * 0.70711);//Seitenlänge im gedachten rechtwinkligen Dreieck
          Point p = viewMapGeo.WCtoDC(point3D);
          Point p2;
          if (xNegativ)
            p2 = new Point(p.X - sh45, p.Y + sh45);
          else
            p2 = new Point(p.X + sh45, p.Y + sh45);
          Ray ray3D_p = viewMapGeo.GetViewRay(p);
          Ray ray3D_p2 = viewMapGeo.GetViewRay(p2);
          double s = 0;
          Vector3 p1WC = Vector3.PlumbPoint(point3D, ray3D_p.origin, ray3D_p.origin + ray3D_p.direction, ref s);
          Vector3 p2WC = Vector3.PlumbPoint(p1WC, ray3D_p2.origin, ray3D_p2.origin + ray3D_p2.direction, ref s);
          if (p2WC != null)
            return p2WC;
        }
        #endregion
        return null;
      }
      catch (Exception x)
      {
        Logging.Log(null, x.StackTrace, LoggingType.Debug);
      }
      return null;
    }
    #endregion
    #region internal static BaseObject GetSnappedObject(Tool tool)

    /// <summary>
    /// Bestimmt das Objekt, auf welches der aktuelle Snap des Tools zeigt.
    /// </summary>
    /// <param name="tool">Das Tool mit den Snapinformationen</param>
    /// <returns>Das gefundene Objekt oder null</returns>
    internal static BaseObject GetSnappedObject(Tool tool)
    {
      SnapInfo si = tool.SnapInfo;
      if (si != null && si.Count > 0)
      {
        if (tool.CurrentViewMap is ViewMap3D map)
        {
          foreach (SnapData data in si)
          {
            if (data.SnapObject3D != null)
            {

              return tool.Document.FindBaseObjectByGuid(data.SnapObject3D.Root.GUID) as BaseObject;
            }
          }
        }
        else
        {
          //AnderViewmap mal schauen was drinsteck
          foreach (SnapData data in si)
          {
            if (data.SnapObject != null)
            {
              if (data.SnapObject.Owner != null)
              {
                return data.SnapObject.Owner;
              }
            }
          }
        }
      }
      return null;
    }


    #endregion



    #region private Triangle3List OnSurface(EventArgsRelativeTo args)
    /// <summary>
    /// Aus dem Programm eine liefernde Funktion, welche alle Oberflächendreiecke
    /// liefert, in dessen Nähe sich der Punkt point3D befindet.
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    private Triangle3List OnSurface(EventArgsRelativeTo args)
    {
      if (OnSurfaceUnderCursor != null)
        return OnSurfaceUnderCursor(this, args);
      return null;
    }

    private void DetectReferencePlane(IViewMapGeo viewMap)
    {
      Vector3 pos3D_map = null;
      Plane recentRefPlane = refPlane;
      try
      {
        EventArgsRelativeTo args = new EventArgsRelativeTo(GetSnappedObject(this), viewMap);
        Triangle3List fromOuterWorldTri = OnSurface(args);
        if (viewMap is ViewMap3D map)
        {
          pos3D_map = map.DCtoWC(CurrentPixPoint);
          Triangle3List triSurface = null;
          if (fromOuterWorldTri != null)
            triSurface = fromOuterWorldTri;
          else
            triSurface = CursorPointRelativeTo.GetActiveTriangle3List(this, pos3D_map, true);
          if (triSurface != null && triSurface.Count > 0)
          {
            Triangle3 firstTri = triSurface[0];
            Plane pln = new Plane(firstTri.p1, firstTri.p2, firstTri.p3);
            if (refPlane == null)
            {
              refPlane = pln;
            }
            else
            {
              if (Math.Abs(pln.A - refPlane.A) > 0.000001 ||
                 Math.Abs(pln.B - refPlane.B) > 0.000001 ||
                 Math.Abs(pln.C - refPlane.C) > 0.000001 ||
                 Math.Abs(pln.D - refPlane.D) > 0.000001)
                refPlane = pln;
            }
          }
          else
          {
            refPlane = null;
          }
        }
        else
        {
          refPlane = null;
          tris.Clear();
        }
        if (!ReferenceEquals(recentRefPlane, refPlane))
        {//umgestürzt
          tris.Clear();
          if (fromOuterWorldTri != null)
          {              //Es wird von außen bestimmt

            tris.AddRange(fromOuterWorldTri);
            BuildLinesFromTris(fromOuterWorldTri);
          }
          else
          {
            Triangle3List tril = CursorPointRelativeTo.GetActiveTriangle3List(this, pos3D_map, false);
            if (tril != null && tril.Count > 0)
            {//Die Linien bestimmen
              tris.AddRange(tril);
              BuildLinesFromTris(tril);
            }
          }
        }

      }
      catch
      {
      }
    }
    #endregion private void DetectReferencePlane(IViewMapGeo viewMap)
    #region private void BuildLinesFromTris(Triangle3List tris)

    void BuildLinesFromTris(Triangle3List tris)
    {
      borderLines.Clear();
      List<TriangleEdges> lst = new List<TriangleEdges>();
      foreach (Triangle3 tri in tris)
      {
        lst.Add(new TriangleEdges(tri));
      }

      //Nachbar suchen
      int count = lst.Count;
      for (int ii = 0; ii < count; ii++)
      {
        TriangleEdges tri1 = lst[ii];
        if (tri1.cntNeigborEdges <= 2)
        {
          for (int jj = 0; jj < count; jj++)
          {
            if (ii != jj)
            {
              TriangleEdges tri2 = lst[jj];
              if (tri2.cntNeigborEdges <= 2)
                TriangleEdges.SetNeighbors(tri1, tri2);
            }
          }
        }
      }
      foreach (TriangleEdges tri in lst)
      {
        foreach (Line3 line in tri.edges)
        {
          if (line.Tag == null)
          {
            borderLines.Add(new Line3(line));
          }
        }
      }
    }
    #endregion  private void BuildLinesFromTris(Triangle3List tris)

    private void PrepareOrigin(IViewMapGeo viewMap)
    {
    }

    #region GetRelativeTranslation
    /// <summary>
    /// Liefert die die relative Verschiebung des Punktes p zu Point1
    /// im Koordinatensystem von refPlane
    /// </summary>
    /// <returns></returns>
    public Vector2 GetRelativeTranslation()
    {
      Vector2 relTrans = new Vector2();
      try
      {
        Vector3 point = refPlaneMatrixInvers.MultPoint(Point1);
        Vector3 totalShift = refPlaneMatrixInvers.MultPoint(currentPoint) - point;
        relTrans.x = totalShift.x;
        relTrans.y = totalShift.y;
      }
      catch { }
      return relTrans;
    }

    #endregion GetRelativeTranslation
    #region SetCurrentPoint 
    /// <summary>
    /// Setzt den gegeben Punkt im Koordinatensystem von refPlane In das Weltkoordinatensystem
    /// und in die aktuellen Koordinaten
    /// </summary>
    /// <param name="relativeX"></param>
    /// <param name="relativeY"></param>
    /// <returns></returns>
    public bool SetCurrentPoint(double relativeX, double relativeY)
    {
      try
      {
        if (Math.Abs(relativeX) < 0.0001 && Math.Abs(relativeY) < 0.0001)
          return false;

        Vector3 v = refPlaneMatrix.MultNormalNotNormalize(new Vector3(relativeX, relativeY, 0));
        currentPoint = Point1 + v;
        return true;
      }
      catch
      {
        return false;
      }
    }
    #endregion SetCurrentPoint 

    #region OnDeactivate , OnMouseMove 
    /// <summary>
    /// Die beiden Eingabewerte werden zurückgeliefert.
    /// </summary>
    /// <param name="result"></param>
    public override void OnDeactivate(Result result)
    {
      base.OnDeactivate(result);
      if (ParentTool != null)
      {
        if (result == Result.Abort || result == Result.Exit)
          ParentTool.OnDataReceived(result);  //die Tools können unterschiedlich auf das Ergebnis of_reagieren
      }
    }
    public override Result OnMouseMove(object sender, MouseEventArgs e, IViewMapGeo viewMap)
    {
      Result result = base.OnMouseMove(sender, e, viewMap);
      this.RelativeToolMouseMove?.Invoke(viewMap, e);
      return result;
    }
    #endregion
    #region  ToggleInputMode
    public override void ToggleInputMode()
    {
      if (ParentTool != null)
        ParentTool.ToggleInputMode();  //die Tools können unterschiedlich auf das Ergebnis of_reagieren
      else
        base.ToggleInputMode();
    }
    #endregion ToggleInputMode
    #region CalcMatrix
    /// <summary>
    /// Bestimmt die Matrix, welche die Ebene auf z=0 abbildet
    /// </summary>
    /// <param name="pln"></param>
    /// <returns></returns>
    private Matrix34 CalcMatrix(PlanePN pln)
    {
      // transformation that maps the plane onto z=0
      // with plane closely positioned near the plane origin.
      // Beware: The matrix is set up using operator pre multiplication
      //           point_result = T * point_input;

      Matrix34 tMap = Matrix34.Translation(-pln.Point.x, -pln.Point.y, -pln.Point.z);
      double xyLength = Util.Sqrt(pln.Normal.x * pln.Normal.x + pln.Normal.y * pln.Normal.y);
      if (xyLength > 1e-08)
      {
        double u = Util.Atan2(pln.Normal.z, xyLength) - Util.PIhalf;
        double v = Util.Atan2(pln.Normal.y, pln.Normal.x) - Util.PIhalf;
        double su = Util.Sin(u);
        double cu = Util.Cos(u);
        double sv = Util.Sin(v);
        double cv = Util.Cos(v);
        tMap = tMap * Matrix34.RotationZ(cv, sv) * Matrix34.RotationX(cu, su);
      }
      else
      {
        if (pln.Normal.z < -1e-08)
          tMap = tMap * Matrix34.RotationX(1, 0);
        return tMap;
      }
      Vector3 resNormal = tMap.MultNormalNotNormalize(pln.Normal);
      if (resNormal.z > 1e-08)
        tMap = tMap * Matrix34.RotationZ(-1, 0);
      return tMap;
    }
    #endregion CalcMatrix

    #region TransferPoint 
    protected override Result TransferPoint(Vector3 point)
    {
      // first point defines the plane and local coordinate system origin
      if (step == 0)
      {
        if (currentViewMap is ViewMap3D)
        {
          step = 1;
          if (refPlane != null)
          {
            PlanePN pn = new PlanePN(refPlane.Normal * refPlane.D, refPlane.Normal);
            refPlaneMatrixInvers = CalcMatrix(pn);
            refPlaneMatrix = Matrix34.Invert(refPlaneMatrixInvers);
            return Result.GoOn;
          }
        }
        //In der Planansicht
        step = 1;
        if (referenceLine != null)
        {
          refPlaneMatrix = Matrix34.FromTwoPoints(referenceLine.p1, referenceLine.p2);
          refPlaneMatrixInvers = Matrix34.Invert(refPlaneMatrix);
        }
        else
        {
          refPlaneMatrix = new Matrix34();
          refPlaneMatrixInvers = new Matrix34();
        }
      }

      #region if (step == 1) // calculate distance
      if (step == 1)
      {
        if (ToolConstraintStack != null)
          ToolConstraintStack.ConstrainPoint(this, ref currentPoint);
        step = 2;
        Point1 = new Vector3(currentPoint);
        return Result.GoOn;  // just continue, tranfer the point in the next tick
      }
      #endregion

      if (step == 2)
      {
        if (this.ToolConstraintStack != null)
          this.ToolConstraintStack.ConstrainPoint(this, ref currentPoint);


        DlgTranslationsXY dlg = new DlgTranslationsXY(this, allowToggle);
        if (dlg.ShowDialog() == DialogResult.OK)
        {
          Vector3 v = new Vector3(dlg.DeltaX, dlg.DeltaY, 0);
          v = refPlaneMatrix.MultNormalNotNormalize(v);
          Point2 = Point1 + v;
          currentPoint.CopyValuesFrom(Point2);

          return Result.Point;
        }
        step = 0;
        return Result.Abort;  // not a valid distance value on the plane
      }
      return base.TransferPoint(point);
    }
    #endregion  TransferPoint
    #region ModifyCursorOnReplace 
    public override void ModifyCursorOnReplace(IViewMapGeo viewMap)
    {
      switch (step)
      {
        case 0:

          DetectReferencePlane(viewMap);
          break;
        case 1:
          PrepareOrigin(viewMap);
          break;
      }
      base.ModifyCursorOnReplace(viewMap);
    }
    #endregion ModifyCursorOnReplace 

    #region SetStatusbarText 
    public override void SetStatusbarText()
    {
      switch (step)
      {
        case 0:
          if (refPlane != null)
            Application.StatusbarText = ResourceHelper.GetString("strStatusRelChoosePlane");
          else
            Application.StatusbarText = ResourceHelper.GetString("strStatusRelPlaceOriDir");
          break;
        case 1:
          Application.StatusbarText = ResourceHelper.GetString("strStatusRelPlaceOri");
          break;
        case 2:
          Application.StatusbarText = ResourceHelper.GetString("strStatusRelPlaceDist");
          break;
      }
    }
    #endregion SetStatusbarText 

    #region Properties 
    public override BasePropertiesCollList Properties => propertyList;
    #endregion Properties 

    #region OnPropertiesChanged 
    /// <summary>
    /// Liefert ein DialogEventArgs mit der Case-Id, welche bei 
    /// BaseProperties.OnChange der geänderten Eigenschaft hinterlegt ist.
    /// </summary>
    /// <param name="caseID"></param>
    /// <param name="e"></param>
    public override void OnPropertiesChanged(int caseID, DialogEventArgs e)
    {
      this.OnBasePropertiesChanged?.Invoke(Properties, e);
    }
    #endregion OnPropertiesChanged 

    #region GetSnapEdge 

    public Line3 GetSnapEdge()
    {
      return GetSnapEdge(true, snapInfo);
    }
    /// <summary>
    /// Bestimmt die Kante mit Überprüfung
    /// </summary>
    /// <param name="doProjectToRefPlane"></param>
    /// <param name="snapInfo"></param>
    /// <returns></returns>
    public static Line3 GetSnapEdge(bool doProjectToRefPlane, SnapInfo snapInfo)
    {
#if TRACE
      System.Diagnostics.Trace.WriteLine("GetSnapEdge"); 
#endif
      Line3 snapLine = null;
      if (snapInfo != null)
      {
        foreach (CyCore.SnapData s in snapInfo)
        {
#if TRACE
          System.Diagnostics.Trace.WriteLine(" Distance : " + s.Distance.ToString()); 
#endif
          if (s.Type == SnapData.SnapType.Line)
          {
            if (s.SnapLineWC != null)
              snapLine = new Line3(new Vector3(s.SnapLineWC.p1), new Vector3(s.SnapLineWC.p2));
            else
            {
              if (snapInfo.ViewMap is ViewMap2D && s.SnapLine != null)
              {
                ViewMan2D vMan = snapInfo.ViewMap.ViewMan as ViewMan2D;
                if (vMan == null)
                  return null;
                Line3 edge = new Line3(new Vector3(s.SnapLine.p1), new Vector3(s.SnapLine.p2));
                snapLine = vMan.ViewManCtoWC(edge);
              }
            }
          }// if (s.Type == SnapData.SnapType.Line)
          if (snapLine != null)
            break;
        }
      }

      return snapLine;
    }

    #endregion GetSnapEdge 
    #region ShowCursorInAllViews 

    public virtual void ShowCursorInAllViews()
    {
      UpdateAllViews(ViewUpdateReason.ClearCursor);
      UpdateAllViews(ViewUpdateReason.DrawCursor);
    }
    #endregion ShowCursorInAllViews 

  }

  //	-------------------------
  /// <summary>
  /// Die Kanten eines Dreiecks mit der Anzahl der Nachbarkanten
  /// </summary>
  internal class TriangleEdges
  {
    public int cntNeigborEdges;
    public Line3[] edges = new Line3[3];

    public TriangleEdges(Triangle3 tri)
    {
      edges[0] = new Line3(tri.p1, tri.p2);
      edges[1] = new Line3(tri.p2, tri.p3);
      edges[2] = new Line3(tri.p3, tri.p1);
    }

    public static bool CompareCoords(Vector3 a, Vector3 b)
    {
      if (a.x < b.x - 0.000001) return false;
      if (a.y < b.y - 0.000001) return false;
      if (a.z < b.z - 0.000001) return false;
      if (a.x > b.x + 0.000001) return false;
      if (a.y > b.y + 0.000001) return false;
      if (a.z > b.z + 0.000001) return false;
      return true;
    }

    /// <summary>
    /// Verbindet die erste gemeinsame Kante der beiden Dreiecke
    /// </summary>
    public static void SetNeighbors(TriangleEdges t1, TriangleEdges t2)
    {
      foreach (Line3 edge1 in t1.edges)
      {
        if (edge1.Tag == null)
        {
          foreach (Line3 edge2 in t2.edges)
          {
            if (edge2.Tag == null)
            {
              if ((CompareCoords(edge1.p1, edge2.p2) && CompareCoords(edge1.p2, edge2.p1)) ||
                  (CompareCoords(edge1.p1, edge2.p1) && CompareCoords(edge1.p2, edge2.p2)))
              {
                edge1.Tag = edge2;
                edge2.Tag = edge1;
                t1.cntNeigborEdges++;
                t2.cntNeigborEdges++;
                return;
              }
            }
          }
        }
      }
    }
  }
}
