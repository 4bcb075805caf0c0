/*
 * Provides measure intersection lines as a Line3List, plus a flag marking object containers.
 */
using Brivelin.CyMath.Collections;

namespace Brivelin.CyCore
{
    public interface IMeasureIntersectionLinesProvider
    {
        bool IsObjectContainer { get; }
        Line3List MeasureIntersectionLines { get; }
    }
}
