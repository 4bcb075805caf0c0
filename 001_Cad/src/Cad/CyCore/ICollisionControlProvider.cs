/*
 * Lets an object expose a read-only 2D polygon as its Contour.
 */
namespace Cad.CyCore
{
    using Cad.CyMath.Geo2D;

    public interface ICollisionControlProvider
    {
        Poly2 Contour
        {
            get;
        }
    }
}
