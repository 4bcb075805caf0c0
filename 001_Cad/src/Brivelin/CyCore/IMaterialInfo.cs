/*
 * Exposes a HatchFillProperties as the material's fill style.
 */
using Brivelin.CyCore.Hatchures;

namespace Brivelin.CyCore
{
    public interface IMaterialInfo
    {
        HatchFillProperties FillStyle { get; }
    }
}
