using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using Cad.CyCore.Collections;
using Cad.CyCore.Graphics2D;
using Cad.CyCore.Sections;
using Cad.CyCore.ViewCategories;
using Cad.CyCore.Tools;
using Cad.CyCore.UndoRedo;
using Cad.CyGUI.Base;
using Cad.CyMath;
using Cad.CyMath.Collections;
using Cad.CyMath.Geo2D;
using Cad.CyMath.Geo3D;
using static Cad.CyMath.Util;
using Cad.CyUtil;
using Cad.CyUtil.Collections;
using Cad.CyVisu.Public;
using Cad.CyVisu.SceneGraph;
using s = Cad.CyCore;
using Cad.CyCore.Resources;
using Cad.MiveTro;

namespace Cad.CyCore
{
    /// <summary>
    /// this class defines a document. A document is a base object group of foils that can be directly selected in views.
    /// </summary>
    /// <remarks>
    /// <para>A document consists of a group of 3D foils and an arbitrary number of views. The document class supplies
    /// functions to manage the selection of foils, to add or remove foils, to update all views, to delete selected
    /// foils and to call the property dialog. The views may differ in their type (2D, perspective ...) and are probably
    /// distinguished by additional view classes. </para>
    /// <para>Normally there will be only one top-level document window displayed, which in turn contains the views. A
    /// second document window can be created only if there is no internal foil or when there are equal numbers of
    /// internal foils and model foils. If there are any model foils in an internal foil group, the attempt to create a
    /// second document window must be denied. It must be guaranteed, that each model foil group has an equal number of
    /// corresponding internal foil groups and vice versa. This is necessary because all foils are accessed by their
    /// observers via the internal group, which must therefore contain the same number of foils as the model foil group.
    /// </para>
    /// </remarks>
    [Serializable]
    public class Document : CyDialogObject, IDeserializationCallback
    {
        #region event declarations

        public delegate void DocumentBaseObjectEventHandler(Document sender, BaseObjectEventArgs eventArgs);

        public delegate void DocumentBaseObjectModifiedEventHandler(Document sender, BaseObjectCollList objects,
            BaseObjectEventArgs eventArgs);

        public delegate void DocumentDifferentPasteEventHandler(Document sender, PasteObjectEventArgs eventArgs);

        public delegate void InsertObjectsEventHandler(Document sender, InsertObjectsEventArgs eventArgs);

        public delegate void RemoveObjectsEventHandler(Document sender, RemoveObjectsEventArgs eventArgs);

        public delegate void SelectedObjectsChangingEventHandler(Document sender, SelectionList selectionList);

        /// <summary>
        /// Undo modes for document operations
        /// </summary>
        public enum UndoMode : int
        {
            None = 0,
            CreateItem = 1,
        }

        /// <summary>
        /// Stuff to do when baseobjects get modified
        /// </summary>
        public event DocumentBaseObjectEventHandler DocumentBaseObjectModified;

        /// <summary>
        /// Selection is about to change (but has not been changed yet)
        /// </summary>
        public event SelectObjectEventHandler SelectingBaseObject;

        /// <summary>
        /// deselect single object
        /// </summary>
        public event SelectObjectEventHandler DeselectingBaseObject;

        public event ReroutePropertiesDialogEventHandler ReroutePropertiesDialog;

        // Global events
        /// <summary>
        /// Objects are about to be copied
        /// </summary>
        public static event CopyObjectsEventHandler CopyingObjects;

        /// <summary>
        /// Objects are copies (but are not part of the active Document).
        /// This event is only fired when the Document object is not available
        /// (e.g. when inserting objects into the clipboard)
        /// </summary>
        public static event CopyObjectsEventHandler CopiedObjects;

        /// <summary>
        /// objects are about to be inserted into any document
        /// </summary>
        public static event InsertObjectsEventHandler InsertingObjects;

        /// <summary>
        /// objects are inserted into any document
        /// </summary>
        public static event InsertObjectsEventHandler InsertedObjects;

        /// <summary>
        /// Objects are about to be removed from any document
        /// </summary>
        public static event RemoveObjectsEventHandler RemovingObjects;

        /// <summary>
        /// Objects are removed from any document
        /// </summary>
        public static event RemoveObjectsEventHandler RemovedObjects;

        /// <summary>
        /// Objects are about to be changed in some way
        /// </summary>
        public static event ChangeObjectsEventHandler ChangingObjects;

        /// <summary>
        /// Objects have been changed in some way
        /// </summary>
        public static event ChangeObjectsEventHandler ChangedObjects;

        /// <summary>
        /// Foil selection changing
        /// </summary>
        public static event SelectedObjectsChangingEventHandler SelectedObjectsChanging;

        /// <summary>
        /// Foil selection changed
        /// </summary>
        public static event DocumentEventHandler SelectedObjectsChanged;

        /// <summary>
        /// Event fires, if source objects' and document's baselists are not equal. (happens while copying base objects between two documents)
        /// </summary>
        public static event DocumentDifferentPasteEventHandler PasteCopiedObject;

        #endregion

        /// <summary>
        /// Separator between document name and view name.
        /// </summary>
        public static string docNameViewNameSeperator = " : ";

        /// <summary>
        /// Number of document instances.
        /// If it is 0 than just the constructor was called, but no signals were established.
        /// </summary>
        protected static uint docCount = 0;

        /// <summary>
        /// A ID for a specific doc instance.
        /// </summary>
        protected Guid docID;

        /// <summary>
        /// whether the doc instance has changed by the user since last save or not
        /// </summary>
        protected bool docIsModified;


        /// <summary>
        /// list of 2D view categories including its TS-Dialog Rules used to find a "similar view" to the currently active view.
        /// When a new view should be created newly, we might find an suitable already open view. When such a fitting view
        /// is found, then it will be shown again and waste no additional screen space.
        /// </summary>
        protected List<ViewCategory> docViewCategoryList;

        /// <summary>
        /// list of view classes. This might grow via plug-ins.
        /// </summary>
        protected ViewCollList docViewList;

        /// <summary>
        /// the interactive left-mouse button handler stack of the doc and its views
        /// </summary>
        protected ToolStack docToolStack;

        /// <summary>
        /// Old documents keep whole ViewMen (that one view system needed before MDI). ViewMen are container managers
        /// that manage the visualization interface ISceneNode objects (eg: MeshNodes) that is used in 3D scenes. Since
        /// CyclopsNG there is not more need to keep that 3D view objects.
        /// </summary>
        protected ViewManCollList viewManContainer;

        /// <summary>
        /// The root group of base objects, that is maintained in the document and that is accessed by the view displaying
        /// the concerned document gets its base objects. Hence ot is the top-level group and contains themassive data.
        /// </summary>
        protected BGroup docGroup;

        /// <summary>
        /// flag, whether view managers of this document are enabled or not
        /// </summary>
        protected bool viewMansEnabled;

        private bool isDisposed;

        /// <summary>
        /// behavior flags for the ViewManEnable/DisableAllViewManagers calls. Only set while the view managers are
        /// disabled.
        /// </summary>
        protected ViewManEnableToggleFlags viewMansToggleBehavior;

        /// <summary>
        /// the undo/redo manager: holds undo and redo stack of document
        /// </summary>
        protected UndoManager docUndoManager;


        /// <summary>
        /// list of selected objects that is actuallz wrapped by the public property of the same name
        /// </summary>
        protected BaseObjectCollList selectedObjects;

        protected string docFileName;

        /// <summary>
        /// major version number for loaded CYD files
        /// </summary>
        protected int versionHigh;

        /// <summary>
        /// minor version number for loaded CYD files
        /// </summary>
        protected int versionLow;

        /// <summary>
        /// EventHandler notifying that doc's foil base objects' references have been reconstructed
        /// </summary>
        public event EventHandler ReconstructedReferences;

        /// <summary>
        /// flag indicating if this document is an embedded (true) or an external (false) document
        /// </summary>
        private readonly bool isEmbeddedDocument;

        /// <summary>
        /// The dictionary of class versions that was serialized with the document object
        /// </summary>
        private BaseSortedDictionary<string, int> savedClassVersions;
        private GuidCollList sortedViewGuids;

        /// <summary>
        /// For each running InitializeUpdate, whether it opened its own undo entry.
        /// </summary>
        private readonly Stack<bool> updateEntryOpened = new Stack<bool>();

        public EventHandler CopyToFoil;
        public EventHandler MovingObjects;
        public EventHandler ObjectsMoved;
        public EventHandler ChangePrintingSequence;

        #region Document constructors

        /// <summary>
        /// This constructor is particularly useful for undo/redo stack items that has been created without a document
        /// <remarks>You should consider adding the new created document to some kind of DocManager in order to make it
        /// available application wide.</remarks>
        /// </summary>
        public Document()
            : this(false)
        {
        }

        /// <summary>
        /// constructor that allows to specify wether the document is an embedded document or not
        /// </summary>
        /// <param name="isEmbedded">true, if the document is embedded, false otherwise</param>
        public Document(bool isEmbedded)
            : base()
        {
            objectVersion = 2;
            if (!isEmbedded)
            {
                // only increase when not an embedded document
                Document.docCount++;
            }

            isEmbeddedDocument = isEmbedded;

            docID = Guid.NewGuid();
            docIsModified = false;

            docViewCategoryList = new List<ViewCategory>();

            docViewList = new ViewCollList();
            docViewList.IsUnique = true;
            docToolStack = new ToolStack(this);
            docGroup = new BGroup(this);
            viewManContainer = new ViewManCollList();
            viewManContainer.IsUnique = true;
            viewMansEnabled = true;

            // the document's undo/redo manager for fast command access
            docUndoManager = new UndoManager(this);

            selectedObjects = new BaseObjectCollList();

            // dump fileName for the moment
            docFileName = String.Empty;

            DocumentData data = new DocumentData();
            dataObjects.Add(data);
            this.DocumentName = ResourceHelper.GetString("strDocumentTitle") + Document.docCount;

            // Set the default file version
            versionHigh = 0;
            versionLow = 0;
        }

