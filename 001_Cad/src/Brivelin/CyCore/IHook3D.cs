/*
 * Identifies a point by surface, poly and point index within an IReshapeable parent.
 */
namespace Brivelin.CyCore
{
    public interface IHook3D
    {
        int SurfaceIndex { get; }
        int PolyIndex { get; }
        int PointIndex { get; }

        IReshapeable ParentObject { get; }
    }
}
