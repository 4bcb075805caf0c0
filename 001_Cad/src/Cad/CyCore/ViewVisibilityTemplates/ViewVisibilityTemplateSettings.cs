/*
 * Holds the data that ViewVisibilityTemplatePage edits, and manages the saved visibility templates
 * and their toolbar menus. ReadSavedTemplates builds viewTemplates from the global config by
 * matching stored names against the application categories. InitPopupMenu and UpdateAllTools turn
 * that list into push-button entries under three popup tools (edit, delete, assign), whose IDs are
 * kept in static fields that only InitPopupMenu sets. SaveToTemplate and EditViewTemplate fill
 * viewName and visibleCategories, show the page with this instance, and on OK write through
 * WriteToConfigFile. The static members work on Application.ViewVisibilityTemplateSettings, so
 * that instance's list and IDs are the ones that count.
 */
using System;
using System.Collections.Generic;
using Cad.CyGUI.Base;
using Cad.CyUtil;
using Cad.CyUtil.Configuration;
using Cad.CyCore.Collections;
using Cad.CyCore.Settings;
using System.Linq;
using Infragistics.Win.UltraWinToolbars;
using System.Windows.Forms;
using Cad.CyCore.PlugIn;
using Cad.MiveTro.PlugIn;
using Cad.MiveTro.Settings;
using Cad.CyCore.Resources;
using Cad.MiveTro;


namespace Cad.CyCore.ViewVisibilityTemplates
{
    /// <summary>
    /// Klasse: Settings fuer die CyDialog
    /// </summary>
    public class ViewVisibilityTemplateSettings : CyDialogData
    {
        #region Felder
        /// <summary>
        /// Name of the template being saved or edited; it is also the key of its entry in the
        /// global config.
        /// </summary>
        private string viewName = string.Empty;
        /// <summary>
        /// Starts with no view type and empty exclusion lists until SaveToTemplate or
        /// EditViewTemplate fills it.
        /// </summary>
        private ViewVisibleCategories visibleCategories = new ViewVisibleCategories(null, new TypeList(), new VisibilitySubTypeList());
        /// <summary>
        /// Set by the page on a confirmed overwrite or by EditViewTemplate; WriteToConfigFile reads
        /// it and resets it to false.
        /// </summary>
        private bool isOverWrite = false;
        /// <summary>
        /// True only while EditViewTemplate shows the page; the page then disables the name box and
        /// skips the overwrite question.
        /// </summary>
        private bool isEditAction = false;
        private List<ViewVisibilityTemplate> viewTemplates = new List<ViewVisibilityTemplate>();
        /// <summary>
        /// Static and shared by all instances; they stay Guid.Empty until InitPopupMenu stores the
        /// parent tool IDs used to look up the three popup menus.
        /// </summary>
        private static Guid editGuid;
        private static Guid deleteGuid;
        private static Guid chooseEntriesGuid;
        /// <summary>
        /// Fixed ID of the push button that opens the choose-views dialog; static methods read it
        /// through Application.ViewVisibilityTemplateSettings.
        /// </summary>
        private Guid chooseViewsGuid = new Guid("{B63DB861-B504-4648-8A35-F95C58283FCB}");
        #endregion

