/*
 * Supplies a 3D measure line and takes clicks for a MeasurePosition.
 */
using Cad.CyCore.Graphics3D;
using Cad.CyMath.Geo3D;

namespace Cad.CyCore
{
    public interface IMeasure3DProvider
    {
        Line3 MeasureLine { get; }

        void OnMeasure3DClicked(MeasurePosition leftArrow);
    }
}
