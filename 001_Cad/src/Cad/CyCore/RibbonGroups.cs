/*
 * Five enums number, from zero, the ribbon groups for help, layout, terrain, 3D and view.
 */
namespace Cad.CyCore
{
    public enum HelpRibbonGroups
    {
        HelpHelp = 0,
        HelpDiagnostics,
        HelpPlugIns
    }

    public enum LayoutRibbonGroups
    {
        LayoutCommon = 0,
        Layout2DDrawing,
        LayoutInsertPicture,
        LayoutPlanComposition,
        /// <summary>
        /// Implicit numbering gives this member the value 4, and inserting a member above it shifts
        /// the values of all members that follow.
        /// </summary>
        LayoutFireEscapePlan
    }

    public enum TerrainRibbonGroups
    {
        TerrainOutline = 0,
        TerrainForm,
        TerrainElement,
        TerrainVolume,
        TerrainEstate,
        TerrainFences,
        TerrainNorthArrow
    }

    public enum ThreeDRibbonGroups
    {
        Common3D = 0,
        Converter3D,
        Online3DObjects
    }

    public enum ViewRibbonGroups
    {
        ViewNew = 0,
        ViewOpening,
        ViewZoom,
        ViewVisibility,
        ViewCommon
    }
}