        #region CTOR
        /// <summary>
        /// Konstruktor
        /// </summary>
        public ViewVisibilityTemplateSettings() { }
        /// <summary>
        /// Konstruktor
        /// </summary>
        public ViewVisibilityTemplateSettings(CyDialogData source)
            : base(source)
        {
            // Copy constructor used by Clone; a source of any other settings type throws.
            ViewVisibilityTemplateSettings pSettings = source as ViewVisibilityTemplateSettings;
            if (pSettings == null)
                throw new BaseArgumentException("Parameter has not type 'ViewVisibilityTemplateSettings'.", "destination");

            // Diese Eigenschaft muss manuell geklont werden, wenn Sie eine
            // Eigenschaft mit einem der folgenden Datentypen haben:
            // Object, Record oder Collection

            viewTemplates = new List<ViewVisibilityTemplate>(pSettings.viewTemplates);
            // The template list becomes a new list over the same template objects, and the
            // categories go through ViewVisibleCategories' own copy constructor.
            visibleCategories = new ViewVisibleCategories(pSettings.visibleCategories);
            viewName = pSettings.viewName;
            isOverWrite = pSettings.isOverWrite;
            isEditAction = pSettings.isEditAction;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Der Name der neuen Ansicht
        /// </summary>
        public string ViewName
        {
            get { return viewName; }
            set { viewName = value; }
        }
        /// <summary>
        /// Der Ansichtstyp der zu speichernden Ansicht
        /// </summary>
        public ViewVisibleCategories VisibleCategories
        {
            get { return visibleCategories; }
            set { visibleCategories = value; }
        }
        /// <summary>
        /// Indikator, ob der Name der Ansicht bereits in der config-Datei vorhanden ist
        /// und ggf. ueberschrieben werden soll.
        /// </summary>
        public bool IsOverWriteAction
        {
            get { return isOverWrite; }
            set { isOverWrite = value; }
        }
        /// <summary>
        /// Indikator, ob es sich um einen Edit Aufruf handelt.
        /// </summary>
        public bool IsEditAction
        {
            get { return isEditAction; }
            set { isEditAction = value; }
        }
        /// <summary>
        /// Eine Liste aller ViewVisibilityTemplates-Eintraege, die aus der GlobalConfig ausgelesen wurden.
        /// </summary>
        public List<ViewVisibilityTemplate> ViewTemplates
        {
            get { return viewTemplates; }
            set { viewTemplates = value; }
        }
        #endregion
        #region Methoden
        /// <summary>
        /// Kopiert die Datenwerte von der aktuellen Instanz
        /// in die angegebene Zieldatensatz-Instanz.
        /// </summary>
        /// <param name="destination">Die Datensatz-Zielinstanz.</param>
        /// <remarks>
        /// Rufen Sie diese Methode auf, um die Klasse zu klonen, wenn Sie
        /// Methode in der von Ihnen abgeleiteten Klasse überschreiben müssen.
        /// Stellen Sie sicher, dass die Instanz der angegebenen Stammklasse
        /// <b>CyDialogData</b> ist und rufen Sie in Ihrer Überschreibung
        /// die Methode der Basisklasse mit einer entsprechenden Instanz auf.
        /// Nach diesem Schritt können Sie die Datenwerte des angegebenen
        /// <i>destination</i>-Parameters in Ihre abgeleitete Objektinstanz
        /// umwandeln.
        /// </remarks>
        public override void CopyValuesTo(CyDialogData destination)
        {
            // Copying onto itself returns at once; a null or wrongly typed destination throws.
            if (destination == null)
                throw new BaseArgumentNullException("destination");

            if (destination == this)
                return;

            ViewVisibilityTemplateSettings dest = destination as ViewVisibilityTemplateSettings;
            if (!(destination is ViewVisibilityTemplateSettings))
                throw new BaseArgumentException("Parameter has not type 'ViewVisibilityTemplateSettings'.", "destination");

            // Diese Eigenschaft muss manuell geklont werden, wenn Sie eine
            // Eigenschaft mit einem der folgenden Datentypen haben:
            // Object, Record oder Collection

            dest.viewTemplates = new List<ViewVisibilityTemplate>(viewTemplates);
            // Same field set as the copy constructor, so both stay in step when a field is added.
            dest.viewName = viewName;
            dest.visibleCategories = new ViewVisibleCategories(visibleCategories);
            dest.isOverWrite = isOverWrite;
            dest.isEditAction = isEditAction;
        }

        /// <summary>
        /// Gibt eine geklonte Instanz des Objekts zurück.
        /// </summary>
        /// <returns>Die geklonte Instanz.</returns>
        /// <remarks>
        /// Rufen Sie diese Methode auf, wenn Sie ein neues, eigenständiges
        /// Klon-Datenobjekt benötigen.
        /// </remarks>
        public override object Clone()
        {
            // Cloning delegates to the copy constructor.
            return new ViewVisibilityTemplateSettings(this);
        }

        /// <summary>
        /// True when the key belongs to any sub-tool built from a template (edit, delete or assign)
        /// or to the choose-views button. Example: the AssignTemplateGuid of any listed template
        /// gives true, while an unrelated toolbar key gives false.
        /// </summary>
        public static bool IsActiveTool(Guid key)
        {
            return Application.ViewVisibilityTemplateSettings.ViewTemplates.Any(a => a.EditTemplateGuid == key || a.DeleteTemplateGuid == key || a.AssignTemplateGuid == key) || Application.ViewVisibilityTemplateSettings.chooseViewsGuid == key;
        }

        /// <summary>
        /// Wandelt alle vorhanden Templates in PopupTools um
        /// </summary>
        /// <param name="editTool">MenuItem für die Überprüfung der Ansicht auf valide Einstellungen</param>
        /// <param name="deleteTool">MenuItem für ein ausgewähltes Template löschen</param>
        /// <param name="assignTool">MenuItem für die Anwendung auf eine Ansicht</param>
        public void InitPopupMenu(ToolsData editTool, ToolsData deleteTool, ToolsData assignTool)
        {
            // The parent IDs are kept statically so UpdateAllTools and the delete branch of
            // OnVisibilityItemClicked can find these menus again later.
            editGuid = editTool.ToolID;
            deleteGuid = deleteTool.ToolID;
            chooseEntriesGuid = assignTool.ToolID;

            // With no templates, each menu gets one placeholder entry. The placeholder is not
            // added to viewTemplates, so clicking it matches no template in
            // OnVisibilityItemClicked.
            if (viewTemplates.Count == 0)
            {
                var placeholder = new ViewVisibilityTemplate() { ViewName = "stick" };

                CreatePopupTool(placeholder, placeholder.EditTemplateGuid, editTool);
                CreatePopupTool(placeholder, placeholder.DeleteTemplateGuid, deleteTool);
                CreatePopupTool(placeholder, placeholder.AssignTemplateGuid, assignTool);
            }
            else
            {
                foreach (var item in viewTemplates)
	            {
                    CreatePopupTool(item, item.EditTemplateGuid, editTool);
                    CreatePopupTool(item, item.DeleteTemplateGuid, deleteTool);
                    CreatePopupTool(item, item.AssignTemplateGuid, assignTool);
	            }
            }
        }

        /// <summary>
        /// Liest alle vorhandene Templates ein
        /// </summary>
        public void ReadSavedTemplates()
        {
            // Full type and subtype lists used to turn the names stored in config back into Type
            // objects; stored names with no match are dropped.
            TypeList allCategories = Application.Categories.CreateTypeList();
            VisibilitySubTypeList allSubCategories = Application.Categories.CreateSubTypeList();

            // Cleared first so that reading again does not duplicate templates.
            viewTemplates.Clear();

            foreach (CyConfigCategory viewTemplate in GlobalConfig.ViewVisibilityTemplates.Categories)
            {
                string nameOfView = viewTemplate.ItemName;
                TypeList templateCategories = new TypeList();
                VisibilitySubTypeList templateSubCategories = new VisibilitySubTypeList();
                foreach (CyConfigCategory category in viewTemplate.Categories)
                {

                    // A stored entry without options is an excluded type. One with options is an
                    // excluded subtype whose options are its flags in order, as WriteToConfigFile
                    // writes them (Flag0, Flag1, …).
                    if(category.Options.Count == 0)
                    {
                        for (int i = 0; i < allCategories.Count; i++)
                        {
                            if (category.ItemName == allCategories[i].Name)
                            {
                                templateCategories.Add(allCategories[i]);
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < allSubCategories.Count; i++)
                        {
                            if (category.ItemName == allSubCategories[i].BaseObjectType.Name)
                            {
                                // The flag count comes from the stored options, not from the
                                // application's subtype. Each option value is cast to bool,
                                // matching the Boolean type WriteToConfigFile gives it.
                                VisibilitySubType subType = new VisibilitySubType(allSubCategories[i].BaseObjectType, category.Options.Count);
                                for (int j = 0; j < category.Options.Count; j++)
	                            {
                                    subType.Flags[j] = (bool)category.Options[j].Value;
	                            }
                                templateSubCategories.Add(subType);
                            }
                        }
                    }
                }
                ViewVisibilityTemplate template = new ViewVisibilityTemplate();
                template.ViewName = nameOfView;
                // Templates read from config carry no view type, unlike those built in
                // SaveToTemplate.
                template.VisibleCategories = new ViewVisibleCategories(null, templateCategories, templateSubCategories);
                
                viewTemplates.Add(template);
            }
        }

        /// <summary>
        /// Liest alle Templates nach Änderungen neu ein
        /// </summary>
        public void UpdateAllTools()
        {
            // Each of the three menus is found by its stored ID; if found, it is emptied and
            // refilled with one entry per template. A menu that is not found is skipped.
            PopupMenuTool edit = Application.MDIParent.FindMainToolbarToolById(editGuid.ToString()) as PopupMenuTool;
            if (edit != null)
            {
                ClearPopupTool(edit);

                foreach (var template in Application.ViewVisibilityTemplateSettings.ViewTemplates)
                {
                    var subTool = new ToolsData(template.EditTemplateGuid);
                    CreateAndCopyStandardValues(subTool, template);
                    Application.MDIParent.PopupToolAddSubTool(editGuid.ToString(), subTool);
                }
            }
            PopupMenuTool delete = Application.MDIParent.FindMainToolbarToolById(deleteGuid.ToString()) as PopupMenuTool;
            if (delete != null)
            {
                ClearPopupTool(delete);

                foreach (var template in Application.ViewVisibilityTemplateSettings.ViewTemplates)
                {
                    var subTool = new ToolsData(template.DeleteTemplateGuid);
                    CreateAndCopyStandardValues(subTool, template);
                    Application.MDIParent.PopupToolAddSubTool(deleteGuid.ToString(), subTool);
                }
            }
            PopupMenuTool choose = Application.MDIParent.FindMainToolbarToolById(chooseEntriesGuid.ToString()) as PopupMenuTool;
            if (choose != null)
            {
                ClearPopupTool(choose);

                // The choose-views button is added first, so it sits above the template entries in
                // the assign menu.
                var chooseViewsTool = new ToolsData(chooseViewsGuid);
                chooseViewsTool.ToolType = ToolsData.TypeOfTool.PushButton;
                chooseViewsTool.ToolName = Resources.Strings.strChooseViews;
                chooseViewsTool.ToolTipText = chooseViewsTool.ToolName;
                chooseViewsTool.ToolImageIndex = 0;
                Application.MDIParent.PopupToolAddSubTool(chooseEntriesGuid.ToString(), chooseViewsTool);

                foreach (var template in Application.ViewVisibilityTemplateSettings.ViewTemplates)
                {
                    var subTool = new ToolsData(template.AssignTemplateGuid);
                    CreateAndCopyStandardValues(subTool, template);
                    Application.MDIParent.PopupToolAddSubTool(chooseEntriesGuid.ToString(), subTool);
                }
            }
        }

        /// <summary>
        /// Speichert eine Ansicht als Template
        /// </summary>
        /// <param name="activeview">Die aktive Ansicht, deren Einstellungen verwendet werden</param>
        /// <param name="parenttoolid">Die Guid des Tools, von welchem diese Aktion aufgerufen wurde</param>
        public void SaveToTemplate(IView activeview, Guid parenttoolid)
        {
            //Bestimme die Ansichtsart:
            Type viewVisibility = null;
            // The two checks are independent: a 2D map gives BView2D and a 3D map BView3D, with
            // its prefix as the initial name shown in the page. If neither matches, viewVisibility
            // stays null and viewName keeps its previous value.
            if ((activeview.ViewMap as ViewMap2D) != null)
            {
                viewVisibility = typeof(BView2D);
                viewName = "2D-View:";
            }
            if ((activeview.ViewMap as ViewMap3D) != null)
            {
                viewVisibility = typeof(BView3D);
                viewName = "3D-View:";
            }

            //Erstelle die viewVisibility ViewVisibleCategorie aus den Ausgeblendeten Visibilities der aktiven View
            TypeList exclBaseObjTypes = new TypeList(activeview.ViewMap.ViewMan.ViewVisibilities.ExcludedBaseObjectTypes);
            // The new template starts from the active view's current excluded types and subtypes.
            VisibilitySubTypeList exclSubTypes = new VisibilitySubTypeList(activeview.ViewMap.ViewMan.ViewVisibilities.ExcludedSubTypes);

            visibleCategories = new ViewVisibleCategories(viewVisibility, exclBaseObjTypes, exclSubTypes);
            // The page works on this instance's name and categories; only on OK are they written
            // to config and the menus rebuilt.
            var pDlg = new ViewVisibilityTemplatePage();
            // Dialog im dialoggebundenen Modus ausführen und Datenräume austauschen
            if (pDlg.ShowDialog(this) == DialogResult.OK)
            {
                WriteToConfigFile();
                UpdateAllTools();
            }
        }

        /// <summary>
        /// Event, das aufgerufen wird, wenn einer der PopupTools angeklickt wird
        /// </summary>
        /// <param name="eventTool">Das Tool, welches aufgerufen wurde</param>
        public static void OnVisibilityItemClicked(ToolBase eventTool)
        {
            //Toolbutton, um gesamten Dialog aufzurufen
            if (Application.ViewVisibilityTemplateSettings.chooseViewsGuid == new Guid(eventTool.Key))
            {
                // Opens the dialog covering all templates; the template checks below still run for
                // the same key.
                new ChooseTemplateViews().ShowDialog();
            }
            // Template wurde in den Editiermodus gesetzt
            var edit = Application.ViewVisibilityTemplateSettings.ViewTemplates.Find(a => a.EditTemplateGuid == new Guid(eventTool.Key));
            if (edit != null)
            {
                // After editing, every menu is rebuilt so the entries reflect the saved template.
                Application.ViewVisibilityTemplateSettings.EditViewTemplate(edit);
                Application.ViewVisibilityTemplateSettings.UpdateAllTools();
            }
            // Template wurde der aktuellen Ansicht zugewiesen
            var assign = Application.ViewVisibilityTemplateSettings.ViewTemplates.Find(a => a.AssignTemplateGuid == new Guid(eventTool.Key));
            if (assign != null)
            {
                // Assigning replaces the active view's exclusions: both lists are cleared before
                // the template's entries are added, and AdjustVisibility then applies them to the
                // view.
                Application.ActiveView.ViewMap.ViewMan.ViewVisibilities.ExcludedBaseObjectTypes.Clear();
                Application.ActiveView.ViewMap.ViewMan.ViewVisibilities.ExcludedBaseObjectTypes.AddRange(assign.VisibleCategories.ExcludedTypes);
                Application.ActiveView.ViewMap.ViewMan.ViewVisibilities.ExcludedSubTypes.Clear();
                Application.ActiveView.ViewMap.ViewMan.ViewVisibilities.ExcludedSubTypes.AddRange(assign.VisibleCategories.ExcludedSubTypes);
                Application.ActiveViewMap.ViewMan.AdjustVisibility();
            }
            // Der Nutzer moechte das Template loeschen
            var delete = Application.ViewVisibilityTemplateSettings.ViewTemplates.Find(a => a.DeleteTemplateGuid == new Guid(eventTool.Key));
            if (delete != null)
            {
                // The template name fills the placeholder of the confirm text. Removal only
                // happens if the config entry exists: it is removed and persisted first, then the
                // in-memory template, then its sub-tool in each of the three menus.
                if (MessageBox.Show(string.Format(ResourceHelper.GetString("strViewTemplateAskDelete"), delete.ViewName), ResourceHelper.GetString("strViewTemplateVisibilities"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    var templateEntry = GlobalConfig.ViewVisibilityTemplates.Categories.FindCategory(delete.ViewName);
                    if (templateEntry != null)
                    {
                        GlobalConfig.ViewVisibilityTemplates.Categories.Remove(templateEntry);
                        GlobalConfig.ViewVisibilityTemplates.PersistChanges();

                        Application.ViewVisibilityTemplateSettings.ViewTemplates.Remove(delete);

                        PopupMenuTool editMenu = Application.MDIParent.FindMainToolbarToolById(editGuid.ToString()) as PopupMenuTool;
                        if (editMenu != null)
                            Application.MDIParent.PopupToolRemoveSubTool(editMenu.Key, delete.EditTemplateGuid.ToString());

                        PopupMenuTool deleteMenu = Application.MDIParent.FindMainToolbarToolById(deleteGuid.ToString()) as PopupMenuTool;
                        if (deleteMenu != null)
                            Application.MDIParent.PopupToolRemoveSubTool(deleteMenu.Key, delete.DeleteTemplateGuid.ToString());

                        PopupMenuTool assignMenu = Application.MDIParent.FindMainToolbarToolById(chooseEntriesGuid.ToString()) as PopupMenuTool;
                        if (assignMenu != null)
                            Application.MDIParent.PopupToolRemoveSubTool(assignMenu.Key, delete.AssignTemplateGuid.ToString());
                    }
                }
            }

        }
        #endregion
        #region private Methoden
        /// <summary>
        /// Trägt alle neuen oder veränderten Einträge ein. Bei isOverwrite = true werden alle aktuellen Templateeinträge gelöscht
        /// </summary>
        private void WriteToConfigFile()
        {
            // An overwrite empties the existing config entry and replaces the categories of the
            // in-memory template with the same name. Otherwise a new config entry and a new
            // template are added.
            if (isOverWrite == true)
            {
                GlobalConfig.ViewVisibilityTemplates.Categories[viewName].Categories.Clear();
                var item = viewTemplates.Find(a => a.ViewName == viewName);
                item.VisibleCategories = new ViewVisibleCategories(visibleCategories);
            }
            else
            {
                GlobalConfig.ViewVisibilityTemplates.Categories.Add(viewName);
                ViewVisibilityTemplate template = new ViewVisibilityTemplate();
                template.ViewName = viewName;
                template.VisibleCategories = new ViewVisibleCategories(visibleCategories);
                viewTemplates.Add(template);
            }

            // Excluded types are written as child entries without options, the form
            // ReadSavedTemplates reads back as plain types.
            foreach (Type item in visibleCategories.ExcludedTypes)
            {
                GlobalConfig.ViewVisibilityTemplates.Categories[viewName].Categories.Add(item.Name);
            }

            foreach (VisibilitySubType item in visibleCategories.ExcludedSubTypes)
            {
                // Each subtype becomes a child named after its base type, with one Boolean option
                // per flag. Example: flags [true, false] give Flag0 = true and Flag1 = false.
                GlobalConfig.ViewVisibilityTemplates.Categories[viewName].Categories.Add(item.BaseObjectType.Name);
                int i = 0;
                foreach (bool flag in item.Flags)
                {
                    CyConfigOption option = new CyConfigOption();
                    option.ItemName = "Flag" + i.ToString();
                    option.ValueType = CyConfigValueType.Boolean;
                    option.Value = flag;
                    GlobalConfig.ViewVisibilityTemplates.Categories[viewName].Categories[item.BaseObjectType.Name].Options.Add(option);
                    i++;
                }
            }
            // Changes are persisted once at the end, and the overwrite flag is reset so the next
            // save adds an entry by default.
            GlobalConfig.ViewVisibilityTemplates.PersistChanges();
            isOverWrite = false;
        }

        #region Tools und deren Subtools erstellen

        /// <summary>
        /// Builds a push-button sub-tool captioned and tooltipped with the template name and adds
        /// it to the parent's SubOrHowTools; InitPopupMenu uses it before the menus exist in the
        /// toolbar.
        /// </summary>
        private static void CreatePopupTool(ViewVisibilityTemplate item, Guid toolId, ToolsData tool)
        {
            var subTool = new ToolsData(toolId);
            subTool.ToolType = ToolsData.TypeOfTool.PushButton;
            subTool.ToolName = item.ViewName;
            subTool.ToolTipText = subTool.ToolName;
            subTool.ToolImageIndex = 0;
            tool.SubOrHowTools.Add(subTool);
        }

        /// <summary>
        /// Sets the same captions as CreatePopupTool but does not add the tool; UpdateAllTools adds
        /// it through MDIParent.
        /// </summary>
        private static void CreateAndCopyStandardValues(ToolsData subTool, ViewVisibilityTemplate template)
        {
            subTool.ToolType = ToolsData.TypeOfTool.PushButton;
            subTool.ToolName = template.ViewName;
            subTool.ToolTipText = subTool.ToolName;
            subTool.ToolImageIndex = 0;
        }

        /// <summary>
        /// Entferne alle Unterelemente aus den PopupTools
        /// </summary>
        /// <param name="tool"></param>
        private static void ClearPopupTool(PopupMenuTool tool)
        {
            // Sub-tools are first copied into a list, so the loop does not enumerate tool.Tools
            // while entries are being removed from the popup.
            var toRemove = tool.Tools.Cast<ToolBase>().ToList();
            foreach (ToolBase item in toRemove)
            {
                Application.MDIParent.PopupToolRemoveSubTool(tool.Key, item.Key);
            }
        }
        #endregion

        #region Dialoge aufrufen

        /// <summary>
        /// Öffnet den Dialog zum bearbeiten eines Templates
        /// </summary>
        /// <param name="vvt"></param>
        private void EditViewTemplate(ViewVisibilityTemplate vvt)
        {
            // Loads the template's name and a copy of its categories into this instance and marks
            // the dialog as an edit. On OK the save is forced to overwrite and the template's
            // categories are replaced. The edit mark is reset whatever the result.
            var pDlg = new ViewVisibilityTemplatePage();
            viewName = vvt.ViewName;
            visibleCategories = new ViewVisibleCategories(vvt.VisibleCategories);
            IsEditAction = true;
            if (pDlg.ShowDialog(this) == DialogResult.OK)
            {
                IsOverWriteAction = true;
                WriteToConfigFile();
                vvt.VisibleCategories = new ViewVisibleCategories(visibleCategories);
            }
            IsEditAction = false;
        }

        #endregion
        #endregion
    }
}
