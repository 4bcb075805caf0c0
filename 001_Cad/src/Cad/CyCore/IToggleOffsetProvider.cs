/*
 * Appends toggle offsets for a modification to a caller's Vector3List and transforms single
 * offsets.
 */
using Cad.CyMath.Collections;
using Cad.CyMath;

namespace Cad.CyCore
{
    public interface IToggleOffsetProvider
    {
        bool AddToggleOffsets(Vector3List toggleOffsets, Modifications modification);

        void TransformToggleOffset(Vector3 toggleOffset);
    }
}
