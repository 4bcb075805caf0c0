/*
 * Lets the user pick an open polyline and turns it into a Polygon-type BMeasuring whenever the
 * base tool reports Done, whether from a picked point, Finish or a key press. If the last point
 * equals the first, the polyline is marked closed so BMeasuring adds an area label. The measuring
 * is inserted only for 2D views and replaces any existing one. When withText is set, a text tool
 * is pushed with the formatted area already filled in. Measurings are also removed when the
 * document is written and when the tool deactivates.
 */
using System.Windows.Forms;
using Brivelin.CyCore.Text;
using Brivelin.CyCore.Tools;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyUtil;
using Brivelin.CyCore.Document;
using Brivelin.CyMath.Geo2D;

namespace Brivelin.CyCore.Measuring
{
    public class MeasuringToolPolygon : ToolPolygon
    {
        #region Private Fields

        readonly bool addText;

        readonly MeasuringProperties measProps;
        readonly MeasuringType measurementType;

        #endregion Private Fields

        #region Public Constructors

        public MeasuringToolPolygon(Document.Document doc, BFoil foil, bool withText)
            : base(doc, foil, ResourceHelper.GetString("strMeasuring"), new CursorMeasuringPolygon(null), ExclusiveMode.Exclusive, PolyType.Open)
        {
            addText = withText;
            restrictToWorkingPlane = false;
            // Read once at construction, so every measuring this tool instance creates starts from
            // the same base properties, or from defaults when none are found.
            measProps = (MeasuringProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasuring), 0) ?? new MeasuringProperties();
            Application.DocManager.DocumentWriting += new DocumentCancelEventHandler(DocumentWriting);
            measurementType = MeasuringType.Polygon;
        }
        #endregion Public Constructors
        #region Private Methods
        void DocumentWriting(DocumentCancelEventArgs e)
        {
            Measuring.RemoveExistingMeasuring(document, startViewMap, foil);
        }
        protected override Result TransferPoint(Vector3 point)
        {
            Result result = base.TransferPoint(point);
            if (result == Result.Done)
            {
                InsertMeasuring();
                return Result.GoOn;
            }
            return result;
        }

        /// <summary>
        /// Removes any existing measuring first, whether or not the properties are permanent.
        /// Equals on the first and last point decides whether the polyline is closed; the snap on
        /// Return can make the last point a copy of the start point. Points are cleared at the end
        /// even when no measuring is inserted, which readies the tool for the next polyline.
        /// </summary>
        void InsertMeasuring()
        {
            Measuring.RemoveExistingMeasuring(document, startViewMap, foil);
            if (currentViewMap is ViewMap2D)
            {
                if (Poly.Points[0].Equals(Poly.Points[Poly.PointCount - 1]))
                {
                    Poly.Closed = true;
                }
                BMeasuring bMeasuring = new BMeasuring(document, true, Poly, measurementType, measProps);
                document.InsertExclusively(bMeasuring, startViewMap, UndoMode.None);
                if (addText)
                {
                    // The pushed text tool receives the new measuring's own TextProperties, whose
                    // Text has just been set to the formatted area.
                    TextProperties textProps = bMeasuring.TextProps;
                    Unit unit = Application.Settings.Unit.Units[10];
                    if (unit != null)
                    {
                        textProps.Text = unit.FormatValue(Poly.Area, true);
                    }
                    else
                        textProps.Text = string.Format("{0:F3} {1}", Poly.Area, "m²");
                    TextTool areaTool = new TextTool(document, foil, "", null, ExclusiveMode.Nestable, textProps);
                    document.ToolStack.Push(areaTool, true);
                }
            }
            Poly.Points.Clear();
        }

        #endregion Private Methods

        #region Public Interface/Inheritance Implementations

        public override void OnDeactivate(Result result)
        {
            Application.DocManager.DocumentWriting -= new DocumentCancelEventHandler(DocumentWriting);
            Measuring.RemoveExistingMeasuring(document, startViewMap, foil);
            base.OnDeactivate(result);
        }
        /// <summary>
        /// The existing measuring is removed before the base Finish runs. A Done result inserts the
        /// new measuring and becomes GoOn, so the tool stays active, and the cursor preview is
        /// cleared in every case.
        /// </summary>
        public override Result Finish(bool aborted)
        {
            Measuring.RemoveExistingMeasuring(document, startViewMap, foil);

            Result result = base.Finish(aborted);
            if (result == Result.Done)
            {
                InsertMeasuring();
                result = Result.GoOn;
            }
            UpdateAllViews(ViewUpdateReason.ClearCursor);
            return result;
        }
        public override Result OnKeyDown(object sender, KeyEventArgs e, IViewMapGeo viewMap)
        {
            // The base handles the key first. On Return with more than two points, if the mouse
            // pixel lies within the snap radius of the start point, the last point is set to the
            // start point before InsertMeasuring runs, so the polyline is marked closed.
            Result result = base.OnKeyDown(sender, e, viewMap);
            if (e.KeyCode == Keys.Return)
            {
                if (Count > 2)
                {
                    var cursorP = viewMap.WCtoDC(StartPoint);
                    Vector2 v1 = new Vector2(currentPixPoint.X, currentPixPoint.Y);
                    Vector2 v2 = new Vector2(cursorP.X, cursorP.Y);
                    if (v1.GetDistanceTo(v2) < Application.Settings.Snap.SnapRadius)
                    {
                        Poly.Points[Poly.PointCount - 1].CopyValuesFrom(StartPoint);

                    }
                }
            }
            if (result == Result.Done)
            {
                InsertMeasuring();
                result = Result.GoOn;
            }
            return result;
        }
        /// <summary>
        /// The first click always uses the active view map and stores it as startViewMap, which the
        /// cursor preview and the removal calls compare against.
        /// </summary>
        public override Result OnMouseDown(object sender, MouseEventArgs e, IViewMapGeo viewMap)
        {
            if (Count == 0)
            {
                IViewMap start = Application.ActiveViewMap;
                startViewMap = start;

                return base.OnMouseDown(sender, e, start as IViewMapGeo);
            }
            return base.OnMouseDown(sender, e, viewMap);
        }
        #endregion Public Interface/Inheritance Implementations
    }
}
