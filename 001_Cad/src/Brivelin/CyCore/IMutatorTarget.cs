/*
 * An IBaseObject that holds IMutatorObject references, exposed as an IList, and offers DoMutation,
 * RebuildForMutation, its bounds and mutation state flags.
 */
using System.Collections.Generic;

using Brivelin.CyVisu.Public;

namespace Brivelin.CyCore
{
    public interface IMutatorTarget : IBaseObject
    {
        void AddMutatorReference(IMutatorObject mutatorObject);
        void RemoveMutatorReference(IMutatorObject mutatorObject);
        void DoMutation();
        void RebuildForMutation();
        IBounds GetBounds();
        bool IsInvisibleByMutator();
        bool IsIntersectedByMutator();
        IList<IMutatorObject> MutatorReferences { get; }
        bool HasBeenMutated { get; set; }
    }
}
