/*
 * Clonable wizard that declares three calculation steps, starting with BeginCalculate on a
 * Document.
 */
using System;

namespace Brivelin.CyCore
{
    public interface IWizard : ICloneable
    {
        void BeginCalculate(Document doc);
        void WorkerWrapUp();
        void EndCalculate();
    }
}
