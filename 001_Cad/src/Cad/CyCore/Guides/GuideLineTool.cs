using System;
using System.Windows.Forms;
using Cad.CyCore.Cursors;
using Cad.CyCore.Collections;
using Cad.CyCore.Tools;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;
using Cad.CyUtil.Windows.Forms;
using Keys = System.Windows.Forms.Keys;
using Application = Cad.CyCore.Application;

namespace Cad.CyCore.Guides
{
  using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
  using Cad.MiveTro.Guides;
  using Cad.CyCore.Resources;
  using Cad.MiveTro;

  /// <summary>
  /// Represents the tool to create guide lines using mouse input.
  /// </summary>
  public class GuideLineTool : ToolTwoPoints
  {
    readonly GuideToolData guideToolData;
    readonly GuideProperties guideProps;
    readonly GuideLineType guideLineType;
    readonly GuideLineExtensionType guideExtensionType;

    bool isSnapped;
    Vector2 snapDirection;
    Vector3 lineStart;
    Vector3 lineEnd;
    Vector2 pickPoint;
    Line2 snapLine;
    /// <summary>
    /// Reset to true after each point so the distance dialog is shown again for the next parallel
    /// line.
    /// </summary>
    bool askDistance = true;

    /// <summary>Initializes a new instance of the GuideLineTool class.</summary>
    /// <param name="doc">The document the tool works on.</param>
    /// <param name="foil">The foil the tool works on. This argument may be null.</param>
    /// <param name="undoText">The human readable name of the tool. This name is displayed in the undo list.</param>
    /// <param name="lineExtensionType">The extension type of the guide line to be created.</param>
    /// <param name="guideLineType">The type of the guide line to be created.</param>
    public GuideLineTool(Document doc, BFoil foil, string undoText, GuideLineExtensionType lineExtensionType,
      GuideLineType guideLineType)
      : base(doc, foil, undoText, null, ExclusiveMode.Exclusive, false) {
      guideProps = (GuideProperties)Application.BaseProps.FindBaseProperties(typeof(BGuide), 0);
      if (guideProps == null) {
        Logging.Log(this, "GuideLineTool",
          "No base properties registered for 'BGuide(0)'!", LoggingType.Debug);
        guideProps = new GuideProperties();
      }
      guideToolData = new GuideToolData();
      guideToolData.ReadDefaults(new CyDialogDefaultsEventArgs(guideToolData, false));
      guideExtensionType = lineExtensionType;
      this.guideLineType = guideLineType;
      guideProps.LineType = this.guideLineType;
      snapDirection = new Vector2();
      restrictToWorkingPlane = false;
      // Default angle for angular guides is pi/4, that is 45 degrees.
      guideProps.Angle = 0.78539816339744828;
      EnsureVisibiliy(Application.ActiveView, typeof(BGuide));
      UpdateCursor();
    }

    /// <summary>Returns the properties specific to the tool that are used to create NEW objects.</summary>
    public override BasePropertiesCollList Properties {
      get { return new BasePropertiesCollList { guideProps }; }
    }

    /// <summary>The extension type of the guide line.</summary>
    public GuideLineExtensionType ExtensionType {
      get { return guideExtensionType; }
    }

    /// <summary>Gets the type of the tool.</summary>
    public GuideLineType Type {
      get { return guideLineType; }
    }

    /// <summary>Gets or sets the first point of the line.</summary>
    public Vector3 P1 {
      get { return lineStart; }
      set { lineStart = value; }
    }

    /// <summary>Gets or sets the second point of the line.</summary>
    public Vector3 P2 {
      get { return lineEnd; }
      set { lineEnd = value; }
    }

    /// <summary>Gets whether the line is snapped to line.</summary>
    public bool Snapped {
      get { return isSnapped; }
    }

    /// <summary>The direction in 2D the line is snapped to.</summary>
    public Vector2 SnapDirection {
      get { return snapDirection; }
    }

    /// <summary>Gets the tool data that describes the parallel offset if a parallel line is created using its two
    /// parent lines.
    /// </summary>
    public GuideToolData ToolData {
      get { return guideToolData; }
    }

    /// <summary>
    /// Gets or sets the line the new line is snapped to.
    /// </summary>
    /// <value>The line the new line is snapped to.</value>
    public Line2 SnapLine {
      get { return snapLine; }
      set { snapLine = value; }
    }

