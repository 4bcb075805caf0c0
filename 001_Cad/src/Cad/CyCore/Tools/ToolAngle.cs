/*
 * Sets up an exclusive angle tool that takes the caller's number of points and keeps the status
 * bar prompt in step with how many points have been placed so far.
 */
namespace Cad.CyCore.Tools
{
    using Cad.CyCore;
    using Cad.CyCore.Cursors;
    using Cad.CyCore.Tools;
    using Cad.CyMath;
    using Cad.CyMath.Geo3D;
    using Cad.CyUtil;
    using System.Windows.Forms;
    using Cad.CyCore.Resources;

    public class ToolAngle : ToolNPoints
    {
        public ToolAngle(Document doc, BFoil foil, string undoText, Cad.CyCore.Cursors.Cursor cursor, int numberOfPoints) : base(doc, foil, undoText, cursor, Tool.ExclusiveMode.Exclusive, numberOfPoints)
        {
            // Picks are not tied to the working plane, so points can be placed anywhere the view
            // maps them.
            this.restrictToWorkingPlane = false;
        }

        public override void SetStatusbarText()
        {
            // The prompt follows the number of placed points: none asks for a point, one asks for
            // the reference line, and two or more ask for the target.
            if (this.Points.Count == 0)
            {
                Cad.CyCore.Application.StatusbarText = $"{ResourceHelper.GetString("strStatusToolAngle")}: {ResourceHelper.GetString("strStatusHintPoint")}.";
            }
            else if (this.Points.Count == 1)
            {
                Cad.CyCore.Application.StatusbarText = $"{ResourceHelper.GetString("strStatusToolAngle")}: {ResourceHelper.GetString("strStatusAngleReferenceLine")}.";
            }
            else
            {
                Cad.CyCore.Application.StatusbarText = $"{ResourceHelper.GetString("strStatusToolAngle")}: {ResourceHelper.GetString("strStatusAngleTarget")}.";
            }
        }
    }
}
