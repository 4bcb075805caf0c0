using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Windows.Forms.Design;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Text;

using Cad.CyUtil;
using Cad.CyUtil.Collections;
using Cad.CyUtil.IO;
using Cad.CyUtil.Threading;
using Cad.CyGUI;
using ResourceHelper = Cad.CyCore.Resources.ResourceHelper;
using Cad.CyGUI.Base;
using Cad.CyGUI.Drawing;
using Cad.CyCore;
using Cad.CyCore.Collections;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.Graphics3D;
using Cad.CyCore.Guides;
using Cad.CyCore.Sections;
using Cad.CyCore.PlugIn;
using Cad.CyCore.Printing;
using Cad.CyCore.Resources;
using Cad.CyCore.Serialization;
using Cad.CyCore.Settings;
using Cad.CyCore.Text;
using Cad.CyCore.Tools;
using Cad.CyCore.V2D;
using Cad.CyCore.Editing.Wizards;
using Cad.CyCore.Measurement;
using Cad.CyCore.Measuring;
using System.Linq;
using Cad.CyUtil.Serialization;
using Cad.CyCore.ViewVisibilityTemplates;
using Cad.MiveTro.PlugIn;
using Cad.MiveTro.Settings;
using Cad.MiveTro.Graphics2D;
using Cad.MiveTro.Measurement;

namespace Cad.CyCore
{
	/// <summary>
	/// Singleton class to create the real application object.
	/// </summary>
	public sealed class Application
	{
		private Application()
		{
		}

		// ##### static members ################
        private static IMDIParent g_MDIParent = null;
        private static readonly IDocumentManager g_DocManager = new DocumentManager();

		private static readonly Guid g_AppGuid = new Guid("{04BE5A2B-16D2-489d-A514-F3A2D7924A82}");
        private static readonly ArrayList g_DocList = new ArrayList();
        private static readonly BasePropertiesCollection g_BaseProps = new BasePropertiesCollection();
        private static readonly DalraVelHost g_PlugInHost = new DalraVelHost();
        private static readonly Categories g_Categories = new Categories();
        private static readonly TypeList g_InvisibleTypes = new TypeList();
		private static readonly BaseDictionary<Type, Type> g_InternalDict = new BaseDictionary<Type,Type>();
        private static readonly CommonSettings g_GridCommonSettings = new CommonSettings();
		private static AppSettings g_Settings = null;
		private static VisuSettings g_VisuSettings = null;
        private static readonly BaseDictionary<Type, string> g_OptionsControlTools = new BaseDictionary<Type, string>();
		private static readonly BaseList<EditToolsData> g_RegisteredEditTools = new BaseList<EditToolsData>(4);
		private static readonly BaseDictionary<string, string> g_AppMessages = new BaseDictionary<string, string>();
        private static readonly BaseDictionary<Type, int> g_BaseObjectLimits = new BaseDictionary<Type, int>();
        private static readonly BaseObjectCollList g_CopyBuffer = new BaseObjectCollList();
        private static readonly ThreadController g_ThreadController = new ThreadController();
        private static readonly ImageList g_ToolbarImageList = new ImageList();
        private static ViewVisibilityTemplateSettings g_ViewVisibilityTemplateSettings;

        /// <summary>The radial grid instance to use at runtime.</summary>
		private static V2DGridRadial g_RadialGrid;
        private static UnitSettings g_UnitSettings;

        public delegate void HtmlHelpEventHandler(HtmlHelpEventHandlerArgs eventArgs);
        public static event HtmlHelpEventHandler HtmlHelpRequest;

        /// <summary>Get current application unique Guid.</summary>
        public static Guid AppGuid
        {
            get { return g_AppGuid; }
        }

        /// <summary>Get if privatix application.</summary>
        public static bool IsPrivatix
        {
            get
            {
                // Any one of these four application GUIDs counts as this application. AppGuid is
                // fixed here to the second one, so this property always returns true.
                if (AppGuid.Equals(new Guid("E0F331B8-49D4-40a5-9260-C1D813E82CE9")))
                    return true;

                if (AppGuid.Equals(new Guid("04BE5A2B-16D2-489d-A514-F3A2D7924A82")))
                    return true;

                if (AppGuid.Equals(new Guid("B9BACA36-A6C3-4861-80B2-305F7DFC5BE7")))
                    return true;

                if (AppGuid.Equals(new Guid("4A5A6443-4888-43d7-8048-A78984EE9D7D")))
                    return true;

                return false;
            }
        }

		/// <summary>Get the current document manager.</summary>
        public static IDocumentManager DocManager
		{
			get { return g_DocManager; }
		}

        /// <summary>Get the ArrayList object containing all opened documents.</summary>
        public static ArrayList DocList
        {
            get { return g_DocList; }
        }

        public static BaseObjectCollList CopyBuffer
        {
            get { return g_CopyBuffer; }
        }

        /// <summary>Get the BasePropertiesCollection object containing all shown properties of the object in property-Pane.</summary>
        public static BasePropertiesCollection BaseProps
        {
            get { return g_BaseProps; }
        }

        /// <summary>Get the Categories object containing all categorised BaseObjectCategory objects.</summary>
        public static Categories Categories
        {
            get { return g_Categories; }
        }

        /// <summary>Get the type dictionary of all internal types.</summary>
        public static BaseDictionary<Type, Type> InternalDict
		{
			get { return g_InternalDict; }
        }

        /// <summary>Gets/Sets the main form of the application.</summary>
        public static IMDIParent MDIParent
        {
            get { return g_MDIParent; }
            set 
            {
                // MDIParent can be set only once. A second assignment throws, even when the same
                // form is assigned again.
                if (g_MDIParent != null)
                    throw new BaseInvalidOperationException(String.Format(Strings.strExcAlreadySet, "Application.MDIParent"));

                g_MDIParent = value; 
            }
        }

        /// <summary>Get the form of the application as IWin32Window for owner usage.</summary>
        public static IWin32Window MDIWindow
        {
            get { return g_MDIParent as IWin32Window; }
        }

        /// <summary>Get the form of the application as Form for owner usage.</summary>
        public static System.Windows.Forms.Form MDIForm
        {
            get { return g_MDIParent as System.Windows.Forms.Form; }
        }

        /// <summary>Get the application paintbox object.</summary>
        public static DalraVelHost PlugInHost
        {
            get { return g_PlugInHost; }
        }

        /// <summary>Get active view.</summary>
        public static IView ActiveView
        {
            get 
            {
                if (g_MDIParent == null)
                    return null;

                System.Windows.Forms.Form form = MDIForm;
                if (form == null)
                    return null;

				// Only an active MDI child that implements IView counts as a view. Other child
				// forms yield null.
				return form.ActiveMdiChild as IView;
            }
        }

        /// <summary>Get active view map.</summary>
        /// <returns>Activ view map.</returns>
		public static IViewMap ActiveViewMap
        {
            get 
            {
                IView view = ActiveView;
                if (view == null)
                    return null;

                return view.ViewMap; 
            }
        }

        /// <summary>Get active view manager.</summary>
        public static ViewMan ActiveViewMan
        {
            get 
            {
                IViewMap viewMap = ActiveViewMap;
                if (viewMap == null)
                    return null;

                return viewMap.ViewMan;
            }
        }

        /// <summary>Get active foil.</summary>
        public static BFoil ActiveFoil
        {
            get 
            {
                IViewMap viewMap = ActiveViewMap;
                if (viewMap == null)
                    return null;

                return viewMap.ActiveFoil;
            }
        }

        private static Document activeDocument;
        /// <summary>Get active document.</summary>
        public static Document ActiveDocument
        {
            get 
            {
                // The document cached by OnMdiChildActivate takes precedence over the active MDI
                // child. It stays until the last visible view of a document closes, even after
                // focus moves to a non-view child.
                if (activeDocument != null)
                    return activeDocument;

                if (g_DocList.Count == 0)
                    return null;

                IView view = ActiveView;
                if (view == null)
					return null;

				return view.Document;
			}
        }

        /// <summary>Get or set the text of the command line.</summary>
        public static string StatusbarText
        {
            get 
            {
                if (g_MDIParent == null)
                    return "";

                return g_MDIParent.StatusText; 
            }
            set 
            {
                if (g_MDIParent == null)
                    return;

                g_MDIParent.StatusText = value; 
            }
        }

