/*
 * Typed enumerator over BaseObject items: MoveNext advances, Current reads, Reset rewinds.
 */
namespace Brivelin.CyCore.Collections
{
    using System;

    public interface IBaseObjectEnumerator
    {
        BaseObject Current { get; }
        Boolean MoveNext();
        void Reset();
    }
}
