/*
 * Declares shared enums and delegates for the core namespace. These are ribbon group identifiers
 * for several tabs, bit-flag sets describing edit and reshape operations, toggles for view manager
 * updates, and view event handler signatures. The flag enums combine with bitwise OR and are the
 * parameter types of IBaseObject.IsMutableBy and IReshapeable.IsModifiableBy.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Permissions;

using Brivelin.CyCore.Serialization;
using Brivelin.CyCore.SceneGraph;
using Brivelin.CyCore.Collections;
using Brivelin.CyCore.Surface;
using Brivelin.CyCore.Tools;

using Brivelin.CyMath;
using Brivelin.CyMath.Geo3D;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Collections;

using Brivelin.CyUtil;
using Brivelin.CyUtil.Diagnostics;
using Brivelin.CyUtil.ImageProcessing;
using Brivelin.CyUtil.ImageProcessing.RasterUndo;
using Brivelin.CyUtil.IO;

using Brivelin.CyGUI.Base;
using Brivelin.CyGUI.Components;
using Brivelin.CyGUI.Controls;
using Brivelin.CyGUI.Dialogs;
using Brivelin.CyGUI.NetOffice;

using Brivelin.CyVisu;

using Brivelin.CySolid;

using Infragistics.Win;
using Infragistics.Win.Appearance;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinListView;
using Infragistics.Win.UltraWinMaskedEdit;
using Infragistics.Win.UltraWinScrollBar;
using Infragistics.Win.UltraWinSplitter;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;

using com.combit.ListLabel21;
using Brivelin.CyCore.Application;
using Brivelin.CyCore.Printing;
using Brivelin.CyCore.Dialogs;




namespace Brivelin.CyCore
{
    /// <summary>
    /// The ribbon group enums use default numbering from zero in declaration order, so reordering
    /// members changes their integer values.
    /// </summary>
    public enum HelpRibbonGroups { HelpHelp, HelpDiagnostics, HelpPlugIns };
    public enum ViewRibbonGroups { ViewNew, ViewOpening, ViewZoom, ViewVisibility, ViewCommon };
    public enum ThreeDRibbonGroups { Common3D, Converter3D };
    public enum LayoutRibbonGroups { LayoutCommon, Layout2DDrawing, LayoutInsertPicture, LayoutPlanComposition, LayoutFireEscapePlan }
    public enum TerrainRibbonGroups { TerrainOutline, TerrainForm, TerrainElement, TerrainVolume }

    /// <summary>
    /// Internal, so it is not visible outside this assembly.
    /// </summary>
    internal enum ViewAdjustment { None, Top, Side }

    /// <summary>
    /// Each member is a distinct power of two, so values combine without overlap. For example MoveX
    /// | MoveY | MoveZ is 4 + 8 + 16 = 28, and 28 &amp; RotateX (32) is 0. No member has the value
    /// 0.
    /// </summary>
    [Flags]
    public enum Modifications
    {
        Delete = 1,
        Copy = 2,
        MoveX = 4,
        MoveY = 8,
        MoveZ = 16,
        RotateX = 32,
        RotateY = 64,
        RotateZ = 128,
        MirrorByAxis = 256,
        MirrorByPlane = 512,
        Transform = 1024,
        ChangeDrawingPriority = 2048,
        AssignProperties = 4096,
        RotateInViewPlane = 8192,
        CopyOnce = 16384
    }

    /// <summary>
    /// Powers of two from 1 to 128; for example Resize | PointInsertion is 1 + 4 = 5.
    /// </summary>
    [Flags]
    public enum ReshapeModifications
    {
        Resize = 1,
        PointTranslation = 2,
        PointInsertion = 4,
        PointDeletion = 8,
        EdgeTranslation = 16,
        EdgesTranslation = 32,
        SpecificEdgeTranslation = 64,
        CompatiblePlane = 128
    }

    /// <summary>
    /// Backed by ushort, so the flags fit in 16 bits; WaitCursor | AccumulateUpdates is 3. This is
    /// the type of IBaseObject.ViewManUpdateFlags.
    /// </summary>
    [Flags]
    public enum ViewManEnableToggleFlags : ushort
    {
        WaitCursor = 1,
        AccumulateUpdates = 2
    }

    /// <summary>
    /// These handlers take only the event arguments and have no sender parameter.
    /// </summary>
    public delegate void ViewEventHandler(ViewEventArgs e);
    public delegate void ViewCancelEventHandler(ViewCancelEventArgs e);
}
