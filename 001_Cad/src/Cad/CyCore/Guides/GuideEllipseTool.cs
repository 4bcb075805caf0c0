/*
 * Turns mouse clicks into ellipse guides. OnMouseDown and TransferPoint fix the view map of the
 * first click as the start map, and the base tool collects the points. Once NumberOfPoints points
 * are in, CreateGuide maps them into the start view's plane, derives the centre, semi-axes and
 * rotation for the chosen ellipse type, and inserts a BGuide. Count and Points are then reset, so
 * the tool keeps taking new ellipses.
 */
using System.Windows.Forms;
using Cad.CyCore.Collections;
using Cad.CyCore.Tools;
using Cad.CyMath;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;

namespace Cad.CyCore.Guides
{
  using Graphics = System.Drawing.Graphics;
  using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
  using Cad.MiveTro.Tools;

  /// <summary>
  /// Represents the tool to create ellipse guides using mouse input.
  /// </summary>
  public class GuideEllipseTool : ToolEllipse
  {
    /// <summary>
    /// The style given to every ellipse this tool creates: the registered defaults for BGuide with
    /// id 0, or a fresh GuideProperties when none are registered.
    /// </summary>
    readonly GuideProperties guideProperties;

    /// <summary>
    /// Initializes a new instance of the GuideEllipseTool class.
    /// </summary>
    public GuideEllipseTool(Document doc, BFoil foil, string undoText, int nPoints, EllipseType ellipseType,
      bool bDiameter)
      : base(doc, foil, undoText, null, ExclusiveMode.Exclusive, nPoints, ellipseType, bDiameter) {
      restrictToWorkingPlane = false;

      guideProperties = (GuideProperties)Application.BaseProps.FindBaseProperties(typeof(BGuide), 0);
      if (guideProperties == null) guideProperties = new GuideProperties();
      EnsureVisibiliy(Application.ActiveView, typeof(BGuide));
      CreateDefaultCursor();
    }

    /// <summary>
    /// Inserts nothing when the start view is not 2D or when either semi-axis is near zero.
    /// TransferPoint still clears the points afterwards, so the user starts over.
    /// </summary>
    void CreateGuide() {
      UpdateAllViews(ViewUpdateReason.ClearCursor);
      ViewMan2D sVman = startViewMap.ViewMan as ViewMan2D;
      if (sVman == null) return;
      bool viewSpecific = sVman.PrefersViewSpecific;
      // Transforming by this inverse gives points in the view plane's own coordinates, where x and
      // y are the axis directions used by the two-point cases.
      Matrix4 invViewPlane = sVman.ViewPlane.CreateInverseMatrix();

      switch (Type) {
        // Points[0] is the centre and the second point is a corner of the bounding box, so p0
        // (0,0) and p1 (3,2) give semi-axes 3 and 2.
        case ToolEllipse.EllipseType.TwoPointsRadius: {
          Vector2 p0 = new Vector2(Points[0].Transformed(invViewPlane));
          Vector2 p1 = new Vector2(Points[1].Transformed(invViewPlane));
          double width = Util.Abs(p1.x - p0.x);
          double height = Util.Abs(p1.y - p0.y);
          if (Util.NearZero(width) || Util.NearZero(height)) return;
          BGuide newEllipse = new BGuide(document, viewSpecific, GuideType.Ellipse, guideProperties, Points[0], width, height,
            0, invViewPlane.ZAxis);

          // View-specific guides go only into the start view map; all others go on the tool's
          // foil.
          if (newEllipse.IsViewSpecific) {
            document.InsertExclusively(newEllipse, startViewMap, undoText);
          } else {
            document.Insert(newEllipse, foil, undoText);
          }
          break;
        }
        // The two points are opposite corners and the centre is their midpoint, so each semi-axis
        // is half the extent: (0,0) and (4,2) give centre (2,1), width 2 and height 1.
        case ToolEllipse.EllipseType.TwoPointsDiameter: {
          Vector3 middle = Points[0].MidPoint(Points[1]);
          Vector2 p0 = new Vector2(middle.Transformed(invViewPlane));
          Vector2 p1 = new Vector2(Points[1].Transformed(invViewPlane));
          double width = Util.Abs(p1.x - p0.x);
          double height = Util.Abs(p1.y - p0.y);
          if (Util.NearZero(width) || Util.NearZero(height)) return;
          BGuide newEllipse = new BGuide(document, viewSpecific, GuideType.Ellipse, guideProperties, middle, width, height, 0,
            invViewPlane.ZAxis);

          if (newEllipse.IsViewSpecific) {
            document.InsertExclusively(newEllipse, startViewMap, undoText);
          } else {
            document.Insert(newEllipse, foil, undoText);
          }
          break;
        }
        // p0 and p1 are the ends of one axis, whose direction gives the rotation, and b is the
        // distance from their midpoint to p2: (0,0), (4,0) and (2,3) give angle 0, a 2 and b 3.
        case ToolEllipse.EllipseType.ThreePoints: {
          Vector2 p0 = new Vector2(Points[0].Transformed(invViewPlane));
          Vector2 p1 = new Vector2(Points[1].Transformed(invViewPlane));
          Vector2 p2 = new Vector2(Points[2].Transformed(invViewPlane));
          double angle = p1.Subtracted(p0).Angle;
          Vector2 mid = Vector2.MidPoint(p0, p1);
          double a = p1.Subtracted(mid).Length;
          double b = p2.Subtracted(mid).Length;
          if (Util.NearZero(a) || Util.NearZero(b)) return;
          // The centre was computed in view-plane coordinates, so it is mapped back to world
          // coordinates; the two-point cases pass world points directly.
          Vector3 midInWC = new Vector3(mid).Transformed(invViewPlane.Inverse());

          BGuide newEllipse = new BGuide(document, viewSpecific, GuideType.Ellipse, guideProperties, midInWC, a, b, angle,
            invViewPlane.ZAxis);
          if (newEllipse.IsViewSpecific) {
            document.InsertExclusively(newEllipse, startViewMap, undoText);
          } else {
            document.Insert(newEllipse, foil, undoText);
          }
          break;
        }
      }
    }

    /// <summary>
    /// Handles the mouse down event.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">Mouse input information.</param>
    /// <param name="viewMap">The view map where the Tool was triggered.</param>
    public override Result OnMouseDown(object sender, MouseEventArgs e, IViewMapGeo viewMap) {
      // The first click is routed to the active view map, which becomes the start map that
      // CreateGuide later reads.
      if (Count == 0) {
        startViewMap = Application.ActiveViewMap;
        return base.OnMouseDown(sender, e, startViewMap as IViewMapGeo);
      } else {
        return base.OnMouseDown(sender, e, viewMap);
      }
    }

    /// <summary>
    /// Adds a point to the list of points the user selected.
    /// </summary>
    /// <param name="point">The point the user selected</param>
    /// <returns>Returns Tool.Result.GoOn in case the tool awaits more user input or Tool.Result.Terminate in case the
    /// interaction is complete.</returns>
    protected override Result TransferPoint(Vector3 point) {
      #region Set start View Map

      // Also set here, so that a first point reaching the tool through this method fixes the start
      // map too.
      if (Count == 0) startViewMap = Application.ActiveViewMap;

      #endregion

      base.TransferPoint(point);

      // Every path returns GoOn and ignores the base result, so the tool stays active after each
      // ellipse instead of terminating.
      if (Count >= NumberOfPoints) {
        CreateGuide();
        Count = 0;
        Points.Clear();
      }
      return Result.GoOn;
    }
  }
}