    /// <summary>Handles the mouse down event.</summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">Mouse input information.</param>
    /// <param name="viewMap">The view map where the Tool was triggered.</param>
    public override Result OnMouseDown(object sender, MouseEventArgs e, IViewMapGeo viewMap) {
      if (count == 0) {
        IViewMap map = Application.ActiveViewMap;
        startViewMap = map;
        return base.OnMouseDown(sender, e, map as IViewMapGeo);
      } else {
        return base.OnMouseDown(sender, e, viewMap);
      }
    }

    /// <summary>Adds a point to the list of points the user selected.</summary>
    /// <param name="point">The point the user selected</param>
    /// <returns>Returns Tool.Result.GoOn in case the tool awaits more user input or Tool.Result.Terminate in case the
    /// interaction is complete.
    /// </returns>
    protected override Result TransferPoint(Vector3 point) {
      // Points from a different view than the start view, or from a 3D view, are ignored.
      if (!ReferenceEquals(CurrentViewMap, StartViewMap) || CurrentViewMap is ViewMap3D) {
        return Result.GoOn;
      }

      base.TransferPoint(point);
      ViewMap2D map = CurrentViewMap as ViewMap2D;

      // The base call counted the point; undo that when no 2D map is available.
      if (map == null) {
        count--;
        return Result.GoOn;
      }

      // For parallel and perpendicular lines the first pick is kept in view-manager coordinates as
      // the reference position for offsetting.
      if (guideLineType == GuideLineType.Parallel || guideLineType == GuideLineType.ParallelDistance
        || guideLineType == GuideLineType.Perpendicular) {
        if (count <= 1) {
          pickPoint = map.WCtoViewManC(point);
        }
      }

      if (IsTwoPointDefinitionNeeded && count <= 1) {
        // Parallel lines need a snapped reference line; without one the click is discarded and
        // input starts over.
        if (IsDirectionRequired && snapLine == null) {
          count = 0;
        } else {
          lineStart = point;
        }

        return Result.GoOn;
      }

      if (guideExtensionType == GuideLineExtensionType.Range && guideLineType == GuideLineType.UserDefined) {
        lineEnd = point;
      }

      // The second point of a distance parallel line opens the distance dialog; cancelling
      // restarts the input.
      if (guideLineType == GuideLineType.ParallelDistance && count == 2) {
        Vector2 p = map.WCtoViewManC(point);
        if (!PlaceParallelLine(p)) {
          count = 0;
          return Result.GoOn;
        } else {
          askDistance = true;
        }
      }

      if (count == GetRequiredPointCount()) {
        // One-point guides keep the direction from the cursor and move the line so it starts at
        // the current point.
        if (GetRequiredPointCount() == 1) {
          Vector3 diff = lineEnd - lineStart;
          lineStart = CurrentPoint;
          lineEnd = lineStart + diff;
        }

        CreateGuideLine();
        count = 0;
      } else {
        // A bounded central line starts at the midpoint of the first two points.
        if (count == 2 && guideExtensionType == GuideLineExtensionType.Range && guideLineType == GuideLineType.Central) {
          lineStart = startPoint.MidPoint(point);
        }
        if (count == 2 && guideExtensionType == GuideLineExtensionType.Range && guideLineType == GuideLineType.Parallel) {
          startPoint = point;
        }
      }

      askDistance = true;
      return Result.GoOn;
    }

