/*
 * Collects three clicked points for an angle measurement and turns them into a BMeasuring of type
 * Angle. The first click fixes the active view map as the start view. Once three points exist, it
 * builds a polyline with the vertex in the middle and removes the previous measuring unless the
 * properties are permanent. It then inserts the new measuring without an undo entry. Measurings
 * are also removed when the document is written and when the tool deactivates, through a handler
 * registered in the constructor and unregistered in OnDeactivate.
 */
using System.Windows.Forms;
using Brivelin.CyCore.Cursors;
using Brivelin.CyCore.Hatchures;
using Brivelin.CyCore.Tools;
using Brivelin.CyCore.V2D;
using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyUtil;
using Brivelin.CyCore.Document;

namespace Brivelin.CyCore.Measuring
{
    public class MeasuringToolAngle : ToolAngle, IRefPointTool
    {
        #region Public Constructors

        public MeasuringToolAngle(Document.Document doc, BFoil foil)
            : base(doc, foil, ResourceHelper.GetString("strMeasuring"), new CursorAngle(null), 3)
        {
            restrictToWorkingPlane = false;
            Application.DocManager.DocumentWriting += new DocumentCancelEventHandler(DocumentWriting);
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
            if (Points.Count == 3)
            {
                MeasuringProperties measProps = (MeasuringProperties)Application.BaseProps.FindBaseProperties(typeof(BMeasuring), 0) ?? new MeasuringProperties();
                // Points[0] is the vertex. Extend gets the length difference between the two arms,
                // and line1.p2 becomes the first point of the polyline, with the vertex in the
                // middle as BMeasuring expects.
                Line3 line1 = new Line3(Points[0], Points[1]);
                Line3 line2 = new Line3(Points[0], Points[2]);
                line1.Extend(0, line2.Length - line1.Length);
                Poly3 poly = new Poly3();
                poly.Points.Add(line1.p2);
                poly.Points.Add(Points[0]);
                poly.Points.Add(Points[2]);
                if (!measProps.Permanent)
                {
                    Measuring.RemoveExistingMeasuring(document, startViewMap, foil);
                }
                BMeasuring bMeasuring = new BMeasuring(document, true, poly, MeasuringType.Angle, measProps);
                document.InsertExclusively(bMeasuring, startViewMap, UndoMode.None);
                // Clearing Count and Points and returning GoOn keeps the tool active, so the next
                // three clicks start a new measurement.
                Count = 0;
                Points.Clear();
                return Result.GoOn;
            }
            return result;
        }

        #endregion Private Methods

        #region Public Interface/Inheritance Implementations

        public override void OnDeactivate(Result result)
        {
            Application.DocManager.DocumentWriting -= new DocumentCancelEventHandler(DocumentWriting);
            Measuring.RemoveExistingMeasuring(document, startViewMap, foil);
            base.OnDeactivate(result);
        }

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

        /// <summary>
        /// The vertex once it has been picked; null before the first click.
        /// </summary>
        public Vector3 RefPoint
        {
            get
            {
                if (Points.Count > 0)
                {
                    return Points[0];
                }
                return null;
            }
        }

        #endregion Public Interface/Inheritance Implementations
    }
}
