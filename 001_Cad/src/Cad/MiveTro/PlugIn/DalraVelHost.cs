using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolbars;
using Cad.MiveTro.Collections;
using Cad.CyCore.Licensing;
using Cad.DalraVel;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyUtil.IO;
using Cad.CyCore.Collections;
using PlugInDataList = Cad.CyCore.Collections.PlugInDataList;
using Cad.CyCore.PlugIn;
using IPlugInProvider = Cad.CyCore.PlugIn.IPlugInProvider;
using PlugInLoadException = Cad.CyCore.PlugIn.PlugInLoadException;
using Cad.CyCore;
using Application = Cad.CyCore.Application;
using Cad.CyCore.Resources;

namespace Cad.MiveTro.PlugIn {
	/// <summary>
	/// Default plug-in host that represents the host application for any
	/// plugin, that use this application.
	/// </summary>
	public class DalraVelHost : IPlugInHost {
		#region private fields

		/// <summary>
		/// holds all loaded PlugIns
		/// </summary>
		private static readonly PlugInDataList _plugIns = new PlugInDataList();

		/// <summary>
		/// the exceptions collected while trying to load PlugIns
		/// </summary>
		private static readonly ExceptionStack _plugInLoadException = PlugInProvider.LoadExceptionStack;

		#endregion private fields


		#region public static properties


		/// <summary>
		/// Gets the loaded plugins.
		/// </summary>
		public static PlugInDataList PlugIns {
			// The list is static, so every host instance shares the same loaded plugins.
			get { return _plugIns; }
		}

		/// <summary>
		/// Gets the plugin load exceptions.
		/// </summary>
		public static ExceptionStack LoadExceptionStack {
			// Static and shared like the plugin list; ReportPlugInsLoadErrors reads it.
			get { return _plugInLoadException; }
		}

		#endregion public static properties

		#region private static methods (Tools)

		/// <summary>
		/// Adds PushTools
		/// </summary>
		/// <param name="guid"></param>
		/// <param name="toolName"></param>
		/// <param name="imageIndex"></param>
		/// <param name="parentTool"></param>
		/// <param name="eventHandler"></param>
		/// <param name="ribbonGroup"></param>
		/// <returns></returns>
		public static ToolsData AddPushTool(Guid guid, String toolName, Int32 imageIndex, ToolsData parentTool, ToolClickEventHandler eventHandler = null, RibbonGroupData ribbonGroup = null) {
			// Creates the tool with ImageAndText style and a tooltip equal to its name.
			ToolsData oneTool = SetBasicToolsData(guid, toolName, imageIndex, ToolsData.TypeOfTool.PushButton);
			oneTool.ToolClickHandler = eventHandler;
			if (parentTool != null) {
				// If the parent's SubOrHowTools is still null, the tool is not linked to the
				// parent but is still returned. The ribbonGroup argument is not used here.
				parentTool.SubOrHowTools?.Add(oneTool);
			}
			return oneTool;
		}

		/// <summary>
		/// Popup tools get their own sub tool list so later tools can be added under them. Unlike
		/// AddPushTool, a parent whose list is null causes a NullReferenceException.
		/// </summary>
		public static ToolsData AddPopupTool(Guid guid, String toolName, Int32 imageIndex, ToolsData parentTool = null) {
			ToolsData oneTool = SetBasicToolsData(guid, toolName, imageIndex, ToolsData.TypeOfTool.PopupButton);
			oneTool.SubOrHowTools = new ToolsDataList();
			if (parentTool != null)
				parentTool.SubOrHowTools.Add(oneTool);
			return oneTool;
		}

		#endregion private static methods

		#region private methods (PlugIns)

