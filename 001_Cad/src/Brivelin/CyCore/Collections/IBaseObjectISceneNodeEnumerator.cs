/*
 * Typed enumerator over BaseObject-to-ISceneNode pairs, exposing the current pair as both Current
 * and Entry and its halves as Key and Value.
 */
using Brivelin.CyVisu.Public;
using System;

namespace Brivelin.CyCore.Collections
{
    public interface IBaseObjectISceneNodeEnumerator
    {
        BaseObjectISceneNodePair Current { get; }
        BaseObjectISceneNodePair Entry { get; }
        BaseObject Key { get; }
        ISceneNode Value { get; }

        Boolean MoveNext();
        void Reset();
    }
}
