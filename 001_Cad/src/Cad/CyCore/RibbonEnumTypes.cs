/*
 * Declares four enums naming ribbon groups for the file, building, construction and edit tabs;
 * their values are implicit, counting from zero in declared order.
 */
namespace Cad.CyCore
{
	public enum FileRibbonGroups
	{
		FileCommon,
		FilePrinter,
	}

	public enum BuildingRibbonGroups
	{
		BuildingWizard,
		BuildingConstruction,
		BuildingStairs,
		BuildingRoofs,
	}

	public enum ConstructionRibbonGroups
	{
		ConstructionDisplay,
		ConstructionRaytracing,
		ConstructionMisc,
		ConstructionSurfaceEditor,
		Construction3D,
		ConstructionOpening,
	}

	public enum EditRibbonGroups
	{
		EditCommon,
		EditBuilding,
		EditWalls,
		EditGraphics2D,
		EditConstruction3D,
		EditWizards,
	}
}
