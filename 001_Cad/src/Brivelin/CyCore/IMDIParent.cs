/*
 * Declares the main window contract that other code calls to drive shared UI. This covers status
 * text, toolbox items, ribbon tabs and groups, toolbars, popup and plug-in menus, temporary
 * buttons, views and the undo and redo lists. Tools are addressed by string keys or Guids. Most
 * additions name an ApplicationRibbonTabs value and a ribbon group key to place the tool.
 * UpdateUI, UpdateDocumentUI and UpdateTitleBar are the refresh entry points.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Infragistics.Win.UltraWinToolbars;

using Brivelin.CyMath;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyVisu;
using Brivelin.CyGUI.Base;

using Brivelin.CyCore.Printing;
using Brivelin.CyCore.PlugIn;

using Brivelin.CyGUI;

namespace Brivelin.CyCore
{
    public interface IMDIParent
    {
        /// <summary>
        /// Two separate status strings, one general and one for coordinates, each readable and
        /// writable.
        /// </summary>
        string StatusText { get; set; }
        string StatusCoord { get; set; }
        PrintDocument PrintDocument { get; }

        /// <summary>
        /// Callers can read this flag before starting UI work.
        /// </summary>
        bool IsApplicationClosing { get; }
        void UpdateUI();
        void UpdateDocumentUI();
        void UpdateTitleBar();

        /// <summary>
        /// Toolbox items are added from ToolboxItemData, but activated and removed by their
        /// Control.
        /// </summary>
        void AddToolboxItem(ToolboxItemData itemData);
        void ActivateToolboxItem(Control control);
        void RemoveToolboxItem(Control control);

        // ToolsBar/MenuBar
        bool GetToolCheckedState(string toolKey);
        /// <summary>
        /// Checked state is keyed by the tool's string key, and GetToolCheckedState reads what this
        /// sets.
        /// </summary>
        void SetToolCheckedState(string toolKey, bool checkedState);
        /// <summary>
        /// ToolButtonState is written with its full namespace because no using directive brings it
        /// in.
        /// </summary>
        void EditToolButtonState(string key, Brivelin.DalraVel.ToolButtonState buttonState);
        void QuickAccessToolBarAddExistingTools(Guid key);
        ToolBase FindToolByID(string toolID);

        /// <summary>
        /// Category tools are placed in a ribbon tab and group given by an ApplicationRibbonTabs
        /// value and a string key.
        /// </summary>
        void CategoryAddTools(CategoryToolsData categoryToolData, ApplicationRibbonTabs ribbon, String ribbonGroupKey);
        void CategoryUpdateTool(ToolsData toolsData);
        void CategoryAddTool(Guid categoryID, Guid parentToolID, ImageList toolImages, ToolsData toolData, ApplicationRibbonTabs ribbon, String ribbonGroupKey);
        /// <summary>
        /// Two overloads enable a category tool by its Guid or by that Guid's string form.
        /// </summary>
        void CategoryEnableTool(Guid guid, bool enable);
        void CategoryEnableTool(string guidString, bool enable);

        /// <summary>
        /// Temporary buttons are added from a ButtonDescriptor but removed by Guid alone.
        /// </summary>
        void AddTemporaryHowButton(ButtonDescriptor buttonDescriptor);
        void RemoveTemporaryHowButton(Guid guid);
        void UpdateModificationHowButtons(bool updateToolbarsManager);
        void SetSelectionMode(bool updateToolbarsManager);

        void AddPlugInMenuEntry(PlugInMenuEntry menuEntry);
        /// <summary>
        /// Adds a menu image with a given transparent colour and returns an int.
        /// </summary>
        int AddPlugInMenuImage(System.Drawing.Image menuImage, System.Drawing.Color transparentColor);

        void ModificationToolbarAddTool(string categoryName, int categoryImageIndex, ImageList categoryImages, ToolsData tool, ApplicationRibbonTabs ribbon, String ribbonGroupKey);
        void ModificationToolbarSelectCategory(string categoryName);

        // Toolbars
        void ToolbarAddTools(ToolbarToolsData toolbarToolsData);
        /// <summary>
        /// Adds one tool at an int position, taking its images as a list rather than the ImageList
        /// used by the category and ribbon methods.
        /// </summary>
        void ToolbarAddTool(ApplicationToolbars toolBar, List<System.Drawing.Image> toolImages, ToolsData toolDescriptor, int position);
        /// <summary>
        /// Places tools that already exist, referenced by key, on a toolbar and in a ribbon group.
        /// </summary>
        void ToolbarAddExistingTools(List<string> toolkeys, ApplicationToolbars toolbar, ApplicationRibbonTabs ribbonTab, string ribbonGroupKey);
        void ToolbarRemoveTool(ApplicationToolbars toolBar, Guid toolGuid);
        void PopupToolRemoveSubTool(string toolID, string subToolId);
        void ToolbarEnableTool(ApplicationToolbars toolBar, Guid toolGuid, bool enable);
        /// <summary>
        /// checkUserSettings is passed along with the requested visibility.
        /// </summary>
        void ToolbarSetVisibility(ApplicationToolbars toolbar, bool visible, bool checkUserSettings);

        /// <summary>
        /// Raises a tool's click through its string key.
        /// </summary>
        void InvokeToolClickEvent(string toolKey);

        // Ribbon
        void RibbonTabAddTool(string categoryName, int categoryImageIndex, ImageList categoryImages, ToolsData tool, ApplicationRibbonTabs ribbon, String ribbonGroupKey, bool createSuMenu);
        /// <summary>
        /// cretaSubPopupMenus defaults to false, so callers may leave it out.
        /// </summary>
        void RibbonToolAddPopupMenu(ImageList images, ToolsData tool, string parentToolId, bool cretaSubPopupMenus = false);
        void RibbonTabAddExistingTool(string toolKey, string ribbonTabKey, string ribbonGroupKey);
        /// <summary>
        /// Adds a RibbonGroupData group to the tab named by key, with images from an ImageList.
        /// </summary>
        void RibbonTabAddGroup(string ribbonTabKey, RibbonGroupData newGroup, ImageList imageList);
        void AddRibbonTabWithExistingTools(RibbonTabData ribbonTabData);

        // Popup  
        void PopupToolAddSubTool(string toolID, ToolsData subTool);

        // PlugIn Menubar  
        void PlugInMenubarAddMenu(System.Guid menuID, string menuText, System.Drawing.Image menuImage, string ribbon, string ribbonGroup);
        /// <summary>
        /// Plug-in menus are removed, filled and edited by the Guid they were added with, and their
        /// entries by a second Guid.
        /// </summary>
        void PlugInMenubarRemoveMenu(System.Guid menuID);
        void PlugInMenubarAddMenuEntries(Guid menuID, ImageList entryImages, MenuEntryList menuEntryList);
        void PlugInMenubarRemoveEntry(Guid menuID, Guid menuEntryID);
        void PlugInMenubarEnableEntry(Guid menuID, Guid menuEntryID, bool enable);
        /// <summary>
        /// Returns a string key for a menu entry text and an int index.
        /// </summary>
        string GetMenuEntryKey(String menuEntry, int index);

        /// <summary>
        /// CreateView takes the active foil and a fullscreen flag. RecreateView instead takes a
        /// view Guid, form properties, the active foil's Guid and a view foil.
        /// </summary>
        IView CreateView(Document document, ViewMan viewMan, BFoil activeFoil, bool fullscreen);
        IView RecreateView(Document document, ViewMan viewMan, Guid viewGuid, CyFormProps formProps, Guid activeFoilGuid, BView viewFoil);
        void CloseView(IView view);
        /// <summary>
        /// Custom views are CyBaseChild instances that are added and removed directly.
        /// </summary>
        void AddCustomView(CyBaseChild childView);
        void RemoveCustomView(CyBaseChild childView);

        /// <summary>
        /// Undo and redo list boxes are added to by text and removed from by int index. The Clear
        /// and Enable calls set whole-list and button state.
        /// </summary>
        void AddToUndoListBox(string undoText);
        void AddToRedoListBox(string redoText);
        void RemoveFromUndoListBox(int index);
        void RemoveFromRedoListBox(int index);
        void ClearUndoListBox();
        void ClearRedoListBox();
        void EnableUndoButton(bool enabled);
        void EnableRedoButton(bool enabled);

        /// <summary>
        /// Unpins the dock manager.
        /// </summary>
        void UnPinDockManager();
    }
}
