using System.Text;
using Cad.CyCore.Cursors;
using Cad.CyMath;
using Cad.CyUtil;
using Cad.CyCore;
using Cad.CyCore.Tools;
using Cad.CyCore.Resources;

namespace Cad.MiveTro.Tools;
/// <summary>
/// The Ellipse/Circle Tool is used to draw circles and ellipses.
/// </summary>
public class ToolEllipse : ToolNPoints
{
    #region Enum: EllipseType

    /// <summary>
    /// Specifies available drawing modes of the Ellipse/Circle Tool.
    /// </summary>
    public enum EllipseType
    {
        /// <summary>
        /// Two points: draw radius
        /// </summary>
        TwoPointsRadius = 0,

        /// <summary>
        /// Two points: draw diameter
        /// </summary>
        TwoPointsDiameter = 1,

        /// <summary>
        /// Three points
        /// </summary>
        ThreePoints = 2,
    }

    #endregion

    private readonly EllipseType ellipseType = EllipseType.TwoPointsRadius;
    private readonly bool withDiameter;

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ToolEllipse"/> class.
    /// </summary>
    /// <param name="doc">The document.</param>
    /// <param name="foil">The foil.</param>
    /// <param name="undoText">The undo text.</param>
    /// <param name="cursor">The cursor.</param>
    /// <param name="exclusiveMode">The exclusive mode.</param>
    /// <param name="nPoints">The n points.</param>
    /// <param name="ellipseType">Type of the ellipse.</param>
    /// <param name="showDiameter">if set to <c>true</c> [show diameter].</param>
    public ToolEllipse(Document doc, BFoil foil, string undoText, Cursor cursor,
        Tool.ExclusiveMode exclusiveMode,
        int nPoints, EllipseType ellipseType, bool showDiameter)
      : base(doc, foil,
            undoText, cursor,
            exclusiveMode,
            nPoints)
    {
        // Stored once here; Type and SetStatusbarText read this value for the life of the tool.
        this.ellipseType = ellipseType;
        withDiameter = showDiameter;

        // Lets the picked points snap onto existing objects, including reshapeable ones.
        adjustAtObjectFlags = SnapOnObjectFlags.SnapOnObjects
                          | SnapOnObjectFlags.IsReshapeable;
    }

    #endregion

    #region function SetStatusbarText
    /// <summary>
    /// Sets the status bar text depending on the current state of this tool.
    /// </summary>
    public override void SetStatusbarText()
    {
        StringBuilder status = new(ResourceHelper.GetString("strStatusToolEllipse"));
        status.Append(": ");

        Unit unit = Application.DefaultLengthUnit;
        // Before any point is placed, only the hint and the cursor position are shown; center and
        // radius need at least one fixed point.
        if (Count == default)
        {
            if (ellipseType == EllipseType.TwoPointsRadius)
                status.Append(ResourceHelper.GetString("strStatusHintCircleEnterCenter"));
            else
                status.Append(ResourceHelper.GetString("strStatusHintEllipseEnterPoint"));

            status.Append($" (x: {unit.FormatValue(currentPoint.x, false)}, y: {unit.FormatValue(currentPoint.y, false)}, z: {unit.FormatValue(currentPoint.z, false)})");
        }
        else
        {
            Vector3 center = new(), point = new();
            double radius = default;

            switch (ellipseType)
            {
                // The first picked point is the center, so the radius is the planar distance to
                // the cursor; Z is ignored. Example: start (0,0), cursor (3,4) gives radius 5.
                case EllipseType.TwoPointsRadius:
                    //calculate radius from center and edge point
                    Vector2 pStart = new(Points[0].x, Points[0].y);
                    Vector2 pCurrent = new(CurrentPoint.x, CurrentPoint.y);

                    radius = pStart.Subtracted(pCurrent).Length;
                    center.CopyValuesFrom(StartPoint);
                    break;

                case EllipseType.ThreePoints:
                    // With only one point fixed the three-point mode has no third point yet, so it
                    // shows the same preview as the diameter mode.
                    if (Count == 1)
                        goto case EllipseType.TwoPointsDiameter;

                    Vector2 current = new(CurrentPoint.x, CurrentPoint.y);
                    Vector2 startCorner = new();
                    Vector2 endCorner = new();

                    // Center and radius stay at their zero defaults when the corners cannot be
                    // computed from the three points, and the status bar then shows zeros.
                    if (ToolCircle.GetCornersFromThreePoints(current,
                        new Vector2(Points[0]),
                        new Vector2(Points[1]),
                        startCorner, endCorner))
                    {
                        point = new Vector3(CurrentPoint);
                        Vector3 start = new(startCorner.x, startCorner.y, default);
                        Vector3 end = new(endCorner.x, endCorner.y, default);
                        // The corners are built with Z set to zero, so the displayed center always
                        // lies in the XY plane in this mode.
                        center.CopyValuesFrom(start.MidPoint(end));

                        radius = center.GetDistanceTo(point);
                    }
                    break;

                // The two points are the ends of a diameter. Example: (0,0,0) and (4,0,0) give
                // center (2,0,0) and radius 2.
                case EllipseType.TwoPointsDiameter:
                    Vector3 diameterStart = new(Points[0]);
                    point = new Vector3(CurrentPoint);
                    center.CopyValuesFrom(diameterStart.MidPoint(point));

                    radius = center.GetDistanceTo(point);
                    break;
            }

            // Once a point is fixed, this hint is appended in every mode, including the radius
            // mode, which uses its own hint only before the first point.
            status.Append(ResourceHelper.GetString("strStatusHintEllipseEnterPoint"));
            status.Append($" ({ResourceHelper.GetString("strStatusToolCenter")}  x: {unit.FormatValue(center.x, false)}, y: {unit.FormatValue(center.y, false)}, z: {unit.FormatValue(center.z, false)}; {ResourceHelper.GetString("strStatusToolRadius")}: {unit.FormatValue(radius, false)})");
        }

        Application.StatusbarText = status.ToString();
    }
    #endregion

    protected void CreateDefaultCursor()
    {
        cursor = new CursorEllipse(this);
    }

    #region Properties

    #region Property Type
    /// <summary>
    /// Gets the type of this Ellipse/Circle Tool.
    /// </summary>
    /// <value>The type of this Ellipse/Circle Tool.</value>
    public virtual EllipseType Type => ellipseType;
    #endregion

    #region Property WithDiameter
    /// <summary>
    /// Gets a value indicating whether the diameter is shown.
    /// </summary>
    /// <value><c>true</c> if with diameter; otherwise, <c>false</c>.</value>
    public virtual bool WithDiameter => withDiameter;
    #endregion
    #endregion
}
