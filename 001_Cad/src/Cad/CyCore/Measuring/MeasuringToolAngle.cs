using System.Windows.Forms;
using Cad.CyCore.Cursors;
using Cad.CyCore.Tools;
using Cad.CyMath;
using Cad.CyMath.Geo3D;
using Cad.CyCore.Resources;

namespace Cad.CyCore.Measuring
{
    /// <summary>
    /// Tool for three points measuring.
    /// </summary>
    public class MeasuringToolAngle : ToolAngle, IRefPointTool
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MeasuringToolAngle"/> class.
        /// </summary>
        /// <param name="doc">The document.</param>
        /// <param name="foil">The foil.</param>
        public MeasuringToolAngle(Document doc, BFoil foil)
            : base(doc, foil, ResourceHelper.GetString("strMeasuring"), new CursorAngle(null), 3)
        {
            // Points may be picked off the working plane, so angles between arbitrary 3D points
            // can be measured.
            restrictToWorkingPlane = false;
            // Temporary measurings are removed before the document is written, so they never reach
            // the saved file. The handler is detached in OnDeactivate.
            Application.DocManager.DocumentWriting += OnDocumentWriting;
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
        /// Transfers the point.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns><see cref="Tool.Result"/>.</returns>
        protected override Result TransferPoint(Vector3 point)
        {
            var result = base.TransferPoint(point);

            // The third point completes the angle: Points[0] is the vertex, and Points[1] and
            // Points[2] lie on its legs.
            if (Points.Count == 3)
            {
                var props = (MeasuringProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasuring), 0) ?? new MeasuringProperties();

                var line = new Line3(Points[0], Points[1]);
                var line1 = new Line3(Points[0], Points[2]);
                // The first leg is stretched to the length of the second, so both legs are equally
                // long for the arc and the label.
                line.Extend(0.0, line1.Length - line.Length);

                // The stored order is leg end, vertex, leg end. BMeasuring relies on the vertex
                // being at index 1.
                var newPoly = new Poly3();
                newPoly.Points.Add(line.p2);
                newPoly.Points.Add(Points[0]);
                newPoly.Points.Add(Points[2]);

                // Unless measurings are set as permanent, only one angle measuring exists at a
                // time.
                if (!props.Permanent)
                    Measuring.RemoveExistingMeasuring(document, startViewMap, foil);

                var bmeasuring = new BMeasuring(document, true, newPoly, MeasuringType.Angle, props);
                document.InsertExclusively(bmeasuring, startViewMap, Document.UndoMode.None);

                // The counters are reset and GoOn is returned, so the tool stays active for the
                // next angle instead of ending.
                Count = 0;
                Points.Clear();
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
            // Temporary measurings do not outlive the tool.
            Measuring.RemoveExistingMeasuring(document, startViewMap, foil);
            base.OnDeactivate(result);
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
            // The view map under the first click becomes the owner of the whole measurement. Later
            // clicks use the view they come from.
            if (Count == 0)
            {
                // begin of a new action: store view map
                IViewMap active = Application.ActiveViewMap;
                startViewMap = active;

                return base.OnMouseDown(sender, e, active as IViewMapGeo);
            }

            return base.OnMouseDown(sender, e, viewMap);
        }

        /// <summary>
        /// Gets the first reference point.
        /// </summary>
        /// <value>The first reference point or null if none is defined.</value>
        public Vector3 RefPoint
        {
            get
            {
                // Null tells callers there is no reference point yet.
                if (Points.Count <= 0)
                    return null;
                return Points[0];
            }
        }
    }
}
