namespace Cad.CyCore
{
    /// <summary>
    /// Provides access to all 3D construction information of an [IReshapeable]
    /// </summary>
    public interface IHook3D
    {
        /// <summary>
        /// Indices into the reshapeable object's geometry, surface then polygon then point,
        /// pointing at the hooked vertex.
        /// </summary>
        int SurfaceIndex { get; }
        
        int PolyIndex { get; }

        int PointIndex { get; }

        IReshapeable ParentObject { get; }
    }
}
