/*
 * Exposes the read-only Plane that serves as the view plane for children.
 */
using Cad.CyMath;

namespace Cad.CyCore
{
    public interface IFoilPlane
    {
        Plane ChildViewPlane { get; }
    }
}
