/*
 * Its only member tells whether the hook information is 2D.
 */
namespace Brivelin.CyCore
{
    public interface IHookInformation
    {
        bool Is2DInformation { get; }
    }
}
