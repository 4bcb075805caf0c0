using System.Windows.Forms;
using Cad.CyCore.Cursors;
using Cad.CyCore.Tools;
using Cad.CyGUI.Drawing;
using Cad.CyMath;
using Keys = System.Windows.Forms.Keys;

namespace Cad.CyCore.Guides
{
  using Graphics = System.Drawing.Graphics;
  using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
  using Cad.MiveTro.Tools;

  /// <summary>
  /// Represents the tool to create all guide <i>elements</i> (lines, rectangles, circles, ellipses and arcs) using
  /// mouse input.
  /// </summary>
  public class GuideElementTool : Tool
  {
    /// <summary>
    /// The guide kind is fixed per constructor; each overload forces its own kind even when the
    /// passed value differs.
    /// </summary>
    readonly GuideType guideType;
    readonly Tool inputTool;

    readonly ToolCircle.CircleType circleType;
    readonly ToolEllipse.EllipseType ellipseType;
    readonly ToolArc.ArcType arcType;

    readonly ViewMan2D startViewMan;

    /// <summary>
    /// Creates a tool to create a rectangular guide.
    /// </summary>
    public GuideElementTool(Document doc, BFoil foil, string undoText)
      : base(doc, foil, undoText, null, ExclusiveMode.Exclusive) {
      guideType = GuideType.Rectangle;
      startViewMan = StartViewMap.ViewMan as ViewMan2D;
      // The rectangle is always defined by two opposite corners.
      inputTool = new GuideRectTool(doc, foil, undoText, 2, ToolRectangle.RectType.TwoPoints);
      cursor = null;
    }

    /// <summary>
    /// Creates a tool to create a circle guide.
    /// </summary>
    public GuideElementTool(Document doc, BFoil foil, string undoText, GuideType GuideType,
      ToolCircle.CircleType cType)
      : base(doc, foil, undoText, null, ExclusiveMode.Exclusive) {
      guideType = GuideType;
      startViewMan = StartViewMap.ViewMan as ViewMan2D;
      // A mismatched type argument falls back to a circle through two diameter points instead of
      // throwing.
      if (guideType != GuideType.Circle) {
        guideType = GuideType.Circle;
        circleType = ToolCircle.CircleType.TwoPointsDiameter;
      } else {
        circleType = cType;
      }

      // Only the three-point circle needs a third click; every other circle type is defined by two
      // points.
      if (circleType == ToolCircle.CircleType.ThreePoints) {
        inputTool = new GuideCircleTool(doc, foil, undoText, 3, circleType, false);
      } else {
        inputTool = new GuideCircleTool(doc, foil, undoText, 2, circleType, false);
      }

      cursor = null;
    }

    /// <summary>
    /// Creates a tool to create an ellipse guide.
    /// </summary>
    public GuideElementTool(Document doc, BFoil foil, string undoText, GuideType GuideType,
      ToolEllipse.EllipseType eType)
      : base(doc, foil, undoText, null, ExclusiveMode.Exclusive) {
      guideType = GuideType;
      startViewMan = StartViewMap.ViewMan as ViewMan2D;
      // A mismatched type argument falls back to a two-point diameter ellipse.
      if (guideType != GuideType.Ellipse) {
        guideType = GuideType.Ellipse;
        ellipseType = ToolEllipse.EllipseType.TwoPointsDiameter;
      } else {
        ellipseType = eType;
      }

      inputTool = new GuideEllipseTool(doc, foil, undoText, 2, ellipseType, false);
      cursor = null;
    }

    /// <summary>
    /// Creates a tool to create an arc guide.
    /// </summary>
    public GuideElementTool(Document doc, BFoil foil, string undoText, GuideType GuideType, ToolArc.ArcType aType,
      bool ac)
      : base(doc, foil, undoText, null, ExclusiveMode.Exclusive) {
      guideType = GuideType;
      startViewMan = StartViewMap.ViewMan as ViewMan2D;
      // A mismatched type argument falls back to a three-point arc.
      if (guideType != GuideType.Arc) {
        guideType = GuideType.Arc;
        arcType = ToolArc.ArcType.ThreePoints;
      } else {
        arcType = aType;
      }

      // Arcs always take three points, whatever the arc type.
      inputTool = new GuideArcTool(doc, foil, undoText, 3, arcType, ac);
      cursor = null;
    }

    /// <summary>
    /// The type of guide to be created.
    /// </summary>
    public GuideType Type {
      get { return guideType; }
    }

    /// <summary>
    /// The input tool which is used to create the guide geometry.
    /// </summary>
    public Tool InputTool {
      get { return inputTool; }
    }

    /// <summary>
    /// Returns the map from which this tool was started.
    /// </summary>
    public ViewMan2D StartViewMan {
      get { return startViewMan; }
    }
  }
}
