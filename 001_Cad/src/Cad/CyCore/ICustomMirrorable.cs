using Cad.CyMath.Geo3D;

namespace Cad.CyCore
{
    /// <summary>
    /// Used instead of the plane-based Mirror when an object needs its own mirroring along a 3D
    /// line.
    /// </summary>
    public interface ICustomMirrorable
    {
        /// <summary>
        /// Mirrors the object by a specified axis
        /// </summary>
        void Mirror(Line3 axis, bool createUndoEntry);
    }
}
