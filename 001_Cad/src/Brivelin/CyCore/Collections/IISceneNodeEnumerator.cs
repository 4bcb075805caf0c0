/*
 * Typed enumerator over ISceneNode values, with Current, MoveNext and Reset.
 */
using Brivelin.CyVisu.Public;
using System;

namespace Brivelin.CyCore.Collections
{
    public interface IISceneNodeEnumerator
    {
        ISceneNode Current { get; }
        Boolean MoveNext();
        void Reset();
    }
}
