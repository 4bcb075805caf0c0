/*
 * Creates the CySolid Solid that this provider uses as its cursor.
 */
using Cad.CySolid;

namespace Cad.CyCore
{
    public interface ISolidCursorProvider
    {
        Solid CreateSolid();

    }
}