		/// <summary>
		/// Collects all available PlugIns using PlugIn providers. </summary>
		public void CollectPlugIns()
		{
			string fileName = ResourceHelper.GetString("filPlugInsXmlFile");

			// Cleared first, so calling this again reloads the plugins instead of adding
			// duplicates.
			_plugIns.Clear();
			IPlugInProvider provider = new XmlFilePlugInProvider(Path.Combine(GlobalConfig.AppPlugInPath, fileName));
			provider.LoadPlugIns();
			// Plugins from the XML list come first, then those found by scanning the folder; later
			// initialization, startup and disposal follow this order.
			_plugIns.AddRange(provider.LoadedPlugIns);

			provider = new DynamicFindPlugInProvider(GlobalConfig.AppPlugInPath);
			provider.LoadPlugIns();

			// Nothing here removes duplicates, so a plugin found by both providers appears twice.
			_plugIns.AddRange(provider.LoadedPlugIns);
		}

		/// <summary>
		/// Initializes PlugIns. </summary>
		public void InitializePlugIns() {
			// Set before any plugin initializes, so it applies to everything the plugins register.
			Application.BaseProps.IsUnique = true;
			if (_plugIns != null) {
				foreach (PlugInData item in _plugIns) {
					IPlugIn curPlugIn = item.PlugIn;
					if (curPlugIn != null) {
						try {
							// Each plugin is wrapped separately, so a failing plugin is logged and
							// the rest still initialize.
							curPlugIn.Initialize(this);
						}
						catch (LicenseExpiredException licEx) {
							// License expiry is logged only when logging is enabled; other
							// exceptions are always logged.
							if (GlobalConfig.LoggingLevel != LoggingLevelType.None) {
								Logging.Log(this, "InitializePlugIns", licEx.Message, LoggingType.Error);
							}
						}
						catch (Exception ex) {
							// The message names the plugin through its ToString so the failing
							// plugin can be identified in the log.
							Logging.Log(this, "InitializePlugIns", string.Format("{0}{1}(from {2})", ex.Message, Environment.NewLine, curPlugIn), LoggingType.Error);
						}
					}
				}
			}
		}

		/// <summary>
		/// Releases resources of the plug-ins.
		/// </summary>
		public void FinalizePlugIns()
		{
			if (_plugIns != null) {
				foreach (PlugInData item in _plugIns) {
					IPlugIn curPlugIn = item.PlugIn;
					if (curPlugIn != null) {
						try {
							// Each plugin is disposed inside its own try, so one failure does not
							// stop the others from being released.
							curPlugIn.Dispose();
						}
						catch (FileLoadException fileLoadEx) {
							if (GlobalConfig.LoggingLevel != LoggingLevelType.None) {
								// The log entry is labelled InitializePlugIns even though it comes
								// from disposal.
								Logging.Log(this, "InitializePlugIns", fileLoadEx.Message, LoggingType.Error);
							}
						}
						catch (Exception ex) {
							Logging.Log(this, "InitializePlugIns", string.Format("{0}{1}(from {2})", ex.Message, Environment.NewLine, curPlugIn), LoggingType.Error);
						}
					}
				}
			}
		}

