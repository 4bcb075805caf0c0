/*
 * Supplies a callback in event-handler form for a default task, together with its menu entry text.
 */
using System;

namespace Brivelin.CyCore
{
    public interface IDefaultTaskCustomizer
    {
        void OnDefaultTask(object sender, EventArgs e);
        string DefaultTaskMenuEntryText { get; }
    }
}
