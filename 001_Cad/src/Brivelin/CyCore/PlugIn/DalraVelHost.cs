using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Brivelin.CyCore.Collections;
using Brivelin.CyCore.Licensing;
using Brivelin.DalraVel;
using Brivelin.CyUtil;
using Brivelin.CyUtil.Configuration;
using Brivelin.CyUtil.IO;
using Brivelin.CyUtil.Localisation;
using System.Text;

namespace Brivelin.CyCore.PlugIn
{
    /// <summary>
    /// The host that integrates the plug-ins into the application.
    /// </summary>
    public class DalraVelHost : IPlugInHost
    {
        #region Member Fields

        /// <summary>
        /// Static, so every host instance shares one list. The list object is never replaced;
        /// CollectPlugIns only clears and refills it.
        /// </summary>
        private static readonly PlugInDataList plugInDataList = new PlugInDataList();
        /// <summary>
        /// Static and shared like the plug-in list. Nothing in this class adds to it or clears it.
        /// ReportPlugInsLoadErrors only reads it.
        /// </summary>
        private static readonly ExceptionStack loadExceptionStack = new ExceptionStack();

        #endregion

        #region Public Properties
        /// <summary>
        /// Returns a <see cref="Brivelin.CyCore.Collections.PlugInDataList">PlugInDataList</see>
        /// with all plug-ins of the running application.
        /// </summary>
        public static PlugInDataList PlugIns
        {
            // Returns the live list rather than a copy, so changes made by a caller are seen by
            // initialization, startup and disposal.
            get { return plugInDataList; }
        }

        /// <summary>
        /// Exceptions gathered while plug-ins load. ReportPlugInsLoadErrors names only the
        /// PlugInLoadException entries among them.
        /// </summary>
        public static ExceptionStack LoadExceptionStack
        {
            get { return loadExceptionStack; }
        }

        #endregion

        /// <summary>
        /// Collects all known plug-ins
        /// </summary>
        public void CollectPlugIns()
        {
            // The order matters. Plug-ins listed in the XML file are added first and discovered
            // ones after them, and every later pass (initialize, startup, dispose) walks the list
            // in that order.
            string plugInXmlName = ResourceHelper.GetString("filPlugInsXmlFile");
            // Clearing first means a second call rebuilds the list instead of appending to the
            // previous result.
            if (DalraVelHost.plugInDataList is Collections.PlugInDataList)
                DalraVelHost.plugInDataList.Clear();

            // First check for a PlugIn.xml file
            IPlugInProvider provider = new XmlFilePlugInProvider(Path.Combine(
                GlobalConfig.AppPlugInPath, plugInXmlName));
            // LoadPlugIns must run before LoadedPlugIns is read, for both providers.
            provider.LoadPlugIns();
            plugInDataList.AddRange(provider.LoadedPlugIns);

            // Next dynamically find plug-ins
            provider = new DynamicFindPlugInProvider(GlobalConfig.AppPlugInPath);
            // Discovered plug-ins are appended after the XML entries.
            provider.LoadPlugIns();
            plugInDataList.AddRange(provider.LoadedPlugIns);
        }