        /// <summary>Get or set the text in the statusbar's coordinate area.</summary>
        public static string StatusbarCoord
        {
			get 
			{
				if (g_MDIParent == null)
					return "";

				return g_MDIParent.StatusCoord; 
			}
			set 
			{
				if (g_MDIParent == null)
					return;

				g_MDIParent.StatusCoord = value; 
			}
        }

        /// <summary>Get the print-document object.</summary>
        public static Cad.CyCore.Printing.PrintDocument PrintDocument
        {
            get 
            {
                if (g_MDIParent == null)
                    return null;

                return g_MDIParent.PrintDocument; 
            }
        }

        /// <summary>Check if the application is printing the document.</summary>
        public static bool IsPrinting
        {
            get 
            {
                // The printing state is false when there is no main form or no print document.
                if ((MDIParent == null) || (MDIParent.PrintDocument == null))
                    return false;

                return MDIParent.PrintDocument.IsPrinting;
            }
        }

        /// <summary>Get the dictionary of registered objects of OptionsControlWizard.</summary>
        /// <remarks>Key type is wizardtool type.</remarks>
		public static BaseDictionary<Type, string> OptionsControlTools
		{
			get { return g_OptionsControlTools; }
		}

        /// <summary>Get the list of properties tools for edit tools.</summary>
		public static BaseList<EditToolsData> RegisteredEditTools
		{
			get { return g_RegisteredEditTools; }
		}

        public static BaseDictionary<string, string> AppMessages
		{
			get { return g_AppMessages; }
		}

        /// <summary>Get dictionary with base object types and count limits.</summary>
        public static BaseDictionary<Type, int> BaseObjectLimits
        {
            get { return g_BaseObjectLimits; }
        }

        /// <summary>Get the appliation id.</summary>
        /// <returns>Name of the application.</returns>
        public static string AppId
        {
            // This returns a constant placeholder text.
            get { return "Undefined application ID!"; }
        }

        /// <summary>Get application settings like directories.</summary>
        public static AppSettings Settings
        {
            get { return g_Settings; }
        }

        /// <summary>Get visualization settings like directories.</summary>
        public static VisuSettings VisuSettings
        {
            get { return g_VisuSettings; }
        }

        /// <summary>Get the view visibility template settings.</summary>
        public static ViewVisibilityTemplateSettings ViewVisibilityTemplateSettings
        {
            get { return g_ViewVisibilityTemplateSettings; }
        }

        /// <summary>Get the radial grid instance to use at runtime.</summary>
		public static V2DGridRadial RadialGrid
		{
			get { return g_RadialGrid; }
        }

        /// <summary> Get the default unit for length</summary>
        public static Unit DefaultLengthUnit
        {
            get { 
                try
                {
                    // The index is PhysicalMagnitude.Length, so the check requires Units.Length >=
                    // that index. If the array is exactly that long, the indexing throws and is
                    // caught below, and the getter returns null.
                    if ((Application.Settings.Unit != null) && (Application.Settings.Unit.Units != null) && (Application.Settings.Unit.Units.Length >= (int)PhysicalMagnitude.Length))
                        return Application.Settings.Unit.Units[(int)PhysicalMagnitude.Length];
                    else
                        return GlobalConfig.Units[(int)PhysicalMagnitude.Length];
                }
                catch (Exception ex)
                {
                     Logging.Log(null, "Application.DefaultLengthUnit", ex);
                }

                // This is reached only after an exception was logged. Callers such as
                // SetCurrentCoordinates use the result without a null check.
                return null;
            }
        }

        /// <summary>Get the ThreadController instanceused to manage background threads.</summary>
        public static ThreadController ThreadController
        {
            get { return g_ThreadController; }
        }

        /// <summary>
        ///     Get or sets the catalog object path known to the application. It should be set
        ///     if ObjectTreeViewer calls PlaceObject. If user plays with mouse-related zoom 
        ///     parameters or rotation then user go to different catalog object and new catalog 
        ///     object is drawn. This can be usefull e.g. for small rectangular foil. 
        ///     Then the zoom factor from first object is applied to second one =>
        ///     the object can be zero size or too big.
        /// </summary>
        public static string CurrentCatalogObjectPath { get; set; }

		//
		// Application member functions. 
		//
		/// <summary>Perform all initializations that need an valid window handle.</summary>
		public static void Initialize()
		{
            // Initialize the members
			g_Settings = new AppSettings();
			g_VisuSettings = new VisuSettings();
			g_ViewVisibilityTemplateSettings = new ViewVisibilityTemplateSettings();

            // Initialize application
            InitTextVariables();

            // Default tools
            ToolPlaceObject.SpecializedToolTypes[FileTypeCategory.Unspecified] = typeof(ToolPlaceObject);

			// Register the wizard tools for the OptionsControl.
			RegisterOptionsControlTool(typeof(ToolPlaceSymbol), Strings.strToolPlaceSymbolDescription);
			RegisterOptionsControlTool(typeof(ToolPlaceObject), Strings.strToolPlaceObjectDescription);
            // The invisible-type list is made unique only at the end of Initialize. Types marked
            // invisible before this point can be added twice.
            g_InvisibleTypes.IsUnique = true;
        }
        /// <summary>Perform all initializations after initializing of all toolbars</summary>
        public static void InitializeCoreTools()
        {
            // Toolbar
            g_ToolbarImageList.ColorDepth = ColorDepth.Depth32Bit;
            g_ToolbarImageList.TransparentColor = Color.Transparent;
            // The image indices are taken from the Add results and must stay paired with the tools
            // that use them. The editing-toolbar icon serves as the category default image.
            int toolbarIconIndex = g_ToolbarImageList.Images.Add(ResourceHelper.LoadBitmap("btnEditingToolbar"), Color.Transparent);
            int selectWizardIconIndex = g_ToolbarImageList.Images.Add(ResourceHelper.LoadBitmap("btnSelectWizard"), Color.Transparent);
            int deleteWizardIconIndex = g_ToolbarImageList.Images.Add(ResourceHelper.LoadBitmap("btnDeleteWizard"), Color.Transparent);
            int closeViewsWizardIconIndex = g_ToolbarImageList.Images.Add(ResourceHelper.LoadBitmap("btnCloseViewsWizard"), Color.Transparent);
            //
            // Select Wizard
            //
            ToolsData selectWizard;
            selectWizard = new ToolsData(ResourceHelper.GetGuid("SelectWizard"));
            selectWizard.ToolType = ToolsData.TypeOfTool.PushButton;
            selectWizard.ToolName = Strings.strEditingSelectWizard;
            selectWizard.ToolTipText = selectWizard.ToolName;
            selectWizard.ToolImageIndex = selectWizardIconIndex;
            selectWizard.ToolClickHandler = new ToolClickEventHandler(SelectWizard.OnSelectWizard);
            ModificationToolbarAddTool(Strings.strEditingToolbar, toolbarIconIndex, g_ToolbarImageList, selectWizard);
            // Each wizard is added to the modification toolbar first and then placed on the Edit
            // ribbon by its tool ID. Both steps do nothing when MDIParent is null.
            RibbonTabAddExistingTool(selectWizard.ToolID.ToString(), ApplicationRibbonTabs.RibbonEdit.ToString(), EditRibbonGroups.EditWizards.ToString());
            //
            // Delete Wizard
            //
            ToolsData deleteWizard;
            deleteWizard = new ToolsData(ResourceHelper.GetGuid("DeleteWizard"));
            deleteWizard.ToolType = ToolsData.TypeOfTool.PushButton;
            deleteWizard.ToolName = Strings.strEditingDeleteWizard;
            deleteWizard.ToolTipText = deleteWizard.ToolName;
            deleteWizard.ToolImageIndex = deleteWizardIconIndex;
            deleteWizard.ToolClickHandler = new ToolClickEventHandler(DeleteWizard.OnDeleteWizard);
            ModificationToolbarAddTool(Strings.strEditingToolbar, toolbarIconIndex, g_ToolbarImageList, deleteWizard);
            RibbonTabAddExistingTool(deleteWizard.ToolID.ToString(), ApplicationRibbonTabs.RibbonEdit.ToString(), EditRibbonGroups.EditWizards.ToString());
            //
            // Close Views Wizard
            //
            ToolsData closeViewsWizard;
            closeViewsWizard = new ToolsData(ResourceHelper.GetGuid("CloseViewsWizard"));
            closeViewsWizard.ToolType = ToolsData.TypeOfTool.PushButton;
            closeViewsWizard.ToolName = Strings.strEditingCloseViewsWizard;
            closeViewsWizard.ToolTipText = closeViewsWizard.ToolName;
            closeViewsWizard.ToolImageIndex = closeViewsWizardIconIndex;
            closeViewsWizard.ToolClickHandler = new ToolClickEventHandler(CloseViewsWizard.OnCloseViewsWizard);
            ModificationToolbarAddTool(Strings.strEditingToolbar, toolbarIconIndex, g_ToolbarImageList, closeViewsWizard);
            RibbonTabAddExistingTool(closeViewsWizard.ToolID.ToString(), ApplicationRibbonTabs.RibbonEdit.ToString(), EditRibbonGroups.EditWizards.ToString());
        }

