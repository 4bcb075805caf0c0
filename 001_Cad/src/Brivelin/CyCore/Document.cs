#region USING_DIRECTIVES

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

using Brivelin.CyUtil;
using Brivelin.CyUtil.Serialization;
using Brivelin.CyUtil.Collections;
using Brivelin.CyMath;
using Brivelin.CyMath.Util;
using Brivelin.CyMath.Geo2D;
using Brivelin.CyMath.Collections;
using Brivelin.CyMath.AutoDiff;
using Brivelin.CyVisu;
using Brivelin.CyVisu.Public;
using Brivelin.CyVisu.VGui;
using Brivelin.CyVisu.SceneGraph;
using Brivelin.CyVisu.Animation;
using Brivelin.CyVisu.Core;
using Brivelin.CyGUI.Base;
using Brivelin.CyCore.ViewCategories;
using Brivelin.CyCore.Collections;
using Brivelin.CyCore.Sections;

using BaseFoilProperties = Brivelin.CyCore.Foils.BFoil.Properties;
using Brivelin.DalraVel;
using Brivelin.CyCore.UndoRedo;
using Brivelin.CyCore.Tools;
using Brivelin.CyCore.Graphics2D;
using Brivelin.CyCore.Graphics3D;
using Brivelin.CyCore.Drafting;

#endregion

namespace Brivelin.CyCore
{
  /// <summary>
  /// Represents a modelling document. The active view in an MDI-window is always a view
  /// of a document, and several views can view the same document (e.g. 3D-view and a 2D (top) view)
  /// </summary>
  [Serializable()]
  public class Document :
    CyDialogObject,
    IDeserializationCallback
  {
    #region CONSTRUCTION

    /// <summary>
    /// Constructs a Document object.
    /// </summary>
    public Document()
      :
      this(false)
    {
    }

    /// <summary>
    /// Constructs a Document object with the given type.
    /// </summary>
    public Document(bool isEmbedded)
    {
      // Set validation flag to current version with construction.
      objectVersion = 2;

      // Embedded documents do not advance the shared counter, so only stand-alone documents use up
      // a number in the default title.
      if (!isEmbedded)
      {
        // Increase counter of opened Document-instances
        Document.docCount++;
      }

      this.docIsEmbedded = isEmbedded;

      this.docID = Guid.NewGuid();

      this.docIsModified = false;

      // all foils of a document
      //
      this.docViewCategoryList = new List<ViewCategory>();
      this.docViewList = new ViewCollList();
      this.docViewList.IsUnique = true;
      this.docToolStack = new ToolStack(this);
      this.docGroup = new BGroup(this);

      this.viewManContainer = new ViewManCollList();
      this.viewManContainer.IsUnique = true;
      this.viewMansEnabled = true;

      this.docUndoManager = new UndoManager(this);

      this.selectedObjects = new BaseObjectCollList();

      this.docFileName = String.Empty;

      // Data objects
      //
      DocumentData docData = new DocumentData();
      this.dataObjects.Add(docData);

      // The counter has already been raised, so the first stand-alone document gets the title with
      // number 1.
      this.DocumentName = ResourceHelper.GetString("strDocumentTitle") + Document.docCount;

      this.versionHigh = 0;
      this.versionLow = 0;
    }

    #endregion // CONSTRUCTION


    #region PROTECTED_CONSTRUCTION

    /// <summary>
    /// Implements ISerializable.
    /// </summary>
    protected Document(SerializationInfo info, StreamingContext context)
      :
      base(info, context)
    {
      // Initialize childclass objects.
      //
      this.repairedLocalClassVersions = null;
      // Only streams of version 1 or later with more than four members carry application and
      // class-version info; older or smaller streams skip this block.
      if ((objectVersion >= 1) && (info.MemberCount > 4))
      {
        // A failure reading the optional header values is only logged, so a document whose header
        // is damaged still loads.
        try
        {
          string appGuid = info.GetString("appGuid");
          string appVersion = info.GetString("appVersion");
          string appCulture = info.GetString("appCulture");

          this.repairedLocalClassVersions = info.GetValue("classVersions", typeof(BaseSortedDictionary<string, int>)) as BaseSortedDictionary<string, int>;
          if (GlobalConfig.LoggingLevel == LoggingLevelType.Developer1)
          {
            LogDeserializationInfo(appGuid, appVersion, appCulture);
          }
        }
        catch (Exception exc1)
        {
          Logging.Log(this, exc1);
        }
      }

      if (objectVersion >= 2)
      {
        try
        {
          this.docViewCategoryList = info.GetValue("docViewCategoryList", typeof(List<ViewCategory>)) as List<ViewCategory>;

          if (this.docViewCategoryList != null)
          {
            for (int i = 0; i < this.docViewCategoryList.Count; i++)
            {
              // Categories without a GUID or a name are dropped while loading, so the list only
              // ever holds identified, named categories.
              if (this.docViewCategoryList[i].ViewCategoryGuid == Guid.Empty ||
                  String.IsNullOrEmpty(this.docViewCategoryList[i].ViewCategoryName))
              {
                // Removing an entry shifts the later ones down, so the index is stepped back to
                // examine the slot that now holds the next category.
                this.docViewCategoryList.Remove(this.docViewCategoryList[i]);
                i--;
              }
            }
          }
        }
        catch (Exception exc1)
        {
          Logging.Log(this, exc1);
        }
      }


      // Streams older than version 2, or a failed read, leave the list null; an empty list keeps
      // later code free of null checks.
      if (this.docViewCategoryList == null)
      {
        this.docViewCategoryList = new List<ViewCategory>();
      }

      // Publishes the class versions read from the stream, or null if none were read, so that
      // objects deserialized after this point can look them up.
      Serialization.Util.CurrentClassVersions = this.repairedLocalClassVersions;

      // Increase counter only when opening (and not copying or undoing deletion)
      // of a document
      Document.docCount++;

      // The GUID is restored from the stream rather than created, so a loaded document keeps its
      // identity.
      this.docID = (Guid)info.GetValue("docID", typeof(Guid));

      this.docIsModified = false;

      // all foils of a document
      //
      this.docViewList = new ViewCollList();
      this.docViewList.IsUnique = true;
      this.docToolStack = new ToolStack(this);
      this.docGroup = new BGroup(this);

      // The view managers are the only container restored from the stream; views, foils, tool
      // stack, undo manager and selection start empty.
      this.viewManContainer = (ViewManCollList)info.GetValue("viewManContainer", typeof(ViewManCollList));
      this.viewManContainer.IsUnique = true;
      this.viewMansEnabled = true;

      this.docUndoManager = new UndoManager(this);

      this.selectedObjects = new BaseObjectCollList();

      this.docFileName = String.Empty;
    }

    #endregion // PROTECTED_CONSTRUCTION


    #region DISPOSE

    /// <summary>
    /// Implements IDisposable.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      try
      {
        // Guards against a second dispose; objects are only deleted and disposed once.
        if (!this.isDisposed)
        {
          if (disposing)
          {
            // Dispose all BaseObjects within.
            //
            foreach (BFoil foil in this.docGroup.BaseObjectList)
            {
              foreach (BaseObject baseObject in foil.BaseObjectList)
              {
                // Each object is deleted without user interaction before it is disposed.
                baseObject.Delete(/*ui*/false);
                baseObject.Dispose();
              }
              foil.Dispose();
            }

            // The undo stacks are cleared last because they may still hold objects of the foils
            // disposed above.
            this.docUndoManager.ClearStacks();
          }
        }

        this.isDisposed = true;
      }
      finally
      {
        // The base class is always disposed, even if disposing the contents throws.
        base.Dispose(disposing);
      }
    }

    #endregion // DISPOSE


    #region ISERIALIZABLE_METHODS

    /// <summary>
    /// Implements ISerializable.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    /// <exception cref="System.Security.SecurityException"></exception>
    public override void GetObjectData(
      SerializationInfo info, StreamingContext context)
    {
      // The version is raised to 2 before the base class writes it, so the category list written
      // below always matches the stored version.
      this.objectVersion = 2;

      base.GetObjectData(info, context);

      // Failures writing the optional header values are only logged, so the document itself is
      // still saved.
      try
      {
        info.AddValue("appGuid", Application.AppGuid.ToString());
        info.AddValue("appVersion", Assembly.GetEntryAssembly().GetName().Version.ToString());
        info.AddValue("appCulture", Thread.CurrentThread.CurrentUICulture.Name);

        info.AddValue("classVersions", Serialization.Util.ApplicationClassVersions);
      }
      catch (Exception exc1)
      {
        Logging.Log(this, exc1);
      }

      info.AddValue("docID", this.docID);
      info.AddValue("viewManContainer", this.viewManContainer);

      // The categories are copied into a BaseList before being written; the constructor reads the
      // value back as a List of ViewCategory through "as", which leaves it null if the stored type
      // does not match.
      BaseList<ViewCategory> viewCategories = new BaseList<ViewCategory>();
      foreach (ViewCategory category in this.docViewCategoryList)
      {
        viewCategories.Add(category);
      }
      info.AddValue("docViewCategoryList", viewCategories);
    }

    /// <summary>
    /// Implements IDeserializationCallback.
    /// </summary>
    /// <param name="sender"></param>
    public virtual void OnDeserialization(object sender)
    {
      // Reset the document instance for all viewmans. This has to be done explicitly due to
      // the de-/serialization mechanisms of the CodeDom.
      //
      foreach (ViewMan viewMan in this.viewManContainer)
      {
        // View managers are deserialized without a usable back-reference, so each one is pointed
        // at this document after the object graph is complete.
        viewMan.ViewManDoc = this;
      }
    }

    #endregion // ISERIALIZABLE_METHODS


    #region INTERFACE_ICYDIALOGOBJECT_METHODS

    public override string GetTypeName(TypeNameCase nameCase)
    {
      switch (nameCase)
      {
        case TypeNameCase.Plural:
          {
            return ResourceHelper.GetString("strDocumentPlural");
          }

        case TypeNameCase.Genitive:
          {
            return ResourceHelper.GetString("strDocumentGenitive");
          }
      }

      // TypeNameCase.Singular and TypeNameCase.Dative
      //
      return ResourceHelper.GetString("strDocumentSingular");
    }

    public override IList PreparePageDialog(CyDialogPageArgs args)
    {
      args.PageDialog.Text = ResourceHelper.GetString("strDocumentDialogTitle");
      args.PageDialog.DataEventHandling = PageEventHandlingType.Auto;
      args.PageDialog.DefaultsEventHandling = PageEventHandlingType.Auto;

      return base.PreparePageDialog(args);
    }

    public override bool ApplyDataToObject(IList changedDataObjects, CyDialogChangeEventArgs eventArgs)
    {
      bool returnValue = base.ApplyDataToObject(changedDataObjects, eventArgs);

      Application.MDIParent.UpdateTitleBar();

      return returnValue;
    }

    public override bool ApplyDataToObject(CyDialogData data, CyDialogChangeEventArgs eventArgs)
    {
      bool returnValue = base.ApplyDataToObject(data, eventArgs);

      if (data is DocumentData)
      {
        Application.MDIParent.UpdateTitleBar();
      }

      return returnValue;
    }

    #endregion // INTERFACE_ICYDIALOGOBJECT_METHODS


    #region PROTECTED_PROPERTIES

    /// <summary>
    /// Gets the type of the Document.
    /// </summary>
    public DocumentData Data
    {
      get { return this.dataObjects.GetTypedObject(typeof(DocumentData)) as DocumentData; }
    }

    #endregion // PROTECTED_PROPERTIES

    #region PUBLIC_PROPERTIES

    /// <summary>
    /// The unmutable GUID of this document.
    /// </summary>
    public Guid DocumentGuid
    {
      get
      {
        return this.docID;
      }
    }

    /// <summary>
    /// Retrieves value of docIsEmbedded.
    /// </summary>
    public bool IsEmbedded
    {
      get { return this.docIsEmbedded; }
    }

    /// <summary>
    /// Provides/receives the document modification state.
    /// </summary>
    public bool IsModified
    {
      get { return this.docIsModified; }

      set { this.docIsModified = value; }
    }

    /// <summary>
    /// Provides a collection of the view categories this document is in.
    /// </summary>
    public List<ViewCategory> ViewCategories
    {
      get { return this.docViewCategoryList; }
    }

    /// <summary>
    /// Retrieves the collection list of all Views.
    /// </summary>
    public ViewCollList Views
    {
      get { return this.docViewList; }
    }

    /// <summary>
    /// Retrieves the number of visible Views.
    /// </summary>
    public int VisibleViewCount
    {
      get
      {
        int count = 0;
        foreach (IView view in this.docViewList)
        {
          if (view != null && view.ViewMap != null && view.ViewMap.ViewForm != null)
          {
            if (view.ViewMap.ViewForm.Visible)
            {
              count++;
            }
          }
        }
        return count;
      }
    }

    /// <summary>
    /// Returns the ViewMap of the first ViewMan, or null if there is no ViewMan.
    /// </summary>
    public IViewMap FirstUpdatViewMap
    {
      get
      {
        if (this.viewManContainer.Count > 0)
        {
          return this.viewManContainer[0].ViewMap;
        }

        return null;
      }
    }

    /// <summary>
    /// Retrieves instance of ToolStack.
    /// </summary>
    public ToolStack ToolStack
    {
      get { return this.docToolStack; }
    }

    /// <summary>
    /// Provides/receives document name.
    /// </summary>
    public string DocumentName
    {
      get { return this.Data.Name; }
      set { this.Data.Name = value; }
    }

    /// <summary>
    /// The document group contains all Foils of the document.
    /// </summary>
    public BGroup DocumentGroup
    {
      get { return this.docGroup; }
    }

    /// <summary>
    /// Retrieves a reference to docUndoManager of type UndoManager.
    /// </summary>
    public UndoManager DocUndoManager
    {
      get { return this.docUndoManager; }
    }

    /// <summary>
    /// Returns true when any objects are selected in the document.
    /// </summary>
    public bool HasSelectedObjects
    {
      get { return (this.selectedObjects.Count > 0); }
    }
    
    /// <summary>
    /// Retrieves a read-only collection of the currently selected objects.
    /// </summary>
    public BaseObjectCollList SelectedObjects
    {
      get { return BaseObjectCollList.ReadOnly(this.selectedObjects); }
    }

    /// <summary>
    /// Returns true if all selected objects are in one group.
    /// </summary>
    public bool SelectedObjectsAreOneGroup
    {
      get
      {
        if (this.selectedObjects.Count == 0)
        {
          return false;
        }

        // The group of the first object is the reference; an ungrouped first object gives false.
        BGroup group = this.selectedObjects[0].Group;

        if (group == null)
        {
          return false;
        }

        for (int i = 1; i < this.selectedObjects.Count; i++)
        {
          if (this.selectedObjects[i].Group != group)
          {
            return false;
          }
        }

        return true;
      }
    }

    /// <summary>
    /// Provides/receives document FileName.
    /// </summary>
    public string DocumentFileName
    {
      get { return this.docFileName; }
      set { this.docFileName = value; }
    }

    /// <summary>
    /// Provides the collection of viewmans of this document.
    /// </summary>
    public ViewManCollList ViewManContainer
    {
      get { return this.viewManContainer; }
    }

    /// <summary>
    /// Retrieves the BFoilInternal-Object of the document.
    /// </summary>
    public BFoilInternal FoilInternal
    {
      get
      {
        BFoilInternal fintern = null;
        // find FoilInternal
        foreach (IBaseObject baseObject in this.docGroup.BaseObjectList)
        {
          fintern = baseObject as BFoilInternal;
          if (fintern != null)
          {
            break;
          }
        }

        // A document always has an internal foil; its absence is treated as an error rather than
        // returning null.
        if (fintern == null)
        {
          throw new BaseNullReferenceException("Document without an internal foil!");
        }

        return fintern;
      }
    }

    /// <summary>
    /// Retrieves the BFoilShell-object of the document.
    /// </summary>
    public BFoilShell FoilShell
    {
      get
      {
        BFoilShell shell = null;
        // find FoilShell
        foreach (IBaseObject baseObject in this.docGroup.BaseObjectList)
        {
          shell = baseObject as BFoilShell;
          if (shell != null)
          {
            break;
          }
        }

        // Unlike FoilInternal, a missing shell foil gives null.
        return shell;
      }
    }

    /// <summary>
    /// Returns true if document is already disposed.
    /// </summary>
    public bool IsDisposed
    {
      get { return this.isDisposed; }
    }

    /// <summary>
    /// The current version of the document.
    /// </summary>
    public int VersionHigh
    {
      get { return this.versionHigh; }
    }

    /// <summary>
    /// The current revision number of the document.
    /// </summary>
    public int VersionLow
    {
      get { return this.versionLow; }
    }

    #endregion // PUBLIC_FIELDS


    #region PUBLIC_METHODS

    #region Insert Foil

    /// <summary>
    /// Adds a new foil to the local bgroup container.
    /// </summary>
    /// <param name="foil"></param>
    /// <param name="baseListInsert"></param>
    public void AddFoil(BFoil foil, bool baseListInsert)
    {
      if (foil == null)
      {
        return;
      }

      // Assign the handle to the document.
      foil.Document = this;

      if (baseListInsert)
      {
        this.BaseListInsert(foil as BaseObject, null);
      }
    }

    #endregion // Insert Foil.

    #region Object Search

    public IBaseObject FindBaseObjectByGuid(Guid keyGuid)
    {
      // look direct container

      IBaseObject baseObj = this.docGroup.BaseObjectList[keyGuid];

      // Only the top level and the foils' direct children are searched; deeper group members are
      // not found.
      if (baseObj == null)
      {
        // look second order containers  

        foreach (IBaseObject foilObj in this.docGroup.BaseObjectList)
        {
          BGroup foil = foilObj as BGroup;
          if (foil != null)
          {
            baseObj = foil.BaseObjectList[keyGuid];
            if (baseObj != null)
            {
              return baseObj;
            }
          }
        }
      }

      return baseObj;
    }

    public List<T> FindBaseObjectsByType<T>(bool addSubTypes = false)
    {
      List<T> l = new List<T>();

      // look in second order containers (e.g. foils)

      foreach (IBaseObject foilObj in this.docGroup.BaseObjectList)
      {
        BGroup foil = foilObj as BGroup;
        if (foil != null)
        {
          foreach (IBaseObject baseObj in foil.BaseObjectList)
          {
            if (addSubTypes)
            {
              // With addSubTypes, only proper subclasses match and instances of T itself are not
              // added.
              if (baseObj.GetType().IsSubclassOf(typeof(T)))
              {
                l.Add((T)baseObj);
              }
            }
            else
            {
              if (baseObj.GetType() == typeof(T))
              {
                l.Add((T)baseObj);
              }
            }
          }
        }
      }

      return l;
    }

