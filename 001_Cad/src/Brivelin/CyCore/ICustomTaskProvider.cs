/*
 * Adds entries to the CustomTaskList it is given and returns a bool.
 */
using Brivelin.CyCore.Collections;

namespace Brivelin.CyCore
{
    public interface ICustomTaskProvider
    {
        bool AddCustomTasks(CustomTaskList customTasks);
    }
}