        /// <summary>Actions for application.</summary>
        public static void OnAppInitialized()
        {
            try
            {
                Util.InitializeApplicationClassVersions();
            }
            catch (Exception ex)
            {
                Logging.Log(null, ex);
            }
        }


        /// <summary>Perform all initializations needed after docs are loaded at application startup.</summary>
        public static void Reanimate()
        {
            // After startup loading, the view managers of every open document are switched back
            // on.
            foreach (Document doc in g_DocList)
            {
                if (doc != null)
                    doc.EnableAllViewMans(true);
            }

            Document activeDoc = ActiveDocument;
            if (activeDoc != null)
			{
                // Any tool left on the active document's stack is aborted, and selection mode is
                // restored on the main form.
                activeDoc.ToolStack.AbortAllTools();
                MDIParent.SetSelectionMode(true);
			}
        }

        /// <summary>
        /// Use this to register an base object type so it can be used as an object.
        /// </summary>
        /// <param name="baseObjectCategory">Category of new base object type.</param>
        /// <param name="baseObjectType">Type of the base object.</param>
        /// <param name="baseObjectName">Name of the base object (for display).</param>
        /// <param name="isVisible">
        /// Allows to set if this type of BaseObject is shown or not in the Targetlist. Default: true.
        /// </param>
        public static void RegisterBaseObjectType(BaseObjectCategory baseObjectCategory, Type baseObjectType, string baseObjectName, bool isVisible = true)
        {
            if (baseObjectCategory == null)
				throw new BaseArgumentNullException("baseObjectCategory");
			if (baseObjectType == null)
				throw new BaseArgumentNullException("baseObjectType");
			if (baseObjectName == null)
                throw new BaseArgumentNullException("baseObjectName");

            baseObjectCategory.BaseObjectTypes.Add(baseObjectType, baseObjectName);
            // One category object can register many types and is added to g_Categories only once.
            // Duplicate type names within a category are handled by BaseObjectTypes.Add.
            if (!g_Categories.ContainsCategory(baseObjectCategory))
                g_Categories.AddCategory(baseObjectCategory);
            if (!isVisible)
                g_InvisibleTypes.Add(baseObjectType);
        }
        public static void RegisterBaseObjectType(string category, Type baseObjectType, string baseObjectName, bool isVisible = true)
        {
            if (category == null)
                throw new BaseArgumentNullException("category");
            if (baseObjectType == null)
                throw new BaseArgumentNullException("baseObjectType");
            if (baseObjectName == null)
                throw new BaseArgumentNullException("baseObjectName");

            // The category is looked up by name, with false passed as the second argument. A new
            // category is created and added only when none is found.
            BaseObjectCategory baseObjectCategory = g_Categories.FindCategoryByName(category, false);
            if (baseObjectCategory == null)
            {
                baseObjectCategory = new BaseObjectCategory(category);
                g_Categories.AddCategory(baseObjectCategory);
            }

            baseObjectCategory.BaseObjectTypes.Add(baseObjectType, baseObjectName);
            if (!isVisible)
                g_InvisibleTypes.Add(baseObjectType);
        }
        /// <summary>
        /// Registers an internal objectType. An internal object type will not displayed as an object type and will be not available
        /// by copy/paste and serialization. Each internal type has a parent type, these parent types are available by copy/paste 
        /// and serialization of the object type.
        /// </summary>
        public static void RegisterInternalBaseObjectType(Type baseObjectType, Type parentObjectType)
		{
            if (baseObjectType == null)
				throw new BaseArgumentNullException("baseObjectType");

			// Each internal type can have only one parent. A second registration throws instead of
			// overwriting the first.
			if (g_InternalDict.ContainsKey(baseObjectType))
                throw new BaseArgumentException("Trying to register an internal baseObjectType twice.", "baseObjectType");

			g_InternalDict.Add(baseObjectType, parentObjectType);
		}

        /// <summary>Register all base objects defined in the core application.</summary>
        /// <remarks>If the registration of one type fails an exception will be thrown to inform calling
        /// function.</remarks>
        public static void RegisterCoreBaseObjectTypes()
        {
			BaseObjectCategory baseCore2D = new BaseObjectCategory(null, Strings.strCatGraphics2D, true, true, true);
            BaseObjectCategory baseCore3D = new BaseObjectCategory(Strings.strCatGraphics3D);
            BaseObjectCategory baseCoreAid = new BaseObjectCategory(Strings.strCatConstrAid);
            BaseObjectCategory baseCoreMeasurement = new BaseObjectCategory(Strings.strCatMeasurement);

            RegisterBaseObjectType(baseCore2D, typeof(BaseArc), Strings.strArcPlural, true);
            RegisterBaseObjectType(baseCore2D, typeof(BaseCircle), Strings.strCirclePlural, true);
            RegisterBaseObjectType(baseCore2D, typeof(BaseEllipse), Strings.strEllipsePlural, true);
            RegisterBaseObjectType(baseCore2D, typeof(BaseImage), Strings.strImages, true);
            RegisterBaseObjectType(baseCore2D, typeof(BaseLine), Strings.strLinePlural, true);
            RegisterBaseObjectType(baseCore2D, typeof(BaseArrow), Strings.strArrowPlural, true);
            RegisterBaseObjectType(baseCore2D, typeof(BaseMultiLines), Strings.strMultiLinesPlural, true);
			RegisterBaseObjectType(baseCore2D, typeof(BasePoint), Strings.strPointPlural, true);
            RegisterBaseObjectType(baseCore2D, typeof(BasePoly), Strings.strPolyPlural, true);
            RegisterBaseObjectType(baseCore2D, typeof(BasePolyEx), Strings.strPolyExPlural, true);
			RegisterBaseObjectType(baseCore2D, typeof(BasePolyExList), Strings.strPolyListPlural, true);
			RegisterBaseObjectType(baseCore2D, typeof(BaseRect), Strings.strRectPlural, true);
            RegisterBaseObjectType(baseCore2D, typeof(BaseTriangle), Strings.strTriangle, true);
            RegisterBaseObjectType(baseCore2D, typeof(BSymbol), Strings.strSymbolPlural, true);
			RegisterBaseObjectType(baseCore2D, typeof(BText), Strings.strTexts, true);
			RegisterBaseObjectType(baseCore2D, typeof(BChildTextLabel), Strings.strChildTextLabelPlural, true);

            RegisterBaseObjectType(baseCore3D, typeof(BMeshObject), Strings.strMeshObjects, true);
			RegisterBaseObjectType(baseCore3D, typeof(Cad.CyCore.Groups.BBaseObjectGroup), Strings.strObjectGroupPlural, true);

            RegisterBaseObjectType(baseCoreAid, typeof(BGuide), Strings.strGuides, true);
            RegisterBaseObjectType(baseCoreAid, typeof(BGridRectangular), Strings.strGridRect, true);
            RegisterBaseObjectType(baseCoreAid, typeof(BSection), Strings.strSectionSymbols, true);
            RegisterBaseObjectType(baseCoreAid, typeof(BSectionText), Strings.strSectionTextPlural, true);
			RegisterBaseObjectType(baseCoreAid, typeof(BOrigin), Strings.strOrigin, false);
			RegisterBaseObjectType(baseCoreAid, typeof(BNorthArrow), Strings.strNorthArrowSingular, true);
			RegisterBaseObjectType(baseCoreAid, typeof(BGuide3D), Strings.strGuides3D, true);

            RegisterBaseObjectType(baseCoreMeasurement, typeof(BMeasure), Strings.strMeasure, true);
            RegisterBaseObjectType(baseCoreMeasurement, typeof(BMeasure3D), Strings.strMeasure3D, true);
            RegisterBaseObjectType(baseCoreMeasurement, typeof(BMeasureText), Strings.strMeasureTextSingular, true);
            
            // BMeasureLine is registered as an internal type of BMeasure. It is not shown as an
            // object type, and copy/paste and serialization go through BMeasure.
            RegisterInternalBaseObjectType(typeof(BMeasureLine), typeof(BMeasure));
        }

