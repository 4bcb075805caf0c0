/*
 * Flag values for the modification kinds that IsMutableBy tests. Each value is a single bit from
 * 0x1 to 0x8000, so several kinds combine with bitwise OR.
 */
using System;

namespace Cad.CyCore
{
    /// <summary>
    /// The kinds of modification an object may allow.
    /// </summary>
    [Flags()]
    public enum Modifications
    {
        Delete                = 0x1,
        Copy                  = 0x2,
        /// <summary>
        /// Each axis has its own bit, so MoveX|MoveY|MoveZ is 0x1C, and clearing MoveZ from that
        /// leaves 0xC.
        /// </summary>
        MoveX                 = 0x4,
        MoveY                 = 0x8,
        MoveZ                 = 0x10,
        RotateX               = 0x20,
        RotateY               = 0x40,
        RotateZ               = 0x80,
        MirrorByAxis          = 0x100,
        MirrorByPlane         = 0x200,
        Transform             = 0x400,
        ChangeDrawingPriority = 0x800,
        AssignProperties      = 0x1000,
        RotateInViewPlane     = 0x2000,
        CopyOnce              = 0x4000,
        DenyMove3D            = 0x8000
    }
}
