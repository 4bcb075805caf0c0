using System;

namespace Cad.CyCore
{
    /// <summary>
    /// The views an object is visible in.
    /// </summary>
    [Flags()]
    public enum VisibleViews
    {
        /// <summary>
        /// Flags: an object can be visible in several views.
        /// </summary>
        TopView     = 0x1,
        /// <summary>
        /// Visible in the section view.
        /// </summary>
        SectionView = 0x2,
        /// <summary>
        /// Visible in the 3D view.
        /// </summary>
        View3D      = 0x4
    }

    /// <summary>
    /// Internal to this assembly.
    /// </summary>
    internal enum ViewAdjustment
    {
        /// <summary>
        /// No adjustment.
        /// </summary>
        None = 0,
        /// <summary>
        /// Adjust to the top view.
        /// </summary>
        Top,
        /// <summary>
        /// Adjust to the side view.
        /// </summary>
        Side
    }
}
