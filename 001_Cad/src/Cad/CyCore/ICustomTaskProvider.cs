using Cad.CyCore.Collections;

namespace Cad.CyCore
{

    /// <summary>
    /// A provider of custom task
    /// </summary>
    public interface ICustomTaskProvider
    {
        /// <summary>
        /// Adds new custom tasks
        /// </summary>
        /// <param name="customTasks">
        /// When this method returns, contains a CustomTaskList that represents tasks
        /// associated with this provider
        /// </param>
        bool AddCustomTasks(CustomTaskList customTasks);
    }
}
