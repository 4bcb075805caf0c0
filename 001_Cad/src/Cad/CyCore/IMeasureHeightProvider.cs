/*
 * Supplies one read-only double as the height used for measuring.
 */
namespace Cad.CyCore
{
    public interface IMeasureHeightProvider
    {
        double MeasureHeight { get; }
    }
}
