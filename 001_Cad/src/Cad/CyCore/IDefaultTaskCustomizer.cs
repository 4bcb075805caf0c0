using System;

namespace Cad.CyCore
{
    /// <summary>
    /// Lets an object replace the action run by the default task, for example on double click, and
    /// supply its menu text.
    /// </summary>
    public interface IDefaultTaskCustomizer
    {
        /// <summary>
        /// Handles algorithms to be executed for the default task
        /// </summary>
        /// <param name="sender">The sender of the default task event</param>
        void OnDefaultTask(object sender, EventArgs e);

        /// <summary>
        /// Gets the text of the the default task menu entry returned by OnDefaultTask(object sender, EventArgs e)
        /// </summary>
        string DefaultTaskMenuEntryText { get; }
    }
}
