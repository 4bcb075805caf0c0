/*
 * Builds 2D measure lines for a ViewMan2D from a top-view Poly3, with a settable ShowMeasure flag
 * and a read-only 2D hull.
 */
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;

namespace Cad.CyCore
{
    public interface IShowMeasureLinesProvider
    {
        bool ShowMeasure { get; set; }

        Line2List GetMeasuring(
            ViewMan2D viewMan,
            Poly3 topViewPoly,
            bool onlyLines);

        IGeo2D Hull { get; }
    }
}