        /// <summary>Get the localized name of the registered base object</summary>
        /// <returns>Name if registered or null.</returns>
        public static string GetRegisteredBaseObjectName(Type baseObjectType)
        {
            return g_Categories.FindBaseObjectTypeName(baseObjectType);
        }

        /// <summary>
        /// Registers a BaseObjectTemplate's behavior. This interface can be used to notify relatives about object changes.
        /// Never use this interface manually to register BaseObjectRelatives. This behavior is automaticaly added by 
        /// the appropriate constructor.
        /// </summary>
        /// <param name="baseProps">New base object type.</param>
        public static void RegisterBasePropertiesObject(BaseProperties baseProps)
        {
			if (baseProps == null)
                throw new BaseArgumentNullException("baseProps");

            // Set the defaults which are only set with constructors that have no arguments or with CloneNew().
			// See BasePropertiesObject.TheBaseObject.
            if (baseProps is ICyDialogDefaultsProvider)
            {
                ICyDialogDefaultsProvider dialogDefaultsProvider = (ICyDialogDefaultsProvider)baseProps;

                // Register ttd-specific defaults first, please.
                // Try to read general settings that are stored for all ttds of that type at minimum:
				if (!dialogDefaultsProvider.ReadDefaults(new CyDialogDefaultsEventArgs(baseProps, false)))
					// Try to read defaults tagged with an index, otherwise (.TheBaseObject is always set by property holder):
					// Both (above and below) calls return false if defaults aren't present.
					dialogDefaultsProvider.ReadDefaults(new CyDialogDefaultsEventArgs(baseProps));
            }

            BaseProps.Add(baseProps);
        }

        /// <summary>Register core properties.</summary>
        /// <remarks>If the registration of one type fails an exception will be thrown to inform calling
        /// function.</remarks>
        public static void RegisterCoreBaseProperties()
        {
			RegisterBasePropertiesObject(new GuideProperties());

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
			RegisterBasePropertiesObject(new TextProperties(typeof(BMeasureText), 0));
			// BMeasureText gets three text property sets, registered with the second constructor
			// argument set to 0, 3 and 7.
			RegisterBasePropertiesObject(new TextProperties(typeof(BMeasureText), 3));
			RegisterBasePropertiesObject(new TextProperties(typeof(BMeasureText), 7));

            RegisterBasePropertiesObject(new ChildTextLabelProperties());
			RegisterBasePropertiesObject(new TextProperties(typeof(BChildTextLabel), 0));

			RegisterBasePropertiesObject(new SectionProperties(typeof(BSection), 0));
        }

        /// <summary>Register options control wizard tool implementing ICalculationWizardTool.</summary>
        /// <param name="toolType">Type of the wizard tool.</param>
        /// <param name="localizedName">Name of the tool.</param>
        public static void RegisterOptionsControlTool(Type toolType, string localizedName)
        {
			if (toolType == null)
                throw new BaseArgumentNullException("toolType");

			if (g_OptionsControlTools.ContainsKey(toolType))
                throw new BaseArgumentException("Trying to register a toolType twice.", "toolType");

            g_OptionsControlTools.Add(toolType, localizedName);
        }

		/// <summary>
		/// Registers an application specific message that can be shown by <see cref="CyMessageDialog"/> or log messages.
		/// </summary>
		/// <param name="identifier">Identifier of the application message.</param>
		/// <param name="localizedName">Localized user friendly name.</param>
		/// <param name="activate">Allows the message to be shown.</param>
		public static void RegisterAppMessage(string identifier, string localizedName, bool activate = true)
        {
			// A null or empty identifier is rejected. Note that the exception names "appSetting"
			// rather than the parameter.
			if (string.IsNullOrEmpty(identifier))
				throw new BaseArgumentNullException("appSetting");

			if (g_AppMessages.ContainsKey(identifier))
				throw new BaseArgumentException("Trying to register an app-message twice.", "identifier");

			g_AppMessages.Add(identifier, localizedName);

            // A state already stored in the settings is kept. The activate argument only seeds new
            // identifiers, so g_Settings must exist, which means Initialize has run.
            if (!g_Settings.Message.MessageStates.ContainsKey(identifier))
				g_Settings.Message.MessageStates.Add(identifier, activate);
		}
        /// <summary>Add a tool to the modification toolbar.</summary>
        /// <param name="categoryName">
        /// Name of the toolbar's tool's category. If category is not existing, a new one will be created. 
		/// If categoryName is empty the default category will be used.
        /// </param>
        /// <param name="categoryImageIndex">Default image index for the category.</param>
        /// <param name="categoryImages">
        /// Image list for the category. If categoryName already exists and imageList is not null 
        /// the existing category's image list is removed and replaced by imageList. Ignored if imageList is null.
        /// </param>
        /// <param name="tool">
        /// Tool that should be added. If tool's toolID already exists in the toolbar, the
        /// existing tool is removed and replaced by imageList. If 
        /// tool's imageIndex is -1 it will be set to the category's default value.
        /// </param>
        /// <param name="ribbon">Ribbon tab for the tool.</param>
        /// <param name="ribbonGroup">Ribbon group for the tool.</param>
        public static void ModificationToolbarAddTool(string categoryName, int categoryImageIndex, ImageList categoryImages, ToolsData tool, ApplicationRibbonTabs ribbon = ApplicationRibbonTabs.None, string ribbonGroup = "")
        {
            // Toolbar, ribbon, menu and undo-list calls are silently ignored until MDIParent is
            // set.
            if (g_MDIParent != null)
                g_MDIParent.ModificationToolbarAddTool(categoryName, categoryImageIndex, categoryImages, tool, ribbon, ribbonGroup);
        }

        /// <summary>
        /// Modification toolbar: Shows the tools that belong to the defined category.
        /// </summary>
        /// <param name="categoryName">Name of the category to be shown. 
        /// If category does not exist or is null nothing changes.</param>
        public static void ModificationToolbarSelectCategory(string categoryName)
        {
            if (g_MDIParent != null)
                g_MDIParent.ModificationToolbarSelectCategory(categoryName);
        }

        /// <summary>
        /// Registers a tool that can work on selected objects and is using properties-tool.
        /// </summary>
        /// <param name="editToolsData">Tool to be registered.</param>
        public static void RegisterEditToolsData(EditToolsData editToolsData)
        {
			if (editToolsData == null)
				throw new BaseArgumentNullException("editToolsData");

			// Duplicate detection relies on Contains, that is, on the equality defined by
			// EditToolsData.
			if (g_RegisteredEditTools.Contains(editToolsData))
				throw new BaseArgumentException("Argument already registered.", "editToolsData");

            // A filter with neither ignore types nor include types is rejected.
            if ((!editToolsData.TypeFilter.HasIgnoreTypes) && (!editToolsData.TypeFilter.HasIncludeTypes))
                throw new BaseArgumentException("Argument has empty type filter. Are you sure what you are doing?", "editToolsData");

            g_RegisteredEditTools.Add(editToolsData);
		}

