/*
 * Provides a single double value as the measure height.
 */
namespace Brivelin.CyCore
{
    public interface IMeasureHeightProvider
    {
        double MeasureHeight { get; }
    }
}
