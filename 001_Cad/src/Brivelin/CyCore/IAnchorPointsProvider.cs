/*
 * Lets an object expose its anchor points as a Vector3List.
 */
using Brivelin.CyMath.Collections;

namespace Brivelin.CyCore
{
    public interface IAnchorPointsProvider
    {
        Vector3List AnchorPoints { get; }
    }
}
