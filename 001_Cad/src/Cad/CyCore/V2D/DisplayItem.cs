/*
 * Remembers the line and fill properties a polygon had when it was selected, its index in the
 * front view's display list, and whether it is marked deleted.
 */
using Cad.CyCore.Hatchures;
using Cad.CyGUI.Drawing;
using Cad.CyMath.Geo2D;

namespace Cad.CyCore.V2D
{
    public class DisplayItem
    {
        internal LineProperties LineProps { get; private set; }
        internal HatchFillProperties FillProps { get; private set; }
        public int Index { get; private set; }
        public bool Deleted { get; set; }

        public DisplayItem(LineProperties lineProps, HatchFillProperties fillProps, int index)
        {
            LineProps = lineProps;
            FillProps = fillProps;
            Index = index;
        }
    }
}
