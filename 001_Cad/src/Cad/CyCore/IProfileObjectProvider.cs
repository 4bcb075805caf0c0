using Cad.CyMath.Geo3D;
using Cad.CyMath.Geo2D;
using Cad.CyMath;
using static Cad.CyMath.Util;

namespace Cad.CyCore
{
    /// <summary>
    /// The type to store a profile for an ProfileStandardObject.
    /// </summary>
    public enum ProfileType
    {
        /// <summary>
        /// Rect is explicitly 0 and the values follow in order; stored values depend on this order.
        /// </summary>
        Rect = 0,
        /// <summary>
        /// A circular cross-section.
        /// </summary>
        Circle,
        /// <summary>
        /// A profile taken from a catalog.
        /// </summary>
        FromCatalog,
        /// <summary>
        /// A 3D object used as the profile; see Allow3DObject.
        /// </summary>
        Object3D
    }

    /// <summary>
    /// Interface to use in a StandardProfileObject
    /// </summary>
    public interface IProfileObjectProvider
    {
        /// <summary>
        /// The type of the ProfileProvides if it's a rectangle, circle or an object from a catalog
        /// </summary>
        ProfileType ProfileType { get; set; }

        /// <summary>
        /// The 2D cross-section derived from ProfileType.
        /// </summary>
        Profile2 Profile { get; }

        /// <summary>
        /// The location of the object file
        /// </summary>
        string ObjectFile { get; set; }

        /// <summary>
        /// The file used when ObjectFile is not set.
        /// </summary>
        string DefaultObjectFile { get; }

        /// <summary>
        /// Specifies the size of the nodes in 2D View
        /// </summary>
        Vector3 NodeSize { get; }

        /// <summary>
        /// Specifies the Position of the Axis in respect to the WorldCoordinatesystem
        /// X = YZPlane
        /// Y = XZPlane
        /// Z = XYPlane
        /// </summary>
        AxisType PlanePosition { get; }
        
        /// <summary>
        /// When false the Object3D profile type should not be offered.
        /// </summary>
        bool Allow3DObject { get; }

        /// <summary>
        /// Specifies if an new quantity tree should be used to draw the Object3D
        /// </summary>
        bool ReloadObject { get; set; }
    }
}