        /// <summary>Add top-level menu to the menu bar or Ribbon.</summary>
        /// <param name="menuID">Unique ID for the menu that will be shown in the menu entry.</param>
        /// <param name="menuText">The text of the menu entry.</param>
        /// <param name="menuImage">The image of the menu entry.</param>
        /// <remarks>If the entry is already added, an exception will be thrown.</remarks>
        public static void PlugInMenubarAddMenu(Guid menuID, string menuText, System.Drawing.Image menuImage, string ribbon, string ribbonGroup)
        {
            // An empty Guid or missing menu text is rejected even when no main form exists yet.
            if (menuID == Guid.Empty)
                throw new BaseArgumentException("Invalid Guid (Guid is empty).", "menuID");
			if (string.IsNullOrEmpty(menuText))
				throw new BaseArgumentException("Menu-Text is missing", "menuText");

			if (g_MDIParent != null)
                g_MDIParent.PlugInMenubarAddMenu(menuID, menuText, menuImage, ribbon, ribbonGroup);
        }

        /// <summary>Remove top-level menu from the Ribbon.</summary>
        /// <param name="menuID">Unique ID of the menu that should not be shown anymore.</param>
        public static void PlugInMenubarRemoveMenu(Guid menuID)
        {
            if (menuID == Guid.Empty)
                throw new BaseArgumentException("Invalid Guid (Guid is empty).", "menuID");

            if (g_MDIParent != null)
                g_MDIParent.PlugInMenubarRemoveMenu(menuID);
        }

        /// <summary>Add menu entries to a given menu.</summary>
        /// <param name="menuID">Unique ID of the menu where the given entries should be placed.</param>
        /// <param name="entryImages">Images for the menu entries.</param>
        /// <param name="menuEntryList">Configuration objects that describe the menu entries.</param>
        public static void PlugInMenubarAddMenuEntries(Guid menuID, ImageList entryImages, MenuEntryList menuEntryList)
        {
            if (menuID == Guid.Empty)
                throw new BaseArgumentException("Invalid Guid (Guid is empty).", "menuID");
            if (entryImages == null)
                throw new BaseArgumentNullException("entryImages");
            if (menuEntryList == null)
                throw new BaseArgumentNullException("menuEntryList");

            if (g_MDIParent != null)
                g_MDIParent.PlugInMenubarAddMenuEntries(menuID, entryImages, menuEntryList);
		}

        /// <summary>Add one menu entry to Plug-In menu.</summary>
        /// <param name="menuEntry">Configuration object for menu entry that should be added.</param>
        public static void AddPlugInMenuEntry(PlugInMenuEntry menuEntry)
        {
            if (menuEntry == null)
                throw new BaseArgumentNullException("menuEntry");

            if (g_MDIParent != null)
                g_MDIParent.AddPlugInMenuEntry(menuEntry);
        }

        /// <summary>Remove a menu entry from menubar.</summary>
        /// <param name="menuID">The Id of the menu from which the menu-entry should be removed.</param>
        /// <param name="menuEntryID">Unique id of menu entry to remove.</param>
        public static void PlugInMenubarRemoveEntry(Guid menuID, Guid menuEntryID)
        {
            if (menuID == Guid.Empty)
                throw new BaseArgumentException("Invalid Guid (Guid is empty).", "menuID");
            if (menuEntryID == Guid.Empty)
                throw new BaseArgumentException("Invalid Guid (Guid is empty).", "menuEntryID");

            if (g_MDIParent != null)
                g_MDIParent.PlugInMenubarRemoveEntry(menuID, menuEntryID);
        }

        /// <summary>Add an image to the plugin menu</summary>
        /// <param name="menuImage">The image that should be added.</param>
        /// <param name="transparentColor">The color to be used as transparent color.</param>
        /// <returns>The index of the image in the image list or -1.</returns>
        public static int AddPlugInMenuImage(System.Drawing.Image menuImage, System.Drawing.Color transparentColor)
        {
            if (menuImage == null)
                throw new BaseArgumentNullException("menuImage");

            // The result is -1 when there is no main form to own the image list.
            if (g_MDIParent != null)
                return g_MDIParent.AddPlugInMenuImage(menuImage, transparentColor);
            else
                return -1;
        }

        /// <summary>Enables/disables a menu entry from menubar.</summary>
        /// <param name="menuID">The Id of the menu that holds the menu-entry.</param>
        /// <param name="menuEntryID">Unique id of menu entry to enable or disable.</param>
        /// <param name="enable">The flag for enabling/disabling the menu item.</param>
        public static void PlugInMenubarEnableEntry(Guid menuID, Guid menuEntryID, bool enable)
        {
            if (menuID == Guid.Empty)
                throw new BaseArgumentException("Invalid Guid (Guid is empty).", "menuID");
            if (menuEntryID == Guid.Empty)
                throw new BaseArgumentException("Invalid Guid (Guid is empty).", "menuEntryID");

            if (g_MDIParent != null)
                g_MDIParent.PlugInMenubarEnableEntry(menuID, menuEntryID, enable);
        }

        /// <summary>Add a tool to Ribbon tab category.</summary>
        /// <param name="categoryName">
        /// Name of the ribbon tab category. If category is not existing, the tool will be added into
        /// first category.
        /// </param>
        /// <param name="categoryImageIndex">
        /// Default image index for category tools.
        /// </param>
        /// <param name="categoryImages">Image list for the tools.</param>
        /// <param name="tool">Tool that will be added.</param>
        /// <param name="createSuMenu">
        /// Should a sub-menu created for this tool.
        /// </param>
        public static void RibbonTabAddTool(string categoryName, int categoryImageIndex,
            ImageList categoryImages, ToolsData tool, ApplicationRibbonTabs ribbon, string ribbonGroup, bool createSuMenu = false)
        {
            if (g_MDIParent != null)
                g_MDIParent.RibbonTabAddTool(categoryName, categoryImageIndex, categoryImages, tool, ribbon, ribbonGroup, createSuMenu);
        }

        public static void RibbonToolAddPopupMenu(ImageList images, ToolsData tool, string parentToolId, bool cretaSubPopupMenus)
        {
            // The cretaSubPopupMenus argument is not passed on. false is always forwarded.
            if (g_MDIParent != null)
                g_MDIParent.RibbonToolAddPopupMenu(images, tool, parentToolId, false);
        }

        /// <summary>Add an existing tool to Ribbon tab category.</summary>
        /// <param name="toolKey">
        /// The key of the existing tool.
        /// </param>
        /// <param name="ribbonTabKey">The key of the ribbon tab.</param>
        /// <param name="ribbonGroupKey">The key of the ribbon group.</param>
        public static void RibbonTabAddExistingTool(string toolKey, string ribbonTabKey, string ribbonGroupKey)
        {
            if (g_MDIParent != null)
                g_MDIParent.RibbonTabAddExistingTool(toolKey, ribbonTabKey, ribbonGroupKey);
        }

        /// <summary>Add an new ribbon group to Ribbon tab category.</summary>
        /// <param name="ribbonTabKey">
        /// The key of the existing group.
        /// </param>
        /// <param name="newGroup">
        /// The new group.
        /// </param>
        /// <param name="imageList">
        /// The group image list.
        /// </param>
        public static void RibbonTabAddGroup(string ribbonTabKey, RibbonGroupData newGroup, ImageList imageList)
        {
            if (g_MDIParent != null)
                g_MDIParent.RibbonTabAddGroup(ribbonTabKey, newGroup, imageList);
        }

        /// <summary>Add an new ribbon tap with existing item to Ribbon tabs.</summary>
        /// <param name="ribbonTabData">
        /// The existing data of ribbon tab.
        /// </param>
        public static void AddRibbonTabWithExistingTools(RibbonTabData ribbonTabData)
        {
            if (g_MDIParent != null)
                g_MDIParent.AddRibbonTabWithExistingTools(ribbonTabData);
        }

        public static void QuickAccessToolBarAddExistingTools(Guid key)
        {
            if (g_MDIParent != null)
                g_MDIParent.QuickAccessToolBarAddExistingTools(key);
        }

        /// <summary>Collect the plug-ins.</summary>
        /// <remarks>
		/// Store the collected plug-ins in plugIns member. Does nothing if collecting 
		/// of the plug-ins already done BEFORE!
		/// </remarks>
        public static void CollectPlugIns()
        {
            // g_PlugInHost is readonly and initialised, so these null checks always pass.
            if (g_PlugInHost != null)
                g_PlugInHost.CollectPlugIns();
        }


        /// <summary>Initialize found plug-ins.</summary>
        public static void InitializePlugIns()
        {
            if (g_PlugInHost != null)
                g_PlugInHost.InitializePlugIns();
        }

