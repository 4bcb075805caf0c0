/*
 * An IBaseObject that tests IMutatorTarget scope and IBounds overlap and supplies a subtraction
 * Solid and Plane.
 */
using Brivelin.CyVisu.Public;
using Brivelin.CySolid;
using Brivelin.CyMath;

namespace Brivelin.CyCore
{
    public interface IMutatorObject : IBaseObject
    {
        bool IsObjectInScope(IMutatorTarget mutatorTarget);
        BoundsIntersectionType CheckBounds(IBounds targetBounds);
        Solid GetSubtractionSolid();
        Plane GetSubtractionPlane();
    }
}