        /// <summary>
        /// Initializes all known plug-ins.
        /// <note type="caution">
        /// The initialize function does not
        /// have to include the registration
        /// of toolbars and/or menu-entries,
        /// but could.
        /// If it does so, the initialize
        /// function will be called for each
        /// supported class, so the host can
        /// change the toolbar and menu-entries
        /// dynamicly.
        /// </note>
        /// </summary>
        public void InitializePlugIns()
        {
            // This is set before any plug-in's Initialize runs.
            Application.BaseProps.IsUnique = true;
            if (plugInDataList != null)
            {
                // Entries without a plug-in instance are skipped. Each Initialize runs in its own
                // try, so one failing plug-in is logged and the rest still initialize.
                foreach (PlugInData data in plugInDataList)
                {
                    IPlugIn plugIn = data.PlugIn;
                    if (plugIn != null)
                    {
                        try
                        {
                            plugIn.Initialize(this);
                        }
                        catch (LicenseExpiredException ex)
                        {
                            // An expired licence is logged only when logging is enabled at all.
                            // Any other exception is always passed to Logging.Log.
                            if (GlobalConfig.LoggingLevel != LoggingLevelType.None)
                                Logging.Log(this, "InitializePlugIns",
                                    ex.Message, LoggingType.Error);
                        }
                        catch (Exception ex)
                        {
                            // The message becomes the exception text, a newline, then "(from "
                            // plus the plug-in's ToString() and ")".
                            Logging.Log(
                                this,
                                "InitializePlugIns",
                                string.Format("{0}{1}(from {2})",
                                              ex.Message, Environment.NewLine, plugIn),
                                LoggingType.Error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Calls the <see cref="Brivelin.DalraVel.IPlugIn.Dispose">IPlugIn.Dispose</see> function of
        /// all plug-ins to let them finalize their resources.
        /// </summary>
        public void FinalizePlugIns()
        {
            // Dispose all plug-ins
            if (plugInDataList != null)
            {
                // Plug-ins are disposed in the same list order they were initialized in. Each
                // Dispose is isolated so that one failure does not skip the others.
                foreach (PlugInData data in plugInDataList)
                {
                    IPlugIn plugIn = data.PlugIn;
                    if (plugIn != null)
                    {
                        try
                        {
                            plugIn.Dispose();
                        }
                        catch (FileLoadException ex)
                        {
                            // A FileLoadException is logged only when logging is enabled. Every
                            // other exception is always logged.
                            if (GlobalConfig.LoggingLevel != LoggingLevelType.None)
                                Logging.Log(this, "InitializePlugIns",
                                    ex.Message, LoggingType.Error);
                        }
                        catch (Exception ex)
                        {
                            Logging.Log(
                                this,
                                "InitializePlugIns",
                                string.Format("{0}{1}(from {2})",
                                              ex.Message, Environment.NewLine, plugIn),
                                LoggingType.Error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// If any plug-can caused exceptions during the last initialization
        /// process, the application will try to inform the user about this.
        /// </summary>
        public void ReportPlugInsLoadErrors()
        {
            // The dialog is shown if any exception was recorded, even when none of them is a
            // PlugInLoadException. In that case only the base resource text appears.
            if (LoadExceptionStack.Exceptions.Count > 0)
            {
                string loadError = ResourceHelper.GetString("strPlugInLoadFailedCaption");
                string loadErrorText = ResourceHelper.GetString("strPlugInLoadFailed");

                foreach (Exception ex in LoadExceptionStack.Exceptions)
                {
                    PlugInLoadException plex = ex as PlugInLoadException;
                    // Each plug-in name is appended after the resource text, followed by "\n".
                    // PlugInName is never null because it defaults to an empty string, so an entry
                    // with an empty name adds a bare line break.
                    if (plex is PlugInLoadException && plex.PlugInName != null)
                        loadErrorText += plex.PlugInName + "\n";
                }

                MessageBox.Show(
                    loadErrorText,
                    loadError,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// All plug-ins are walked through and will be asked
        /// whether they want to be shown on the start or not.
        /// If their answer is "yes", the
        /// <see cref="Brivelin.DalraVel.IStartupPlugIn">IStartupPlugIn</see> method
        /// <see cref="Brivelin.DalraVel.IStartupPlugIn.OnStartup">OnStartup</see> will
        /// be called.
        /// A plug-in that wants to have code called while the application
        /// starts have to inherit the IStartupPlugIn interface and implement
        /// the interface functions.
        /// </summary>
        public void ShowStartupPlugIns()
        {
            // Walks through all plug-ins
            if (plugInDataList != null)
            {
                // Only plug-ins implementing IStartupPlugIn are considered. ShowOnStartup is read
                // inside the try, so an exception from the getter is logged like one from
                // OnStartup.
                foreach (PlugInData data in plugInDataList)
                {
                    IStartupPlugIn plugIn =
                        data.PlugIn as IStartupPlugIn;

                    if (plugIn != null)
                    {
                        try
                        {
                            if (plugIn.ShowOnStartup)
                            {
                                plugIn.OnStartup();
                            }
                        }
                        catch (Exception ex)
                        {
                            Logging.Log(this, "ShowStartupPlugIns", ex, LoggingType.Error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Static utility method that sets basic "ToolsData"-properties and adds a pushable tool to teh host using these and the provided parameters.
        /// </summary>
        /// <param name="guid">The un guid.</param>
        /// <param name="toolName">Name of the tool.</param>
        /// <param name="imageIndex">Index of the image.</param>
        /// <param name="parentTool">The parent tool.</param>
        /// <param name="eventHandler">value for Event Handler (default = null)</param>
        /// <param name="ribbonGroup">Ribbon group name (default = null)</param>
        /// <returns>the tool data of the created tool.</returns>
        public static ToolsData AddPushTool(Guid guid, string toolName, int imageIndex, ToolsData parentTool,
                                            ToolClickEventHandler eventHandler = null, RibbonGroupData ribbonGroup = null)
        {
            // Every tool gets its ID, name, image index and type from SetBasicToolsData, so the
            // tooltip starts out equal to the name.
            ToolsData tool = SetBasicToolsData(guid, toolName, imageIndex,
                                               ToolsData.TypeOfTool.PushButton);
            // A null handler is stored as is. The tool is attached only when parentTool and its
            // SubOrHowTools list are both non-null; otherwise it is returned unattached and the
            // caller must place it.
            tool.ToolClickHandler = eventHandler;

            // Add it to the parent tool
            if (parentTool?.SubOrHowTools != null)
                parentTool.SubOrHowTools.Add(tool);

            return tool;
        }

        /// <summary>
        /// Static utility method that sets basic "ToolsData"-properties and adds a popup tool to teh host using these.
        /// </summary>
        /// <param name="guid">The un guid.</param>
        /// <param name="toolName">Name of the tool.</param>
        /// <param name="imageIndex">Index of the image.</param>
        /// <param name="parentTool">The parent tool.</param>
        /// <returns></returns>
        public static ToolsData AddPopupTool(Guid guid, string toolName, int imageIndex, ToolsData parentTool = null)
        {
            // The popup always gets a fresh, empty SubOrHowTools list, so it can be passed
            // straight in as parentTool to AddPushTool or AddPopupTool.
            ToolsData popUpTool =
               SetBasicToolsData(guid, toolName, imageIndex,
                                 ToolsData.TypeOfTool.PopupButton);
            popUpTool.SubOrHowTools = new ToolsDataList();

            // Without a parent, the popup is returned unattached. A parent that is given must
            // already have a SubOrHowTools list, because that list is not checked here; popups
            // created by this method always have one.
            if (parentTool is ToolsData)
                // Add popup to given tool if available.
                parentTool.SubOrHowTools.Add(popUpTool);

            return popUpTool;
        }

        /// <summary>
        /// This event is fired just before the application starts its closing sequence.
        /// By registering to this event, plug-ins can check to see if all the preparations needed
        /// for a safe close of the application have been taken.
        /// </summary>
        public event ApplicationClosingEventHandler ApplicationClosing;
        /// <summary>
        /// The event is raised only when at least one handler is attached. All handlers receive the
        /// same CancelEventArgs, so a later handler sees Cancel as an earlier one left it.
        /// </summary>
        internal void OnApplicationClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (ApplicationClosing is ApplicationClosingEventHandler)
                ApplicationClosing(e);
        }

        #region Ribbon Tabs

        /// <summary>
        /// Add the given tools of a category to the application.
        /// </summary>
        /// <param name="categoryToolData">The Category Tool Data</param>
        /// <param name="ribbon">Ribbon Tab name</param>
        /// <param name="ribbonGroupKey">Ribbon group key</param>
        public void CategoryAddTools(object categoryToolData, object ribbon, string ribbonGroupKey)
        {
            // Plug-in parameters are typed as object, so the type is checked here. A null argument
            // also fails the check and throws BaseArgumentException.
            CategoryToolsData ctd = categoryToolData as CategoryToolsData;
            if (!(categoryToolData is CategoryToolsData))
                throw new BaseArgumentException(
                    ResourceHelper.GetString("strExcCategoryToolsDataInvalid"));

            // A null ribbon means ApplicationRibbonTabs.None. Any other value is unboxed to
            // ApplicationRibbonTabs, so passing a tab name as a string throws
            // InvalidCastException.
            ApplicationRibbonTabs tabName = (ApplicationRibbonTabs)(ribbon ?? ApplicationRibbonTabs.None);

            Application.MDIParent.CategoryAddTools(ctd, tabName, ribbonGroupKey);
        }

        /// <summary>
        /// Method for updating a tool.
        /// </summary>
        /// <param name="toolsData">ToolsData object, describing the tool.</param>
        public void CategoryUpdateTool(object toolsData)
        {
            // Null, or anything that is not a ToolsData, is rejected before it reaches MDIParent.
            ToolsData td = toolsData as ToolsData;
            if (!(toolsData is ToolsData))
                throw new BaseArgumentException(
                    ResourceHelper.GetString("strExcToolsDataInvalid"));

            Application.MDIParent.CategoryUpdateTool(td);
        }

        /// <summary>
        /// Method for adding a tool to an existing category.
        /// </summary>
        /// <param name="categoryID">New ID for category (is importand for the menu future ID of this tool).</param>
        /// <param name="parentToolID">Parent tool ID of existing tool.</param>
        /// <param name="toolImages">ToolImages-Imagelist</param>
        /// <param name="toolData">Tool data object.</param>
        /// <param name="ribbon">Ribbon Tab name</param>
        /// <param name="ribbonGroupKey">Ribbon group key</param>
        public void CategoryAddTool(Guid categoryID, Guid parentToolID, object toolImages, object toolData, object ribbon, string ribbonGroupKey)
        {
            // Both objects are checked separately, so the exception names the parameter that was
            // wrong, including when it is null. categoryID and parentToolID are passed on
            // unchecked.
            ImageList images = toolImages as ImageList;
            ToolsData tool = toolData as ToolsData;
            if (!(toolImages is ImageList))
                throw new BaseArgumentException(
                    "Wrong object type delivered.", "toolImages");
            if (!(toolData is ToolsData))
                throw new BaseArgumentException(
                    "Wrong object type delivered.", "toolData");

            ApplicationRibbonTabs tabName = (ApplicationRibbonTabs)(ribbon ?? ApplicationRibbonTabs.None);

            Application.MDIParent.CategoryAddTool(categoryID, parentToolID, images, tool, tabName, ribbonGroupKey);
        }

        #endregion

        #region Toolbar Methods

        /// <summary>
        /// Sets the visibility of the given application toolbars.
        /// </summary>
        /// <param name="toolbarData">The toolbar data.</param>
        /// <param name="visible">The visibility.</param>
        /// <param name="checkUserSettings">
        /// if set to <c>true</c>, the user settings will be considered.
        /// </param>
        public void ToolbarSetVisiblity(object toolbarData, bool visible, bool checkUserSettings)
        {
            try
            {
                // The unboxing cast sits inside the try, so null or a wrong type becomes a
                // BaseArgumentException. The catch also covers the MDIParent call, so an exception
                // raised there is reported as the same argument exception without the original.
                var toolbar = (ApplicationToolbars)toolbarData;

                Application.MDIParent.ToolbarSetVisibility(toolbar, visible, checkUserSettings);
            }
            catch (Exception)
            {
                throw new BaseArgumentException(
                    ResourceHelper.GetString("strExcCategoryToolsDataInvalid"));
            }
        }

        /// <summary>
        /// Method for adding tools to a toolbar.
        /// </summary>
        /// <param name="toolbarToolsData">Tools that should be added to the toolbar.</param>
        public void ToolbarAddTools(object toolbarToolsData)
        {
            // Null, or anything that is not a ToolbarToolsData, throws before MDIParent is called.
            ToolbarToolsData td = toolbarToolsData as ToolbarToolsData;
            if (!(toolbarToolsData is ToolbarToolsData))
                throw new BaseArgumentException(
                    ResourceHelper.GetString("strExcCategoryToolsDataInvalid"));

            Application.MDIParent.ToolbarAddTools(td);
        }

        /// <summary>
        /// Adds the existing tools from Category "AppExistingTools" to 
        /// the given toolbars.
        /// </summary>
        /// <param name="toolkeys">Toolkeys of the Tools that should be added.</param>
        /// <param name="toolbar">Toolbar in which those Tools should be added.</param>
        /// <param name="ribbonTab">In which Ribbontab the Tool should be shown, 
        /// if null will be ignored.</param>
        /// <param name="ribbonGroup">In which Ribbongroup the Tool should be shown,
        ///  if empty will be ignored.</param>
        public void ToolbarAddExistingTools(List<string> toolkeys, object toolbar,
                                            object ribbonTab = null, string ribbonGroup = "")
        {
            // Unlike the other methods here, a toolbar that is not ApplicationToolbars (including
            // null) makes this a silent no-op. A null ribbonTab maps to None, while toolkeys and
            // ribbonGroup are passed on unchecked.
            if (toolbar is ApplicationToolbars)
                Application.MDIParent.ToolbarAddExistingTools(toolkeys, (ApplicationToolbars)toolbar,
                                                              ribbonTab == null ? ApplicationRibbonTabs.None : (ApplicationRibbonTabs)ribbonTab,
                                                              ribbonGroup);
        }

        #endregion

        #region PlugInMenubar & QuickAccess Methods
        /// <summary>
        /// Set the Menu-Entry values Category, Subcategory and Name to a
        /// single Key for easier access.
        /// </summary>
        /// <param name="menuEntry">Name of menu entry</param>
        /// <param name="index">Index position of menu entry in ContextMenu Menu</param>
        /// <returns>unique key for the menu entry</returns>
        public string GetMenuEntryKey(string menuEntry, int index)
        {
            return Application.MDIParent.GetMenuEntryKey(menuEntry, index);
        }

        /// <summary>
        /// Add an "Existing Tool" to the Quickaccess toolbar.
        /// </summary>
        /// <param name="key">Toolkey of the Tool that should be added.</param>
        public void QuickAccessToolBarAddExistingTools(Guid key)
        {
            Application.QuickAccessToolBarAddExistingTools(key);
        }
        #endregion

        #region Menubar Methods

        /// <summary>
        /// Adds the menu entry.
        /// </summary>
        /// <param name="plugInMenuEntry">The plug in menu entry.</param>
        public void MenuAddEntry(object plugInMenuEntry)
        {
            // Null, or any other type, throws BaseArgumentException before the entry reaches
            // Application.
            PlugInMenuEntry tmpPlugInMenuEntry = plugInMenuEntry as PlugInMenuEntry;
            if (!(plugInMenuEntry is PlugInMenuEntry))
                throw new BaseArgumentException(
                    ResourceHelper.GetString("strExcPlugInMenuEntryInvalid"));

            Application.AddPlugInMenuEntry(tmpPlugInMenuEntry);
        }

        /// <summary>
        /// Adds the menu image.
        /// </summary>
        /// <param name="menuImage">The menu image.</param>
        /// <param name="transparentColor">The transparent color.</param>
        /// <returns>int: index in imagelist</returns>
        public int MenuAddImage(Image menuImage, Color transparentColor)
        {
            // Only null is rejected. The returned value is the index Application assigns to the
            // image, which a menu entry can store as its ImageIndex.
            if (menuImage == null)
                throw new BaseArgumentNullException("menuImage");

            return Application.AddPlugInMenuImage(menuImage, transparentColor);
        }

        #endregion
        
        #region New GUI Methods

        /// <summary>
        /// A null argument throws BaseArgumentNullException and a wrong type throws
        /// BaseInvalidCastException, so callers can tell the two cases apart. categoryName and
        /// ribbonGroup are not checked.
        /// </summary>
        public void ModificationToolbarAddTool(string categoryName, int categoryImageIndex, object categoryImages, object tool, 
                                                    object ribbon, string ribbonGroup)
        {
            if (categoryImages == null)
                throw new BaseArgumentNullException("categoryImages");
            if (tool == null)
                throw new BaseArgumentNullException("tool");

            ImageList images = categoryImages as ImageList;
            ToolsData toolsData = tool as ToolsData;
            if (images == null)
                throw new BaseInvalidCastException("categoryImages could not be converted to a ImageList.");
            if (toolsData == null)
                throw new BaseInvalidCastException("tool could not be converted to a ToolsData-instance.");

            Application.ModificationToolbarAddTool(categoryName, categoryImageIndex, images, (ToolsData)tool,
                                                   ribbon == null ? ApplicationRibbonTabs.None : (ApplicationRibbonTabs)ribbon, ribbonGroup);
        }

        /// <summary>
        /// Checks the same way as ModificationToolbarAddTool, and also passes createSubMenu on to
        /// Application.
        /// </summary>
        public void RibbonTabAddTool(string categoryName, int categoryImageIndex, object categoryImages, object tool,
                                        object ribbon, string ribbonGroup, bool createSubMenu)
        {
            if (categoryImages == null)
                throw new BaseArgumentNullException("categoryImages");
            if (tool == null)
                throw new BaseArgumentNullException("tool");

            ImageList images = categoryImages as ImageList;
            ToolsData toolsData = tool as ToolsData;
            if (images == null)
                throw new BaseInvalidCastException("categoryImages could not be converted to a ImageList.");
            if (toolsData == null)
                throw new BaseInvalidCastException("tool could not be converted to a ToolsData-instance.");

            Application.RibbonTabAddTool(categoryName, categoryImageIndex, images, (ToolsData)tool,
                                         ribbon == null ? ApplicationRibbonTabs.None : (ApplicationRibbonTabs)ribbon, ribbonGroup, createSubMenu);
        }

        public void RibbonToolAddPopupMenu(ImageList images, object tool, string parentToolId, bool cretaSubPopupMenus = false)
        {
            // There is no check here. A tool of another type throws InvalidCastException, and null
            // is passed on as null.
            Application.RibbonToolAddPopupMenu(images, (ToolsData)tool, parentToolId, cretaSubPopupMenus);
        }

        public void RibbonTabAddExistingTool(string toolKey, string ribbonTabKey, string ribbonGroupKey)
        {
            Application.RibbonTabAddExistingTool(toolKey, ribbonTabKey, ribbonGroupKey);
        }

        public void RibbonTabAddGroup(string ribbonTabKey, object newGroup, object imageList)
        {
            // The "as" casts mean a wrong type or null is forwarded as null for both the group and
            // the image list.
            var ribbonGroup = newGroup as RibbonGroupData;

            Application.RibbonTabAddGroup(ribbonTabKey, ribbonGroup, imageList as ImageList);

        }

        public void AddRibbonTabWithGroupsAndTools(object ribbonTab)
        {
            // Anything that is not a RibbonTabData, including null, is ignored without an error.
            RibbonTabData ribbonTabData = ribbonTab as RibbonTabData;

            if (ribbonTabData != null)
                Application.AddRibbonTabWithExistingTools(ribbonTabData);
        }
        #endregion




        #region Maintenance Methods For Both Frameworks
        /// <summary>
        /// Edit the state of a Tool Button, defined in ToolButtonState.
        /// </summary>
        /// <param name="key">The key of the ToolButton</param>
        /// <param name="buttonState">The wanted button state after this method call</param>
        public void EditToolButtonState(string key, ToolButtonState buttonState)
        {
            Application.MDIParent.EditToolButtonState(key, buttonState);
        }

        /// <summary>
        /// Hide the Tool Button.
        /// </summary>
        /// <param name="key">The key of the ToolButton</param>
        public void HideToolButton(string key)
        {
            // Same as EditToolButtonState with ToolButtonState.Hide.
            Application.MDIParent.EditToolButtonState(key, ToolButtonState.Hide);
        }

        /// <summary>
        /// This method registers an application-level property class in the host.
        /// This object will be serialized with other supported object types when data is loaded or saved.
        /// </summary>
        /// <param name="baseProperties">Instance of a class that is derived from BaseProperties.</param>
        /// <exception cref="BaseArgumentException">when the delivered parameter is invalid.</exception>
        public void RegisterBasePropertiesObject(object baseProperties)
        {
            // Null fails the type check as well, so both cases throw BaseArgumentException.
            BaseProperties props = baseProperties as BaseProperties;
            if (!(baseProperties is BaseProperties))
                throw new BaseArgumentException(
                    ResourceHelper.GetString("strExcBasePropertiesInvalid"));

            Application.RegisterBasePropertiesObject(props);
        }

        /// <summary>
        /// Create a new instance of a class derived from ConfigCategory and register it within the host.
        /// If a category for this plug-in type already exists, the instance of that category is returned.
        /// </summary>
        /// <param name="plugIn">Instance of the plug-in type the config category is created for.</param>
        /// <returns>Instance of a class derived from ConfigCategory.</returns>
        public object RegisterConfigCategory(IPlugIn plugIn)
        {
            // A null plug-in is rejected before a category name is derived from it.
            if (plugIn == null)
                throw new BaseArgumentNullException("plugIn");

            string catName = GlobalConfig.GetCategoryName(CyConfigCategoryType.PlugIn, plugIn);
            return GlobalConfig.Categories[catName, true];
        }

        /// <summary>
        /// This method registers a new instantiable base object type with the logical tree.
        /// </summary>
        public void RegisterBaseObjectType(string category, Type baseObjectType, string baseObjectName, bool isVisible = true)
        {
            // The string category is passed to Application unchecked. isVisible defaults to true.
            Application.RegisterBaseObjectType(category, baseObjectType, baseObjectName, isVisible);
        }

        /// <summary>
        /// This method registers a new instantiable base object type with the logical tree.
        /// </summary>
        /// <param name="baseObjectCategory">A category instance for that object type</param>
        public void RegisterBaseObjectType(object baseObjectCategory, Type baseObjectType, string baseObjectName, bool isVisible = true)
        {
            // Unlike the string overload, this one rejects null or any type other than
            // BaseObjectCategory.
            BaseObjectCategory category = baseObjectCategory as BaseObjectCategory;
            if (!(baseObjectCategory is BaseObjectCategory))
                throw new BaseArgumentException(
                    "Parameter should have the typ 'BaseObjectCategory'.",
                    "baseObjectCategory");

            Application.RegisterBaseObjectType(category, baseObjectType, baseObjectName, isVisible);
        }

        /// <summary>
        /// This methods adds a menu to the PlugInMenu of the maintenance-view.
        /// </summary>
        /// <param name="menuID">PlugIns unique menu ID</param>
        /// <param name="menuText">Menu text to be displayed</param>
        /// <param name="menuImage">The menu icon image</param>
        /// <param name="ribbon">The name of the Ribbontab in which the menu button should be shown
        ///                        (not relevant for Classic GUI; default = "Homepage")</param>
        /// <param name="ribbonGroup">The name of ribbon group (not relevant for Classic GUI; default = "GeneralDrawings")</param>
        public void PlugInMenubarAddMenu(Guid menuID, string menuText, object menuImage, string ribbon, string ribbonGroup)
        {
            // Guid.Empty cannot identify a menu, and a menu needs text. A menuImage that is not an
            // Image is passed on as null. No default is applied here for ribbon or ribbonGroup;
            // they go on as given.
            if (menuID == Guid.Empty)
                throw new BaseArgumentException(
                    "Invalid Guid (Guid is empty).", "menuID");
            if (string.IsNullOrEmpty(menuText))
                throw new BaseArgumentException(
                    "Menu-Text is missing", "menuText");

            Application.PlugInMenubarAddMenu(menuID, menuText, menuImage as Image, ribbon, ribbonGroup);
        }

        /// <summary>
        /// This method removes an entry from the PlugInMenu.
        /// </summary>
        /// <param name="menuID">PlugIns unique menu ID</param>
        public void PlugInMenubarRemoveMenu(Guid menuID)
        {
            // Guid.Empty is rejected as a menu ID here, as in every PlugInMenubar method.
            if (menuID == Guid.Empty)
                throw new BaseArgumentException(
                    "Invalid Guid (Guid is empty).", "menuID");

            Application.PlugInMenubarRemoveMenu(menuID);
        }

        /// <summary>
        /// This methods adds a list of entries to the PlugInMenu of the maintenance-view.
        /// </summary>
        /// <param name="menuID">PlugIns unique menu ID (Guid)</param>
        /// <param name="entryImages">Imagelist with images</param>
        /// <param name="menuEntryList">All menu items to be added (MenuEntryList)</param>
        public void PlugInMenubarAddMenuEntries(Guid menuID, object entryImages, object menuEntryList)
        {
            if (menuID == Guid.Empty)
                throw new BaseArgumentException(
                    "Invalid Guid (Guid is empty).", "menuID");

            // The "is" check is false for null, so a missing image list is rejected too.
            ImageList images = entryImages as ImageList;
            if (!(images is ImageList))
                throw new BaseArgumentException(
                    "Wrong object type delivered.", "entryImages");

            // A null or wrong-typed entry list throws before anything is added.
            MenuEntryList entryList = menuEntryList as MenuEntryList;
            if (!(entryList is MenuEntryList))
                throw new BaseArgumentException(
                    "Wrong object type delivered.", "menuEntryList");

            Application.PlugInMenubarAddMenuEntries(menuID, images, entryList);
        }

        /// <summary>
        /// This methods removes an entry from the PlugInMenu of the maintenance-view.
        /// </summary>
        /// <param name="menuID">PlugIns unique menu ID</param>
        /// <param name="menuEntryID">Unique menu Entry ID</param>
        public void PlugInMenubarRemoveEntry(Guid menuID, Guid menuEntryID)
        {
            if (menuID == Guid.Empty)
                throw new BaseArgumentException(
                    "Invalid Guid (Guid is empty).", "menuID");
            // Both IDs must be set, because an entry is addressed through its menu.
            if (menuEntryID == Guid.Empty)
                throw new BaseArgumentException(
                    "Invalid Guid (Guid is empty).", "menuEntryID");

            Application.PlugInMenubarRemoveEntry(menuID, menuEntryID);
        }

        /// <summary>
        /// This methods disables or enables an entry from the PlugInMenu of the maintenance-view.
        /// </summary>
        /// <param name="menuID">PlugIns unique menu ID</param>
        /// <param name="menuEntryID">Unique menu Entry ID</param>
        /// <param name="enable">Boolean: enable = true / disable = false</param>
        public void PlugInMenubarEnableEntry(Guid menuID, Guid menuEntryID, bool enable)
        {
            if (menuID == Guid.Empty)
                throw new BaseArgumentException(
                    "Invalid Guid (Guid is empty).", "menuID");
            // The same ID rules apply as in PlugInMenubarRemoveEntry.
            if (menuEntryID == Guid.Empty)
                throw new BaseArgumentException(
                    "Invalid Guid (Guid is empty).", "menuEntryID");

            Application.PlugInMenubarEnableEntry(menuID, menuEntryID, enable);
        }
        #endregion

        #region HELP

        /// <summary>
        /// Gets the help file path for a given hfj help file.
        /// Also uses the current cultureinfo to return the special
        /// (and eventual translated) version of the help file.
        /// </summary>
        /// <param name="fileName">Name of the hfj file.</param>
        /// <returns>If found, the full path to the file, else null</returns>
        public string GetHelpFilePath(string fileName)
        {
            // The culture folder is checked first, then the plug-in folder. For "Tool.hfj",
            // AppPlugInCulturePath\Tool.hfj wins over AppPlugInPath\Tool.hfj, and null is returned
            // if neither exists. An absolute fileName makes Path.Combine return it unchanged in
            // both steps.
            if (string.IsNullOrEmpty(fileName))
                throw new BaseArgumentException(
                    "Filename is 'null' or empty.", "fileName");

            // Check first in the culture specific plug-in path
            string path = Path.Combine(GlobalConfig.AppPlugInCulturePath, fileName);

            // If the file is not there, check in the standard plug-in dir
            if (!File.Exists(path))
            {
                path = Path.Combine(GlobalConfig.AppPlugInPath, fileName);
            }

            // Return null if file could not be found
            if (!File.Exists(path))
                return null;

            return path;
        }

        #endregion

        /// <summary>
        /// Method used to enable showing pinned windows.
        /// </summary>
        public void UnPinDockManager()
        {
            Application.MDIParent.UnPinDockManager();
        }

        #region Protected Methods

        /// <summary>
        /// Static method to help and setup "ToolsData" properties needed for every tool.
        /// </summary>
        /// <param name="guid">Tools unique ID</param>
        /// <param name="toolName">Name of the tool</param>
        /// <param name="imageIndex">Tool image index (image list CategoryImages)</param>
        /// <param name="typeOfTool">Type of tool (ToolsData.TypeOfTool)</param>
        /// <returns>ToolsData that can be added to the category</returns>
        public static ToolsData SetBasicToolsData(
            Guid guid, string toolName, int imageIndex, ToolsData.TypeOfTool typeOfTool)
        {
            // The tooltip is copied from ToolName, so ToolName must be set before it. DisplayStyle
            // is always ImageAndText. Callers may override any of these after the call.
            ToolsData newTool = new ToolsData(guid);

            // setup default ToolsData object
            newTool.ToolName = toolName;
            newTool.ToolType = typeOfTool;
            newTool.ToolImageIndex = imageIndex;
            newTool.DisplayStyle = ToolsData.ToolStyle.ImageAndText;
            newTool.ToolTipText = newTool.ToolName;

            return newTool;
        }

        #endregion
    } // end class DalraVelHost
}