        /// <summary>
        /// The typed deserialization constructor.
        /// </summary>
        /// <param name="info">the info.</param>
        /// <param name="context">the context.</param>
        protected Document(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            savedClassVersions = null;
            // Older streams carry only the base fields; the app and class-version entries are read
            // only when more than four members were written, matching what GetObjectData adds from
            // version 1 on.
            if (objectVersion >= 1 && info.MemberCount > 4)
            {
                // backup used class versions (we need them later to reconstruct dialog rules!)
                try
                {
                    string appGuid = info.GetString("appGuid");
                    String appVersion = info.GetString("appVersion");
                    String appCulture = info.GetString("appCulture");

                    var appVersions =
                        info.GetValue("classVersions", typeof(BaseSortedDictionary<String, int>))
                                as BaseSortedDictionary<String, int>;

                    // The saved class-version keys are copied into a new dictionary so that keys
                    // with the old "Brivelin" prefix are renamed to "Cad" and match the current type
                    // names when dialog rules are rebuilt.
                    savedClassVersions = new BaseSortedDictionary<String, int>();
                    foreach (var item in appVersions)
                    {
                        String key = item.Key;
                        if (key.StartsWith("Brivelin"))
                        {
                            key = key.Replace("Brivelin", "Cad");
                        }

                        savedClassVersions.Add(key, item.Value);
                    }

                    if (GlobalConfig.LoggingLevel == LoggingLevelType.BinCompatible)
                    {
                        LogDocumentOrigin(appGuid, appVersion, appCulture);
                    }
                }
                catch (Exception e)
                {
                    // A stream without these entries, or with unreadable ones, still loads;
                    // savedClassVersions then stays null or partly filled.
                    Logging.Log(this, e);
                    // ignore errors here ...
                }
            }

            if (objectVersion >= 2)
            {
                try
                {
                    docViewCategoryList = info.GetValue("docViewCategoryList",
                        typeof(List<ViewCategory>)) as List<ViewCategory>;
                    if (docViewCategoryList != null)
                    {
                        // Categories without a GUID or a name are dropped while the document
                        // loads; after a removal the index steps back so the element that moved
                        // into slot i is checked as well.
                        for (int i = 0; i < docViewCategoryList.Count; i++)
                        {
                            if (docViewCategoryList[i].ViewCategoryGuid == Guid.Empty ||
                                String.IsNullOrEmpty(docViewCategoryList[i].ViewCategoryName))
                            {
                                docViewCategoryList.Remove(docViewCategoryList[i]);
                                i--;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logging.Log(this, e);
                }
            }

            // The saved view order exists only from object version 12 on; for older streams
            // sortedViewGuids stays null and RestoreViewOrder leaves the views as they are.
            if (objectVersion >= 12)
            {
                try
                {
                    sortedViewGuids = info.GetValue("sortedViews", typeof(GuidCollList)) as GuidCollList;
                }
                catch (Exception e)
                {
                    Logging.Log(this, e);
                }
            }

            // This guarantees a non-null category list even when the entry is missing or
            // unreadable in an older stream.
            if (docViewCategoryList == null)
            {
                docViewCategoryList = new List<ViewCategory>();
            }

            // remember the current class versions for reconstruction of dialog rules in "dlgAttributes.cs" later!
            Cad.CyUtil.Serialization.Util.CurrentClassVersions = savedClassVersions;

            // Unlike the regular constructor, deserialization always increments the counter,
            // whether the document is embedded or not.
            Document.docCount++;
            docID = ((Guid) info.GetValue("docID", typeof(Guid)));
            docIsModified = false;
            docViewList = new ViewCollList();
            docViewList.IsUnique = true;
            docToolStack = new ToolStack(this);
            docGroup = new BGroup(this);
            // The view managers come from the stream, but they do not point back to this document
            // until OnDeserialization sets ViewManDoc.
            viewManContainer = ((ViewManCollList) info.GetValue("viewManContainer", typeof(ViewManCollList)));
            viewManContainer.IsUnique = true;
            viewMansEnabled = true;

            // the document's undo/redo manager for fast command access
            docUndoManager = new UndoManager(this);

            selectedObjects = new BaseObjectCollList();

            // dump fileName for the moment
            docFileName = String.Empty;
        }

        #endregion

        /// <summary>
        /// Dispose function. Document disposes all subordinate objects too.
        /// </summary>
        /// <param name="disposing">Disply disposing</param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // A second Dispose call skips the teardown of foils and undo stacks, but it still
                // reaches base.Dispose in the finally block.
                if (!isDisposed)
                {
                    if (disposing)
                    {
                        foreach (BFoil foil in docGroup.BaseObjectList)
                        {
                            foreach (BaseObject baseObject in foil.BaseObjectList)
                            {
                                // first let viewmen process remove event...
                                baseObject.Delete(false);
                                // ... then complete disposing
                                baseObject.Dispose();
                            }

                            foil.Dispose();
                        }

                        // The undo stacks hold removed or cloned objects, so they are cleared only
                        // after the live foils are gone.
                        docUndoManager.ClearStacks();
                    }
                }

                isDisposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #region Serialization level

        /// <summary>
        /// provides the object's schema/fields to serialize.
        /// </summary>
        /// <param name="info">the info.</param>
        /// <param name="context">the context.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The stream is always written as version 12, so a reload passes every version gate in
            // the deserialization constructor.
            objectVersion = 12;
            base.GetObjectData(info, context);

            try
            {
                // add some info about this build to assist searching backward ward-compatibility problems
                info.AddValue("appGuid", Application.AppGuid.ToString());
                info.AddValue("appVersion", Assembly.GetEntryAssembly().GetName().Version.ToString());
                info.AddValue("appCulture", Thread.CurrentThread.CurrentUICulture.Name);

                // backup used class versions (we need them later to reconstruct dialog rules!)
                info.AddValue("classVersions", Cad.CyUtil.Serialization.Util.ApplicationClassVersions);
            }
            catch (Exception e)
            {
                Logging.Log(this, e);
                // ignore errors: new ways of saving old data to check for back ward problems
            }

            info.AddValue("docID", docID);

            // Keep as serialized type!
            info.AddValue("viewManContainer", viewManContainer);

            // The categories are written as a BaseList, and the loader reads them back as
            // List<ViewCategory> through an "as" cast; if that cast gives null, the loader falls
            // back to an empty list.
            BaseList<ViewCategory> categoryList = new BaseList<ViewCategory>();
            foreach (ViewCategory category in docViewCategoryList)
            {
                categoryList.Add(category);
            }

            info.AddValue("docViewCategoryList", categoryList);

            // The current order of docViewList is saved as a list of view GUIDs, and
            // RestoreViewOrder rebuilds the order from it after loading.
            sortedViewGuids = new GuidCollList();
            foreach (IView view in docViewList)
            {
                sortedViewGuids.Add(view.ViewGuid);
            }

            info.AddValue("sortedViews", sortedViewGuids);
        }

        /// <summary>
        /// object fixing function to reconstruct references after
        /// deserialization of the document object.
        /// </summary>
        /// <param name="sender">sender of this callback function</param>
        public virtual void OnDeserialization(object sender)
        {
            // Attention here: we may not call first a function in the base class here!
            // because in this function we should be capable of reconstructing
            // all internal pointers
            foreach (ViewMan man in viewManContainer)
            {
                // assign this document to each viewmanager of the serialized document
                man.ViewManDoc = this;
            }
        }
        #endregion

        public void OnStartPrintingSequence(object viewMap2D, EventArgs eventArgs)
        {
            ChangePrintingSequence?.Invoke(viewMap2D, eventArgs);
        }

        #region Document standard dialog methods

        /// <summary>
        /// To specify the plural or genitive the declaring type must support "RESOURCE_Document*" ResourceIDs.
        /// </summary>
        /// <param name="nameCase">Which case is expected. Plural or Genitive</param>
        /// <returns>Object type name in plural or genitive (if requested)</returns>
        public override string GetTypeName(TypeNameCase nameCase)
        {
            switch (nameCase)
            {
                case TypeNameCase.Plural:
                    return ResourceHelper.GetString("strDocumentPlural");
                case TypeNameCase.Genitive:
                    return ResourceHelper.GetString("strDocumentGenitive");
                default:
                    return ResourceHelper.GetString("strDocumentSingular");
            }
        }

        /// <summary>
        /// Document dialog settings
        /// </summary>
        /// <param name="args">Event arguments</param>
        /// <returns></returns>
        public override IList PreparePageDialog(CyDialogPageArgs args)
        {
            args.PageDialog.Text = ResourceHelper.GetString("strDocumentDialogTitle");
            args.PageDialog.DataEventHandling = PageEventHandlingType.OneShot;
            args.PageDialog.DefaultsEventHandling = PageEventHandlingType.OneShot;
            return base.PreparePageDialog(args);
        }

        /// <summary>
        /// Change dialog data
        /// </summary>
        /// <param name="changedDataObjects">Changed list of data objects</param>
        /// <param name="eventArgs">Change event args</param>
        /// <returns></returns>
        public override bool ApplyDataToObject(IList changedDataObjects, CyDialogChangeEventArgs eventArgs)
        {
            bool returnValue = base.ApplyDataToObject(changedDataObjects, eventArgs);
            Application.MDIParent.UpdateTitleBar();
            return returnValue;
        }

        /// <summary>
        /// Change dialog data
        /// </summary>
        /// <param name="data">Changed dialog data</param>
        /// <param name="eventArgs">Change event args</param>
        /// <returns></returns>
        public override bool ApplyDataToObject(CyDialogData data, CyDialogChangeEventArgs eventArgs)
        {
            bool returnValue = base.ApplyDataToObject(data, eventArgs);

            // ApplyDataToObject may cancel changes, thus we check if the change was actually applied
            if (data is DocumentData)
            {
                Application.MDIParent.UpdateTitleBar();
            }

            return returnValue;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Document specific "DataObject" 
        /// </summary>
        public DocumentData Data => dataObjects.GetTypedObject(typeof(DocumentData)) as DocumentData;

        /// <summary>
        /// To get a unique ID to the instance
        /// </summary>
        public Guid DocumentGuid => docID;

        /// <summary>
        /// returns a flag indicating if this document is an external (false) document or an internal (true) document
        /// </summary>
        public bool IsEmbedded => isEmbeddedDocument;

        /// <summary>
        /// Sets/Gets the indicator, whether the document was changed or not since the last save operation
        /// </summary>
        public bool IsModified
        {
            get { return docIsModified; }
            set { docIsModified = value; }
        }

        public List<ViewCategory> ViewCategories => docViewCategoryList;

        /// <summary>
        /// Gives the list of all open views in this document.
        /// </summary>
        public ViewCollList Views => docViewList;

        /// <summary>
        /// Gives the number of all visible views in this document.
        /// </summary>
        public Int32 VisibleViewCount
        {
            get
            {
                Int32 count = 0;
                foreach (IView view in docViewList)
                {
                    // Only views whose form actually exists and is visible are counted; views that
                    // are closed or not yet built add nothing.
                    if (view != null && view.ViewMap != null && view.ViewMap.ViewForm != null &&
                        view.ViewMap.ViewForm.Visible)
                    {
                        count++;
                    }
                }

                return count;
            }
        }

        /// <summary>
        /// Gives the first Form(x)D ViewMap
        /// </summary>
        public IViewMap FirstUpdatViewMap
        {
            get
            {
                // This is the view map of the first registered view manager, so the result depends
                // on the order in which AddViewMan was called.
                if (viewManContainer.Count > 0)
                {
                    return viewManContainer[0].ViewMap;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns a reference to the default tool stack for the document
        /// </summary>
        public ToolStack ToolStack => docToolStack;

        /// <summary>
        /// the current document name
        /// </summary>
        public string DocumentName
        {
            get
            {
                return Data.Name;
            }

            set
            {
                Data.Name = value;
            }
        }

        /// <summary>
        /// Returns a reference to the document's Group. The owned base objects that are
        /// part of this group might be accessed via <see cref="BGroup.BaseObjectList"/>
        /// </summary>
        public BGroup DocumentGroup => docGroup;

        /// <summary>
        /// Provides access to the document's <see cref="Cad.CyCore.UndoRedo.UndoManager">UndoManager</see>.
        /// </summary>
        public UndoManager DocUndoManager => docUndoManager;

        /// <summary>
        /// Indicates, whether there are any selected objects
        /// </summary>
        public bool HasSelectedObjects => selectedObjects.Count > 0;

        /// <summary>
        /// Returns a readonly representation of the list of selected objects
        /// </summary>
        public BaseObjectCollList SelectedObjects => BaseObjectCollList.ReadOnly(selectedObjects);

        /// <summary>
        /// Tells, if all highlighted or selected objects are within one BGroup.
        /// </summary>
        public bool SelectedObjectsAreOneGroup
        {
            get
            {
                if (selectedObjects.Count == 0)
                {
                    return false;
                }

                BGroup parentGroup = selectedObjects[0].Group;
                if (parentGroup == null)
                {
                    return false;
                }

                for (int i = 1; i < selectedObjects.Count; i++)
                {
                    if (!ReferenceEquals(selectedObjects[i].Group, parentGroup))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// returns or sets the identifier string for the document's file name
        /// </summary>
        public string DocumentFileName
        {
            get { return docFileName; }
            set { docFileName = value; }
        }

        /// <summary>
        /// Gives the ViewManContainer associated with this document.
        /// </summary>
        public ViewManCollList ViewManContainer => viewManContainer;

        /// <summary>
        /// Provides access to the internal foil object if present in the document's group
        /// </summary>
        public BFoilInternal FoilInternal
        {
            get
            {
                BFoilInternal internalFoil = null;
                // Only the first internal foil found in the top-level group is returned; if there
                // is none, the getter throws instead of returning null.
                foreach (IBaseObject element in docGroup.BaseObjectList)
                {
                    internalFoil = element as BFoilInternal;
                    if (internalFoil != null)
                    {
                        break;
                    }
                }

                if (internalFoil == null)
                {
                    throw new BaseNullReferenceException("Document without an internal foil!");
                }

                return internalFoil;
            }
        }

        /// <summary>
        /// Provides access to the shell foil object if present in the document's group
        /// </summary>
        public BFoilShell FoilShell
        {
            get
            {
                BFoilShell shellFoil = null;
                foreach (IBaseObject element in docGroup.BaseObjectList)
                {
                    shellFoil = element as BFoilShell;
                    if (shellFoil != null)
                    {
                        break;
                    }
                }

                // Unlike FoilInternal, this returns null when the document has no shell foil.
                return shellFoil;
            }
        }

        public bool IsDisposed => isDisposed;

        public int VersionHigh => versionHigh;

        public int VersionLow => versionLow;

        #endregion

        /// <summary>
        /// Inserts foil into document and sets observers to observe the foils.
        /// </summary>
        /// <param name="foil">foil to be inserted</param>
        /// <param name="baseListInsert">insert foil into observer base list, this flag should always
        /// be true when the base object doesn't get inserted to a foil.</param>
        public void AddFoil(BFoil foil, bool baseListInsert)
        {
            if (foil == null)
            {
                return;
            }

            foil.Document = this; // seems to be unnessessary, cause BGroup.BaseobjectList.add() already sets this.

            // Add to document's group level
            if (baseListInsert)
            {
                BaseListInsert(foil, null);
            }
        }

        /// <summary>
        /// Gives the "IBaseObject" object reference identified by the given keyGuid. The method searches the whole 
        /// base object tree top-down.
        /// </summary>
        /// <param name="keyGuid">The GUID to identify the "IBaseObject".</param>
        /// <returns></returns>
        public IBaseObject FindBaseObjectByGuid(Guid keyGuid)
        {
            // The search goes three levels deep: the document group, then each top-level group,
            // then their direct subgroups. Objects nested deeper than that are not found.
            IBaseObject baseObject = docGroup.BaseObjectList[keyGuid];
            if (baseObject == null)
            {
                foreach (IBaseObject element in docGroup.BaseObjectList)
                {
                    BGroup foil = element as BGroup;
                    if (foil == null)
                    {
                        continue;
                    }

                    baseObject = foil.BaseObjectList[keyGuid];
                    if (baseObject != null)
                    {
                        return baseObject;
                    }

                    foreach (IBaseObject obj in foil.BaseObjectList)
                    {
                        BGroup sub = obj as BGroup;
                        if (sub != null)
                        {
                            baseObject = sub.BaseObjectList[keyGuid];
                            if (baseObject != null)
                            {
                                return baseObject;
                            }
                        }
                    }
                }
            }

            return baseObject;
        }


        /// <summary>
        /// Gives a list of "IBaseObject" reference identified by its "Type"-object(<see cref="System.Type"/>). The 
        /// method searches the whole 
        /// base object tree top-down. This includes types that are derived
        /// from the "<i>Type</i>" if the parameter "<i>addSubTypes</i>" is TRUE.
        /// </summary>
        /// <param name="addSubTypes">Flag to indicate if the method shall add subtype-objects or shall not.</param>
        /// <param name="targetFoil">Specified foil where to search.</param>
        /// <param name ="onlySubTypes">Flag to indicate if the method should also add objects of the initial 
        ///     search type or not.</param>
        ///<remarks>If you are really searingn in a large assembly (that has maybe several subtypes objects) then you might re-implement that method  nicely with LINQ.</remarks>
        public List<T> FindBaseObjectsByType<T>(bool addSubTypes = false, BFoil targetFoil = null, bool onlySubTypes = true)
        {
            List<T> foundObjects = new List<T>();
            // NOTE: number of iterations: the structure depth is limited to 3 (foil-group-object)/2 (foil-object)
            foreach (IBaseObject foil in docGroup.BaseObjectList)
            {
                if (targetFoil == null || targetFoil.Equals(foil))
                {
                    BGroup group = foil as BGroup;
                    if (group != null)
                    {
                        foreach (IBaseObject baseObject in group.BaseObjectList)
                        {
                            // Subclasses of T are collected only when addSubTypes is set.
                            if (addSubTypes && baseObject.GetType().IsSubclassOf(typeof(T)))
                            {
                                foundObjects.Add((T)baseObject);
                            }

                            // Exact matches of type T are added unless both addSubTypes and
                            // onlySubTypes are set, so the default call returns only exact matches
                            // and interface implementers.
                            if (!addSubTypes || !onlySubTypes)
                            {
                                if (baseObject.GetType() == typeof(T))
                                {
                                    foundObjects.Add((T)baseObject);
                                }                                
                            }

                            // Objects that implement T as an interface are always added, whatever
                            // the flags say.
                            if (baseObject.GetType().GetInterfaces().Contains(typeof(T)))
                            {
                                foundObjects.Add((T)baseObject);
                            }
                        }
                    }
                }
            }

            return foundObjects;
        }

        /// <summary>
        /// Cuts current selection into application copy buffer
        /// </summary>
        public void CutSelection()
        {
            try
            {
                if (selectedObjects.Count == 0)
                {
                    return;
                }

                // The application buffer is shared by all documents, so a cut or copy disposes the
                // clones it held before.
                if (Application.CopyBuffer.Count > 0)
                {
                    Application.CopyBuffer.ClearAndDispose();
                }

                // Copy() removes objects that cannot be copied from the list it is given, so it
                // works on a snapshot and the live selection stays untouched.
                BaseObjectCollList baseObjectList = new BaseObjectCollList(selectedObjects);

                BaseObjectCollList copyBuffer = Copy(baseObjectList);
                Application.CopyBuffer.AddRange(copyBuffer);
                // The selection is deleted only after the copy has succeeded; if copying throws,
                // nothing is removed.
                DeleteSelectedObjects();
            }
            catch (Exception ex)
            {
                string action = ResourceHelper.GetString("strCut");
                string title = string.Format(ResourceHelper.GetString("strCopyCutPasteExceptionTitle"), action);
                string msg = string.Format(ResourceHelper.GetString("strCopyCutPasteExceptionMsg"), action,
                    ex.Message, ex.StackTrace);
                MessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logging.Log(this, msg, LoggingType.Critical);
            }
        }

        /// <summary>
        /// Copies current selection into application copy buffer
        /// </summary>
        public void CopySelection()
        {
            try
            {
                if (selectedObjects.Count == 0)
                {
                    return;
                }

                if (Application.CopyBuffer.Count > 0)
                {
                    Application.CopyBuffer.ClearAndDispose();
                }

                BaseObjectCollList baseObjectList = new BaseObjectCollList(selectedObjects);

                BaseObjectCollList copyBuffer = Copy(baseObjectList);
                Application.CopyBuffer.AddRange(copyBuffer);
            }
            catch (Exception ex)
            {
                string action = ResourceHelper.GetString("strCopy");
                string title = string.Format(ResourceHelper.GetString("strCopyCutPasteExceptionTitle"), action);
                string msg = string.Format(ResourceHelper.GetString("strCopyCutPasteExceptionMsg"), action,
                    ex.Message, ex.StackTrace);
                MessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logging.Log(this, msg, LoggingType.Critical);
            }
        }

        /// <summary>
        /// Pastes objects from application copy buffer into current foil of the given view
        /// </summary>
        /// <param name="view">Active view</param>
        /// <param name="withReferencePoint">If true, activate reference point maipulation.</param>
        /// <param name="sourceList">Alternate source object list. (By default application copy buffer)</param>
        public void Paste(IView view, bool withReferencePoint, BaseObjectCollList sourceList = null)
        {
            try
            {
                // The early return needs both an empty copy buffer and a missing or empty
                // sourceList.
                if (view == null || (Application.CopyBuffer.Count == 0 && (sourceList == null || sourceList.Count == 0)))
                {
                    return;
                }

                // The limit is checked against the copy buffer even when sourceList is given; when
                // a limit is exceeded this throws a BaseUserException, shown in the first catch
                // block.
                foreach (var cblKey in Application.BaseObjectLimits)
                {
                    CheckBaseObjectLimit(cblKey.Key, true, CountBaseObjectInstances(cblKey.Key, Application.CopyBuffer));
                }

                BFoil activeFoil = view.ActiveFoil;
                BFoil destFoil = view.ViewMap.ViewFoil;

                // Pasting works on fresh copies, so the same buffer can be pasted any number of
                // times.
                BaseObjectCollList copyList = sourceList == null ? Application.CopyBuffer.Copy() : sourceList.Copy();

                // Copies do not bring the source foil with them, so OldFoil is taken from the
                // source item at the same index; this needs copyList and its source to be aligned
                // one to one.
                for (int i = 0; i < copyList.Count; i++)
                {
                    BaseObject baseObject = copyList[i] as BaseObject;
                    if (baseObject != null)
                    {
                        baseObject.OldFoil = sourceList != null ? ((BaseObject) sourceList[i]).OldFoil : 
                            ((BaseObject) Application.CopyBuffer[i]).OldFoil;
                    }
                }

                IDifferentPasteable differentPasteable = copyList[0] as IDifferentPasteable;
                PasteObjectEventArgs eventArgs;

                // When the first object reports children from another base list, the whole paste
                // is handed to the PasteCopiedObject handlers and no undo entry is opened.
                if (differentPasteable != null && differentPasteable.CheckChildren(copyList, out eventArgs))
                {
                    eventArgs.ActiveView = view;
                    PasteCopiedObject?.Invoke(this, eventArgs);

                    return;
                }

                string undoText = ResourceHelper.GetString("strCopyBufferContent");
                if (undoText == null)
                {
                    undoText = "";
                }

                docUndoManager.OpenEntry(UndoManager.UndoType.Inserted, undoText);
                BaseObjectCollList sourceRefList = sourceList == null
                    ? BaseObjectCollList.ReadOnly(Application.CopyBuffer)
                    : BaseObjectCollList.ReadOnly(sourceList);
                BaseObjectCollList targetRefList = BaseObjectCollList.ReadOnly(copyList);
                BaseObjectCollList removeList = new BaseObjectCollList();

                foreach (IBaseObject obj in copyList)
                {
                    BaseObject baseObject = (BaseObject) obj;

                    // View-specific objects go into the view foil of the target view; all other
                    // objects go into the active foil.
                    if (baseObject.IsViewSpecific)
                    {
                        if (baseObject.PrepareForPasting(this, destFoil, sourceRefList, targetRefList))
                        {
                            InsertExclusively(baseObject, view.ViewMap, UndoMode.CreateItem);
                        }
                        else
                        {
                            removeList.Add(baseObject);
                        }
                    }
                    else
                    {
                        if (baseObject.PrepareForPasting(this, activeFoil, sourceRefList, targetRefList))
                        {
                            Insert(baseObject, activeFoil, UndoMode.CreateItem);
                        }
                        else
                        {
                            removeList.Add(baseObject);
                        }
                    }

                    // 2D graphics elements and objects with no known source foil keep their
                    // coordinates.
                    if (baseObject.OldFoil == null || baseObject is IGrapics2DElement)
                    {
                        continue;
                    }

                    // reposition foil-dependant objects to their relative position inside the new foil
                    if (Math.Abs(baseObject.OldFoil.WorkingPlane.PlanePoint.z - activeFoil.WorkingPlane.PlanePoint.z) > 1e-05)
                    {
                        // move z along with the foil's level in case the foil position has changed
                        baseObject.Move(new Vector3(0.0, 0.0, activeFoil.WorkingPlane.PlanePoint.z - baseObject.OldFoil.WorkingPlane.PlanePoint.z), false);
                    }

                    // The level difference is applied as new level minus old level, the same sign
                    // as the working-plane correction above. For example, from level 3 to level 1
                    // the object moves by -2 in z. A foil's level is its plane's z (BFoil), so it
                    // is applied only when the planes did not already move the object.
                    else if (baseObject.OldFoil.FoilProps != null &&
                        Math.Abs(baseObject.OldFoil.FoilProps.Level - activeFoil.FoilProps.Level) > 1e-05)
                    {
                        // move z along with the foil's level in case the foil position has changed
                        baseObject.Move(
                            new Vector3(0.0, 0.0,
                                activeFoil.FoilProps.Level - baseObject.OldFoil.FoilProps.Level),
                            false);
                    }
                }

                // Remove skipped base objects
                foreach (IBaseObject obj in removeList)
                {
                    BaseObject baseObject = (BaseObject) obj;
                    copyList.Remove(baseObject);
                }

                CopyObjectsEventArgs args =
                    new CopyObjectsEventArgs(copyList);

                foreach (IBaseObject obj in copyList)
                {
                    BaseObject baseObject = (BaseObject) obj;
                    baseObject.OnPastedObject(args);
                }

                FireObjectsCopiedEvent(args);

                docUndoManager.CloseEntry();

                // A paste from an explicit source list ends here: nothing is selected and no move
                // tool is started.
                if (sourceList != null)
                {
                    return;
                }

                SelectionList selectionList = new SelectionList();
                foreach (IBaseObject obj in copyList)
                {
                    BaseObject baseObject = (BaseObject) obj;
                    selectionList.Add(new Selection(baseObject));
                }

                SelectObjects(selectionList, true);

                // Start Toolmove
                Tools.ToolMove.ToolMoveFlags moveFlags = Tools.ToolMove.ToolMoveFlags.RemoveSelectionOnAbort;
                if (withReferencePoint)
                {
                    moveFlags |= Tools.ToolMove.ToolMoveFlags.WithReferencePoint |
                                 Tools.ToolMove.ToolMoveFlags.ShowOptionsControl;
                }

                // The pasted objects stay attached to the cursor through a move tool; aborting the
                // tool removes the selection, as set by the flag.
                Tool tool = PrepareMoveTool(copyList, activeFoil, moveFlags);
                view.Document.ToolStack.Push(tool, true);
            }
            catch (BaseUserException buex)
            {
                MessageBox.Show(buex.LocalizedUserMessage, ResourceHelper.GetString("strPaste"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                string action = ResourceHelper.GetString("strPaste");
                string title = string.Format(ResourceHelper.GetString("strCopyCutPasteExceptionTitle"), action);
                string msg = string.Format(ResourceHelper.GetString("strCopyCutPasteExceptionMsg"), action,
                    ex.Message, ex.StackTrace);
                MessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logging.Log(this, ex);
            }
        }

        /// <summary>
        /// Forces the document to send an <see cref="CyCore.ViewMan.Update">Update</see> request to all view managers.
        /// </summary>
        /// <param name="reason">Indicates the scope of the update rendering task due to the view cause.</param>
        /// <param name="viewMap">A reference to the view map that caused the update request.</param>
        public virtual void UpdateAllViews(ViewUpdateReason reason, IViewMap viewMap)
        {
            foreach (ViewMan man in viewManContainer)
            {
                man.UpdateAllViews(reason, viewMap);
            }
        }

        /// <summary>
        /// Adds a new view manager to the document's view man container
        /// </summary>
        /// <param name="viewMan">Is the view manager object that shall be added.</param>
        public virtual void AddViewMan(ViewMan viewMan)
        {
            if (viewMan != null)
            {
                viewManContainer.Add(viewMan);
            }
        }

        /// <summary>
        /// Removes a view manager from the document's view man container
        /// </summary>
        /// <param name="viewMan">Is the view manager object that shall be removed.</param>
        public virtual void RemoveViewMan(ViewMan viewMan)
        {
            if (viewMan != null)
            {
                viewManContainer.Remove(viewMan);
            }
        }

        /// <summary>
        /// Let all currently open view managers process insert event.
        /// <remarks>This insertion event function forces all view managers of the document to display a gui visualization. 
        /// If the view manager has exactly the <i>updateOnly</i> flag marked, then visualization is moved to a defered 
        /// update process. Updates become immediately process if the currently active thread is the main GUI message dispatch.
        /// </remarks>
        /// </summary>
        /// <param name="baseObject">The Gui visualization interface object that shell be inserted 
        /// (res. displayed) in the scene.</param>
        /// <param name="updateOnly">Marks the to be inserted as 'custom defined renderable'.</param>
        public void ViewManInsert(BaseObject baseObject, bool updateOnly)
        {
            ViewManInsert(baseObject, updateOnly, null);
        }

        /// <summary>
        /// Let all currently open view managers process insert event.
        /// <remarks>This insertion event function forces all view managers of the document to display a gui visualization. 
        /// If the view manager has exactly the <i>updateOnly</i> flag marked, then visualization is moved to a defered 
        /// update process. Updates become immediately process if the currently active thread is the main GUI message dispatch.
        /// </remarks>
        /// </summary>
        /// <param name="baseObject">The Gui visualization interface object that shell be inserted 
        /// (res. displayed) in the scene.</param>
        /// <param name="updateOnly">Marks the to be inserted as 'custom defined renderable'.</param>
        /// <param name="viewManType">Custom type filter for viewManagers to perform insertion action. </param>
        public void ViewManInsert(BaseObject baseObject, bool updateOnly, System.Type viewManType)
        {
            if (baseObject == null)
            {
                return;
            }

            // A view-specific object is shown only by the manager of its own view. If it does not
            // sit in a view foil, it is downgraded to a normal object and then shown in all views
            // below.
            if (baseObject.IsViewSpecific)
            {
                if (!(baseObject.Foil is BView))
                {
                    Logging.Log(baseObject, "Viewspecific objects have to reside in View-Foils!");
                    baseObject.IsViewSpecific = false;
                }
                else
                {
                    IView viewSpecific = ((BView) baseObject.Foil).View;
                    if (viewSpecific != null)
                    {
                        if (viewSpecific.ViewMap != null)
                        {
                            ViewMan man = viewSpecific.ViewMap.ViewMan;
                            if (man != null)
                            {
                                man.InsertRepresentation(baseObject);
                                if (updateOnly)
                                {
                                    man.UpdateAllViews(ViewUpdateReason.InvalidateView, null);
                                }
                            }
                        }
                    }
                }
            }

            if (baseObject.IsViewSpecific)
            {
                return;
            }

            foreach (ViewMan man in viewManContainer)
            {
                if (viewManType != null)
                {
                    Type viewManagerType = man.GetType();
                    if ((viewManagerType != viewManType) && !viewManagerType.IsSubclassOf(viewManType))
                    {
                        continue;
                    }
                }

                // The front-view manager never receives inserted representations.
                if (man is ViewManFrontView)
                {
                    // this is the external fixed real CG scene visualization perspective (CY-1890)
                    continue;
                }
                else
                {
                    man.InsertRepresentation(baseObject);

                    if (updateOnly)
                    {
                        man.UpdateAllViews(ViewUpdateReason.InvalidateView, null);
                    }
                }
            }
        }

        /// <summary>
        /// Let all currently open view managers process delete event.
        /// <remarks>This deleting function forces all view managers of the document to undisplay a gui visualization.</remarks>
        /// </summary>
        /// <param name="baseObject">The Gui visualization interface object that shell be deleted 
        /// (res. not displayed any more) in the scene.</param>
        /// <param name="updateOnly">Marks the to be inserted as 'custom defined renderable'.</param>
        public void ViewManRemove(BaseObject baseObject, bool updateOnly)
        {
            ViewManRemove(baseObject, updateOnly, null);
        }

        /// <summary>
        /// Let all currently open view managers process delete event.
        /// <remarks>This deleting function forces all view managers of the document to undisplay a gui visualization.</remarks>
        /// </summary>
        /// <param name="baseObject">The Gui visualization interface object that shell be deleted 
        /// (res. not displayed any more) in the scene.</param>
        /// <param name="updateOnly">Marks the to be inserted as 'custom defined renderable'.</param>
        /// <param name="viewManType">Custom type filter for viewManagers to perform insertion action. </param>
        public void ViewManRemove(BaseObject baseObject, bool updateOnly, System.Type viewManType)
        {
            foreach (ViewMan managers in viewManContainer)
            {
                if (viewManType != null)
                {
                    Type viewManagerType = managers.GetType();
                    if ((viewManagerType != viewManType) && !viewManagerType.IsSubclassOf(viewManType))
                    {
                        continue;
                    }
                }

                baseObject.RemoveRepresentation(managers, updateOnly);
            }
        }


        /// <summary>
        /// Disables all viewmanagers in this document
        /// </summary>
        /// <returns>true, if viewmanagers were enabled, false otherwise</returns>
        public bool DisableAllViewMans(ViewManEnableToggleFlags toggleBehavior)
        {
            // Only the first caller in a nested sequence really disables the managers and gets
            // true; inner callers get false, so only the outermost caller re-enables them.
            if (viewMansEnabled)
            {
                viewMansEnabled = false;
                viewMansToggleBehavior = toggleBehavior;
                ushort tf = (ushort) viewMansToggleBehavior;
                
                // AccumulateUpdates is tested as a bit mask and passed to every
                // manager as prepareAll.
                bool prepareAll =
                    ((ushort) ViewManEnableToggleFlags.AccumulateUpdates ==
                     (tf & (ushort) ViewManEnableToggleFlags.AccumulateUpdates));

                foreach (ViewMan vm in viewManContainer)
                {
                    vm.Disable(prepareAll);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Enables all viewmanagers in this document
        /// </summary>
        public void EnableAllViewMans(bool immediateUpdate)
        {
            if (!viewMansEnabled)
            {
                foreach (ViewMan vm in viewManContainer)
                {
                    vm.Enable(immediateUpdate);
                }

                // The toggle flags are kept only while the managers are disabled; they are reset
                // here.
                viewMansToggleBehavior = 0;
                viewMansEnabled = true;
            }
        }

        /// <summary>
        /// Removes the given view from the view list
        /// </summary>
        /// <param name="view">view to remove</param>
        public void RemoveView(IView view)
        {
            foreach (IBaseObject element in docGroup.BaseObjectList)
            {
                BView viewFoil = element as BView;
                if (viewFoil != null && viewFoil.View == view)
                {
                    docGroup.BaseObjectList.Remove(viewFoil);
                    break;
                }
            }

            this.Views.Remove(view);
        }

        /// <summary>
        /// Selects the given object
        /// </summary>
        /// <param name="baseObject">The <i>BaseObject</i> to select.</param>
        /// <param name="deselectCurrent">Determines, if the objects, that are already selected shall be 
        /// deselected befor the newly selection happens. Fals, if the new selection shall be added to the
        /// already selected objects.
        /// </param>
        /// <seealso cref="SelectObjects"/>
        public void SelectObject(BaseObject baseObject, bool deselectCurrent)
        {
            // currently selected objects will be deselected first
            SelectionList selectionList = new SelectionList();
            selectionList.Add(new Selection(baseObject));
            SelectObjects(selectionList, deselectCurrent);
        }

        /// <summary>
        /// Selects multiple objects
        /// </summary>
        /// <param name="selectionList">List of <i>BaseObject</i> objects that shall be selected</param>
        /// <param name="deselectCurrent">Determines, if the objects, that are already selected shall be 
        /// deselected befor the newly selection happens. Fals, if the new selection shall be added to the
        /// already selected objects.
        /// </param>
        /// <seealso cref="SelectObject"/>
        public void SelectObjects(SelectionList selectionList, bool deselectCurrent)
        {
            // get all changed foils
            if (SelectedObjectsChanging != null)
            {
                SelectedObjectsChanging(this, selectionList);
            }

            BaseObjectCollList toDeselect = new BaseObjectCollList();
            BaseObjectCollList toSelect = new BaseObjectCollList();
            if (deselectCurrent)
            {
                toDeselect.AddRange(selectedObjects);
                selectedObjects.Clear();
            }

            if (selectionList != null && selectionList.Count > 0)
            {
                // When the selection starts empty, either because deselectCurrent was set or
                // because nothing was selected, objects are only added. Otherwise each object
                // toggles in or out.
                if (selectedObjects.Count == 0)
                {
                    foreach (Selection selection in selectionList)
                    {
                        BaseObject selectObject = selection.SelectedObject;
                        // Picking any member of a group selects the whole group recursively; the
                        // object itself is not added on its own.
                        if ((selectObject is BGroup) || (selectObject.Group != null))
                        {
                            BGroup group = selectObject as BGroup;
                            if (group == null)
                            {
                                group = selectObject.Group;
                            }

                            if (group != null)
                            {
                                RecursiveGroupSelect(group, selectedObjects, toSelect, toDeselect,
                                    false);
                            }

                            continue;
                        }

                        selectObject.IsSelected = true;

                        IHighlightSubNodeProvider highlightSubNodeProvider =
                            selectObject as IHighlightSubNodeProvider;
                        if (highlightSubNodeProvider != null)
                        {
                            // An object that is selected again right after a full deselect flips
                            // its highlighted sub-node instead of losing the highlight.
                            if (selectionList.Contains(highlightSubNodeProvider as BaseObject) &&
                                toDeselect.Contains(highlightSubNodeProvider as BaseObject) &&
                                highlightSubNodeProvider.HighLightNode != null)
                            {
                                highlightSubNodeProvider.IsHighlighted =
                                    !highlightSubNodeProvider.IsHighlighted;
                                highlightSubNodeProvider.HighLightNode.Highlighted =
                                    highlightSubNodeProvider.IsHighlighted;
                            }
                            else
                            {
                                highlightSubNodeProvider.IsHighlighted = false;
                            }
                        }

                        selectedObjects.Add(selectObject);
                        toSelect.Add(selectObject);
                    }
                }
                else
                {
                    foreach (Selection selection in selectionList)
                    {
                        BaseObject selectObject = selection.SelectedObject;
                        if ((selectObject is BGroup) || (selectObject.Group != null))
                        {
                            BGroup group = selectObject as BGroup;
                            if (group == null)
                            {
                                group = selectObject.Group;
                            }

                            if (group != null)
                            {
                                RecursiveGroupSelect(group, selectedObjects, toSelect, toDeselect, true);
                            }
                        }
                        else if (selectedObjects.Contains(selectObject))
                        {
                            selectedObjects.Remove(selectObject);
                            selectObject.IsSelected = false;
                            toDeselect.Add(selectObject);
                        }
                        else
                        {
                            selectedObjects.Add(selectObject);
                            selectObject.IsSelected = true;
                            toSelect.Add(selectObject);
                        }
                    }
                }
            }

            bool reToUpdateSkinning = false;
            foreach (IBaseObject obj in toSelect)
            {
                // Lines whose symbol is taller than 0.9 and that request a forced redraw
                // make the active view redraw all objects once the selection change is finished.
                if (obj is Cad.MiveTro.Graphics2D.BaseLine sectionLine && sectionLine.LineProps.Symbol != null &&
                    sectionLine.LineProps.SymbolDimensions.y > 0.9 && sectionLine.ReforceRedraw == true)
                {
                    reToUpdateSkinning = true;
                    break;
                }
            }

            if (!reToUpdateSkinning)
            {
                foreach (IBaseObject obj in toDeselect)
                {
                    if (obj is Cad.MiveTro.Graphics2D.BaseLine sectionLine && sectionLine.LineProps.Symbol != null &&
                        sectionLine.LineProps.SymbolDimensions.y > 0.9 && sectionLine.ReforceRedraw == true)
                    {
                        reToUpdateSkinning = true;
                        break;
                    }
                }
            }

            if (toSelect.Count > 0 || toDeselect.Count > 0)
            {
                SelectObjectEventArgs selectEventArgs;
                if (selectionList != null)
                {
                    selectEventArgs = new SelectObjectEventArgs(selectionList.BangPoint, selectionList.ViewMap);
                }
                else
                {
                    selectEventArgs = new SelectObjectEventArgs(null, null);
                }

                ViewManEnableToggleFlags toggleFlags = ViewMan.DefaultViewManUpdateFlags;
                // When exactly one object is selected or deselected, the view managers are
                // disabled with that object's own flags; for larger changes the defaults are used.
                if (toSelect.Count == 1 && toDeselect.Count == 0)
                {
                    toggleFlags = toSelect[0].ViewManUpdateFlags;
                }

                if (toSelect.Count == 0 && toDeselect.Count == 1)
                {
                    toggleFlags = toDeselect[0].ViewManUpdateFlags;
                }

                bool areEnabled = DisableAllViewMans(toggleFlags);
                try
                {
                    foreach (IBaseObject bo in toDeselect)
                    {
                        BaseObject objectToDeselect = bo as BaseObject;
                        if (DeselectingBaseObject != null)
                        {
                            selectEventArgs.BaseObject = objectToDeselect;
                            DeselectingBaseObject(this, selectEventArgs);
                        }

                        IHighlightSubNodeProvider highlightSubNodeProvider = objectToDeselect as IHighlightSubNodeProvider;
                        if (highlightSubNodeProvider != null)
                        {
                            if (!toSelect.Contains(objectToDeselect))
                            {
                                highlightSubNodeProvider.IsHighlighted = false;
                            }
                            else
                            {
                                highlightSubNodeProvider.IsHighlighted = !highlightSubNodeProvider.IsHighlighted;
                            }
                        }

                        foreach (ViewMan man in viewManContainer)
                        {
                            bool highlightState = false;

                            // For objects that are both deselected and selected again, the
                            // highlight state is read before Deselect resets it, and written back
                            // afterwards.
                            if (highlightSubNodeProvider != null && toSelect.Contains(objectToDeselect))
                            {
                                if (highlightSubNodeProvider.HighLightNode != null)
                                {
                                    highlightState = highlightSubNodeProvider.HighLightNode.IsHighlighted;
                                }
                            }

                            objectToDeselect.Deselect(man);

                            if (highlightSubNodeProvider != null &&
                                highlightSubNodeProvider.HighLightNode != null)
                            {
                                // reset highlight states of objects that are not in the selectionlist anymore
                                if (selectionList != null && selectionList.Contains(highlightSubNodeProvider as BaseObject))
                                {
                                    highlightSubNodeProvider.HighLightNode.Highlighted = highlightState;
                                    highlightSubNodeProvider.IsHighlighted = highlightState;
                                }
                                else
                                {
                                    highlightSubNodeProvider.IsHighlighted = false;
                                    highlightSubNodeProvider.HighLightNode.Highlighted = false;
                                }
                            }
                        }
                    }

                    foreach (IBaseObject bo in toSelect)
                    {
                        BaseObject bObject = bo as BaseObject;
                        if (SelectingBaseObject != null)
                        {
                            selectEventArgs.BaseObject = bObject;
                            SelectingBaseObject(this, selectEventArgs);
                        }

                        foreach (ViewMan man in viewManContainer)
                        {
                            BView objViewSpec = bObject.objectFoil as BView;
                            // A view-specific object is selected only in the manager of its own
                            // view; all other objects are selected in every manager.
                            if (objViewSpec == null || !bObject.IsViewSpecific ||
                                ReferenceEquals(objViewSpec.View.ViewMap.ViewMan, man))
                            {
                                bObject.Select(man);
                            }
                        }
                    }

                    Application.MDIParent.UpdateModificationHowButtons(true);

                    if (SelectedObjectsChanged != null)
                    {
                        SelectedObjectsChanged(new DocumentEventArgs(this));
                    }
                }
                finally
                {
                    if (areEnabled)
                    {
                        EnableAllViewMans(true);
                    }
                }

                if (reToUpdateSkinning)
                {
                    IView view = Application.ActiveView;
                    if (view != null && view.ViewMap != null)
                    {
                        view.ViewMap.UpdateView(ViewUpdateReason.RedrawAllObjects, null);
                    }
                }
            }
        }

        /// <summary>
        /// Generates a value that specifies the modification options for the selected objects
        /// </summary>
        /// <param name="ignoreMissingModification">Will not check if the flag is actually present in the mutable flags</param>
        /// If a modification is possible, is determined by looking up the modification flags in each base object.
        /// <returns></returns>
        public Modifications GetSelectedObjectsModifications(bool ignoreMissingModification = false)
        {
            Modifications allowMutations = Modifications.Delete |
                                           Modifications.Copy |
                                           Modifications.MoveX |
                                           Modifications.MoveY |
                                           Modifications.MoveZ |
                                           Modifications.RotateX |
                                           Modifications.RotateY |
                                           Modifications.RotateZ |
                                           Modifications.MirrorByAxis |
                                           Modifications.MirrorByPlane |
                                           Modifications.Transform |
                                           Modifications.ChangeDrawingPriority |
                                           Modifications.AssignProperties |
                                           Modifications.CopyOnce;

            if (selectedObjects.Count > 0)
            {
                // For 2D Objects RotateInViewPlane is always possible
                bool all2DObjects = true;

                // We want to disable all modifcations that are not allowed for any of the object
                foreach (IBaseObject iobj in selectedObjects)
                {
                    BaseObject obj = (BaseObject) iobj;
                    // Modifications start fully allowed and each selected object can only remove
                    // bits, so the result is the intersection over the selection.
                    foreach (Modifications modification in Enum.GetValues(typeof(Modifications)))
                    {
                        if (ignoreMissingModification && obj.IgnoreMutableFlagForMutateToolButtons(modification)) continue;

                        if (!obj.IsMutableBy(modification))
                        {
                            allowMutations &= ~modification;
                        }
                    }

                    if (!(obj is IGrapics2DElement))
                    {
                        all2DObjects = false;
                    }
                }

                // RotateInViewPlane is granted only when every selected object is a 2D graphics
                // element.
                if (all2DObjects)
                {
                    allowMutations |= Modifications.RotateInViewPlane;
                }

                return allowMutations;
            }
            else
            {
                // An empty selection allows no modification at all.
                return 0;
            }
        }

        /// <summary>
        /// Deletes the currently selected base objects in the document.
        /// </summary>
        public void DeleteSelectedObjects()
        {
            BaseObjectCollList delObjects = null;
            BaseObjectCollList MutableObjects = new BaseObjectCollList();

            foreach (IBaseObject iobj in selectedObjects)
            {
                BaseObject delObject = (BaseObject) iobj;
                if (delObject.IsMutableBy(Modifications.Delete))
                {
                    MutableObjects.Add(delObject);
                    if (delObject is BSection)
                    {
                        if (delObjects == null)
                        {
                            delObjects = new BaseObjectCollList(4);
                        }

                        delObjects.Add(delObject);
                    }
                }
            }

            if (MutableObjects.Count == 0)
            {
                return;
            }

            if (delObjects != null && delObjects.Count > 0)
            {
                bool sectionFound = false;
                // sectionFound is true when at least one open view uses a manager other than a
                // section view manager. If there is none, sections are dropped from the delete
                // list.
                foreach (IView view in docViewList)
                {
                    if (view.ViewMap != null && view.ViewMap.ViewMan != null &&
                        !(view.ViewMap.ViewMan is ViewManSection))
                    {
                        sectionFound = true;
                        break;
                    }
                }

                if (!sectionFound)
                {
                    foreach (IBaseObject delObject in delObjects)
                    {
                        MutableObjects.Remove(delObject);
                    }

                    if (MutableObjects.Count == 0)
                    {
                        return;
                    }
                }

                if (delObjects.Count > 0)
                {
                    // Deleting sections always needs the user to confirm; answering No cancels the
                    // whole delete.
                    if (MessageBox.Show(ResourceHelper.GetString("msgDeleteSectionText"),
                            ResourceHelper.GetString("msgDeleteSectionTitle"), MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return;
                    }
                }
            }

            string undoText = null;

            if (MutableObjects.Count > 1)
            {
                undoText = ResourceHelper.GetString("strAllSelectedObjects");
            }
            else
            {
                BaseObject delObject = MutableObjects[0] as BaseObject;
                if (delObject != null)
                {
                    undoText = delObject.GetTypeName(TypeNameCase.Singular);
                }
            }

            bool areEnabled = DisableAllViewMans(MutableObjects.ViewManUpdateFlags);
            try
            {
                RemoveObjectsEventArgs removingArgs = new RemoveObjectsEventArgs(this, MutableObjects, false, false,
                    RemoveObjectsEventArgs.RemoveType.Delete);
                // Removing handlers may cancel the delete or replace the list through ResultList1.
                // Cancelling returns before the undo entry is opened.
                FireObjectsRemovingEvent(removingArgs);
                if (removingArgs.CancelEventArgs.Cancel)
                    return;

                if (removingArgs.ResultList1 != null)
                {
                    //the removed objects are in the first resultlist
                    MutableObjects.Clear();
                    MutableObjects.AddRange(removingArgs.ResultList1);
                }

                if (MutableObjects.Count == 0)
                {
                    // ResultList2 is used only to build the undo text when the handlers have
                    // emptied the delete list.
                    if (removingArgs.ResultList2 != null && removingArgs.ResultList2.Count == 1)
                    {
                        //it's the same as above (the undotext)
                        BaseObject baseObject = removingArgs.ResultList2[0] as BaseObject;
                        if (baseObject != null)
                        {
                            undoText = baseObject.GetTypeName(TypeNameCase.Singular); 
                        }
                    }
                    else
                    {
                        //show all objects deleted operation
                        undoText = ResourceHelper.GetString("strAllSelectedObjects");
                    }
                }

                docUndoManager.OpenEntry(UndoManager.UndoType.Deleted, undoText);

                foreach (IBaseObject iobj in MutableObjects)
                {
                    BaseObject removingObject = (BaseObject) iobj;
                    // The order of steps in this loop matters: the object must be detached from
                    // its foil and view managers before listeners are told, and FinalizeRemove
                    // gets the foil it was taken from.
                    removingObject.InitializeRemove();
                    BFoil oldFoil = removingObject.Foil;
                    if (oldFoil != null)
                    {
                        oldFoil.Modified = true;
                    }

                    // deselect this object!
                    removingObject.IsSelected = false;
                    // remove the object from the foil or the document's group list
                    RemoveFromObserver(removingObject);
                    // insert the object into the documents undo/redo manager
                    DocUndoManager.AddElement(removingObject);
                    // remove whatever views care about this object through their view managers
                    ViewManRemove(removingObject, false);

                    BaseObjectEventArgs args = new BaseObjectEventArgs(removingObject,
                        BaseObjectEventDescription.ObjectDocRemoved, this);
                    BaseObjectListVisibilityChanged(args);

                    // deactivate or deactivate the document's selection list
                    selectedObjects.Remove(removingObject);
                    // whoever cares about the removed object is notified via the clients wave
                    removingObject.FinalizeRemove(oldFoil);
                }

                FireObjectsRemovedEvent(removingArgs);

                docUndoManager.CloseEntry();
            }
            finally
            {
                Application.MDIParent.SetSelectionMode(true);

                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        private static void RecursiveGroupSelect(BGroup group, BaseObjectCollList selectedObjects,
            BaseObjectCollList selectList, BaseObjectCollList deselectList, bool toggle)
        {
            // The recursion adds the subgroup members first, and then the subgroup itself as an
            // object of its parent group.
            foreach (var obj in group.BaseObjectList)
            {
                //Search recursive in group
                if (obj is BGroup baseGroup)
                {
                    RecursiveGroupSelect(baseGroup, selectedObjects, selectList, deselectList, toggle);
                }

                //Toggle
                if (toggle)
                {
                    //Deselect
                    if (selectedObjects.Contains(obj))
                    {
                        selectedObjects.Remove(obj);
                        obj.IsSelected = false;
                        // The Contains checks keep an object that appears through more than one
                        // path from being listed twice.
                        if (!selectList.Contains(obj))
                        {
                            deselectList.Add(obj);
                        }
                    }
                    else
                    {
                        //Select
                        selectedObjects.Add(obj);
                        obj.IsSelected = true;
                        if (!selectList.Contains(obj))
                        {
                            selectList.Add(obj);
                        }
                    }
                }
                else
                {
                    obj.IsSelected = true;
                    if (!selectedObjects.Contains(obj))
                    {
                        selectedObjects.Add(obj);
                    }

                    if (!selectList.Contains(obj))
                    {
                        selectList.Add(obj);
                    }
                }
            }
        }

        /// <summary>
        /// Groups objects without doing some automatic insert operations
        /// </summary>
        /// <param name="foil">Foil to insert</param>
        /// <param name="objectsToGroup">Objects to group</param>
        /// <param name="selectGroup">Select object group</param>
        /// <param name="undoMode">Undo mode</param>
        public void GroupObjects(BFoil foil, BaseObjectCollList objectsToGroup, bool selectGroup, UndoMode undoMode)
        {
            if (foil == null)
            {
                return;
            }

            // At least two objects are needed to form a group; for fewer the call does nothing.
            if (objectsToGroup.Count < 2)
            {
                return;
            }

            bool areEnabled = DisableAllViewMans(objectsToGroup.ViewManUpdateFlags);
            try
            {
                BGroup group = new BGroup(this, true);
                foreach (IBaseObject obj in objectsToGroup)
                {
                    BaseObject baseObject = obj as BaseObject;
                    if (baseObject != null)
                    {
                        group.AddBaseObject(baseObject);
                    }
                }

                // The undo entry is opened before the insert so that adding the group is recorded
                // in it.
                if (undoMode == UndoMode.CreateItem)
                {
                    docUndoManager.OpenEntry(UndoManager.UndoType.GroupObjects,
                        ResourceHelper.GetString("strGroupObjects"));
                }

                Insert(group, foil, undoMode);
                if (selectGroup)
                {
                    SelectObject(group, true);
                }

                if (undoMode == UndoMode.CreateItem)
                {
                    docUndoManager.CloseEntry();
                }
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Groups the selected objects.
        /// </summary>
        /// <param name="activeView">Active view</param>
        public void GroupSelectedObjects(IView activeView)
        {
            if (activeView == null)
            {
                return;
            }

            if (selectedObjects.Count < 2)
            {
                return;
            }

            BaseObjectCollList objectsToGroup = new BaseObjectCollList();

            // A selected object that is already in a group contributes its whole group, added
            // once, instead of itself.
            foreach (IBaseObject obj in selectedObjects)
            {
                BGroup group = obj.Group;
                if (group == null)
                {
                    if (!objectsToGroup.Contains(obj))
                    {
                        objectsToGroup.Add(obj);
                    }
                }
                else
                {
                    if (!objectsToGroup.Contains(group))
                    {
                        objectsToGroup.Add(group);
                    }
                }
            }

            GroupObjects(activeView.ActiveFoil, objectsToGroup, true, UndoMode.CreateItem);
        }

        /// <summary>
        /// Ungroups objects without doing some automatic remove operations
        /// </summary>
        /// <param name="group">Group to ungroup</param>
        /// <param name="selectObjects">Selects released ungrouped objects</param>
        /// <param name="undoMode">Undo mode</param>
        public void UngroupObjects(BGroup group, bool selectObjects, UndoMode undoMode)
        {
            if (group == null)
            {
                return;
            }

            bool areEnabled = DisableAllViewMans(ViewMan.DefaultViewManUpdateFlags);
            try
            {
                BaseObjectCollList objectsToRelease = new BaseObjectCollList();
                SelectionList releasedObjects = new SelectionList();
                foreach (IBaseObject obj in group.BaseObjectList)
                {
                    if (!releasedObjects.Contains(obj))
                    {
                        // do not reintegrate subgroups into the document selection list
                        BaseObject baseObject = obj as BaseObject;
                        if (baseObject != null)
                        {
                            // The released members have their ParentGroup reference cleared before the
                            // group is removed.
                            baseObject.ParentGroup = null;
                            releasedObjects.Add(new Selection(obj as BaseObject));
                        }
                    }

                    if (!objectsToRelease.Contains(group))
                    {
                        objectsToRelease.Add(group);
                    }
                }

                // Removing the group takes its members out of the views as well, so each released
                // member is inserted into the view managers again afterwards.
                Remove(objectsToRelease, undoMode, UndoManager.UndoType.UngroupObjects,
                    ResourceHelper.GetString("strUngroupObjects"), false);
                foreach (Selection selection in releasedObjects)
                {
                    if (selection.SelectedObject != null)
                    {
                        ViewManInsert(selection.SelectedObject, false);
                    }
                }

                if (selectObjects)
                {
                    SelectObjects(releasedObjects, true);
                }
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Ungroups the selected groups.
        /// </summary>
        /// <param name="activeView">Active view</param>
        public void UngroupSelectedObjects(IView activeView)
        {
            if (activeView == null)
            {
                return;
            }

            if (selectedObjects.Count < 1)
            {
                return;
            }

            // Only the group of the first selected object is dissolved. If that object has no
            // group, UngroupObjects gets null and returns at once.
            BGroup group = selectedObjects[0].Group;
            UngroupObjects(group, true, UndoMode.CreateItem);
        }


        /// <summary>
        /// Inserts base object into document.
        /// </summary>
        /// <param name="baseObject">Object to insert</param>
        /// <param name="foil">Foil where to insert the object. If argument is null, the group is inserted at the document's group list level.</param>
        /// <param name="undoMode">Undo mode</param>
        /// <param name="reactive">Object is reinserted due to undo/redo and has been implicitly removed before</param>
        /// <param name="sendEvents">Should the "inserting" and "inserted" events of the document be fired?</param>
        public void Insert(BaseObject baseObject, BFoil foil, UndoMode undoMode, bool reactive, bool sendEvents)
        {
            if (baseObject == null)
            {
                throw new BaseArgumentNullException("baseObject");
            }

            //enable AccumulateUpdates to allow model transactions through all views
            bool areEnabled = DisableAllViewMans(baseObject.ViewManUpdateFlags);
            try
            {
                BaseObjectCollList insertedObjects = new BaseObjectCollList(1);
                insertedObjects.Add(baseObject);
                // don't fire the actual inserted event yet, cause we want to access finished initialized objects.
                InsertObjectsEventArgs args = new InsertObjectsEventArgs(this, insertedObjects, false, false);

                if (sendEvents)
                {
                    FireObjectsInsertingEvent(args);
                }

                baseObject.InitializeInsert(sendEvents);
                BaseListInsert(baseObject, foil);
                if (foil != null)
                {
                    foil.Modified = true;
                }

                ViewManInsert(baseObject, false);
                // The object is recorded only when an undo entry is already open; with CreateItem
                // but no open entry, nothing is recorded.
                if (undoMode == UndoMode.CreateItem && docUndoManager.CurrentEntry != null)
                {
                    docUndoManager.AddElement(baseObject);
                }

                if (sendEvents)
                {
                    BaseObjectEventArgs baseObjectArgs = new BaseObjectEventArgs(baseObject,
                        BaseObjectEventDescription.ObjectDocInserted, this);

                    baseObjectArgs.Reactive = reactive;
                    //BaseListInsert override methods have been finished: the inserted event can be fired now
                    BaseObjectListVisibilityChanged(baseObjectArgs);
                }

                if (sendEvents)
                {
                    FireObjectsInsertedEvent(args);
                }

                // do some last jobs after insertion: replacing possibly destroyed base objects while inserting
                baseObject.FinalizeInsert(sendEvents);
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        private void BaseListInsert(BaseObject baseObject, BFoil targetFoil)
        {
            if (baseObject == null)
            {
                return;
            }

            if (targetFoil != null)
            {
                try
                {
                    // Add to foil level
                    targetFoil.AddBaseObject(baseObject);
                }
                catch (NotSupportedException nse)
                {
                    Logging.Log(null, "Document.BaseListInsert", nse.Message, LoggingType.Critical);
                }
                finally
                {
                    if (targetFoil.IsSelected)
                    {
                        baseObject.Document.SelectObject(baseObject, false);
                    }
                }
            }
            else
            {
                BFoil foil = baseObject as BFoil;

                // At document-group level only foils are accepted; any other object throws.
                if (foil == null)
                {
                    // Throw an InvalidOperationException for all objectes that are not of type BFoil
                    throw new BaseInvalidOperationException(
                        "Foil object expected for insertion into Document.docGroup");
                }

                try
                {
                    // Add to document's group level
                    docGroup.AddBaseObject(foil);
                }
                catch (NotSupportedException nse)
                {
                    Logging.Log(null, "Document.BaseListInsert", nse.Message, LoggingType.Critical);
                }
                finally
                {
                    if (docGroup.IsSelected)
                    {
                        foil.Document.SelectObject(baseObject, false);
                    }
                }
            }
        }

        /// <summary>
        /// Removed an inserted base object from the document hierarchy.
        /// </summary>
        /// <param name="obj">An inserted object</param>
        private void RemoveFromObserver(BaseObject obj)
        {
            if (obj == null)
            {
                throw new BaseArgumentNullException("baseObject");
            }

            if (obj.Foil != null)
            {
                obj.Foil.RemoveBaseObject(obj);
            }
            else
            {
                BFoil baseObj = obj as BFoil;
                if (baseObj == null)
                {
                    Logging.Log(this, "Trying to remove a base object that has no parent foil.", LoggingType.Warning);
                    return;
                }

                // View managers are told about a removed top-level foil only when the foil can be
                // selected.
                if (baseObj.IsSelectable)
                {
                    foreach (ViewMan man in viewManContainer)
                    {
                        man.VisibilityFoilRemoved(baseObj);
                    }
                }

                docGroup.RemoveBaseObject(baseObj);
            }
        }

        /// <summary>
        /// Inserts base object into document.
        /// </summary>
        /// <param name="baseObject">Object to insert</param>
        /// <param name="foil">foil where to insert the object. If argument is null, the group is inserted at document's group list level</param>
        /// <param name="undoMode">Undo mode</param>
        /// <param name="reactive">Object is reinserted due to undo/redo and has been implicitly removed before</param>
        public void Insert(BaseObject baseObject, BFoil foil, UndoMode undoMode, bool reactive)
        {
            // sending events is enabled by default
            Insert(baseObject, foil, undoMode, reactive, true);
        }


        /// <summary>
        /// Inserts base object into document.
        /// </summary>
        /// <param name="baseObject">Object to insert</param>
        /// <param name="foil">foil where to insert the object. If argument is null, the group is inserted at document's group list level</param>
        /// <param name="undoMode">Undo mode</param>
        public void Insert(BaseObject baseObject, BFoil foil, UndoMode undoMode)
        {
            Insert(baseObject, foil, undoMode, false);
        }

        /// <summary>
        /// Inserts base object into document within its own undo entry.
        /// </summary>
        /// <param name="baseObject">Object to insert</param>
        /// <param name="foil">foil where to insert the object. If argument is null, the group is inserted at document's group list level</param>
        /// <param name="undoText">Undo text or null to determine by base object type</param>
        public void Insert(BaseObject baseObject, BFoil foil, string undoText)
        {
            // An empty undo text falls back to the type name of the object.
            if (undoText == null || undoText.Length == 0)
            {
                undoText = baseObject.GetTypeName(TypeNameCase.Singular);
            }

            docUndoManager.OpenEntry(UndoManager.UndoType.Inserted, undoText);
            Insert(baseObject, foil, UndoMode.CreateItem);
            docUndoManager.CloseEntry();
        }

        /// <summary>
        /// Inserts base object and determines the undo text by base object type
        /// </summary>
        /// <param name="baseObject">Object to insert</param>
        /// <param name="foil">foil where to insert the object. If argument is null, the group is inserted at document's group list level</param>
        public void Insert(BaseObject baseObject, BFoil foil)
        {
            Insert(baseObject, foil, string.Empty);
        }

        /// <summary>
        /// Inserts multiple objects into the document hierarchy.
        /// </summary>
        /// <param name="baseObjectList">A list of base objects to insert</param>
        /// <param name="foil">The foil where to insert. Set this to null, if <i>baseObjectList</i> contains a multiple or heterogeneous set of objects that <u>shall not</u> be grouped.</param>
        /// <param name="undoMode">Indicates, if an undo entry shall be created in the reactive nodes undo manager for each of the objects of <i>baseObjectList</i>.</param>
        public void Insert(BaseObjectCollList baseObjectList, BFoil foil, UndoMode undoMode)
        {
            Insert(baseObjectList, foil, undoMode, false);
        }

        /// <summary>
        /// Inserts multiple objects into the document hierarchy.
        /// </summary>
        /// <param name="baseObjectList">A list of base objects to insert</param>
        /// <param name="foil">The foil where to insert. Set this to null, if <i>baseObjectList</i> contains a multiple or heterogeneous set of objects that <u>shall not</u> be grouped.</param>
        /// <param name="undoMode">Indicates, if an undo entry shall be created in the reactive nodes undo manager for each of the objects of <i>baseObjectList</i>.</param>
        /// <param name="singleEventOnly">The flag is interpreted like the event description that is issued when the objects get inserted. If set, then only one big event notification is send to everybody. 
        /// If unset, then each object from baseObjectList causes a distinct single information message.</param>
        public void Insert(BaseObjectCollList baseObjectList, BFoil foil, UndoMode undoMode, bool singleEventOnly)
        {
            if (baseObjectList == null || baseObjectList.Count == 0)
            {
                return;
            }

            bool areEnabled = DisableAllViewMans(baseObjectList.ViewManUpdateFlags);
            try
            {
                InsertObjectsEventArgs args = new InsertObjectsEventArgs(this, baseObjectList, false, false);
                FireObjectsInsertingEvent(args);

                // initialize all objects that are to be inserted
                // gives possibility to call handlers for some actual preconditions
                FoilUpdateResult result = foil.InitializeInsert(baseObjectList);

                // Now start really inserting all objects
                foreach (IBaseObject obj in baseObjectList)
                {
                    BaseObject baseObject = (BaseObject) obj;
                    BaseListInsert(baseObject, foil);
                }

                foil.Modified = true;

                // Without singleEventOnly the foil finalizes the whole list; with it, each object
                // is finalized, recorded for undo and shown on its own.
                if (!singleEventOnly)
                {
                    // finalize all objects
                    // processes the client wave to notify object clients that object has been inserted
                    foil.FinalizeInsert(baseObjectList, undoMode, result);
                }
                else
                {
                    foreach (IBaseObject iobj in baseObjectList)
                    {
                        BaseObject baseObject = (BaseObject) iobj;

                        baseObject.FinalizeInsert();
                        if (undoMode == UndoMode.CreateItem && docUndoManager.CurrentEntry != null)
                        {
                            docUndoManager.AddElement(baseObject);
                        }

                        ViewManInsert(baseObject, false);
                    }
                }

                FireObjectsInsertedEvent(args);
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Inserts multiple objects into the document hierarchy.
        /// </summary>
        /// <param name="baseObjectList">A list of base objects to insert</param>
        /// <param name="foil">The foil where to insert. Set this to null, if <i>baseObjectList</i> contains a multiple or heterogeneous set of objects that <u>shall not</u> be grouped.</param>
        /// <param name="undoText">The text to inform the user about the objects that are to be inserted.</param>
        public void Insert(BaseObjectCollList baseObjectList, BFoil foil, string undoText)
        {
            docUndoManager.OpenEntry(UndoManager.UndoType.Inserted, undoText);
            Insert(baseObjectList, foil, UndoMode.CreateItem);
            docUndoManager.CloseEntry();
        }

        /// <summary>
        /// Undos removement of an object from the documents' hierarchy.
        /// </summary>
        /// <param name="baseObject">The base object that shall be re-inserted.</param>
        /// <param name="foil">The foil where to insert the object <i>baseObject</i></param>
        public void UndoInsert(BaseObject baseObject, BFoil foil)
        {
            //enable AccumulateUpdates to allow model transactions through all views
            bool areEnabled = DisableAllViewMans(baseObject.ViewManUpdateFlags);
            try
            {
                // Unlike Insert, InitializeInsert runs here before the inserting event fires.
                baseObject.InitializeInsert();

                BaseObjectCollList insertedObjects = new BaseObjectCollList();
                insertedObjects.Add(baseObject);
                // don't fire the actual inserted event yet, cause we want to access finished initialized objects.
                InsertObjectsEventArgs args = new InsertObjectsEventArgs(this, insertedObjects, true, true);

                FireObjectsInsertingEvent(args);

                BaseListInsert(baseObject, foil);
                if (foil != null)
                {
                    foil.Modified = true;
                }

                ViewManInsert(baseObject, false);
                BaseObjectEventArgs event_args = new BaseObjectEventArgs(baseObject,
                    BaseObjectEventDescription.ObjectUndoInserted, this);
                //BaseListInsert override methods have been finished: the inserted event can be fired now
                BaseObjectListVisibilityChanged(event_args);

                FireObjectsInsertedEvent(args);

                baseObject.FinalizeInsert();
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Inserts base object into document.
        /// </summary>
        /// <param name="baseObject">Object to insert</param>
        /// <param name="viewMap">view foil where to insert the object.</param>
        /// <param name="undoMode">Undo mode</param>
        public void InsertExclusively(BaseObject baseObject, IViewMap viewMap, UndoMode undoMode)
        {
            if (baseObject == null)
            {
                throw new BaseArgumentNullException("baseObject");
            }

            if (viewMap == null)
            {
                throw new BaseArgumentNullException("viewMap");
            }

            BView viewFoil = viewMap.ViewFoil;
            if (viewFoil == null)
            {
                throw new BaseArgumentException("The given viewmap has no valid viewfoil (IViewMap.ViewFoil).",
                    "viewMap");
            }

            ViewMan viewMan = viewMap.ViewMan;
            if (viewMan == null)
            {
                throw new BaseArgumentException("The given viewmap has no valid viewmanager (IViewMap.ViewMan).",
                    "viewMap");
            }

            //enable AccumulateUpdates to allow model transactions through all views
            bool areEnabled = DisableAllViewMans(baseObject.ViewManUpdateFlags);
            try
            {
                // The flag is set before insertion, so BaseListInsert and the view manager treat
                // the object as view-specific.
                baseObject.IsViewSpecific = true;
                baseObject.InitializeInsert(true);

                BaseListInsert(baseObject, viewFoil);
                viewFoil.Modified = true;

                viewMan.InsertRepresentation(baseObject);

                if (undoMode == UndoMode.CreateItem && docUndoManager.CurrentEntry != null)
                {
                    docUndoManager.AddElement(baseObject);
                }

                BaseObjectEventArgs event_args = new BaseObjectEventArgs(baseObject,
                    BaseObjectEventDescription.ObjectDocInserted, this);
                //BaseListInsert override methods have been finished: the inserted event can be fired now
                BaseObjectListVisibilityChanged(event_args);

                // do some last jobs after insertion: replacing possibly destroyed base objects while inserting
                baseObject.FinalizeInsert(true);
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Inserts base object into document.
        /// </summary>
        /// <param name="baseObject">Object to insert</param>
        /// <param name="viewMap">view foil where to insert the object.</param>
        /// <param name="undoText">Undo text</param>
        public void InsertExclusively(BaseObject baseObject, IViewMap viewMap, string undoText)
        {
            docUndoManager.OpenEntry(UndoManager.UndoType.Inserted, undoText);
            InsertExclusively(baseObject, viewMap, UndoMode.CreateItem);
            docUndoManager.CloseEntry();
        }

        /// <summary>
        /// Inserts multiple objects into the views representation hierarchy.
        /// </summary>
        /// <param name="baseObjectList">A list of base objects to insert</param>
        public void InsertExclusively(BaseObjectCollList baseObjectList, IViewMap viewMap, UndoMode undoMode)
        {
            InsertExclusively(baseObjectList, viewMap, undoMode, false);
        }

        /// <summary>
        /// Inserts multiple objects into the views representation hierarchy.
        /// </summary>
        /// <param name="baseObjectList">A list of base objects to insert</param>
        /// <param name="singleEventOnly">The flag is interpreted like the event description that is issued when the objects get inserted. If set, then only one big event notification is send to everybody. 
        /// If unset, then each object from baseObjectList causes a distinct single information message.</param>
        public void InsertExclusively(BaseObjectCollList baseObjectList, IViewMap viewMap, UndoMode undoMode,
            bool singleEventOnly)
        {
            if (baseObjectList == null)
            {
                throw new BaseArgumentNullException("baseObjectList");
            }

            if (viewMap == null)
            {
                throw new BaseArgumentNullException("viewMap");
            }

            BView viewFoil = viewMap.ViewFoil;
            if (viewFoil == null)
            {
                throw new BaseArgumentException("The given viewmap has no valid viewfoil (IViewMap.ViewFoil).",
                    "viewMap");
            }

            ViewMan viewMan = viewMap.ViewMan;
            if (viewMan == null)
            {
                throw new BaseArgumentException("The given viewmap has no valid viewmanager (IViewMap.ViewMan).",
                    "viewMap");
            }

            //enable AccumulateUpdates to allow model transactions through all views
            bool areEnabled = DisableAllViewMans(baseObjectList.ViewManUpdateFlags);
            try
            {
                InsertObjectsEventArgs event_args = new InsertObjectsEventArgs(this, baseObjectList, false, false);
                FireObjectsInsertingEvent(event_args);

                foreach (IBaseObject obj in baseObjectList)
                {
                    BaseObject baseObject = (BaseObject) obj;
                    baseObject.IsViewSpecific = true;
                    baseObject.InitializeInsert();
                    BaseListInsert(baseObject, viewFoil);
                }

                viewFoil.Modified = true;

                foreach (IBaseObject iobj in baseObjectList)
                {
                    BaseObject baseObject = (BaseObject) iobj;
                    if (!singleEventOnly)
                    {
                        BaseObjectEventArgs baseObjectArgs = new BaseObjectEventArgs(baseObject,
                            BaseObjectEventDescription.ObjectDocInserted, this);
                        BaseObjectListVisibilityChanged(baseObjectArgs);
                    }

                    baseObject.FinalizeInsert();
                    if (undoMode == UndoMode.CreateItem && docUndoManager.CurrentEntry != null)
                    {
                        docUndoManager.AddElement(baseObject);
                    }

                    viewMan.InsertRepresentation(baseObject);
                }

                FireObjectsInsertedEvent(event_args);
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Inserts multiple objects into the views representation hierarchy.
        /// </summary>
        /// <param name="baseObjectList">A list of base objects to insert</param>
        /// <param name="undoText">Undo text</param>
        public void InsertExclusively(BaseObjectCollList baseObjectList, IViewMap viewMap, string undoText)
        {
            docUndoManager.OpenEntry(UndoManager.UndoType.Inserted, undoText);
            InsertExclusively(baseObjectList, viewMap, UndoMode.CreateItem);
            docUndoManager.CloseEntry();
        }

        /// <summary>
        /// Inserts base object into document group internal foil. Systems can react to possible constructional 
        /// element insertions.
        /// </summary>
        /// <param name="baseObject">Object to insert</param>
        /// <param name="undoMode">Undo mode</param>
        public void InsertInternally(BaseObject baseObject, UndoMode undoMode)
        {
            BFoilInternal internalFoil = FoilInternal;
            Insert(baseObject, internalFoil, undoMode);
        }

        /// <summary>
        /// Inserts base object into document group internal foil. Systems can react to possible constructional 
        /// element insertions.
        /// </summary>
        /// <param name="baseObject">Object to insert</param>
        /// <param name="undoText">Undo text</param>
        public void InsertInternally(BaseObject baseObject, string undoText)
        {
            docUndoManager.OpenEntry(UndoManager.UndoType.Inserted, undoText);
            InsertInternally(baseObject, UndoMode.CreateItem);
            docUndoManager.CloseEntry();
        }

        /// <summary>
        /// Removes an object from the documents' hierarchy.
        /// </summary>
        /// <param name="baseObject">The base object that shall be removed.</param>
        /// <param name="undoMode">Indicates, if an undo entry shall be created in this document's undo manager</param>
        /// <param name="reactive">the base object to be removed will be reinserted from the undomanager</param>
        /// <param name="sendEvents">Should the "removing" and "removed" events of the document be fired?</param>
        public void Remove(BaseObject baseObject, UndoMode undoMode, bool reactive, bool sendEvents)
        {
            //enable AccumulateUpdates to allow model transactions through all views
            bool areEnabled = DisableAllViewMans(baseObject.ViewManUpdateFlags);
            try
            {
                // InitializeRemove runs before the removing event fires; Insert uses the opposite
                // order.
                baseObject.InitializeRemove(sendEvents);

                BaseObjectCollList removedObjects = new BaseObjectCollList(1);
                removedObjects.Add(baseObject);
                // don't fire the actual removed event yet, cause we want to access finished initialized objects.
                RemoveObjectsEventArgs removingArgs = new RemoveObjectsEventArgs(this, removedObjects, reactive, false);

                if (sendEvents)
                {
                    FireObjectsRemovingEvent(removingArgs);
                }

                BFoil oldFoil = baseObject.Foil;
                if (oldFoil != null)
                {
                    oldFoil.Modified = true;
                }

                // deactivate or deactivate the document's selection list
                baseObject.IsSelected = false;
                // remove the object from the foil or the document's group list
                RemoveFromObserver(baseObject);

                // insert the object into the documents undo/redo manager
                if (undoMode == UndoMode.CreateItem && DocUndoManager.CurrentEntry != null)
                {
                    DocUndoManager.AddElement(baseObject);
                }

                // remove whatever views care about this object through their view managers
                ViewManRemove(baseObject, false);

                if (sendEvents)
                {
                    BaseObjectEventArgs event_args = new BaseObjectEventArgs(
                        baseObject,
                        BaseObjectEventDescription.ObjectDocRemoved,
                        this,
                        reactive);

                    BaseObjectListVisibilityChanged(event_args);

                    FireObjectsRemovedEvent(removingArgs);
                }

                // whoever cares about the removed object is notified via the clients wave
                baseObject.FinalizeRemove(oldFoil);
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Removes an object from the documents' hierarchy.
        /// </summary>
        /// <param name="baseObject">The base object that shall be removed.</param>
        /// <param name="undoMode">Indicates, if an undo entry shall be created in this document's undo/redo manager</param>
        /// <param name="reactive">The base object to be removed will be reinserted from the undomanager</param>
        public void Remove(BaseObject baseObject, UndoMode undoMode, bool reactive)
        {
            // sending events is enabled by default
            Remove(baseObject, undoMode, reactive, true);
        }

        /// <summary>
        /// Removes an object from the documents' hierarchy.
        /// </summary>
        /// <param name="baseObject">The base object that shall be removed.</param>
        /// <param name="undoMode">Indicates, if an undo entry shall be created in this document's undo/redo manager</param>
        public void Remove(BaseObject baseObject, UndoMode undoMode)
        {
            Remove(baseObject, undoMode, false);
        }

        /// <summary>
        /// Removes an object from the documents' hierarchy.
        /// </summary>
        /// <param name="baseObject">The base object that shall be removed.</param>
        public void Remove(BaseObject baseObject)
        {
            docUndoManager.OpenEntry(UndoManager.UndoType.Deleted,
                baseObject.GetTypeName(TypeNameCase.Singular));
            Remove(baseObject, UndoMode.CreateItem);
            docUndoManager.CloseEntry();
        }

        /// <summary>
        /// Removes multiple objects from the documents' hierarchy.
        /// </summary>
        /// <param name="baseObjectList">A list of base objects to remove</param>
        /// <param name="undoMode">Indicates, if an undo entry shall be created in the reactive nodes undo manager for each of the objects of <i>baseObjectList</i>.</param>
        /// <param name="undoType">The type of undo entry, that shall be created. Only valid if the <i>undoMode<i> has <see cref = "UndoMode.CreateItem"/></param>
        /// <param name="undoText">The text to be displayed in the undo/redo manager dialog. Only valid if the <i>undoMode<i> has <see cref = "UndoMode.CreateItem"/></param>
        /// <param name="reactive">The base object to be removed will be reinserted from the undomanager</param>
        public void Remove(BaseObjectCollList baseObjectList, UndoMode undoMode, UndoManager.UndoType undoType,
            string undoText, bool reactive)
        {
            if (baseObjectList == null)
            {
                throw new BaseArgumentNullException("baseObjectList");
            }

            if (baseObjectList.Count == 0)
            {
                return;
            }

            //enable AccumulateUpdates to allow model transactions through all views
            bool areEnabled = DisableAllViewMans(baseObjectList.ViewManUpdateFlags);
            try
            {
                RemoveObjectsEventArgs removingArgs = new RemoveObjectsEventArgs(this, baseObjectList, reactive, false);
                FireObjectsRemovingEvent(removingArgs);

                BaseObjectCollList involvedFoils = new BaseObjectCollList();

                foreach (IBaseObject iobj in baseObjectList)
                {
                    BaseObject removingObject = (BaseObject) iobj;
                    // The foils are collected without duplicates, so each foil is initialized and
                    // finalized once for the whole list.
                    if (!involvedFoils.Contains(removingObject.Foil))
                    {
                        involvedFoils.Add(removingObject.Foil);
                    }
                }

                if (undoMode == UndoMode.CreateItem)
                {
                    docUndoManager.OpenEntry(undoType, undoText);
                }

                // initialize all objects that are to be deleted
                foreach (IBaseObject obj in involvedFoils)
                {
                    BFoil foil = obj as BFoil;
                    if (foil != null)
                    {
                        // Each foil keeps its own InitializeRemove result in Tag until it is
                        // finalized.
                        foil.Tag = foil.InitializeRemove(baseObjectList, undoMode);
                    }
                }

                // Remove all objects
                for (int i = involvedFoils.Count - 1; i >= 0; i--)
                {
                    BFoil foil = involvedFoils[i] as BFoil;
                    if (foil != null)
                    {
                        foil.Modified = true;
                        foil.FinalizeRemove(baseObjectList, foil.Tag as FoilUpdateResult);
                    }
                }

                if (undoMode == UndoMode.CreateItem)
                {
                    docUndoManager.CloseEntry();
                }

                FireObjectsRemovedEvent(removingArgs);
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Removes multiple objects from the documents' hierarchy.
        /// </summary>
        /// <param name="baseObjectList">A list of base objects to remove</param>
        /// <param name="undoMode">Indicates, if an undo entry shall be created in the reactive nodes undo manager for each of the objects of <i>baseObjectList</i>.</param>
        public void Remove(BaseObjectCollList baseObjectList, UndoMode undoMode)
        {
            Remove(baseObjectList, undoMode, UndoManager.UndoType.Deleted, ResourceHelper.GetString("strBaseObjectPlural"), false);
        }

        /// <summary>
        /// Redoes removement of an object list from its parent foil or group
        /// </summary>
        /// <param name="objectsToDelete">The list of objects that shall be re-inserted.</param>
        public void UndoRemove(BaseObjectCollList objectsToDelete)
        {
            if (objectsToDelete.Count == 0)
            {
                return;
            }

            //enable AccumulateUpdates to allow model transactions through all views
            bool areEnabled = DisableAllViewMans(objectsToDelete.ViewManUpdateFlags);
            try
            {
                RemoveObjectsEventArgs removingArgs =
                    new RemoveObjectsEventArgs(this, objectsToDelete, false, true, RemoveObjectsEventArgs.RemoveType.Delete);
                FireObjectsRemovingEvent(removingArgs);

                // Handlers may cancel, or replace the objects through ResultList1, before anything
                // is removed.
                if (removingArgs.CancelEventArgs.Cancel)
                {
                    return;
                }

                if (removingArgs.ResultList1 != null)
                {
                    //the removed objects are in the first resultlist
                    objectsToDelete.Clear();
                    objectsToDelete.AddRange(removingArgs.ResultList1);
                }

                foreach (IBaseObject iobj in objectsToDelete)
                {
                    BaseObject removingObject = (BaseObject) iobj;
                    removingObject.InitializeRemove();

                    BFoil oldFoil = removingObject.Foil;
                    if (oldFoil != null)
                    {
                        oldFoil.Modified = true;
                    }

                    // deactivate or deactivate the document's selection list
                    removingObject.IsSelected = false;
                    // remove the object from the foil or the document's group list
                    RemoveFromObserver(removingObject);
                    // remove whatever views care about this object through their view managers
                    ViewManRemove(removingObject, false);
                    BaseObjectEventArgs event_args = new BaseObjectEventArgs(removingObject,
                        BaseObjectEventDescription.ObjectUndoRemoved, this);
                    BaseObjectListVisibilityChanged(event_args);

                    // deactivate or deactivate the document's selection list
                    selectedObjects.Remove(removingObject);
                    // whoever cares about the removed object is notified via the clients wave
                    removingObject.FinalizeRemove(oldFoil);
                }

                FireObjectsRemovedEvent(removingArgs);
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Redoes removement of an object from its parent foil or group
        /// </summary>
        /// <param name="baseObject">The base object that shall be re-inserted.</param>
        public void UndoRemove(BaseObject baseObject)
        {
            //enable AccumulateUpdates to allow model transactions through all views
            bool areEnabled = DisableAllViewMans(baseObject.ViewManUpdateFlags);
            try
            {
                BaseObjectCollList removedObjects = new BaseObjectCollList();
                removedObjects.Add(baseObject);
                RemoveObjectsEventArgs removingArgs = new RemoveObjectsEventArgs(this, removedObjects, false,
                    true, RemoveObjectsEventArgs.RemoveType.Delete);
                FireObjectsRemovingEvent(removingArgs);

                baseObject.InitializeRemove();

                BFoil oldFoil = baseObject.Foil;
                if (oldFoil != null)
                {
                    oldFoil.Modified = true;
                }

                // remove the object from the foil or the document's group list
                RemoveFromObserver(baseObject);
                // remove whatever views care about this object through their view managers
                ViewManRemove(baseObject, false);
                BaseObjectEventArgs event_args = new BaseObjectEventArgs(baseObject,
                    BaseObjectEventDescription.ObjectUndoRemoved, this);
                BaseObjectListVisibilityChanged(event_args);

                FireObjectsRemovedEvent(removingArgs);

                // whoever cares about the removed object is notified via the clients wave
                baseObject.FinalizeRemove(oldFoil);
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Replaces or exchanges an object removed in the reactive nodes undo manager completely.
        /// </summary>
        /// <param name="removingObject">The base object that currently exists and that should be mutated.</param>
        /// <param name="insertingObject">The base object that shall replace an existing object.</param>
        public void UndoChangeReplaceObject(BaseObject removingObject, BaseObject insertingObject)
        {
            bool areEnabled = DisableAllViewMans(insertingObject.ViewManUpdateFlags);
            try
            {
                removingObject.InitializeRemove();

                BFoil oldFoil = removingObject.Foil;
                if (oldFoil != null)
                {
                    oldFoil.Modified = true;
                }

                BaseObjectEventArgs event_args;

                event_args = new BaseObjectEventArgs(removingObject, BaseObjectEventDescription.ObjectUndoChanged,
                    insertingObject);
                BaseObjectListVisibilityChanged(event_args);

                // The old object leaves its foil completely before the replacement is inserted
                // into the same foil, so the foil never holds both.
                removingObject.RemoveFromFoil(this);
                removingObject.FinalizeRemove(oldFoil);
                if (removingObject.IsSelected)
                {
                    selectedObjects.Remove(removingObject);
                }

                insertingObject.InitializeInsert();

                insertingObject.InsertToFoil(this, oldFoil);
                // The selection follows the flag that the replacement carries, so an object that
                // was selected stays selected after the swap.
                if (insertingObject.IsSelected && !selectedObjects.Contains(insertingObject))
                {
                    selectedObjects.Add(insertingObject);
                }

                event_args = new BaseObjectEventArgs(insertingObject, BaseObjectEventDescription.ObjectChanged,
                    null);
                insertingObject.FireBaseObjectModifiedEvent(event_args);

                event_args = new BaseObjectEventArgs(insertingObject,
                    BaseObjectEventDescription.ObjectUndoInserted, removingObject, true);
                insertingObject.UpdateModified(event_args);

                insertingObject.FinalizeInsert();
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Re-Inserts a list of objects from undo/redo stack into the document.
        /// </summary>
        /// <param name="objects">The list of objects that shall be re-inserted.</param>
        public void ReInsertDeletedObjects(BaseObjectCollList objects)
        {
            if (objects.Count == 0)
            {
                return;
            }

            InsertObjectsEventArgs insertingArgs = new InsertObjectsEventArgs(this, objects, false, true);
            FireObjectsInsertingEvent(insertingArgs);

            if (insertingArgs.CancelEventArgs.Cancel)
            {
                return;
            }

            if (insertingArgs.ResultList1 != null)
            {
                //the inserted objects are in the first resultlist
                objects.Clear();
                objects.AddRange(insertingArgs.ResultList1);
            }

            //enable AccumulateUpdates to allow model transactions through all views
            bool areEnabled = DisableAllViewMans(objects.ViewManUpdateFlags);
            try
            {
                foreach (IBaseObject obj in objects)
                {
                    BaseObject baseObject = (BaseObject) obj;
                    baseObject.InitializeInsert();

                    // Objects from the undo stack may have lost their foil reference. Such objects
                    // are put back by the saved objectFoilGuid, unless they are foils themselves,
                    // which go back into the document group.
                    BFoil foil = baseObject.Foil;
                    if (foil == null)
                    {
                        if (baseObject is BFoil)
                        {
                            // this insert adds the foil to the document's group list.
                            BaseListInsert(baseObject, null);
                        }
                        else
                        {
                            // it is not foil base object, so we need another reference to its foil.
                            foil = FindBaseObjectByGuid(baseObject.objectFoilGuid) as BFoil;
                            BaseListInsert(baseObject, foil);
                        }
                    }
                    else
                    {
                        BaseListInsert(baseObject, foil);
                    }

                    if (foil != null)
                    {
                        foil.Modified = true;
                    }

                    ViewManInsert(baseObject, false);
                    BaseObjectEventArgs event_args = new BaseObjectEventArgs(baseObject,
                        BaseObjectEventDescription.ObjectUndoInserted, this);
                    BaseObjectListVisibilityChanged(event_args);

                    baseObject.FinalizeInsert();
                }

                FireObjectsInsertedEvent(insertingArgs);
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Call property dialog for the actually selected objects
        /// </summary>
        /// <param name="viewMap">the active view map</param>
        public void PropertiesDialog(IViewMap viewMap)
        {
            if (selectedObjects.Count == 0)
            {
                return;
            }

            ReroutePropertiesDialogEventArgs args =
                new ReroutePropertiesDialogEventArgs(this, selectedObjects, viewMap);
            FireReroutePropertiesDialogEvent(args);
            // A handler that shows its own dialog sets called; the document then only fires the
            // changed event when that dialog ended with OK.
            if (args.called)
            {
                // this means, that the applyChanges-function of the rersponsible foil class is already called and we can fire our event
                if (args.DialogResult == DialogResult.OK)
                {
                    ChangeObjectsEventArgs changingArgs =
                        new ChangeObjectsEventArgs(this, args.ChangedObjects);
                    FireObjectsChangedEvent(changingArgs);
                }

                return;
            }

            DialogResult diaRes = DialogResult.Cancel;
            // A single object runs its default task when it provides one, otherwise its own
            // dialog. A multiple selection gets one tree dialog for all objects.
            if (selectedObjects.Count == 1)
            {
                BaseObject baseObject = selectedObjects[0] as BaseObject;
                IDefaultTaskCustomizer taskCreator = baseObject as IDefaultTaskCustomizer;
                if (taskCreator != null)
                {
                    // start default task defined in interface
                    taskCreator.OnDefaultTask(viewMap, null);
                }
                else if (baseObject != null)
                {
                    diaRes = baseObject.ShowDialog(Application.MDIWindow);
                }
            }
            else
            {
                // bring a tree dialog containing all objects' dialogdata and remember whether the OK or CANCEL button was pressed
                diaRes = ((CyPageDialog) new CyTreeDialog()
                {
                    CustomizedDialogTitle = ResourceHelper.GetString("strMultiSelectionDialogTitle")
                }).ShowDialog(Application.MDIWindow, (ICyDialogObject) null, selectedObjects);
            }

            if (diaRes == DialogResult.OK)
            {
                // now fire a static event, which is bound to all loaded views
                ChangeObjectsEventArgs fireArgs = new ChangeObjectsEventArgs(this, selectedObjects);
                FireObjectsChangedEvent(fireArgs);
            }
        }

        /// <summary>
        /// Call property dialog for the actually selected objects
        /// </summary>
        /// <param name="baseObject">The basic object the handle priority for.</param>
        /// <param name="priority">New priority for the group or object</param>
        public void ChangeBaseObjectDrawingPriority(BaseObject baseObject, int priority)
        {
            foreach (ViewMan man in viewManContainer)
            {
                baseObject.ChangeDrawingPriority(man, priority);
            }
        }

        /// <summary>
        /// Moves the currently selected base objects in the document.
        /// </summary>
        /// <param name="activeView">Active view</param>
        /// <param name="withReferencePoint">flag to notify the tool that it should use the v2DToolMoveReferencePoint tool for the reference point manipulation</param>
        public void MoveSelection(IView activeView, bool withReferencePoint)
        {
            if (selectedObjects.Count > 0)
            {
                Tools.ToolMove.ToolMoveFlags moveFlags = Tools.ToolMove.ToolMoveFlags.ShowOptionsControl;
                if (withReferencePoint)
                {
                    moveFlags |= Tools.ToolMove.ToolMoveFlags.WithReferencePoint;
                }

                Tool tool = PrepareMoveTool(selectedObjects, activeView.ActiveFoil, moveFlags);
                activeView.Document.ToolStack.Push(tool, true);
            }
        }

        private Tool PrepareMoveTool(BaseObjectCollList objectsToMove, BFoil activeFoil, Tools.ToolMove.ToolMoveFlags moveFlags)
        {
            Tool tool = null;
            // A single object may supply its own move tool; otherwise, or when it supplies none,
            // the generic ToolMove is used.
            if (objectsToMove.Count == 1 && objectsToMove[0] is BaseObject baseObject)
            {
                tool = baseObject.GetMutationTool(Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ, moveFlags);
                if (tool == null)
                {
                    tool = baseObject.GetMutationTool(Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ, moveFlags);
                }
            }
            if (tool == null)
            {
                tool = new Tools.ToolMove(this, activeFoil, moveFlags);
            }

            return tool;
        }

        /// <summary>
        /// Mirrors the currently selected base objects in the document.
        /// </summary>
        /// <param name="activeView">Active view</param>
        /// <param name="atAxis">if yes the mirror point is the selected axis if not is the coordinate center</param>
        /// <param name="createCopy">if yes the objects should be mirrored at before a copy are created if not the objects are only mirrored</param>
        public void MirrorSelection(IView activeView, bool atAxis, bool createCopy)
        {
            if (activeView == null || activeView.ViewMap == null)
            {
                return;
            }

            if (selectedObjects.Count > 0)
            {
                Tool tool = new ToolMirror(activeView.ViewMap, this, activeView.ActiveFoil, null, atAxis, createCopy);
                activeView.Document.ToolStack.Push(tool, true);
            }
        }

        /// <summary>
        /// Rotates the currently selected base objects in the document.
        /// </summary>
        /// <param name="activeView">Active view</param>
        /// <param name="axis">the axis along which the objects are to be rotated</param>
        /// <param name="withReferencePoint">flag to notify the tool that it should use the v2DToolRotateReferencePoint tool for the reference point manipulation</param>
        public void RotateSelection(IView activeView, AxisType axis, bool withReferencePoint)
        {
            if (activeView == null || activeView.ViewMap == null)
            {
                return;
            }

            if (activeView.Document.SelectedObjects.Count > 0)
            {
                Tool tool = new ToolRotate(this, activeView.ActiveFoil, null, null,
                    Tool.ExclusiveMode.Exclusive, axis, withReferencePoint);
                activeView.Document.ToolStack.Push(tool, true);
            }
        }

        /// <summary>
        /// Rotates the currently selected base objects in an XY-point plane within the document
        /// </summary>
        /// <param name="activeView">Active view</param>
        /// <param name="withReferencePoint">flag to notify the tool that it should use the v2DToolRotateReferencePoint tool for the reference point manipulation</param>
        public void RotateSelectionInViewPlane(IView activeView, bool withReferencePoint)
        {
            if (activeView == null || activeView.ViewMap == null || !(activeView.ViewMap is ViewMap2D))
            {
                return;
            }

            if (activeView.Document.SelectedObjects.Count > 0)
            {
                Tool tool = new ToolRotateInViewPlane(this, activeView.ActiveFoil, activeView, withReferencePoint);
                activeView.Document.ToolStack.Push(tool, true);
            }
        }

        /// <summary>
        /// Move a single base object
        /// </summary>
        /// <param name="theObject">the object to move</param>
        /// <param name="translation">translation vector</param>
        /// <param name="createUndoEntry">If true, an undo item will be created</param>
        public void MoveObject(BaseObject theObject, Vector3 translation, bool createUndoEntry)
        {
            // Move a single object...
            BaseObjectCollList objectList = new BaseObjectCollList(1);
            objectList.Add(theObject);

            // ... using the given translation
            Vector3List transList = new Vector3List(1);
            transList.Add(translation);

            MoveObjects(objectList, transList, createUndoEntry);
        }

        /// <summary>
        /// Move multiple base objects. If the number of translation vectors is less than the number of objects to move
        /// the first translation vector is used for all remaining objects
        /// </summary>
        /// <param name="objects">the objects to move</param>
        /// <param name="translations">translation vector(s)</param>
        /// <param name="createUndoEntry">If true, an undo item will be created</param>
        public void MoveObjects(BaseObjectCollList objects, Vector3List translations, bool createUndoEntry)
        {
            //enable AccumulateUpdates to allow model transactions through all views
            bool areEnabled = DisableAllViewMans(objects.ViewManUpdateFlags);

            if (MovingObjects != null)
            {
                MovingObjects(this, EventArgs.Empty);
            }

            try
            {
                BaseObjectCollList foilList = new BaseObjectCollList();

                // look for all involved foils
                foreach (IBaseObject obj in objects)
                {
                    BaseObject baseObject = (BaseObject) obj;
                    if (!foilList.Contains(baseObject.Foil))
                    {
                        foilList.Add(baseObject.Foil);
                    }
                }

                if (createUndoEntry)
                {
                    // The undo entry is opened before the foils are initialized, because
                    // InitializeTransform is told through UndoMode whether to record.
                    CreateUndoEntry(objects, UndoManager.UndoType.Moved, translations);
                }

                // initialize all objects that are to be mutated
                foreach (IBaseObject obj in foilList)
                {
                    BFoil foil = obj as BFoil;
                    if (foil != null)
                    {
                        foil.Tag = foil.InitializeTransform(objects, createUndoEntry ? UndoMode.CreateItem : UndoMode.None);
                    }
                }

                // Move the given objects. If no or only one translation is given
                // use the existing translations or the first one, respectively
                for (int i = 0; i < objects.Count; i++)
                {
                    BaseObject obj = objects[i] as BaseObject;
                    Vector3 translation;

                    // Use translation number i, or the first translation as default
                    if (i >= 0 && i < translations.Count)
                    {
                        translation = translations[i];
                    }
                    else
                    {
                        translation = translations[0];
                    }

                    // Translations that are null or close to zero length are skipped.
                    if (obj != null && translation != null && !NearZero(translation.LengthSquared))
                    {
                        obj.Move(translation, false);
                    }
                }

                // Finish
                for (int i = foilList.Count - 1; i >= 0; i--)
                {
                    BFoil foil = foilList[i] as BFoil;
                    if (foil != null)
                    {
                        foil.Modified = true;
                        foil.FinalizeTransform(objects, BaseObjectEventDescription.ObjectMoved, translations, foil.Tag as FoilUpdateResult);
                    }
                }

                ChangeObjectsEventArgs args = new ChangeObjectsEventArgs(this, objects);
                FireObjectsChangedEvent(args);

                if (createUndoEntry)
                {
                    DocUndoManager.CloseEntry();
                }
            }
            finally
            {
                // ObjectsMoved fires even when the move throws, so it always pairs with
                // MovingObjects.
                ObjectsMoved?.Invoke(this, EventArgs.Empty);

                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Reshape a single base object
        /// </summary>
        /// <param name="baseObject">the object to move</param>
        /// <param name="reshapeData">the BaseObjectEventDataReshaped object that contains the reshape parameters</param>
        /// <param name="createUndoEntry">If true, an undo item will be created</param>
        public void ReshapeObject(BaseObject baseObject, BaseObjectEventDataReshaped reshapeData, bool createUndoEntry)
        {
            // Move a single object...
            BaseObjectCollList objectList = new BaseObjectCollList(1);
            objectList.Add(baseObject);

            // ... using the given translation
            List<BaseObjectEventDataReshaped> reshapeDataList = new List<BaseObjectEventDataReshaped>();
            reshapeDataList.Add(reshapeData);

            ReshapeObjects(objectList, reshapeDataList, createUndoEntry);
        }

        /// <summary>
        /// Reshape multiple base objects.
        /// </summary>
        /// <param name="baseObjects">the objects to reshape</param>
        /// <param name="reshapeDataList">the object(s) containing the reshape parameters</param>
        /// <param name="createUndoEntry">If true, an undo item will be created</param>
        public void ReshapeObjects(BaseObjectCollList baseObjects, List<BaseObjectEventDataReshaped> reshapeDataList,
            bool createUndoEntry)
        {
            //enable AccumulateUpdates to allow model transactions through all views
            bool areEnabled = DisableAllViewMans(baseObjects.ViewManUpdateFlags);
            try
            {
                BaseObjectCollList foilList = new BaseObjectCollList();

                // look for all involved foils
                foreach (IBaseObject obj in baseObjects)
                {
                    BaseObject baseObject = (BaseObject) obj;
                    if (!foilList.Contains(baseObject.Foil))
                    {
                        foilList.Add(baseObject.Foil);
                    }
                }

                if (createUndoEntry)
                {
                    CreateUndoEntry(baseObjects, UndoManager.UndoType.Reshaped, reshapeDataList);
                }

                // initialize all objects that are to be mutated
                foreach (IBaseObject obj in foilList)
                {
                    BFoil foil = obj as BFoil;
                    if (foil != null)
                    {
                        foil.Tag = foil.InitializeReshape(baseObjects, createUndoEntry ? UndoMode.CreateItem : UndoMode.None);
                    }
                }

                // Reshape the given objects. If no or only one translation is given
                // use the existing translations or the first one, respectively
                for (int i = 0; i < baseObjects.Count; i++)
                {
                    BaseObject obj = baseObjects[i] as BaseObject;
                    BaseObjectEventDataReshaped reshapeData;

                    // Use translation number i, or the first translation as default
                    if (i >= 0 && i < reshapeDataList.Count)
                    {
                        reshapeData = reshapeDataList[i];
                    }
                    else
                    {
                        reshapeData = reshapeDataList[0];
                    }

                    if (obj != null && reshapeData != null)
                    {
                        obj.Reshape(reshapeData, false);
                    }
                }

                // Finish
                for (int i = foilList.Count - 1; i >= 0; i--)
                {
                    BFoil foil = foilList[i] as BFoil;
                    if (foil != null)
                    {
                        foil.Modified = true;
                        foil.FinalizeReshape(baseObjects, BaseObjectEventDescription.ObjectReshaped, reshapeDataList, foil.Tag as FoilUpdateResult);
                    }
                }

                ChangeObjectsEventArgs args = new ChangeObjectsEventArgs(this, baseObjects);
                FireObjectsChangedEvent(args);

                if (createUndoEntry)
                {
                    DocUndoManager.CloseEntry();
                }
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Rotate a single base object
        /// </summary>
        /// <param name="theObject">the object to rotate</param>
        /// <param name="center">the center of the rotation</param>
        /// <param name="axis">the axis along which the objects are to be rotated</param>
        /// <param name="angle">angle of rotation in degrees</param>
        /// <param name="createUndoEntry">If true, an undo item will be created</param>
        public void RotateObject(BaseObject theObject, Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
        {
            // rotate a single object ...
            BaseObjectCollList objectList = new BaseObjectCollList(1);
            objectList.Add(theObject);

            RotateObjects(objectList, center, axis, angle, createUndoEntry);
        }

        /// <summary>
        /// Rotate multiple base objects
        /// </summary>
        /// <param name="objects">the objects to rotate</param>
        /// <param name="center">the center of the rotation</param>
        /// <param name="undoText">the undo item text to rotate</param>
        /// <param name="axis">the axis along which the objects are to be rotated</param>
        /// <param name="angle">angle of rotation in degrees</param>
        /// <param name="createUndoEntry">If true, an undo item will be created</param>
        public void RotateObjects(BaseObjectCollList objects, Vector3 center, Vector3 axis, double angle,
            bool createUndoEntry, bool rotateInViewPlane, string undoText)
        {
            //enable AccumulateUpdates to allow model transactions through all views
            bool areEnabled = DisableAllViewMans(objects.ViewManUpdateFlags);
            try
            {
                BaseObjectCollList foilList = new BaseObjectCollList();

                // look for all involved foils
                foreach (IBaseObject obj in objects)
                {
                    BaseObject baseObject = (BaseObject) obj;
                    if (!foilList.Contains(baseObject.Foil))
                    {
                        foilList.Add(baseObject.Foil);
                    }
                }

                BaseObjectEventDataRotated rotData = new BaseObjectEventDataRotated(center, axis, angle);

                if (createUndoEntry)
                {
                    DocUndoManager.OpenEntry(UndoManager.UndoType.Rotated, undoText, rotData);
                }

                // initialize all objects that are to be mutated
                foreach (IBaseObject obj in foilList)
                {
                    BFoil foil = obj as BFoil;
                    if (foil != null)
                    {
                        foil.Tag = foil.InitializeTransform(objects, createUndoEntry ? UndoMode.CreateItem : UndoMode.None);
                    }
                }

                foreach (IBaseObject obj in objects)
                {
                    BaseObject baseObject = (BaseObject) obj;
                    // With rotateInViewPlane set, 2D elements rotate around center within the view
                    // plane and ignore axis.
                    if (rotateInViewPlane && baseObject is IGrapics2DElement)
                    {
                        (baseObject as IGrapics2DElement).RotateInViewPlane(center, angle);
                    }
                    else
                    {
                        baseObject.Rotate(center, axis, angle, false);
                    }
                }

                // Finish
                for (int i = foilList.Count - 1; i >= 0; i--)
                {
                    BFoil foil = foilList[i] as BFoil;
                    if (foil != null)
                    {
                        foil.Modified = true;
                        foil.FinalizeTransform(objects, BaseObjectEventDescription.ObjectRotated, rotData, foil.Tag as FoilUpdateResult);
                    }
                }

                ChangeObjectsEventArgs args = new ChangeObjectsEventArgs(this, objects);
                FireObjectsChangedEvent(args);

                if (createUndoEntry)
                {
                    DocUndoManager.CloseEntry();
                }
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Rotate multiple base objects
        /// </summary>
        /// <param name="objects">the objects to rotate</param>
        /// <param name="center">the center of the rotation</param>
        /// <param name="axis">the axis along which the objects are to be rotated</param>
        /// <param name="angle">angle of rotation in degrees</param>
        /// <param name="createUndoEntry">If true, an undo item will be created</param>
        public void RotateObjects(BaseObjectCollList objects, Vector3 center, Vector3 axis, double angle,
            bool createUndoEntry)
        {
            RotateObjects(objects, center, axis, angle, createUndoEntry, false, ResourceHelper.GetString("strSelection"));
        }

        /// <summary>
        /// Mirroring a single base object
        /// </summary>
        /// <param name="theObject">the object to mirror</param>
        /// <param name="center">center of mirroring (must not be 0,0,0 for this method)</param>
        /// <param name="mirrorAxis">the mirror axis</param>
        /// <param name="axis">mirroring axis</param>
        /// <param name="createUndoEntry">If true, an undo item will be created</param>
        public void MirrorObject(BaseObject theObject, Vector3 center, Vector3 mirrorAxis, Vector3 axis,
            bool createUndoEntry)
        {
            // mirror single object
            BaseObjectCollList objectList = new BaseObjectCollList(1);
            objectList.Add(theObject);

            MirrorObjects(objectList, center, mirrorAxis, axis, createUndoEntry);
        }

        /// <summary>
        /// Mirrors multiple base objects
        /// </summary>
        /// <param name="objects">the objects to mirror</param>
        /// <param name="center">center point of mirroring</param>
        /// <param name="mirrorAxis">the mirror axis</param>
        /// <param name="axis">Mirroring axis</param>
        /// <param name="createUndoEntry">If true, an undo item will be created</param>
        public void MirrorObjects(BaseObjectCollList objects, Vector3 center, Vector3 mirrorAxis, Vector3 axis,
            bool createUndoEntry)
        {
            //enable AccumulateUpdates to allow model transactions through all views
            bool areEnabled = DisableAllViewMans(objects.ViewManUpdateFlags);
            try
            {
                BaseObjectCollList foilList = new BaseObjectCollList();

                // look for all involved foils
                foreach (IBaseObject obj in objects)
                {
                    BaseObject baseObject = (BaseObject) obj;
                    if (!foilList.Contains(baseObject.Foil))
                    {
                        foilList.Add(baseObject.Foil);
                    }
                }

                BaseObjectEventDataMirrored mirrData = new BaseObjectEventDataMirrored(center, mirrorAxis, axis);

                if (createUndoEntry)
                {
                    CreateUndoEntry(objects, UndoManager.UndoType.Mirrored, mirrData);
                }

                // initialize all objects that are to be mutated
                foreach (IBaseObject obj in foilList)
                {
                    BFoil foil = obj as BFoil;
                    if (foil != null)
                    {
                        foil.Tag = foil.InitializeTransform(objects, createUndoEntry ? UndoMode.CreateItem : UndoMode.None);
                    }
                }

                foreach (IBaseObject obj in objects)
                {
                    BaseObject baseObject = (BaseObject) obj;
                    ICustomMirrorable customMirrorable = baseObject as ICustomMirrorable;

                    // Objects with custom mirroring get the mirror line built from center and
                    // mirrorAxis; all others mirror at center about axis.
                    if (customMirrorable != null)
                    {
                        customMirrorable.Mirror(new Line3(center, mirrorAxis, 1), false);
                    }
                    else
                    {
                        baseObject.Mirror(center, axis, false);
                    }
                }

                // Finish
                for (int i = foilList.Count - 1; i >= 0; i--)
                {
                    BFoil foil = foilList[i] as BFoil;
                    if (foil != null)
                    {
                        foil.Modified = true;
                        foil.FinalizeTransform(objects, BaseObjectEventDescription.ObjectMirrored, mirrData, foil.Tag as FoilUpdateResult);
                    }
                }

                ChangeObjectsEventArgs args = new ChangeObjectsEventArgs(this, objects);
                FireObjectsChangedEvent(args);

                if (createUndoEntry)
                {
                    DocUndoManager.CloseEntry();
                }
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Mirroring a single base object
        /// </summary>
        /// <param name="theObject">the object to mirror</param>
        /// <param name="plane">The mirroring plane</param>
        /// <param name="createUndoEntry">If true, an undo item will be created</param>
        public void MirrorObject(BaseObject theObject, Plane plane, bool createUndoEntry)
        {
            // mirror single object
            BaseObjectCollList objectList = new BaseObjectCollList(1);
            objectList.Add(theObject);

            MirrorObjects(objectList, plane, createUndoEntry);
        }

        /// <summary>
        /// Mirrors multiple base objects
        /// </summary>
        /// <param name="objects">the objects to mirror</param>
        /// <param name="plane">The mirroring plane</param>
        /// <param name="createUndoEntry">If true, an undo item will be created</param>
        public void MirrorObjects(BaseObjectCollList objects, Plane plane, bool createUndoEntry)
        {
            //enable AccumulateUpdates to allow model transactions through all views
            bool areEnabled = DisableAllViewMans(objects.ViewManUpdateFlags);
            try
            {
                BaseObjectCollList foilList = new BaseObjectCollList();

                // look for all involved foils
                foreach (IBaseObject obj in objects)
                {
                    BaseObject baseObject = (BaseObject) obj;
                    if (!foilList.Contains(baseObject.Foil))
                    {
                        foilList.Add(baseObject.Foil);
                    }
                }

                BaseObjectEventDataMirrored mirrData = new BaseObjectEventDataMirrored(plane);

                if (createUndoEntry)
                {
                    CreateUndoEntry(objects, UndoManager.UndoType.Mirrored, mirrData);
                }

                // initialize all objects that are to be mutated
                foreach (IBaseObject obj in foilList)
                {
                    BFoil foil = obj as BFoil;
                    if (foil != null)
                    {
                        foil.Tag = foil.InitializeTransform(objects, createUndoEntry ? UndoMode.CreateItem : UndoMode.None);
                    }
                }

                foreach (IBaseObject obj in objects)
                {
                    BaseObject baseObject = (BaseObject) obj;
                    baseObject.Mirror(plane, false);
                }

                // Finish
                for (int i = foilList.Count - 1; i >= 0; i--)
                {
                    BFoil foil = foilList[i] as BFoil;
                    if (foil != null)
                    {
                        foil.Modified = true;
                        foil.FinalizeTransform(objects, BaseObjectEventDescription.ObjectMirrored, mirrData, foil.Tag as FoilUpdateResult);
                    }
                }

                // This plane overload does not fire the changed event that the other transform
                // methods fire.
                if (createUndoEntry)
                {
                    DocUndoManager.CloseEntry();
                }
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Transforms a single base object
        /// </summary>
        /// <param name="theObject">the object to transform</param>
        /// <param name="matrix">The transformation matrix</param>
        /// <param name="createUndoEntry">If true, an undo item will be created</param>
        public void TransformObject(BaseObject theObject, Matrix4 matrix, bool createUndoEntry)
        {
            // mirror single object
            BaseObjectCollList objectList = new BaseObjectCollList(1);
            objectList.Add(theObject);

            TransformObjects(objectList, matrix, createUndoEntry);
        }

        /// <summary>
        /// Transforms multiple base objects
        /// </summary>
        /// <param name="objects">the objects to transform</param>
        /// <param name="matrix">The transformation matrix</param>
        /// <param name="createUndoEntry">If true, an undo item will be created</param>
        public void TransformObjects(BaseObjectCollList objects, Matrix4 matrix, bool createUndoEntry)
        {
            //enable AccumulateUpdates to allow model transactions through all views
            bool areEnabled = DisableAllViewMans(objects.ViewManUpdateFlags);
            try
            {
                BaseObjectCollList foilList = new BaseObjectCollList();

                // look for all involved foils
                foreach (IBaseObject obj in objects)
                {
                    BaseObject baseObject = (BaseObject) obj;
                    if (!foilList.Contains(baseObject.Foil))
                    {
                        foilList.Add(baseObject.Foil);
                    }
                }

                if (createUndoEntry)
                {
                    CreateUndoEntry(objects, UndoManager.UndoType.Transformed, matrix);
                }

                // initialize all objects that are to be mutated
                foreach (IBaseObject obj in foilList)
                {
                    BFoil foil = obj as BFoil;
                    if (foil != null)
                    {
                        foil.Tag = foil.InitializeTransform(objects, createUndoEntry ? UndoMode.CreateItem : UndoMode.None);
                    }
                }

                foreach (IBaseObject obj in objects)
                {
                    BaseObject baseObject = (BaseObject) obj;
                    baseObject.Transform(matrix, false);
                }

                // Finish
                foreach (IBaseObject obj in foilList)
                {
                    BFoil foil = obj as BFoil;
                    if (foil != null)
                    {
                        foil.Modified = true;
                        foil.FinalizeTransform(objects, BaseObjectEventDescription.ObjectTransformed, matrix, foil.Tag as FoilUpdateResult);
                    }
                }

                ChangeObjectsEventArgs args = new ChangeObjectsEventArgs(this, objects);
                FireObjectsChangedEvent(args);

                if (createUndoEntry)
                {
                    DocUndoManager.CloseEntry();
                }
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Changes the foil where certain base objects reside in.
        /// </summary>
        /// <param name="objects">A list of base objects</param>
        /// <param name="destinationFoil">The destination foil where the objects shall be removed</param>
        /// <param name="createUndoEntry">If true, an undo item will be created</param>
        public void ChangeObjectFoil(BaseObjectCollList objects, BFoil destinationFoil, bool createUndoEntry)
        {
            if (objects == null || objects.Count == 0)
            {
                return;
            }

            //enable AccumulateUpdates to allow model transactions through all views
            bool areEnabled = DisableAllViewMans(objects.ViewManUpdateFlags);
            try
            {
                // The undo entry records the first object's foil; each object leaves its own foil.
                BFoil sourceFoil = objects[0].Foil;

                // undo
                if (createUndoEntry)
                {
                    BaseObjectEventDataChangedFoil foilData = new BaseObjectEventDataChangedFoil(sourceFoil.ObjectGuid,
                        destinationFoil.ObjectGuid);
                    CreateUndoEntry(objects, UndoManager.UndoType.ChangedFoil, foilData);
                }

                foreach (IBaseObject obj in objects)
                {
                    BaseObject baseObject = obj as BaseObject;
                    if (baseObject == null)
                        continue;
                    if (baseObject.objectFoil == null)
                        continue;
                    // Foil-specific objects, and objects already in the destination foil, are left
                    // where they are.
                    if (baseObject.IsFoilSpecific || baseObject.objectFoil == destinationFoil)
                        continue;

                    IForbiddenFoilsProvider customRules = baseObject as IForbiddenFoilsProvider;
                    if (customRules != null && customRules.ForbiddenFoils.Contains(destinationFoil.GetType()))
                        continue;

                    if (createUndoEntry)
                    {
                        DocUndoManager.AddElement(baseObject);
                    }

                    // remove base object from foilman
                    ViewManRemove(baseObject, false);

                    // Transform viewSpecific object
                    BFoil objectSourceFoil = baseObject.objectFoil;
                    BView2D sourceView = objectSourceFoil as BView2D;
                    BView2D destView = destinationFoil as BView2D;

                    // Objects that move from a section view to a view that is not a section view
                    // lose their view-specific flag.
                    if (sourceView != null && destView != null && sourceView.IsSectionView &&
                        !destView.IsSectionView)
                    {
                        baseObject.IsViewSpecific = false;
                    }

                    // remove
                    objectSourceFoil.RemoveBaseObject(baseObject);

                    // repair
                    destinationFoil.AddBaseObject(baseObject);

                    ViewManInsert(baseObject, false);

                    baseObject.OnFoilChangedObject(objectSourceFoil, destinationFoil);
                }

                if (createUndoEntry)
                {
                    DocUndoManager.CloseEntry();
                }
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Replaces a single material node around the given object
        /// </summary>
        /// <param name="theObject">the object whose material shall be replaced</param>
        /// <param name="oldMaterial">the material to replace</param>
        /// <param name="newMaterial">the replacement material</param>
        /// <param name="hitPosition">hit position of the mouse cursor</param>
        /// <param name="oldTexTrans">transformation of the old texture</param>
        /// <param name="newTexTrans">transformation of the new texture</param>
        /// <param name="createUndoEntry">If true, an undo item will be created</param>
        /// <param name="applyTextureDimensions">true, if the texture dimensions shall be set according to the texture parameters</param>
        public void ReplaceMaterialOnBaseObject(BaseObject theObject, IMaterial oldMaterial, IMaterial newMaterial,
            Vector3 hitPosition, Transform3D oldTexTrans, Transform3D newTexTrans, bool createUndoEntry, bool applyTextureDimensions)
        {
            // The object may swap the material actually hit before the replacement is recorded.
            theObject.BeforeMaterialReplaced(ref oldMaterial, hitPosition);

            //enable AccumulateUpdates to allow model transactions through all views
            bool areEnabled = DisableAllViewMans(theObject.ViewManUpdateFlags);

            try
            {
                BaseObjectEventDroppedMaterial dropArgsA = new BaseObjectEventDroppedMaterial(hitPosition, oldMaterial,
                    newMaterial, null, null, oldTexTrans, newTexTrans, true, applyTextureDimensions);

                // undo
                if (createUndoEntry)
                {
                    string undoText = theObject.GetTypeName(TypeNameCase.Singular);
                    DocUndoManager.OpenEntry(UndoManager.UndoType.MaterialDropped, undoText, dropArgsA);
                    DocUndoManager.AddElement(theObject);
                }

                ViewManRemove(theObject, false);

                // The material is changed in place from newMaterial, so every object that shares
                // it changes too.
                oldMaterial.CopyFrom(newMaterial, false);

                if ((oldTexTrans != null) && (newTexTrans != null))
                {
                    oldTexTrans.CopyValuesFrom(newTexTrans);
                }

                BaseObjectEventDroppedMaterial dropArgsB = new BaseObjectEventDroppedMaterial(dropArgsA.dropPoint,
                    oldMaterial, newMaterial, null, null, dropArgsA.oldTextureTransform, dropArgsA.newTextureTransform,
                    true, applyTextureDimensions);


                BaseObjectEventArgs args = new BaseObjectEventArgs(theObject,
                    BaseObjectEventDescription.ObjectMaterialDropped, dropArgsB);

                theObject.FireBaseObjectModifiedEvent(args);
                theObject.UpdateModified(args);

                ViewManInsert(theObject, false);

                if (createUndoEntry)
                {
                    DocUndoManager.CloseEntry();
                }
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Undo (redo) replacing a single material node around the given object
        /// </summary>
        /// <param name="obj">the object whose material shall be replaced</param>
        /// <param name="materialData">Material informatio</param>
        /// <param name="isUndo">flag for undo/redo</param>
        public void UndoReplaceMaterialOnBaseObject(BaseObject obj, BaseObjectEventDroppedMaterial materialData,
            bool isUndo)
        {
            //enable AccumulateUpdates to allow model transactions through all views
            bool areEnabled = DisableAllViewMans(obj.ViewManUpdateFlags);
            try
            {
                if (obj != null)
                {
                    BFoil foil = obj.Foil;
                    if (foil != null)
                    {
                        foil.Modified = true;
                    }

                    ViewManRemove(obj, false);
                }

                // The material is looked up by GUID. Undo and redo create a new base material when
                // the original can no longer be found.
                IMaterial material = SceneManager.FindMaterial(materialData.materialGuid);

                if (isUndo)
                {
                    // undo

                    if (material == null)
                    {
                        material = SceneManager.CreateBaseMaterial();
                    }

                    materialData.oldMatData.CopyValuesTo(material);

                    // The texture transforms are swapped in opposite directions: undo copies old
                    // into new, redo copies new into old.
                    if ((materialData.oldTextureTransform != null) && (materialData.newTextureTransform != null))
                    {
                        materialData.newTextureTransform.CopyValuesFrom(materialData.oldTextureTransform);
                    }
                }
                else
                {
                    // redo

                    if (material == null)
                    {
                        material = SceneManager.CreateBaseMaterial();
                    }

                    materialData.newMatData.CopyValuesTo(material);

                    if ((materialData.oldTextureTransform != null) && (materialData.newTextureTransform != null))
                    {
                        materialData.oldTextureTransform.CopyValuesFrom(materialData.newTextureTransform);
                    }
                }

                if (obj != null)
                {
                    BaseObjectEventDroppedMaterial droppedMaterial;

                    if (isUndo)
                    {
                        // undo
                        droppedMaterial = new BaseObjectEventDroppedMaterial(materialData.dropPoint, material, material,
                            null, null, materialData.oldTextureTransform, materialData.newTextureTransform, true, false);
                    }
                    else
                    {
                        // redo
                        droppedMaterial = new BaseObjectEventDroppedMaterial(materialData.dropPoint, material, material,
                            null, null, materialData.newTextureTransform, materialData.oldTextureTransform, true, false);
                    }

                    BaseObjectEventArgs args = new BaseObjectEventArgs(obj,
                        BaseObjectEventDescription.ObjectUndoMaterialDropped, droppedMaterial);

                    obj.FireBaseObjectModifiedEvent(args);
                    obj.UpdateModified(args);

                    ViewManInsert(obj, false);
                }
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Replaces a single texture onto the material the given object uses
        /// </summary>
        /// <param name="theObject">the object whose material will receive the texture</param>
        /// <param name="theMaterial">the material</param>
        /// <param name="newTexture">the new texture</param>
        /// <param name="hitPosition">hit position of the mouse cursor</param>
        /// <param name="clearNormalMap">true, if the normal map shall be erased</param>
        /// <param name="oldTexTrans">transformation of the old texture</param>
        /// <param name="newTexTrans">transformation of the new texture</param>
        /// <param name="createUndoEntry">If true, an undo item will be created</param>
        /// <param name="applyTextureDimensions">true, if the texture dimensions shall be set according to the texture parameters</param>
        public void ReplaceTextureOnBaseObject(BaseObject theObject, IMaterial theMaterial, ITexture newTexture,
            Vector3 hitPosition, bool clearNormalMap, Transform3D oldTexTrans, Transform3D newTexTrans, bool createUndoEntry, bool applyTextureDimensions)
        {
            theObject.BeforeTextureReplaced(ref theMaterial, hitPosition);

            //enable AccumulateUpdates to allow model transactions through all views
            bool areEnabled = DisableAllViewMans(theObject.ViewManUpdateFlags);

            try
            {
                BaseObjectEventDroppedMaterial dropArgsA = new BaseObjectEventDroppedMaterial(hitPosition, theMaterial,
                    null, theMaterial.BaseTexture, newTexture, oldTexTrans, newTexTrans, false, applyTextureDimensions);

                // undo
                if (createUndoEntry)
                {
                    string undoText = theObject.GetTypeName(TypeNameCase.Singular);
                    DocUndoManager.OpenEntry(UndoManager.UndoType.TextureDropped, undoText, dropArgsA);
                    DocUndoManager.AddElement(theObject);
                }

                ViewManRemove(theObject, false);

                theMaterial.BaseTexture = newTexture;
                if (clearNormalMap)
                {
                    theMaterial.NormalMap = null;
                }

                if ((oldTexTrans != null) && (newTexTrans != null))
                {
                    oldTexTrans.CopyValuesFrom(newTexTrans);
                }

                BaseObjectEventDroppedMaterial dropArgsB = new BaseObjectEventDroppedMaterial(dropArgsA.dropPoint,
                    theMaterial, null, null, null, dropArgsA.oldTextureTransform, dropArgsA.newTextureTransform, false,
                    applyTextureDimensions);

                BaseObjectEventArgs args = new BaseObjectEventArgs(theObject,
                    BaseObjectEventDescription.ObjectMaterialDropped, dropArgsB);

                theObject.FireBaseObjectModifiedEvent(args);
                theObject.UpdateModified(args);

                ViewManInsert(theObject, false);

                if (createUndoEntry)
                {
                    DocUndoManager.CloseEntry();
                }
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Undo (redo) replacing a single material node around the given object
        /// </summary>
        /// <param name="obj">the object whose material shall be replaced</param>
        /// <param name="materialData">Material informatio</param>
        /// <param name="isUndo">flag for undo/redo</param>
        public void UndoReplaceTextureOnBaseObject(BaseObject obj, BaseObjectEventDroppedMaterial materialData,
            bool isUndo)
        {
            //enable AccumulateUpdates to allow model transactions through all views
            bool areEnabled = DisableAllViewMans(obj.ViewManUpdateFlags);

            try
            {
                if (obj != null)
                {
                    BFoil foil = obj.Foil;
                    if (foil != null)
                    {
                        foil.Modified = true;
                    }

                    ViewManRemove(obj, false);
                }

                IMaterial material = SceneManager.FindMaterial(materialData.materialGuid);

                // Unlike the material undo, a missing material here skips the change; the object
                // is still shown again in the views.
                if (material != null)
                {
                    if (isUndo)
                    {
                        // undo
                        material.BaseTexture = materialData.oldTexture;

                        if ((materialData.oldTextureTransform != null) && (materialData.newTextureTransform != null))
                        {
                            materialData.newTextureTransform.CopyValuesFrom(materialData.oldTextureTransform);
                        }
                    }
                    else
                    {
                        // redo
                        material.BaseTexture = materialData.newTexture;

                        if ((materialData.oldTextureTransform != null) && (materialData.newTextureTransform != null))
                        {
                            materialData.oldTextureTransform.CopyValuesFrom(materialData.newTextureTransform);
                        }
                    }

                    if (obj != null)
                    {
                        BaseObjectEventDroppedMaterial droppedMaterial;

                        if (isUndo)
                        {
                            // undo
                            droppedMaterial = new BaseObjectEventDroppedMaterial(materialData.dropPoint, material, null,
                                null, null, materialData.oldTextureTransform, materialData.newTextureTransform, false,
                                false);
                        }
                        else
                        {
                            // redo
                            droppedMaterial = new BaseObjectEventDroppedMaterial(materialData.dropPoint, material, null,
                                null, null, materialData.newTextureTransform, materialData.oldTextureTransform, false,
                                false);
                        }

                        BaseObjectEventArgs args = new BaseObjectEventArgs(obj,
                            BaseObjectEventDescription.ObjectUndoMaterialDropped, droppedMaterial);

                        obj.FireBaseObjectModifiedEvent(args);
                        obj.UpdateModified(args);
                    }
                }

                if (obj != null)
                {
                    ViewManInsert(obj, false);
                }
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Will be called by the base object list, when a complex update is ongoing.
        /// </summary>
        /// <param name="objects">A list of objects that are to be updated.</param>
        /// <param name="undoText">Undo text that describes this process.</param>
        /// <param name="addUndoTypeText">Flags if undo type text should be appended</param>
        public virtual BaseObjectCollList InitializeUpdate(BaseObjectCollList objects, string undoText, bool addUndoTypeText)
        {
            BaseObjectCollList involvedFoils = new BaseObjectCollList();

            foreach (IBaseObject obj in objects)
            {
                BaseObject baseObject = (BaseObject) obj;
                if (!involvedFoils.Contains(baseObject.Foil))
                {
                    involvedFoils.Add(baseObject.Foil);
                }
            }

            // Tag records whether this call disabled the view managers, so FinalizeUpdate
            // re-enables only in that case.
            involvedFoils.Tag = DisableAllViewMans(objects.ViewManUpdateFlags);

            // A new entry is opened only when none is open, so an update that is already inside an
            // outer entry joins it.
            bool openedEntry = docUndoManager.CurrentEntry == null;
            if (openedEntry)
            {
                docUndoManager.OpenEntry(UndoManager.UndoType.Changed, undoText, null, addUndoTypeText);
            }

            updateEntryOpened.Push(openedEntry);

            foreach (IBaseObject obj in involvedFoils)
            {
                BFoil foil = obj as BFoil;
                if (foil != null)
                {
                    foil.Tag = foil.InitializeUpdate(objects, undoText, addUndoTypeText);
                }
            }

            return involvedFoils;
        }

        /// <summary>
        /// Will be called by the base object list, when the complex update has finished in order to
        /// finalize the complex update.
        /// </summary>
        /// <param name="objects">A list of objects that are to be updated.</param>
        /// <param name="initializeResult">Result of the initialize update function.</param>
        public virtual void FinalizeUpdate(BaseObjectCollList objects, BaseObjectCollList initializeResult)
        {
            // Only an entry that the matching InitializeUpdate opened is closed here, before the
            // foils apply the changes.
            bool closeEntry = updateEntryOpened.Count > 0 && updateEntryOpened.Pop();
            if (closeEntry && docUndoManager.CurrentEntry != null)
            {
                docUndoManager.CloseEntry();
            }

            for (int i = initializeResult.Count - 1; i >= 0; i--)
            {
                BFoil foil = initializeResult[i] as BFoil;
                if (foil != null)
                {
                    FoilUpdateResult foilResult = foil.Tag as FoilUpdateResult;
                    if (foilResult != null)
                    {
                        foil.FinalizeUpdate(objects, foilResult);
                    }
                }
            }

            if (initializeResult.Tag is bool && (bool) initializeResult.Tag)
            {
                EnableAllViewMans(true);
            }
        }

        /// <summary>
        /// Will be called by the base object list, when undo/redo requests the reinsertion of deleted objects after
        /// object modification request. This function will restore every foil-specific object replacement in order to
        /// fix any crossing references with base objects in different foils.
        /// </summary>
        /// 
        /// <param name="involvedFoils">List of foils to initialize</param>
        public virtual BaseObjectCollList InitializeUndoReplaceObjects(BaseObjectCollList involvedFoils)
        {
            // disable all view managers to save some CPU time
            involvedFoils.Tag = DisableAllViewMans(ViewMan.DefaultViewManUpdateFlags);

            foreach (IBaseObject obj in involvedFoils)
            {
                BFoil foil = obj as BFoil;
                if (foil != null)
                {
                    foil.Tag = foil.InitializeUndoReplaceObjects();
                }
            }

            return involvedFoils;
        }

        /// <summary>
        /// Will be called by the base object list, when undo/redo requests the reinsertion of deleted objects after
        /// object modification request.
        /// </summary>
        /// <param name="involvedFoils">List of foils to finalize</param>
        public virtual void FinalizeUndoReplaceObjects(BaseObjectCollList involvedFoils)
        {
            for (int i = involvedFoils.Count - 1; i >= 0; i--)
            {
                BFoil foil = involvedFoils[i] as BFoil;
                if (foil != null)
                {
                    FoilUpdateResult foilResult = foil.Tag as FoilUpdateResult;
                    if (foilResult != null)
                    {
                        foil.FinalizeUndoReplaceObjects(foilResult);
                    }
                }
            }

            if (involvedFoils.Tag is bool && (bool) involvedFoils.Tag)
            {
                EnableAllViewMans(true);
            }
        }

        /// <summary>
        /// Will be called by the base object list, when undo/redo requests the reinsertion of deleted objects due to a foil modification
        /// request.
        /// </summary>
        /// <param name="objects">A list of foils to initialize</param>
        /// <param name="updateReason">Type of mutation causing the update</param>
        public virtual BaseObjectCollList InitializeMutationUpdate(BaseObjectCollList objects, BaseObjectEventDescription updateReason)
        {
            BaseObjectCollList involvedFoils = new BaseObjectCollList();

            foreach (IBaseObject obj in objects)
            {
                BaseObject baseObject = (BaseObject) obj;
                if (!involvedFoils.Contains(baseObject.Foil))
                {
                    involvedFoils.Add(baseObject.Foil);
                }
            }

            involvedFoils.Tag = DisableAllViewMans(objects.ViewManUpdateFlags);

            foreach (IBaseObject obj in involvedFoils)
            {
                BFoil foil = obj as BFoil;
                if (foil != null)
                {
                    FoilUpdateResult result = foil.InitializeMutationUpdate(objects);
                    result.UpdateReason = updateReason;
                    foil.Tag = result;
                }
            }

            return involvedFoils;
        }

        /// <summary>
        /// Will be called by the base object list, when undo/redo requests the reinsertion of deleted objects due to a foil modification
        /// request.
        /// </summary>
        /// <param name="objects">A list of foils to finalize</param>
        /// <param name="initializeResult">Result of the initialize mutation update function.</param>
        public virtual void FinalizeMutationUpdate(BaseObjectCollList objects, BaseObjectCollList initializeResult)
        {
            for (int i = initializeResult.Count - 1; i >= 0; i--)
            {
                BFoil foil = initializeResult[i] as BFoil;
                if (foil != null)
                {
                    FoilUpdateResult foilResult = foil.Tag as FoilUpdateResult;
                    if (foilResult != null)
                    {
                        foil.FinalizeMutationUpdate(objects, foilResult);
                    }
                }
            }

            if (initializeResult.Tag is bool && (bool) initializeResult.Tag)
            {
                EnableAllViewMans(true);
            }
        }

        /// <summary>
        /// Clones a single object
        /// </summary>
        /// <param name="theObject">the object to clone</param>
        /// <param name="translation">translation vector</param>
        /// <param name="rotateZ">angle of rotation at the center of the objects xy-bounds</param>
        /// <param name="createUndoEntry">If true, an undo item will be created</param>
        public void CloneObject(BaseObject theObject, Vector3 translation, double rotateZ, bool createUndoEntry)
        {
            BaseObjectCollList objectList = new BaseObjectCollList(1);
            objectList.Add(theObject);

            CloneObjects(objectList, translation, rotateZ, createUndoEntry);
        }

        /// <summary>
        /// Clones multiple objects
        /// </summary>
        /// <param name="objects">the objects to clone</param>
        /// <param name="translation">translation vector</param>
        /// <param name="rotateZ">angle of rotation at the center of the objects xy-bounds</param>
        /// <param name="createUndoEntry">If true, an undo item will be created</param>
        public void CloneObjects(BaseObjectCollList objects, Vector3 translation, double rotateZ, bool createUndoEntry)
        {
            //enable AccumulateUpdates to allow model transactions through all views
            bool areEnabled = DisableAllViewMans(objects.ViewManUpdateFlags);
            try
            {
                // The clones open their own undo entry only when no entry is open yet; otherwise
                // they join the caller's entry.
                bool emptyEntry = createUndoEntry && DocUndoManager.CurrentEntry == null;
                if (emptyEntry)
                {
                    if (objects.Count == 1)
                    {
                        DocUndoManager.OpenEntry(UndoManager.UndoType.Inserted,
                            ((BaseObject) objects[0]).GetTypeName(TypeNameCase.Singular));
                    }
                    else
                    {
                        DocUndoManager.OpenEntry(UndoManager.UndoType.Inserted,
                            ResourceHelper.GetString("strBaseObjectPlural"));
                    }
                }

                BaseObjectCollList _objects = new BaseObjectCollList(objects);
                BaseObjectCollList clones = Copy(_objects);

                // identify skipped objects
                BaseObjectCollList skipped = new BaseObjectCollList();
                BaseObjectCollList objectsRead = BaseObjectCollList.ReadOnly(_objects);
                BaseObjectCollList cloneRead = BaseObjectCollList.ReadOnly(clones);

                CopyObjectsEventArgs args =
                    new CopyObjectsEventArgs(clones);


                foreach (IBaseObject obj in clones)
                {
                    BaseObject clone = (BaseObject) obj;
                    // Copy() stores each source object in the clone's Tag; clones without a source
                    // are skipped.
                    BaseObject parent = clone.Tag as BaseObject;

                    if (parent == null)
                    {
                        continue;
                    }

                    //Transformation matrix!
                    Vector3 rotatePoint = null;
                    // The rotation center is the bounding-sphere center of the clone: 3D bounds
                    // when available, otherwise its 2D outline mapped to world coordinates, and
                    // its transformation origin as the last fallback.
                    if (!NearZero(rotateZ))
                    {
                        BoundingBox bounds = new BoundingBox();
                        bool useGeo2D = false;

                        BConstructionalElement constructionalElement = clone as BConstructionalElement;
                        if (constructionalElement != null)
                        {
                            ISceneNode node = constructionalElement.GetVisualizationObject();
                            if (node != null)
                            {
                                IBounds nodeBounds = node.WorldBounds;
                                if (nodeBounds.Empty)
                                {
                                    useGeo2D = true;
                                }
                                else
                                {
                                    bounds.AddBounds(nodeBounds);
                                }
                            }
                            else
                            {
                                useGeo2D = true;
                            }
                        }
                        else
                        {
                            useGeo2D = true;
                        }

                        if (useGeo2D)
                        {
                            // The 2D outline is projected through the active 2D view when it
                            // belongs to this document, otherwise through the document's own 2D
                            // view manager.
                            ViewMap2D view = Application.ActiveViewMap as ViewMap2D;
                            if (view == null || view.View.Document != this)
                            {
                                ViewMan2D man = viewManContainer.GetViewMan2D();
                                if (man != null)
                                {
                                    view = man.ViewMap as ViewMap2D;
                                }
                            }

                            if (view != null)
                            {
                                Poly2 poly2D = clone.GetPoly2D(view.ViewMan as ViewMan2D);
                                IBounds poly2DBounds = new BoundingBox();
                                foreach (Vector2 point2D in poly2D.Points)
                                {
                                    Vector3 transformed = view.ViewManCtoWC(point2D);
                                    poly2DBounds.AddPoint(transformed.x, transformed.y, transformed.z);
                                }

                                bounds.AddBounds(poly2DBounds);
                            }
                        }

                        if (bounds.Empty)
                        {
                            rotatePoint = clone.Transformation.Matrix.Origin;
                        }
                        else
                        {
                            rotatePoint = bounds.SphereCenter;
                        }
                    }

                    if (clone.IsViewSpecific)
                    {
                        BView objectOriginFoil = parent.Foil as BView;

                        // A view-specific clone goes back into the view of its source and is
                        // skipped when that source does not sit in a view foil.
                        if (clone.PrepareForPasting(this, parent.Foil, objectsRead, cloneRead) &&
                            objectOriginFoil != null)
                        {
                            if (!NearZero(rotateZ))
                            {
                                clone.Rotate(rotatePoint, Vector3.unitZ, rotateZ, false);
                            }

                            clone.Move(translation, false);
                            clone.OnPastedObject(args);
                            InsertExclusively(clone, objectOriginFoil.View.ViewMap,
                                createUndoEntry ? UndoMode.CreateItem : UndoMode.None);
                        }
                        else
                        {
                            skipped.Add(clone);
                        }
                    }
                    else
                    {
                        if (clone.PrepareForPasting(this, parent.Foil, objectsRead, cloneRead))
                        {
                            if (!NearZero(rotateZ))
                            {
                                clone.Rotate(rotatePoint, Vector3.unitZ, rotateZ, false);
                            }

                            clone.Move(translation, false);
                            clone.OnPastedObject(args);
                            Insert(clone, parent.Foil, createUndoEntry ? UndoMode.CreateItem : UndoMode.None);
                        }
                        else
                        {
                            skipped.Add(clone);
                        }
                    }
                }

                foreach (IBaseObject obj in skipped)
                {
                    BaseObject clone = (BaseObject) obj;
                    clones.Remove(clone);
                }

                FireObjectsCopiedEvent(args);

                if (emptyEntry)
                {
                    DocUndoManager.CloseEntry();
                }
            }
            finally
            {
                if (areEnabled)
                {
                    EnableAllViewMans(true);
                }
            }
        }

        /// <summary>
        /// Checks if inserting instancesToBeAdded objects of type baseObjectType, would exceed the BaseObjectLimit if given one exists. 
        /// </summary>
        /// <param name="baseObjectType">the type to check</param>
        /// <param name="throwOnFailure">should an exception be thrown when the desired instance count is exceeded or not</param>
        /// <param name="instancesToBeAdded">the number of instances of baseObjectType that should be added</param>
        public bool CheckBaseObjectLimit(System.Type baseObjectType, bool throwOnFailure, Int32 instancesToBeAdded)
        {
            int limit = -1;

            if (Application.BaseObjectLimits.ContainsKey(baseObjectType))
            {
                limit = Application.BaseObjectLimits[baseObjectType];
            }

            if (limit < 0)
            {
                return true;
            }

            // A negative or missing limit means no limit. Otherwise, for example, a limit of 5
            // with 4 present passes for 1 more and fails for 2.
            bool passed = CountBaseObjectInstances(baseObjectType, null) + instancesToBeAdded <= limit;

            // The bitwise & evaluates both operands; with bools this gives the same result as &&.
            if (!passed & throwOnFailure)
            {
                throw new BaseUserException("BaseObjectLimit exceeded.",
                    string.Format(ResourceHelper.GetString("msgBaseObjectLimitExceeded"),
                        Application.GetRegisteredBaseObjectName(baseObjectType), limit));
            }

            return passed;
        }

        /// <summary>
        /// Gives foils that can be selected.
        /// </summary>
        public BaseObjectCollList GetSelectableFoils()
        {
            BaseObjectCollList returnList = new BaseObjectCollList();
            foreach (IBaseObject element in docGroup.BaseObjectList)
            {
                BFoil foil = element as BFoil;
                if (foil != null)
                {
                    if (foil.IsSelectable)
                    {
                        returnList.Add(foil);
                    }
                }
            }

            return returnList;
        }

        /// <summary>
        /// Gives foil selecton list.
        /// </summary>
        /// <param name="includeViewFoils">Whether to add view foils too, regardless IsSelectable</param>
        public FoilSelectionList GetFoilSelectionList(bool includeViewFoils)
        {
            FoilSelectionList returnList = new FoilSelectionList();
            foreach (IBaseObject element in docGroup.BaseObjectList)
            {
                BFoil foil = element as BFoil;
                if (foil != null)
                {
                    if (!includeViewFoils)
                    {
                        var viewFoil = foil as BView;
                        if (viewFoil != null)
                            continue;
                    }

                    // View foils count even when they cannot be selected, but only when
                    // includeViewFoils is set.
                    if (foil.IsSelectable || foil is BView)
                    {
                        returnList.Add(foil);
                    }
                }
            }

            return returnList;
        }

        /// <summary>
        /// Give count of foil selection list.
        /// </summary>
        /// <param name="includeViewFoils">Whether to add view foils too, regardless IsSelectable</param>
        public int GetFoilSelectionListCount(bool includeViewFoils)
        {
            int count = 0;
            foreach (IBaseObject element in docGroup.BaseObjectList)
            {
                BFoil foil = element as BFoil;
                if (foil != null)
                {
                    if (!includeViewFoils)
                    {
                        var viewFoil = foil as BView;
                        if (viewFoil != null)
                            continue;
                    }

                    if (foil.IsSelectable || foil is BView)
                    {
                        count = count + 1;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// A function that is used everytime if we need a transform for point2D objects etc
        /// </summary>
        /// <returns></returns>
        public ViewMan2D GetViewManTopView()
        {
            ViewMan2D topViewMan = null;

            foreach (ViewMan viewMan in viewManContainer)
            {
                if (viewMan is ViewManTopView)
                {
                    topViewMan = viewMan as ViewManTopView;
                    break;
                }
            }

            return topViewMan;
        }

        /// <summary>
        /// Fires DocumentsCopyingEvent
        /// </summary>
        public void FireObjectsCopyingEvent(CopyObjectsEventArgs eventArgs)
        {
            if (CopyingObjects != null && eventArgs != null)
            {
                CopyingObjects(this, eventArgs);
            }
        }

        /// <summary>
        /// Fires DocumentsCopiedEvent
        /// </summary>
        public void FireObjectsCopiedEvent(CopyObjectsEventArgs eventArgs)
        {
            if (CopiedObjects != null && eventArgs != null)
            {
                CopiedObjects(this, eventArgs);
            }
        }

        /// <summary>
        /// Fires DocumentsInsertingEvent
        /// </summary>
        public void FireObjectsInsertingEvent(InsertObjectsEventArgs eventArgs)
        {
            if (InsertingObjects != null && eventArgs != null)
            {
                InsertingObjects(this, eventArgs);
            }
        }

        /// <summary>
        /// Fires DocumentsInsertedEvent
        /// </summary>
        public void FireObjectsInsertedEvent(InsertObjectsEventArgs eventArgs)
        {
            if (InsertedObjects != null && eventArgs != null)
            {
                InsertedObjects(this, eventArgs);
            }
        }

        /// <summary>
        /// Fires DocumentsRemovingEvent
        /// </summary>
        public void FireObjectsRemovingEvent(RemoveObjectsEventArgs eventArgs)
        {
            if (RemovingObjects != null && eventArgs != null)
            {
                RemovingObjects(this, eventArgs);
            }
        }

        /// <summary>
        /// Fires DocumentsRemovedEvent
        /// </summary>
        public void FireObjectsRemovedEvent(RemoveObjectsEventArgs eventArgs)
        {
            if (RemovedObjects != null && eventArgs != null)
            {
                RemovedObjects(this, eventArgs);
            }
        }

        /// <summary>
        /// Fires DocumentsChangingEvent
        /// </summary>
        public void FireObjectsChangingEvent(ChangeObjectsEventArgs eventArgs)
        {
            if (ChangingObjects != null && eventArgs != null)
            {
                ChangingObjects(this, eventArgs);
            }
        }

        /// <summary>
        /// Fires DocumentsChangedEvent
        /// </summary>
        public void FireObjectsChangedEvent(ChangeObjectsEventArgs eventArgs)
        {
            if (ChangedObjects != null && eventArgs != null)
            {
                ChangedObjects(this, eventArgs);
            }
        }

        /// <summary>
        /// Fires ReroutePropertiesDialogEvent
        /// </summary>
        private void FireReroutePropertiesDialogEvent(ReroutePropertiesDialogEventArgs eventArgs)
        {
            if (ReroutePropertiesDialog != null && eventArgs != null)
            {
                ReroutePropertiesDialog(this, eventArgs);
            }
        }

        public void FireStartCopyingFoil(EventArgs eventArgs)
        {
            CopyToFoil?.Invoke(this, eventArgs);
        }

        internal void SetModified(bool modified)
        {
            docIsModified = modified;
            // Clearing the modified flag also clears it on every top-level foil; setting it leaves
            // the foils alone.
            if (!modified)
            {
                foreach (IBaseObject baseFoil in docGroup.BaseObjectList)
                {
                    BFoil foil = baseFoil as BFoil;
                    if (foil != null)
                    {
                        foil.Modified = modified;
                    }
                }
            }
        }

        internal void RenewDocumentGuid()
        {
            docID = Guid.NewGuid();
        }

        internal void SetFileVersion(int high, int low)
        {
            versionHigh = high;
            versionLow = low;
        }

        internal void RestoreViewOrder()
        {
            // The saved order is applied only when it lists at most two views.
            if (sortedViewGuids == null || sortedViewGuids.Count > 2)
            {
                return;
            }

            ViewCollList sortedViews = new ViewCollList();

            foreach (var guid in sortedViewGuids)
            {
                // Views whose GUID is not in the saved list are left out of the rebuilt list.
                foreach (var view in docViewList)
                {
                    if (view.ViewGuid == guid)
                    {
                        sortedViews.Add(view);
                    }
                }
            }

            docViewList = sortedViews;
        }

        internal void BaseObjectListVisibilityChanged(BaseObjectEventArgs eventArgs)
        {
            if (eventArgs != null && eventArgs.Sender != null)
            {
                //AddUndo: an elements public property has changed which is reflected in undomanager
                // we postpone events to removed bases by letting them call this function even if the element has been (virtually) 
                // removed from doc

                foreach (IBaseObject baseFoil in
                    (BaseObjectCollList) docGroup.BaseObjectList.Clone())
                {
                    BFoil foil = baseFoil as BFoil;

                    // get references to the foils in the actually documents group base list
                    if (foil != null)
                    {
                        foreach (IBaseObject baseObject in (BaseObjectCollList) foil.BaseObjectList.Clone())
                        {
                            BaseObject sink = baseObject as BaseObject;

                            if (sink != null)
                            {
                                // whoever cares about the changed object is notified via the clients wave
                                sink.OnDocumentBaseObjectModified(this, eventArgs);
                            }
                        }
                    }
                }

                // The above case applies until a base obj rises the following undo flags!!!
                // different case: if the sending object has been removed from the doc, the loop above will
                // not notify that object and the group this object was contained in. the notification for
                // the group can safely called:
                if (eventArgs.Description == BaseObjectEventDescription.ObjectDocRemoved ||
                    eventArgs.Description == BaseObjectEventDescription.ObjectUndoRemoved)
                {
                    eventArgs.Sender.OnDocumentBaseObjectModified(this, eventArgs);
                }
            }

            // anybody else besides of the members of docGroup shall be notified and gets the global static event sent.
            if (DocumentBaseObjectModified != null && eventArgs != null && eventArgs.Sender != null)
            {
                DocumentBaseObjectModified(this, eventArgs);
            }
        }

        internal void OnReconstructedReferences(EventArgs eventArgs)
        {
            if (ReconstructedReferences != null)
            {
                ReconstructedReferences(this, eventArgs);
            }
        }

        internal void OnUndoRedo(UndoRedoData undoRedoData)
        {
            foreach (IBaseObject obj in docGroup.BaseObjectList)
            {
                BFoil foil = obj as BFoil;
                if (foil != null)
                {
                    foreach (IBaseObject baseObject in foil.BaseObjectList)
                    {
                        BaseObject sink = baseObject as BaseObject;
                        if (sink != null)
                        {
                            // whoever cares about the changed object is notified via the clients wave
                            sink.OnDocumentUndoRedo(this, undoRedoData);
                        }
                    }
                }
            }

            // Deleted objects held by the undo entry get the notice too, because they are not in
            // any foil.
            foreach (object obj in undoRedoData.UndoRedoEntry.ClonedObjStack)
            {
                BaseObject sink = obj as BaseObject;
                if (sink != null)
                {
                    // whoever cares about the changed object, that has been deleted, is notified via the clients wave!
                    sink.OnDocumentUndoRedo(this, undoRedoData);
                }
            }

            Tool topTool = docToolStack.Peek();
            if (topTool != null)
            {
                topTool.OnUndoRedo(undoRedoData);
            }
        }

        #region Helper methods

        private BaseObjectCollList Copy(BaseObjectCollList objects)
        {
            BaseObjectCollList targetList = new BaseObjectCollList();
            BaseObjectCollList skipped = new BaseObjectCollList();

            foreach (IBaseObject obj in objects)
            {
                BaseObject baseObject = (BaseObject) obj;
                // Objects that allow neither Copy nor CopyOnce are dropped from the caller's list
                // as well, which keeps objects and targetList aligned one to one.
                if (baseObject.IsMutableBy(Modifications.Copy) || baseObject.IsMutableBy(Modifications.CopyOnce))
                {
                    BaseObject copy = baseObject.Clone() as BaseObject;
                    if (copy != null)
                    {
                        copy.Tag = baseObject;
                        targetList.Add(copy);
                    }
                }
                else
                {
                    skipped.Add(baseObject);
                }
            }

            foreach (IBaseObject obj in skipped)
            {
                objects.Remove(obj);
            }

            skipped.Clear();

            // identify skipped objects
            BaseObjectCollList skipListClone = new BaseObjectCollList();

            // This pairs each source with its clone by index; it depends on the removal above
            // keeping both lists aligned.
            for (int i = 0; i < objects.Count; i++)
            {
                BaseObject baseObject = objects[i] as BaseObject;
                BaseObject clone = targetList[i] as BaseObject;

                // A clone that refuses PrepareForCopying is removed together with its source
                // object, so both lists stay aligned.
                if (!clone.PrepareForCopying(false, objects, targetList))
                {
                    skipped.Add(baseObject);
                    skipListClone.Add(clone);
                }
            }

            foreach (IBaseObject obj in skipped)
            {
                objects.Remove(obj);
            }

            foreach (IBaseObject obj in skipListClone)
            {
                targetList.Remove(obj);
            }

            CopyObjectsEventArgs args = new CopyObjectsEventArgs(targetList);

            FireObjectsCopyingEvent(args);

            return targetList;
        }

        private void CreateUndoEntry(BaseObjectCollList objects, UndoManager.UndoType type, object undoData)
        {
            if (objects == null || objects.Count == 0)
            {
                return;
            }

            string name;
            BaseObject firstObj = objects[0] as BaseObject;
            if (objects.Count == 1 && firstObj != null)
            {
                name = firstObj.GetTypeName(TypeNameCase.Singular);
            }
            else
            {
                name = ResourceHelper.GetString("strSelection");
            }

            DocUndoManager.OpenEntry(type, name, undoData);
        }

        private void LogDocumentOrigin(string appGuid, string appVersion, string appCulture)
        {
            Logging.Log(this,
                string.Format("Loading document saved with:{0}AppGuid = {1}{0}Version = {2} ({3}){0}",
                    Environment.NewLine, appGuid, appVersion, appCulture),
                LoggingType.Information);
        }

        #endregion

        /// <summary>
        /// Counts the number of instances of this particular base object type.
        /// </summary>
        private Int32 CountBaseObjectInstances(System.Type baseObjectType, BaseObjectCollList list)
        {
            int count = 0;

            if (list != null)
            {
                foreach (IBaseObject item in list)
                {
                    BaseObject obj = item as BaseObject;
                    if (obj.GetType().Equals(baseObjectType))
                    {
                        count++;
                    }
                }
            }
            else
            {
                // Counting the whole document expects every top-level entry to be a foil; any
                // other entry makes foil null here.
                foreach (IBaseObject element in docGroup.BaseObjectList)
                {
                    BFoil foil = element as BFoil;

                    foreach (IBaseObject baseObject in foil.BaseObjectList)
                    {
                        BaseObject obj = baseObject as BaseObject;
                        // Only exact type matches are counted; subclasses of baseObjectType are
                        // not.
                        if (obj.GetType().Equals(baseObjectType))
                        {
                            count++;
                        }
                    }
                }
            }

            return count;
        }
    }
}