    #endregion // Object Search.

    #region Cut, Copy, Paste, Delete.

    /// <summary>
    /// Cuts the selected BaseObjects to the centralized copy buffer. The copied objects are
    /// moved, not copied, into the copying buffer. You can use Paste() to insert them back
    /// in the document.
    /// </summary>
    public void CutSelection()
    {
      try
      {
        // With nothing selected the copy buffer is left untouched.
        if (this.selectedObjects.Count == 0)
        {
          return;
        }

        // Remove stuff, that should not be put into the copy buffer.
        if (Application.CopyBuffer.Count > 0)
        {
          Application.CopyBuffer.ClearAndDispose();
        }

        // The selection is copied first because CopyObjects removes uncopyable objects from the
        // list it is given.
        BaseObjectCollList baseObjectsCopy = new BaseObjectCollList(this.selectedObjects);
        BaseObjectCollList newCopy = CopyObjects(baseObjectsCopy);
        Application.CopyBuffer.AddRange(newCopy);

        // Cut is copy followed by delete; objects that refuse deletion stay in the document but
        // are still in the buffer.
        this.DeleteSelectedObjects();
      }
      catch (Exception exc1)
      {
        string operationString = ResourceHelper.GetString("strCut");
        string title = string.Format(
            ResourceHelper.GetString("strCopyCutPasteExceptionTitle"),
            operationString);
        string message = String.Format(
          ResourceHelper.GetString("strCopyCutPasteExceptionMsg"),
          operationString,
          exc1.Message,
          exc1.StackTrace);
        MessageBox.Show(message, title,
          MessageBoxButtons.OK,
          MessageBoxIcon.Error);
        Logging.Log(this, message, LoggingType.Error);
      }
    }

    /// <summary>
    /// Copies the currently selected BaseObjects from the document to a centralized
    /// application hosted copy buffer. Use Paste() to insert (copies of) the objects
    /// in the document.
    /// </summary>
    public void CopySelection()
    {
      try
      {
        if (this.selectedObjects.Count == 0)
        {
          return;
        }

        // Remove stuff, that should not be put into the copy buffer.
        if (Application.CopyBuffer.Count > 0)
        {
          Application.CopyBuffer.ClearAndDispose();
        }

        BaseObjectCollList baseObjectsCopy = new BaseObjectCollList(this.selectedObjects);
        BaseObjectCollList newCopy = CopyObjects(baseObjectsCopy);
        Application.CopyBuffer.AddRange(newCopy);
      }
      catch (Exception exc1)
      {
        string operationString = ResourceHelper.GetString("strCopy");
        string title = string.Format(
            ResourceHelper.GetString("strCopyCutPasteExceptionTitle"),
            operationString);
        string message = String.Format(
          ResourceHelper.GetString("strCopyCutPasteExceptionMsg"),
          operationString,
          exc1.Message,
          exc1.StackTrace);
        MessageBox.Show(message, title,
          MessageBoxButtons.OK,
          MessageBoxIcon.Error);
        Logging.Log(this, message, LoggingType.Error);
      }
    }