        /// <summary>Finalize all registered plug-ins.</summary>
        public static void FinalizePlugIns()
        {
            if (g_PlugInHost != null)
                g_PlugInHost.FinalizePlugIns();
        }

        /// <summary>Report all plug-ins that got a load exception.</summary>
        public static void ReportPlugInsLoadErrors()
        {
            if (g_PlugInHost != null)
                g_PlugInHost.ReportPlugInsLoadErrors();
        }

        /// <summary>Show specified plug-ins that should be shown at application startup.</summary>
        public static void ShowStartupPlugIns()
        {
            if (g_PlugInHost != null)
                g_PlugInHost.ShowStartupPlugIns();
        }

        /// <summary>Notifies plug-in that the application is beeing closed or want to be closed.</summary>
        /// <param name="e">
        /// Eventargs to be used to prepare for application shutdown. If it is cancelled every IPlugIn
        /// implementer has to call MDIParent.OnAppicationClosing() on its own to allow closing the 
        /// application.
        /// </param>
        public static void NotifyPlugInsApplicationClosing(CancelEventArgs e)
        {
            // The plug-in host is told about the close request. A handler that cancels is
            // responsible for closing the application later.
            PlugInHost?.OnApplicationClosing(e);
        }

        /// <summary>Refreshes the main window's buttons for the current tool and selection.</summary>
        /// <param name="updateToolbarsManager">Whether the toolbars manager is refreshed as well.</param>
        public static void UpdateState(bool updateToolbarsManager)
        {
            MDIParent?.UpdateModificationHowButtons(updateToolbarsManager);
        }

        /// <summary>Shows html-help for a view.</summary>
        /// <param name="id">id as used in CyRdk.</param>
        public static void ShowHtmlHelp(string id, bool callDirectly)
        {
            HtmlHelpEventHandlerArgs helpArgs = new HtmlHelpEventHandlerArgs(id, callDirectly);

            // Nothing happens when no handler is subscribed.
            HtmlHelpRequest?.Invoke(helpArgs);
        }

        /// <summary>
        /// Adds an entry to the undo list box.
        /// </summary>
        public static void AddToUndoListBox(string undoText)
        {
            if (g_MDIParent != null)
                g_MDIParent.AddToUndoListBox(undoText);
        }

        /// <summary>
        /// Adds an entry to the redo list box.
        /// </summary>
        public static void AddToRedoListBox(string redoText)
        {
            if (g_MDIParent != null)
                g_MDIParent.AddToRedoListBox(redoText);
        }

        /// <summary>
        /// Removes an entry from the undo list box.
        /// </summary>
        public static void RemoveFromUndoListBox(int index)
        {
            if (g_MDIParent != null)
                g_MDIParent.RemoveFromUndoListBox(index);
        }

        /// <summary>
        /// Removes an entry from the redo list box.
        /// </summary>
        public static void RemoveFromRedoListBox(int index)
        {
            if (g_MDIParent != null)
                g_MDIParent.RemoveFromRedoListBox(index);
        }

        public static void ClearUndoListBox()
        {
            if (g_MDIParent != null)
                g_MDIParent.ClearUndoListBox();
        }

        public static void ClearRedoListBox()
        {
            if (g_MDIParent != null)
                g_MDIParent.ClearRedoListBox();
        }

        public static void EnableUndoButton(bool enabled)
        {
            if (g_MDIParent != null)
                g_MDIParent.EnableUndoButton(enabled);
        }

        public static void EnableRedoButton(bool enabled)
        {
            if (g_MDIParent != null)
                g_MDIParent.EnableRedoButton(enabled);
        }

        public static IView CreateView(Document document, ViewMan viewMan, BFoil activeFoil, bool fullscreen)
        {
            if (g_MDIParent != null)
                return g_MDIParent.CreateView(document, viewMan, activeFoil, fullscreen);

            // No view can be created without a main form, so the result is null.
            return null;
        }

        public static void OnMdiChildActivate(IView activeView)
        {
            DocumentManager dm = DocManager as DocumentManager;
            if ((dm != null) && (activeView != null))
            {
                // Inform all observers about activating a document.
                if (activeDocument != activeView.Document)
                {
                    // The cache is only replaced, and ActiveDocumentChanged only fired, when the
                    // document actually changes. Switching between two views of the same document
                    // fires ActiveViewChanged alone.
                    activeDocument = activeView.Document;
                    dm.FireActiveDocumentChanged(new DocumentEventArgs(activeDocument));
                }
                // Inform all observers about activating a view.
                dm.FireActiveViewChanged(new ViewEventArgs(activeView));
            }
        }