    /// <summary>
    /// Modifies the cursors on replace.
    /// </summary>
    /// <param name="viewMap">The view map.</param>
    public override void ModifyCursorOnReplace(IViewMapGeo viewMap) {
      if (!ReferenceEquals(viewMap, startViewMap)) return;
      if (!(viewMap is ViewMap2D)) return;
      if (count == 0) {
        // Only before the first click does snapping choose the reference line and its direction.
        if (snapInfo != null && snapInfo.ContainsSnapType(SnapData.SnapType.Line)) {
          SnapData snapData = null;
          try {
            // Takes a single line snap, or the line of a line/intersection pair when the
            // intersection lies on that line.
            if (snapInfo.Count == 1 && snapInfo[0].Type == SnapData.SnapType.Line) {
              snapData = snapInfo[0];
            } else if (snapInfo.Count == 2) {
              if (snapInfo[0].Type == SnapData.SnapType.Line) snapData = snapInfo[0];
              else if (snapInfo[1].Type == SnapData.SnapType.Line) {
                if (snapInfo[0].Type == SnapData.SnapType.Intersection
                  || snapInfo[0].Type == SnapData.SnapType.AutomaticIntersection) {
                  if (Util.NearZero(snapInfo[1].SnapLine.GetDistanceTo(snapInfo[0].SnapPoint)))
                    snapData = snapInfo[1];
                }
              }
            }
          } catch (Exception exc) {
            Logging.Log(this, exc);
          }

          // No usable line snap clears the snap state, so the line will not follow any direction.
          if (snapData == null) {
            snapLine = null;
            isSnapped = false;
            snapDirection.x = 0;
            snapDirection.y = 0;
            return;
          }
          snapLine = snapData.SnapLine;
          isSnapped = true;

          switch (guideLineType) {
            case GuideLineType.Central:
              break;
            case GuideLineType.Parallel:
            case GuideLineType.ParallelDistance:
              // Parallel guides follow the snapped line; perpendicular ones turn it by 90 degrees.
              snapDirection = snapLine.p2.SubtractNormalized(snapLine.p1);
              break;
            case GuideLineType.Perpendicular:
              snapDirection = snapLine.p2.SubtractNormalized(snapLine.p1).Perpendiculared();
              break;
            case GuideLineType.Angular:
              Vector2 v = snapLine.p2.Subtracted(snapLine.p1);
              // Angular guides add the configured angle to the snapped line's own angle; e.g. a
              // line at 0 with pi/4 gives a 45 degree direction.
              double angle = guideProps.Angle + v.Angle;
              snapDirection = Vector2.Vector2FromAngle(angle).Normalized();
              break;
          }
        } else {
          if (guideLineType == GuideLineType.Parallel || guideLineType == GuideLineType.ParallelDistance) {
            snapDirection.x = 0;
            snapDirection.y = 0;
          }
          // Keeps the existing snap line while the cursor sits on an intersection lying on it, so
          // moving across crossings does not lose it.
          if (snapLine != null) {
            if (snapInfo != null && snapInfo.Count > 0) {
              if (snapInfo[0].Type == SnapData.SnapType.AutomaticIntersection
                || snapInfo[0].Type == SnapData.SnapType.Intersection) {
                if (snapInfo[0].SnapPoint.GetLocation(snapLine.p1, snapLine.p2) == Util.VectorSide.OnLine) {
                  return;
                }
              }
            }
            snapLine = null;
            isSnapped = false;
          }
        }
      }
    }

    /// <summary>
    /// Sets the status bar text.
    /// </summary>
    public override void SetStatusbarText() {
      if (guideLineType == GuideLineType.Parallel || guideLineType == GuideLineType.ParallelDistance) {
        if (count == 0) {
          Application.StatusbarText = string.Format("{0}.",
            ResourceHelper.GetString("strStatusGuideLineParallel"));
          return;
        }
      }

      // Every type other than free and central lines is placed with one further point.
      if (guideLineType != GuideLineType.UserDefined && guideLineType != GuideLineType.Central) {
        Application.StatusbarText = string.Format("{0}.",
          ResourceHelper.GetString("strStatusGuideLineOnePoint"));
      } else {
        base.SetStatusbarText();
      }
    }

    /// <summary>
    /// Called when properties changed.
    /// </summary>
    /// <param name="caseID">The case ID.</param>
    /// <param name="e">The <see cref="Cad.CyUtil.Windows.Forms.DialogEventArgs"/> instance containing the event data.</param>
    public override void OnPropertiesChanged(int caseID, DialogEventArgs e) {
      base.OnPropertiesChanged(caseID, e);
      UpdateAllViews(ViewUpdateReason.ReplaceCursor);
    }

    void UpdateCursor() {
      if (guideExtensionType == GuideLineExtensionType.Range) {
        if (guideLineType == GuideLineType.UserDefined) {
          // Create rubber cursor
          cursor = new CursorStandard(this, CursorStandard.CursorType.RubberLine);
        } else {
          // Create specialized cursor
          cursor = new CursorGuideLine(this, CursorStandard.CursorType.CrossWire);
        }
      } else {
        cursor = new CursorGuideLine(this, CursorStandard.CursorType.CrossWire);
      }
    }

    void CreateGuideLine() {
      UpdateAllViews(ViewUpdateReason.ClearCursor);
      ViewMan2D sVman = startViewMap.ViewMan as ViewMan2D;

      if (sVman == null) return;
      bool viewSpecific = sVman.PrefersViewSpecific;

      if (guideExtensionType == GuideLineExtensionType.Range) {
        Line3 ln = new Line3(lineStart, lineEnd);
        // Bounded lines are stretched far out on both ends; very short lines are left unchanged to
        // avoid extending a zero-length direction.
        if (ln.Length > 0.00001) ln.Extend(1000000, 1000000);
        lineStart = ln.p1;
        lineEnd = ln.p2;
      }

      BGuide newLine = new BGuide(document, viewSpecific, GuideType.Line, guideExtensionType, guideLineType, guideProps, lineStart, lineEnd);

      if (guideLineType == GuideLineType.Angular) {
        // Angular guides keep the last cursor point as their centre.
        newLine.CenterPoint.CopyValuesFrom(currentPoint);
      }

      if (newLine.IsViewSpecific) {
        document.InsertExclusively(newLine, startViewMap, undoText);
      } else {
        document.Insert(newLine, foil, undoText);
      }

      // Clears the parallel direction so the next line must snap again.
      if (guideLineType == GuideLineType.Parallel || guideLineType == GuideLineType.ParallelDistance) {
        snapDirection.x = 0;
        snapDirection.y = 0;
      }
    }

