using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Cad.DalraVel
{
	/// <summary>
	/// A plug-in: a class of a plug-in assembly that the host creates, initializes and disposes.
	/// </summary>
	public interface IPlugIn : IDisposable
	{
		/// <summary>The plug-in's name.</summary>
		string Name { get; }

		/// <summary>What the plug-in does.</summary>
		string Description { get; }

		/// <summary>The plug-in's version text.</summary>
		string Version { get; }

		/// <summary>Registers the plug-in's tools, menus and objects with the host.</summary>
		void Initialize(IPlugInHost host);
	}

	/// <summary>
	/// A plug-in that shows something when the application has started.
	/// </summary>
	public interface IStartupPlugIn : IPlugIn
	{
		/// <summary>True if OnStartup should be called at start.</summary>
		bool ShowOnStartup { get; }

		/// <summary>Called once at start when ShowOnStartup is true.</summary>
		void OnStartup();
	}

	/// <summary>
	/// Handles the closing of the application; setting Cancel stops it.
	/// </summary>
	public delegate void ApplicationClosingEventHandler(CancelEventArgs e);

	/// <summary>
	/// The state a tool button of the host can be put in.
	/// </summary>
	public enum ToolButtonState
	{
		Enabled,
		Disabled,
		Hidden
	}

	/// <summary>
	/// The host application as a plug-in sees it. Arguments typed object carry the host's own
	/// classes (tools data, menu entries, ribbon data, enum values), which the host checks.
	/// </summary>
	public interface IPlugInHost
	{
		/// <summary>Raised when the application is about to close.</summary>
		event ApplicationClosingEventHandler ApplicationClosing;

		void CategoryAddTools(object categoryToolData, object ribbon, string ribbonGroupKey);
		void CategoryUpdateTool(object toolsData);
		void CategoryAddTool(Guid categoryID, Guid parentToolID, object toolImages, object toolData, object ribbon, string ribbonGroupKey);
		void ToolbarSetVisiblity(object toolbarData, bool visible, bool checkUserSettings);
		void ToolbarAddTools(object toolbarToolsData);
		void ToolbarAddExistingTools(List<string> toolkeys, object toolbar, object ribbonTab = null, string ribbonGroup = "");
		string GetMenuEntryKey(string menuEntry, int index);
		void QuickAccessToolBarAddExistingTools(Guid key);
		void MenuAddEntry(object plugInMenuEntry);
		int MenuAddImage(Image menuImage, Color transparentColor);
		void ModificationToolbarAddTool(string categoryName, int categoryImageIndex, object categoryImages, object tool, object ribbon, string ribbonGroup);
		void RibbonTabAddTool(string categoryName, int categoryImageIndex, object categoryImages, object tool, object ribbon, string ribbonGroup, bool createSubMenu);
		void RibbonToolAddPopupMenu(ImageList images, object tool, string parentToolId, bool cretaSubPopupMenus = false);
		void RibbonTabAddExistingTool(string toolKey, string ribbonTabKey, string ribbonGroupKey);
		void RibbonTabAddGroup(string ribbonTabKey, object newGroup, object imageList);
		void AddRibbonTabWithGroupsAndTools(object ribbonTab);
		void EditToolButtonState(string key, ToolButtonState buttonState);
		void HideToolButton(string key);
		void RegisterBasePropertiesObject(object baseProperties);
		object RegisterConfigCategory(IPlugIn plugIn);
		void RegisterBaseObjectType(string category, Type baseObjectType, string baseObjectName, bool isVisible = true);
		void RegisterBaseObjectType(object baseObjectCategory, Type baseObjectType, string baseObjectName, bool isVisible = true);
		void PlugInMenubarAddMenu(Guid menuID, string menuText, object menuImage, string ribbon, string ribbonGroup);
		void PlugInMenubarRemoveMenu(Guid menuID);
		void PlugInMenubarAddMenuEntries(Guid menuID, object entryImages, object menuEntryList);
		void PlugInMenubarRemoveEntry(Guid menuID, Guid menuEntryID);
		void PlugInMenubarEnableEntry(Guid menuID, Guid menuEntryID, bool enable);
		string GetHelpFilePath(string fileName);
		void UnPinDockManager();
	}
}
