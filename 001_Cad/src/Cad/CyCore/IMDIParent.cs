using System;
using System.Collections.Generic;
using Cad.CyMath;
using Cad.CyCore.PlugIn;
using Cad.CyCore.Printing;
using Cad.CyGUI.Base;
using Cad.DalraVel;
using Infragistics.Win.UltraWinToolbars;
using Cad.CyUtil;
using System.Windows.Forms;
using System.Drawing;
using Cad.MiveTro.PlugIn;

namespace Cad.CyCore
{
    /// <summary>
    /// Main window contract used by documents, tools and plug-ins to reach the status bar,
    /// toolbars, ribbon, views and undo lists.
    /// </summary>
    public interface IMDIParent
    {
        /// <summary>
        /// Updates the entire ui (page setup, toolbars, status strip etc).
        /// </summary>
        void UpdateUI();

        /// <summary>
        /// Updates the visual status of the currently selected document (activated or deactivated).
        /// </summary>
        void UpdateDocumentUI();

        /// <summary>
        /// Updates the text in the title bar
        /// </summary>
        void UpdateTitleBar();

        /// <summary>
        /// Text shown in the status strip; the setter replaces the current text.
        /// </summary>
        string StatusText
        {
            get;
            set;
        }

        /// <summary>
        /// Coordinate text shown in the status strip, usually the cursor position.
        /// </summary>
        string StatusCoord
        {
            get;
            set;
        }

        PrintDocument PrintDocument
        {
            get;
        }

        /// <summary>
        /// True while the application shuts down, so callers can skip UI updates and prompts.
        /// </summary>
        bool IsApplicationClosing
        {
            get;
        }

        /// <summary>
        /// ShowToolboxItem and HideToolboxItem find entries by key and return false when the key is
        /// unknown.
        /// </summary>
        void AddToolboxItem(ToolboxItemData itemData);

        bool HideToolboxItem(string key);

        bool ShowToolboxItem(string key);

        void ActivateToolboxItem(Control control);

        void RemoveToolboxItem(Control control);

        /// <summary>
        /// Tools are addressed by string key; the Guid overloads elsewhere take the tool's ID.
        /// </summary>
        bool GetToolCheckedState(
             string toolKey);

        void SetToolCheckedState(
            string toolKey,
            bool checkedState);

        /// <summary>
        /// Used by the tooling system to set a specific state to the given button.
        /// </summary>
        /// <param name="key">
        /// Key to the button in the toolbar.
        /// </param>
        /// <param name="buttonState">
        /// The desired button state.
        /// </param>
        void EditToolButtonState(string key, ToolButtonState buttonState);


        /// <summary>
        /// Adds an already existing tool to the quick access toolbar; nothing new is created.
        /// </summary>
        void QuickAccessToolBarAddExistingTools(Guid key);

        /// <summary>
        /// Returns the Infragistics tool with the given ID, or nothing when it does not exist.
        /// </summary>
        ToolBase FindMainToolbarToolById(string toolId);

        /// <summary>
        /// Adds a whole set of tools to a ribbon group identified by the tab and the group key.
        /// </summary>
        void CategoryAddTools(
            CategoryToolsData categoryToolData,
            ApplicationRibbonTabs ribbon,
            string ribbonGroupKey);

        /// <summary>
        /// Updates an already added tool from new tool data.
        /// </summary>
        void CategoryUpdateTool(
            ToolsData toolsData);

        /// <summary>
        /// Adds new created tools to the toolmenu
        /// </summary>
        void CategoryAddTool(
            Guid categoryID,
            Guid parentToolID,
            ImageList toolImages,
            ToolsData toolData,
            ApplicationRibbonTabs ribbon,
            string ribbonGroupKey);

        /// <summary>
        /// The string overload takes the Guid in text form.
        /// </summary>
        void CategoryEnableTool(Guid guid, bool enable);

        void CategoryEnableTool(string guidString, bool enable);

        /// <summary>
        /// Adds a button to the ribbon how buttongroup
        /// </summary>
        void AddTemporaryHowButton(Cad.CyGUI.ButtonDescriptor buttonDescriptor);

        /// <summary>
        /// Removes a button from the ribbon how buttongroup
        /// </summary>
        void RemoveTemporaryHowButton(Guid guid);
        
        /// <summary>
        /// Refreshes the modification buttons for the current selection; updateToolbarsManager
        /// controls whether the toolbars manager is refreshed as well.
        /// </summary>
        void UpdateModificationHowButtons(bool updateToolbarsManager);

        void SetSelectionMode(bool updateToolbarsManager);

        /// <summary>
        /// Adds a menu entry supplied by a plug-in.
        /// </summary>
        void AddPlugInMenuEntry(PlugInMenuEntry menuEntry);

        /// <summary>
        /// Returns the index of the added image for use as an image index in menu entries.
        /// </summary>
        int AddPlugInMenuImage(
            System.Drawing.Image menuImage,
            System.Drawing.Color transparentColor);

        /// <summary>
        /// Creates a new menu entry in the main ribbon-like category toolmenu
        /// </summary>
        void ModificationToolbarAddTool(
            string categoryName,
            int categoryImageIndex,
            ImageList categoryImages,
            ToolsData tool,
            ApplicationRibbonTabs ribbon,
            string ribbonGroupKey);

        /// <summary>
        /// Switches the modification toolbar to the named category.
        /// </summary>
        void ModificationToolbarSelectCategory(string categoryName);

        /// <summary>
        /// Adds tools to the existing toolbars 
        /// </summary>
        void ToolbarAddTools(ToolbarToolsData toolbarToolsData);

