namespace Cad.CyCore
{
  using System;
  using System.Runtime.Serialization;
  using Cad.CyCore.Collections;
  using Cad.CyCore.Graphics2D;
  using Cad.CyCore.Graphics3D;
  using Cad.CyCore.Measurement;
  using Cad.CyCore.Text;
  using Cad.CyCore.V2D;
  using Cad.CyMath;
  using Cad.CyMath.Collections;
  using Cad.CyMath.Geo2D;
  using Cad.CyMath.Geo3D;
  using Cad.CyUtil;
  using Cad.MiveTro.Collections;
  using Cad.MiveTro.Graphics2D;

  /// <summary>
  /// Summary description for ViewManGraphics.
  /// </summary>
  [Serializable()]
  public class ViewManGraphics : ViewMan2D
  {
    #region Construction and Initialzation

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="viewTrans"></param>
    public ViewManGraphics(Document doc, Matrix4 viewTrans)
      : base(doc, viewTrans)
    {
      // invisible, z.B. Lstab-Umrandung
      BFoil bFoil = document.FoilShell;
      // Without a foil shell, only the two type rules below apply.
      if (bFoil != null)
      {
        viewVisibilities.SetFoilInvisible(bFoil);
      }

      // invisible, um Bereich im Ursprung nicht zu ueberzeichnen
      viewVisibilities.SetBaseObjectTypeInvisible(typeof(BOrigin));

      // invisible, da keine Texte als Slide Symbole
      viewVisibilities.SetBaseObjectTypeInvisible(typeof(BGridRectangular));
    }

    /// <summary>
    /// Copy constructor.
    /// </summary>
    /// <param name="source"></param>
    public ViewManGraphics(ViewManGraphics source)
      : base(source)
    {
    }

    /// <summary>
    /// Deserialization constructor
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    protected ViewManGraphics(SerializationInfo info, StreamingContext context)
      : base(info, context)
    { }
    #endregion

    #region Overriden ViewMan methods

    /// <summary>
    /// Determines if this <c>ViewMan</c> uses view specific or view independent
    /// representation for <c>BaseObject</c>s.
    /// </summary>
    /// <remarks>
    /// Returns <c>true</c>
    /// </remarks>
    public override bool PrefersViewSpecific
    {
      // This manager keeps its own view specific representations, as FillFromViewMan2D creates
      // them.
      get { return true; }
    }

    /// <summary>
    /// Clone or deep copy
    /// </summary>
    /// <returns>a clone</returns>
    public override object Clone()
    {
      // create copiy
      ViewManGraphics viewCopy = new ViewManGraphics(this);

      // set new guid for switcher
      viewCopy.viewManGuid = Guid.NewGuid();

      return viewCopy;
    }

    /// <summary>
    /// Determines if a <c>BaseObject</c> is visible in this <c>ViewMan</c>
    /// </summary>
    /// <param name="baseObject">the <c>BaseObject</c> to be checked</param>
    /// <returns><c>true</c> if the <c>BaseObject</c>'s <i>owning view</i> is in
    /// this <c>ViewMan</c>'s <i>Views</i> list</returns>
    /// <remarks>
    /// For further description see: <seealso cref="Cad.CyCore.ViewMan.IsObjectVisible">the base class definition</seealso>.
    /// </remarks>
    public override bool IsObjectVisible(BaseObject baseObject)
    {
      // Foils are judged by their own type and other objects by the type of their foil; all other
      // foils and foil owners are never visible here.
      if (baseObject is BFoil)
      {
        if (baseObject is BView || baseObject is BFoilInternal || baseObject is BFoilShell)
        {
          return base.IsObjectVisible(baseObject);
        }
      }
      else
      {
        if (baseObject.Foil is BView || baseObject.Foil is BFoilInternal || baseObject.Foil is BFoilShell)
        {
          return base.IsObjectVisible(baseObject);
        }
      }

      return false;
    }

    /// <summary>
    /// Determines all selectable foils
    /// </summary>
    /// <returns>an <c>BaseObjectCollList</c> containing all selectable foils</returns>
    public override BaseObjectCollList GetSelectableFoils()
    {
      // Counting down keeps indexes valid while RemoveAt shifts the later items.
      BaseObjectCollList baseObjList = document.GetSelectableFoils();

      // remove all foils which are not BFoilShells
      for (int i = baseObjList.Count - 1; i >= 0; i--)
      {
        if (!(baseObjList[i] is BFoilShell))
        {
          baseObjList.RemoveAt(i);
        }
      }

      return baseObjList;
    }
    #endregion

    #region ViewManagerGraphics specific methods

