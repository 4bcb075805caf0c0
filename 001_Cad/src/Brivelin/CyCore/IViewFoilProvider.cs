/*
 * Returns the BView foil of the implementing object.
 */
namespace Brivelin.CyCore
{
    public interface IViewFoilProvider
    {
        BView GetViewFoil();
    }
}
