/*
 * Holds the application's view visibility templates and the one being created or edited, and keeps
 * them in step with GlobalConfig.ViewVisibilityTemplates and with three popup menus for editing,
 * deleting and assigning templates. ReadSavedTemplates loads the templates from config,
 * InitPopupMenu records the three menu tool IDs in static fields and adds a first set of
 * sub-tools, and UpdateAllTools later rebuilds each menu with one entry per template.
 * SaveToTemplate and EditUsedSettings fill the working name and categories, show
 * ViewVisibilityTemplatePage with this object and, on OK, write config through SaveSettings.
 * OnVisibilityItemClicked routes a menu click by its tool key to edit, apply, delete or the
 * choose-views dialog, going through the instance held by
 * Application.ViewVisibilityTemplateSettings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Brivelin.CyCore.Settings;
using Brivelin.CyCore.Collections;
using Infragistics.Win.UltraWinToolbars;
using Brivelin.CyUtil;
using Brivelin.CyCore.PlugIn;
using System.Linq;
using Brivelin.CyGUI.Base;
using Brivelin.CyUtil.Configuration;

namespace Brivelin.CyCore.ViewVisibilityTemplates
{
    public class ViewVisibilityTemplateSettings : CyDialogData
    {
        /// <summary>
        /// Menu tool IDs shared by every instance; only InitPopupMenu sets them, so it has to run
        /// before UpdateAllTools or a delete click can find the menus.
        /// </summary>
        private static Guid _editGuid;
        private static Guid _deleteGuid;
        private static Guid _assignGuid;

        /// <summary>
        /// Working exclusion set of the template being created or edited, exposed to the page
        /// through VisibleCategories.
        /// </summary>
        private ViewVisibleCategories _viewVisibleCategories = new ViewVisibleCategories(null, new TypeList(), new VisibilitySubTypeList());
        private string _viewName = string.Empty;
        private List<ViewVisibilityTemplate> _viewTemplates = new List<ViewVisibilityTemplate>();
        /// <summary>
        /// Fixed key of the choose-views entry that UpdateAllTools puts first in the assign menu;
        /// IsActiveTool and OnVisibilityItemClicked compare tool keys against it.
        /// </summary>
        private Guid _addTemplateGuid = new Guid("{B63DB861-B504-4648-8A35-F95C58283FCB}");

        /// <summary>
        /// _isEditAction is set while EditUsedSettings shows the page, which then locks the name
        /// and skips the overwrite prompt; _isOverWriteAction makes SaveSettings replace an
        /// existing entry and is reset after each save.
        /// </summary>
        private bool _isOverWriteAction;
        private bool _isEditAction;

        public ViewVisibilityTemplateSettings()
        {
        }

        public ViewVisibilityTemplateSettings(CyDialogData source)
            : base(source)
        {
            // Only another settings object can be copied; anything else, including null, throws.
            ViewVisibilityTemplateSettings src = source as ViewVisibilityTemplateSettings;
            if (src == null)
            {
                throw new BaseArgumentException("Parameter has not type 'ViewVisibilityTemplateSettings'.", "destination");
            }
            // The list is new but holds the same template objects as the source; the categories
            // are rebuilt through the ViewVisibleCategories copy constructor.
            _viewTemplates = new List<ViewVisibilityTemplate>(src._viewTemplates);
            _viewVisibleCategories = new ViewVisibleCategories(src._viewVisibleCategories);
            _viewName = src._viewName;

            _isOverWriteAction = src._isOverWriteAction;
            _isEditAction = src._isEditAction;
        }

        public string ViewName
        {
            get { return _viewName; } // Name of the view (templae)
            set { _viewName = value; } // Name of the view (templae)
        }

        public ViewVisibleCategories VisibleCategories
        {
            get { return _viewVisibleCategories; }
            set { _viewVisibleCategories = value; }
        }

        public bool IsOverWriteAction
        {
            get { return _isOverWriteAction; }
            set { _isOverWriteAction = value; }
        }

        public bool IsEditAction
        {
            get { return _isEditAction; }
            set { _isEditAction = value; }
        }

        public List<ViewVisibilityTemplate> ViewTemplates
        {
            get { return _viewTemplates; }
            set { _viewTemplates = value; }
        }

        public override void CopyValuesTo(CyDialogData destination)
        {
            // Parameter checking
            if (destination == null)
            {
                throw new BaseArgumentNullException(nameof(destination));
            }

            // Check if both objects are the same
            if (destination == this)
            {
                return;
            }

            // Past the null and self checks, a destination of another type throws before any field
            // is written; the copy then mirrors the copy constructor.
            var dest = destination as ViewVisibilityTemplateSettings;
            if (!(destination is ViewVisibilityTemplateSettings))
            {
                throw new BaseArgumentException("Parameter has not type 'ViewVisibilityTemplateSettings'.", nameof(destination));
            }
            dest._viewTemplates = new List<ViewVisibilityTemplate>(_viewTemplates);
            dest._viewName = _viewName;
            dest._viewVisibleCategories = new ViewVisibleCategories(_viewVisibleCategories);
            dest._isOverWriteAction = _isOverWriteAction;
            dest._isEditAction = _isEditAction;
        }

        public override object Clone()
        {
            return new ViewVisibilityTemplateSettings(this);
        }

        /// <summary>
        /// True when the key belongs to any template's edit, delete or assign tool or to the
        /// choose-views entry, looked up on the application-wide instance.
        /// </summary>
        public static bool IsActiveTool(Guid key)
        {
            return (Application.ViewVisibilityTemplateSettings.ViewTemplates.Any(a => (a.EditTemplateGuid == key || a.DeleteTemplateGuid == key || a.AssignTemplateGuid == key)) ||
                (Application.ViewVisibilityTemplateSettings._addTemplateGuid == key));
        }
        
        /// <summary>
        /// Stores the three menus' tool IDs for later rebuilds and attaches one push-button
        /// sub-tool per template to each menu's SubOrHowTools.
        /// </summary>
        public void InitPopupMenu(ToolsData editTool, ToolsData deleteTool, ToolsData assignTool)
        {
            _editGuid = editTool.ToolID;
            _deleteGuid = deleteTool.ToolID;
            _assignGuid = assignTool.ToolID;

            // With no saved templates, each menu still gets one entry built from a new template
            // named "stick" that is not added to _viewTemplates.
            if (_viewTemplates.Count == 0)
            {
                ViewVisibilityTemplate viewTemplate = new ViewVisibilityTemplate { ViewName = "stick" };
                CreateSubTool(viewTemplate, viewTemplate.EditTemplateGuid, editTool);
                CreateSubTool(viewTemplate, viewTemplate.DeleteTemplateGuid, deleteTool);
                CreateSubTool(viewTemplate, viewTemplate.AssignTemplateGuid, assignTool);
            }
            else
            {
                foreach (var viewTemplate in _viewTemplates)
                {
                    CreateSubTool(viewTemplate, viewTemplate.EditTemplateGuid, editTool);
                    CreateSubTool(viewTemplate, viewTemplate.DeleteTemplateGuid, deleteTool);
                    CreateSubTool(viewTemplate, viewTemplate.AssignTemplateGuid, assignTool);
                }
            }
        }

        /// <summary>
        /// Adds a push button named after the template, with the same tooltip and image 0, to the
        /// parent passed as editTool, which is used for all three menus.
        /// </summary>
        private static void CreateSubTool(ViewVisibilityTemplate viewTemplate, Guid toolID, ToolsData editTool)
        {
            var subTool = new ToolsData(toolID);
            subTool.ToolType = ToolsData.TypeOfTool.PushButton;
            subTool.ToolName = viewTemplate.ViewName;
            subTool.ToolTipText = subTool.ToolName;
            subTool.ToolImageIndex = 0;
            editTool.SubOrHowTools.Add(subTool);
        }

        // Read all saved templates
        public void ReadSavedTemplates()
        {
            // Full type and sub-type lists serve only to turn saved names back into types; the
            // template list is cleared so repeated calls do not duplicate entries.
            var baseObjectTypes = Application.Categories.CreateTypeList();
            var baseObjectSubTypes = Application.Categories.CreateSubTypeList();
            _viewTemplates.Clear();

            // Read config of ViewVisibilityTemplates and create objects from it
            foreach (CyConfigCategory view in GlobalConfig.ViewVisibilityTemplates.Categories)
            {
                // Read viewname
                string viewName = view.ItemName;

                // Read categories for all views
                TypeList resultList = new TypeList();
                VisibilitySubTypeList subTypePartList = new VisibilitySubTypeList();
                foreach (CyConfigCategory category in view.Categories)
                {
                    // A child without options records an excluded type by name and takes the first
                    // type with that name; a name that matches no type is dropped.
                    if (category.Options.Count == 0)
                    {
                        // No options are available, so category is of type TypeList
                        for (int i = 0; i < baseObjectTypes.Count; i++)
                        {
                            if (category.ItemName == baseObjectTypes[i].Name)
                            {
                                resultList.Add(baseObjectTypes[i]);
                                break;
                            }
                        }
                    }
                    else
                    {
                        // VisibilitySubType are available
                        for (int i = 0; i < baseObjectSubTypes.Count; i++)
                        {
                            // A child with options is an excluded sub-type whose flags come from
                            // the options by position, e.g. options true, false, true give Flags
                            // [true, false, true]; every matching sub-type is added, and an option
                            // value that is not a bool makes the cast throw.
                            if (category.ItemName == baseObjectSubTypes[i].BaseObjectType.Name)
                            {
                                VisibilitySubType subType = new VisibilitySubType(baseObjectSubTypes[i].BaseObjectType, category.Options.Count);
                                for (int j = 0; j < category.Options.Count; j++)
                                {
                                    subType.Flags[j] = (bool)category.Options[j].Value;
                                }
                                subTypePartList.Add(subType);
                            }
                        }
                    }
                }

                ViewVisibilityTemplate _viewTemplate = new ViewVisibilityTemplate();
                _viewTemplate.ViewName = viewName;
                // Templates loaded here carry a null view type, unlike those saved from a view.
                _viewTemplate.VisibleCategories = new ViewVisibleCategories(null, resultList, subTypePartList);

                _viewTemplates.Add(_viewTemplate);
            }
        }

        // Create new tools for view templates in toolbar and menu
        public void UpdateAllTools()
        {
            // The three menus are handled alike: a missing menu is skipped, otherwise its current
            // sub-tools are removed and one entry per template is added from the application-wide
            // list.
            PopupMenuTool popUpMenuTool = Application.MDIParent.FindToolByID(_editGuid.ToString()) as PopupMenuTool; // Edit
            if (popUpMenuTool != null)
            {
                // Tools are copied to a list first so removing sub-tools does not change the
                // collection being enumerated.
                var toolsList = popUpMenuTool.Tools.Cast<ToolBase>().ToList();
                foreach (var separatorsList in toolsList)
                {
                    Application.MDIParent.PopupToolRemoveSubTool(popUpMenuTool.Key, separatorsList.Key);
                }

                // Create toolbar and menu tools for each view template
                foreach (var viewTemplate in Application.ViewVisibilityTemplateSettings.ViewTemplates)
                {
                    ToolsData toolData = new ToolsData(viewTemplate.EditTemplateGuid);
                    InitToolData(toolData, viewTemplate);
                    Application.MDIParent.PopupToolAddSubTool(_editGuid.ToString(), toolData);
                }
            }

            popUpMenuTool = Application.MDIParent.FindToolByID(_deleteGuid.ToString()) as PopupMenuTool; // Delete
            if (popUpMenuTool != null)
            {
                var toolsList = popUpMenuTool.Tools.Cast<ToolBase>().ToList();
                foreach (var separatorsList in toolsList)
                {
                    Application.MDIParent.PopupToolRemoveSubTool(popUpMenuTool.Key, separatorsList.Key);
                }

                foreach (var viewTemplate in Application.ViewVisibilityTemplateSettings.ViewTemplates)
                {
                    ToolsData toolData = new ToolsData(viewTemplate.DeleteTemplateGuid);
                    InitToolData(toolData, viewTemplate);
                    Application.MDIParent.PopupToolAddSubTool(_deleteGuid.ToString(), toolData);
                }
            }

            popUpMenuTool = Application.MDIParent.FindToolByID(_assignGuid.ToString()) as PopupMenuTool; // Assign views to view
            if (popUpMenuTool != null)
            {
                var toolsList = popUpMenuTool.Tools.Cast<ToolBase>().ToList();
                foreach (var separatorsList in toolsList)
                {
                    Application.MDIParent.PopupToolRemoveSubTool(popUpMenuTool.Key, separatorsList.Key);
                }

                // The assign menu starts with the fixed choose-views entry, followed by the
                // templates.
                ToolsData toolData = new ToolsData(_addTemplateGuid);
                toolData.ToolType = ToolsData.TypeOfTool.PushButton;
                toolData.ToolName = Resources.Strings.strChooseViews;
                toolData.ToolTipText = toolData.ToolName;
                toolData.ToolImageIndex = 0;
                Application.MDIParent.PopupToolAddSubTool(_assignGuid.ToString(), toolData);

                foreach (var viewTemplate in Application.ViewVisibilityTemplateSettings.ViewTemplates)
                {
                    ToolsData toolAssignData = new ToolsData(viewTemplate.AssignTemplateGuid);
                    InitToolData(toolAssignData, viewTemplate);
                    Application.MDIParent.PopupToolAddSubTool(_assignGuid.ToString(), toolAssignData);
                }
            }
        }

        public void SaveToTemplate(IView activeview, Guid parenttoolid)
        {
            // Type
            Type type = null;
            // A 2D map sets BView2D and the name "2D-View:", a 3D map overrides both; any other
            // map leaves type null and the previous name in place.
            if ((activeview.ViewMap is ViewMap2D))
            {
                type = typeof(BView2D);
                _viewName = "2D-View:";
            }
            if ((activeview.ViewMap is ViewMap3D))
            {
                type = typeof(BView3D);
                _viewName = "3D-View:";
            }

            // The working categories start from the active view's current exclusions, so the page
            // opens with the view's present visibility.
            TypeList baseObjectTypes = new TypeList(activeview.ViewMap.ViewMan.ViewVisibilities.ExcludedBaseObjectTypes);
            VisibilitySubTypeList baseObjectSubTypes = new VisibilitySubTypeList(activeview.ViewMap.ViewMan.ViewVisibilities.ExcludedSubTypes);

            _viewVisibleCategories = new ViewVisibleCategories(type, baseObjectTypes, baseObjectSubTypes);

            // Open visibility template page
            ViewVisibilityTemplatePage page = new ViewVisibilityTemplatePage();
            // Only OK persists the template and rebuilds the menus; cancelling leaves config
            // untouched but keeps the working fields just set.
            if (page.ShowDialog(this) == DialogResult.OK)
            {
                SaveSettings();
                UpdateAllTools();
            }
        }

        /// <summary>
        /// Writes the working template to config under _viewName and to _viewTemplates, then
        /// persists; the config layout is the one ReadSavedTemplates reads back.
        /// </summary>
        private void SaveSettings()
        {
            // Overwrite empties the existing config entry's children and replaces the matching
            // template's categories; otherwise a new config entry and template are added.
            if (_isOverWriteAction)
            {
                GlobalConfig.ViewVisibilityTemplates.Categories[_viewName].Categories.Clear();

                var viewTemplate = _viewTemplates.Find(y => y.ViewName == _viewName);
                viewTemplate.VisibleCategories = new ViewVisibleCategories(_viewVisibleCategories);
            }
            else
            {
                // Save typelist for Templatename
                GlobalConfig.ViewVisibilityTemplates.Categories.Add(_viewName);

                ViewVisibilityTemplate _viewTemplate = new ViewVisibilityTemplate();
                _viewTemplate.ViewName = _viewName;
                _viewTemplate.VisibleCategories = new ViewVisibleCategories(_viewVisibleCategories);

                _viewTemplates.Add(_viewTemplate);
            }

            // Each excluded type becomes an option-less child named after the type.
            foreach (Type type in _viewVisibleCategories.ExcludedTypes)
            {
                GlobalConfig.ViewVisibilityTemplates.Categories[_viewName].Categories.Add(type.Name);
            }

            // Each excluded sub-type becomes a child named after its base type holding options
            // Flag0, Flag1 and so on in flag order; e.g. flags [false, true] give Flag0 = false
            // and Flag1 = true.
            foreach (VisibilitySubType subType in _viewVisibleCategories.ExcludedSubTypes)
            {
                GlobalConfig.ViewVisibilityTemplates.Categories[_viewName].Categories.Add(subType.BaseObjectType.Name);

                int index = 0;
                foreach (bool flag in subType.Flags)
                {
                    CyConfigOption flagOption = new CyConfigOption();
                    flagOption.ItemName = "Flag" + index;
                    flagOption.ValueType = CyConfigValueType.Boolean;
                    flagOption.Value = flag;
                    GlobalConfig.ViewVisibilityTemplates.Categories[_viewName].Categories[subType.BaseObjectType.Name].Options.Add(flagOption);
                    index++;
                }
            }

            GlobalConfig.ViewVisibilityTemplates.PersistChanges();
            // Reset so the next save adds a new template unless a caller sets overwrite again.
            _isOverWriteAction = false;
        }

        /// <summary>
        /// Loads the template into the working fields and shows the page in edit mode; on OK the
        /// save is forced to overwrite and the edited categories are copied back to the template,
        /// and the edit flag is cleared whether or not the user confirms.
        /// </summary>
        private void EditUsedSettings(ViewVisibilityTemplate viewTemplate)
        {
            // Open visibility template page
            ViewVisibilityTemplatePage page = new ViewVisibilityTemplatePage();
            _viewName = viewTemplate.ViewName;
            _viewVisibleCategories = new ViewVisibleCategories(viewTemplate.VisibleCategories);

            _isEditAction = true;

            if (page.ShowDialog(this) == DialogResult.OK)
            {
                _isOverWriteAction = true;
                SaveSettings();
                viewTemplate.VisibleCategories = new ViewVisibleCategories(_viewVisibleCategories);
            }

            _isEditAction = false;
        }

        /// <summary>
        /// Same button setup as CreateSubTool, but the caller adds the tool through the main
        /// window.
        /// </summary>
        private static void InitToolData(ToolsData toolData, ViewVisibilityTemplate viewTemplate)
        {
            toolData.ToolType = ToolsData.TypeOfTool.PushButton;
            toolData.ToolName = viewTemplate.ViewName;
            toolData.ToolTipText = toolData.ToolName;
            toolData.ToolImageIndex = 0;
        }

        /// <summary>
        /// Every check below compares against the same key parsed with new Guid, which throws on a
        /// key not in GUID format; a key matching nothing does nothing.
        /// </summary>
        public static void OnVisibilityItemClicked(ToolBase eventTool)
        {
            if (Application.ViewVisibilityTemplateSettings._addTemplateGuid == new Guid(eventTool.Key))
            {
                ChooseTemplateViews dlg = new ChooseTemplateViews();
                dlg.ShowDialog();
            }

            ViewVisibilityTemplate viewTemplate;
            // Edit: the template is changed, then all three menus are rebuilt to match the
            // template list.
            viewTemplate = Application.ViewVisibilityTemplateSettings.ViewTemplates.Find(delegate (ViewVisibilityTemplate y) { return y.EditTemplateGuid == new Guid(eventTool.Key); });
            if (viewTemplate != null)
            {
                Application.ViewVisibilityTemplateSettings.EditUsedSettings(viewTemplate);
                Application.ViewVisibilityTemplateSettings.UpdateAllTools();
            }

            // Assign: the active view's exclusions are replaced by the template's and visibility
            // is recomputed.
            viewTemplate = Application.ViewVisibilityTemplateSettings.ViewTemplates.Find(delegate (ViewVisibilityTemplate y) { return y.AssignTemplateGuid == new Guid(eventTool.Key); });
            if (viewTemplate != null)
            {
                Application.ActiveView.ViewMap.ViewMan.ViewVisibilities.ExcludedBaseObjectTypes.Clear();
                Application.ActiveView.ViewMap.ViewMan.ViewVisibilities.ExcludedBaseObjectTypes.AddRange(viewTemplate.VisibleCategories.ExcludedTypes);

                Application.ActiveView.ViewMap.ViewMan.ViewVisibilities.ExcludedSubTypes.Clear();
                Application.ActiveView.ViewMap.ViewMan.ViewVisibilities.ExcludedSubTypes.AddRange(viewTemplate.VisibleCategories.ExcludedSubTypes);

                Application.ActiveViewMap.ViewMan.AdjustVisibility();
            }

            // Delete needs confirmation; the template and its three menu entries are removed only
            // when its config entry exists, and config is persisted before the in-memory list
            // changes.
            viewTemplate = Application.ViewVisibilityTemplateSettings.ViewTemplates.Find(delegate (ViewVisibilityTemplate y) { return y.DeleteTemplateGuid == new Guid(eventTool.Key); });
            if (viewTemplate != null)
            {
                if (MessageBox.Show(ResourceHelper.GetString("strViewTemplateAskDelete"), ResourceHelper.GetString("strViewTemplateVisibilities"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    var configCategory = GlobalConfig.ViewVisibilityTemplates.Categories.FindCategory(viewTemplate.ViewName);
                    if (configCategory != null)
                    {
                        GlobalConfig.ViewVisibilityTemplates.Categories.Remove(configCategory);
                        GlobalConfig.ViewVisibilityTemplates.PersistChanges();
                        Application.ViewVisibilityTemplateSettings.ViewTemplates.Remove(viewTemplate);
                        
                        // Only this template's entries are removed, so the menus need no full
                        // rebuild.
                        PopupMenuTool popUpMenuTool = Application.MDIParent.FindToolByID(_editGuid.ToString()) as PopupMenuTool;
                        if (popUpMenuTool != null)
                        {
                            Application.MDIParent.PopupToolRemoveSubTool(popUpMenuTool.Key, viewTemplate.EditTemplateGuid.ToString());
                        }
                        popUpMenuTool = Application.MDIParent.FindToolByID(_deleteGuid.ToString()) as PopupMenuTool;
                        if (popUpMenuTool != null)
                        {
                            Application.MDIParent.PopupToolRemoveSubTool(popUpMenuTool.Key, viewTemplate.DeleteTemplateGuid.ToString());
                        }
                        popUpMenuTool = Application.MDIParent.FindToolByID(_assignGuid.ToString()) as PopupMenuTool;
                        if (popUpMenuTool != null)
                        {
                            Application.MDIParent.PopupToolRemoveSubTool(popUpMenuTool.Key, viewTemplate.AssignTemplateGuid.ToString());
                        }
                    }
                }
            }
        }
    }
}
