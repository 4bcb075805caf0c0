/*
 * Serves as the program-wide static hub for the open documents, the settings objects, the
 * registries that plug-ins and the core fill at startup, and the forwarding of UI requests to the
 * main window. Most UI calls check whether an IMDIParent has been set and do nothing (or return
 * null, an empty string or -1) when it is missing. Startup needs an order: MDIParent must be set
 * once, Initialize must build the settings before RegisterAppMessage or ReadGlobalDefaults touch
 * them, and InitializeCoreTools and ReadGlobalDefaults call the main window directly. The MDI
 * child and parent event handlers keep currentDocument in step with the active view, raise
 * DocumentManager events and decide whether a close may proceed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;

using Brivelin.CyUtil;
using Brivelin.CyUtil.IO;
using Brivelin.CyUtil.Collections;
using Brivelin.CyMath;
using Brivelin.CyUtil.Serialization;
using Brivelin.CyUtil.Threading;

using Brivelin.CyGUI.Base;
using Brivelin.CyGUI.Drawing;

using Brivelin.CyCore.Collections;
using Brivelin.CyCore.Graphics2D;
using Brivelin.CyCore.Graphics3D;
using Brivelin.CyCore.Editing;
using Brivelin.CyCore.Guides;
using Brivelin.CyCore.Sections;
using Brivelin.CyCore.Serialization;
using Brivelin.CyCore.Text;
using Brivelin.CyCore.Measurement;
using Brivelin.CyCore.Settings;
using Brivelin.CyCore.Printing;
using Brivelin.CyCore.PlugIn;
using Brivelin.CyCore.Tools;
using Brivelin.CyCore.V2D;
using Brivelin.CyCore.ViewVisibilityTemplates;
using Brivelin.CyCore.Measuring;
using Brivelin.CyCore.Editing.Wizards;
using Brivelin.CyCore.Resources;


namespace Brivelin.CyCore
// ####################################################
// Application
// --------------------------------------------------------
{
  /// <summary>
  /// Only static members; the activation and closing handlers, the settings handlers and the
  /// registries all share the static fields below.
  /// </summary>
  public sealed class Application
  // ********************
  {
    /// <summary>
    /// A private constructor prevents instances, so all access goes through the static members.
    /// </summary>
    private Application() {}

    // ===============================================================================================

    // ==============
    // Static members
    // ==============

    static readonly   IDocumentManager          docManager            = new DocumentManager();
    /// <summary>
    /// Open documents, typed as Document when enumerated; some loops skip null entries, and
    /// ActiveDocument returns null when the list is empty.
    /// </summary>
    static readonly   ArrayList                 docList               = new ArrayList();
    /// <summary>
    /// Filled by RegisterBasePropertiesObject, which adds without a duplicate check.
    /// </summary>
    static readonly   BasePropertiesCollection  baseProps             = new BasePropertiesCollection();
    /// <summary>
    /// Fixed identifier returned by AppGuid.
    /// </summary>
    static readonly   Guid                      appGuid               = new Guid("{E0F331B8-49D4-40a5-9260-C1D813E82CE9}");
    /// <summary>
    /// Main window. The MDIParent setter accepts it only once; every forwarding method tests it for
    /// null first.
    /// </summary>
    static            IMDIParent                mdiParent;
    static readonly   DalraVelHost              plugInHost            = new DalraVelHost();
    /// <summary>
    /// Object categories, filled by both RegisterBaseObjectType overloads and looked up by
    /// GetRegisteredBaseObjectName.
    /// </summary>
    static readonly   Categories                categories            = new Categories();
    /// <summary>
    /// Types registered with isVisible false; Initialize sets IsUnique on this list.
    /// </summary>
    static readonly   TypeList                  invisibleTypes        = new TypeList();
    /// <summary>
    /// Maps an internal object type to its parent type, for example BMeasureLine to BMeasure.
    /// Duplicate keys are rejected on registration.
    /// </summary>
    static readonly   BaseDictionary<Type,Type> internalDict          = new BaseDictionary<Type,Type>();
    /// <summary>
    /// Snapshot of the common settings. Settings_Common_UpdateDialog compares against it to detect
    /// which display flags changed.
    /// </summary>
    static readonly   CommonSettings            vssCommon             = new CommonSettings();
    
    /// <summary>
    /// Null until Initialize runs. DefaultLengthUnit, RegisterAppMessage and ReadGlobalDefaults
    /// dereference it.
    /// </summary>
    static AppSettings                          vssApp;
    static VisuSettings                         vssVisu;
    /// <summary>
    /// Provides the save handler and the popup menus that InitializeViewVisibilityTemplates wires
    /// up.
    /// </summary>
    static ViewVisibilityTemplateSettings       vssViewVisibilityTemplate;
    /// <summary>
    /// Created in ReadGlobalDefaults and replaced with a new instance each time the grid settings
    /// are applied.
    /// </summary>
    static V2DGridRadial                        radialGrid;
    /// <summary>
    /// Tool type to localized name, filled by RegisterOptionsControlTool; a type can be registered
    /// only once.
    /// </summary>
    static readonly   BaseDictionary<Type,string>  optionsControlTools   = new BaseDictionary<Type,string>();
    /// <summary>
    /// Created with an initial capacity of 4. RegisterEditToolsData rejects duplicates and empty
    /// type filters.
    /// </summary>
    static readonly   BaseList<EditToolsData>      registeredEditTools   = new BaseList<EditToolsData>(4);
    /// <summary>
    /// Identifier to localized text; each entry also gets a default state in the application
    /// message settings.
    /// </summary>
    static readonly   BaseDictionary<string,string> appMessages          = new BaseDictionary<string,string>();
    static readonly   BaseDictionary<Type, int>    baseObjectLimits      = new BaseDictionary<Type, int>();
    /// <summary>
    /// Clone of the unit settings taken in ReadGlobalDefaults. It lets Settings_Unit_UpdateDialog
    /// skip its own copy and holds the last applied values.
    /// </summary>
    static UnitSettings                         defaultUnits;
    static readonly   BaseObjectCollList        copyBuffer            = new BaseObjectCollList();
    /// <summary>
    /// The view-template edit tool, held in a field after InitializeViewVisibilityTemplates builds
    /// it.
    /// </summary>
    static ToolsData                            viewVisibilityTemplateTool;
    /// <summary>
    /// Checked and stopped by OnMdiParentClosing before the program exits.
    /// </summary>
    static readonly   ThreadController          threadController      = new ThreadController();
    /// <summary>
    /// Created on demand by InitToolOptionsWindow and reset to null by the Closed handler, so a
    /// non-null value means a window exists.
    /// </summary>
    static            ToolOptionsWindow         toolOptionsWindow;
    /// <summary>
    /// Document of the last activated view. OnMdiChildActivate sets it and OnMdiChildClosed clears
    /// it when no visible view remains; ActiveDocument checks it first.
    /// </summary>
    static            Document                  currentDocument;

    /// <summary>
    /// Holds the core tool images. The indices returned by Images.Add become the ToolImageIndex
    /// values in InitializeCoreTools.
    /// </summary>
    static readonly ImageList                   imlPlugIns            = new ImageList();

    public static Guid AppGuid
    { get { return appGuid; } }

    public static IDocumentManager DocManager
    { get { return docManager; } }

    public static ArrayList DocList
    { get { return docList; } }

    public static BaseObjectCollList CopyBuffer
    { get { return copyBuffer; } }

    public static BasePropertiesCollection BaseProps
    { get { return baseProps; } }

    public static Categories Categories
    { get { return categories; } }

    public static BaseDictionary<Type, Type> InternalDict
    { get { return internalDict; } }

    /// <summary>
    /// Set-once reference to the main window; all UI forwarding depends on it.
    /// </summary>
    public static IMDIParent MDIParent
    {
      get { return mdiParent; }
      set
      {
        // A second assignment throws even if the value is the same; assigning null while unset
        // leaves it open for a later assignment.
        if (mdiParent != null)
          throw new BaseInvalidOperationException(string.Format(Strings.strExcAlreadySet, "Application.MDIParent"));
        mdiParent = value;
      }
    }

    /// <summary>
    /// The "as" casts give null when the main window does not implement IWin32Window or derive from
    /// Form.
    /// </summary>
    public static IWin32Window MDIWindow
    { get { return mdiParent as IWin32Window; } }

    public static Form MDIForm
    { get { return mdiParent as Form; } }

    public static DalraVelHost PlugInHost
    { get { return plugInHost; } }

    /// <summary>
    /// Returns the active MDI child when it is an IView. It gives null with no main window, no
    /// Form, no active child, or a child that is not a view.
    /// </summary>
    public static IView ActiveView
    {
      get
      {
        if (mdiParent == null)
          return null;
        Form mdiForm = MDIForm;
        if (mdiForm == null)
          return null;
        return mdiForm.ActiveMdiChild as IView;
      }
    }

    /// <summary>
    /// Each of these steps one level from ActiveView and passes null through, so callers need only
    /// one null check.
    /// </summary>
    public static IViewMap ActiveViewMap
    {
      get
      {
        var iv = ActiveView;
        if (iv == null)
          return null;
        return iv.ViewMap;
      }
    }

    public static ViewMan ActiveViewMan
    {
      get
      {
        IViewMap ivm = ActiveViewMap;
        if (ivm == null)
          return null;
        return ivm.ViewMan;
      }
    }

    public static BFoil ActiveFoil
    {
      get
      {
        var ivm = ActiveViewMap;
        if (ivm == null)
          return null;
        return ivm.ActiveFoil;
      }
    }

    /// <summary>
    /// Lookup order: the stored currentDocument, then null if no documents are open, then the
    /// active view's document. The stored document can therefore win even when another view has
    /// focus.
    /// </summary>
    public static Document ActiveDocument
    {
      get
      {
        if (currentDocument != null)
          return currentDocument;
        if (docList.Count == 0)
          return null;
        var activeView = ActiveView;
        if (activeView == null)
          return null;
        return activeView.Document;
      }
    }

    /// <summary>
    /// Without a main window the getter returns an empty string and the setter discards the value;
    /// StatusbarCoord follows the same rule.
    /// </summary>
    public static string StatusbarText
    {
      get
      {
        if (mdiParent == null)
          return "";
        return mdiParent.StatusText;
      }
      set
      {
        if (mdiParent == null)
          return;
        mdiParent.StatusText = value;
      }
    }

    public static string StatusbarCoord
    {
      get
      {
        if (mdiParent == null)
          return "";
        return mdiParent.StatusCoord;
      }
      set
      {
        if (mdiParent == null)
          return;
        mdiParent.StatusCoord = value;
      }
    }

    public static PrintDocument PrintDocument
    {
      get
      {
        if (mdiParent == null)
          return null;
        return mdiParent.PrintDocument;
      }
    }

    /// <summary>
    /// Returns false when no main window or no print document exists, instead of throwing.
    /// </summary>
    public static bool IsPrinting
    {
      get
      {
        if (MDIParent == null || MDIParent.PrintDocument == null)
          return false;
        return (MDIParent.PrintDocument.IsPrinting);
      }
    }

    public static BaseDictionary<Type, string> OptionsControlTools
    { get { return optionsControlTools; } }

    public static BaseList<EditToolsData> RegisteredEditTools
    { get { return registeredEditTools; } }

    public static BaseDictionary<string,string> AppMessages
    { get { return appMessages; } }

    public static BaseDictionary<Type, int> BaseObjectLimits
    { get { return baseObjectLimits; } }

    public static AppSettings Settings
    { get { return vssApp; } }

    public static VisuSettings VisuSettings
    { get { return vssVisu; } }

    public static ViewVisibilityTemplateSettings ViewVisibilityTemplateSettings
    { get { return vssViewVisibilityTemplate; } }

    public static V2DGridRadial RadialGrid
    { get { return radialGrid; } }

    /// <summary>
    /// Takes the entry at index 1 of the units configured in the application settings, or of
    /// GlobalConfig.Units when the settings have no unit list. Any exception is logged and the
    /// property then returns null.
    /// </summary>
    public static Unit DefaultLengthUnit
    {
      get
      {
        try
        {
          Unit res;
          if (vssApp.Unit != null && vssApp.Unit.Units != null && vssApp.Unit.Units.Length >= 1)
            res = vssApp.Unit.Units[1];
          else
            res = GlobalConfig.Units[1];
          return res;
        }
        catch (Exception ex)
        { Logging.Log(null, "Application.DefaultLengthUnit", ex); }
        return null;
      }
    }


    public static ThreadController ThreadController
    { get { return threadController; } }


    // ===============================================================================================

    // =============
    // Initialization
    // =============

    // -------------
    public static void Initialize()
    // -------------
    {
      // Initialize settings
      vssApp  = new AppSettings();
      // The settings objects are created here, before anything reads them; RegisterAppMessage and
      // ReadGlobalDefaults assume this has run.
      vssVisu = new VisuSettings();
      vssViewVisibilityTemplate = new ViewVisibilityTemplateSettings();
      RegisterGlobalTextVariables();

      // Makes ToolPlaceObject the tool type for the unspecified file category.
      ToolPlaceObject.SpecializedToolTypes[FileTypeCategory.Unspecified] = typeof(ToolPlaceObject);
      // RegisterOptionsControlTool rejects duplicates, so a second Initialize call throws here.
      RegisterOptionsControlTool(typeof(ToolPlaceSymbol),  Strings.strToolPlaceSymbolDescription);
      RegisterOptionsControlTool(typeof(ToolPlaceObject),  Strings.strToolPlaceObjectDescription);
      invisibleTypes.IsUnique = true;
    }

    public static void InitializeCoreTools()
    {
      // All core tool images share this 32-bit list; the index each Add call returns is stored in
      // a tool's ToolImageIndex.
      imlPlugIns.ColorDepth = ColorDepth.Depth32Bit;
      imlPlugIns.TransparentColor = Color.Transparent;
      // A single category image index is used for all three wizard entries, so they appear under
      // one modification toolbar category.
      int imgIdxModificationToolbar  = imlPlugIns.Images.Add(ResourceHelper.LoadBitmap("btnEditingToolbar"), Color.Transparent);

      // Create 'Wizard'-Buttons for Modification Toolbar
      int imgIdxSelectionWizard = imlPlugIns.Images.Add(ResourceHelper.LoadBitmap("btnSelectWizard"), Color.Transparent);
      int imgIdxDeleteWizard = imlPlugIns.Images.Add(ResourceHelper.LoadBitmap("btnDeleteWizard"), Color.Transparent);
      int imgIdxCloseViewsWizard = imlPlugIns.Images.Add(ResourceHelper.LoadBitmap("btnCloseViewsWizard"), Color.Transparent);
      // -------------------------------------
      // Selection Wizard
      // -------------
      ToolsData toolsData = new ToolsData(ResourceHelper.GetGuid("SelectWizard"));
      // Each wizard is a push button whose tooltip equals its localized name and whose click
      // handler is the wizard's static entry method.
      toolsData.ToolType = ToolsData.TypeOfTool.PushButton;
      toolsData.ToolName = Strings.strEditingSelectWizard;
      toolsData.ToolTipText = toolsData.ToolName;
      toolsData.ToolImageIndex = imgIdxSelectionWizard;
      toolsData.ToolClickHandler = Editing.Wizards.SelectWizard.OnSelectWizard;
      // Add this tool to 'ModificationToolbar'-Tools and to the application ribbon
      Application.ModificationToolbarAddTool(Strings.strEditingToolbar, imgIdxModificationToolbar, imlPlugIns, toolsData, ApplicationRibbonTabs.None, "");
      Application.RibbonTabAddExistingTool(toolsData.ToolID.ToString(), ApplicationRibbonTabs.RibbonEdit.ToString(), EditRibbonGroups.EditWizards.ToString());

      // -------------------------------------
      // Delete Wizard
      // -------------
      toolsData = new ToolsData(ResourceHelper.GetGuid("DeleteWizard"));
      toolsData.ToolType = ToolsData.TypeOfTool.PushButton;
      toolsData.ToolName = Strings.strEditingDeleteWizard;
      toolsData.ToolTipText = toolsData.ToolName;
      toolsData.ToolImageIndex = imgIdxDeleteWizard;
      toolsData.ToolClickHandler = Editing.Wizards.DeleteWizard.OnDeleteWizard;
      // Add this tool to 'ModificationToolbar'-Tools and to the application ribbon
      Application.ModificationToolbarAddTool(Strings.strEditingToolbar, imgIdxModificationToolbar, imlPlugIns, toolsData, ApplicationRibbonTabs.None, "");
      Application.RibbonTabAddExistingTool(toolsData.ToolID.ToString(), ApplicationRibbonTabs.RibbonEdit.ToString(), EditRibbonGroups.EditWizards.ToString());

      // -------------------------------------
      // CloseViews Wizard
      // -------------
      toolsData = new ToolsData(ResourceHelper.GetGuid("CloseViewsWizard"));
      toolsData.ToolType = ToolsData.TypeOfTool.PushButton;
      toolsData.ToolName = Strings.strEditingCloseViewsWizard;
      toolsData.ToolTipText = toolsData.ToolName;
      toolsData.ToolImageIndex = imgIdxCloseViewsWizard;
      toolsData.ToolClickHandler = Editing.Wizards.CloseViewsWizard.OnCloseViewsWizard;
      // Add this tool to 'ModificationToolbar'-Tools and to the application ribbon
      Application.ModificationToolbarAddTool(Strings.strEditingToolbar, imgIdxModificationToolbar, imlPlugIns, toolsData, ApplicationRibbonTabs.None, "");
      Application.RibbonTabAddExistingTool(toolsData.ToolID.ToString(), ApplicationRibbonTabs.RibbonEdit.ToString(), EditRibbonGroups.EditWizards.ToString());

      // Create the tool that initiates creation of a new 2D-view (has to be created directly as we use the one ImageList 'imgTools' for all tools)
      toolsData = new ToolsData(ResourceHelper.GetGuid("CreateGraphicsView"));
      toolsData.ToolType = ToolsData.TypeOfTool.PushButton;
      toolsData.ToolName = Strings.strCreateGraphicsView;
      toolsData.ToolTipText = toolsData.ToolName;
      // Index -1 because the button image is passed to ToolbarAddTool as its own list, not taken
      // from imlPlugIns.
      toolsData.ToolImageIndex = -1;
      // The click handler is bound to the document manager's view factory.
      toolsData.ToolClickHandler = docManager.NewGraphicsView;

      List<Image> imgList = new List<Image>(); imgList.Add(ResourceHelper.LoadBitmap("imgCreateGraphicsView"));
      // Calls mdiParent directly, not through the null-checking wrappers, so InitializeCoreTools
      // needs the main window to be set.
      mdiParent.ToolbarAddTool(ApplicationToolbars.Window, imgList, toolsData, 3 /* Position between 'Cascade' and 'Close All' */);

      // Add this tool to the application ribbon
      mdiParent.RibbonTabAddExistingTool(toolsData.ToolID.ToString(), ApplicationRibbonTabs.RibbonView.ToString(), ViewRibbonGroups.ViewNew.ToString());

      // Create the tool that initiates creation of a new 3D-view (has to be created directly as we use the one ImageList 'imgTools' for all tools)
      toolsData = new ToolsData(ResourceHelper.GetGuid("CreatePerspectiveView"));
      toolsData.ToolType = ToolsData.TypeOfTool.PushButton;
      toolsData.ToolName = Strings.strCreatePerspectiveView;
      toolsData.ToolTipText = toolsData.ToolName;
      toolsData.ToolImageIndex = -1;
      toolsData.ToolClickHandler = docManager.NewPerspectiveView;

      var imgList2 = new List<Image>(); imgList2.Add(ResourceHelper.LoadBitmap("imgCreatePerspectiveView"));
      // Inserted at position 4 on the Window toolbar, after the 2D-view button placed at position
      // 3.
      mdiParent.ToolbarAddTool(ApplicationToolbars.Window, imgList2, toolsData, 4 /* Position after 'CreateNew2DView' */ );

      // Add this tool to the application ribbon
      mdiParent.RibbonTabAddExistingTool(toolsData.ToolID.ToString(), ApplicationRibbonTabs.RibbonView.ToString(), ViewRibbonGroups.ViewNew.ToString());
    }

    public static void OnAppInitialized()
    // ----------
    {
      // Failures while recording the class versions are logged and do not stop startup.
      try
      {
        // Add version info of core application to the 'SerializationInfo'
        Util.InitializeApplicationClassVersions();
      }
      catch (Exception ex)
      { Logging.Log(null, ex); }
    }

    #region Reanimate (v3.0 + Core-v4.3)
    // ---------
    public static void Reanimate()
    // ---------
    {
      // Re-enables the view managers of every non-null document before any tool work on the active
      // document.
      foreach (Document doc in docList)
      {
        if (doc != null)  doc.EnableAllViewMans(true);
      }
      Document activeDocument = ActiveDocument;
      if (activeDocument != null)
      {
        // Aborts every running tool and switches the main window to selection mode. This needs
        // MDIParent, because ActiveDocument can be non-null through currentDocument alone.
        activeDocument.ToolStack.AbortAllTools();
        MDIParent.SetSelectionMode(true);
      }
    }
    #endregion

    #region Registriert einen Objekttyp mit Bezeichnung (Pflicht f. Öffentl. Objekte, Variante für öffentliche Objekte) (v3.0)
    // -------------------
    public static void RegisterBaseObjectType(BaseObjectCategory baseObjectCategory, Type baseObjectType, string baseObjectName, bool isVisible = true)
    // -------------------
    {
      // All three arguments are required; isVisible defaults to true.
      if (baseObjectCategory == null)
        throw new BaseArgumentNullException("baseObjectCategory");
      if (baseObjectType == null)
        throw new BaseArgumentNullException("baseObjectType");
      if (baseObjectName == null)
        throw new BaseArgumentNullException("baseObjectName");
      // The type is added to the category before the category is registered, so a category first
      // seen here enters the registry already holding the type.
      baseObjectCategory.BaseObjectTypes.Add(baseObjectType, baseObjectName);
      // Is object category registered?
      if (categories.ContainsCategory(baseObjectCategory) == false)
        categories.AddCategory(baseObjectCategory);
      // Hidden types are still listed in their category; they are additionally recorded in
      // InvisibleTypes.
      if (!isVisible)
        invisibleTypes.Add(baseObjectType);
    }
    #endregion

    #region Registriert einen Objekttyp mit Bezeichnung (Pflicht f. Öffentl. Objekte, Variante für interne Plugin-Objekte) (v3.0)
    // -------------------
    public static void RegisterBaseObjectType(String category, Type baseObjectType, String baseObjectName, bool isVisible = true)
    // -------------------
    {
      if (category == null)
        throw new BaseArgumentNullException("category");
      if (baseObjectType == null)
        throw new BaseArgumentNullException("baseObjectType");
      if (baseObjectName == null)
        throw new BaseArgumentNullException("baseObjectName");
      // Is object category registered?
      BaseObjectCategory baseObjectCategory = categories.FindCategoryByName(category);
      // A category is looked up by name and created on first use, so plug-ins passing the same
      // name share one category object.
      if (baseObjectCategory == null)
      {
        baseObjectCategory = new BaseObjectCategory(category);
        categories.AddCategory(baseObjectCategory);
      }
      baseObjectCategory.BaseObjectTypes.Add(baseObjectType, baseObjectName);
      if (!isVisible)
        invisibleTypes.Add(baseObjectType);
    }
    #endregion

    #region Registriert einen internen Objekttyp
    // ---------------------------
    public static void RegisterInternalBaseObjectType(Type baseObjectType, Type parentObjectType)
    // ---------------------------
    {
      // Only the object type is checked; parentObjectType is stored as given, including null.
      if (baseObjectType == null)
        throw new BaseArgumentNullException("baseObjectType");
      // Each internal type maps to exactly one parent, and a second registration throws.
      if (internalDict.ContainsKey(baseObjectType))
        throw new BaseArgumentException("Trying to register an internal baseObjectType twice.", "baseObjectType");
      internalDict.Add(baseObjectType,  parentObjectType);
    }
    #endregion

    // =======================================
    // Registrierung von Kern-Objekttypen
    // =======================================

    // Kernobjekte: "Graphics2D", "Graphics3D", "Guides", "Measurement", "Texts"

    public static void RegisterCoreBaseObjectTypes()
    {
      // Four fresh category objects named from localized strings; the first RegisterBaseObjectType
      // call for each one adds it to categories.
      BaseObjectCategory catGraphics2D = new BaseObjectCategory(Strings.strCatGraphics2D);
      BaseObjectCategory catGraphics3D = new BaseObjectCategory(Strings.strCatGraphics3D);
      BaseObjectCategory catConstrAid  = new BaseObjectCategory(Strings.strCatConstrAid);
      BaseObjectCategory catMeasurement= new BaseObjectCategory(Strings.strCatMeasurement);

      RegisterBaseObjectType(catGraphics2D, typeof(BaseArc),           Strings.strArcPlural,        true);
      RegisterBaseObjectType(catGraphics2D, typeof(BaseCircle),        Strings.strCirclePlural,     true);
      RegisterBaseObjectType(catGraphics2D, typeof(BaseEllipse),       Strings.strEllipsePlural,    true);
      RegisterBaseObjectType(catGraphics2D, typeof(BaseImage),         Strings.strImages,           true);
      RegisterBaseObjectType(catGraphics2D, typeof(BaseLine),          Strings.strLinePlural,       true);
      RegisterBaseObjectType(catGraphics2D, typeof(BaseMultiLines),    Strings.strMultiLinesPlural, true);
      RegisterBaseObjectType(catGraphics2D, typeof(BasePoint),         Strings.strPointPlural,      true);
      RegisterBaseObjectType(catGraphics2D, typeof(BasePoly),          Strings.strPolyPlural,       true);
      RegisterBaseObjectType(catGraphics2D, typeof(BasePolyEx),        Strings.strPolyExPlural,     true);
      RegisterBaseObjectType(catGraphics2D, typeof(BasePolyExList),    Strings.strPolyListPlural,   true);
      RegisterBaseObjectType(catGraphics2D, typeof(BaseRect),          Strings.strRectPlural,       true);
      RegisterBaseObjectType(catGraphics2D, typeof(BaseLinePath),      Strings.strLinePath,         true);
      RegisterBaseObjectType(catGraphics2D, typeof(BSymbol),           Strings.strSymbolPlural,     true);
      RegisterBaseObjectType(catGraphics2D, typeof(BText),             Strings.strTexts,            true);
      RegisterBaseObjectType(catGraphics2D, typeof(BChildTextLabel),   Strings.strChildTextLabelPlural, true);
      RegisterBaseObjectType(catGraphics3D, typeof(BMeshObject),       Strings.strMeshObjects,      true);
      RegisterBaseObjectType(catConstrAid,  typeof(BGuide),            Strings.strGuides,           true);
      RegisterBaseObjectType(catConstrAid,  typeof(BGridRectangular),  Strings.strGridRect,         true);
      RegisterBaseObjectType(catConstrAid,  typeof(BSection),          Strings.strSectionSymbols,   true);
      RegisterBaseObjectType(catConstrAid,  typeof(BSectionText),      Strings.strSectionTextPlural,true);
      RegisterBaseObjectType(catConstrAid,  typeof(BOrigin),           Strings.strOrigin,           true);
      RegisterBaseObjectType(catConstrAid,  typeof(BNorthArrow),       Strings.strNorthArrowSingular,      true);
      RegisterBaseObjectType(catConstrAid,  typeof(BGuide3D),          Strings.strGuides3D,         true);
      RegisterBaseObjectType(catMeasurement,typeof(BMeasure),          Strings.strMeasure,          true);
      RegisterBaseObjectType(catMeasurement,typeof(BMeasure3D),        Strings.strMeasure3D,        true);
      RegisterBaseObjectType(catMeasurement,typeof(BMeasureText),      Strings.strMeasureTextSingular,     true);
      // BMeasureLine goes into internalDict with BMeasure as its parent, not into a category.
      RegisterInternalBaseObjectType(typeof(BMeasureLine),   typeof(BMeasure));
    }
    
    /// <summary>
    /// Asks the category registry for the name stored for the type.
    /// </summary>
    public static string GetRegisteredBaseObjectName(Type baseObjectType)
    { return categories.FindBaseObjectTypeName(baseObjectType); }

    #region Registriert ein Object mit BaseProperties
    // ---------------------------
    public static void RegisterBasePropertiesObject(BaseProperties baseProps)
    // ---------------------------
    {
      if (baseProps == null)
        throw new BaseArgumentNullException("baseProps");
      // Providers first read with the flag set to false; only when that returns false is a second
      // read made with the default-flag constructor.
      var d = baseProps as ICyDialogDefaultsProvider;
      if (d != null && !d.ReadDefaults(new CyDialogDefaultsEventArgs(baseProps, false)))
        d.ReadDefaults(new CyDialogDefaultsEventArgs(baseProps));
      // The object is added whether or not either read succeeded.
      Application.BaseProps.Add(baseProps);
    }
    #endregion

    #region Registriert die Kern-BaseProperties (v3.0)
    // -----------------------------
    public static void RegisterCoreBaseProperties()
    // -----------------------------
    {
      RegisterBasePropertiesObject(new GuideProperties());
      // One properties object per MeasureType, so each measure variant keeps its own defaults.
      RegisterBasePropertiesObject(new MeasureProperties(MeasureType.Single));
      RegisterBasePropertiesObject(new MeasureProperties(MeasureType.MultiAuto));
      RegisterBasePropertiesObject(new MeasureProperties(MeasureType.MultiNPoints));
      RegisterBasePropertiesObject(new MeasureProperties(MeasureType.Height1));
      RegisterBasePropertiesObject(new MeasureProperties(MeasureType.Height2));
      RegisterBasePropertiesObject(new MeasureProperties(MeasureType.Angle));
      RegisterBasePropertiesObject(new MeasureCumulativeProperties(MeasureType.CumulativeAuto));
      RegisterBasePropertiesObject(new MeasureCumulativeProperties(MeasureType.CumulativeNPoints));
      RegisterBasePropertiesObject(new MeasuringProperties());

      RegisterBasePropertiesObject(new TextProperties(typeof(BText), 0));
      // BMeasureText gets three separate entries, told apart only by the second constructor
      // argument (0, 3 and 7).
      RegisterBasePropertiesObject(new TextProperties(typeof(BMeasureText), 0));
      RegisterBasePropertiesObject(new TextProperties(typeof(BMeasureText), 3));
      RegisterBasePropertiesObject(new TextProperties(typeof(BMeasureText), 7));
      RegisterBasePropertiesObject(new ChildTextLabelProperties());
      RegisterBasePropertiesObject(new TextProperties(typeof(BChildTextLabel), 0));

      RegisterBasePropertiesObject(new SectionProperties(typeof(BSection), 0));
    }
    #endregion

    // ===============
    // Common PlugIn functionality
    // ===============

    #region Registriert u.a. ein Tool, das sich in den Voreinstellungen konfigurieren lässt
    // ---------------------------
    public static void RegisterOptionsControlTool(Type toolType, string localizedName)
    // ---------------------------
    {
      // The name is stored as given and may be null; only the type is checked.
      if (toolType == null)
        throw new BaseArgumentNullException("toolType");
      if (optionsControlTools.ContainsKey(toolType))
        throw new BaseArgumentException("Trying to register a toolType twice.", "toolType");
      optionsControlTools.Add(toolType, localizedName);
    }
    #endregion

    #region Registriert die lokalisierten Anwendungs-Messages
    // ---------------------------
    public static void RegisterAppMessage(string identifier, string localizedName)
    // ---------------------------
    {
      // Null and empty identifiers are both rejected.
      if (string.IsNullOrEmpty(identifier))
        throw new BaseArgumentNullException("appSetting");
      if (appMessages.ContainsKey(identifier))
        throw new BaseArgumentException("Trying to register an app-message twice.", "identifier");
      appMessages.Add(identifier, localizedName);
      // A default state of true is added only when the settings have no entry yet, so a state
      // already present is kept. This dereferences vssApp, so Initialize must run first.
      if (vssApp.Message.MessageStates.ContainsKey(identifier) == false)
        vssApp.Message.MessageStates.Add(identifier, true);
    }
    #endregion

    // ============
    // PlugIn UI: Modifications
    // ============

    #region Fügt dem Änderungswerkzeugkasten ein ToolsData-Werkzeug hinzu (bzw. eine Kategorie mit Inhalt) (v5.0/v7.0)
    // -----------------------------------------
    public static void ModificationToolbarAddTool(string categoryName, int categoryImageIndex, ImageList categoryImages, ToolsData tool, ApplicationRibbonTabs ribbon = ApplicationRibbonTabs.None, string ribbonGroup = "")
    // -----------------------------------------
    {
      // Does nothing without a main window. The ribbon arguments default to None and an empty
      // group.
      if (mdiParent != null)
        mdiParent.ModificationToolbarAddTool(categoryName, categoryImageIndex, categoryImages, tool, ribbon, ribbonGroup);
    }
    #endregion

    #region Aktivert eine 'Modification Toolbar' Tool-Kategorie (v5.0)
    // ---------------------------
    public static void ModificationToolbarSelectCategory(String categoryName)
    // ---------------------------
    {
      if (mdiParent != null)
        mdiParent.ModificationToolbarSelectCategory(categoryName);
    }
    #endregion

    #region Registriert ein EditToolsData Objekt (v5.0)
    // -----------------------
    public static void RegisterEditToolsData(EditToolsData editToolsData)
    // -----------------------
    {
      if (editToolsData == null)
        throw new BaseArgumentNullException("editToolsData");
      // A second registration of the same object throws.
      if (registeredEditTools.Contains(editToolsData))
        throw new BaseArgumentException("Argument already registered.", "editToolsData");
      // Requires at least one include or ignore type, so the tool has a filter to apply.
      if (!editToolsData.TypeFilter.HasIgnoreTypes && !editToolsData.TypeFilter.HasIncludeTypes)
        throw new BaseArgumentException("Argument has empty type filter. Are you sure what you are doing?", "editToolsData");
      registeredEditTools.Add(editToolsData);
    }
    #endregion

    // =========================
    // PlugIn UI: Menubars
    // =========================

    #region Erzeugt ein neues Menu (Haupteintrag in Menubar bzw. Sub-Eintrag eines anderen Menus) (v7.0)
    // ---------------------------
    public static void PlugInMenubarAddMenu(Guid menuID, string menuText, Image menuImage, string ribbon, string ribbonGroup)
    // ---------------------------
	  {
      // The argument checks run before the main-window check, so bad arguments throw even when no
      // window is set.
      if (menuID == Guid.Empty)
        throw new BaseArgumentException("Invalid Guid (Guid is empty).", "menuID");
      if (string.IsNullOrEmpty(menuText))
        throw new BaseArgumentException("Menu-Text is missing", "menuText");
      if (mdiParent != null)
        mdiParent.PlugInMenubarAddMenu(menuID, menuText, menuImage, ribbon, ribbonGroup);
	  }
    #endregion

    #region Entfernt ein Menu aus der Menubar und alle Schüler (v7.0)
    // ---------------------------
    public static void PlugInMenubarRemoveMenu(Guid menuID)
    // ---------------------------
	  {
      // Removes the menu and its entries by ID; an empty Guid is rejected.
      if (menuID == Guid.Empty)
        throw new BaseArgumentException("Invalid Guid (Guid is empty).", "menuID");
      if (mdiParent != null)
        mdiParent.PlugInMenubarRemoveMenu(menuID);
	  }
    #endregion

    #region Erzeugt Menüeinträge eines übergebenen Menus (v7.0/v8.0)
    // ---------------------------
    public static void PlugInMenubarAddMenuEntries(Guid menuID, ImageList entryImages, MenuEntryList menuEntryList)
    // ---------------------------
	  {
      // All three arguments are checked before anything is forwarded.
      if (menuID == Guid.Empty)
        throw new BaseArgumentException("Invalid Guid (Guid is empty).", "menuID");
      if (entryImages == null)
        throw new BaseArgumentNullException("entryImages");
      if (menuEntryList == null)
        throw new BaseArgumentNullException("menuEntryList");
      if (mdiParent != null)
        mdiParent.PlugInMenubarAddMenuEntries(menuID, entryImages, menuEntryList);
	  }
    #endregion

    #region Erzeugt Menüeintrag mit PlugIn-Menuhandler (v8.0)
    // ---------------------------
    public static void AddPlugInMenuEntry(PlugInMenuEntry menuEntry)
    // ---------------------------
    {
      // Like the other menu calls, this forwards only when a main window exists.
      if (menuEntry == null)
        throw new BaseArgumentNullException("menuEntry");
      if (mdiParent != null)
        mdiParent.AddPlugInMenuEntry(menuEntry);
    }
    #endregion

    #region Löscht einen vorhandenen Menüeintrag im angegebenen Menu (v7.0)
    // ---------------------------
    public static void PlugInMenubarRemoveEntry(Guid menuID, Guid menuEntryID)
    // ---------------------------
	  {
      if (menuID == Guid.Empty)
        throw new BaseArgumentException("Invalid Guid (Guid is empty).", "menuID");
      // Both the menu ID and the entry ID must be non-empty.
      if (menuEntryID == Guid.Empty)
        throw new BaseArgumentException("Invalid Guid (Guid is empty).", "menuEntryID");
      if (mdiParent != null)
        mdiParent.PlugInMenubarRemoveEntry(menuID, menuEntryID);
	  }
    #endregion

    #region Fügt ein Image für einen PlugIn-Menü hinzu (v8.0)
    // ---------------------------
    public static int AddPlugInMenuImage(Image menuImage, Color transparentColor)
    // ---------------------------
    {
      if (menuImage == null)
        throw new BaseArgumentNullException("menuImage");
      // Returns the image index the main window assigns, or -1 when no window exists.
      if (mdiParent != null)
        return mdiParent.AddPlugInMenuImage(menuImage, transparentColor);
      return -1;
    }
    #endregion

    #region Aktiviert/Deaktiviert eines Menueintrags (v7.0)
    // ---------------------------
    public static void PlugInMenubarEnableEntry(Guid menuID, Guid menuEntryID, bool enable)
    // ---------------------------
	  {
      if (menuID == Guid.Empty)
        throw new BaseArgumentException("Invalid Guid (Guid is empty).", "menuID");
      if (menuEntryID == Guid.Empty)
        throw new BaseArgumentException("Invalid Guid (Guid is empty).", "menuEntryID");
      // Enables or disables a single entry; both IDs must be non-empty.
      if (mdiParent != null)
        mdiParent.PlugInMenubarEnableEntry(menuID, menuEntryID, enable);
	  }
    #endregion

    // =========================
    // PlugIn UI: Ribbons
    // =========================

    #region Fügt dem application-Ribbon eine neues ToolsData-Werkzeug hinzu (v7.0/v8.1)
    // -----------------------
    public static void RibbonTabAddTool(string categoryName, int categoryImageIndex, ImageList categoryImages, ToolsData tool, ApplicationRibbonTabs ribbon, string ribbonGroup, bool createSuMenu = false)
    // -----------------------
	  {
      // Forwards every argument, including createSuMenu, when a main window exists.
      if (mdiParent != null)
        mdiParent.RibbonTabAddTool(categoryName, categoryImageIndex, categoryImages, tool, ribbon, ribbonGroup, createSuMenu);
	  }
    #endregion

    #region Create tool popup (v8.1/v9.2)
    // -------------
    public static void RibbonToolAddPopupMenu(ImageList images, ToolsData tool, string parentToolId, bool cretaSubPopupMenus)
    // -------------
    {
      // Forwards to the main window with false as the last argument.
      if (mdiParent != null)
        mdiParent.RibbonToolAddPopupMenu(images, tool, parentToolId, false);
    }
    #endregion

    #region Fügt dem application-Ribbon ein vorhandenes Werkzeug zu (v7.0)
    // -----------------------
    public static void RibbonTabAddExistingTool(string toolKey, string ribbonTabKey, string ribbonGroupKey)
    // -----------------------
	  {
      // Places an already created tool by string keys. InitializeCoreTools uses ToolID.ToString()
      // and the enum names for these keys.
      if (mdiParent != null)
        mdiParent.RibbonTabAddExistingTool(toolKey, ribbonTabKey, ribbonGroupKey);
	  }
    #endregion

    #region Fügt dem Ribbon eine neue Gruppe hinzu (v7.0)
    // -------------------------
    public static void RibbonTabAddGroup(string ribbonTabKey, RibbonGroupData newGroup, ImageList imageList)
    // -------------------------
    {
      // Forwards the new group and its images when a main window exists.
      if (mdiParent != null)
        mdiParent.RibbonTabAddGroup(ribbonTabKey, newGroup, imageList);
    }
    #endregion

    #region Fügt einen neuen RibbonTab (neue Karteikarte) hinzu (v7.0/v8.0)
    // --------------------------------
    public static void AddRibbonTabWithExistingTools(RibbonTabData ribbonTabData)
    // --------------------------------
    {
      // Adds a whole tab built from tools that already exist.
      if (mdiParent != null)
        mdiParent.AddRibbonTabWithExistingTools(ribbonTabData);
    }
    #endregion

    #region Fügt einem Anwendungs-QuickAccessToolbar einen Tool oder eine Kategorie hinter dem Trennstrich hinzu (v7.0)
    // ---------------------------
    public static void QuickAccessToolBarAddExistingTools(Guid key)
    // ---------------------------
    {
      // Adds the existing tool or category with this key to the quick access toolbar.
      if (mdiParent != null)
        mdiParent.QuickAccessToolBarAddExistingTools(key);
    }
    #endregion

    // ==========================
    // PlugIn-Plugoff-Integration
    // ==========================

    #region Durchsucht den PlugIn-Ordner nach Assemblies (v7.0)
    // -------------------
    public static void CollectPlugIns()
    // -------------------
    {
      // The plug-in lifecycle calls below each forward to plugInHost.
      if (plugInHost != null)
        plugInHost.CollectPlugIns();
    }
    #endregion

    #region Führt die OnInitialize-Events der PlugIns aus (v7.0)
    // ------------------------
    public static void InitializePlugIns()
    // ------------------------
    {
      if (plugInHost != null)
        plugInHost.InitializePlugIns();
    }
    #endregion

    #region Führt die OnFinalize-Events der PlugIns aus (v7.0)
    // ----------------------
    public static void FinalizePlugIns()
    // ----------------------
    {
      if (plugInHost != null)
        plugInHost.FinalizePlugIns();
    }
    #endregion

    #region Meldet fehlerhafte Plugin-Assemblies (v7.0)
    // ----------------------
    public static void ReportPlugInsLoadErrors()
    // ----------------------
    {
      if (plugInHost != null)
        plugInHost.ReportPlugInsLoadErrors();
    }
    #endregion

    #region Startet PlugIns, denen die Eigenschaft 'StartUpWithCabinet2D' zugewiesen ist (v7.0)
    // ----------------------
    public static void ShowStartupPlugIns()
    // ----------------------
    {
      if (plugInHost != null)
        plugInHost.ShowStartupPlugIns();
    }
    #endregion

    #region Sendet OnApplicationClosing Event an OnAppShowCancellableQuestion-Events der PlugIns (v7.0)
    // -------------------------------------
    public static void NotifyPlugInsApplicationClosing(CancelEventArgs e)
    // -------------------------------------
    {
      // The host passes the same CancelEventArgs to the plug-ins, so they can set Cancel to stop
      // the shutdown.
      if (plugInHost != null)
        plugInHost.NotifyPlugInsApplicationClosing(e);
    }
    #endregion

    // ==========
    // Undo/Redo
    // ==========

    #region Methoden zum Steuern der ListBoxen für Undo/Redo (v7.0?)
    // -----------------------------
    public static void AddToUndoListBox(String undoText)
    // -----------------------------
    {
      // The undo and redo helpers below each forward to the main window and do nothing when none
      // is set.
      if (mdiParent != null)
        mdiParent.AddToUndoListBox(undoText);
    }
    // -----------------------------
    public static void AddToRedoListBox(String redoText)
    // -----------------------------
    {
      if (mdiParent != null)
        mdiParent.AddToRedoListBox(redoText);
    }
    // ------------------------------
    public static void RemoveFromUndoListBox(Int32 index)
    // ------------------------------
    {
      if (mdiParent != null)
        mdiParent.RemoveFromUndoListBox(index);
    }
    // ------------------------------
    public static void RemoveFromRedoListBox(Int32 index)
    // ------------------------------
    {
      if (mdiParent != null)
        mdiParent.RemoveFromRedoListBox(index);
    }
    // --------------------
    public static void ClearUndoListBox()
    // --------------------
    {
      if (mdiParent != null)
        mdiParent.ClearUndoListBox();
    }
    // ---------------------
    public static void ClearRedoListBox()
    // ---------------------
    {
      if (mdiParent != null)
        mdiParent.ClearRedoListBox();
    }
    // ------------------------
    public static void EnableUndoButton(bool enabled)
    // ------------------------
    {
      if (mdiParent != null)
        mdiParent.EnableUndoButton(enabled);
    }
    // ------------------------
    public static void EnableRedoButton(bool enabled)
    // ------------------------
    {
      if (mdiParent != null)
        mdiParent.EnableRedoButton(enabled);
    }
    #endregion

    #region Methoden zum Erstellen von Views in der Anwendung
    // ---------------------------------
    public static IView CreateView(Document document, ViewMan viewMan, BFoil activeFoil, bool fullscreen)
    // ---------------------------------
    {
      // Returns null when no main window exists to host the view.
      if (mdiParent != null)
        return mdiParent.CreateView(document, viewMan, activeFoil, fullscreen);
      return null;
    }
    #endregion

    #region Allgemeine Methoden (v3.0)
    // -------------------------
    public static void OnMdiChildActivate(IView activeView)
    // -------------------------
    {
      // Casts to the concrete DocumentManager because the event-raising methods called here are
      // not part of IDocumentManager.
      DocumentManager dm = DocManager as DocumentManager;
      if (dm != null && activeView != null)
      {
        // DocumentActivated is raised only when the document changes, while ViewActivated is
        // raised on every activation. Switching between two views of one document raises only
        // ViewActivated.
        if (currentDocument != activeView.Document)
        {
          currentDocument = activeView.Document;
          dm.OnDocumentActivated(new DocumentEventArgs(currentDocument));
        }
        dm.OnViewActivated(new ViewEventArgs(activeView));
      }
    }
    // --------------------------
    public static void OnMdiChildClosing(IView view, CancelEventArgs eventArgs)
    // --------------------------
    {
      DocumentManager dm = DocManager as DocumentManager;
      if (dm != null)
      {
        // The interactive checks are skipped when the close comes from application shutdown, a
        // document or view close in progress, the loader, or the close-views wizard. This line
        // needs mdiParent to be set.
        if (!mdiParent.IsApplicationClosing && !dm.IsClosingDocument(view.Document) && !dm.IsClosingView(view) && !DocumentLoader.IsClosingDocument(view.Document) && !CloseViewsWizard.IsClosingViews)
        {
          // A section view is hidden while its document still has another visible view. The close
          // is cancelled and subscribers get OnViewClosing with a plain ViewEventArgs.
          if (view.ViewMap.ViewMan is ViewManSection && (view.Document.VisibleViewCount > 1))
          {
            view.ViewMap.ViewForm.Hide();
            dm.OnViewClosing(new ViewEventArgs(view));
            eventArgs.Cancel = true;
            return;
          }
          // Asks before closing a view whose own foil holds objects; choosing Cancel keeps the
          // view open.
          if (view.ViewMap.ViewFoil.BaseObjectList.Count > 0)
          {
            if (MessageBox.Show(MDIWindow, Strings.msgWarningViewSpecificData, view.ViewName, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
            {
              eventArgs.Cancel = true;
              return;
            }
          }
        }
        // Runs even in the bypass cases. Closing the document's last visible view first offers the
        // dirty-document dialog, and Cancel keeps it open.
        if (view.Document.VisibleViewCount == 1)
        {
          if (DocumentManager.ShowDirtyDocumentDialog(MDIWindow, view.Document) == DialogResult.Cancel)
          {
            eventArgs.Cancel = true;
            return;
          }
        }
        // Subscribers get a cancellable event last; if any of them sets Cancel, the window close
        // is cancelled too.
        ViewCancelEventArgs viewCancelEventArgs = new ViewCancelEventArgs(view);
        dm.OnViewClosing(viewCancelEventArgs);
        if (viewCancelEventArgs.Cancel)
        {
          eventArgs.Cancel = true;
          return;
        }
      }
    }
    // -------------------------
    public static void OnMdiChildClosed(IView view)
    // -------------------------
    {
      DocumentManager dm = DocManager as DocumentManager;
      if (dm != null)
      {
        // The view is removed before VisibleViewCount is read, so the count already reflects this
        // close.
        view.Document.RemoveView(view);
        dm.OnViewClosed(new ViewEventArgs(view));
        // When the last visible view closes, currentDocument is cleared so ActiveDocument falls
        // back to the active view, and the document is reported as deactivated.
        if (view.Document.VisibleViewCount == 0)
        {
          currentDocument = null;
          dm.OnDocumentDeactivated(view.Document);
        }
      }
    }
    // -------------------------
    public static void OnMdiParentClosing(CancelEventArgs eventArgs)
    // -------------------------
    {
      // Check all documents whether to save dirty ones and running threads
      foreach (Document document in docList)
      {
        // Documents are prompted in list order. The first Cancel stops the loop and the shutdown;
        // documents prompted earlier keep the choice made for them.
        if (DocumentManager.ShowDirtyDocumentDialog(MDIWindow, document) == DialogResult.Cancel)
        {
          eventArgs.Cancel = true;
          return;
        }
      }
      // Running threads get one warning with Cancel as the default button. OK stops them, passing
      // 3000 to TerminateAllThreads, and the shutdown continues.
      if (threadController.AnyRunningThreads)
      {
        if (MessageBox.Show(Strings.msgThreadsRunning, Strings.msgThreadsTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Cancel)
        {
          eventArgs.Cancel = true;
          return;
        }
        threadController.TerminateAllThreads(3000);
      }
    }
    #endregion

    #region Aktiviert die übergebene View
    // -------------------------
    public static void ActivateView(IView view)
    // -------------------------
    {
      // Does nothing for null or for a view that is already active; otherwise it casts the view
      // form to Form and activates it.
      if (view == null || ActiveView == view)
        return;
      ((Form)view.ViewMap.ViewForm).Activate();
    }
    #endregion

    // -------------
    public static void SetCurrentCoordinates(Vector3 coord)
    // -------------
    {
      // Without a main window it returns before the null check, so a null coordinate is then
      // ignored.
      if (mdiParent == null)
        return;
      if (coord == null)
        throw new BaseArgumentNullException("coord");
      Unit unit = DefaultLengthUnit;
      // Each axis is formatted by the default length unit and separated by tabs. For example, a
      // point (10, 20, 0) yields "x: " plus 10 formatted by that unit, a tab, then the same for y
      // and z.
      StatusbarCoord = string.Format("x: {0}\ty: {1}\tz: {2}", unit.FormatValue(coord.x), unit.FormatValue(coord.y), unit.FormatValue(coord.z));
    }

    // -------------
    public static ToolOptionsWindow InitToolOptionsWindow()
    // -------------
    {
      // Keeps a single window. The first call creates it with the main form as owner and hooks
      // Closed; later calls clear its controls so the caller can fill it again.
      if (toolOptionsWindow == null)
      {
        toolOptionsWindow = new ToolOptionsWindow();
        toolOptionsWindow.Owner = MDIWindow as Form;
        toolOptionsWindow.Closed += toolOptionsWindow_Closed;
      }
      else
        toolOptionsWindow.Controls.Clear();
      return toolOptionsWindow;
    }

    // -------------
    public static void CloseToolOptionsWindow()
    // -------------
    {
      // Public callers always pass false for userClosed.
      CloseToolOptionsWindow(false);
    }
    // -------------
    internal static void CloseToolOptionsWindow(bool userClosed)
    // -------------
    {
      // The BeingClosed test keeps a window that is already closing from being closed again;
      // UserClosed is set before Close so the window can read it during the close.
      if (toolOptionsWindow != null && !toolOptionsWindow.BeingClosed)
      {
        toolOptionsWindow.UserClosed = userClosed;
        toolOptionsWindow.Close();
      }
    }
    // -------------
    static void toolOptionsWindow_Closed(object sender, EventArgs e)
    // -------------
    {
      // Clearing the field makes the next InitToolOptionsWindow call create a new window.
      toolOptionsWindow = null;
    }

    // -------------
    public static bool ShowingToolOptionsWindow
    // -------------
    {
      // A window that is in the middle of closing counts as not showing.
      get { return toolOptionsWindow != null && !toolOptionsWindow.BeingClosed; }
    }

    // ---------------
    public static TypeList InvisibleTypes
    // ---------------
    {
      get { return invisibleTypes; }
    }

    // ------------
    public static string VersionID
    // ------------
    {
      get
      {
        // Only the first character of the product version is used. "7.2.1" gives "V7"; "5.0" gives
        // an empty string; a non-digit first character fails TryParse, leaves i at 0 and also
        // gives an empty string.
        string productVersion = System.Windows.Forms.Application.ProductVersion;
        productVersion = productVersion.Substring(0, 1);
        int i;
        int.TryParse(productVersion, out i);
        if (i < 6)
          return string.Empty;
        return "V" + productVersion;
      }
    }

    // ------------------
    public static void ReadGlobalDefaults()
    // ------------------
    {
      // Read default settings
      vssApp.ReadDefaults();
      // Must follow Initialize, since both settings objects are created there.
      vssVisu.ReadDefaults();

      // Initialize view visibility templates
      InitializeViewVisibilityTemplates();

      // Object snapping is switched off after the defaults are read, so it starts off regardless
      // of the stored value.
      Application.Settings.SnapOnObjects.Enabled = false;

      // Each apply of the grid settings replaces radialGrid with a new instance.
      Application.Settings.Grid.AppliedToObject += Settings_Grid_UpdateDialog;
      radialGrid = new V2DGridRadial(V2DObjectBehaviorFlags.Snapable);
      // The snapshot is taken before the handler is attached, so the first apply is compared
      // against the values just read.
      vssCommon.CopyValuesFrom(Application.Settings.Common);
      Application.Settings.Common.AppliedToObject += Settings_Common_UpdateDialog;
      // Kept as a separate clone so the unit handler can tell the live settings apart from its own
      // copy.
      defaultUnits = (UnitSettings)Application.Settings.Unit.Clone();
      Application.Settings.Unit.AppliedToObject += Settings_Unit_UpdateDialog;
    }

    private static void InitializeViewVisibilityTemplates()
    {
      // Builds a popup button holding a save button and three submenus (assign, edit and delete),
      // then places it on the Window toolbar and the View ribbon.
      ToolsData toolsSaveViewVisibility = new ToolsData(ResourceHelper.GetGuid("SaveViewVisibilities"));
      toolsSaveViewVisibility.ToolType = ToolsData.TypeOfTool.PopupButton;
      toolsSaveViewVisibility.RibbonToolType = ToolsData.TypeOfTool.PopupButton;
      toolsSaveViewVisibility.ToolName = Strings.strViewTemplateVisibilities;
      toolsSaveViewVisibility.ToolTipText = toolsSaveViewVisibility.ToolName;
      toolsSaveViewVisibility.ToolImageIndex = -1;
      toolsSaveViewVisibility.SubOrHowTools = new ToolsDataList();

      // The save and assign entries and the edit tool use fixed GUIDs, while the delete entry at
      // 1177 gets a new GUID on each run.
      ToolsData toolSaveViewVisibility = new ToolsData(new Guid("{2633D567-71F3-44F1-A434-4445161DCF15}"));
      toolSaveViewVisibility.ToolType = ToolsData.TypeOfTool.PushButton;
      toolSaveViewVisibility.ToolName = Strings.strViewTemplateSave;
      toolSaveViewVisibility.ToolTipText = toolSaveViewVisibility.ToolName;
      toolSaveViewVisibility.ToolImageIndex = -1;
      // Saving is delegated to the view visibility template settings created in Initialize.
      toolSaveViewVisibility.ToolClickHandler = vssViewVisibilityTemplate.SaveToTemplate;
      toolsSaveViewVisibility.SubOrHowTools.Add(toolSaveViewVisibility);

      ToolsData toolsAssignViewVisibilityTemplate = new ToolsData(new Guid("{71FE6C86-C2FF-4603-9BDA-361813DE5817}"));
      toolsAssignViewVisibilityTemplate.ToolType = ToolsData.TypeOfTool.PushButton;
      toolsAssignViewVisibilityTemplate.ToolName = Strings.strViewTemplateAssign;
      toolsAssignViewVisibilityTemplate.ToolTipText = toolsAssignViewVisibilityTemplate.ToolName;
      toolsAssignViewVisibilityTemplate.ToolImageIndex = 0;
      toolsAssignViewVisibilityTemplate.SubOrHowTools = new ToolsDataList();
      // The assign entry starts with an empty list that InitPopupMenu fills.
      toolsSaveViewVisibility.SubOrHowTools.Add(toolsAssignViewVisibilityTemplate);

      viewVisibilityTemplateTool = new ToolsData(new Guid("{439A0704-7211-459D-8D44-C8AFF109C396}"));
      viewVisibilityTemplateTool.ToolType = ToolsData.TypeOfTool.PushButton;
      viewVisibilityTemplateTool.ToolName = Strings.strViewTemplateEdit;
      viewVisibilityTemplateTool.ToolTipText = viewVisibilityTemplateTool.ToolName;
      viewVisibilityTemplateTool.RibbonToolType = ToolsData.TypeOfTool.PopupButton;
      viewVisibilityTemplateTool.ToolImageIndex = 0;
      viewVisibilityTemplateTool.SubOrHowTools = new ToolsDataList();
      // The edit tool is kept in viewVisibilityTemplateTool as well as being added under the
      // popup.
      toolsSaveViewVisibility.SubOrHowTools.Add(viewVisibilityTemplateTool);

      ToolsData toolDeleteViewVisibilityTemplate = new ToolsData(Guid.NewGuid());
      toolDeleteViewVisibilityTemplate.ToolType = ToolsData.TypeOfTool.PushButton;
      toolDeleteViewVisibilityTemplate.ToolName = Strings.strViewTemplateDelete;
      toolDeleteViewVisibilityTemplate.ToolTipText = toolDeleteViewVisibilityTemplate.ToolName;
      toolDeleteViewVisibilityTemplate.ToolImageIndex = 0;
      toolDeleteViewVisibilityTemplate.SubOrHowTools = new ToolsDataList();
      toolsSaveViewVisibility.SubOrHowTools.Add(toolDeleteViewVisibilityTemplate);

      var listOfImagesImageList = new List<Image>();
      listOfImagesImageList.Add(ResourceHelper.LoadBitmap("imgCreatePerspectiveView"));
      // The saved templates are read before InitPopupMenu fills the edit, delete and assign
      // submenus.
      vssViewVisibilityTemplate.ReadSavedTemplates();
      vssViewVisibilityTemplate.InitPopupMenu(viewVisibilityTemplateTool, toolDeleteViewVisibilityTemplate, toolsAssignViewVisibilityTemplate);
      // Uses mdiParent directly, so ReadGlobalDefaults needs the main window. Position 5 follows
      // the two view-creation buttons added in InitializeCoreTools.
      mdiParent.ToolbarAddTool(ApplicationToolbars.Window, listOfImagesImageList, toolsSaveViewVisibility, 5);
      // Add this tool to the application ribbon
      mdiParent.RibbonTabAddExistingTool(toolsSaveViewVisibility.ToolID.ToString(), ApplicationRibbonTabs.RibbonView.ToString(), ViewRibbonGroups.ViewNew.ToString());

      // Refreshes the template tools once everything is in place.
      vssViewVisibilityTemplate.UpdateAllTools();
    }

    private static void RegisterGlobalTextVariables()
    {
      // Skips registration when the global list does not exist.
      TextVariableList globalTextVariables = DrawUtil.GlobalTextVariables;
      if (globalTextVariables == null)
        return;
      // Each placeholder is paired with a localized description.
      globalTextVariables.Add(new CoreTextVariable("[$DocumentName]", Strings.strTextVarDocumentName));
      globalTextVariables.Add(new CoreTextVariable("[$DocumentLastEditDateOnly]", Strings.strTextVarDocumentLastEditDateOnly));
      globalTextVariables.Add(new CoreTextVariable("[$DocumentLastEditDate]", Strings.strTextVarDocumentLastEditDate));
      globalTextVariables.Add(new CoreTextVariable("[$DocumentLastEditUser]", Strings.strTextVarDocumentLastEditUser));
      globalTextVariables.Add(new CoreTextVariable("[$ViewName]", Strings.strTextVarViewName));
      globalTextVariables.Add(new CoreTextVariable("[$ViewScale]", Strings.strTextVarViewScale));
    }

    private static void Settings_Grid_UpdateDialog(object sender, CyUpdateDialogEventArgs e)
    {
      // Discards the old grid and builds a new one with the same Snapable flag.
      radialGrid = new V2DGridRadial(V2DObjectBehaviorFlags.Snapable);
    }

    private static void Settings_Common_UpdateDialog(object sender, CyUpdateDialogEventArgs e)
    {
      CommonSettings newSettings = sender as CommonSettings;
      if (newSettings != null)
      {
        // Both flags are compared with the snapshot before it is overwritten; the snapshot is then
        // updated so the next apply compares against these values.
        bool repaintGuides = newSettings.ShowGuides != vssCommon.ShowGuides;
        bool repaintLineWidth = newSettings.ShowLineWidth != vssCommon.ShowLineWidth;
        vssCommon.CopyValuesFrom(newSettings);
        // Apply calls that change neither flag do no view work.
        if (!repaintGuides && !repaintLineWidth)
          return;

        foreach (Document document in docList)
        {
          if (document != null)
          {
            // A line-width change only invalidates the 2D views. When both flags changed, only
            // this branch runs for each document.
            if (repaintLineWidth)
            {
              foreach (IView view in document.Views)
              {
                ViewMap2D viewMap = view.ViewMap as ViewMap2D;
                if (viewMap != null)
                  viewMap.UpdateView(ViewUpdateReason.InvalidateView, view.ViewMap);
              }
            }
            else
            {
              document.FindBaseObjectsByType<BGuide>(false);
              // Disables the view managers while guides are reinserted. The return value records
              // whether they should be re-enabled afterwards.
              bool flag = document.DisableAllViewMans(ViewMan.DefaultViewManUpdateFlags);
              try
              {
                foreach (IBaseObject baseObject in document.DocumentGroup.BaseObjectList)
                {
                  BFoil bfoil = (BFoil)baseObject;
                  if (bfoil != null)
                  {
                    foreach (IBaseObject boChild in bfoil.BaseObjectList)
                    {
                      BaseObject boGuide = (BaseObject)boChild;
                      if (boGuide != null)
                      {
                        // Only BGuide and BGuide3D children of each foil are removed from the view
                        // managers and inserted again.
                        if (boGuide is BGuide || boGuide is BGuide3D)
                        {
                          document.ViewManRemove(boGuide, false);
                          document.ViewManInsert(boGuide, false);
                        }
                      }
                    }
                  }
                }
              }
              finally
              {
                // The finally block re-enables the managers and invalidates every view even if the
                // loop throws.
                if (flag)
                  document.EnableAllViewMans(true);
                document.UpdateAllViews(ViewUpdateReason.InvalidateView, null);
              }
            }
          }
        }
      }
    }

    private static void Settings_Unit_UpdateDialog(object sender, CyUpdateDialogEventArgs e)
    {
      // The static unit flags and precision are copied on every apply, before the sender is
      // checked.
      Unit.Flags     = vssApp.Unit.Flags;
      Unit.Precision = vssApp.Unit.Precision;

      UnitSettings settings = sender as UnitSettings;
      // Returns early when the sender is not a UnitSettings or is the stored copy itself.
      if (settings == null || settings == defaultUnits)
        return;
      // Copying into defaultUnits keeps it equal to the settings last applied.
      defaultUnits.CopyValuesFrom(settings);
      foreach (Document document in docList)
      {
        if (document != null)
        {
          // View managers stay disabled while child texts are rebuilt, and the finally block
          // re-enables them when this call disabled them.
          bool flag = document.DisableAllViewMans(ViewMan.DefaultViewManUpdateFlags);
          try
          {
            foreach (IBaseObject baseObject in document.DocumentGroup.BaseObjectList)
            {
              BFoil bfoil = (BFoil)baseObject;
              if (bfoil != null)
              {
                foreach (IBaseObject boChild in bfoil.BaseObjectList)
                {
                  BChildText bchildText = (BaseObject)boChild as BChildText;
                  if (bchildText != null)
                  {
                    // Each child text is taken out of the view manager before RebuildText and put
                    // back afterwards, so the manager holds the rebuilt text.
                    document.ViewManRemove(bchildText, false);
                    bchildText.RebuildText();
                    document.ViewManInsert(bchildText, false);
                  }
                }
              }
            }
          }
          finally
          {
            if (flag)
              document.EnableAllViewMans(true);
          }
        }
      }
    }
  }
}