		/// <summary>
		/// Reports any errors related to plugin load to the user.
		/// </summary>
		public void ReportPlugInsLoadErrors() {
			// The dialog appears only when exceptions were collected; without any, the user sees
			// nothing.
			if (_plugInLoadException.Exceptions.Count > 0) {
				string msgCaption = ResourceHelper.GetString("strPlugInLoadFailedCaption");
				string format = ResourceHelper.GetString("strPlugInLoadFailed"), msg = string.Empty;

				foreach (Exception exc in _plugInLoadException.Exceptions) {
					PlugInLoadException plugInLoadExc = exc as PlugInLoadException;
					// Only PlugInLoadException entries that carry a name are listed; any other
					// collected exception still triggers the dialog but adds no line.
					if (plugInLoadExc != null && plugInLoadExc.PlugInName != null) {
						// One line per plugin: the resource text with its name.
						msg = msg + string.Format(format, plugInLoadExc.PlugInName) + "\n";
					}
				}
				MessageBox.Show(msg, msgCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Shows any PlugIn that implements <b>IStartupPlugIn</b> and 
		/// <b>ShowOnStartup</b> a true.
		/// </summary>
		/// <seealso cref = "IStartupPlugIn"/>
		public void ShowStartupPlugIns() {
			if (_plugIns != null) {
				foreach (PlugInData item in _plugIns) {
					// Plugins that do not implement IStartupPlugIn are skipped.
					IStartupPlugIn startupPlugIn = item.PlugIn as IStartupPlugIn;
					if (startupPlugIn != null) {
						try {
							// ShowOnStartup is read inside the try, so an exception from the
							// property is logged like one from OnStartup.
							if (startupPlugIn.ShowOnStartup)
								startupPlugIn.OnStartup();
						}
						catch (Exception ex) {
							Logging.Log(this, "ShowStartupPlugIns", ex, LoggingType.Error);
						}
					}
				}
			}
		}

		#endregion private methods (PlugIns)

		#region internal methods (Events)

		public event ApplicationClosingEventHandler ApplicationClosing;

		/// <summary>
		/// Raises the <see cref = "ApplicationClosing"/> event.
		/// </summary>
		/// <param name = "e">
		/// The event data.
		/// </param>
		internal void OnApplicationClosing(CancelEventArgs e) {
			// A null check prevents a NullReferenceException when no handler is attached. Handlers
			// can set Cancel on the shared arguments to stop the close.
			if (ApplicationClosing != null) {
				ApplicationClosing(e);
			}
		}

		#endregion internal methods (Events)

		#region public methods (Tools)

		/// <summary>
		/// Adds the current plugin's tools to the application.
		/// </summary>
		/// <param name="categoryToolData">
		/// A <see cref="CategoryToolsData"/> object representing the category and its tools.
		/// </param>
		/// <exception cref = "CyUtil.BaseArgumentException">Thrown when <b>categoryToolData</b> has no valid type.</exception>
		/// <seealso cref = "CategoryToolsData"/>
		public void CategoryAddTools(Object categoryToolData, Object ribbon, string ribbonGroupKey) {

			CategoryToolsData oneCategoryToolData = categoryToolData as CategoryToolsData;
			if (oneCategoryToolData == null) {
				throw new BaseArgumentException(ResourceHelper.GetString("strExcCategoryToolsDataInvalid"));
			}
			// A null ribbon argument maps to None; any other type than ApplicationRibbonTabs
			// throws InvalidCastException.
			ApplicationRibbonTabs ribbonTab = (ApplicationRibbonTabs) (ribbon ?? ApplicationRibbonTabs.None);
			Application.MDIParent.CategoryAddTools(oneCategoryToolData, ribbonTab, ribbonGroupKey);
		}

		/// <summary>
		/// Updates the category's tool.
		/// </summary>
		/// <param name="toolsData">The tools data.</param>
		/// <exception cref = "CyUtil.BaseArgumentException">Thrown when <b>toolID</b> is Guid.Empty or toolsData is null.</exception>
		/// <seealso cref = "ToolsData"/>
		/// <seealso cref = "ApplicationToolbars"/>
		public void CategoryUpdateTool(Object toolsData) {
			ToolsData oneToolsData = toolsData as ToolsData;
			if (oneToolsData == null)
				throw new BaseArgumentException(ResourceHelper.GetString("strExcToolsDataInvalid"));

			Application.MDIParent.CategoryUpdateTool(oneToolsData);
		}

		/// <summary>
		/// Adds the current plugin's category tool to the application.
		/// </summary>
		/// <param name="categoryID">A <see cref="Guid"/> representing the related category.</param>
		/// <param name="parentToolID">The tool's parent-tool (matching id) the given tool belongs to.</param>
		/// <param name="toolImages">The tool's images. <see cref = "ImageList"/></param>
		/// <param name="toolData">A <see cref="ToolsData " /> object representing the tool.</param>
		/// <exception cref = "CyUtil.BaseArgumentException">Thrown when <b>categoryID</b> is Guid.Empty or toolData is null.</exception>
		/// <seealso cref = "ToolsData"/>
		/// <seealso cref = "ImageList"/>
		public void CategoryAddTool(Guid categoryID, Guid parentToolID, Object toolImages, Object toolData, Object ribbon, string ribbonGroupKey) {
			ImageList images = toolImages as ImageList;
			ToolsData curToolsData = toolData as ToolsData;
			// Both arguments are checked before the main window is called, so a wrong type never
			// reaches it.
			if (images == null)
				throw new BaseArgumentException("Wrong object type delivered.", "toolImages");
			if (curToolsData == null)
				throw new BaseArgumentException("Wrong object type delivered.", "toolData");

			// Same mapping as CategoryAddTools: null becomes None, and a wrong type throws
			// InvalidCastException.
			ApplicationRibbonTabs ribbonTab = (ApplicationRibbonTabs) (ribbon ?? ApplicationRibbonTabs.None);
			Application.MDIParent.CategoryAddTool(categoryID, parentToolID, images, curToolsData, ribbonTab, ribbonGroupKey);

		}

		#endregion public methods (Tools)

		#region public methods (Toolbar)

		/// <summary>
		/// Sets the display mode for a specific document's toolbar.
		/// </summary>
		/// <param name="toolbarData">A <see cref="ApplicationToolbars"/> value representing the toolbar type.</param>
		/// <param name="visible">The visibility mode for the toolbar.</param>
		/// <param name="checkUserSettings">Whether to check user settings to change visiblity mode.</param>
		/// <exception cref = "CyUtil.BaseArgumentException">Thrown when <b>toolbarData</b> is not set to a valid <see cref="ApplicationToolbars"/> value.</exception>
		public void ToolbarSetVisiblity(Object toolbarData, Boolean visible, Boolean checkUserSettings) {
			try {
				// An unboxing failure, and any exception from the visibility call, are both
				// rethrown as BaseArgumentException, so the original cause is lost.
				var toolbar = (ApplicationToolbars) toolbarData;
				Application.MDIParent.ToolbarSetVisibility(toolbar, visible, checkUserSettings);
			}
			catch (Exception) {
				throw new BaseArgumentException(ResourceHelper.GetString("strExcCategoryToolsDataInvalid"));
			}
		}

		/// <summary>
		/// Adds toolbar tools to a specified toolbar instance.
		/// </summary>
		/// <param name="toolbarToolsData">A <see cref="ToolbarToolsData"/> object representing the toolbar and its tools.</param>
		/// <exception cref = "CyUtil.BaseArgumentException">Thrown when <b>toolbarToolsData</b> has no valid type.</exception>
		/// <seealso cref = "ToolbarToolsData"/>
		public void ToolbarAddTools(Object toolbarToolsData) {
			ToolbarToolsData oneToolbarToolsData = toolbarToolsData as ToolbarToolsData;
			if (oneToolbarToolsData == null)
				throw new BaseArgumentException(ResourceHelper.GetString("strExcCategoryToolsDataInvalid"));

			Application.MDIParent.ToolbarAddTools(oneToolbarToolsData);
		}

		public void ToolbarAddExistingTools(List<string> toolkeys, Object toolbar, Object ribbonTab = null, string ribbonGroup = "") {
			// A toolbar argument of any other type, including null, is ignored without an error.
			if (toolbar is ApplicationToolbars)
				Application.MDIParent.ToolbarAddExistingTools(toolkeys, (ApplicationToolbars) toolbar, ribbonTab == null ? ApplicationRibbonTabs.None : (ApplicationRibbonTabs) ribbonTab, ribbonGroup);
		}
		#endregion public methods (Toolbar)

		#region IPlugInHost Members

		/// <summary>
		/// Gets the mennu entry key, that is used by the plugin.
		/// </summary>
		/// <param name="menuEntry"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		public string GetMenuEntryKey(string menuEntry, int index) {
			return Application.MDIParent.GetMenuEntryKey(menuEntry, index);
		}

		public void QuickAccessToolBarAddExistingTools(Guid key) {
			Application.QuickAccessToolBarAddExistingTools(key);
		}


		#endregion IPlugInHost Members


		#region PlugInMenu

		/// <summary>
		/// Adds an menu-entry of a plugIn.
		/// </summary>
		public void MenuAddEntry(Object plugInMenuEntry) {
			PlugInMenuEntry curPlugInEntry = plugInMenuEntry as PlugInMenuEntry;
			// Type test on the original argument; null fails it, so curPlugInEntry is never null
			// when passed on.
			if (!(plugInMenuEntry is PlugInMenuEntry))
				throw new BaseArgumentException(ResourceHelper.GetString("strExcPlugInMenuEntryInvalid"));

			Application.AddPlugInMenuEntry(curPlugInEntry);
		}

		public Int32 MenuAddImage(Image menuImage, Color transparentColor) {
			if (menuImage == null)
				throw new BaseArgumentNullException("menuImage");

			return Application.AddPlugInMenuImage(menuImage, transparentColor);
		}

		#endregion PlugInMenu


		#region Tools and ribbon




		public void ModificationToolbarAddTool(String categoryName, Int32 categoryImageIndex, Object categoryImages, Object tool, Object ribbon, String ribbonGroup) {
			// Null and wrong-type arguments are reported separately: null throws ArgumentNull, and
			// a wrong type throws InvalidCast.
			if (categoryImages == null)
				throw new BaseArgumentNullException("categoryImages");
			if (tool == null)
				throw new BaseArgumentNullException("tool");

			ImageList images = categoryImages as ImageList;
			ToolsData curToolsData = tool as ToolsData;

			if (images == null)
				throw new BaseInvalidCastException("categoryImages could not be converted to a ImageList.");

			if (curToolsData == null)
				throw new BaseInvalidCastException("tool could not be converted to a ToolsData-instance.");

			// Null ribbon means no ribbon tab; a ribbon argument of a different type throws
			// InvalidCastException.
			Application.ModificationToolbarAddTool(categoryName, categoryImageIndex, images, (ToolsData) tool, ribbon == null ? ApplicationRibbonTabs.None : (ApplicationRibbonTabs) ribbon, ribbonGroup);
		}



		public void RibbonTabAddTool(String categoryName, Int32 categoryImageIndex, Object categoryImages, Object tool, Object ribbon, String ribbonGroup, Boolean createSubMenu) {
			if (categoryImages == null)
				throw new BaseArgumentNullException("categoryImages");
			if (tool == null)
				throw new BaseArgumentNullException("tool");

			ImageList images = categoryImages as ImageList;
			ToolsData curToolsData = tool as ToolsData;

			if (images == null)
				throw new BaseInvalidCastException("categoryImages could not be converted to a ImageList.");

			if (curToolsData == null)
				throw new BaseInvalidCastException("tool could not be converted to a ToolsData-instance.");

			// Same checks and ribbon mapping as ModificationToolbarAddTool, plus the createSubMenu
			// flag.
			Application.RibbonTabAddTool(categoryName, categoryImageIndex, images, (ToolsData) tool, ribbon == null ? ApplicationRibbonTabs.None : (ApplicationRibbonTabs) ribbon, ribbonGroup, createSubMenu);
		}

		public void RibbonToolAddPopupMenu(ImageList images, Object tool, String parentToolId, Boolean cretaSubPopupMenus = false) {
			// No type check: a tool that is not a ToolsData throws InvalidCastException, while
			// null is passed through.
			Application.RibbonToolAddPopupMenu(images, (ToolsData) tool, parentToolId, cretaSubPopupMenus);
		}




		public void RibbonTabAddExistingTool(String toolKey, String ribbonTabKey, String ribbonGroupKey) {
			Application.RibbonTabAddExistingTool(toolKey, ribbonTabKey, ribbonGroupKey);
		}

		public void RibbonTabAddGroup(String ribbonTabKey, Object newGroup, Object imageList) {
			RibbonGroupData curRibbonGroupData = newGroup as RibbonGroupData;
			// Wrong argument types become null here and are passed through to Application without
			// an error.
			Application.RibbonTabAddGroup(ribbonTabKey, curRibbonGroupData, imageList as ImageList);
		}

		public void AddRibbonTabWithGroupsAndTools(Object ribbonTab) {
			RibbonTabData curRibbonTabData = ribbonTab as RibbonTabData;
			// A ribbonTab argument that is not RibbonTabData is ignored without an error.
			if (curRibbonTabData != null)
				Application.AddRibbonTabWithExistingTools(curRibbonTabData);
		}


		#endregion Tools and ribbon

		#region Private Methods

		/// <summary>
		/// Sets some basic properties for the toolsdata-class. 
		/// </summary>
		/// <param name="guid">The guid.</param>
		/// <param name="toolName">The tool's name.</param>
		/// <param name="imageIndex">The image index. A value of '-1' prevents using an image-index. (No image will be set for the tool.)</param>
		/// <returns></returns>
		public static ToolsData SetBasicToolsData(Guid guid, String toolName, Int32 imageIndex, ToolsData.TypeOfTool typeOfTool) {
			// New tools always get the ImageAndText style; callers can change it afterwards.
			ToolsData rootTool = new ToolsData(guid) {ToolName = toolName, ToolType = typeOfTool, ToolImageIndex = imageIndex, DisplayStyle = ToolsData.ToolStyle.ImageAndText};
			// The tooltip copies the name, so a tool never starts without a tooltip unless the
			// name itself is empty.
			rootTool.ToolTipText = rootTool.ToolName;
			return rootTool;	
		}

		#endregion
		public void EditToolButtonState(string key, ToolButtonState buttonState) {
			Application.MDIParent.EditToolButtonState(key, buttonState);
		}

		public void HideToolButton(string key) {
			Application.MDIParent.EditToolButtonState(key, ToolButtonState.Hidden);
		}

		public void RegisterBasePropertiesObject(object baseProperties) {
			var props = baseProperties as BaseProperties;
			// Null fails the type test, so only a real BaseProperties instance is registered.
			if (!(baseProperties is BaseProperties))
				throw new BaseArgumentException(ResourceHelper.GetString("strExcBasePropertiesInvalid"));
			Application.RegisterBasePropertiesObject(props);
		}

		public object RegisterConfigCategory(IPlugIn plugIn) {
			if (plugIn == null)
				throw new BaseArgumentNullException("plugIn");

			string name = GlobalConfig.GetCategoryName(CyConfigCategoryType.PluginClass, plugIn);
			// The second indexer argument is passed as true, the same value for every plugin.
			return GlobalConfig.Categories[name, true];
		}

		public void RegisterBaseObjectType(string category, Type baseObjectType, string baseObjectName, bool isVisible = true) {
			Application.RegisterBaseObjectType(category, baseObjectType, baseObjectName, isVisible);
		}

		public void RegisterBaseObjectType(object baseObjectCategory, Type baseObjectType, string baseObjectName, bool isVisible = true) {
			var category = baseObjectCategory as BaseObjectCategory;
			// Null fails the type test and is rejected with the argument name.
			if (!(baseObjectCategory is BaseObjectCategory))
				throw new BaseArgumentException("Parameter should have the typ 'BaseObjectCategory'.", "baseObjectCategory");
			Application.RegisterBaseObjectType(category, baseObjectType, baseObjectName, isVisible);
		}

		/// <summary>
		/// Adds a new MenuBar.
		/// </summary>
		/// <param name="menuID"></param>
		/// <param name="menuText"></param>
		/// <param name="menuImage"><see cref="System.Drawing.Image"/></param>
		/// <param name="ribbon">The <see cref="ApplicationRibbonTabs"/></param>
		/// <param name="ribbonGroup">The <see cref="ApplicationRibbonGroup"/> belonging to the <paramref name="ribbon"/>.</param>
		public void PlugInMenubarAddMenu(Guid menuID, String menuText, Object menuImage, string ribbon, String ribbonGroup) {
			if (menuID == Guid.Empty)
				throw new BaseArgumentException("Invalid Guid (Guid is empty).", "menuID");

			// An empty text is rejected, while the image may be of any type; an image that is not
			// an Image is passed on as null.
			if (String.IsNullOrEmpty(menuText))
				throw new BaseArgumentException("Menu-Text is missing", "menuText");

			Application.PlugInMenubarAddMenu(menuID, menuText, menuImage as Image, ribbon, ribbonGroup);
		}

		public void PlugInMenubarRemoveMenu(Guid menuID) {
			if (menuID == Guid.Empty)
				throw new BaseArgumentException("Invalid Guid (Guid is empty).", "menuID");

			Application.PlugInMenubarRemoveMenu(menuID);
		}

		/// <summary>
		/// Add a MenuEntry-List to a Menu.
		/// </summary>
		/// <param name="menuID"></param>
		/// <param name="entryImages">Entry images: See: <see cref="System.Windows.Forms.ImageList"/></param>
		/// <param name="menuEntryList">List of menuentries.</param>
		public void PlugInMenubarAddMenuEntries(Guid menuID, Object entryImages, Object menuEntryList) {
			if (menuID == Guid.Empty)
				throw new BaseArgumentException("Invalid Guid (Guid is empty).", "menuID");

			ImageList images = entryImages as ImageList;
			if (images == null)
				throw new BaseArgumentException("Wrong object type delivered.", "entryImages");

			MenuEntryList curEntryList = menuEntryList as MenuEntryList;
			if (curEntryList == null)
				throw new BaseArgumentException("Wrong object type delivered.", "menuEntryList");

			Application.PlugInMenubarAddMenuEntries(menuID, images, curEntryList);
		}

		public void PlugInMenubarRemoveEntry(Guid menuID, Guid menuEntryID) {
			if (menuID == Guid.Empty)
				throw new BaseArgumentException("Invalid Guid (Guid is empty).", "menuID");

			if (menuEntryID == Guid.Empty)
				throw new BaseArgumentException("Invalid Guid (Guid is empty).", "menuEntryID");

			Application.PlugInMenubarRemoveEntry(menuID, menuEntryID);
		}

		public void PlugInMenubarEnableEntry(Guid menuID, Guid menuEntryID, Boolean enable) {
			if (menuID == Guid.Empty)
				throw new BaseArgumentException("Invalid Guid (Guid is empty).", "menuID");

			if (menuEntryID == Guid.Empty)
				throw new BaseArgumentException("Invalid Guid (Guid is empty).", "menuEntryID");

			Application.PlugInMenubarEnableEntry(menuID, menuEntryID, enable);
		}

		
		public string GetHelpFilePath(string fileName) {
			if(string.IsNullOrEmpty(fileName))
				return null;

			// Looks in the culture folder first, then falls back to the plain plugin folder.
			string result = Path.Combine(GlobalConfig.AppPlugInCulturePath, fileName);
			if (!File.Exists(result)) {
				result = Path.Combine(GlobalConfig.AppPlugInPath, fileName);
			}
			// Returns null, not a path, when the file exists in neither folder.
			if (!File.Exists(result))
				return null;
			return result;
		}

		public void UnPinDockManager() {
			Application.MDIParent.UnPinDockManager();
		}
	}
}
