/*
 * Sets up an N-point tool for angle input and keeps the status bar in step with how many points
 * have been picked so far. The prompt moves from a first-point hint, to the reference line once
 * one point exists, to the target when two or more points exist.
 */
using Brivelin.CyCore.Cursors;

namespace Brivelin.CyCore.Tools
{
    public class ToolAngle : ToolNPoints
    {
        public ToolAngle(Document doc, BFoil foil, string undoText, Cursor cursor, int numberOfPoints) : base(doc, foil, undoText, cursor, Tool.ExclusiveMode.Exclusive, numberOfPoints)
        {
            restrictToWorkingPlane = false;
        }

        public override void SetStatusbarText()
        {
            if (base.Points.Count == 0)
            {
                Application.StatusbarText = string.Format("{0}: {1}.", ResourceHelper.GetString("strStatusToolAngle"), ResourceHelper.GetString("strStatusHintPoint"));
            }
            else if (base.Points.Count == 1)
            {
                Application.StatusbarText = string.Format("{0}: {1}.", ResourceHelper.GetString("strStatusToolAngle"), ResourceHelper.GetString("strStatusAngleReferenceLine"));
            }
            else
            {
                Application.StatusbarText = string.Format("{0}: {1}.", ResourceHelper.GetString("strStatusToolAngle"), ResourceHelper.GetString("strStatusAngleTarget"));
            }
        }
    }
}
