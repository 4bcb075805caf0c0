using System;

namespace Brivelin.CyCore.Collections
{
    /// <summary>
    /// Enumerator whose Current is typed as IBaseObject, not BaseObject.
    /// </summary>
    public interface IIBaseObjectEnumerator
    {
        IBaseObject Current { get; }
        Boolean MoveNext();
        void Reset();
    }
}
