using Brivelin.CyCore.Collections;

namespace Brivelin.CyCore
{
    /// <summary>
    /// The out arguments are filled whether or not the check passes, as an out parameter must be
    /// assigned.
    /// </summary>
    public interface IDifferentPasteable
    {
        // Checks all children of the given object
        bool CheckChildren(BaseObjectCollList objects, out PasteObjectEventArgs args);
    }
}
