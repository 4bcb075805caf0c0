/*
 * Checks a list of child objects and returns a bool plus out PasteObjectEventArgs.
 */
namespace Cad.CyCore
{
    using Cad.CyCore.Collections;

    public interface IDifferentPasteable
    {
        bool CheckChildren(
            BaseObjectCollList objects,
            out PasteObjectEventArgs args);
    }
}
