using System.Collections.Generic;

using Brivelin.CyMath;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyMath.Collections;

namespace Brivelin.CyCore
{
    /// <summary>
    /// Allows an object to return snap geometry.
    /// </summary>
    public interface ISnapable
    {
        /// <summary>
        /// Gets the snap geometry for this object.
        /// </summary>
        /// <param name="viewMan">Graphical environment in which this object operates.</param>
        /// <returns>The geometry of the object.</returns>
        IGeo3D GetSnapGeo(ViewMan viewMan = null);

        /// <summary>
        /// Decides whether a snap between this object and the other object is allowed.
        /// </summary>
        bool CheckValid(ISnapable otherSnabObject);

        /// <summary>
        /// The types of snap which may be established for this object.
        /// </summary>
        List<System.Type> IncludeSnapTypes { get; }

        /// <summary>
        /// Options that govern how snaps to this object behave.
        /// </summary>
        SnapOptions SnapOptions { get; }

        /// <summary>
        /// Directions to which snapping on this object is restricted.
        /// </summary>
        Vector3List RestrictedDirs { get; } 
    }
}