    /// <summary>
    /// Initializes this <c>ViewMan</c> from an existing IView using the scale
    /// and representation data from the origin IView.
    /// </summary>
    /// <param name="originView">the origin view holding an instance of a
    /// <see cref="Cad.CyCore.ViewMan2D"/> as viewman</param>
    public virtual void InitializeFromView(IView originView)
    {
      // Only a ViewMan2D source is copied; for any other kind of view manager this method does
      // nothing.
      if (originView == null)
      {
        throw new BaseArgumentNullException("originView");
      }

      if (originView.ViewMap == null)
      {
        throw new Cad.CyUtil.BaseNullReferenceException("originView.ViewMap is null");
      }

      ViewMan2D vm2D = originView.ViewMap.ViewMan as ViewMan2D;
      if (vm2D != null)
      {
        this.FillFromViewMan2D(vm2D);
        return;
      }

    }

    /// <summary>
    /// Helper method to create a copy of the visible object in an other
    /// ViewMan2D's viewmap
    /// </summary>
    /// <param name="vm2D">the view man to copy the visible object from</param>
    private void FillFromViewMan2D(ViewMan2D vm2D)
    {
      if (vm2D == null)
      {
        return;
      }

      // The scale is copied first so the copied geometry keeps its size compared with the source.
      this.scale = vm2D.Scale;

      foreach (BaseObjectV2DObjectListPair pair in vm2D.ObjectV2DDictionary)
      {
        Cad.CyCore.BaseObject bo = pair.Key;

        if (bo != null)
        {
          // Internal and shell foil content is skipped, since this view already has its own frame.
          if (bo.Foil is BFoilInternal || bo.Foil is BFoilShell)
          {
            // we don't want to create the black grid frames, etc. in this viewman
            continue;
          }

          // Symbols are copied as a whole, with their properties, instead of being broken into
          // their drawn parts.
          if (bo is Cad.CyCore.Graphics2D.BSymbol)
          {
            // copy as a symbol instance
            Cad.CyCore.Graphics2D.BSymbol symbol = new Cad.CyCore.Graphics2D.BSymbol(bo as Cad.CyCore.Graphics2D.BSymbol);
            symbol.IsViewSpecific = true;

            // Every copy is inserted into the first view map, or with no view map when there is
            // none, and never into the undo history.
            this.document.InsertExclusively(symbol, this.Count > 0 ? this[0] : null, Document.UndoMode.None);
          }
          else
          {
            // copy by "bestFitting"
            Cad.CyCore.V2D.V2DObjectList v2dList = pair.Value as Cad.CyCore.V2D.V2DObjectList;

            // result pile of BaseObjects
            BaseObjectCollList baseObjList = new BaseObjectCollList();

            // depending on v2dObject type - create appropriate BaseObject
            foreach (Cad.CyCore.V2D.V2DObject v2dObject in v2dList)
            {
              if (v2dObject.Visible)
              {
                // check special drawing mode (only when selected)
                if (!v2dObject.DrawSelectedOnly || v2dObject.Owner.IsSelected)
                {
                  BaseObject newObject = null;

                  if (v2dObject is Cad.CyCore.V2D.V2DPoint)
                  {
                    Cad.CyCore.V2D.V2DPoint p = v2dObject as Cad.CyCore.V2D.V2DPoint;

                    Point2DProperties pp = new Point2DProperties(typeof(BasePoint),
                      0, p.MarkerProps);

                    newObject = new BasePoint(document, true, new Vector3(p.Point), pp, false);
                  }

                  // This is a separate if and not an else if, so a point falls through to the
                  // else-if branches below; a type that is both point and polygon would be built
                  // twice and only the later one kept.
                  if (v2dObject is Cad.CyCore.V2D.V2DLine)
                  {
                    Cad.CyCore.V2D.V2DLine l = v2dObject as Cad.CyCore.V2D.V2DLine;

                    Line2DProperties lp = new Line2DProperties(typeof(BaseLine), 0, l.LineProps);

                    newObject = new BaseLine(document, true, new Vector3(l.Line.p1), new Vector3(l.Line.p2), lp, false);
                  }
                  else if (v2dObject is Cad.CyCore.V2D.V2DPolygon)
                  {
                    // try to create this polygon as a basepoly or baselines depending on the number of
                    // contours.
                    try
                    {
                      Cad.CyCore.V2D.V2DPolygon v2dpoly = v2dObject as Cad.CyCore.V2D.V2DPolygon;

                      Filled2DProperties fp = new Filled2DProperties(typeof(BasePoly),
                        0, Filled2DType.Poly, v2dpoly.LineProps, v2dpoly.FillProps);

                      // continue goes to the next V2D object, so nothing is created for this
                      // polygon.
                      if (v2dpoly.Poly == null || v2dpoly.Poly.Contours == null)
                      {
                        continue;
                      }

                      if (v2dpoly.Poly.Contours.Count == 1)
                      {
                        Poly2 poly = v2dpoly.Poly.Contours[0];

                        // A contour of two points becomes a line; contours of fewer than two
                        // points are dropped.
                        if (poly.Points.Count == 2)
                        {
                          // line is defined by two points - no base poly needed
                          Line2DProperties l2DProps = new Line2DProperties(typeof(BaseLine),
                            0, fp.LineProps);

                          newObject = new BaseLine(document, true,
                            new Vector3(poly.Points[0]), new Vector3(poly.Points[1]), l2DProps, false);
                        }
                        else if (poly.Points.Count > 2)
                        {
                          Poly3 p3d = new Poly3(poly);

                          newObject = new BasePoly(document, true, p3d, fp, false, false);
                        }
                      }
                      else if (v2dpoly.Poly.Contours.Count > 1)
                      {
                        // Create a poly3ex to wrap all these contours and create
                        // a basepoly. Contours of only two points are created as
                        // separate baselines.
                        Poly3Ex poly3ex = new Poly3Ex();

                        foreach (Poly2 poly2 in v2dpoly.Poly.Contours)
                        {
                          if (poly2 != null && poly2.Points != null)
                          {
                            if (poly2.Points.Count == 2)
                            {
                              BaseLine separateLine = new BaseLine(document, true,
                               new Vector3(poly2.Points[0]), new Vector3(poly2.Points[1]),
                                new Line2DProperties(typeof(BaseLine), 0, fp.LineProps),
                                false);
                              // Lines taken out of multi-contour polygons are inserted right away
                              // and skip the later DrawingPriority step, so they get the priority
                              // here.
                              separateLine.DrawingPriority = v2dObject.DrawingPriority;

                              this.document.InsertExclusively(separateLine, this.Count > 0 ? this[0] : null, Document.UndoMode.None);
                            }
                            else if (poly2.Points.Count > 2)
                            {
                              Poly3 p3d = new Poly3(poly2);
                              poly3ex.Contours.Add(p3d);
                            }
                          }
                        }

                        // If every contour had two points, only the separate lines exist and no
                        // polygon object is made.
                        if (poly3ex.Contours.Count > 0)
                        {
                          newObject = new BasePolyEx(document, true, poly3ex, fp, false, false);
                        }
                      }
                    }
                    catch (Exception exc)
                    {
                      // A broken polygon is logged and skipped so one bad object does not stop the
                      // copy.
                      Logging.Log(this, "FillFromViewMan2D", exc, LoggingType.Debug);
                    }
                  }
                  else if (v2dObject is Cad.CyCore.V2D.V2DMeshObject)
                  {
                    Cad.CyCore.V2D.V2DMeshObject mesh = v2dObject as Cad.CyCore.V2D.V2DMeshObject;

                    // up to 50 lines are created as individual baselines, more as one BaseMultiLines
                    Line2List lineList = mesh.MeshLines;
                    // Up to 50 lines gives single lines; for example 50 lines become 50 objects,
                    // while 51 become one BaseMultiLines object.
                    if (lineList.Count <= 50)
                    {
                      // use individual baselines
                      Line2DProperties l2DProps = new Line2DProperties(typeof(BaseLine),
                        0, mesh.LineProps);

                      foreach (Line2 l2 in lineList)
                      {
                        BaseLine separateLine = new BaseLine(document, true,
                          new Vector3(l2.p1), new Vector3(l2.p2), l2DProps, false);

                        separateLine.DrawingPriority = v2dObject.DrawingPriority;

                        this.document.InsertExclusively(separateLine, this.Count > 0 ? this[0] : null,
                          Document.UndoMode.None);
                      }
                      // The lines are already inserted, so the shared insert step below is
                      // skipped.
                      continue;
                    }
                    else
                    {
                      // use multi lines:
                      Line2DProperties l2DPropsM = new Line2DProperties(typeof(BaseMultiLines),
                        0, mesh.LineProps);

                      Line3List lineList3 = new Line3List();

                      foreach (Line2 l2 in lineList)
                      {
                        Line3 l3 = new Line3(l2);
                        lineList3.Add(l3);
                      }

                      newObject = new BaseMultiLines(document, true, lineList3, l2DPropsM, false);
                    }
                  }
                  else if (v2dObject is Cad.CyCore.V2D.V2DPolyList)
                  {
                    // Create one BasePolyExList which holds all contours ...
                    Cad.CyCore.V2D.V2DPolyList polyList = v2dObject as Cad.CyCore.V2D.V2DPolyList;
                    Poly3ExList allContours = new Poly3ExList();

                    Filled2DProperties fp = new Filled2DProperties(typeof(BasePoly), 0,
                      Filled2DType.Poly, polyList.LineProps, polyList.FillProps);

                    Poly2Ex poly = null;
                    for (int j = 0; j < polyList.PolyList.Count; j++)
                    {
                      poly = polyList.PolyList[j];

                      // nullchecks
                      if (poly != null)
                      {
                        // Polygons without contours are skipped, so they add no area.
                        if (poly.ContourCount == 0)
                          continue;

                        allContours.Add(new Poly3Ex(poly));
                      }
                    }

                    if (allContours.Count > 0)
                    {
                      // A polygon list with zero total area gives no object; Abs handles a
                      // negative signed area.
                      if (System.Math.Abs(allContours.Area) > 0.0)
                      {
                        newObject = new BasePolyExList(document, true, allContours, fp, false);
                      }
                    }
                  }
                  else if (v2dObject is Cad.CyCore.V2D.V2DMultiLines)
                  {
                    Cad.CyCore.V2D.V2DMultiLines multiLines = v2dObject as Cad.CyCore.V2D.V2DMultiLines;

                    Line2List lineList = multiLines.Lines;
                    Line2DProperties l2DProps = new Line2DProperties(typeof(BaseMultiLines),
                      0, multiLines.LineProps);

                    Line3List lineList3 = new Line3List();

                    foreach (Line2 l2 in lineList)
                    {
                      Line3 l3 = new Line3(l2);
                      lineList3.Add(l3);
                    }

                    newObject = new BaseMultiLines(document, true, lineList3, l2DProps, false);
                  }
                  else if (v2dObject is Cad.CyCore.V2D.V2DImage)
                  {
                    Cad.CyCore.V2D.V2DImage img = v2dObject as Cad.CyCore.V2D.V2DImage;

                    // get points
                    Poly2Ex p2 = img.Poly;

                    // An image needs four corner points; shorter contours are skipped.
                    if (p2 == null || p2.Contours == null || p2.Contours[0] == null)
                      continue;

                    Vector2List p2l = p2.Contours[0].Points;

                    if (p2l == null || p2l.Count < 4)
                      continue;


                    Image2DProperties im2DProps = new Image2DProperties(typeof(BaseImage), 0,
                      Filled2DType.Poly);
                    im2DProps.FillProps.CopyValuesFrom(img.FillProps);
                    im2DProps.LineProps.CopyValuesFrom(img.LineProps);

                    // important: calculates cornerPoints:
                    newObject = new BaseImage(document, true, new Vector3(p2l[0]),
                      new Vector3(p2l[1]), new Vector3(p2l[2]), new Vector3(p2l[3]),
                      im2DProps, false);
                  }
                  else if (v2dObject is Cad.CyCore.V2D.V2DText)
                  {
                    TextProperties newTextProps = null;

                    // a) a wrapped baseText
                    Cad.CyCore.V2D.V2DText txt = v2dObject as Cad.CyCore.V2D.V2DText;
                    BText bt = txt.Owner as BText;

                    if (bt == null)
                    {
                      // is it a measurement?
                      Cad.CyCore.Measurement.BMeasureMulti measurement = txt.Owner as BMeasureMulti;

                      if (measurement != null)
                      {
                        // These changes are made on a copy of the measurement's TextProps object, so
                        // the text settings of the source measurement stay as they are.
                        newTextProps = (TextProperties)measurement.MeasureProps.TextProps.Clone();
                        newTextProps.Text = txt.Text;
                        newTextProps.Angle = txt.Angle;
                        newTextProps.TextData.HAlign = txt.HAlign;
                        newTextProps.TextData.VAlign = txt.VAlign;
                      }
                    }

                    // Texts that belong to neither a BText nor a measurement are not copied.
                    if (bt == null && newTextProps == null)
                    {
                      continue;
                    }

                    Vector3 newPoint = new Vector3(txt.Position);

                    newObject = new Cad.CyCore.Text.BText(this.document,
                      this.Count > 0 ? this[0].View : null, // the view in which to create the text
                      true, newPoint, bt != null ? bt.TextProps : newTextProps, false);
                  }

                  if (newObject != null)
                  {
                    newObject.DrawingPriority = v2dObject.DrawingPriority;
                    baseObjList.Add(newObject);
                  }
                }
              }
            }

            // insert baseObjects
            IViewMap targetViewMap = (this.Count > 0) ? this[0] : null;
            // Objects are inserted after the loop, so a V2D list is turned into objects completely
            // before any insert.
            foreach (IBaseObject bObj in baseObjList)
            {
              BaseObject baseObject = (BaseObject)bObj;
              this.document.InsertExclusively(baseObject, targetViewMap, Document.UndoMode.None);
            }
          }
        }
      }
    }
    #endregion
  }
}
