/*
 * Typed enumerator over BaseObject-to-V2DObjectList pairs, giving the current pair as both Current
 * and Entry and its parts as Key and Value.
 */
using System;

using Brivelin.CyCore.V2D;

namespace Brivelin.CyCore.Collections
{
    public interface IBaseObjectV2DObjectListEnumerator
    {
        BaseObjectV2DObjectListPair Current { get; }
        BaseObjectV2DObjectListPair Entry { get; }
        BaseObject Key { get; }
        V2DObjectList Value { get; }

        Boolean MoveNext();
        void Reset();
    }
}