    /// <summary>
    /// Pastes copies of the contents of the copy buffer to this document. The position in
    /// the document the pasted objects will be inserted at depends on the local position of
    /// the objects in the copy buffer (descibed by the local coordinate system), and the reference
    /// point of the view if a reference point is set. In a top view in see-location direction
    /// y is up and x right. If a view is given, objects that are not visible from
    /// that view won't be pasted.
    /// </summary>
    public void Paste(IView view, bool withReferencePoint)
    {
      try
      {
        if (view == null || Application.CopyBuffer.Count == 0)
        {
          return;
        }

        // Paste fails with a user exception if any per-type limit would be exceeded by the buffer
        // contents.
        foreach (KeyValuePair<Type, int> limit in Application.BaseObjectLimits)
        {
          this.CheckBaseObjectLimit(
            limit.Key,
            true,
            GetBaseObjectCount(limit.Key, Application.CopyBuffer)
            );
        }

        // Remember active base foil.
        BFoil localActiveBaseFoil = view.ActiveFoil;
        BFoil localActiveShellBaseFoil = view.ViewMap.ViewFoil;

        // Only copies of the buffer are inserted, so the same buffer can be pasted again.
        BaseObjectCollList copies = Application.CopyBuffer.Copy();

        // Evaluate differences pasting.
        IDifferentPasteable differentPaste = copies[0] as IDifferentPasteable;
        PasteObjectEventArgs eventArgs = null;
        // If the first copy reports different pasting, the paste is handed to the
        // PasteCopiedObject handlers and nothing is inserted here.
        if (differentPaste != null && differentPaste.CheckChildren(copies, out eventArgs))
        {
          eventArgs.ActiveView = view;

          if (PasteCopiedObject != null)
          {
            PasteCopiedObject(this, eventArgs);
          }

          return;
        }

        string undoText = ResourceHelper.GetString("strCopyBufferContent");
        // The undo entry needs a text even if the resource is missing.
        if (undoText == null)
        {
          undoText = "";
        }
        this.docUndoManager.OpenEntry(UndoManager.UndoType.Inserted, undoText);

        BaseObjectCollList sourceObjs = BaseObjectCollList.ReadOnly(Application.CopyBuffer);
        BaseObjectCollList copyObjs = BaseObjectCollList.ReadOnly(copies);
        BaseObjectCollList skipList = new BaseObjectCollList();
        foreach (IBaseObject theObject in copies)
        {
          BaseObject baseObject = (BaseObject)theObject;

          // View-specific objects go to the view's own foil; others go to the active foil.
          if (baseObject.IsViewSpecific)
          {
            if (baseObject.PrepareForPasting(this, localActiveShellBaseFoil, sourceObjs, copyObjs))
            {
              this.InsertExclusively(baseObject, view.ViewMap, UndoMode.CreateItem);
            }
            else
            {
              skipList.Add(baseObject);
            }
          }
          else
          {
            if (baseObject.PrepareForPasting(this, localActiveBaseFoil, sourceObjs, copyObjs))
            {
              this.Insert(baseObject, localActiveBaseFoil, UndoMode.CreateItem);
            }
            else
            {
              skipList.Add(baseObject);
            }
          }
        }

        // Objects refused by PrepareForPasting are removed after the loop so the list is not
        // changed while it is enumerated.
        foreach (IBaseObject theObject in skipList)
        {
          BaseObject baseObject = (BaseObject)theObject;
          copies.Remove(baseObject);
        }

        CopyObjectsEventArgs copyObjEventArgs = new CopyObjectsEventArgs(copies);
        foreach (IBaseObject theObject in copies)
        {
          ((BaseObject)theObject).OnPastedObject(copyObjEventArgs);
        }

        FireObjectsCopiedEvent(copyObjEventArgs);

        // The undo entry is closed before selecting and starting the move tool, so it holds only
        // the insertions.
        this.docUndoManager.CloseEntry();

        // Select all new BaseObjects.
        //
        SelectionList newSelectionList = new SelectionList();
        foreach (IBaseObject theObject in copies)
        {
          BaseObject baseObject = (BaseObject)theObject;

          newSelectionList.Add(new Selection(baseObject, 0));
        }
        this.SelectObjects(newSelectionList, true);

        // The pasted objects are left selected under a move tool; aborting the move removes the
        // selection.
        ToolMove.ToolMoveFlags tmFlags = ToolMove.ToolMoveFlags.RemoveSelectionOnAbort;
        if (withReferencePoint)
        {
          tmFlags |=
              ToolMove.ToolMoveFlags.WithReferencePoint |
              ToolMove.ToolMoveFlags.ShowOptionsControl;
        }
        ToolMove toolMove = new ToolMove(this, localActiveBaseFoil, tmFlags);
        view.Document.ToolStack.Push(toolMove, true);
      }
      catch (BaseUserException exc1)
      {
        MessageBox.Show(
          exc1.LocalizedUserMessage,
          ResourceHelper.GetString("strPaste"),
          MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      catch (Exception exc1)
      {
        string operationString = ResourceHelper.GetString("strPaste");
        string title = string.Format(
            ResourceHelper.GetString("strCopyCutPasteExceptionTitle"),
            operationString);
        string message = String.Format(
          ResourceHelper.GetString("strCopyCutPasteExceptionMsg"),
          operationString,
          exc1.Message,
          exc1.StackTrace);
        MessageBox.Show(message, title,
          MessageBoxButtons.OK,
          MessageBoxIcon.Error);
        Logging.Log(this, exc1);
      }
    }

    #endregion // Cut, Copy, Paste, Delete.

    #region View Updates.

    /// <summary>
    /// Updates all views of the Document.
    /// </summary>
    /// <param name="reason"></param>
    /// <param name="viewMap"></param>
    public virtual void UpdateAllViews(ViewUpdateReason reason, IViewMap viewMap)
    {
      foreach (ViewMan viewMan in this.viewManContainer)
      {
        viewMan.UpdateAllViews(reason, viewMap);
      }
    }
    #endregion // View Updates.


    #region Change ViewMans

    public virtual void AddViewMan(ViewMan viewMan)
    {
      if (viewMan != null)
      {
        this.viewManContainer.Add(viewMan);
      }
    }

    public virtual void RemoveViewMan(ViewMan viewMan)
    {
      if (viewMan != null)
      {
        this.viewManContainer.Remove(viewMan);
      }
    }

    public void ViewManInsert(BaseObject baseObject, bool updateOnly)
    {
      ViewManInsert(baseObject, updateOnly, null);
    }

    public void ViewManInsert(BaseObject baseObject, bool updateOnly, Type viewManType)
    {
      if (baseObject == null)
      {
        return;
      }

      if (baseObject.IsViewSpecific)
      {
        // A view-specific object outside a view foil loses its view-specific flag and is then
        // inserted into all view managers as a normal object.
        if (!(baseObject.Foil is BView))
        {
          // Viewspecific objects have to reside in viewfoils
          Logging.Log(baseObject, "Viewspecific objects have to reside in View-Foils!");
          baseObject.IsViewSpecific = false;
        }
        else
        {
          IView view = ((BView)baseObject.Foil).View;
          if (view != null && view.ViewMap != null)
          {
            ViewMan viewMan = view.ViewMap.ViewMan;
            if (viewMan != null)
            {
              viewMan.InsertRepresentation(baseObject);
              if (updateOnly)
              {
                viewMan.UpdateAllViews(ViewUpdateReason.InvalidateView, null);
              }
            }
          }
        }
      }

      // The flag is tested again because the block above may have cleared it.
      if (baseObject.IsViewSpecific)
      {
        return;
      }

      foreach (ViewMan viewMan in this.viewManContainer)
      {
        if (viewManType != null)
        {
          Type viewmanCore = viewMan.GetType();
          // With a type given, only view managers of that type or a subclass get the
          // representation.
          if (viewmanCore != viewManType
              && !viewmanCore.IsSubclassOf(viewManType))
          {
            continue;
          }
        }

        // Front view managers get no representation.
        if (viewMan is ViewManFrontView)
        {
          continue; // no front view generation for the time being
        }
        else
        {
          viewMan.InsertRepresentation(baseObject);
          if (updateOnly)
          {
            viewMan.UpdateAllViews(ViewUpdateReason.InvalidateView, null);
          }
        }
      }
    }

    public void ViewManRemove(BaseObject baseObject, bool updateOnly)
    {
      ViewManRemove(baseObject, updateOnly, null);
    }

    public void ViewManRemove(BaseObject baseObject, bool updateOnly, Type viewManType)
    {
      // remove all visualization objects from the views

      foreach (ViewMan viewMan in this.viewManContainer)
      {
        if (viewManType != null)
        {
          Type viewmanCore = viewMan.GetType();
          if (viewmanCore != viewManType
              && !viewmanCore.IsSubclassOf(viewManType))
          {
            continue;
          }
        }

        baseObject.RemoveRepresentation(viewMan, updateOnly);
      }
    }

    /// <summary>
    /// Disables all viewmans on this document.
    /// </summary>
    /// <param name="toggleBehavior"></param>
    public bool DisableAllViewMans(ViewManEnableToggleFlags toggleBehavior)
    {
      // Only the first of nested disable calls does the work and returns true; inner calls return
      // false, so only the outermost caller re-enables in its finally block.
      if (this.viewMansEnabled)
      {
        this.viewMansEnabled = false;
        this.viewMansToggleBehavior = toggleBehavior;
        ushort flags = (ushort)this.viewMansToggleBehavior;

        // Bit 1 of the toggle flags selects immediate disabling; for example flags 0b10 or 0b11
        // give true, flags 0b01 give false.
        bool disableImmediately =
          ((ushort)(1 << 1)) == ((flags) & ((ushort)(1 << 1)));

        foreach (ViewMan viewMan in this.viewManContainer)
        {
          viewMan.Disable(disableImmediately);
        }

        return true;
      }

      return false;
    }

    /// <summary>
    /// Enables all viewmans on this document.
    /// </summary>
    public void EnableAllViewMans(bool immediateUpdate)
    {
      // Enabling while already enabled does nothing, which keeps nested callers from enabling too
      // early.
      if (!this.viewMansEnabled)
      {
        foreach (ViewMan viewMan in this.viewManContainer)
        {
          viewMan.Enable(immediateUpdate);
        }

        // The stored behaviour is reset so the next disable call sets it anew.
        this.viewMansToggleBehavior = ViewManEnableToggleFlags.None;
        
        this.viewMansEnabled = true;
      }
    }

    #endregion // Change ViewMans

    #region View Related
    
    /// <summary>
    /// Discards the first view in the collection of views with the given ViewParams, sets the
    /// destroyed view to NULL.
    /// For each BaseObject in the local copy of foils which references the given view
    /// its view is set to null. The specified view remains valid and can be destroyed by the caller afterwards.
    /// </summary>
    /// <param name="view"></param>
    public void RemoveView(IView view)
    {
      foreach (IBaseObject baseObject in this.docGroup.BaseObjectList)
      {
        BView tmpFoil = (baseObject as BFoil) as BView;
        if (tmpFoil != null)
        {
          if (tmpFoil.View == view)
          {
            // Only the first view foil of the view is removed; breaking out also avoids changing
            // the list further while it is enumerated.
            this.docGroup.BaseObjectList.Remove(tmpFoil);
            break;
          }
        }
      }

      // remove view from list
      this.Views.Remove(view);
    }

    #endregion // View Related

    #region Selecting and deselecting BaseObjects

    public void SelectObject(BaseObject baseObject, bool deselectCurrent)
    {
      SelectionList selectionList = new SelectionList();
      selectionList.Add(new Selection(baseObject, 0));
      this.SelectObjects(selectionList, deselectCurrent);
    }

    /// <summary>
    /// Selects all objects of the given list and optionally deselects all currently selcted objects.
    /// </summary>
    /// <param name="selectionList"></param>
    /// <param name="deselectCurrent"></param>
    public void SelectObjects(SelectionList selectionList, bool deselectCurrent)
    {
      // trigger event
      //
      if (SelectedObjectsChanging != null)
      {
        SelectedObjectsChanging(this, selectionList);
      }

      BaseObjectCollList objectsList1 = new BaseObjectCollList();
      BaseObjectCollList objectsList2 = new BaseObjectCollList();

      if (deselectCurrent)
      {
        objectsList1.AddRange(this.selectedObjects);
        this.selectedObjects.Clear();
      }

      if (selectionList != null && selectionList.Count > 0)
      {
        // With an empty selection every listed object is selected; otherwise each listed object is
        // toggled.
        if (this.selectedObjects.Count == 0)
        {
          foreach (Selection selection in selectionList)
          {
            BaseObject baseObject = selection.SelectedObject;

            // Selecting a grouped object selects its whole group, so groups are always selected or
            // deselected as a unit.
            if (baseObject is BGroup || baseObject.Group != null)
            {
              BGroup selGroup = baseObject as BGroup;
              if (selGroup == null)
              {
                selGroup = baseObject.Group;
              }

              if (selGroup != null)
              {
                // Objects in objectsList1 are deselected and objectsList2 selected; they are the
                // lists handed to the view managers below.
                SelectGroup(
                  selGroup, this.selectedObjects, objectsList2, objectsList1, false);
              }
            }
            else
            {
              baseObject.IsSelected = true;
              this.selectedObjects.Add(baseObject);
              objectsList2.Add(baseObject);
            }
          }
        }
        else
        {
          foreach (Selection selection in selectionList)
          {
            BaseObject baseObject = selection.SelectedObject;

            if (baseObject is BGroup || baseObject.Group != null)
            {
              BGroup selGroup = baseObject as BGroup;
              if (selGroup == null)
              {
                selGroup = baseObject.Group;
              }

              if (selGroup != null)
              {
                SelectGroup(
                  selGroup, this.selectedObjects, objectsList2, objectsList1, true);
              }
            }
            else
            {
              if (this.selectedObjects.Contains(baseObject))
              {
                this.selectedObjects.Remove(baseObject);
                baseObject.IsSelected = false;
                objectsList1.Add(baseObject);
              }
              else
              {
                this.selectedObjects.Add(baseObject);
                baseObject.IsSelected = true;
                objectsList2.Add(baseObject);
              }
            }
          }
        }
      }

      bool repaintRequired = false;
      foreach (IBaseObject o in objectsList2)
      {
        BLineObject f = o as BLineObject;
        // A repaint of the active view is needed only for line objects with a symbol taller than
        // 0.9 that ask for a forced redraw.
        if ((f != null ? f.LineProps.Symbol : null) != null && f.LineProps.SymbolDimensions.y > 0.9 && f.ReforceRedraw)
        {
          repaintRequired = true;
          break;
        }
      }

      if (!repaintRequired)
      {
        foreach (IBaseObject o in objectsList1)
        {
          BLineObject f = o as BLineObject;
          if ((f != null ? f.LineProps.Symbol : null) != null && f.LineProps.SymbolDimensions.y > 0.9 && f.ReforceRedraw)
          {
            repaintRequired = true;
            break;
          }
        }
      }

      if (objectsList2.Count > 0 || objectsList1.Count > 0)
      {
        SelectObjectEventArgs eventArgs;

        if (selectionList != null)
        {
          eventArgs = new SelectObjectEventArgs(selectionList.BangPoint, selectionList.ViewMap);
        }
        else
        {
          eventArgs = new SelectObjectEventArgs(null, null);
        }

        ViewManEnableToggleFlags viewmanToggleFlags = ViewMan.DefaultViewManUpdateFlags;
        // When exactly one object is selected or deselected, that object's own update flags are
        // used instead of the defaults.
        if (objectsList2.Count == 1 && objectsList1.Count == 0)
        {
          viewmanToggleFlags = objectsList2[0].ViewManUpdateFlags;
        }
        if (objectsList2.Count == 0 && objectsList1.Count == 1)
        {
          viewmanToggleFlags = objectsList1[0].ViewManUpdateFlags;
        }

        // View managers are held disabled while all representations change, and re-enabled in the
        // finally block only if this call disabled them.
        bool viewmansDisabled = this.DisableAllViewMans(viewmanToggleFlags);

        try
        {
          // search all ViewMans for possible representation from list objectsList1,
          // deselect those representations
          //
          foreach (IBaseObject theObject in objectsList1)
          {
            BaseObject baseObject = (BaseObject)theObject;

            // trigger event, deselecting single base object
            //
            if (DeselectingBaseObject != null)
            {
              eventArgs.BaseObject = baseObject;
              DeselectingBaseObject(this, eventArgs);
            }

            foreach (ViewMan viewMan in this.viewManContainer)
            {
              // when the base object was deselected, call the deselect-method
              // of viewMan
              baseObject.Deselect(viewMan);
            }
          }

          // search all views for possible representation from list objectsList2,
          // select the found representations
          //
          foreach (IBaseObject theObject in objectsList2)
          {
            BaseObject baseObject = (BaseObject)theObject;

            // trigger event, selecting single base object
            //
            if (SelectingBaseObject != null)
            {
              eventArgs.BaseObject = baseObject;
              SelectingBaseObject(this, eventArgs);
            }

            foreach (ViewMan viewMan in this.viewManContainer)
            {
              // A view-specific object is only selected in the view manager of its own view.
              BView baseObjectFoil = baseObject.objectFoil as BView;
              if (baseObjectFoil != null
                  && baseObject.IsViewSpecific
                  && baseObjectFoil.View.ViewMap.ViewMan != viewMan)
              {
                continue;
              }

              baseObject.Select(viewMan);
            }
          }

          // Trigger document view update event.
          Application.MDIParent.UpdateModificationHowButtons(true);

          // trigger global viewmodel update event
          if (SelectedObjectsChanged != null)
          {
            SelectedObjectsChanged(new DocumentEventArgs(this));
          }
        }
        finally
        {
          if (viewmansDisabled)
          {
            this.EnableAllViewMans(true);
          }
        }
      }

      // The redraw happens after the view managers are enabled again so it shows the final
      // selection.
      if (repaintRequired)
      {
        IView view = Application.ActiveView;
        if (view != null && view.ViewMap != null)
        {
          view.ViewMap.UpdateView(ViewUpdateReason.RedrawAllObjects, null);
        }
      }
    }

    /// <summary>
    /// Gets a collection which indicates which of the given modification 
    /// methods are supported by all selected BaseObjects.
    /// </summary>
    /// <returns></returns>
    public Modifications GetSelectedObjectsModifications()
    {
      // Assume all modifications are possible within selection and decline
      // disallowed modifications by examining each BaseObject in the current 
      // selection.
      //
      Modifications allowedModifications =
          Modifications.Delete |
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

      if (this.selectedObjects.Count > 0)
      {
        bool only2dObjs = true;
        // Examine each BaseObject in the current selection.
        //
        foreach (IBaseObject theObject in this.selectedObjects)
        {
          BaseObject baseObject = (BaseObject)theObject;

          // Every modification flag an object rejects is cleared, so the result is the set allowed
          // by all selected objects.
          foreach (Modifications mod in System.Enum.GetValues(typeof(Modifications)))
          {
            if (!baseObject.IsMutableBy(mod))
            {
              allowedModifications &= ~mod;
            }
          }

          if (!(baseObject is IGrapics2DElement))
          {
            only2dObjs = false;
          }
        }

        // Rotation in the view plane is offered only if every selected object is a 2D graphics
        // element.
        if (only2dObjs)
        {
          allowedModifications |=
            Modifications.RotateInViewPlane;
        }

        return allowedModifications;
      }

      // With nothing selected no modification is allowed.
      return 0;
    }

    /// <summary>
    /// Deletes all selected BaseObjects from the document and all viewMans.
    /// </summary>
    public void DeleteSelectedObjects()
    {
      // Section objects are collected separately because deleting them may need user confirmation.
      BaseObjectCollList undeletedSectionObjects = null;

      BaseObjectCollList objectsToDelete = new BaseObjectCollList();
      // Determine if all currently selected BaseObjects are mutable by 
      // Modifications.Delete and if so, prepare the ToolStackArgs object for
      // sending event.
      //
      foreach (IBaseObject theObject in this.selectedObjects)
      {
        BaseObject baseObject = (BaseObject)theObject;

        if (baseObject.IsMutableBy(Modifications.Delete))
        {
          objectsToDelete.Add(baseObject);

          if (baseObject is BSection)
          {
            if (undeletedSectionObjects == null)
            {
              undeletedSectionObjects = new BaseObjectCollList(4);
            }
            undeletedSectionObjects.Add(baseObject);
          }

          // Do not modify the list of currently selected objects. This is done
          // by the ReInsert() method which finally re-inserts all removed objects.
        }
      }

      if (objectsToDelete.Count == 0)
      {
        return;
      }
      
      if (undeletedSectionObjects != null
        && undeletedSectionObjects.Count > 0)
      {
        bool doDeleteSecs = false;
        // Sections are only deleted if some view is not a section view; with only section views
        // open they stay in the document.
        foreach (IView view in this.docViewList)
        {
          if (view.ViewMap != null && view.ViewMap.ViewMan != null &&
            !(view.ViewMap.ViewMan is ViewManSection))
          {
            doDeleteSecs = true;
            break;
          }
        }

        if (!doDeleteSecs)
        {
          foreach (IBaseObject theObject in undeletedSectionObjects)
          {
            objectsToDelete.Remove(theObject);
          }

          if (objectsToDelete.Count == 0)
          {
            return;
          }
        }

        // The user may cancel the whole delete when sections are among the objects.
        if (undeletedSectionObjects.Count > 0 && MessageBox.Show(
          ResourceHelper.GetString("msgDeleteSectionText"),
          ResourceHelper.GetString("msgDeleteSectionTitle"),
          MessageBoxButtons.YesNo,
          MessageBoxIcon.Question)
          == DialogResult.No)
        {
          return;
        }
      }


      string undoText = null;
      if (objectsToDelete.Count > 1)
      {
        undoText = ResourceHelper.GetString("strAllSelectedObjects");
      }
      else
      {
        // A single object names the undo entry by its type; several objects use a generic text.
        BaseObject baseObject = objectsToDelete[0] as BaseObject;
        if (baseObject != null)
        {
          undoText = baseObject.GetTypeName(TypeNameCase.Singular);
        }
      }

      bool viewmansDisabled = this.DisableAllViewMans(objectsToDelete.ViewManUpdateFlags);

      try
      {
        // Fire RemovingObjects-event and prepare arguments
        //
        RemoveObjectsEventArgs eventArgs =
          new RemoveObjectsEventArgs(this, objectsToDelete, false, false,
          RemoveObjectsEventArgs.RemoveType.Delete);
        this.FireObjectsRemovingEvent(eventArgs);

        // A handler of the removing event can cancel the delete before any undo entry is opened.
        if (eventArgs.CancelEventArgs.Cancel)
        {
          return;
        }
        // Re-set objectsToDelete if arguments should be different
        if (eventArgs.ResultList1 != null)
        {
          objectsToDelete.Clear();
          objectsToDelete.AddRange(eventArgs.ResultList1);
        }
        // Re-set undoText if arguments should be different.
        if (objectsToDelete.Count == 0)
        {
          if (eventArgs.ResultList2 != null && eventArgs.ResultList2.Count == 1)
          {
            BaseObject baseObject = eventArgs.ResultList2[0] as BaseObject;
            if (baseObject != null)
            {
              undoText = baseObject.GetTypeName(TypeNameCase.Singular);
            }
          }
          else
          {
            undoText = ResourceHelper.GetString("strAllSelectedObjects");
          }
        }

        this.docUndoManager.OpenEntry(UndoManager.UndoType.Deleted, undoText);

        foreach (IBaseObject theObject in objectsToDelete)
        {
          BaseObject baseObject = (BaseObject)theObject;

          // Initialize removal of BaseObject.
          baseObject.InitializeRemove();

          // Mark the parent (if present) as modified (for SaveObject).
          BFoil parentFoil = baseObject.Foil;
          if (parentFoil != null)
          {
            parentFoil.Modified = true;
          }

          baseObject.IsSelected = false;
          // The object is removed from its foil before being recorded in the undo entry and before
          // its representations are removed.
          this.BaseListRemove(baseObject);
          this.DocUndoManager.AddElement(baseObject);

          // remove all Visualization objects from the views
          this.ViewManRemove(baseObject, false);

          // notify undo buffer
          BaseObjectEventArgs eventArgs1 =
            new BaseObjectEventArgs(
            baseObject,
            BaseObjectEventDescription.ObjectDocRemoved,
            this);

          this.IssueObjectModifiedEvent(eventArgs1);

          // The selection is updated here because the object must leave the selection once it is
          // out of the document.
          this.selectedObjects.Remove(baseObject);

          // Finalize 'dirty foil removement' operation.
          baseObject.FinalizeRemove(parentFoil);
        }

        // Fire ObjectsRemovedEvent
        //
        this.FireObjectsRemovedEvent(eventArgs);

        docUndoManager.CloseEntry();
      }
      finally
      {
        // Selection mode is restored even if the delete failed or was cancelled.
        Application.MDIParent.SetSelectionMode(true);
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    /// <summary>
    /// Implements the selecting and deselecting a list of BaseObjects
    /// belonging to a group.
    /// </summary>
    /// <param name="selGroup">The BaseGroup to select/deselect</param>
    /// <param name="selectedObjects">Brivelin.CyCore.Collections.BaseObjectCollList that are already in the list
    /// of all selected objects (this.selectedObjects).</param>
    /// <param name="selObjectsList">List of selected or deselected objects.</param>
    /// <param name="deselObjectsList">List of deselected objects currently
    /// selected.</param>
    /// <param name="reverseSelect">
    /// Specifies, if the method should work like a toggling deselector. When false,
    /// all objects of the group are selected. If true, objects which are already
    /// selected will be deselected and the other way around.
    /// </param>
    private static void SelectGroup(
        BGroup selGroup,
        BaseObjectCollList selectedObjects,
        BaseObjectCollList selObjectsList,
        BaseObjectCollList deselObjectsList,
        bool reverseSelect
        )
    {
      foreach (IBaseObject baseObj in selGroup.BaseObjectList)
      {
        if (baseObj is BGroup)
        {
          // Nested groups are selected recursively; the nested group itself is then also handled
          // as a member below.
          SelectGroup(baseObj as BGroup, selectedObjects, selObjectsList, deselObjectsList, reverseSelect);
        }

        if (reverseSelect)
        {
          if (selectedObjects.Contains(baseObj))
          {
            selectedObjects.Remove(baseObj);
            baseObj.IsSelected = false;
            // An object already listed as selected in this pass is not also listed as deselected.
            if (!selObjectsList.Contains(baseObj))
            {
              deselObjectsList.Add(baseObj);
            }
          }
          else
          {
            selectedObjects.Add(baseObj);
            baseObj.IsSelected = true;

            if (!selObjectsList.Contains(baseObj))
            {
              selObjectsList.Add(baseObj);
            }
          }
        }
        else
        {
          baseObj.IsSelected = true;
          if (!selectedObjects.Contains(baseObj))
          {
            selectedObjects.Add(baseObj);
          }
          if (!selObjectsList.Contains(baseObj))
          {
            selObjectsList.Add(baseObj);
          }
        }
      }
    }

  #endregion // Selecting and deselecting BaseObjects

    #region Grouping

    public void GroupObjects(BFoil foil, BaseObjectCollList objectsToGroup, bool selectGroup, UndoMode undoMode)
    {
      // Fewer than two objects make no group.
      if (foil == null || objectsToGroup.Count < 2)
      {
        return;
      }

      bool viewmansDisabled = this.DisableAllViewMans(objectsToGroup.ViewManUpdateFlags);

      try
      {
        // create new group
        BGroup group = new BGroup(this, true);

        // add objects
        foreach (IBaseObject theObject in objectsToGroup)
        {
          BaseObject baseObject = theObject as BaseObject;
          if (baseObject != null)
          {
            group.AddBaseObject(baseObject);
          }
        }

        // The undo entry is opened after the objects are added to the group but before the group
        // is inserted, so the entry records the insertion.
        if (undoMode == UndoMode.CreateItem)
        {
          this.docUndoManager.OpenEntry(UndoManager.UndoType.GroupObjects, ResourceHelper.GetString("strGroupObjects"));
        }

        // add group
        this.Insert(group, foil, undoMode);

        if (selectGroup)
        {
          this.SelectObject(group, true);
        }

        if (undoMode == UndoMode.CreateItem)
        {
          this.docUndoManager.CloseEntry();
        }
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    public void GroupSelectedObjects(IView activeView)
    {
      if (activeView == null || this.selectedObjects.Count < 2)
      {
        return;
      }

      // collect all base objects of selection
      BaseObjectCollList objectsToGroup = new BaseObjectCollList();
      foreach (IBaseObject theObject in this.selectedObjects)
      {
        // A grouped object is represented by its group, so existing groups are nested instead of
        // split.
        BGroup group = theObject.Group;
        if (group == null)
        {
          if (!objectsToGroup.Contains(theObject))
          {
            objectsToGroup.Add(theObject);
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

      this.GroupObjects(activeView.ActiveFoil, objectsToGroup, true, UndoMode.CreateItem);
    }

    public void UngroupObjects(BGroup group, bool selectObjects, UndoMode undoMode)
    {
      if (group == null)
      {
        return;
      }

      bool viewmansDisabled = this.DisableAllViewMans(ViewMan.DefaultViewManUpdateFlags);

      try
      {
        // remember objects

        BaseObjectCollList objectsToDelete = new BaseObjectCollList();
        SelectionList objectsToSelect = new SelectionList();
        foreach (IBaseObject baseObject in group.BaseObjectList)
        {
          if (!objectsToSelect.Contains(baseObject))
          {
            BaseObject bObj = baseObject as BaseObject;
            if (bObj != null)
            {
              // The members' group link is cleared before the group is removed so they are not
              // removed with it.
              bObj.objectGroup = null;
              objectsToSelect.Add(new Selection(baseObject as BaseObject, 0));
            }
          }
          // The group is the only entry in the list; the check keeps it from being added once per
          // member.
          if (!objectsToDelete.Contains(group))
          {
            objectsToDelete.Add(group);
          }
        }

        // remove group and its objects
        this.Remove(objectsToDelete, undoMode, UndoManager.UndoType.UngroupObjects, ResourceHelper.GetString("strUngroupObjects"), false);

        // re-activate view representations
        foreach (Selection toSelect in objectsToSelect)
        {
          // The members get their representations again after the group removal took them out of
          // the views.
          if (toSelect.SelectedObject != null)
          {
            this.ViewManInsert(toSelect.SelectedObject, false);
          }
        }

        if (selectObjects)
        {
          this.SelectObjects(objectsToSelect, true);
        }
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    public void UngroupSelectedObjects(IView activeView)
    {
      if (activeView == null || this.selectedObjects.Count < 1)
      {
        return;
      }

      // use group of first selected object
      BGroup group = this.selectedObjects[0].Group;
      UngroupObjects(group, true, UndoMode.CreateItem);
    }

    #endregion // Grouping

    #region Insert/Remove/Update BaseObjects

    /// <summary>
    /// Inserts the specified baseObject with relative tameIndex into the
    /// items collection of the specified foil.
    /// </summary>
    /// <param name="baseObject">BaseObject to insert.</param>
    /// <param name="foil">BaseFoil to contain the BaseObject.</param>
    /// <param name="undoMode"></param>
    /// <param name="reactive">Flag indicating if this insertion is a reactive step.</param>
    public void Insert(BaseObject baseObject, BFoil foil, UndoMode undoMode, bool reactive, bool sendEvents)
    {
      if (baseObject == null)
      {
        throw new BaseArgumentNullException("baseObject");
      }
      // Insert steps: inserting event, object initialize, add to foil, representations, undo
      // record, modified event, inserted event, object finalize; the finalize runs last so the
      // object sees itself fully inserted.
      bool viewmansDisabled = this.DisableAllViewMans(baseObject.ViewManUpdateFlags);

      try
      {
        BaseObjectCollList objectsToInsert = new BaseObjectCollList(1);
        objectsToInsert.Add(baseObject);
        InsertObjectsEventArgs eventArgs = new InsertObjectsEventArgs(this, objectsToInsert, false, false);
        if (sendEvents)
        {
          FireObjectsInsertingEvent(eventArgs);
        }

        // Initialize insertion of base object.
        baseObject.InitializeInsert(sendEvents);

        this.BaseListInsert(baseObject, foil);

        if (foil != null)
        {
          foil.Modified = true;
        }

        this.ViewManInsert(baseObject, false);

        if (undoMode == UndoMode.CreateItem)
        {
          // The object is recorded only if an undo entry is open; otherwise the insertion is not
          // undoable.
          if (this.docUndoManager.CurrentEntry != null)
          {
            this.DocUndoManager.AddElement(baseObject);
          }
        }

        if (sendEvents)
        {
          BaseObjectEventArgs args = new BaseObjectEventArgs(
            baseObject,
            BaseObjectEventDescription.ObjectDocInserted,
            this);
          args.Reactive = reactive;
          this.IssueObjectModifiedEvent(args);
        }

        if (sendEvents)
        {
          this.FireObjectsInsertedEvent(eventArgs);
        }

        // Finalize insertion of base object.
        baseObject.FinalizeInsert(sendEvents);
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    /// <summary>
    /// Inserts the specified baseObject with relative tameIndex into the
    /// items collection of the specified foil.
    /// </summary>
    /// <param name="baseObject">BaseObject to insert.</param>
    /// <param name="foil">BaseFoil to contain the BaseObject.</param>
    /// <param name="undoMode"></param>
    /// <param name="reactive">Flag indicating if this insertion is a reactive step.</param>
    public void Insert(BaseObject baseObject, BFoil foil, UndoMode undoMode, bool reactive)
    {
      this.Insert(baseObject, foil, undoMode, reactive, true);
    }

    /// <summary>
    /// Inserts the specified baseObject with relative tameIndex into the
    /// items collection of the specified foil.
    /// </summary>
    /// <param name="baseObject">BaseObject to insert.</param>
    /// <param name="foil">BaseFoil to contain the BaseObject.</param>
    /// <param name="undoMode"></param>
    public void Insert(BaseObject baseObject, BFoil foil, UndoMode undoMode)
    {
      this.Insert(baseObject, foil, undoMode, false);
    }

    /// <summary>
    /// Inserts the specified baseObject into the items collection of the specified foil.
    /// Use this overload only when there is no other insert-operation in process.
    /// If there is already another insert-operation in process, use Insert(BaseObject, undoIndex,
    /// BFoil, UndoMode) instead.
    /// </summary>
    /// <param name="baseObject">BaseObject to insert.</param>
    /// <param name="foil">BaseFoil to contain the BaseObject.</param>
    /// <param name="undoText"></param>
    public void Insert(BaseObject baseObject, BFoil foil, string undoText)
    {
      // A missing undo text falls back to the object's type name.
      if (undoText == null || undoText.Length == 0)
      {
        undoText = baseObject.GetTypeName(TypeNameCase.Singular);
      }

      this.docUndoManager.OpenEntry(UndoManager.UndoType.Inserted, undoText);

      this.Insert(baseObject, foil, UndoMode.CreateItem);

      this.docUndoManager.CloseEntry();
    }

    /// <summary>
    /// Inserts the specified baseObject into the items collection of the specified foil.
    /// Use this overload only when there is no other insert-operation in process.
    /// If there is already another insert-operation in process, use Insert(BaseObject, undoIndex,
    /// BFoil, UndoMode) instead.
    /// </summary>
    /// <param name="baseObject">BaseObject to insert.</param>
    /// <param name="foil">BaseFoil to contain the BaseObject.</param>
    public void Insert(BaseObject baseObject, BFoil foil)
    {
      this.Insert(baseObject, foil, String.Empty);
    }

    /// <summary>
    /// Inserts the objects of the given list into the specified Foil.
    /// </summary>
    public void Insert(BaseObjectCollList baseObjectList, BFoil foil, UndoMode undoMode)
    {
      this.Insert(baseObjectList, foil, undoMode, false);
    }

    /// <summary>
    /// Inserts the objects of the given list into the specified Foil.
    /// </summary>
    /// <param name="singleEventOnly">
    /// When true, no FinalizeParent- and ReinitializeParent-methods are called for
    /// the parent Foil (To be called explicitly after the last Child is added, to
    /// prevent time-intensive re-calculations for every added child.
    /// </param>
    public void Insert(BaseObjectCollList baseObjectList, BFoil foil, UndoMode undoMode, bool singleEventOnly)
    {
      if (baseObjectList == null || baseObjectList.Count == 0)
      {
        return;
      }

      bool viewmansDisabled = this.DisableAllViewMans(baseObjectList.ViewManUpdateFlags);

      try
      {
        InsertObjectsEventArgs eventArgs = new InsertObjectsEventArgs(this, baseObjectList, false, false);
        FireObjectsInsertingEvent(eventArgs);

        // Initialize insert operation for undo support.
        FoilUpdateResult initializeResult = foil.InitializeInsert(baseObjectList);

        // Need to do that here because some base objects might be dependend on
        // invalidated objects to be in the doc base list again
        // Add insertion objects to doc
        foreach (IBaseObject theObject in baseObjectList)
        {
          BaseObject baseObject = (BaseObject)theObject;

          this.BaseListInsert(baseObject, foil);
        }

        if (foil != null)
        {
          foil.Modified = true;
        }

        // Normally the foil finalizes all objects at once; with singleEventOnly each object is
        // finalized, recorded and shown individually.
        if (!singleEventOnly)
        {
          foil.FinalizeInsert(baseObjectList, undoMode, initializeResult);
        }
        else
        {
          foreach (IBaseObject theObject in baseObjectList)
          {
            BaseObject baseObject = (BaseObject)theObject;

            baseObject.FinalizeInsert();

            if (undoMode == UndoMode.CreateItem)
            {
              if (this.docUndoManager.CurrentEntry != null)
              {
                this.DocUndoManager.AddElement(baseObject);
              }
            }

            this.ViewManInsert(baseObject, false);
          }
        }

        FireObjectsInsertedEvent(eventArgs);
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    /// <summary>
    /// Inserts the specified baseObjectList into the items collection of the specified foil.
    /// Use this overload only when there is no other insert-operation in process.
    /// If there is already another insert-operation in process, use Insert(BaseObjectList, undoIndexList,
    /// BFoil, UndoMode) instead.
    /// </summary>
    /// <param name="baseObjectList">BaseObjects to insert.</param>
    /// <param name="foil">BaseFoil to contain the BaseObjects.</param>
    public void Insert(BaseObjectCollList baseObjectList, BFoil foil, string undoText)
    {
      this.docUndoManager.OpenEntry(UndoManager.UndoType.Inserted, undoText);

      this.Insert(baseObjectList, foil, UndoMode.CreateItem);

      this.docUndoManager.CloseEntry();
    }

    /// <summary>
    /// Insert a BaseObject to a foil, after undo and with ignore of any referances.
    /// </summary>
    /// <param name="baseObject"></param>
    /// <param name="foil"></param>
    public void UndoInsert(BaseObject baseObject, BFoil foil)
    {
      bool viewmansDisabled = this.DisableAllViewMans(baseObject.ViewManUpdateFlags);

      try
      {
        // Initialize insertion of base object.
        baseObject.InitializeInsert();

        BaseObjectCollList objectsToInsert = new BaseObjectCollList();
        objectsToInsert.Add(baseObject);
        // The arguments are marked as undo operations so handlers can tell them from user inserts.
        InsertObjectsEventArgs eventArgs = new InsertObjectsEventArgs(this, objectsToInsert, true, true);
        FireObjectsInsertingEvent(eventArgs);

        this.BaseListInsert(baseObject, foil);

        if (foil != null)
        {
          foil.Modified = true;
        }

        this.ViewManInsert(baseObject, false);

        BaseObjectEventArgs args = new BaseObjectEventArgs(
          baseObject, BaseObjectEventDescription.ObjectUndoInserted, this);
        this.IssueObjectModifiedEvent(args);

        FireObjectsInsertedEvent(eventArgs);

        // Finalize insertion of base object.
        baseObject.FinalizeInsert();
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    /// <summary>
    /// Use this method when you want to exclusively insert the BaseObject into 
    /// the view it belongs to (useful e.g. for dimensions).
    /// </summary>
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

      BView foil = viewMap.ViewFoil;

      if (foil == null)
      {
        throw new BaseArgumentException("The given viewmap has no valid viewfoil (IViewMap.ViewFoil).", "viewMap");
      }

      ViewMan viewMan = viewMap.ViewMan;
      if (viewMan == null)
      {
        throw new BaseArgumentException("The given viewmap has no valid viewmanager (IViewMap.ViewMan).", "viewMap");
      }

      bool viewmansDisabled = this.DisableAllViewMans(baseObject.ViewManUpdateFlags);

      try
      {
        // Objects inserted exclusively are always view-specific and get a representation only in
        // this view manager.
        baseObject.IsViewSpecific = true;

        // Initialize insertion of base object.
        baseObject.InitializeInsert(true);

        this.BaseListInsert(baseObject, foil);

        foil.Modified = true;

        viewMan.InsertRepresentation(baseObject);

        if (undoMode == UndoMode.CreateItem)
        {
          if (this.docUndoManager.CurrentEntry != null)
          {
            this.DocUndoManager.AddElement(baseObject);
          }
        }

        BaseObjectEventArgs args =
          new BaseObjectEventArgs(baseObject, BaseObjectEventDescription.ObjectDocInserted, this);
        this.IssueObjectModifiedEvent(args);

        // Finalize insertion of base object.
        baseObject.FinalizeInsert(true);
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    /// <summary>
    /// Use this method when you want to exclusively insert the BaseObject into 
    /// the view it belongs to (useful e.g. for dimensions).
    /// </summary>
    public void InsertExclusively(BaseObject baseObject, IViewMap viewMap, string undoText)
    {
      this.docUndoManager.OpenEntry(UndoManager.UndoType.Inserted, undoText);

      this.InsertExclusively(baseObject, viewMap, UndoMode.CreateItem);

      this.docUndoManager.CloseEntry();
    }

    /// <summary>
    /// Use this method when you want to exclusively insert the BaseObjects into 
    /// the view it belongs to (useful e.g. for dimensions).
    /// </summary>
    public void InsertExclusively(BaseObjectCollList baseObjectList, IViewMap viewMap, UndoMode undoMode)
    {
      // Note that this overload always passes UndoMode.CreateItem regardless of the given mode.
      this.InsertExclusively(baseObjectList, viewMap, UndoMode.CreateItem, false);
    }

    public void InsertExclusively(BaseObjectCollList baseObjectList, IViewMap viewMap,
      UndoMode undoMode, bool singleEventOnly)
    {
      if (baseObjectList == null)
      {
        throw new BaseArgumentNullException("baseObjectList");
      }

      if (viewMap == null)
      {
        throw new BaseArgumentNullException("viewMap");
      }

      BView foil = viewMap.ViewFoil;

      if (foil == null)
      {
        throw new BaseArgumentException("The given viewmap has no valid viewfoil (IViewMap.ViewFoil).", "viewMap");
      }

      ViewMan viewMan = viewMap.ViewMan;
      if (viewMan == null)
      {
        throw new BaseArgumentException("The given viewmap has no valid viewmanager (IViewMap.ViewMan).", "viewMap");
      }

      bool viewmansDisabled = this.DisableAllViewMans(baseObjectList.ViewManUpdateFlags);

      try
      {
        InsertObjectsEventArgs eventArgs = new InsertObjectsEventArgs(this, baseObjectList, false, false);
        FireObjectsInsertingEvent(eventArgs);

        foreach (IBaseObject theObject in baseObjectList)
        {
          BaseObject baseObject = (BaseObject)theObject;
          baseObject.IsViewSpecific = true;

          // Initialize insertion of base object.
          baseObject.InitializeInsert();

          this.BaseListInsert(baseObject, foil);
        }

        foil.Modified = true;

        foreach (IBaseObject theObject in baseObjectList)
        {
          BaseObject baseObject = (BaseObject)theObject;
          if (!singleEventOnly)
          {
            BaseObjectEventArgs args =
              new BaseObjectEventArgs(
              baseObject, BaseObjectEventDescription.ObjectDocInserted, this);
            this.IssueObjectModifiedEvent(args);
          }

          // Finalize insertion of base object.
          baseObject.FinalizeInsert();

          if (undoMode == UndoMode.CreateItem)
          {
            if (this.docUndoManager.CurrentEntry != null)
            {
              this.DocUndoManager.AddElement(baseObject);
            }
          }

          viewMan.InsertRepresentation(baseObject);
        }

        FireObjectsInsertedEvent(eventArgs);
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    /// <summary>
    /// Use this method when you want to exclusively insert the BaseObjects into 
    /// the view it belongs to (useful e.g. for dimensions).
    /// </summary>
    public void InsertExclusively(BaseObjectCollList baseObjectList, IViewMap viewMap,
      string undoText)
    {
      this.docUndoManager.OpenEntry(UndoManager.UndoType.Inserted, undoText);

      this.InsertExclusively(baseObjectList, viewMap, UndoMode.CreateItem);

      this.docUndoManager.CloseEntry();
    }

    /// <summary>
    /// Inserts the given BaseObject (usually reactive)
    /// into the internal foil of the document
    /// </summary>
    public void InsertInternally(BaseObject baseObject, UndoMode undoMode)
    {
      BFoilInternal foil = this.FoilInternal;

      this.Insert(baseObject, foil, undoMode);
    }

    /// <summary>
    /// Inserts the given BaseObject (usually reactive)
    /// into the internal foil of the document
    /// </summary>
    public void InsertInternally(BaseObject baseObject, string undoText)
    {
      this.docUndoManager.OpenEntry(UndoManager.UndoType.Inserted, undoText);

      this.InsertInternally(baseObject, UndoMode.CreateItem);

      this.docUndoManager.CloseEntry();
    }

    public void Remove(BaseObject baseObject, UndoMode undoMode, bool reactive, bool sendEvents)
    {
      bool viewmansDisabled = this.DisableAllViewMans(baseObject.ViewManUpdateFlags);

      try
      {
        // The object is initialized for removal before the removing event so handlers see it
        // prepared.
        baseObject.InitializeRemove(sendEvents);

        BaseObjectCollList objectsToDelete = new BaseObjectCollList(1);
        objectsToDelete.Add(baseObject);
        RemoveObjectsEventArgs eventArgs = new RemoveObjectsEventArgs(this, objectsToDelete, reactive, false);
        if (sendEvents)
        {
          this.FireObjectsRemovingEvent(eventArgs);
        }

        BFoil parent = baseObject.Foil;
        if (parent != null)
        {
          parent.Modified = true;
        }

        baseObject.IsSelected = false;
        this.BaseListRemove(baseObject);

        // The object is recorded after it leaves its foil and before its representations are
        // removed.
        if (undoMode == UndoMode.CreateItem)
        {
          if (this.DocUndoManager.CurrentEntry != null)
          {
            this.DocUndoManager.AddElement(baseObject);
          }
        }

        // remove all Visualization objects from the views
        this.ViewManRemove(baseObject, false);

        if (sendEvents)
        {
          BaseObjectEventArgs args = new BaseObjectEventArgs(
            baseObject,
            BaseObjectEventDescription.ObjectDocRemoved,
            this,
            reactive);
          this.IssueObjectModifiedEvent(args);

          this.FireObjectsRemovedEvent(eventArgs);
        }

        // Finalize removal of BaseObject.
        baseObject.FinalizeRemove(parent);
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    /// <summary>
    /// Deletes the given object from the document and visualization manager doc,
    /// or dummy of visualization manager doc.
    /// </summary>
    /// <param name="baseObject"></param>
    public void Remove(BaseObject baseObject, UndoMode undoMode, bool reactive)
    {
      this.Remove(baseObject, undoMode, reactive, true);
    }

    /// <summary>
    /// Deletes the given object from the document and visualization manager doc,
    /// or dummy of visualization manager doc.
    /// </summary>
    /// <param name="baseObject"></param>
    public void Remove(BaseObject baseObject, UndoMode undoMode)
    {
      this.Remove(baseObject, undoMode, false);
    }

    /// <summary>
    /// Deletes the given object from the document and visualization manager doc,
    /// or dummy of visualization manager doc.
    /// </summary>
    /// <param name="baseObject"></param>
    public void Remove(BaseObject baseObject)
    {
      this.docUndoManager.OpenEntry(UndoManager.UndoType.Deleted, baseObject.GetTypeName(TypeNameCase.Singular));

      this.Remove(baseObject, UndoMode.CreateItem);

      this.docUndoManager.CloseEntry();
    }

    /// <summary>
    /// Deletes the given objects from the document and visualization manager doc,
    /// or dummy of visualization manager doc.
    /// </summary>
    public void Remove(BaseObjectCollList baseObjectList, UndoMode undoMode, UndoManager.UndoType undoType, string undoText, bool reactive)
    {
      if (baseObjectList == null)
      {
        throw new BaseArgumentNullException("baseObjectList");
      }
      if (baseObjectList.Count == 0)
      {
        return;
      }

      bool viewmansDisabled = this.DisableAllViewMans(baseObjectList.ViewManUpdateFlags);

      try
      {
        RemoveObjectsEventArgs eventArgs =
          new RemoveObjectsEventArgs(this, baseObjectList, reactive, false);
        this.FireObjectsRemovingEvent(eventArgs);

        // group objects by parent
        BaseObjectCollList foilList = new BaseObjectCollList();
        foreach (IBaseObject theObject in baseObjectList)
        {
          BaseObject baseObject = (BaseObject)theObject;

          // Each foil is listed once so its initialize and finalize run once for all its objects.
          if (!foilList.Contains(baseObject.Foil))
          {
            foilList.Add(baseObject.Foil);
          }
        }

        if (undoMode == UndoMode.CreateItem)
        {
          this.docUndoManager.OpenEntry(undoType, undoText);
        }

        // initialize removal
        foreach (IBaseObject foilObj in foilList)
        {
          BFoil foil = foilObj as BFoil;
          if (foil != null)
          {
            // The foil's initialize result is stored in its Tag and handed back to the matching
            // finalize.
            foil.Tag = foil.InitializeRemove(baseObjectList, undoMode);
          }
        }

        // remove objects, individually
        for (int i = foilList.Count - 1; i >= 0; i--)
        {
          BFoil foil = foilList[i] as BFoil;
          if (foil != null)
          {
            foil.Modified = true;
            foil.FinalizeRemove(baseObjectList, foil.Tag as FoilUpdateResult);
          }
        }

        if (undoMode == UndoMode.CreateItem)
        {
          this.docUndoManager.CloseEntry();
        }

        this.FireObjectsRemovedEvent(eventArgs);
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    public void Remove(BaseObjectCollList baseObjectList, UndoMode undoMode)
    {
      this.Remove(baseObjectList, undoMode, UndoManager.UndoType.Deleted,
        ResourceHelper.GetString("strBaseObjectPlural"), false);
    }

    /// <summary>
    /// Called by Sectionview after an undo or redo Remove.
    /// </summary>
    /// <param name="objectsToDelete"></param>
    public void UndoRemove(BaseObjectCollList objectsToDelete)
    {
      if (objectsToDelete.Count == 0)
      {
        return;
      }

      bool viewmansDisabled = this.DisableAllViewMans(objectsToDelete.ViewManUpdateFlags);

      try
      {
        RemoveObjectsEventArgs eventArgs =
          new RemoveObjectsEventArgs(this, objectsToDelete, false, true,
          RemoveObjectsEventArgs.RemoveType.Delete);
        this.FireObjectsRemovingEvent(eventArgs);

        if (eventArgs.CancelEventArgs.Cancel)
        {
          return;
        }
        // Re-set objectsToDelete if arguments should be different
        if (eventArgs.ResultList1 != null)
        {
          objectsToDelete.Clear();
          objectsToDelete.AddRange(eventArgs.ResultList1);
        }

        foreach (IBaseObject theObject in objectsToDelete)
        {
          BaseObject baseObject = (BaseObject)theObject;

          // Initialize removal of BaseObject.
          baseObject.InitializeRemove();

          // Mark the parent (if present) as modified (for SaveObject).
          BFoil parentFoil = baseObject.Foil;
          if (parentFoil != null)
          {
            parentFoil.Modified = true;
          }

          baseObject.IsSelected = false;
          this.BaseListRemove(baseObject);

          // remove all Visualization objects from the views
          this.ViewManRemove(baseObject, false);

          // notify undo buffer
          BaseObjectEventArgs args =
            new BaseObjectEventArgs(
            baseObject,
            BaseObjectEventDescription.ObjectUndoRemoved,
            this);
          this.IssueObjectModifiedEvent(args);

          this.selectedObjects.Remove(baseObject);

          // Finalize removal of BaseObject.
          baseObject.FinalizeRemove(parentFoil);
        } // foreach (IBaseObject theObject in objectsToDelete)

        FireObjectsRemovedEvent(eventArgs);
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    /// <summary>
    /// Called by Sectionview after an undo or redo Remove.
    /// </summary>
    /// <param name="baseObject"></param>
    public void UndoRemove(BaseObject baseObject)
    {
      bool viewmansDisabled = this.DisableAllViewMans(baseObject.ViewManUpdateFlags);

      try
      {
        BaseObjectCollList objectsToDelete = new BaseObjectCollList();
        objectsToDelete.Add(baseObject);
        RemoveObjectsEventArgs eventArgs =
          new RemoveObjectsEventArgs(this, objectsToDelete, false, true,
          RemoveObjectsEventArgs.RemoveType.Delete);
        this.FireObjectsRemovingEvent(eventArgs);

        // Initialize removal of BaseObject.
        baseObject.InitializeRemove();

        // Mark the parent (if present) as modified (for SaveObject).
        BFoil parentFoil = baseObject.Foil;
        if (parentFoil != null)
        {
          parentFoil.Modified = true;
        }

        this.BaseListRemove(baseObject);

        // remove all Visualization objects from the views
        this.ViewManRemove(baseObject, false);

        // notify undo buffer
        BaseObjectEventArgs args =
          new BaseObjectEventArgs(
          baseObject,
          BaseObjectEventDescription.ObjectUndoRemoved,
          this);
        this.IssueObjectModifiedEvent(args);

        FireObjectsRemovedEvent(eventArgs);

        // Finalize removal of BaseObject.
        baseObject.FinalizeRemove(parentFoil);
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    /// <summary>
    /// Called by the undo-mechanism after an undo or redo replace.
    /// This method is used when base objects got removed to insert replacing base objects.
    /// </summary>
    /// <param name="removingObject"></param>
    /// <param name="insertingObject"></param>
    public void UndoChangeReplaceObject(BaseObject removingObject,
      BaseObject insertingObject)
    {
      bool viewmansDisabled = this.DisableAllViewMans(insertingObject.ViewManUpdateFlags);

      try
      {
        // RemoveObject.

        // Initialize removal of BaseObject.
        removingObject.InitializeRemove();

        // Mark the parent (if present) as modified (for SaveObject).
        BFoil parentFoil = removingObject.Foil;
        if (parentFoil != null)
        {
          parentFoil.Modified = true;
        }

        BaseObjectEventArgs eventArgs = new BaseObjectEventArgs(
          removingObject,
          BaseObjectEventDescription.ObjectUndoChanged,
          insertingObject);

        this.IssueObjectModifiedEvent(eventArgs);
        // The replaced object leaves its foil before the replacing object is inserted into the
        // same foil.
        removingObject.RemoveFromFoil(this);
        removingObject.FinalizeRemove(parentFoil);

        // The selection follows the objects' own selected flags, so selection state survives the
        // swap.
        if (removingObject.IsSelected)
        {
          // Deselect only objects that are not 'referenced'
          this.selectedObjects.Remove(removingObject);
        }

        insertingObject.InitializeInsert();

        insertingObject.InsertToFoil(this, parentFoil);

        if (insertingObject.IsSelected)
        {
          // Select only objects that are 'referenced' and were not in selection before.
          if (!this.selectedObjects.Contains(insertingObject))
          {
            this.selectedObjects.Add(insertingObject);
          }
        }

        // Notify the inserted object about the inserted object details.
        // NOTE: Actually, this should not include the object that is modifying the
        // inserted one, but this does not affect object that deal with OldObject hints.
        // Otherwise, implement an OnBaseObject(Inserted? Added?)-method.
        eventArgs = new BaseObjectEventArgs(
          insertingObject,
          BaseObjectEventDescription.ObjectChanged, null);
        insertingObject.OnBaseObjectReferenced(eventArgs);

        eventArgs = new BaseObjectEventArgs(
          insertingObject,
          BaseObjectEventDescription.ObjectUndoInserted,
          removingObject,
          true /* as if reactive */);
        // The update is flagged as reactive so it is treated like a follow-up change.
        insertingObject.UpdateModified(eventArgs);

        insertingObject.FinalizeInsert();
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    public void ReInsertDeletedObjects(BaseObjectCollList objects)
    {
      if (objects.Count == 0)
      {
        return;
      }

      InsertObjectsEventArgs eventArgs = new InsertObjectsEventArgs(this, objects, false, true);
      this.FireObjectsInsertingEvent(eventArgs);

      // A handler can cancel the reinsert or replace the list of objects.
      if (eventArgs.CancelEventArgs.Cancel)
      {
        return;
      }

      if (eventArgs.ResultList1 != null)
      {
        objects.Clear();
        objects.AddRange(eventArgs.ResultList1);
      }

      bool viewmansDisabled = this.DisableAllViewMans(objects.ViewManUpdateFlags);

      try
      {
        foreach (IBaseObject theObject in objects)
        {
          BaseObject baseObject = (BaseObject)theObject;

          // Initialize insertion of BaseObject.
          baseObject.InitializeInsert();

          // Determine the parent foil by the hints (deprecated!).
          BFoil foil = baseObject.Foil;
          // Without a foil link a foil goes back to the document group and any other object is
          // placed by its stored foil GUID.
          if (foil == null)
          {
            if (baseObject is BFoil)
            {
              this.BaseListInsert(baseObject, null);
            }
            else
            {
              foil = this.FindBaseObjectByGuid(baseObject.objectFoilGuid) as BFoil;
              this.BaseListInsert(baseObject, foil);
            }
          }
          else
          {
            this.BaseListInsert(baseObject, foil);
          }
          // Mark the parent (if present) as modified (for SaveObject).
          if (foil != null)
          {
            foil.Modified = true;
          }

          this.ViewManInsert(baseObject, false);

          BaseObjectEventArgs args = new BaseObjectEventArgs(
            baseObject,
            BaseObjectEventDescription.ObjectUndoInserted,
            this);
          this.IssueObjectModifiedEvent(args);

          // Finalize insertion of BaseObject.
          baseObject.FinalizeInsert();
        }

        FireObjectsInsertedEvent(eventArgs);
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    #endregion // Insert/Remove/Update BaseObjects.

    #region Object Modification

    public void PropertiesDialog(IViewMap viewMap)
    {
      if (this.selectedObjects.Count == 0)
      {
        return;
      }

      ReroutePropertiesDialogEventArgs eventArgs =
        new ReroutePropertiesDialogEventArgs(this, this.selectedObjects, viewMap);
      FireReroutePropertiesDialogEvent(eventArgs);
      // When a handler took over the dialog, only its result decides whether the change event
      // fires.
      if (eventArgs.called)
      {
        if (eventArgs.DialogResult == DialogResult.OK)
        {
          ChangeObjectsEventArgs changeArgs =
            new ChangeObjectsEventArgs(this, eventArgs.ChangedObjects);
          FireObjectsChangedEvent(changeArgs);
        }

        return;
      }

      DialogResult result = DialogResult.Cancel;

      // A single object opens its own dialog or default task; several objects share a tree dialog.
      if (this.selectedObjects.Count == 1)
      {
        BaseObject baseObject = this.selectedObjects[0] as BaseObject;
        IDefaultTaskCustomizer customizer = baseObject as IDefaultTaskCustomizer;
        if (customizer != null)
        {
          // The default task gives no dialog result, so no change event is fired for it.
          customizer.OnDefaultTask(viewMap, null);
        }
        else if (baseObject != null)
        {
          result = baseObject.ShowDialog(Application.MDIWindow);
        }
      }
      else
      {
        CyTreeDialog multiSelectionDialog = new CyTreeDialog();
        multiSelectionDialog.CustomizedDialogTitle = ResourceHelper.GetString("strMultiSelectionDialogTitle");
        result = multiSelectionDialog.ShowDialog(Application.MDIWindow, null, this.selectedObjects);
      }

      if (result == DialogResult.OK)
      {
        ChangeObjectsEventArgs changeArgs =
          new ChangeObjectsEventArgs(this, this.selectedObjects);
        FireObjectsChangedEvent(changeArgs);
      }
    }

    public void ChangeBaseObjectDrawingPriority(BaseObject baseObject, int priority)
    {
      foreach (ViewMan viewMan in this.viewManContainer)
      {
        baseObject.ChangeDrawingPriority(viewMan, priority);
      }
    }

    public void MoveSelection(IView activeView, bool withReferencePoint)
    {
      if (this.selectedObjects.Count > 0)
      {
        // Use the first selected BaseObject only.
        Tool toolMove = null;
        // Only a single selected object can offer its own move tool; otherwise the standard tool
        // is used.
        if (this.selectedObjects.Count == 1)
        {
          toolMove = (this.selectedObjects[0] as BaseObject).GetMutationTool(
            Modifications.MoveX | Modifications.MoveY | Modifications.MoveZ);
        }

        if (toolMove == null)
        {
          // else use standard move tool

          ToolMove.ToolMoveFlags tmFlags =
              ToolMove.ToolMoveFlags.ShowOptionsControl;
          if (withReferencePoint)
          {
            tmFlags |= ToolMove.ToolMoveFlags.WithReferencePoint;
          }


          toolMove = new ToolMove(this, activeView.ActiveFoil, tmFlags);
        }
        activeView.Document.ToolStack.Push(toolMove, true);
      }
    }

    public void MirrorSelection(IView activeView, bool atAxis, bool createCopy)
    {
      if (activeView == null || activeView.ViewMap == null)
      {
        return;
      }

      if (this.selectedObjects.Count > 0)
      {
        ToolMirror toolMirror = new ToolMirror(
          activeView.ViewMap, this, activeView.ActiveFoil, null, atAxis, createCopy);
        activeView.Document.ToolStack.Push(toolMirror, true);
      }
    }

    public void RotateSelection(IView activeView, AxisType axis, bool withReferencePoint)
    {
      if (activeView == null || activeView.ViewMap == null)
      {
        return;
      }

      if (activeView.Document.SelectedObjects.Count > 0)
      {
        // define the objects to be rotated
        ToolRotate toolRotate = new ToolRotate(
          this, activeView.ActiveFoil, null, null, Tool.ExclusiveMode.Exclusive, axis, withReferencePoint);
        activeView.Document.ToolStack.Push(toolRotate, true);
      }
    }

    public void RotateSelectionInViewPlane(IView activeView, bool withReferencePoint)
    {
      if (activeView == null || activeView.ViewMap == null ||
        !(activeView.ViewMap is ViewMap2D))
      {
        return;
      }

      if (activeView.Document.SelectedObjects.Count > 0)
      {
        // define the objects to be rotated
        ToolRotateInViewPlane toolRotate = new ToolRotateInViewPlane(
          this, activeView.ActiveFoil, activeView, withReferencePoint);
        activeView.Document.ToolStack.Push(toolRotate, true);
      }
    }

    /// <summary>
    /// Moves the specified object relatively by the given translation vector.
    /// </summary>
    /// <param name="theObject">The object to move.</param>
    /// <param name="translation">Translation vector for the move.</param>
    /// <param name="createUndoEntry"></param>
    public void MoveObject(BaseObject theObject, Vector3 translation, bool createUndoEntry)
    {
      BaseObjectCollList theList = new BaseObjectCollList(1);
      theList.Add(theObject);
      Vector3List translationList = new Vector3List(1);
      translationList.Add(translation);
      this.MoveObjects(theList, translationList, createUndoEntry);
    }

    /// <summary>
    /// Moves the specified objects relatively by the corresponding translation vectors.
    /// </summary>
    /// <param name="objects"></param>
    /// <param name="translations"></param>
    /// <param name="createUndoEntry"></param>
    public void MoveObjects(BaseObjectCollList objects, Vector3List translations,
      bool createUndoEntry)
    {
      bool viewmansDisabled = this.DisableAllViewMans(objects.ViewManUpdateFlags);

      try
      {
        // Determine the containing foils.
        BaseObjectCollList objectFoils = new BaseObjectCollList();
        foreach (IBaseObject theObject in objects)
        {
          BaseObject baseObject = (BaseObject)theObject;
          if (!objectFoils.Contains(baseObject.Foil))
          {
            objectFoils.Add(baseObject.Foil);
          }
        }

        if (createUndoEntry)
        {
          // The undo entry is opened before the foils are initialized so their records go into it.
          this.PrepareUndoEntry(objects, UndoManager.UndoType.Moved, translations);
        }

        // For BFoilShell, Initialize...
        foreach (IBaseObject foil in objectFoils)
        {
          BFoil baseFoil = foil as BFoil;
          if (baseFoil != null)
          {
            baseFoil.Tag = baseFoil.InitializeTransform(
              objects, createUndoEntry ? UndoMode.CreateItem : UndoMode.None);
          }
        }

        // Set changes...
        for (int i = 0; i < objects.Count; i++)
        {
          BaseObject baseObject = objects[i] as BaseObject;
          Vector3 translation;

          // If objects.Count != translations.Count, use first translation as default.
          if (i < 0 || i >= translations.Count)
          {
            translation = translations[0];
          }
          else
          {
            translation = translations[i];
          }

          // Zero-length translations are skipped so unmoved objects are not touched.
          if (baseObject != null && translation != null && !Util.NearZero(translation.LengthSquared))
          {
            baseObject.Move(translation, false);
          }
        }

        // For BFoil, finalize and signalize update result to views...
        for (int i = objectFoils.Count - 1; i >= 0; i--)
        {
          BFoil baseFoil = objectFoils[i] as BFoil;
          if (baseFoil != null)
          {
            baseFoil.Modified = true;
            baseFoil.FinalizeTransform(
              objects, BaseObjectEventDescription.ObjectMoved,
              translations, baseFoil.Tag as FoilUpdateResult);
          }
        }

        // Signalize object change.
        ChangeObjectsEventArgs eventArgs = new ChangeObjectsEventArgs(this, objects);
        this.FireObjectsChangedEvent(eventArgs);

        if (createUndoEntry)
        {
          this.DocUndoManager.CloseEntry();
        }
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    /// <summary>
    /// Reshapes the specified object relatively by the given reshape data.
    /// </summary>
    /// <param name="baseObject">The object to reshape.</param>
    /// <param name="reshapeData"> Reshape data for the reshape operation.</param>
    /// <param name="createUndoEntry"></param>
    public void ReshapeObject(BaseObject baseObject, BaseObjectEventDataReshaped reshapeData, bool createUndoEntry)
    {
      BaseObjectCollList theList = new BaseObjectCollList(1);
      theList.Add(baseObject);
      List<BaseObjectEventDataReshaped> reshapeList = new List<BaseObjectEventDataReshaped>();
      reshapeList.Add(reshapeData);
      this.ReshapeObjects(theList, reshapeList, createUndoEntry);
    }

    /// <summary>
    /// Reshapes the specified objects relatively by the corresponding reshape data.
    /// </summary>
    /// <param name="baseObjects"></param>
    /// <param name="reshapeDataList"></param>
    /// <param name="createUndoEntry"></param>
    public void ReshapeObjects(BaseObjectCollList baseObjects, List<BaseObjectEventDataReshaped> reshapeDataList,
      bool createUndoEntry)
    {
      bool viewmansDisabled = this.DisableAllViewMans(baseObjects.ViewManUpdateFlags);

      try
      {
        // Determine the containing foils.
        BaseObjectCollList baseOFoils = new BaseObjectCollList();
        foreach (IBaseObject theObject in baseObjects)
        {
          BaseObject baseObject = (BaseObject)theObject;
          if (!baseOFoils.Contains(baseObject.Foil))
          {
            baseOFoils.Add(baseObject.Foil);
          }
        }

        if (createUndoEntry)
        {
          this.PrepareUndoEntry(baseObjects, UndoManager.UndoType.Reshaped, reshapeDataList);
        }

        // For BFoilShell, Initialize...
        foreach (IBaseObject foil in baseOFoils)
        {
          BFoil baseFoil = foil as BFoil;
          if (baseFoil != null)
          {
            baseFoil.Tag = baseFoil.InitializeReshape(
              baseObjects, createUndoEntry ? UndoMode.CreateItem : UndoMode.None);
          }
        }

        // Set changes...
        for (int i = 0; i < baseObjects.Count; i++)
        {
          BaseObject baseObject = baseObjects[i] as BaseObject;
          BaseObjectEventDataReshaped reshapeData;

          // If baseObjects.Count != reshapeDataList.Count, use first reshape data as default.
          if (i < 0 || i >= reshapeDataList.Count)
          {
            reshapeData = reshapeDataList[0];
          }
          else
          {
            reshapeData = reshapeDataList[i];
          }

          if (baseObject != null && reshapeData != null)
          {
            baseObject.Reshape(reshapeData, false);
          }
        }


        // For BFoil, finalize and signalize update result to views...
        for (int i = baseOFoils.Count - 1; i >= 0; i--)
        {
          BFoil baseFoil = baseOFoils[i] as BFoil;
          if (baseFoil != null)
          {
            baseFoil.Modified = true;
            baseFoil.FinalizeReshape(
              baseObjects, BaseObjectEventDescription.ObjectReshaped,
              reshapeDataList, baseFoil.Tag as FoilUpdateResult);
          }
        }

        // Signalize object change.
        ChangeObjectsEventArgs eventArgs = new ChangeObjectsEventArgs(this, baseObjects);
        this.FireObjectsChangedEvent(eventArgs);

        if (createUndoEntry)
        {
          this.DocUndoManager.CloseEntry();
        }
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    public void RotateObject(
      BaseObject theObject, Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
    {
      BaseObjectCollList theList = new BaseObjectCollList(1);
      theList.Add(theObject);
      this.RotateObjects(theList, center, axis, angle, createUndoEntry);
    }

    public void RotateObjects(
      BaseObjectCollList objects, Vector3 center, Vector3 axis, double angle, bool createUndoEntry,
      bool rotateInViewPlane, string undoText)
    {
      bool viewmansDisabled = this.DisableAllViewMans(objects.ViewManUpdateFlags);

      try
      {
        // Determine the containing foils.
        BaseObjectCollList objectFoils = new BaseObjectCollList();
        foreach (IBaseObject theObject in objects)
        {
          BaseObject baseObject = (BaseObject)theObject;
          if (!objectFoils.Contains(baseObject.Foil))
          {
            objectFoils.Add(baseObject.Foil);
          }
        }

        BaseObjectEventDataRotated rotationData = new BaseObjectEventDataRotated(center, axis, angle);

        if (createUndoEntry)
        {
          this.DocUndoManager.OpenEntry(UndoManager.UndoType.Rotated, undoText, rotationData);
        }

        // For BFoilShell, Initialize...
        foreach (IBaseObject foil in objectFoils)
        {
          BFoil baseFoil = foil as BFoil;
          if (baseFoil != null)
          {
            baseFoil.Tag = baseFoil.InitializeTransform(
              objects, createUndoEntry ? UndoMode.CreateItem : UndoMode.None);
          }
        }


        // Set changes...
        foreach (IBaseObject theObject in objects)
        {
          BaseObject baseObject = (BaseObject)theObject;

          // 2D elements rotate in the view plane only when asked; all others rotate around the
          // given axis.
          if (rotateInViewPlane && baseObject is IGrapics2DElement)
          {
            ((IGrapics2DElement)baseObject).RotateInViewPlane(center, angle);
          }
          else
          {
            baseObject.Rotate(center, axis, angle, false);
          }
        }

        // For BFoilShell, finalize and signalize update result to views...
        for (int i = objectFoils.Count - 1; i >= 0; i--)
        {
          BFoil baseFoil = objectFoils[i] as BFoil;
          if (baseFoil != null)
          {
            baseFoil.Modified = true;
            baseFoil.FinalizeTransform(
              objects, BaseObjectEventDescription.ObjectRotated,
              rotationData, baseFoil.Tag as FoilUpdateResult);
          }
        }

        // Signalize object change.
        ChangeObjectsEventArgs eventArgs = new ChangeObjectsEventArgs(this, objects);
        this.FireObjectsChangedEvent(eventArgs);

        if (createUndoEntry)
        {
          this.DocUndoManager.CloseEntry();
        }
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    public void RotateObjects(
      BaseObjectCollList objects, Vector3 center, Vector3 axis, double angle, bool createUndoEntry)
    {
      this.RotateObjects(
        objects, center, axis, angle, createUndoEntry, false /* rotateInViewPlane */,
        ResourceHelper.GetString("strSelection"));
    }

    public void MirrorObject(
      BaseObject theObject, Vector3 center, Vector3 axis, bool createUndoEntry)
    {
      BaseObjectCollList theList = new BaseObjectCollList(1);
      theList.Add(theObject);
      this.MirrorObjects(theList, center, axis, createUndoEntry);
    }

    public void MirrorObjects(
      BaseObjectCollList objects, Vector3 center, Vector3 axis, bool createUndoEntry)
    {
      bool viewmansDisabled = this.DisableAllViewMans(objects.ViewManUpdateFlags);

      try
      {
        // Determine the containing foils.
        BaseObjectCollList objectFoils = new BaseObjectCollList();
        foreach (IBaseObject theObject in objects)
        {
          BaseObject baseObject = (BaseObject)theObject;
          if (!objectFoils.Contains(baseObject.Foil))
          {
            objectFoils.Add(baseObject.Foil);
          }
        }

        BaseObjectEventDataMirrored mirrorData = new BaseObjectEventDataMirrored(center, axis);

        if (createUndoEntry)
        {
          this.PrepareUndoEntry(objects, UndoManager.UndoType.Mirrored, mirrorData);
        }

        // For BFoilShell, Initialize...
        foreach (IBaseObject foil in objectFoils)
        {
          BFoil baseFoil = foil as BFoil;
          if (baseFoil != null)
          {
            baseFoil.Tag = baseFoil.InitializeTransform(
              objects, createUndoEntry ? UndoMode.CreateItem : UndoMode.None);
          }
        }

        // Set changes...
        foreach (IBaseObject theObject in objects)
        {
          BaseObject baseObject = (BaseObject)theObject;

          baseObject.Mirror(center, axis, false);
        }

        // For BFoilShell, finalize and signalize update result to views...
        for (int i = objectFoils.Count - 1; i >= 0; i--)
        {
          BFoil baseFoil = objectFoils[i] as BFoil;
          if (baseFoil != null)
          {
            baseFoil.Modified = true;
            baseFoil.FinalizeTransform(
              objects, BaseObjectEventDescription.ObjectMirrored,
              mirrorData, baseFoil.Tag as FoilUpdateResult);
          }
        }

        // Signalize object change.
        ChangeObjectsEventArgs eventArgs = new ChangeObjectsEventArgs(this, objects);
        this.FireObjectsChangedEvent(eventArgs);

        if (createUndoEntry)
        {
          this.DocUndoManager.CloseEntry();
        }
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    public void MirrorObject(BaseObject theObject, Plane plane, bool createUndoEntry)
    {
      BaseObjectCollList theList = new BaseObjectCollList(1);
      theList.Add(theObject);
      this.MirrorObjects(theList, plane, createUndoEntry);
    }

    public void MirrorObjects(BaseObjectCollList objects, Plane plane, bool createUndoEntry)
    {
      bool viewmansDisabled = this.DisableAllViewMans(objects.ViewManUpdateFlags);

      try
      {
        // Determine the containing foils.
        BaseObjectCollList objectFoils = new BaseObjectCollList();
        foreach (IBaseObject theObject in objects)
        {
          BaseObject baseObject = (BaseObject)theObject;
          if (!objectFoils.Contains(baseObject.Foil))
          {
            objectFoils.Add(baseObject.Foil);
          }
        }

        BaseObjectEventDataMirrored mirrorData = new BaseObjectEventDataMirrored(plane);

        if (createUndoEntry)
        {
          this.PrepareUndoEntry(objects, UndoManager.UndoType.Mirrored, mirrorData);
        }

        // For BFoilShell, Initialize...
        foreach (IBaseObject foil in objectFoils)
        {
          BFoil baseFoil = foil as BFoil;
          if (baseFoil != null)
          {
            baseFoil.Tag = baseFoil.InitializeTransform(
              objects, createUndoEntry ? UndoMode.CreateItem : UndoMode.None);
          }
        }

        // Set changes...
        foreach (IBaseObject theObject in objects)
        {
          BaseObject baseObject = (BaseObject)theObject;

          baseObject.Mirror(plane, false);
        }

        // For BFoilShell, finalize and signalize update result to views...
        for (int i = objectFoils.Count - 1; i >= 0; i--)
        {
          BFoil baseFoil = objectFoils[i] as BFoil;
          if (baseFoil != null)
          {
            baseFoil.Modified = true;
            baseFoil.FinalizeTransform(
              objects, BaseObjectEventDescription.ObjectMirrored,
              mirrorData, baseFoil.Tag as FoilUpdateResult);
          }
        }

        // No change event is fired after mirroring at a plane, unlike the other transforms.
        if (createUndoEntry)
        {
          this.DocUndoManager.CloseEntry();
        }
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    public void TransformObject(BaseObject theObject, Matrix4 matrix, bool createUndoEntry)
    {
      BaseObjectCollList theList = new BaseObjectCollList(1);
      theList.Add(theObject);
      this.TransformObjects(theList, matrix, createUndoEntry);
    }

    public void TransformObjects(BaseObjectCollList objects, Matrix4 matrix, bool createUndoEntry)
    {
      bool viewmansDisabled = this.DisableAllViewMans(objects.ViewManUpdateFlags);

      try
      {
        // Determine the containing foils.
        BaseObjectCollList objectFoils = new BaseObjectCollList();
        foreach (IBaseObject theObject in objects)
        {
          BaseObject baseObject = (BaseObject)theObject;
          if (!objectFoils.Contains(baseObject.Foil))
          {
            objectFoils.Add(baseObject.Foil);
          }
        }

        if (createUndoEntry)
        {
          this.PrepareUndoEntry(objects, UndoManager.UndoType.Transformed, matrix);
        }

        // For BFoilShell, Initialize...
        foreach (IBaseObject foil in objectFoils)
        {
          BFoil baseFoil = foil as BFoil;
          if (baseFoil != null)
          {
            baseFoil.Tag = baseFoil.InitializeTransform(
              objects, createUndoEntry ? UndoMode.CreateItem : UndoMode.None);
          }
        }

        // Set changes...
        foreach (IBaseObject theObject in objects)
        {
          BaseObject baseObject = (BaseObject)theObject;

          baseObject.Transform(matrix, false);
        }

        // For BFoilShell, finalize and signalize update result to views...
        foreach (IBaseObject foil in objectFoils)
        {
          BFoil baseFoil = foil as BFoil;
          if (baseFoil != null)
          {
            baseFoil.Modified = true;
            baseFoil.FinalizeTransform(
              objects, BaseObjectEventDescription.ObjectTransformed,
              matrix, baseFoil.Tag as FoilUpdateResult);
          }
        }

        // Signalize object change.
        ChangeObjectsEventArgs eventArgs = new ChangeObjectsEventArgs(this, objects);
        this.FireObjectsChangedEvent(eventArgs);

        if (createUndoEntry)
        {
          this.DocUndoManager.CloseEntry();
        }
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    public void ChangeObjectFoil(BaseObjectCollList objects, BFoil destinationFoil,
      bool createUndoEntry)
    {
      if (objects == null || objects.Count == 0)
      {
        return;
      }

      bool viewmansDisabled = this.DisableAllViewMans(objects.ViewManUpdateFlags);

      try
      {
        // Guid of old foil.
        BFoil foil = objects[0].Foil;

        if (createUndoEntry)
        {
          this.PrepareUndoEntry(objects, UndoManager.UndoType.ChangedFoil,
            new BaseObjectEventDataChangedFoil(
            foil.ObjectGuid, destinationFoil.ObjectGuid));
        }

        foreach (IBaseObject theObject in objects)
        {
          BaseObject baseObject = (BaseObject)theObject;
          if (baseObject != null
            && baseObject.objectFoil != null && baseObject.objectFoil != destinationFoil)
          {
            if (createUndoEntry)
            {
              this.DocUndoManager.AddElement(baseObject);
            }

            // Representations are removed before the foil change and inserted after it, so they
            // reflect the new foil.
            this.ViewManRemove(baseObject, false);

            // Process child-specific hide code - remove viewspecific property for dimensions
            // formerly inserted into sectionviews and now taken away
            BFoil sourceFoil = baseObject.Foil;
            BView2D foilAsView = sourceFoil as BView2D;
            BView2D destinationAsView = destinationFoil as BView2D;

            // Moving out of a section view into a non-section view removes the view-specific flag.
            if (foilAsView != null && destinationAsView != null
              && foilAsView.IsSectionView && !destinationAsView.IsSectionView)
            {
              baseObject.IsViewSpecific = false;
            }

            sourceFoil.RemoveBaseObject(baseObject);
            destinationFoil.AddBaseObject(baseObject);

            this.ViewManInsert(baseObject, false);

            baseObject.OnFoilChangedObject(sourceFoil, destinationFoil);
          }
        }

        if (createUndoEntry)
        {
          this.DocUndoManager.CloseEntry();
        }
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }


    /// <summary>
    /// Replaces the material of the specified BaseObject (BFoil or BSection).
    /// </summary>
    /// <param name="theObject">The base object.</param>
    /// <param name="oldMaterial">The material to be replaced.</param>
    /// <param name="newMaterial">The new material.</param>
    /// <param name="hitPosition">The global hit position of the user.</param>
    /// <param name="oldTexTrans">
    /// Set old TextureTransform for undo operation (so the new one can be restored by the old).
    /// </param>
    /// <param name="createUndoEntry"></param>
    public void ReplaceMaterialOnBaseObject(BaseObject theObject,
      IMaterial oldMaterial, IMaterial newMaterial,
      Vector3 hitPosition, Transform3D oldTexTrans, Transform3D newTexTrans, bool createUndoEntry,
      bool applyTextureDimensions)
    {
      // The object may substitute the material to replace before anything is recorded.
      theObject.BeforeMaterialReplaced(
        ref oldMaterial,
        hitPosition);

      bool viewmansDisabled = this.DisableAllViewMans(theObject.ViewManUpdateFlags);

      try
      {
        BaseObjectEventDroppedMaterial data = new BaseObjectEventDroppedMaterial(
          hitPosition,
          oldMaterial, newMaterial,
          null, null,
          oldTexTrans, newTexTrans, true, applyTextureDimensions);

        if (createUndoEntry)
        {
          string undoText = theObject.GetTypeName(TypeNameCase.Singular);
          this.DocUndoManager.OpenEntry(UndoManager.UndoType.MaterialDropped, undoText, data);
          this.DocUndoManager.AddElement(theObject);
        }

        this.ViewManRemove(theObject, false);

        // Update MaterialFoil of BaseObject
        oldMaterial.CopyFrom(newMaterial, false);

        if (oldTexTrans != null && newTexTrans != null)
        {
          oldTexTrans.CopyValuesFrom(newTexTrans);
        }
        // For the UndoMechanism, the oldMaterial properties are invalid from now on.

        BaseObjectEventDroppedMaterial eventData = new BaseObjectEventDroppedMaterial(
          data.dropPoint, oldMaterial, newMaterial,
          null, null,
          data.oldTextureTransform, data.newTextureTransform, true /*isMaterial*/, applyTextureDimensions);

        BaseObjectEventArgs args = new BaseObjectEventArgs(
          theObject, BaseObjectEventDescription.ObjectMaterialDropped, eventData);

        theObject.OnBaseObjectReferenced(args);
        theObject.UpdateModified(args);

        this.ViewManInsert(theObject, false);

        if (createUndoEntry)
        {
          this.DocUndoManager.CloseEntry();
        }
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    public void UndoReplaceMaterialOnBaseObject(
      BaseObject obj,
      BaseObjectEventDroppedMaterial materialData, bool isUndo)
    {
      bool viewmansDisabled = this.DisableAllViewMans(obj.ViewManUpdateFlags);

      try
      {
        // Mark the containing foil.
        if (obj != null)
        {
          BFoil containingFoil = obj.Foil;
          if (containingFoil != null)
          {
            containingFoil.Modified = true;
          }
          this.ViewManRemove(obj, false);
        }

        // Update MaterialFoil of BaseObject, Initialize...
        IMaterial theMaterial = SceneManager.FindMaterial(materialData.materialGuid);
        // A missing material is recreated so undo and redo still have a target.
        if (isUndo)
        {
          if (theMaterial == null)
          {
            theMaterial = SceneManager.CreateBaseMaterial();
          }
          materialData.oldMatData.CopyValuesTo(theMaterial);
          if (materialData.oldTextureTransform != null && materialData.newTextureTransform != null)
          {
            materialData.newTextureTransform.CopyValuesFrom(materialData.oldTextureTransform);
          }
        }
        else
        {
          if (theMaterial == null)
          {
            theMaterial = SceneManager.CreateBaseMaterial();
          }
          materialData.newMatData.CopyValuesTo(theMaterial);
          if (materialData.oldTextureTransform != null && materialData.newTextureTransform != null)
          {
            materialData.oldTextureTransform.CopyValuesFrom(materialData.newTextureTransform);
          }
        }

        if (obj != null)
        {
          BaseObjectEventDroppedMaterial data;
          if (isUndo)
          {
            data = new BaseObjectEventDroppedMaterial(
            materialData.dropPoint,
            theMaterial, theMaterial,
            null, null,
            materialData.oldTextureTransform, materialData.newTextureTransform, true/*isMaterial*/, false);
          }
          else
          {
            data = new BaseObjectEventDroppedMaterial(
            materialData.dropPoint,
            theMaterial, theMaterial,
            null, null,
            materialData.newTextureTransform, materialData.oldTextureTransform, true/*isMaterial*/, false);
          }

          BaseObjectEventArgs args = new BaseObjectEventArgs(
            obj,
            BaseObjectEventDescription.ObjectUndoMaterialDropped,
            data);

          obj.OnBaseObjectReferenced(args);
          obj.UpdateModified(args);
        }
        if (obj != null)
        {
          this.ViewManInsert(obj, false);
        }
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    /// <summary>
    /// Replaces the texture of the specified BaseObject (BFoil or BSection).
    /// </summary>
    /// <param name="theObject">The base object.</param>
    /// <param name="theMaterial">The material that receives the new texture.</param>
    /// <param name="newTexture">The new texture.</param>
    /// <param name="hitPosition">The global hit position of the user.</param>
    /// <param name="clearNormalMap">
    /// If true, sets normal map to null.
    /// </param>
    /// <param name="oldTexTrans">
    /// Set old TextureTransform for undo operation (so the new one can be restored by the old).
    /// </param>
    /// <param name="createUndoEntry"></param>
    /// <remarks>
    /// Might cause problems if we have child objects needing normal maps?
    /// </remarks>
    public void ReplaceTextureOnBaseObject(BaseObject theObject,
      IMaterial theMaterial, ITexture newTexture,
      Vector3 hitPosition, bool clearNormalMap, Transform3D oldTexTrans, Transform3D newTexTrans, bool createUndoEntry,
      bool applyTextureDimensions)
    {
      theObject.BeforeTextureReplaced(
        ref theMaterial,
        hitPosition);

      bool viewmansDisabled = this.DisableAllViewMans(theObject.ViewManUpdateFlags);

      try
      {
        BaseObjectEventDroppedMaterial data = new BaseObjectEventDroppedMaterial(
          hitPosition,

          theMaterial, null,

          theMaterial.BaseTexture, newTexture,

          oldTexTrans, newTexTrans, false /*isMaterial*/, applyTextureDimensions);

        if (createUndoEntry)
        {
          string undoText = theObject.GetTypeName(TypeNameCase.Singular);
          this.DocUndoManager.OpenEntry(UndoManager.UndoType.TextureDropped, undoText, data);
          this.DocUndoManager.AddElement(theObject);
        }

        this.ViewManRemove(theObject, false);

        // Update Material of BaseObject
        theMaterial.BaseTexture = newTexture;
        if (clearNormalMap)
        {
          theMaterial.NormalMap = null;
        }

        if (oldTexTrans != null && newTexTrans != null)
        {
          oldTexTrans.CopyValuesFrom(newTexTrans);
        }
        // For the UndoMechanism, the old Texture property is invalid from now on.

        BaseObjectEventDroppedMaterial eventData = new BaseObjectEventDroppedMaterial(
          data.dropPoint,
          theMaterial, null,
          null, null,
          data.oldTextureTransform, data.newTextureTransform, false/*isMaterial*/, applyTextureDimensions);

        BaseObjectEventArgs args = new BaseObjectEventArgs(
          theObject, BaseObjectEventDescription.ObjectMaterialDropped, eventData);

        theObject.OnBaseObjectReferenced(args);
        theObject.UpdateModified(args);

        this.ViewManInsert(theObject, false);

        if (createUndoEntry)
        {
          this.DocUndoManager.CloseEntry();
        }
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    public void UndoReplaceTextureOnBaseObject(
      BaseObject obj,
      BaseObjectEventDroppedMaterial materialData, bool isUndo)
    {
      bool viewmansDisabled = this.DisableAllViewMans(obj.ViewManUpdateFlags);

      try
      {
        // Mark the parent (if present) as modified (for SaveObject).
        if (obj != null)
        {
          BFoil parentFoil = obj.Foil;
          if (parentFoil != null)
          {
            parentFoil.Modified = true;
          }
          this.ViewManRemove(obj, false);
        }

        // Update MaterialFoil of BaseObject, Initialize...
        IMaterial theMaterial = SceneManager.FindMaterial(materialData.materialGuid);
        // Unlike the material undo, a missing material leaves the texture undo without effect.
        if (theMaterial != null)
        {
          if (isUndo)
          {
            theMaterial.BaseTexture = materialData.oldTexture;

            if (materialData.oldTextureTransform != null && materialData.newTextureTransform != null)
            {
              materialData.newTextureTransform.CopyValuesFrom(materialData.oldTextureTransform);
            }
          }
          else
          {
            theMaterial.BaseTexture = materialData.newTexture;

            if (materialData.oldTextureTransform != null && materialData.newTextureTransform != null)
            {
              materialData.oldTextureTransform.CopyValuesFrom(materialData.newTextureTransform);
            }
          }

          if (obj != null)
          {
            BaseObjectEventDroppedMaterial data;
            if (isUndo)
            {
              data = new BaseObjectEventDroppedMaterial(
            materialData.dropPoint,
            theMaterial, null,
            null, null,
            materialData.oldTextureTransform, materialData.newTextureTransform, false/*isMaterial*/, false);
            }
            else
            {
              data = new BaseObjectEventDroppedMaterial(
              materialData.dropPoint,
              theMaterial, null,
              null, null,
              materialData.newTextureTransform, materialData.oldTextureTransform, false/*isMaterial*/, false);
            }

            BaseObjectEventArgs args = new BaseObjectEventArgs(
              obj,
              BaseObjectEventDescription.ObjectUndoMaterialDropped,
              data);

            obj.OnBaseObjectReferenced(args);
            obj.UpdateModified(args);
          }
        }

        if (obj != null)
        {
          this.ViewManInsert(obj, false);
        }
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }

    /// <summary>
    /// Calls the initialize methods for objects concerning base objects and base foils,
    /// disables all view mans.
    /// </summary>
    /// <param name="objects"></param>
    /// <returns></returns>
    public virtual BaseObjectCollList InitializeUpdate(BaseObjectCollList objects, string undoText, bool addUndoTypeText)
    {
      // Determine the containing foils.
      BaseObjectCollList involvedFoils = new BaseObjectCollList();
      foreach (IBaseObject theObject in objects)
      {
        BaseObject baseObject = (BaseObject)theObject;
        if (!involvedFoils.Contains(baseObject.Foil))
        {
          involvedFoils.Add(baseObject.Foil);
        }
      }

      // The disable result is kept in the Tag so FinalizeUpdate re-enables only if this call
      // disabled.
      involvedFoils.Tag = this.DisableAllViewMans(objects.ViewManUpdateFlags);

      // An undo entry is opened only if none is open; FinalizeUpdate closes only an entry opened
      // here.
      if (this.docUndoManager.CurrentEntry == null)
      {
        this.docUndoManager.OpenEntry(UndoManager.UndoType.Changed, undoText, null, addUndoTypeText);
        updateUndoEntryOwners.Add(involvedFoils, new object());
      }

      foreach (IBaseObject theObject in involvedFoils)
      {
        BFoil foil = theObject as BFoil;
        if (foil != null)
        {
          foil.Tag = foil.InitializeUpdate(objects, undoText, addUndoTypeText);
        }
      }

      return involvedFoils;
    }

    /// <summary>
    /// Calls the finalize methods for objects concerning base objects and base foils.
    /// Enables all viewmans if initializeUndoResult.Tag is true.
    /// </summary>
    /// <param name="objects"></param>
    /// <param name="initializeResult"></param>
    public virtual void FinalizeUpdate(BaseObjectCollList objects, BaseObjectCollList initializeResult)
    {
      for (int i = initializeResult.Count - 1; i >= 0; i--)
      {
        BFoil foil = initializeResult[i] as BFoil;
        if (foil != null)
        {
          FoilUpdateResult initObjectUpdateResult = foil.Tag as FoilUpdateResult;
          if (initObjectUpdateResult != null)
          {
            foil.FinalizeUpdate(objects, initObjectUpdateResult);
          }
        }
      }

      object undoEntryMarker;
      if (updateUndoEntryOwners.TryGetValue(initializeResult, out undoEntryMarker))
      {
        updateUndoEntryOwners.Remove(initializeResult);
        if (this.docUndoManager.CurrentEntry != null)
        {
          this.docUndoManager.CloseEntry();
        }
      }

      // Views are re-enabled only if the matching initialize disabled them.
      if (initializeResult.Tag is bool && ((bool)initializeResult.Tag))
      {
        this.EnableAllViewMans(true);
      }
    }

    /// <summary>
    /// Calls the initialize methods for objects concerning base objects and base foils,
    /// disables all view mans with DefaultViewManUpdateFlags.
    /// </summary>
    public virtual BaseObjectCollList InitializeUndoReplaceObjects(BaseObjectCollList involvedFoils)
    {
      involvedFoils.Tag = this.DisableAllViewMans(ViewMan.DefaultViewManUpdateFlags);

      foreach (IBaseObject theObject in involvedFoils)
      {
        BFoil foil = theObject as BFoil;
        if (foil != null)
        {
          foil.Tag = foil.InitializeUndoReplaceObjects();
        }
      }

      return involvedFoils;
    }

    /// <summary>
    /// Calls the finalize methods for objects concerning base objects and base foils.
    /// Enables all viewmans if involvedFoils.Tag is true.
    /// </summary>
    /// <param name="involvedFoils"></param>
    public virtual void FinalizeUndoReplaceObjects(BaseObjectCollList involvedFoils)
    {
      for (int i = involvedFoils.Count - 1; i >= 0; i--)
      {
        BFoil foil = involvedFoils[i] as BFoil;
        if (foil != null)
        {
          FoilUpdateResult initObjectUpdateResult = foil.Tag as FoilUpdateResult;
          if (initObjectUpdateResult != null)
          {
            foil.FinalizeUndoReplaceObjects(initObjectUpdateResult);
          }
        }
      }

      if (involvedFoils.Tag is bool && ((bool)involvedFoils.Tag))
      {
        this.EnableAllViewMans(true);
      }
    }

    /// <summary>
    /// Calls the initialize methods for objects concerning base objects and base foils,
    /// disables all view mans.
    /// </summary>
    /// <param name="objects"></param>
    /// <returns></returns>
    public virtual BaseObjectCollList InitializeMutationUpdate(BaseObjectCollList objects,
      BaseObjectEventDescription updateReason)
    {
      // Determine the containing foils.
      BaseObjectCollList involvedFoils = new BaseObjectCollList();
      foreach (IBaseObject theObject in objects)
      {
        BaseObject baseObject = (BaseObject)theObject;
        if (!involvedFoils.Contains(baseObject.Foil))
        {
          involvedFoils.Add(baseObject.Foil);
        }
      }

      involvedFoils.Tag = this.DisableAllViewMans(objects.ViewManUpdateFlags);

      foreach (IBaseObject theObject in involvedFoils)
      {
        BFoil foil = theObject as BFoil;
        if (foil != null)
        {
          FoilUpdateResult result = foil.InitializeMutationUpdate(objects);
          // The update reason travels with the foil's result to the finalize call.
          result.UpdateReason = updateReason;
          foil.Tag = result;
        }
      }


      return involvedFoils;
    }

    /// <summary>
    /// Calls the finalize methods for objects concerning base objects and base foils.
    /// </summary>
    /// <param name="objects"></param>
    /// <param name="initializeResult"></param>
    public virtual void FinalizeMutationUpdate(BaseObjectCollList objects, BaseObjectCollList initializeResult)
    {
      for (int i = initializeResult.Count - 1; i >= 0; i--)
      {
        BFoil foil = initializeResult[i] as BFoil;
        if (foil != null)
        {
          FoilUpdateResult initObjectUpdateResult = foil.Tag as FoilUpdateResult;
          if (initObjectUpdateResult != null)
          {
            foil.FinalizeMutationUpdate(objects, initObjectUpdateResult);
          }
        }
      }

      if (initializeResult.Tag is bool && ((bool)initializeResult.Tag))
      {
        this.EnableAllViewMans(true);
      }
    }

    /// <summary>
    /// Inserts a copy of the specified object.
    /// </summary>
    /// <param name="theObject">The object to clone.</param>
    /// <param name="translation">Translation vector for adjusting the copied object.</param>
    /// <param name="rotateZ">Rotation angle around the z-axis for the copied object.</param>
    /// <param name="createUndoEntry"></param>
    public void CloneObject(BaseObject theObject, Vector3 translation, double rotateZ, bool createUndoEntry)
    {
      BaseObjectCollList theList = new BaseObjectCollList(1);
      theList.Add(theObject);
      this.CloneObjects(theList, translation, rotateZ, createUndoEntry);
    }

    /// <summary>
    /// Inserts copies of the specified objects. 
    /// </summary>
    /// <param name="objects"></param>
    /// <param name="translation"></param>
    /// <param name="rotateZ"></param>
    /// <param name="createUndoEntry"></param>
    public void CloneObjects(BaseObjectCollList objects, Vector3 translation, double rotateZ, bool createUndoEntry)
    {
      bool viewmansDisabled = this.DisableAllViewMans(objects.ViewManUpdateFlags);

      try
      {
        // An undo entry is opened only if none is open, and only that one is closed here.
        bool openedUndoEntry = createUndoEntry && this.DocUndoManager.CurrentEntry == null;
        if (openedUndoEntry)
        {
          if (objects.Count == 1)
          {
            this.DocUndoManager.OpenEntry(UndoManager.UndoType.Inserted, ((BaseObject)objects[0]).GetTypeName(TypeNameCase.Singular));
          }
          else
          {
            this.DocUndoManager.OpenEntry(UndoManager.UndoType.Inserted, ResourceHelper.GetString("strBaseObjectPlural"));
          }
        }

        // Copy objects.
        BaseObjectCollList originObjects = new BaseObjectCollList(objects);
        BaseObjectCollList copiedObjects = this.CopyObjects(originObjects);
        BaseObjectCollList skipList = new BaseObjectCollList();

        // Temporary solution, Prepare each object for pasting.
        BaseObjectCollList sourceObjs = BaseObjectCollList.ReadOnly(originObjects);
        BaseObjectCollList copyObjs = BaseObjectCollList.ReadOnly(copiedObjects);

        // Compose copy copied event args if necessary.
        CopyObjectsEventArgs eventArgs = new CopyObjectsEventArgs(copiedObjects);
        // Adjust translation and apply rotation.
        foreach (IBaseObject theObject in copiedObjects)
        {
          BaseObject baseCopy = (BaseObject)theObject;
          // CopyObjects stores the original in each copy's Tag.
          BaseObject originObj = baseCopy.Tag as BaseObject;
          if (originObj != null)
          {
            // At the moment unable to calculate bounds for all object types, 
            // use actual position of BaseObject as default center for rotation.
            Vector3 centerOfRotation = null;
            // A rotation center is computed only for a non-zero angle; the center of the bounds is
            // used, else the copy's origin.
            if (!Util.NearZero(rotateZ))
            {
              BoundingBox bounds = new BoundingBox();
              bool center = false;
              var bo = baseCopy as BConstructionalElement;
              if (bo != null)
              {
                var sceneNodeOf3DObject = bo.GetVisualizationObject();
                if (sceneNodeOf3DObject != null)
                {
                  IBounds builtBounds = sceneNodeOf3DObject.WorldBounds;
                  if (builtBounds.Empty)
                  {
                    center = true;
                  }
                  else
                  {
                    bounds.AddBounds(builtBounds);
                  }
                }
                else
                {
                  center = true;
                }
              }
              else
              {
                center = true;
              }

              if (center)
              {
                // Determine the 2D bounds of the object in a 2D view and
                // append them to the previously determined bounds.
                ViewMap2D mapView = Application.ActiveViewMap as ViewMap2D;
                // The active 2D view is used only if it shows this document; otherwise this
                // document's 2D view manager.
                if (mapView == null || mapView.View.Document != this)
                {
                  ViewMan2D viewMan = this.viewManContainer.GetViewMan2D();
                  if (viewMan != null)
                  {
                    mapView = viewMan.ViewMap as ViewMap2D;
                  }
                }

                if (mapView != null)
                {
                  Poly2 poly = baseCopy.GetPoly2D(mapView.ViewMan as ViewMan2D);
                  IBounds boundsPoly2 = new BoundingBox();
                  foreach (Vector2 v in poly.Points)
                  {
                    Vector3 vc = mapView.ViewNodeSpace3DToWorldSpace(v);
                    boundsPoly2.AddPoint(vc.x, vc.y, vc.z);
                  }

                  bounds.AddBounds(boundsPoly2);
                }
              }

              if (bounds.Empty)
              {
                centerOfRotation = baseCopy.Transformation.Matrix.Origin;
              }
              else
              {
                centerOfRotation = bounds.SphereCenter;
              }
            }

            if (baseCopy.IsViewSpecific)
            {
              BView callingFoil = originObj.Foil as BView;
              if (baseCopy.PrepareForPasting(this, originObj.Foil, sourceObjs, copyObjs) && callingFoil != null)
              {
                if (!Util.NearZero(rotateZ))
                {
                  // The copy is rotated before it is moved, so it turns around its own center and
                  // not the moved position.
                  baseCopy.Rotate(centerOfRotation, Vector3.unitZ, rotateZ, false);
                }
                baseCopy.Move(translation, false);

                baseCopy.OnPastedObject(eventArgs);
                this.InsertExclusively(baseCopy, callingFoil.View.ViewMap, createUndoEntry ? UndoMode.CreateItem : UndoMode.None);
              }
              else
              {
                skipList.Add(baseCopy);
              }
            }
            else
            {
              if (baseCopy.PrepareForPasting(this, originObj.Foil, sourceObjs, copyObjs))
              {
                if (!Util.NearZero(rotateZ))
                {
                  baseCopy.Rotate(centerOfRotation, Vector3.unitZ, rotateZ, false);
                }
                baseCopy.Move(translation, false);

                baseCopy.OnPastedObject(eventArgs);
                this.Insert(baseCopy, originObj.Foil, createUndoEntry ? UndoMode.CreateItem : UndoMode.None);
              }
              else
              {
                skipList.Add(baseCopy);
              }
            }
          }
        }

        foreach (IBaseObject theObject in skipList)
        {
          BaseObject baseObject = (BaseObject)theObject;

          copiedObjects.Remove(baseObject);
        }

        // Fire ObjectsCopiedEvent
        this.FireObjectsCopiedEvent(eventArgs);

        if (openedUndoEntry)
        {
          this.DocUndoManager.CloseEntry();
        }
      }
      finally
      {
        if (viewmansDisabled)
        {
          this.EnableAllViewMans(true);
        }
      }
    }
    #endregion // Object Modification.


    #region BaseObjectLimit & Enabled Check Methods.

    public bool CheckBaseObjectLimit(
      Type baseObjectType,
      bool throwOnFailure,
      int instancesToBeAdded)
    {
      // A type without an entry, or with a negative limit, is unlimited.
      int objectLimit = -1;

      if (Application.BaseObjectLimits.ContainsKey(baseObjectType))
      {
        objectLimit = Application.BaseObjectLimits[baseObjectType];
      }

      if (objectLimit < 0)
      {
        return true;
      }

      int allObjectsCount = this.GetBaseObjectCount(baseObjectType, null);

      // For example a limit of 5 with 4 present allows adding 1 but not 2.
      bool result =
        ((allObjectsCount + instancesToBeAdded) <= objectLimit);

      if (!result && throwOnFailure)
      {
        throw new BaseUserException("BaseObjectLimit exceeded.",
          String.Format(
          ResourceHelper.GetString("msgBaseObjectLimitExceeded"),
          Application.GetRegisteredBaseObjectName(baseObjectType),
          objectLimit));
      }


      return result;
    }

    #endregion // BaseObjectLimit check methods.
    
    #region Selection refinement

    public BaseObjectCollList GetSelectableFoils()
    {
      BaseObjectCollList l = new BaseObjectCollList();
      foreach (IBaseObject baseObject in this.docGroup.BaseObjectList)
      {
        BFoil f = baseObject as BFoil;
        // note: we deliberately don't check for BView objects since this would also strip off viewmaps here
        if (f != null && f.IsSelectable)
        {
          l.Add(f);
        }
      }

      return l;
    }

    /// <summary>
    /// Returns a reference to an instance of FoilSelectionList containing all 
    /// selectable foils of this document.
    /// </summary>
    public FoilSelectionList GetFoilSelectionList(bool includeViewFoils)
    {
      FoilSelectionList foilSelectionList = new FoilSelectionList();

      foreach (IBaseObject baseObject in this.docGroup.BaseObjectList)
      {
        BFoil f = baseObject as BFoil;
        // note: we deliberately don't check for BView objects since
        // this would also strip off viewmaps here
        if (f != null)
        {
          if (!includeViewFoils && f is BView)
          {
            continue;
          }

          if (f.IsSelectable || f is BView)
          {
            foilSelectionList.Add(f);
          }
        }
      }

      return foilSelectionList;
    }

    /// <summary>
    /// Returns the count of BFoils in Document.docGroup which are either
    /// selectable by regular means or BViews.
    /// </summary>
    public int GetFoilSelectionListCount(bool includeViewFoils)
    {
      int count = 0;

      foreach (IBaseObject baseObject in this.docGroup.BaseObjectList)
      {
        BFoil f = baseObject as BFoil;
        // note: we deliberately don't check for BView objects since
        // this would also strip off viewmaps here
        if (f != null)
        {
          if (!includeViewFoils && f is BView)
          {
            continue;
          }

          if (f.IsSelectable || f is BView)
          {
            count++;
          }
        }
      }

      return count;
    }

    /// <summary>
    /// Gets the ViewMan of this document which is an instance of ViewManTopView or one
    /// of its typed subclasses.
    /// </summary>
    /// <returns></returns>
    public ViewMan2D GetViewManTopView()
    {
      ViewMan2D viewManTopView = null;

      foreach (ViewMan viewMan in this.viewManContainer)
      {
        if (viewMan is ViewManTopView)
        {
          viewManTopView = viewMan as ViewManTopView;
          break;
        }
      }

      return viewManTopView;
    }

    #endregion // Selection refinement methods.


    #region Fire Events

    public void FireObjectsCopyingEvent(CopyObjectsEventArgs eventArgs)
    {
      if (CopyingObjects != null && eventArgs != null)
      {
        CopyingObjects(this, eventArgs);
      }
    }

    public void FireObjectsCopiedEvent(CopyObjectsEventArgs eventArgs)
    {
      if (CopiedObjects != null && eventArgs != null)
      {
        CopiedObjects(this, eventArgs);
      }
    }

    public void FireObjectsInsertingEvent(InsertObjectsEventArgs eventArgs)
    {
      if (InsertingObjects != null && eventArgs != null)
      {
        InsertingObjects(this, eventArgs);
      }
    }

    public void FireObjectsInsertedEvent(InsertObjectsEventArgs eventArgs)
    {
      if (InsertedObjects != null && eventArgs != null)
      {
        InsertedObjects(this, eventArgs);
      }
    }

    public void FireObjectsRemovingEvent(RemoveObjectsEventArgs eventArgs)
    {
      if (RemovingObjects != null && eventArgs != null)
      {
        RemovingObjects(this, eventArgs);
      }
    }

    public void FireObjectsRemovedEvent(RemoveObjectsEventArgs eventArgs)
    {
      if (RemovedObjects != null && eventArgs != null)
      {
        RemovedObjects(this, eventArgs);
      }
    }

    public void FireObjectsChangingEvent(ChangeObjectsEventArgs eventArgs)
    {
      if (ChangingObjects != null && eventArgs != null)
      {
        ChangingObjects(this, eventArgs);
      }
    }

    public void FireObjectsChangedEvent(ChangeObjectsEventArgs eventArgs)
    {
      if (ChangedObjects != null && eventArgs != null)
      {
        ChangedObjects(this, eventArgs);
      }
    }

    private void FireReroutePropertiesDialogEvent(ReroutePropertiesDialogEventArgs eventArgs)
    {
      if (this.ReroutePropertiesDialog != null && eventArgs != null)
      {
        this.ReroutePropertiesDialog(this, eventArgs);
      }
    }

    #endregion // Fire Events.

    #endregion // PUBLIC_METHODS

    #region INTERNAL_METH

    internal void SetDocumentModified(bool isModified)
    {
      this.docIsModified = isModified;

      // Clearing the flag also clears the modified flag of every foil; setting it leaves the foils
      // as they are.
      if (!isModified)
      {
        // reset individual modified flags too
        foreach (IBaseObject theObject in this.docGroup.BaseObjectList)
        {
          BFoil foil = theObject as BFoil;
          if (foil != null)
          {
            foil.Modified = isModified;
          }
        }
      }
    }

    internal void CreateNewIdentitiy()
    {
      this.docID = Guid.NewGuid();
    }

    /// <summary>
    /// Updates the document version.
    /// </summary>
    internal void UpdateVersion(int versionHigh, int versionLow)
    {
      this.versionHigh = versionHigh;
      this.versionLow = versionLow;
    }


    #region Event Sending

    internal void IssueObjectModifiedEvent(BaseObjectEventArgs eventArgs)
    {
      if (eventArgs != null && eventArgs.Sender != null)
      {
        // notify all objects
        foreach (IBaseObject theObject in (BaseObjectCollList)this.docGroup.BaseObjectList.Clone())
        {
          BFoil foil = theObject as BFoil;
          if (foil != null)
          {
            foreach (IBaseObject baseObject in (BaseObjectCollList)foil.BaseObjectList.Clone())
            {
              BaseObject theBaseObject = baseObject as BaseObject;
              if (theBaseObject != null)
              {
                theBaseObject.OnDocumentBaseObjectModified(this, eventArgs);
              }
            }
          }
        }

        // A removed object is no longer in a foil, so it is notified separately.
        if (eventArgs.Description == BaseObjectEventDescription.ObjectDocRemoved
          || eventArgs.Description == BaseObjectEventDescription.ObjectUndoRemoved)
        {
          // also notify the object that triggered the event.
          eventArgs.Sender.OnDocumentBaseObjectModified(this, eventArgs);
        }
      }

      // document notification
      //
      if (DocumentBaseObjectModified != null &&
        eventArgs != null && eventArgs.Sender != null)
      {
        this.DocumentBaseObjectModified(this, eventArgs);
      }
    }

    internal void IssueReconstructedReferences(EventArgs eventArgs)
    {
      if (this.ReconstructedReferences != null)
      {
        this.ReconstructedReferences(this, eventArgs);
      }
    }

    internal void IssueOnDocumentUnoRedo(UndoRedoData args)
    {
      foreach (IBaseObject theObject in this.docGroup.BaseObjectList)
      {
        BFoil foil = theObject as BFoil;
        if (foil != null)
        {
          foreach (IBaseObject child in foil.BaseObjectList)
          {
            BaseObject objChild = child as BaseObject;
            if (objChild != null)
            {
              objChild.OnDocumentUndoRedo(this, args);
            }
          }
        }
      }

      // Objects held only by the undo entry are notified as well.
      foreach (object theObject in args.UndoRedoEntry.ClonedObjStack)
      {
        BaseObject baseObject = theObject as BaseObject;
        if (baseObject != null)
        {
          baseObject.OnDocumentUndoRedo(this, args);
        }
      }

      Tool tool = this.docToolStack.Peek();
      if (tool != null)
      {
        tool.OnUndoRedo(args);
      }
    }
    #endregion // Event Sending.
    #endregion // INTERNAL_METH

    #region PRIVATE_METH

    /// <summary>
    /// Copies the objects of the given list.
    /// </summary>
    /// <param name="objectsToCopy"></param>
    /// <returns></returns>
    private BaseObjectCollList CopyObjects(BaseObjectCollList objectsToCopy)
    {
      BaseObjectCollList copiedObjects = new BaseObjectCollList();

      BaseObjectCollList removeObjectsList1 = new BaseObjectCollList();

      // copy-clone each object
      //
      foreach (IBaseObject theObject in objectsToCopy)
      {
        BaseObject baseObject = (BaseObject)theObject;

        // Objects that allow neither copying nor a single copy are dropped from the source list
        // too, keeping source and copy lists index-aligned.
        if (baseObject.IsMutableBy(Modifications.Copy)
          || baseObject.IsMutableBy(Modifications.CopyOnce))
        {
          BaseObject copy = baseObject.Clone() as BaseObject;

          if (copy != null)
          {
            copy.Tag = baseObject;

            copiedObjects.Add(copy);
          }
        }
        else
        {
          // store IBaseObject for later removal
          removeObjectsList1.Add(baseObject);
        }
      }

      // remove uncopyable IBaseObjects
      foreach (IBaseObject theObject in removeObjectsList1)
      {
        objectsToCopy.Remove(theObject);
      }

      removeObjectsList1.Clear();

      // post-process & prepare each object
      BaseObjectCollList internalSkipList = new BaseObjectCollList();

      int objectCount = objectsToCopy.Count;
      for (int i = 0; i < objectCount; i++)
      {
        BaseObject baseObject = (BaseObject)objectsToCopy[i];
        BaseObject baseObjectCopy = (BaseObject)copiedObjects[i];

        // Copies refused in preparation are removed from both lists in step.
        if (!baseObjectCopy.PrepareForCopying(false, objectsToCopy, copiedObjects))
        {
          removeObjectsList1.Add(baseObject);
          internalSkipList.Add(baseObjectCopy);
        }
      }

      // delete objects in list remove1
      foreach (IBaseObject theObject in removeObjectsList1)
      {
        objectsToCopy.Remove(theObject);
      }

      // delete dependencies in list internalSkipList
      foreach (IBaseObject theObject in internalSkipList)
      {
        copiedObjects.Remove(theObject);
      }

      // Fire ObjectsCopyingEvent
      CopyObjectsEventArgs eventArgs = new CopyObjectsEventArgs(copiedObjects);

      this.FireObjectsCopyingEvent(eventArgs);

      return copiedObjects;
    }

    private void BaseListInsert(BaseObject baseObject, BFoil foil)
    {
      if (baseObject == null)
      {
        return;
      }

      if (foil != null)
      {
        try
        {
          foil.AddBaseObject(baseObject);
        }
        catch (NotSupportedException exc1)
        {
          Logging.Log(
            null, "Document.BaseListInsert", exc1.Message, LoggingType.Error);
        }
        finally
        {
          // An object added to a selected foil or group is selected too, even if adding failed.
          if (foil.IsSelected)
          {
            baseObject.Document.SelectObject(baseObject, false);
          }
        }
        return;
      }

      // If no foil is given, the baseObject has to be a foil itself.
      BFoil foilAsObject = baseObject as BFoil;
      if (foilAsObject == null)
      {
        // Only foils may be inserted without a target foil.
        throw new BaseInvalidOperationException("Foil object expected for insertion into Document.docGroup");
      }

      try
      {
        this.docGroup.AddBaseObject(foilAsObject);
      }
      catch (NotSupportedException exc1)
      {
        Logging.Log(
          null, "Document.BaseListInsert", exc1.Message, LoggingType.Error);
      }
      finally
      {
        if (this.docGroup.IsSelected)
        {
          foilAsObject.Document.SelectObject(baseObject, false);
        }
      }
    }

    private void BaseListRemove(BaseObject baseObject)
    {
      if (baseObject == null)
      {
        throw new BaseArgumentNullException("baseObject");
      }

      if (baseObject.Foil != null)
      {
        baseObject.Foil.RemoveBaseObject(baseObject);
        return;
      }
      else
      {
        BFoil foil = baseObject as BFoil;
        if (foil == null)
        {
          Logging.Log(
            this,
            "Trying to remove a base object that has no parent foil.",
            LoggingType.Warning);
          return;
        }

        // View managers are told about a selectable foil before it leaves the document group.
        if (foil.IsSelectable)
        {
          foreach (ViewMan viewMan in this.viewManContainer)
          {
            viewMan.VisibilityFoilRemoved(foil);
          }
        }

        this.docGroup.RemoveBaseObject(foil);
      }
    }

    /// <summary>
    /// Prepares an undo-entry.
    /// </summary>
    /// <param name="objects"></param>
    /// <param name="undoType"></param>
    /// <param name="undoTag"></param>
    private void PrepareUndoEntry(BaseObjectCollList objects, UndoManager.UndoType undoType, object undoTag)
    {
      if (objects == null || objects.Count == 0)
      {
        return;
      }

      string undoText;
      BaseObject baseObject = objects[0] as BaseObject;
      if (objects.Count == 1 && baseObject != null)
      {
        undoText = baseObject.GetTypeName(TypeNameCase.Singular);
      }
      else
      {
        undoText = ResourceHelper.GetString("strSelection");
      }

      this.DocUndoManager.OpenEntry(undoType, undoText, undoTag);
    }

    private void LogDeserializationInfo(string appGuid, string appVersion, string appCulture)
    {
      Logging.Log(this, String.Format("Loading document saved with:{0}AppGuid = {1}{0}Version = {2} ({3}){0}", Environment.NewLine, appGuid, appVersion, appCulture), LoggingType.Info);
    }

    /// <summary>
    /// Counts the appearances of the given type in the given list or the Document.docGroup if no list is given.
    /// </summary>
    private int GetBaseObjectCount(Type typeToCount, BaseObjectCollList baseObjectList)
    {
      int count = 0;

      if (baseObjectList != null)
      {
        foreach (IBaseObject theObject in baseObjectList)
        {
          // Exact type match only; subclasses are not counted.
          if (((BaseObject)theObject).GetType().Equals(typeToCount))
          {
            count += 1;
          }
        }
      }
      else
      {
        foreach (IBaseObject theObject in this.docGroup.BaseObjectList)
        {
          // Have to loop through single BaseObjectLists of each foil,
          // because Document list lacks BaseObjects of grouped objects.
          foreach (IBaseObject baseObject in ((BFoil)theObject).BaseObjectList)
          {
            if (((BaseObject)baseObject).GetType().Equals(typeToCount))
            {
              count += 1;
            }
          }
        }
      }

      return count;
    }

    #endregion // PRIVATE_METH

    #region PROTECTED_MEMB

    /// <summary>
    /// All view categories this document is in.
    /// </summary>
    protected List<ViewCategory> docViewCategoryList;

    /// <summary>
    /// All created opened documents have a GUID.
    /// </summary>
    protected Guid docID;

    /// <summary>
    /// Determines, if the model has been modified since the last save.
    /// Used internally to determine, whether a file needs to be saved.
    /// </summary>
    protected bool docIsModified;

    /// <summary>
    /// Contains the Filename this document is associated to.
    /// </summary>
    protected string docFileName;

    /// <summary>
    /// All opened document have a list of opened view (or just one view).
    /// </summary>
    protected ViewCollList docViewList;

    /// <summary>
    /// A document has a foil-group that contains all base foils.
    /// </summary>
    protected BGroup docGroup;

    /// <summary>
    /// Provides the undo manager object.
    /// </summary>
    protected UndoManager docUndoManager;

    protected ToolStack docToolStack;

    /// <summary>
    /// This member holds the viewmen of all views of this document.
    /// </summary>
    protected ViewManCollList viewManContainer;

    /// <summary>
    /// Backs the representation enabled property. Set default value via 
    /// standard constructor.
    /// </summary>
    protected bool viewMansEnabled;

    protected ViewManEnableToggleFlags viewMansToggleBehavior;

    /// <summary>
    /// Holds a list of objects that are currently selected within the
    /// document.
    /// </summary>
    protected BaseObjectCollList selectedObjects;

    /// <summary>
    /// The version and revision numbers of the document.
    /// </summary>
    protected int versionHigh;
    protected int versionLow;
    #endregion

    #region PRIVATE_MEMB

    /// <summary>
    /// Contains the clone of old versions classversions on deserialization and
    /// is intended to be reset to Application classversions properties on serialization.
    /// </summary>
    private BaseSortedDictionary<string, int> repairedLocalClassVersions;

    /// <summary>
    /// Indicates if assigned to one view (IsEmbedded == false) or more than one view (IsEmbedded == true).
    /// </summary>
    private readonly bool docIsEmbedded;

    /// <summary>
    /// Indicates if the document has already been disposed.
    /// </summary>
    private bool isDisposed;

    /// <summary>
    /// Results of InitializeUpdate calls that opened their own undo entry.
    /// </summary>
    private static readonly ConditionalWeakTable<BaseObjectCollList, object> updateUndoEntryOwners =
      new ConditionalWeakTable<BaseObjectCollList, object>();

    #endregion // PRIVATE_MEMB

    /// <summary>
    /// Separator between the document name and the view name.
    /// </summary>
    public static string docNameViewNameSeperator = " : ";

    /// <summary>
    /// Holds a count of how many documents are opened, only incremented not decremented
    /// due to the ever-unique-style of the Document-GUID.
    /// </summary>
    protected static uint docCount = 0;

    public enum UndoMode
    {
      None,
      CreateItem
    }

    #region Event Types & Members

    public delegate void DocumentBaseObjectEventHandler(
      Document sender, BaseObjectEventArgs eventArgs);
    public delegate void DocumentBaseObjectModifiedEventHandler(
      Document sender, BaseObjectCollList objects, BaseObjectEventArgs eventArgs);
    public delegate void DocumentDifferentPasteEventHandler(
          Document sender, PasteObjectEventArgs eventArgs);
    public delegate void InsertObjectsEventHandler(
      Document sender, InsertObjectsEventArgs eventArgs);
    public delegate void RemoveObjectsEventHandler(
      Document sender, RemoveObjectsEventArgs eventArgs);
    public delegate void SelectedObjectsChangingEventHandler(
      Document sender, SelectionList selectionList);

    // Object modification event
    public event DocumentBaseObjectEventHandler DocumentBaseObjectModified;

    /// <summary>
    /// Occurs when the references of the document have been reconstructed.
    /// </summary>
    public event System.EventHandler ReconstructedReferences;

    // Object Selection Events
    public event SelectObjectEventHandler SelectingBaseObject;
    public event SelectObjectEventHandler DeselectingBaseObject;
    public event ReroutePropertiesDialogEventHandler ReroutePropertiesDialog;

    // Object Transfer Events
    public static event CopyObjectsEventHandler CopyingObjects;
    public static event CopyObjectsEventHandler CopiedObjects;

    // Object Insertion Events
    public static event InsertObjectsEventHandler InsertingObjects;
    public static event InsertObjectsEventHandler InsertedObjects;

    // Object Removal Events
    public static event RemoveObjectsEventHandler RemovingObjects;
    public static event RemoveObjectsEventHandler RemovedObjects;

    // Object Modification
    public static event ChangeObjectsEventHandler ChangingObjects;
    public static event ChangeObjectsEventHandler ChangedObjects;

    // Selection Event
    public static event SelectedObjectsChangingEventHandler SelectedObjectsChanging;
    public static event DocumentEventHandler SelectedObjectsChanged;

    // Copy/Paste Event
    public static event DocumentDifferentPasteEventHandler PasteCopiedObject;

    #endregion // Event Types & Members.
  } // class Document
} // namespace Brivelin.CyCore
