/*
 * Exposes a material's read-only hatch fill properties under the name FillStyle.
 */
using Cad.CyCore.Hatchures;

namespace Cad.CyCore
{
    public interface IMaterialInfo
    {
        HatchFillProperties FillStyle { get; }
     }
}
