/*
 * Supplies 3D intersection lines for measuring and flags whether the object is a container.
 */
using Cad.CyMath.Collections;

namespace Cad.CyCore
{
    public interface IMeasureIntersectionLinesProvider
    {
        bool IsObjectContainer { get; }

        Line3List MeasureIntersectionLines { get; }
    }
}
