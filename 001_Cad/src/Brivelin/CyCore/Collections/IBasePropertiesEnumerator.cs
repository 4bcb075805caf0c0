/*
 * Typed enumerator over BaseProperties items, with Current, MoveNext and Reset.
 */
using System;

namespace Brivelin.CyCore.Collections
{
    public interface IBasePropertiesEnumerator
    {
        BaseProperties Current { get; }
        Boolean MoveNext();
        void Reset();
    }
}