    bool IsTwoPointDefinitionNeeded {
      get {
        if (guideExtensionType == GuideLineExtensionType.Range) return true;
        return guideLineType == GuideLineType.Central || guideLineType == GuideLineType.Parallel || guideLineType == GuideLineType.ParallelDistance
          || guideLineType == GuideLineType.UserDefined;
      }
    }

    bool IsDirectionRequired {
      get {
        return guideLineType == GuideLineType.Parallel || guideLineType == GuideLineType.ParallelDistance;
      }
    }

    /// <summary>Returns the number of points needed to define the guide line (1, 2 or 3).</summary>
    int GetRequiredPointCount() {
      // One point for most types, two for two-point definitions, three for bounded central and
      // parallel lines.
      int s = 1;
      if (IsTwoPointDefinitionNeeded)
        s = 2;
      if (guideExtensionType == GuideLineExtensionType.Range) {
        if (guideLineType == GuideLineType.Central || guideLineType == GuideLineType.Parallel
          || guideLineType == GuideLineType.ParallelDistance) {
          s = 3;
        }
      }

      return s;
    }

    bool PlaceParallelLine(Vector2 clickPoint) {
      ViewMap2D viewMap2D = CurrentViewMap as ViewMap2D;
      if (viewMap2D == null || snapLine == null) return false;

      DialogResult dr = DialogResult.OK;

      bool rememberedBefore = guideToolData.RememberDistance;
      // Unless a remembered distance is used, the default offset is the click's distance from the
      // reference line.
      if (!guideToolData.RememberDistance) {
        guideToolData.ParallelDistance = Util.Abs(snapLine.GetDistanceTo(clickPoint));
      }

      // Holding Control skips the dialog and uses the current distance.
      if (askDistance && System.Windows.Forms.Control.ModifierKeys != System.Windows.Forms.Keys.Control) {
        dr = guideToolData.ShowDialog();
        if (dr == DialogResult.OK) {
          guideToolData.WriteDefaults(new CyDialogDefaultsEventArgs(guideToolData, true));
        }
      }

      if (dr == DialogResult.OK) {
        double dis = guideToolData.ParallelDistance;
        // Switching off the remembered distance in the dialog sends input back to the second point
        // instead of placing the line.
        if (rememberedBefore && !guideToolData.RememberDistance) {
          count = 1;
          return true;
        }

        Vector2 linePoint;
        // The offset goes to the side of the reference line on which the user clicked.
        if (!clickPoint.OnLeftSide(snapLine.p1, snapLine.p2)) {
          linePoint = pickPoint.AddedToPoint(dis, snapDirection.PerpendicularedRight());
        } else {
          linePoint = pickPoint.AddedToPoint(dis, snapDirection.Perpendiculared());
        }

        #region Infinite

        if (guideExtensionType != GuideLineExtensionType.Range) {
          Form frm = CurrentViewMap.View as Form;
          if (frm != null) {
            System.Drawing.Rectangle rect = frm.ClientRectangle;
            Vector3 p2 = CurrentViewMap.DCtoWC(new System.Drawing.Point(rect.Left, rect.Top));
            Vector3 p1 = CurrentViewMap.DCtoWC(new System.Drawing.Point(rect.Right, rect.Bottom));
            Vector2 v1 = new Vector2(p2.x, p2.y);
            Vector2 v2 = new Vector2(p1.x, p1.y);

            // The diagonal of the view's client area, in world units, gives a line length that
            // covers the whole visible view.
            double diameter = v2.GetDistanceTo(v1);
            lineStart = viewMap2D.ViewManCtoWC(linePoint.AddedToPoint(diameter, snapDirection.Inverted()));
            lineEnd = viewMap2D.ViewManCtoWC(linePoint.AddedToPoint(diameter, snapDirection));
            return true;
          }
        }

        #endregion

        else {
          startPoint = viewMap2D.ViewManCtoWC(linePoint);
          return true;
        }
      }

      return false;
    }
  }
}
