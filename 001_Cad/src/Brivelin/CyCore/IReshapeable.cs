/*
 * Reshapeable IGeo3D data with a reshape Plane, checked against ReshapeModifications flags, with
 * settable AllowedViews.
 */
using Brivelin.CyMath;

namespace Brivelin.CyCore
{
    public interface IReshapeable
    {
        bool IsModifiableBy(ReshapeModifications modification);
        IGeo3D GeometricData { get; }
        Plane ReshapePlane { get; }
        bool IsReshapeableNumeric { get; }
        AllowedReshapeViews AllowedViews { get; set; }
    }
}
