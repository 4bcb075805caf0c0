/*
 * Builds a triangle from clicks: the first click sets p1 and the second p2, and the third ends the
 * tool with Done. Enter also ends it once two points exist. TransferPoint keeps pointCount and the
 * triangle. Finish and OnKeyDown reset a partly built triangle on abort, and exit only when
 * nothing has been placed. While the mouse moves, the distance and angle from p1 to the cursor are
 * fed to the options control. The cursor object created by CreateDefaultCursor reads the triangle,
 * Count and StartPoint through the public properties.
 */
using System;
using System.Windows.Forms;

using Cad.CyCore.Cursors;
using Cad.CyCore.Resources;

using Cad.CyMath;
using Cad.CyMath.Geo3D;

using Cad.CyUtil;
using Cad.MiveTro;

namespace Cad.CyCore.Tools
{
    /// <summary>
    /// A tool to visually create a Triangle.
    /// </summary>
    public class ToolTriangle : Tool, INextPointTool
    {
        #region data members

        /// <summary>
        /// The most recently recorded corner.
        /// </summary>
        private Vector3 startPoint;
        private Triangle3 triangle;
        /// <summary>
        /// Number of recorded points: 0, 1 or 2.
        /// </summary>
        private int pointCount;
        protected Plane referencePlane;
        protected TriangleType triangleType;

        #endregion

        #region constructors

        /// <summary>
        /// Constructor to initialize the object.
        /// </summary>
        /// <param name="doc">Document to create the Triangle in.</param>
        /// <param name="foil">Current foil.</param>
        /// <param name="undoText">Text shown in undo menu.</param>
        /// <param name="cursor">Cursor to use.</param>
        /// <param name="exclusiveMode">Mode to run tool in.</param>
        /// <param name="triangleType">Type of triangle to create.</param>
        public ToolTriangle(Document doc, BFoil foil, string undoText, Cursors.Cursor cursor, ExclusiveMode exclusiveMode, TriangleType triangleType)
            : base(doc, foil, undoText, cursor, exclusiveMode)
        {
            // Lets Enter finish the tool; OnKeyDown refuses that until two points exist.
            flags |= ToolFlags.DoneByEnter;
            this.triangleType = triangleType;
            startPoint = null;
            triangle = new Triangle3();
        }
        #endregion

        /// <summary>
        /// Straight-line distance from p1 to the cursor; 0 before the first point.
        /// </summary>
        public double CurrentDistance
        {
            get
            {
                if (pointCount > 0)
                    return currentPoint.GetDistanceTo(triangle.p1);
                return 0.0;
            }
        }

        /// <summary>
        /// In 2D views, both points are converted to view-manager coordinates first; in 3D views,
        /// 2D vectors are built straight from the world points. Any other view map returns 0.
        /// </summary>
        public double CurrentAngle
        {
            get
            {
                if (pointCount > 0)
                {
                    Vector2 start = null, end = null;
                    if (CurrentViewMap is ViewMap2D viewMap)
                    {
                        start = new Vector2(viewMap.ViewMan2D.WCtoViewManC(triangle.p1));
                        end = new Vector2(viewMap.ViewMan2D.WCtoViewManC(currentPoint));
                    }

                    if (CurrentViewMap is ViewMap3D)
                    {
                        start = new Vector2(triangle.p1);
                        end = new Vector2(currentPoint);
                    }

                    if (start != null)
                    {
                        Vector2 vec = end - start;
                        return vec.Angle;
                    }
                }

                return 0.0;
            }
        }

        /// <summary>
        /// Angle and distance are never locked by this tool.
        /// </summary>
        public bool HoldAngle
        {
            get { return false; }
        }

        public bool HoldDistance
        {
            get { return false; }
        }

        /// <summary>
        /// Get previous point raise with Shift.
        /// </summary>
        public Vector3 PreviousPoint
        {
            // Null until the first point exists.
            get
            {
                if (pointCount > 0)
                    return triangle.p1;
                return null;
            }
        }

        /// <summary>
        /// Method called when removed from document.ToolStack.
        /// </summary>
        /// <param name="aborted">True if tool finished normally or false if aborted.</param>
        /// <returns>Tool.Result.</returns>
        public override Result Finish(bool aborted)
        {
            // On abort, a partly built triangle is discarded and the tool keeps running with GoOn;
            // with no points the tool exits.
            Result result = base.Finish(aborted);
            if (aborted)
            {
                if (pointCount > 0)
                {
                    pointCount = 0;
                    triangle = new Triangle3();
                    result = Result.GoOn;
                }
                else
                {
                    result = Result.Exit;
                }
            }
            else
            {
                if (result == Result.Done && ShouldCloseToolOptionsWindow)
                    Application.CloseToolOptionsWindow();
            }

            return result;
        }