        /// <summary>
        /// Inserts a tool at position in the given toolbar using the supplied images.
        /// </summary>
        void ToolbarAddTool(
            ApplicationToolbars toolBar,
            List<Image> toolImages, 
            ToolsData toolDescriptor,
            int position);

        /// <summary>
        /// Adds a lit of existing tools to a ribbontab 
        /// </summary>
        void ToolbarAddExistingTools(
            List<string> toolkeys, 
            ApplicationToolbars toolbar,
            ApplicationRibbonTabs ribbonTab,
            string ribbonGroupKey);

        /// <summary>
        /// Tools on fixed toolbars are addressed by their toolbar plus their Guid.
        /// </summary>
        void ToolbarRemoveTool(ApplicationToolbars toolBar, Guid toolGuid);

        /// <summary>
        /// Removes one entry from a popup tool; both are string IDs.
        /// </summary>
        void PopupToolRemoveSubTool(string toolID, string subToolId);

        void ToolbarEnableTool(ApplicationToolbars toolBar, Guid toolGuid, bool enable);

        /// <summary>
        /// With checkUserSettings the user's saved visibility choice may take precedence over the
        /// requested one.
        /// </summary>
        void ToolbarSetVisibility(ApplicationToolbars toolbar, bool visible, bool checkUserSettings);

        /// <summary>
        /// 
        /// </summary>
        /// <param name="toolKey">The tools key</param>
        void InvokeToolClickEvent(string toolKey);

        /// <summary>
        /// Creates a new menu entry in the main ribbon-like category toolmenu
        /// </summary>
        void RibbonTabAddTool(
            string categoryName,
            int categoryImageIndex,
            ImageList categoryImages,
            ToolsData tool,
            ApplicationRibbonTabs ribbon,
            string ribbonGroupKey,
            bool createSuMenu);

        /// <summary>
        /// Adds a popup menu to an existing ribbon tool; further submenus are only built when
        /// cretaSubPopupMenus is true.
        /// </summary>
        void RibbonToolAddPopupMenu(
            ImageList images,
            ToolsData tool,
            string parentToolId,
            bool cretaSubPopupMenus = false);

        /// <summary>
        /// Adds a list of existing tool to a ribbon group
        /// </summary>
        void RibbonTabAddExistingTool(string toolKey, 
            string ribbonTabKey, string ribbonGroupKey);

        /// <summary>
        /// Adds a new group to the ribbon tab with the given key.
        /// </summary>
        void RibbonTabAddGroup(
            string ribbonTabKey,
            RibbonGroupData newGroup,
            ImageList imageList);

        /// <summary>
        /// Creates a ribbon tab filled with tools that already exist.
        /// </summary>
        void AddRibbonTabWithExistingTools(RibbonTabData ribbonTabData);

        /// <summary>
        /// Appends a sub tool to an existing popup tool.
        /// </summary>
        void PopupToolAddSubTool(string toolID, ToolsData subTool);

        /// <summary>
        /// Creates a plug-in menu on the given ribbon and group; later calls address it by menuID.
        /// </summary>
        void PlugInMenubarAddMenu(Guid menuID,
            string menuText,
            Image menuImage,
            string ribbon,
            string ribbonGroup);

        /// <summary>
        /// Removing the menu removes its entries as well.
        /// </summary>
        void PlugInMenubarRemoveMenu(Guid menuID);

        /// <summary>
        /// Entries are added under the menu with menuID, using images from entryImages.
        /// </summary>
        void PlugInMenubarAddMenuEntries(Guid menuID,
            ImageList entryImages, MenuEntryList menuEntryList);

        /// <summary>
        /// Removes a single entry; the menu itself stays.
        /// </summary>
        void PlugInMenubarRemoveEntry(Guid menuID, Guid menuEntryID);

        /// <summary>
        /// Enables or disables one entry without removing it.
        /// </summary>
        void PlugInMenubarEnableEntry(
            Guid menuID,
            Guid menuEntryID,
            bool enable);

        /// <summary>
        /// Builds the key of a menu entry from its text and position.
        /// </summary>
        string GetMenuEntryKey(string menuEntry, int index);

        /// <summary>
        /// Creates and shows a view; fullscreen selects full-screen display.
        /// </summary>
        IView CreateView(
                Document document,
                ViewMan viewMan,
                BFoil activeFoil,
                bool fullscreen);

        /// <summary>
        /// Rebuilds a view from saved form properties, restoring its Guid and active foil.
        /// </summary>
        IView RecreateView(Document document,
              ViewMan viewMan,
              Guid viewGuid,
              CyFormProps formProps,
              Guid activeFoilGuid,
              BView viewFoil);

        /// <summary>
        /// Closes a view form without going through the document manager.
        /// </summary>
        void CloseView(IView view);

        /// <summary>
        /// Adds a custom view to the mdi window.
        /// </summary>
        void AddCustomView(CyBaseChild childView);

        /// <summary>
        /// Removes a custom view from the mdi window.
        /// </summary>
        void RemoveCustomView(CyBaseChild childView);

        /// <summary>
        /// The undo and redo list boxes only reflect the undo stack; these methods do not change
        /// it.
        /// </summary>
        void AddToUndoListBox(string undoText);

        void AddToRedoListBox(string redoText);

        /// <summary>
        /// Index is the position of the entry in the list box.
        /// </summary>
        void RemoveFromUndoListBox(int index);

        void RemoveFromRedoListBox(int index);

        void ClearUndoListBox();

        void ClearRedoListBox();

        /// <summary>
        /// Enables the undo button independently of the list box contents.
        /// </summary>
        void EnableUndoButton(bool enabled);

        void EnableRedoButton(bool enabled);

        /// <summary>
        /// Unpins the docked panes of the dock manager.
        /// </summary>
        void UnPinDockManager();
    }
}
