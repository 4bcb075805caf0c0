using Cad.CyMath.Collections;

namespace Cad.CyCore
{
    /// <summary>
    /// Exposes points other tools can attach to or snap on.
    /// </summary>
    public interface IAnchorPointsProvider
    {
        /// <summary>
        /// World coordinates of the anchor points; an empty list means no anchors.
        /// </summary>
        Vector3List AnchorPoints { get; }
    }
}