        protected override Result TransferPoint(Vector3 point)
        {
            // call base class
            base.TransferPoint(point);

            // The first two clicks record the start point and the first two corners; the third
            // finishes with the last corner the cursor built, and the count stops rising at 2.
            if (pointCount <= 1)
            {
                // StartPoint always follows the latest recorded corner.
                startPoint = CurrentPoint;
                if (pointCount == 0)
                    triangle.p1 = CurrentPoint;
                else
                    triangle.p2 = CurrentPoint;
            }
            else if (pointCount == 2)
                return Result.Done;

            pointCount++;
            return Result.GoOn;
        }

        /// <summary>
        /// Set tool specific text in status bar.
        /// </summary>
        public override void SetStatusbarText()
        {
            if (Count == 0)
            {
                Application.StatusbarText = $"{ResourceHelper.GetString("strStatusToolPolygon")}: {ResourceHelper.GetString("strStatusHintPoint")}.";
                return;
            }

            // With one point the status measures from p1, otherwise from p2. Example: corner
            // (0,0,0) and cursor (3,4,0) show distance 5.
            Vector3 lastP = pointCount == 1 ? triangle.p1 : triangle.p2;
            double distance = lastP.GetDistanceTo(CurrentPoint);
            Unit unit = Application.DefaultLengthUnit;
            Application.StatusbarText = string.Format("{0}: {1}. ({2}  x: {3}, y: {4}, z: {5};  {6}: {7})",
                Strings.strStatusToolTriangle, Strings.strStatusHintPoint, Strings.strStatusToolLastPoint,
                unit.FormatValue(lastP.x, false), unit.FormatValue(lastP.y, false), unit.FormatValue(lastP.z, false),
                Strings.strStatusToolDistance, unit.FormatValue(distance, false)) + "; " + Strings.strStatusToolDoneByEnter;
        }

        protected override void CreateOptionsControl()
        {
            // The options control is created only when the settings allow it for this tool type.
            if (Application.Settings.Tool.ShowOptionsControl(GetType()))
                optionsControl = new NextPointOptionsControl(this);
        }

        public override Result OnKeyDown(object sender, KeyEventArgs e, IViewMapGeo viewMap)
        {
            Result res = base.OnKeyDown(sender, e, viewMap);
            if (res == Result.Done)
            {
                // A Done before two points are placed is turned into GoOn.
                if (pointCount < 2)
                    return Result.GoOn;

                if (ShouldCloseToolOptionsWindow)
                    Application.CloseToolOptionsWindow();
            }
            else if (res == Result.Abort)
            {
                // The first abort clears the partly built triangle; an abort with no points ends
                // the tool with Exit.
                if (pointCount > 0)
                {
                    triangle = new Triangle3();
                    pointCount = 0;
                    res = Result.GoOn;

                    if (ShouldCloseToolOptionsWindow)
                        Application.CloseToolOptionsWindow();
                }
                else
                {
                    res = Result.Exit;
                }
            }

            return res;
        }

        public override Result OnMouseMove(object sender, MouseEventArgs e, IViewMapGeo viewMap)
        {
            Result res = base.OnMouseMove(sender, e, viewMap);

            // Cursor distance and angle are pushed to the options control on each move.
            NextPointOptionsControl nextPointControl = optionsControl as NextPointOptionsControl;
            if (nextPointControl != null)
            {
                nextPointControl.CurrentDistance = CurrentDistance;
                nextPointControl.CurrentAngle = CurrentAngle;
            }

            return res;
        }

        protected virtual void CreateDefaultCursor(bool show3D)
        {
            cursor = new CursorTriangle(this, show3D);
        }

        public virtual Vector3 StartPoint
        {
            get { return startPoint; }
            set { startPoint = value; }
        }

        /// <summary>
        /// Writing Count sets pointCount directly, which changes which corner the next click fills.
        /// </summary>
        public int Count
        {
            get { return pointCount; }
            set { pointCount = value; }
        }

        public virtual Triangle3 Triangle
        {
            get { return triangle; }
        }

        public virtual TriangleType Type
        {
            get { return triangleType; }
        }

        public Plane ReferencePlane
        {
            get { return referencePlane; }
        }
    }
}
