/*
 * Reports through one read-only flag whether hook information is two-dimensional.
 */
namespace Cad.CyCore
{
    public interface IHookInformation
    {
        bool Is2DInformation { get; }
    }
}
