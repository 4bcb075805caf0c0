using System;

namespace Cad.CyCore.PlugIn
{
	/// <summary>
	/// Categories of menus to which plugins can add entries or sub menus. The order of the enumeration values
	/// is the order in which the menus are added. The categories may also be used for moving the
	/// corresponding sub menu.</summary>
	public enum MenuCategories
	{
		/// <summary>
		/// Let the plugin determine where to place the submenu.
		/// </summary>
		PlugInDefined = 0,
		/// <summary>
		/// Values step by 10 so that categories can be inserted between them. The ascending order
		/// sets the order in which menus are added.
		/// </summary>
		File = 10,
		Edit = 20,
		View = 30,
		Settings = 40,
		Window = 50,
		Output = 60,
		/// <summary>
		/// Help is highest, so it is added last.
		/// </summary>
		Help = 70
	}

	/// <summary>
	/// Activation rules for menu entries...
	/// </summary>
	public enum MenuEntryActivation
	{
		/// <summary>
		/// Always active.
		/// </summary>
		Always,
		/// <summary>
		/// Active if any data source document is selected, i.e. there is a selection in FloorPlaner
		/// </summary>
		ActiveDocument,
		/// <summary>
		/// Active if there is exactly one element in the target collection selected,
		/// i.e. there is a room selected in FloorPlaner
		/// </summary>
		SingleTargetObjectSelection,
		/// <summary>
		/// active if there is at least more than one element in the target collection is selected,
		/// i.e. there are rooms selected in FloorPlaner
		/// </summary>
		MultipleTargetObjectSelection
	}

	/// <summary>
	/// Delegate for handling of menu entry clicks...
	/// </summary>
	/// <param name="activeView">IView instance the plugin handles</param>
	/// <param name="entryGuid">Guid of the menu entry that raised the event.</param>
	/// <param name="isChecked">Indicates whether or not the menu item is checked
	/// (for checkable menu entries only).</param>
	public delegate void MenuEntryClickEventHandler(IView activeView, Guid entryGuid, bool isChecked);

	/// <summary>
	/// Delegate for menu related events...
	/// </summary>
	/// <param name="activeView">IView instance originally activated.</param>
	public delegate void MenuEntryEventHandler(IView activeView, string entryKey);

	/// <summary>
	/// Flags for menu entries...
	/// </summary>
	[Flags()]
	public enum MenuEntryFlags
	{
		/// <summary>
		/// Bit flags. None is 0, so combining with it changes nothing.
		/// </summary>
		None = 0,
		/// <summary>
		/// Menu entry is a checkable entry that shows a check mark when the menu item is selected.
		/// </summary>
		Checkable = 1
	}

	/// <summary>
	/// Categories of sub menus to which plugins can add entries or that will be put into the corresponding
	/// menu category. The order of the enumeration values is the order in which the menus are added. The
	/// categories may also be used for moving the corresponding sub menu.</summary>
	public enum SubMenuCategories
	{
		/// <summary>
		/// Let the plugin determine where to place the submenu.
		/// </summary>
		PlugInDefined = 0,
		/// <summary>
		/// File top level menu items that should be added between the "New" menu entry and the planner print
		/// related items (may be used for opening a folder/project).
		/// </summary>
		FileTopLevel = 100,
		/// <summary>
		/// Top level items for FLP import menus. This sub menu category may be used for commands that
		/// import data such as import of SKP or OST files.
		/// </summary>
		FileImport = 110,
		/// <summary>
		/// Physical view related top level items.
		/// </summary>
		ViewTopLevel = 300,
		/// <summary>
		/// View switches (e.g. fullscreen, zoom to select, reset map size) related items.
		/// </summary>
		ViewSwitches = 310,
		/// <summary>
		/// Settings related top level items.
		/// </summary>
		SettingsTopLevel = 400,
		/// <summary>
		/// Top level items related to creation of reports.
		/// </summary>
		Reports = 600,
		/// <summary>
		/// Sub items for creation of room or surface association lists.
		/// </summary>
		ReportsLists = 610,
		/// <summary>
		/// Sub items for the creation of a room book.
		/// </summary>
		ReportsRoombook = 611,
		/// <summary>
		/// Sub menu items for FLP 2D related export of data.
		/// </summary>
		Exports2D = 620,
		/// <summary>
		/// Sub menu items for FLP 3D related export of data.
		/// </summary>
		Exports3D = 630,
		/// <summary>
		/// Sub menu items for FLP related export to CNC format output.
		/// </summary>
		CNCOutput = 640,
		/// <summary>
		/// Sub menu items related to batch output/batch jobs.
		/// </summary>
		BatchOutput = 650,
		/// <summary>
		/// Help top level menu items that will be added after the software update entry and the
		/// application/settings options folder opening entries.
		/// </summary>
		HelpTopLevel = 700,
		/// <summary>
		/// The help main menu entry. All plugins that are to be listed in the plugin help dialog.
		/// </summary>
		PlugInHelp = 710
	}

	/// <summary>
	/// Delegate for handling of tool item clicks...
	/// </summary>
	/// <param name="activeView">IView instance the plugin handles</param>
	/// <param name="parentToolID">Guid of the tool item that raised the event (i.e. the parent GUID of the 
	/// tool instances).</param>
	public delegate void ToolClickEventHandler(IView activeView, Guid parentToolID);
}
