/*
 * Exposes a Plane through ChildViewPlane.
 */
using Brivelin.CyMath;

namespace Brivelin.CyCore
{
    public interface IFoilPlane
    {
        Plane ChildViewPlane { get; }
    }
}
