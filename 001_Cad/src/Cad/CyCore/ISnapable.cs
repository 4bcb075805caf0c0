using System;
using Cad.CyUtil;
using Cad.CyVisu.Public;
using Cad.CyMath.Collections;
using System.Collections.Generic;
using Cad.CyMath;
using Cad.CyMath.Geo3D;

namespace Cad.CyCore
{
    /// <summary>
    /// Indicates if the object has specific snap functions not handled
    /// by the generic snapping functions
    /// </summary>
    public interface ISnapable
    {
        /// <summary>
        /// Returns the <code>IGeo3D</code> that should be considered
        /// when performing a snapping operation against this object.
        /// The viewMan might be optional, so this method has to handle
        /// null viewMan properly!
        /// </summary>
        IGeo3D GetSnapGeo(ViewMan viewMan = null);

        /// <summary>
        /// Check if snapping with another object is valid.
        /// Usually this method only has to specify that snapping
        /// is not allowed with the object itself or an object related
        /// to him.
        ///
        /// NOTE:
        /// If true is returned that does not imply that snapping is
        /// allowed because [CheckValid] is also called with
        /// swapped parameters.
        ///
        ///
        /// Usually this overload can be used to determine if
        /// 2 objects are already connected to each other.
        ///
        /// </summary>
        bool CheckValid(ISnapable otherSnabObject);

        /// <summary>
        /// A list of snap types that should be included.
        /// Return null here and all snap types are included.
        /// </summary>
        List<Type> IncludeSnapTypes
        {
            // Null means no restriction on snap types.
            get;
        }

        /// <summary>
        /// Returns the object's <see cref="CyCore.SnapOptions"/> flags
        /// These downcast the global snapping options in settings
        /// mainly to increase performance.
        /// </summary>
        SnapOptions SnapOptions
        {
            // Combined with the global options; flags missing here are skipped for this object.
            get;
        }

        /// <summary>
        /// Special kind of snapping method that allows
        /// snapping into specific directions only.
        /// If anything else but null is returned then those
        /// vectors are used for snapping calculation.
        /// The vectors are recommended to be normalized.
        /// </summary>
        Vector3List RestrictedDirs
        {
            // Null means normal snapping.
            get;
        }

    }
}
