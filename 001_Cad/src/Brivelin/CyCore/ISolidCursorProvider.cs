/*
 * Supplies a newly created Solid for use as a cursor.
 */
using Brivelin.CySolid;

namespace Brivelin.CyCore
{
    public interface ISolidCursorProvider
    {
        Solid CreateSolid();
    }
}
