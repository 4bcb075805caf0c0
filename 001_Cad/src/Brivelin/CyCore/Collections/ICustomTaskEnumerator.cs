/*
 * Typed enumerator over CustomTask items, with Current, MoveNext and Reset.
 */
using System;

namespace Brivelin.CyCore.Collections
{
    public interface ICustomTaskEnumerator
    {
        CustomTask Current { get; }
        Boolean MoveNext();
        void Reset();
    }
}