        public static void OnMdiChildClosing(IView view, CancelEventArgs eventArgs)
        {
            DocumentManager dm = DocManager as DocumentManager;
            if (dm != null)
            {
                // The hideable-view cast uses view.ViewMap.ViewMan, so view and ViewMap must not
                // be null.
                IHideableView hideableView = view.ViewMap.ViewMan as IHideableView;
                // Check all reason to abort
                if (!MDIParent.IsApplicationClosing && !dm.IsClosingDocument(view.Document))
                {
                    // The view continues into the hide-or-warn checks when it is not being closed
                    // explicitly, or when it is being closed but is a hideable view whose
                    // HardCloseView is false. An explicit hard close skips straight to the save
                    // prompt.
                    if (!dm.IsClosingView(view) || (dm.IsClosingView(view) && hideableView != null && !hideableView.HardCloseView))
                    {   //All master views that are hidden or only 3D-Views are be hidden and 
                        //educed from the view count when document is saved
                        if (!DocumentLoader.IsClosingDocument(view.Document) && !CloseViewsWizard.IsClosingViews)
                        {
                            // if view is an hidable view we're doen!
                            if ((hideableView != null) && (view.Document.VisibleViewCount > 1))
                            {
                                // A hideable view is only hidden while another visible view of the
                                // document remains. Cancelling the close keeps the form alive and
                                // lets it be shown again later. The last visible view falls
                                // through to the save prompt.
                                hideableView.IsHidden = true;
                                view.ViewMap.ViewForm.Hide();
                                dm.FireViewVisibilityChanged(new ViewEventArgs(view));
                                eventArgs.Cancel = true;
                                return;
                            }
                            // check if the view has any view spezific data
                            else if (view.ViewMap.ViewFoil.BaseObjectList.Count > 0)
                            {
                                if (MessageBox.Show(MDIWindow, Strings.msgWarningViewSpecificData, view.ViewName, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                                {
                                    eventArgs.Cancel = true;
                                    return;
                                }
                            }
                        }
                    }
                }

                // The save prompt is only shown when the last visible view closes, because closing
                // it closes the document. Closing any other view never asks to save.
                if (view.Document.VisibleViewCount == 1)
                {
                    DialogResult result = DocumentManager.AskSaveDocument(MDIWindow, view.Document);

                    if (DialogResult.Cancel == result)
                    {
                        eventArgs.Cancel = true;
                        return;
                    }

                    else if ((DialogResult.None == result) && (!MDIParent.IsApplicationClosing && !dm.IsClosingDocument(view.Document)))
                    {
                        // Do NOT ask if PlugIn wants to close this doc otherwise he wouldn't
                        // be able to close it by using "hard" assignment of IsClosing property.

                        // Only ask if close document if WE are closing it (user wants to close the
                        // app or close a document) and no one else.

                        string name = view.Document.DocumentName;
                        string msg = String.Format(ResourceHelper.GetString("strCloseDocument"), name);
                        result = MessageBox.Show(MDIWindow, msg, name, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (DialogResult.No == result)
                        {
                            eventArgs.Cancel = true;
                            return;
                        }
                    }
                }
                // Observers get the last chance to veto. This runs after the user's dialogs, so a
                // veto here can follow an earlier answer to save.
                ViewCancelEventArgs viewEventArgs = new ViewCancelEventArgs(view);
                dm.FireViewClosing(viewEventArgs);
                if (viewEventArgs.Cancel)
                {
                    eventArgs.Cancel = true;
                    return;
                }
            }
        }

        public static void OnMdiChildClosed(IView view)
        {
            DocumentManager dm = DocManager as DocumentManager;
            if (dm != null)
            {
                // The view is removed before VisibleViewCount is checked, so the count already
                // excludes this view. A result of zero means the document has just lost its last
                // visible view.
                view.Document.RemoveView(view);
                dm.FireViewClosed(new ViewEventArgs(view));

                if (view.Document.VisibleViewCount == 0)
                {
                    // The cached active document is cleared before DocumentClosed fires. Handlers
                    // that read ActiveDocument then fall back to the active MDI child instead of
                    // the closed document.
                    activeDocument = null;
                    dm.FinishClosingDocument(view.Document);
                }
            }
        }

        public static void OnMdiParentClosing(CancelEventArgs eventArgs)
        {
            foreach (Document doc in g_DocList)
            {
                // Save prompts run document by document. The first Cancel aborts the shutdown, and
                // documents later in the list are not asked.
                if (DocumentManager.AskSaveDocument(MDIWindow, doc) == DialogResult.Cancel)
                {
                    eventArgs.Cancel = true;
                    return;
                }
            }

            // Running background threads are checked only after every document has passed its save
            // prompt. The default button is Cancel, and OK ends the threads with a 3000 ms limit
            // before the shutdown goes on.
            if (g_ThreadController.AnyRunningThreads)
            {
                if (MessageBox.Show(Strings.msgThreadsRunning, Strings.msgThreadsTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Cancel)
                {
                    eventArgs.Cancel = true;
                    return;
                }
                else
				{
                    // The argument 3000 is the time limit passed to TerminateAllThreads.
                    g_ThreadController.TerminateAllThreads(3000);
				}
            }
        }

        public static void ActivateView(IView view)
		{
			// Activating the view that is already active is skipped, so no redundant activation
			// events are raised.
			if ((view == null) || (ActiveView == view))
				return;

            ((Form)view.ViewMap.ViewForm).Activate();
        }

        public static void SetCurrentCoordinates(Cad.CyMath.Vector3 coord)
        {
            if (g_MDIParent == null)
                return;

            // The null check comes after the MDIParent check. Without a main form, even a null
            // coordinate returns silently.
            if (coord == null)
                throw new BaseArgumentNullException("coord");

            // If DefaultLengthUnit comes back null, the FormatValue calls below throw.
            Unit unit = Application.DefaultLengthUnit;

            Application.StatusbarCoord = string.Format("x: {0}\ty: {1}\tz: {2}", unit.FormatValue(coord.x), unit.FormatValue(coord.y), unit.FormatValue(coord.z));
		}

        private static ToolOptionsWindow g_OptionsWindow;
        public static ToolOptionsWindow InitToolOptionsWindow()
        {
            // One options window is reused. A later call only clears its controls. The Closed
            // handler resets the field, so the next call after closing builds a new window.
            if (g_OptionsWindow == null)
            {
                g_OptionsWindow = new ToolOptionsWindow();
                g_OptionsWindow.Owner = MDIWindow as System.Windows.Forms.Form;
                g_OptionsWindow.Closed += new EventHandler(OnOptionsWindowDestroyed);
            }
            else
				g_OptionsWindow.Controls.Clear();

			return g_OptionsWindow;
        }

        public static void CloseToolOptionsWindow()
        {
            CloseToolOptionsWindow(false);
        }

        internal static void CloseToolOptionsWindow(bool userClosed)
        {
            // Close is skipped while the window is already closing, which prevents a second Close
            // during shutdown.
            if (g_OptionsWindow != null && !g_OptionsWindow.BeingClosed)
            {
                g_OptionsWindow.UserClosed = userClosed;
                g_OptionsWindow.Close();
            }
        }

        private static void OnOptionsWindowDestroyed(object sender, EventArgs e)
        {
            g_OptionsWindow = null;  // Window will get destroyed
        }

        public static bool ShowingToolOptionsWindow
        {
            // A window that is in the middle of closing counts as not showing.
            get { return (g_OptionsWindow != null) && !g_OptionsWindow.BeingClosed; }
        }

		/// <summary>Get the list of invisible types like BMeasureLine objects.</summary>
		public static TypeList InvisibleTypes
		{
			get { return g_InvisibleTypes; }
        }
        #region Version ID
        //This can be used by the application to determine its version information.
        public static string VersionID
        {
            get
            {
                string[] version1 = System.Windows.Forms.Application.ProductVersion.Split('.');
                int mainVersion;
                // A major version below 6 produces no ID.
                int.TryParse(version1[0], out mainVersion);
                // Old versions (before V6) don't need this ID since they didn't store version information.
                if (mainVersion < 6)
                    return string.Empty;

                return "V" + version1[0];
            }
        }

        #endregion

        #region App-wide settings
        // App-wide settings that are displayed when any view is active but aren't related to any specific object.
        public static void ReadGlobalDefaults()
        {
            // Any app-wide data.
            g_Settings.ReadDefaults();
            g_VisuSettings.ReadDefaults();
            // The view-visibility tools call g_MDIParent directly, so ReadGlobalDefaults requires
            // MDIParent to be set. It also requires Initialize to have run, since g_Settings,
            // g_VisuSettings and the template settings are created there.
            CreateViewVisibilityTools();

			// Turn off snapping.
            g_Settings.SnapOnObjects.Enabled = false;

            // Grid settings.
			g_Settings.Grid.AppliedToObject += new CyUpdateDialogEventHandler(OnRadialGridSettingsChanged);
			// This creates the runtime radial grid, which OnRadialGridSettingsChanged replaces
			// with a new instance whenever the grid settings are applied. Code that keeps a
			// reference to the old instance does not see the new one.
			g_RadialGrid = new V2DGridRadial(V2DObjectBehaviorFlags.Snapable);

            // Common settings.
            g_GridCommonSettings.CopyValuesFrom(g_Settings.Common);
            g_Settings.Common.AppliedToObject += new CyUpdateDialogEventHandler(OnGridCommonSettingsChanged);

            // Unit settings
            g_UnitSettings = (UnitSettings)g_Settings.Unit.Clone();
            g_Settings.Unit.AppliedToObject += new CyUpdateDialogEventHandler(OnUnitSettingsChanged);
        }

        /// <summary>Create view visibility templates tools</summary>
        private static void CreateViewVisibilityTools()
        {
            ToolsData saveTool = new ToolsData(ResourceHelper.GetGuid("SaveViewVisibilities"));
            saveTool.ToolType = ToolsData.TypeOfTool.PopupButton;
            saveTool.RibbonToolType = ToolsData.TypeOfTool.PopupButton;
            saveTool.ToolName = Strings.strViewTemplateVisibilities;
            saveTool.ToolTipText = saveTool.ToolName;
            saveTool.ToolImageIndex = -1;
            saveTool.SubOrHowTools = new ToolsDataList();

            ToolsData saveVV = new ToolsData(new Guid("{2633D567-71F3-44F1-A434-4445161DCF15}"));
            saveVV.ToolType = ToolsData.TypeOfTool.PushButton;
            saveVV.ToolName = Strings.strViewTemplateSave;
            saveVV.ToolTipText = saveVV.ToolName;
            saveVV.ToolImageIndex = -1;
            saveVV.ToolClickHandler = new ToolClickEventHandler(ViewVisibilityTemplateSettings.SaveToTemplate);
            saveTool.SubOrHowTools.Add(saveVV);

            ToolsData assignVV = new ToolsData(new Guid("{71FE6C86-C2FF-4603-9BDA-361813DE5817}"));
            assignVV.ToolType = ToolsData.TypeOfTool.PushButton;
            assignVV.ToolName = Strings.strViewTemplateAssign;
            assignVV.ToolTipText = assignVV.ToolName;
            assignVV.ToolImageIndex = 0;
            assignVV.SubOrHowTools = new ToolsDataList();
            saveTool.SubOrHowTools.Add(assignVV);

            ToolsData editVV = new ToolsData(new Guid("{439A0704-7211-459D-8D44-C8AFF109C396}"));
            // The Edit tool is kept in a static field. InitPopupMenu fills the Edit, Delete and
            // Assign sub-menus.
            activeViewVisibilityTemplateTool = editVV;
            editVV.ToolType = ToolsData.TypeOfTool.PushButton;
            editVV.ToolName = Strings.strViewTemplateEdit;
            editVV.ToolTipText = editVV.ToolName;
            editVV.RibbonToolType = ToolsData.TypeOfTool.PopupButton;
            editVV.ToolImageIndex = 0;
            editVV.SubOrHowTools = new ToolsDataList();
            saveTool.SubOrHowTools.Add(editVV);

            // The Delete tool gets a new Guid on every run, unlike the fixed IDs of the other
            // template tools.
            ToolsData deleteVV = new ToolsData(Guid.NewGuid());
            deleteVV.ToolType = ToolsData.TypeOfTool.PushButton;
            deleteVV.ToolName = Strings.strViewTemplateDelete;
            deleteVV.ToolTipText = deleteVV.ToolName;
            deleteVV.ToolImageIndex = 0;
            deleteVV.SubOrHowTools = new ToolsDataList();
            saveTool.SubOrHowTools.Add(deleteVV);

            List<Image> images = new List<Image>();
            images.Add(ResourceHelper.LoadBitmap("imgCreatePerspectiveView"));

            ViewVisibilityTemplateSettings.ReadSavedTemplates();
            ViewVisibilityTemplateSettings.InitPopupMenu(editVV, deleteVV, assignVV);
            // The popup is added to the Window toolbar at position 5, then placed on the View
            // ribbon's ViewNew group under the same tool ID.
            g_MDIParent.ToolbarAddTool(ApplicationToolbars.Window, images,  saveTool, 5);
            g_MDIParent.RibbonTabAddExistingTool(saveTool.ToolID.ToString(), ApplicationRibbonTabs.RibbonView.ToString(), ViewRibbonGroups.ViewNew.ToString());

            // The saved templates are read before the popup menus are built, so the menus list the
            // stored templates.
            ViewVisibilityTemplateSettings.UpdateAllTools();
        }

        static ToolsData activeViewVisibilityTemplateTool;

        private static void InitTextVariables()
        {
            TextVariableList list = DrawUtil.GlobalTextVariables;
            if (list == null)
                return;

            list.Add(new CoreTextVariable("[$DocumentName]", Cad.CyCore.Resources.Strings.strTextVarDocumentName));
            list.Add(new CoreTextVariable("[$DocumentLastEditDateOnly]", Cad.CyCore.Resources.Strings.strTextVarDocumentLastEditDateOnly));
            list.Add(new CoreTextVariable("[$DocumentLastEditDate]", Cad.CyCore.Resources.Strings.strTextVarDocumentLastEditDate));
            list.Add(new CoreTextVariable("[$DocumentLastEditUser]", Cad.CyCore.Resources.Strings.strTextVarDocumentLastEditUser));
            list.Add(new CoreTextVariable("[$ViewName]", Cad.CyCore.Resources.Strings.strTextVarViewName));
            list.Add(new CoreTextVariable("[$ViewScale]", Cad.CyCore.Resources.Strings.strTextVarViewScale));
        }

        /// <summary>Indicates that the radial grid settings have been clicked</summary>
        private static void OnRadialGridSettingsChanged(object sender, CyUpdateDialogEventArgs e)
        {
				g_RadialGrid = new V2DGridRadial(V2DObjectBehaviorFlags.Snapable);
        }

        private static void OnGridCommonSettingsChanged(object sender, CyUpdateDialogEventArgs e)
        {
                CommonSettings settings = sender as CommonSettings;
                if (settings != null)
                {
                    // Now apply back the common settings:
                    bool needsCompleteUpdate = (settings.ShowGuides != g_GridCommonSettings.ShowGuides);
                    bool needsLineWidthUpdate = (settings.ShowLineWidth != g_GridCommonSettings.ShowLineWidth);
                    g_GridCommonSettings.CopyValuesFrom(settings);

                    if (!needsCompleteUpdate && !needsLineWidthUpdate)
                        return;

                    foreach (Document doc in g_DocList)
                    {
                        if (doc != null)
                        {
                            // A line-width change only needs 2D views repainted. The document is
                            // then skipped with continue, so the guide rebuild below does not run
                            // even when ShowGuides changed as well.
                            if (needsLineWidthUpdate)
                            {
                                // only invalidate views of the document
                                foreach (IView view in doc.Views)
                                {
                                    ViewMap2D viewMap = view.ViewMap as ViewMap2D;
                                    if (viewMap != null)
                                        viewMap.UpdateView(ViewUpdateReason.InvalidateView, view.ViewMap);
                                }
                                continue;
                            }

                            int guideCounter = 0;
                            var collList = doc.FindBaseObjectsByType<BGuide>(false, null, true);

                            // Before executing Update of Guides disable all existing Viewmans
                            // Better performance with suspendable disabling and update of all ViewMans at once
                            bool needsViewManEnabling = doc.DisableAllViewMans(ViewMan.DefaultViewManUpdateFlags);

                            try
                            {
                                // Update all Guides and Guides3D in the application:
                                // iterate object lists to find all object containers

                                foreach (IBaseObject iBase in doc.DocumentGroup.BaseObjectList)
                                {
                                    // Every top-level entry of the document group is cast directly
                                    // to BFoil, so a non-foil entry throws InvalidCastException
                                    // here rather than producing null. The finally block still
                                    // re-enables the views.
                                    BFoil baseFoil = (BFoil)iBase;
                                    if (baseFoil != null)
                                    {
                                        // here we need to change the IBaseObject up to BaseObject until normal getting of colors works
                                        foreach (IBaseObject currentBase in baseFoil.BaseObjectList)
                                        {
                                            BaseObject currentBaseObject = (BaseObject)currentBase;
                                            if (currentBaseObject != null)
                                            {
                                                // only update guides and guides 3D
                                                if ((currentBaseObject is BGuide) | (currentBaseObject is BGuide3D))
                                                {
                                                    // update the grid view mans of guides and 3D guides
                                                    guideCounter++;
                                                    // Remove and re-insert rebuilds the view-manager
                                                    // entries for each BGuide or BGuide3D under the new
                                                    // common settings.
                                                    doc.ViewManRemove(currentBaseObject, false);
                                                    doc.ViewManInsert(currentBaseObject, false);
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                            finally
                            {
                                // Re-enable disabled ViewMans
                                if (needsViewManEnabling)
                                {
                                    doc.EnableAllViewMans(true);
                                }

                                // Invalidate all views
                                doc.UpdateAllViews(ViewUpdateReason.InvalidateView, null);
                            }
                        }
                    }
                }
		}

        private static void OnUnitSettingsChanged(object sender, CyUpdateDialogEventArgs e)
        {
            // The flags and precision are copied to the static Unit members on every apply, even
            // when the settings object is the one already held in g_UnitSettings.
            Unit.Flags = g_Settings.Unit.Flags; // apply flags to common piles
            Unit.Precision = g_Settings.Unit.Precision; // apply precision to common piles

            UnitSettings settings = sender as UnitSettings;
            // g_UnitSettings is a clone taken in ReadGlobalDefaults, so the sender is normally a
            // different instance. The check skips the text rebuild only when the clone itself
            // raised the event.
            if ((settings != null) && (settings != g_UnitSettings))
            {
                // Now apply back the common settings:
                g_UnitSettings.CopyValuesFrom(settings);
    
                // re-write all text labels
                foreach (Document doc in g_DocList)
                {
                    if (doc != null)
                    {
                        bool needsViewManEnabling = doc.DisableAllViewMans(ViewMan.DefaultViewManUpdateFlags);

                        try
                        {
                            foreach (IBaseObject iBase in doc.DocumentGroup.BaseObjectList)
                            {
                                BFoil baseFoil = (BFoil)iBase;
                                if (baseFoil != null)
                                {
                                    foreach (IBaseObject currentBase in baseFoil.BaseObjectList)
                                    {
                                        BChildText bChildText = ((BaseObject)currentBase) as BChildText;
                                        if (bChildText != null)
                                        {
                                            // Each child text is taken out of the view managers
                                            // before RebuildText and put back afterwards, so the
                                            // views hold the text formatted with the new unit.
                                            doc.ViewManRemove(bChildText, false);
                                            bChildText.RebuildText();
                                            doc.ViewManInsert(bChildText, false);
                                        }
                                    }
                                }
                            }
                        }
                        finally
                        {
                            // Re-enable disabled ViewMans
                            if (needsViewManEnabling)
                                doc.EnableAllViewMans(true);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
