/*
 * Holds settable overrides for drawing an object's 2D representation, namely color, hatch style,
 * fill style and fill color, together with DrawCustom and AllowDrawCustom flags and read-only
 * original fill and line properties.
 */
using Cad.CyGUI.Drawing;
using Cad.CyCore.Hatchures;
using System.Collections.Generic;

namespace Cad.CyCore
{
    public interface ICustom2DRepProvider
    {
        System.Drawing.Color CustomDrawColor { get; set; }
        System.Drawing.Drawing2D.HatchStyle CustomHatchStyle { get; set; }
        bool DrawCustom { get; set; }
        bool AllowDrawCustom { get; set; }
        FillStyle CustomFillStyle { get; set; }
        System.Drawing.Color CustomFillColor { get; set; }
        List<HatchFillProperties> OrigFillProps { get; }
        LineProperties OrigLineProps { get; }
    }
}
