using System;

namespace Brivelin.CyCore.Collections
{
    /// <summary>
    /// Enumerator over Guid values, where Current yields a copy of each struct.
    /// </summary>
    public interface IGuidEnumerator
    {
        Guid Current { get; }
        Boolean MoveNext();
        void Reset();
    }
}
