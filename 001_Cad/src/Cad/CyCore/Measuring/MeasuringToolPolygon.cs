using System.Windows.Forms;
using Cad.CyCore.Tools;
using Cad.CyCore.Text;
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyUtil;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Measuring
{
    /// <summary>
    /// Tool for drawing a polygon for measuring.
    /// </summary>
    public class MeasuringToolPolygon : ToolPolygon
    {
        /// <summary>
        /// Indicates whether a text tool is started after measuring.
        /// </summary>
        private readonly bool withText;

        /// <summary>
        /// The measuring properties.
        /// </summary>
        private readonly MeasuringProperties props;

        /// <summary>
        /// The measuring type.
        /// </summary>
        private readonly MeasuringType type;

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasuringToolPolygon"/> class.
        /// </summary>
        /// <param name="doc">The document.</param>
        /// <param name="foil">The foil.</param>
        /// <param name="withText">if set to <see langword="true"/> then with text.</param>
        public MeasuringToolPolygon(Document doc, BFoil foil, bool withText)
            : base(doc, foil, ResourceHelper.GetString("strMeasuring"), new CursorMeasuringPolygon(null), ExclusiveMode.Exclusive, PolyType.Open)
        {
            this.withText = withText;
            // Points may be picked off the working plane.
            restrictToWorkingPlane = false;
            props = (MeasuringProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasuring), 0) ?? new MeasuringProperties();

            // Temporary measurings are removed before the document is written. The handler is
            // detached in OnDeactivate.
            Application.DocManager.DocumentWriting += OnDocumentWriting;
            type = MeasuringType.Polygon;
        }

        /// <summary>
        /// The on write document.
        /// </summary>
        /// <param name="eventArgs">The event arguments.</param>
        private void OnDocumentWriting(DocumentCancelEventArgs eventArgs)
        {
            Measuring.RemoveExistingMeasuring(document, startViewMap, foil);
        }

        /// <summary>
        /// Called when a new point got transfered/done.
        /// </summary>
        /// <param name="point">The transfered point.</param>
        /// <returns><see cref="Result"/>.</returns>
        protected override Result TransferPoint(Vector3 point)
        {
            var result = base.TransferPoint(point);

            // The committed point is replaced with the cursor's LastPoint, so a snap to the start
            // point shown in the preview is kept.
            if (currentViewMap is ViewMap2D && Poly.Points.Count > 2 && Poly.IsValid)
            {
                var cursorMeasuring = cursor as CursorMeasuringPolygon;
                if (cursorMeasuring != null)
                    Poly.Points[Poly.Points.Count - 1].CopyValuesFrom(cursorMeasuring.LastPoint);

                // A last point equal to the first one closes the polygon and ends the input, so
                // the area can be shown.
                if (Poly.Points[0].Equals(Poly.Points[Poly.PointCount - 1]))
                {
                    Poly.Closed = true;
                    result = Result.Done;
                }
            }

            if (result == Result.Done)
            {
                CreateMeasuring();
                // GoOn keeps the tool active for another measurement after this one is created.
                return Result.GoOn;
            }

            return result;
        }

        /// <summary>
        /// The on deactivate.
        /// </summary>
        /// <param name="result">The result.</param>
        public override void OnDeactivate(Result result)
        {
            Application.DocManager.DocumentWriting -= OnDocumentWriting;
            Measuring.RemoveExistingMeasuring(document, startViewMap, foil);
            base.OnDeactivate(result);
        }

        /// <summary>
        /// This method is called, if the tool is going to be terminated.
        /// </summary>
        /// <param name="aborted">Indicates whether the tool actions have been completed or aborted by the user.</param>
        /// <returns><see cref="Result"/></returns>
        public override Result Finish(bool aborted)
        {
            // Any earlier measuring is removed before the base finish, so nothing is left over
            // when the tool is aborted.
            Measuring.RemoveExistingMeasuring(document, startViewMap, foil);
            var result = base.Finish(aborted);

            if (result == Result.Done)
            {
                CreateMeasuring();
                result = Result.GoOn;
            }

            UpdateAllViews(ViewUpdateReason.ClearCursor);

            return result;
        }

        /// <summary>
        /// Creates the measuring.
        /// </summary>
        private void CreateMeasuring()
        {
            // Any previous measuring is removed first, so only one measuring exists at a time.
            Measuring.RemoveExistingMeasuring(document, startViewMap, foil);
            if (currentViewMap is ViewMap2D)
            {
                if (Poly.Points[0].Equals(Poly.Points[Poly.PointCount - 1]))
                    Poly.Closed = true;

                // The measuring gets a copy of Poly, whose points are cleared below. BMeasuring
                // marks it as not undoable.
                var bmeasuring = new BMeasuring(document, true, new Poly3(Poly), type, props);

                document.InsertExclusively(bmeasuring, startViewMap, Document.UndoMode.None);

                if (withText)
                {
                    TextProperties textProps = bmeasuring.TextProps;
                    var unit = Application.Settings.Unit.Units[(int)PhysicalMagnitude.Area];
                    if (unit != null)
                    {
                        // The label for the optional text tool carries the area, whether or not
                        // the polygon is closed.
                        textProps.Text = unit.FormatValue(Poly.Area, true);
                    }
                    else
                    {
                        textProps.Text = string.Format("{0:F3} {1}", Poly.Area, "m²");
                    }

                    var textTool = new TextTool(document, foil, string.Empty, null, ExclusiveMode.Nestable, textProps);
                    // The text tool is nestable and pushed on top, so the measuring tool resumes
                    // once the text is placed.
                    document.ToolStack.Push(textTool, true);
                }
            }

            // Remove the points that are added from the mouse action wc, no need to clone the array
            Poly.Points.Clear();
            Poly.Closed = false;
        }

        /// <summary>
        /// Handles the key down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        /// <param name="viewMap">The view map.</param>
        /// <returns><see cref="Result" />.</returns>
        public override Result OnKeyDown(object sender, KeyEventArgs e, IViewMapGeo viewMap)
        {
            var result = base.OnKeyDown(sender, e, viewMap);

            // On Return with more than two points, the start is added as the last point when the
            // cursor is within the snap radius, which closes the polygon.
            if (e.KeyCode == Keys.Return && Count > 2)
            {
                var currentPointDc = viewMap.WCtoDC(StartPoint);
                var currentPixPointW = new Vector2(currentPixPoint.X, currentPixPoint.Y);
                var currDcCursorW = new Vector2(currentPointDc.X, currentPointDc.Y);

                if (currentPixPointW.GetDistanceTo(currDcCursorW) < Application.Settings.Snap.SnapRadius)
                    Poly.Points.Add(new Vector3(StartPoint));
            }

            if (result == Result.Done)
            {
                CreateMeasuring();
                result = Result.GoOn;
            }

            return result;
        }

        /// <summary>
        /// The on mouse down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The MouseEventArgs.</param>
        /// <param name="viewMap">The viewMap.</param>
        /// <returns><see cref="Tool.Result"/>.</returns>
        public override Result OnMouseDown(object sender, MouseEventArgs e, IViewMapGeo viewMap)
        {
            // The view map under the first click becomes the owner of the whole measurement.
            if (Count == 0)
            {
                // begin of a new action: store view map
                IViewMap active = Application.ActiveViewMap;
                startViewMap = active;

                return base.OnMouseDown(sender, e, active as IViewMapGeo);
            }

            return base.OnMouseDown(sender, e, viewMap);
        }
    }
}
