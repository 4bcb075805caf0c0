/*
 * Moves a single measurement under the mouse, finishing when the button is released, by handing
 * the translation to the measure's MoveDistance.
 */
using Cad.CyCore.Tools;
using Cad.CyMath;

namespace Cad.CyCore.Measurement
{
    public class ToolMoveMeasure : ToolMove
    {
        public ToolMoveMeasure(Document doc, BFoil foil)
            : base(doc, foil, ToolMoveFlags.FinishOnMouseUp)
        {
        }

        /// <summary>
        /// Does nothing unless exactly one object is held. A near-zero translation returns before
        /// the views are refreshed. With a reference point, the constrained point sets the step:
        /// origin (1,0,0) plus (2,0,0) gives (3,0,0), and if constraints move that to (4,0,0), the
        /// step becomes (3,0,0).
        /// </summary>
        protected override void MoveSelectedObjects()
        {
            if (transformableObjects.Count == 1)
            {
                if (Util.NearZero(translation.LengthSquared))
                    return;

                Vector3 transl = new Vector3(translation);
                if (WithReferencePoint)
                {
                    Vector3 current = transformableObjects[0].MutationOrigin + transl;
                    lastCurrentPoint.CopyValuesFrom(transformableObjects[0].MutationOrigin);
                    transformableObjects[0].ToolConstraintStack.ConstrainPoint(this, ref current);
                    transl = current - transformableObjects[0].MutationOrigin;
                }
                BMeasure meas = transformableObjects[0].TransformableObject as BMeasure;
                if (meas != null)
                    meas.MoveDistance(transl);
            }
            UpdateAllViews(ViewUpdateReason.ClearCursor);
        }
    }
}
