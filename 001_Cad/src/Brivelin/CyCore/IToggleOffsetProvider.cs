/*
 * Adds toggle offsets for a Modifications value to a given Vector3List, returning a bool, and
 * transforms a single offset.
 */
using Brivelin.CyMath.Collections;
using Brivelin.CyMath;

namespace Brivelin.CyCore
{
    public interface IToggleOffsetProvider
    {
        bool AddToggleOffsets(Vector3List toggleOffsets, Modifications modification);
        void TransformToggleOffset(Vector3 toggleOffset);
    }
}
